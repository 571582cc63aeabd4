/*
 * Holds the saved state of one airport on the world map and answers capacity questions for it.
 * Landing slots, popularity slots and happiness come from summing per-entity shared values over a
 * cached flat list of free-standing entities, terminals and their gates. A gate counts as free
 * when its destination key is null or empty, and the gate methods find free gates by walking every
 * terminal. An airplane enters the airport's queue only while its landing points fit the slot
 * total, unless this is a diversion airport.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using JalteVex.Garvavik;







[Editable]
[Serializable]
public class AirportWO : WorldObject, IAirplanesQueueWO, IPassengersQueueWO
{
	//	Basic Info
	[Editable] [Savable]	public string Key;
	[Editable] [Savable]	public string FullName;
	[Savable] [Editable]	public string Country;
	[Savable] [Editable]	public AirportClassification Classification;
	[Editable] [Savable]	public CityType CityType;
	[Editable] [Savable]	public EnvironmentType EnvironmentType;
	[Savable] [Editable]	public string CityName;
	[Savable] [Editable]	public float Price;
	[Savable] [Editable]	public int BasePopularitySlots;
	[Savable] [Editable]	public float GameLatitude;	// Y on map
	[Editable] [Savable]	public float GameLongitude;	// X on map
	[Editable] [Savable]	public Vector2 ScenePrefabRotation;
	[Editable] [Savable] [HideInInspector]	public ModularAirportDescriptor AirportEnvironment;
	[Savable] [Editable]	public string Description;

	//	WEATHER
	[Savable]				public WeatherCondition weatherCondition;
	[Savable]				public WeatherCondition oldWeatherCondition;
	[Editable] [Savable]	public WeatherCondition WeatherException = WeatherCondition.unknown;
	[Savable]				public bool IsAffectedByGlobalClimate = true;
	[Savable]				public bool immuneToWeatherEffects;
	[Savable]				public bool isDiversionAirport;

	//	IAP
	[Editable] [Savable]	public float RealLatitude;
	[Editable] [Savable]	public float RealLongitude;
	[Savable] [Editable]	public bool Owned = true;
	[Savable]				public bool UnlockedByCheckin;
	[Savable]				public bool ActivityLocked;
	[Editable] [Savable]	public string UnlockTag;

	//	Connections
	[NonSerialized] [HideInInspector] [Savable]	public List<ConnectionData> Connections = new List<ConnectionData>();
	[Savable] [HideInInspector]	public List<AirportEntityWO> Entities = new List<AirportEntityWO>();
	[Savable] [HideInInspector]	public List<TerminalWO> Terminals = new List<TerminalWO>();

	//	Airplanes and Passengers Collections
	[Savable] [HideInInspector]	public AirplanesQueue airportAirplanes = new AirplanesQueue();
	[Savable] [HideInInspector]	public PassengersQueue airportPassengers = new PassengersQueue();

	//	Trigger
	[Savable] [HideInInspector]	public PassengersWaveData waveData;
	[Savable]				public float InitialLayer2CameraRotationY;		// this is the layer two camera rotation when airport is first Initialized
	[Savable]				public float DisabledTimeStamp;

	public bool IsDisabled;

	[NonSerialized] [HideInInspector] public AirportComponent myComponent;
	/// <summary>
	/// While true, GetAllAirportEntities returns the cached list without rebuilding it. After
	/// editing Entities, Terminals or Gates, set this to false or pass forceUpdate, otherwise slot
	/// and happiness totals are computed from the old entity set.
	/// </summary>
	public bool entitiesUpToDate = false;
	[NonSerialized] [HideInInspector] AirportSharedInfo _mySharedInfo;
	bool _worldPosSet = false;
	[NonSerialized] [HideInInspector] List<AirportEntityWO> _allEntities = new List<AirportEntityWO>();	// use the function GetAllAirportEntities instead of this
	Vector3 _worldPosition = Vector3.zero;
	[HideInInspector] public AirportSharedInfo mySharedInfo { get { if (_mySharedInfo == null) _mySharedInfo = AMCore.Instance.libraries.sharedInfo.AirportSharedInfo; return _mySharedInfo; } }
	/// <summary>
	/// On first read the position is computed from the game coordinates by GlobeHelper and cached.
	/// Assigning a value overrides it. Here only Dispose resets the cache, so a later change to the
	/// coordinates does not move it.
	/// </summary>
	public Vector3 WorldPosition { set { _worldPosition = value; _worldPosSet = true; } get { if (!_worldPosSet) { this._worldPosition = GlobeHelper.GetAirportWorldposByLongLat(this); _worldPosSet = true; } return _worldPosition; } }

	#region Inherited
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
		myComponent = value as AirportComponent;
	}
	public PassengersQueue GetPassengersQueue()
	{
		return airportPassengers;
	}
	public AirplanesQueue GetAirplanesQueue()
	{
		return airportAirplanes;
	}
	#endregion

	/// <summary>
	/// Returns the first connection with an exactly equal key, or null when none matches.
	/// </summary>
	public ConnectionData GetConnectionByDestinationKey(string destinationKey) {
		return Connections.Find((item) => item.DestinationKey == destinationKey);
	}
	public List<string> GetDestinationKeys() {
		List<string> result = new List<string>(Connections.Count);
		foreach (ConnectionData item in Connections)
			result.Add(item.DestinationKey);
		return result;
	}
	public AirportWO[] GetDestinationWOs () {
			return AMCore.Instance.worldData.GetAirportsFromKeys(GetDestinationKeys().ToArray());
	}
	
	// suggests a gate for airplanes when they pull together to land at the same time
	public GateWO GetAvailableGate () {
		List<GateWO> result = new List<GateWO>();
		foreach (TerminalWO currentTerminalWO in Terminals) {

			foreach (GateWO currentGateWO in currentTerminalWO.Gates) {
				if (currentGateWO.DestinationKey == null || currentGateWO.DestinationKey == string.Empty) {
					result.Add(currentGateWO);
				}
			}
		}
		
		if (result.Count > 0) {
			
			var existingModernGate = result.Find(item => item.myData.airportEntityType==AirportEntityType.terminalGateModern);
			if (existingModernGate != null) {
				return existingModernGate;
			} else {
				result.Shuffle();
				return result[0];
			}
		}
		 
		return null;
	}

	/// <summary>
	/// Uses the same free-gate test as GetAvailableGate, but stops at the first hit without
	/// building a list.
	/// </summary>
	public bool CheckAvailableGate () {
		foreach (TerminalWO currentTerminalWO in Terminals) {

			foreach (GateWO currentGateWO in currentTerminalWO.Gates) {
				if (currentGateWO.DestinationKey == null || currentGateWO.DestinationKey == string.Empty) {
					return true;
				}
			}
		}
		return false;
	}

	// suggests a gate for airplanes when they pull together to land at the same time
	public GateWO[] GetAvailableGates () {
		List<GateWO> result = new List<GateWO>();
		foreach (TerminalWO currentTerminalWO in Terminals) {
			
			foreach (GateWO currentGateWO in currentTerminalWO.Gates) {
				if (currentGateWO.DestinationKey == null || currentGateWO.DestinationKey == string.Empty) {
					result.Add(currentGateWO);
				}
			}
		}
		
		return result.ToArray();
	}

	// search a gate by given destination airport key
	public GateWO GetGateByDestinationKey(string Key) {
		foreach (TerminalWO currentTerminalWO in Terminals) {
			GateWO gate = currentTerminalWO.Gates.Find((item) => item.DestinationKey==Key);
			if (gate!=null)
				return gate;
		}
		return null;
	}
	public GateWO GetGateByID(int ID) {
		foreach (TerminalWO currentTerminalWO in Terminals) {
			GateWO gate = currentTerminalWO.Gates.Find((item) => item.ID == ID);
			if (gate != null)
				return gate;
		}
		return null;
	}

	/// <summary>
	/// An airplane already in the queue counts as success and is not added again. Otherwise its
	/// LandingPoints are added to those already queued and compared with GetLandingSlots. For
	/// example, 6 queued points plus a 3-point plane against 8 slots gives 9 &gt; 8, so it is
	/// refused and the queue is left unchanged.
	/// </summary>
	public bool AddAirplane(AirplaneWO airplane)
	{
		if (airportAirplanes.Contains(airplane)) {
			return true;
		} else {
			if (isDiversionAirport)
			{
				airportAirplanes.Add(airplane);
				return true;
			}
			else
			{
				if (airportAirplanes.GetTotalLandingPoints() + airplane.mySharedInfo.LandingPoints > GetLandingSlots())
				{
					return false;
				}
				else 
				{
					airportAirplanes.Add(airplane);
					return true;
				}
			}

		}
	}

	public bool RemoveAirplane(AirplaneWO airplane)
	{
		return airportAirplanes.Remove(airplane);
	}

	/// <summary>
	/// Sums LandingSlotsInc over all entities, scales the sum by the game-stats multiplier and
	/// rounds up, then applies the weather multiplier and truncates. Example: a raw sum of 7 with a
	/// multiplier of 1.2 gives ceil(8.4) = 9, and a weather multiplier of 0.5 turns that into 4.5,
	/// returned as 4. A weather multiplier of zero or below is skipped, leaving 9, and immune
	/// airports use 1.
	/// </summary>
	public int GetLandingSlots()
	{
		float slots = 0;
		List<AirportEntityWO> entities = GetAllAirportEntities();

		foreach (AirportEntityWO entity in entities)
		{
			slots += entity.mySharedInfo.LandingSlotsInc;
		}

		slots = Mathf.RoundToInt(Mathf.Ceil(slots * AMCore.Instance.settings.gameStats.GetLandingSlotMultiplier));

		float multiplier = AMCore.Instance.weatherManager.getWeatherEffectMultiplier(this);

		if (immuneToWeatherEffects) {
			multiplier = 1.0f;
		}

		if (multiplier > 0)
		{
			slots *= multiplier;
		}

		return (int)slots;
	}

	/// <summary>
	/// Starts from BasePopularitySlots and adds each entity's PopularitySlotsInc. The reverse
	/// iteration does not change the sum.
	/// </summary>
	public int GetPopularitySlots()
	{
		int slots = BasePopularitySlots;
		List<AirportEntityWO> entities = GetAllAirportEntities();
		int len = entities.Count;
		while (--len > -1)
		{
			slots += entities[len].mySharedInfo.PopularitySlotsInc;
		}
		return slots;
	}

	public float GetHappinessPercentageInc()
	{
		float happiness = 0;
		List<AirportEntityWO> entities = GetAllAirportEntities();
		int len = entities.Count;
		while (--len > -1)
		{
			happiness += entities[len].mySharedInfo.HappinessPercentageInc;
		}
		return happiness;
	}
	
	/// <summary>
	/// Rebuilds one flat list: the free-standing entities first, then each terminal followed by its
	/// gates. The same list instance is refilled and returned, so a caller holding it sees it
	/// cleared on the next rebuild. If the list is null, as after Dispose, an error is logged, the
	/// up-to-date flag is still set and null is returned.
	/// </summary>
	public List<AirportEntityWO> GetAllAirportEntities(bool forceUpdate = false)
	{
		if (!forceUpdate) {
			if (entitiesUpToDate && _allEntities != null)
				return _allEntities;
		}
		if (_allEntities != null) {
			_allEntities.Clear ();
			_allEntities.AddRange (Entities);
			
			foreach (var item in Terminals) {
				_allEntities.Add (item);
				_allEntities.AddRange (item.Gates.ToArray ());
			}
		} else {
			BRAROZA.Log.DoError (BRAROZA.DebugPriority.High, "_allEntities == null");
		}
		
		entitiesUpToDate = true;
		return _allEntities;	
	}

	#region Override default methods
	/// <summary>
	/// Disposes the owned connections, entities, terminals, queues and wave data, then nulls those
	/// collections. Outside play mode the component's GameObject is removed with DestroyImmediate,
	/// because Unity's Destroy is meant for play mode. Finally the caches are cleared so any later
	/// read recomputes them.
	/// </summary>
	public override void Dispose()
	{
		base.Dispose();
		Key = null;
		FullName = null;
		Classification = AirportClassification.basic;
		CityType = CityType.cultural;
		EnvironmentType = EnvironmentType.grass;
		CityName = null;
		Price = 0;
		BasePopularitySlots = 0;
		GameLatitude = 0;
		GameLongitude = 0;
		Price = 0;
		ScenePrefabRotation = Vector2.zero;
		if (AirportEnvironment != null)
		{
			AirportEnvironment.Dispose();
			AirportEnvironment = null;
		}
		Description = null;
		weatherCondition = WeatherCondition.good;
		oldWeatherCondition = WeatherCondition.good;
		IsAffectedByGlobalClimate = false;
		immuneToWeatherEffects = false;
		RealLatitude = 0;
		RealLongitude = 0;
		Owned = false;
		UnlockTag = null;
		if (Connections != null)
		{
			for (int i = Connections.Count; --i > -1; )
			{
				Connections[i].Dispose();
			}
			Connections = null;
		}
		if (Entities != null)
		{
			for (int i = Entities.Count; --i > -1; )
			{
				Entities[i].Dispose();
			}
			Entities = null;
		}
		if (Terminals != null)
		{
			for (int i = Terminals.Count; --i > -1; )
			{
				Terminals[i].Dispose();
			}
			Terminals = null;
		}
		if (airportAirplanes != null)
		{
			airportAirplanes.Dispose();
			airportAirplanes = null;
		}
		if (airportPassengers != null)
		{
			airportPassengers.Dispose();
			airportPassengers = null;
		}

		if (waveData != null)
		{
			waveData.Dispose();
			waveData = null;
		}
		
		InitialLayer2CameraRotationY = 0;
		if (myComponent != null) {
			if (!Application.isPlaying) {
				GameObject.DestroyImmediate(myComponent.gameObject);
			}
			else {
				GameObject.Destroy(myComponent.gameObject);
			}
		}
		entitiesUpToDate = false;
		if (_allEntities != null) {
			_allEntities.Clear();
			_allEntities = null;
		}
		_mySharedInfo = null;
		_worldPosition = Vector3.zero;
		_worldPosSet = false;
	}
	public override string ToString()
	{
		return "AirportWO [" + Key + "]";
	}
	#endregion
}
