using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coroutine manager. Allows the starting and stopping of coroutines that require no access to UI.
/// Commonly used for starting timers and running AI
/// </summary>
public class CoroutineManager
{
    /// <summary>
    /// Created lazily on the first run.
    /// </summary>
    private List<CoroutineMetaData> allActiveCoroutines;
    private static CoroutineManager instance;

    private static GameObject couGameObject;

    private List<string> debugInfo;

    private CoroutineManager()
    {

    }

    /// <summary>
    /// Gets the current instance
    /// </summary>
    /// <returns></returns>
    public static CoroutineManager GetInstance()
    {
        if (instance == null)
        {
            instance = new CoroutineManager();
        }

        return instance;
    }
    
    /// <summary>
    /// Run a new global coroutine
    /// </summary>
    /// <param name="name">Name of the coroutine</param>
    /// <param name="thisID">Unique ID for the coroutine</param>
    /// <param name="coroutineToRun">The IEnumerator to start as a coroutine</param>
    public Coroutine RunGlobalCoroutine(string name, string thisID, IEnumerator coroutineToRun, bool waitForEnd)
    {
        if(CheckGameobject())
        {
            CoroutineMetaData thisCoroutine = new CoroutineMetaData(name, thisID, coroutineToRun, null, waitForEnd);

            if (allActiveCoroutines == null)
            {
                allActiveCoroutines = new List<CoroutineMetaData>();
            }

            allActiveCoroutines.Add(thisCoroutine);

            Debug.Log("[#0001] Coroutine added: " + name + " - Coroutine count: " + allActiveCoroutines.Count);

            AddLineToDebugText(name);

            Coroutine newCoroutine = couGameObject.GetComponent<CoroutineHandler>().StartNewCoroutine(coroutineToRun);
            thisCoroutine.SetCoroutine(newCoroutine);

            return newCoroutine;
        }
        else
        {
            Debug.LogError("Could not load Coroutine Handler");
            return null;
        }
    }

    /// <summary>
    /// Stop a global coroutine
    /// </summary>
    /// <param name="coroutineToStop">The IEnumerator to stop as a coroutine</param>
    public void StopGlobalCoroutine(IEnumerator coroutineToStop)
    {
        if (CheckGameobject())
        {
            // Stopping does not remove entries for coroutines that end by themselves; callers must
            // declare them finished.
            couGameObject.GetComponent<CoroutineHandler>().StopCoroutine(coroutineToStop);
            DeclareGlobalCoroutineFinished(coroutineToStop);
        }
        else
        {
            Debug.LogError("Could not load Coroutine Handler");
        }
    }

    public void StopGlobalCoroutine(Coroutine coroutineToStop)
    {
        if (CheckGameobject())
        {
            couGameObject.GetComponent<CoroutineHandler>().StopCoroutine(coroutineToStop);
            DeclareGlobalCoroutineFinished(coroutineToStop);
        }
        else
        {
            Debug.LogError("Could not load Coroutine Handler");
        }
    }

    /// <summary>
    /// Creates the hidden host object on demand; the host also gets the DontDestroyOnLoad
    /// component, so scene loads do not remove it.
    /// </summary>
    private bool CheckGameobject()
    {
        if (couGameObject == null)
        {
            couGameObject = new GameObject();
            couGameObject.name = "Coroutine Manager";
            couGameObject.AddComponent<CoroutineHandler>();
            couGameObject.AddComponent<DontDestroyOnLoad>();
        }

        // Checked again in case the host could not be created or was destroyed.
        if (couGameObject == null)
        {
            return false;
        }

        return true;
    }

    //Removes the coroutines with the given ID from the active list
    public void DeclareGlobalCoroutineFinished(string _id)
    {
        // Nothing to remove before the first global coroutine made the list.
        if (allActiveCoroutines == null)
        {
            return;
        }

        // Iterates backwards so removing items does not skip entries; every entry with a matching
        // ID is removed.
        for(int i = allActiveCoroutines.Count-1 ; i >= 0; i--)
        {
            if(allActiveCoroutines[i].GetID()==_id)
            {
                string removedName = allActiveCoroutines[i].GetName();
                allActiveCoroutines.Remove(allActiveCoroutines[i]);
                Debug.Log("[#0001] Coroutine removed: " + removedName + " - Coroutine count: " + allActiveCoroutines.Count);
                RemoveLineFromDebugText(removedName);
            }
        }
    }

