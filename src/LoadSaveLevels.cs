using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

[System.Serializable]
public class InsAndOutsLevel
{
    public string name;
    public int width;
    public int height;
    public int[] grid;
    public int minPath;
    public int minBlocks;
    public int theme;
}
/// <summary>
/// Editor tool that keeps the level list in memory and mirrors it to a JSON text asset and a list
/// of name buttons.
/// </summary>
public class LoadSaveLevels : MonoBehaviour
{
    public TextAsset levelsFile;
    List<InsAndOutsLevel> levels;
    InsAndOutsLevel selectedLevel;
    public InputField currentLevelNameInput;
    string levelJSON;
    public InsAndOutsGameManager manager;
    public Button saveCurrentLevelButton;
    public Button loadLevelButton;
    public Button deleteLevelButton;
    public Transform levelsScrollContent;
    public GameObject levelLabelPrefab;
    public Text levelToLoadLabel;
    List<Button> levelNameButtons;

    public string currentLevelName = "";
    void Awake()
    {
        currentLevelName = "";
        selectedLevel = null;
    }

    public void LoadLevelsFile()
    {
        Debug.LogWarning("Loading levels from levels file");
        if (levels == null)
        {
            levels = new List<InsAndOutsLevel>();
        }
        if (levelNameButtons == null)
        {
            levelNameButtons = new List<Button>();
        }

        // Old buttons are destroyed before the rebuild, so repeated loads leave no duplicate
        // entries.
        levels.Clear();

        foreach (Button n in levelNameButtons)
        {
            GameObject.Destroy(n.gameObject);
        }
        levelNameButtons.Clear();

        // The list is reread from the last saved list, or from the TextAsset if nothing was saved
        // yet, so any in-memory edits that were not saved are lost here.
        levels = JsonMapper.ToObject<List<InsAndOutsLevel>>(string.IsNullOrEmpty(levelJSON) ? levelsFile.text : levelJSON);
        Debug.Log("Levels list contains " + levels.Count.ToString() + " levels");
        foreach (InsAndOutsLevel l in levels)
        {  
            Debug.LogWarning("Loaded level: " + l.name);
            GameObject b = Instantiate(levelLabelPrefab);
            Button lb = b.GetComponent<Button>();
            // The lambda captures the loop variable; in C# 5 and later each foreach pass gets a
            // fresh one, so each button keeps its own level.
            lb.onClick.AddListener(() => { SetLevelToLoad(l); });
            b.transform.Find("Text").GetComponent<Text>().text = l.name + " ( " + l.width.ToString() + "x" + l.height.ToString() + " )";
            b.transform.SetParent(levelsScrollContent, false);
            b.name = l.name;
            levelNameButtons.Add(lb);
        }

        // After a rebuild nothing is selected, so load and delete stay disabled until a button is
        // clicked.
        selectedLevel = null;
        levelToLoadLabel.text = "<none>";
        loadLevelButton.interactable = deleteLevelButton.interactable = false;
    }

    public void SetLevelToLoad(InsAndOutsLevel l)
    {
        selectedLevel = l;
        levelToLoadLabel.text = l.name;
        loadLevelButton.interactable = true;
        deleteLevelButton.interactable = true;
    }

    public void LoadSelectedLevel()
    {
        InsAndOutsLevel l = null;
        Debug.LogWarning("Number of levels in list: " + levels.Count.ToString() );
        foreach (InsAndOutsLevel n in levels)
        {
            Debug.LogWarning("Checking level: " + n.name);
            // The level is matched by the label text, not by selectedLevel, so two levels with the
            // same name resolve to the first one.
            if (levelToLoadLabel.text == n.name)
            {
                Debug.LogWarning("Found level to load in list");
                l = n;
                break;
            }
        }

        if (l != null)
        {
            Debug.LogWarning("Loading Selected Level");
            manager.LoadLevel(l);
        }
        else
        {
            Debug.LogWarning("Can't find level to load");
        }
        // The loader panel is toggled whether or not a level was found.
        manager.ToggleFileLoader();
    }

