/*
 * Holds the saved and editable state of one airplane world object: its state-machine state with
 * position and duration, health, ice, boarding priority, trip money, route keys and diversion
 * data. Airport, destination, gate, runway, connection and shared info are stored only as keys or
 * IDs. Each is looked up through AMCore.Instance on first read and cached in a non-serialized
 * field. The key and ID setters drop the matching caches, so the next read searches again.
 * GetConnections expands the route keys into outbound and return legs, and Dispose resets most
 * fields and hands the visual component back to the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using JalteVex.Garvavik;

/// <summary>
/// Control all State Values for a Airplane. Airplanes don't move after the Airplane states aren't changed in script. this don't change ever because it's more like a StateMachine. The Visual Components ( AirplaneComponent.cs ) tied to the AirplaneState class just how to move, and when.
///  
/// </summary>
[System.Serializable]
public class AirplaneWO : WorldObject, IPassengersQueueWO {

	/// <summary>
	/// Also selects this airplane's shared info: mySharedInfo matches it against the Key of each
	/// AirplanesSharedInfo entry.
	/// </summary>
	[Editable]
	[Savable]
	public string Key = "none"; // key of save game for key in sharedInfo

	[Editable]
	[Savable]
	public AirplaneState State;
	[Savable]
	[Editable]
	public float StatePosition;
	[Editable]
	[Savable]
	public float StateDuration = -1; // Only if state needs duration , otherwise ignore value
	[Editable]
	[Savable]
	public float Health = 100;
	[Savable]
	public float AmountOfIce;
	[Savable]
	public bool AirplanesNeedsDropoff;
	[Savable]
	public AirplaneBordingPriority BordingPriority;
	[Savable]
	public int BordingPriorityCycles;
	[Savable]
	public int CurrentTripIncome;
	[Savable]
	public int CurrentTripExpense;
	[Savable]
	public int CurrentMaintenanceCost;
	[Savable]
	public int CurrentInAirQueuePanalty;
	[Savable]
	public AirplaneInAirQueueReason CurrentInAirQueueReason;
	/// <summary>
	/// Ordered airport keys of the route; GetConnections reads them as the outbound legs and then
	/// walks them backwards for the return.
	/// </summary>
	[Savable]
	public List<String> DestinationKeys = new List<String>();
	[Savable]
	[Editable]
	public bool isFlyingRetour;
	[Savable]
	public Vector3 RouteInterruptedStartPos;
	[Savable]
	[Editable]
	public string DepartedFromAirportKey;
	/// <summary>
	/// Backing field for CurrentAirportKey; writing it directly skips clearing the cached airport
	/// and connection.
	/// </summary>
	[SerializeField]
	[Savable]
	[Editable]
	string _CurrentAirportKey;
	[SerializeField]
	[Savable]
	[Editable]
	string _CurrentDestinationKey;
	
	[Savable]
	[SerializeField]
	int _CurrentGateID = -1;
	[Savable]
	[SerializeField]
	int _CurrentRunwayID = -1;
	
	[Savable]
	public string DiversionOrigionalDestination;
	[Savable]
	public List<string> DiversionRestoreDestinations;
	[Savable]
	public bool DiversionRestoreRequired;
	[Savable]
	public bool isBeingDiverted;
	
	[NonSerialized]
	[HideInInspector]
	public AirplaneStateEvent OnStateDone;
	[NonSerialized]
	[HideInInspector]
	public AirplaneStateEvent OnStateChanged;
	[NonSerialized]
	[HideInInspector]
	public WorldObjectEvent OnRouteInverted;

	[Savable]
	public int CurrentInAirQueueCycles;

	[NonSerialized]
	[Savable]
	[HideInInspector]
	public PassengersQueue airplanePassengers = new PassengersQueue();

	[NonSerialized]
	[HideInInspector]
	public AirplaneComponent myComponent;
	
	/* cached airport & destination */
	
	[NonSerialized]
	[HideInInspector]
	AirportWO _CurrentAirport;
	
	/// <summary>
	/// Clears the cached airport and also the cached connection, because CurrentConnection is
	/// searched in the current airport's Connections list.
	/// </summary>
	public string CurrentAirportKey{
		set{_CurrentAirportKey = value; _CurrentAirport = null; _CurrentConnection = null;}
		get{ return _CurrentAirportKey;
		}
	}

	/// <summary>
	/// Clears the cached destination and the cached connection, since the connection is matched on
	/// the destination key.
	/// </summary>
	public string CurrentDestinationKey{
		set{_CurrentDestinationKey = value; _CurrentDestination = null; _CurrentConnection = null;}
		get{ return _CurrentDestinationKey;
		}
	}
	
	
	public int CurrentGateID{
		get{ return _CurrentGateID;
		}
		set{_CurrentGateID = value; _CurrentGate = null;}
	}

	public int CurrentRunwayID{
		get{ return _CurrentRunwayID;
		}
		set{_CurrentRunwayID = value; _CurrentRunway = null;}
	}

	[NonSerialized]
	[HideInInspector]
	GateWO _CurrentGate;

	[NonSerialized]
	[HideInInspector]
	AirportEntityWO _CurrentRunway;

	[NonSerialized]
	[HideInInspector]
	AirportWO _CurrentDestination;

	[NonSerialized]
	[HideInInspector]
	ConnectionData _CurrentConnection;

	[HideInInspector]
	public AirportWO CurrentAirport{
		get{
			// A failed search leaves the cache null, so every read repeats the search until an
			// airport with that key exists.
			if(_CurrentAirport == null){
				_CurrentAirport = AMCore.Instance.worldData.airports.Find( delegate(AirportWO item) { return item.Key == _CurrentAirportKey; } );
			}
			
			return _CurrentAirport;
		}
	}
	
	[HideInInspector]
	public GateWO CurrentGate{
		get{
			if(_CurrentGate == null){
				_CurrentGate = AMCore.Instance.worldData.GetGateByID( _CurrentGateID );
			}
			
			return _CurrentGate;
		}
	}
	
	[HideInInspector]
	public AirportEntityWO CurrentRunway{
		get{
			if(_CurrentRunway == null){
				// Direct cast: a world object with this ID that is not an AirportEntityWO throws
				// InvalidCastException rather than giving null.
				_CurrentRunway = (AirportEntityWO)AMCore.Instance.worldData.GetWorldObjectByID( _CurrentRunwayID, false );
			}
			
			return _CurrentRunway;
		}
	}
	
	
	[HideInInspector]
	public AirportWO CurrentDestination{
		get{
			if(_CurrentDestination == null){
				_CurrentDestination = AMCore.Instance.worldData.airports.Find( delegate(AirportWO item) { return item.Key == _CurrentDestinationKey; } );
			}
			
			return _CurrentDestination;
		}
	}
	
	[HideInInspector]
	public ConnectionData CurrentConnection{
		get{
			if(_CurrentConnection == null){
				AirportWO ap = CurrentAirport;
				// Without a resolvable current airport the connection stays null and is searched
				// again on the next read.
				if(ap != null){
					_CurrentConnection = ap.Connections.Find( delegate(ConnectionData item) { return item.DestinationKey == _CurrentDestinationKey; } );
				}
			}
			
			return _CurrentConnection;
		}
	}
	
	[NonSerialized]
	[HideInInspector]
	AirplaneSharedInfo _mySharedInfo;
	
	[HideInInspector]
	public AirplaneSharedInfo mySharedInfo {
		get {
			// Searched by Key in the shared-info library on each read until a match is found, then
			// kept.
			if(_mySharedInfo == null){
				_mySharedInfo =  AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.Find( delegate(AirplaneSharedInfo item){ return item.Key == Key; } );
			}

			return _mySharedInfo;
		}
	}

	/* WorldObject indepent IPassengersQueue */
	
	public PassengersQueue GetPassengersQueue(){
		return airplanePassengers;
	}
	
	public ConnectionData[] GetConnections(){
		
        // A null or empty route yields null rather than an empty array.
        if( DestinationKeys == null || DestinationKeys.Count == 0 )
        {
            return null;
        }
		// n-1 outbound legs plus n-1 return legs: for keys A, B, C this is 4 (A to B, B to C, then
		// C to B, B to A), and a single key gives an empty array.
		int loopCount = DestinationKeys.Count * 2 - 2;
		int maxI = DestinationKeys.Count - 1;
		int connI = 0;
		
		ConnectionData[] conns = new ConnectionData[ loopCount ];
		
		AirportWO ap;
        for (int i = 0; i < maxI; i++)
        {
            // Each leg takes the airport of the current key and asks it for its connection to the
            // next key.
            ap = AMCore.Instance.worldData.airports.Find(delegate(AirportWO item) { return item.Key == DestinationKeys[i]; });
            conns[connI] = ap.GetConnectionByDestinationKey(DestinationKeys[i + 1]);
            connI++;
        }

        // Return legs walk the keys backwards from the last down to index 1, connecting each key
        // to the one before it.
        for (int i = maxI; i >= 1; i--)
        {
            ap = AMCore.Instance.worldData.airports.Find(delegate(AirportWO item) { return item.Key == DestinationKeys[i]; });
            conns[connI] = ap.GetConnectionByDestinationKey(DestinationKeys[i - 1]);
            connI++;
        }
		
		return conns;
	}
	
	/* base WorldObject functions */

	public override WOSharedInfo GetSharedInfo(){
		return mySharedInfo;
	}

	public override IWorldObjectComponent GetMyComponent(){
		return myComponent;
	}
	public override void SetComponent( IWorldObjectComponent value ){
		// The as-cast stores null when the given component is not an AirplaneComponent.
		myComponent = value as AirplaneComponent;
	}

	public override void Dispose(){
		// The base call recycles the ID and sets isDisposed before the fields here are reset.
		base.Dispose();

		Key = null;
		State = AirplaneState.idle;
		StatePosition = 0f;
		StateDuration = 0f;
		Health = 0;
		AmountOfIce = 0;
		AirplanesNeedsDropoff = false;
		BordingPriority = AirplaneBordingPriority.fixedTime;
		BordingPriorityCycles = 0;
		CurrentTripIncome = 0;
		CurrentTripExpense = 0;
		CurrentMaintenanceCost = 0;
		CurrentInAirQueuePanalty = 0;
		CurrentInAirQueueReason = AirplaneInAirQueueReason.none;
		DestinationKeys = null;
		isFlyingRetour = false;
		DepartedFromAirportKey = null;

		// Nulling the queue after disposing it means a second Dispose call skips this block.
		if(airplanePassengers != null)
		{
			airplanePassengers.Dispose();
			airplanePassengers = null;
		}
		
		_CurrentAirportKey = null;
		_CurrentGateID = 0;
		_CurrentRunwayID = 0;
		_CurrentDestinationKey = null;

		OnStateDone = null;
		OnStateChanged = null;
		OnRouteInverted = null;

		if( myComponent != null ){

			// The component goes back to PrefabPool instead of being destroyed; nulling it keeps a
			// repeated Dispose from returning it twice.
			PrefabPool.ReturnToPool(myComponent, true);
			myComponent = null;
		}
	}

	public override string ToString ()
	{

		// Checked first because Dispose nulls Key and DestinationKeys.
		if(isDisposed){
			return "Disposed AirplaneWO";
		}


		string subString = string.Empty;
		if(DestinationKeys != null){
			foreach(string str in DestinationKeys){
				subString += " - "+str;
			}
		}

		return "[ AirplaneWO ("+ID+") "+Key+", currentAirportKey: "+CurrentAirportKey+", destinations: "+subString+" ]";
	}
}
