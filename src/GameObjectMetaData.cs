using UnityEngine;

/// <summary>
/// Every constructor applies the stored active state to the object at once.
/// </summary>
public class GameObjectMetaData
{

	private GameObject registeredGameObject;
	private string objName;
	private bool currentlyInUse;

	public GameObjectMetaData(GameObject _objToReg)
	{
		registeredGameObject = _objToReg;
		// The name is captured at registration, so a later rename of the object is not seen by
		// lookups.
		objName = registeredGameObject.name;
		currentlyInUse = true;
		registeredGameObject.SetActive(currentlyInUse);
	}

	public GameObjectMetaData(GameObject _objToReg, bool _useToSet)
	{
		registeredGameObject = _objToReg;
		objName = registeredGameObject.name;
		currentlyInUse = _useToSet;
		registeredGameObject.SetActive(currentlyInUse);
	}

	public GameObjectMetaData(GameObject _objToReg, string _custNameToSet)
	{
		registeredGameObject = _objToReg;
		objName = _custNameToSet;
		currentlyInUse = true;
		registeredGameObject.SetActive(currentlyInUse);
	}

	public GameObjectMetaData(GameObject _objToReg, bool _useToSet, string _custNameToSet)
	{
		registeredGameObject = _objToReg;
		objName = _custNameToSet;
		currentlyInUse = _useToSet;
		registeredGameObject.SetActive(currentlyInUse);
	}

	public string GetObjectName()
	{
		return objName;
	}

	/// <summary>
	/// With immediate off, only the stored flag changes until ApplyActiveStatus is called.
	/// </summary>
	public void SetActiveStatus(bool _setActive, bool _applyImmediately = true)
	{
		currentlyInUse = _setActive;
		if (_applyImmediately)
		{
			registeredGameObject.SetActive(currentlyInUse);
		}
	}

	public void ApplyActiveStatus()
	{
		registeredGameObject.SetActive(currentlyInUse);
	}

	public bool GetActiveStatus()
	{
		return currentlyInUse;
	}

	public GameObject GetGameObject()
	{
		return registeredGameObject;
	}
}