    public void DeleteSelectedLevel()
    {
        InsAndOutsLevel l = null;
        Debug.LogWarning("Number of levels in list: " + levels.Count.ToString());
        foreach (InsAndOutsLevel n in levels)
        {
            Debug.LogWarning("Checking level: " + n.name);
            if (levelToLoadLabel.text == n.name)
            {
                Debug.LogWarning("Found level to load in list");
                l = n;
                break;
            }
        }

        if (l != null)
        {
            levels.Remove(l);
            Debug.LogWarning("Deleting Selected Level");
            // The save runs before the reload because the reload rereads the saved list and would
            // undo the removal.
            SaveLevelsFile();
            LoadLevelsFile();
        }
        else
        {
            Debug.LogWarning("Can't find level to delete");
        }
    }

    public InsAndOutsLevel GetLevel(string name)
    {
        if(levels == null)
        {
            LoadLevelsFile();
        }
        foreach (InsAndOutsLevel n in levels)
        {
            if(name == n.name)
            {
                Debug.LogWarning("Got level");
                return n;
            }
        }
        Debug.LogWarning("failed to get level");
        return null;
    }
    public void SaveCurrentLevel()
    {
        Debug.LogWarning("save current level");
        if (manager != null)
        {
            // Names must be unique. On a clash the input is cleared and shows a hint, and saving
            // is disabled until the name is edited again.
            foreach (InsAndOutsLevel n in levels)
            {
                if(n.name == currentLevelName)
                {
                    Transform p = currentLevelNameInput.gameObject.transform.Find("Placeholder");
                    if (p)
                    {
                        Text t = p.gameObject.GetComponent<Text>();
                        if (t)
                        {
                            t.text = "Name already exists!";
                        }
                        p.gameObject.SetActive(true);
                    }

                    currentLevelNameInput.text = string.Empty;
                    saveCurrentLevelButton.interactable = false;
                    return;
                }
            }

            InsAndOutsLevel l = manager.GetCurrentLevelData();

            if(l != null)
            {
                for (int i = 0; i < l.grid.Length; i++)
                {
                    Debug.Log("from manager: " + l.grid[i]);
                }

                l.name = currentLevelName;
                levels.Add(l);

                SaveLevelsFile();
                // The reload rebuilds the buttons from the list that was just saved.
                LoadLevelsFile();
            }
            else
            {
                Debug.LogWarning("manager returned null level data!");
            }
        }
        else
        {
            Debug.LogWarning("Can't get current level data from game manager");
        }
    }

    public void SaveLevelsFile()
    {
        // Writing happens only in the editor, to a path relative to the project root; other builds
        // keep changes in memory only.
        levelJSON = JsonMapper.ToJson(levels);
        if (BuildID.IsUnityEditor())
        {
            Debug.LogWarning("Saving list of levels");
            Debug.LogWarning(levelJSON);
            //now we write to file
            using (StreamWriter outputFile = new StreamWriter("Assets/Resources/Games/InsAndOuts/Levels/InsAndOutsLevels.txt", false))
            {
                outputFile.WriteLine(levelJSON);
            }
        }
    }

    public void OnCurrentLevelNameEdit()
    {
        currentLevelName = currentLevelNameInput.text;
        Debug.LogWarning(currentLevelName + " set");
        // Both checks test for the same empty value; clearing the name does not disable the button
        // again.
        if (currentLevelName != "" && currentLevelName != string.Empty)
        {
            saveCurrentLevelButton.interactable = true;
        }
    }

    public void OnEnable()
    {
        saveCurrentLevelButton.interactable = false;
        currentLevelName = string.Empty;
        if (manager != null)
        {
            currentLevelName = manager.GetCurrentGridName();
            currentLevelNameInput.text = currentLevelName;
        }
        // Each time the panel opens, the name field is reset to the manager's grid name and the
        // list is rebuilt.
        LoadLevelsFile();
    }

    public InsAndOutsLevel GetLevelNumber(int index)
    {
        if(levels == null)
        {
            LoadLevelsFile();
        }
        // A negative index is not rejected and throws; an index past the end returns null.
        if(index < levels.Count)
        {
            return levels[index];
        }

        return null;
    }

    public int GetNumberOfLevels()
    {
        if(levels == null)
        {
            LoadLevelsFile();
        }
        return levels.Count;
    }

    public InsAndOutsLevel GetSelectedLevel()
    {
        return selectedLevel;
    }
}
