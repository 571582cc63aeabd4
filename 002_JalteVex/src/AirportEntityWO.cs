/*
 * Represents one placeable entity inside an airport as a world object. Its saved data names an
 * entity type, and the entity looks up that type's shared settings and its owning airport from the
 * core's libraries and world data on first read, then caches them in non-serialized fields.
 * Setting ParentAirportKey drops the cached airport so the next read searches again. Dispose
 * releases the data and clears every cache.
 */
using UnityEngine;
using System;
using JalteVex.Garvavik;

[Editable]
[Serializable]
public class AirportEntityWO : WorldObject
{
	#region Save Data
	[Savable] [SerializeField] [Editable] [HideInInspector]
	public AirportEntityData myData = new AirportEntityData();
	#endregion

	#region Inherited
	[NonSerialized] [HideInInspector] AirportEntitySharedInfo _mySharedInfo;
	[NonSerialized] [HideInInspector] public AirportEntityComponent myComponent;
	[HideInInspector] public AirportEntitySharedInfo mySharedInfo { 
		get {
			// The shared info is matched on myData.airportEntityType. A failed search leaves the
			// field null, so each read repeats the search until a match exists.
			if (_mySharedInfo == null && myData != null)
			{
				_mySharedInfo = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find(item => item.EntityType == myData.airportEntityType);
			}
			return _mySharedInfo;
		}
	}

	public override WOSharedInfo GetSharedInfo()
	{
		return mySharedInfo;
	}
	public override IWorldObjectComponent GetMyComponent()
	{
		return myComponent;
	}
	public override void SetComponent(IWorldObjectComponent value)
	{
		myComponent = value as AirportEntityComponent;
	}
	#endregion

	#region Parent Airport
	[SerializeField]	[Savable]	string _ParentAirportKey;		// not recommended to use this, use ParentAirport instead
	[NonSerialized] [HideInInspector] AirportWO _ParentAirport;
	public string ParentAirportKey { get { return _ParentAirportKey; } set { _ParentAirportKey = value; _ParentAirport = null; } }
	[HideInInspector]
	public AirportWO ParentAirport {
		get {
			if (_ParentAirport == null)
			{
				_ParentAirport = AMCore.Instance.worldData.airports.Find(item => item.Key == _ParentAirportKey);
			}
			return _ParentAirport;
		}
	}
	#endregion

	public override void Dispose()
	{
		base.Dispose();
		myComponent = null;
		_mySharedInfo = null;
		_ParentAirport = null;
		_ParentAirportKey = null;
		if (myData != null)
		{
			myData.Dispose();
			myData = null;
		}
	}
}
