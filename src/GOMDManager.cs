using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lookups are a linear scan by registered name; duplicate names resolve to the first one added.
/// </summary>
public class GOMDManager
{

	private List<GameObjectMetaData> managedData;

	public GOMDManager()
	{
		managedData = new List<GameObjectMetaData>();
	}

	public void AddGameObject(GameObject _goToAdd)
	{
		managedData.Add(new GameObjectMetaData(_goToAdd));
	}

	public void AddGameObject(GameObject _goToAdd, string _nameToAdd)
	{
		managedData.Add(new GameObjectMetaData(_goToAdd, _nameToAdd));
	}

	public void AddGameObject(GameObject _goToAdd, bool _boolToAdd)
	{
		managedData.Add(new GameObjectMetaData(_goToAdd, _boolToAdd));
	}

	public void AddGameObject(GameObject _goToAdd, bool _boolToAdd, string _nameToAdd)
	{
		managedData.Add(new GameObjectMetaData(_goToAdd, _boolToAdd, _nameToAdd));
	}

	/// <summary>
	/// Returns null when no name matches.
	/// </summary>
	public GameObjectMetaData GetGameObjectMetaDataByName(string _nameOfObj)
	{
		foreach(GameObjectMetaData gomd in managedData)
		{
			if(gomd.GetObjectName() == _nameOfObj)
			{
				return gomd;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns null when no name matches, same as the metadata lookup.
	/// </summary>
	public GameObject GetGameObjectByName(string _nameOfObj)
	{
		foreach(GameObjectMetaData gomd in managedData)
		{
			if(gomd.GetObjectName() == _nameOfObj)
			{
				return gomd.GetGameObject();
			}
		}

		return null;
	}
}
