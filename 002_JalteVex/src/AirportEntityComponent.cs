/*
 * Links a scene object to an airport entity record by its ID. The record is fetched through
 * GetWorldObjectByID on first read and cached. SetWorldObject swaps the ID and drops the cache,
 * and Dispose drops both, leaving the ID at -1.
 */
using UnityEngine;
using JalteVex.Garvavik;
using System;
using JalteVex.Garvavik.Util;
using JalteVex.Garvavik.UI;

public class AirportEntityComponent : MonoBehaviour, IWorldObjectComponent
{
	[SerializeField]
	private int myWorldObjectKey;

	[System.NonSerialized]
	private AirportEntityWO _myAirportEntityWO;
	[HideInInspector]
	public AirportEntityWO myAirportEntityWO
	{
		get 
		{
			if (_myAirportEntityWO == null)
			{
				_myAirportEntityWO = (AirportEntityWO)AMCore.Instance.worldData.GetWorldObjectByID(myWorldObjectKey);
			}
			return _myAirportEntityWO;
		}
	}
	
	public WorldObject GetWorldObject()
	{
		return myAirportEntityWO;
	}

	public void SetWorldObject(WorldObject value)
	{
		myWorldObjectKey = value.ID;
		_myAirportEntityWO = null;
	}

	public Transform GetTransform()
	{
		return transform;
	}

	public virtual void Dispose()
	{
		_myAirportEntityWO = null;
		myWorldObjectKey = -1;
	}
}