    public void DeclareGlobalCoroutineFinished(IEnumerator _cou)
    {
        for (int i = allActiveCoroutines.Count - 1; i >= 0; i--)
        {
            if (allActiveCoroutines[i].GetIEnumeratior() == _cou)
            {
                string removedName = allActiveCoroutines[i].GetName();
                allActiveCoroutines.Remove(allActiveCoroutines[i]);
                Debug.Log("[#0001] Coroutine removed: " + removedName + " - Coroutine count: " + allActiveCoroutines.Count);
                RemoveLineFromDebugText(removedName);
            }
        }
    }

    public void DeclareGlobalCoroutineFinished(Coroutine _cou)
    {
        for (int i = allActiveCoroutines.Count - 1; i >= 0; i--)
        {
            if (allActiveCoroutines[i].GetCoroutine() == _cou)
            {
                string removedName = allActiveCoroutines[i].GetName();
                allActiveCoroutines.Remove(allActiveCoroutines[i]);
                Debug.Log("[#0001] Coroutine removed: " + removedName + " - Coroutine count: " + allActiveCoroutines.Count);
                RemoveLineFromDebugText(removedName);
            }
        }
    }

    /// <summary>
    /// Get the current amount of running global coroutines
    /// </summary>
    /// <returns>Returns the number of running coroutines that are waited for</returns>
    public int GetCoroutineCount()
    {
        // Only counts coroutines started with waitForEnd set.
        if (allActiveCoroutines != null)
        {
            int waitingForEnd = 0;

            foreach (CoroutineMetaData cmd in allActiveCoroutines)
            {
                if (cmd.GetWaitForEnd())
                {
                    waitingForEnd++;
                }
            }

            return waitingForEnd;
        }
        else
        {
            Debug.LogWarning("Coroutine manager has not been accessed at this point");
            return 0;
        }
    }

    private class CoroutineMetaData
    {
        private string coroutineName;
        private string id;
        private IEnumerator enu;
        private Coroutine cou;
        private bool waitForEnd;

        public CoroutineMetaData(string _nameToAdd, string _idToAdd, IEnumerator _enuToAdd, Coroutine _couToAdd, bool _waitToCheck)
        {
            coroutineName = _nameToAdd;
            id = _idToAdd;
            enu = _enuToAdd;
            cou = _couToAdd;
            waitForEnd = _waitToCheck;
        }

        public string GetName()
        {
            return coroutineName;
        }

        public string GetID()
        {
            return id;
        }

        public IEnumerator GetIEnumeratior()
        {
            return enu;
        }

        public Coroutine GetCoroutine()
        {
            return cou;
        }

        public void SetCoroutine(Coroutine _couToSet)
        {
            cou = _couToSet;
        }

        public bool GetWaitForEnd()
        {
            return waitForEnd;
        }
    }

    private void AddLineToDebugText(string _strToAdd)
    {
        if(debugInfo==null)
        {
            debugInfo = new List<string>();
        }

        // The header line is added with the first name and cleared once only it remains.
        if (debugInfo.Count <= 0)
        {
            debugInfo.Add("Active Global Coroutines: ");
        }

        debugInfo.Add(_strToAdd);

        DebugInfoOverlay.PushCoroutineInfoArray(debugInfo);
    }

    private void RemoveLineFromDebugText(string _strToRemove)
    {
        if (debugInfo == null)
        {
            debugInfo = new List<string>();
        }

        // Removes one matching name, so duplicates stay listed until each one is removed.
        if(debugInfo.Remove(_strToRemove)==false)
        {
            Debug.LogError("Unable to remove name from global coroutine list (Name: "+_strToRemove+")");
        }

        if (debugInfo.Count <= 1)
        {
            debugInfo.Clear();
        }

        DebugInfoOverlay.PushCoroutineInfoArray(debugInfo);
    }
}
