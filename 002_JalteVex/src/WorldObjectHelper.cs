/*
 * Static helpers for world data and Unity objects. MergeWorldData carries a loaded save over into
 * the current world data, adding airports the save lacks under fresh IDs and keeping the current
 * coordinates. FromObject attaches a world-object component and can file it under a per-type
 * parent, and GetSortedList groups passengers by state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class WorldObjectHelper
{

    public static void MergeWorldData( WorldData savedWorldData, WorldData targetWorldData )
    {
		// Keeps the target's original airport list, since targetWorldData.airports is replaced by
		// the saved list below.
		List<AirportWO> oldAirports = targetWorldData.airports;
		// Airports in the target whose key has no match among the saved airports.
		List<AirportWO> newAirports = targetWorldData.airports.FindAll(
			delegate (AirportWO item) {
				return savedWorldData.airports.FindIndex( delegate(AirportWO subItem){ return subItem.Key == item.Key; } ) == -1;
			}
		);

		// - createNewIDs
        if( newAirports.Count > 0 )
        {
            // New IDs start above the highest ID among all saved world objects, plus the offset
            // below; a highest saved ID of 120 makes the first new ID 5121.
            int newID = -1;
            List<WorldObject> allWorldObjects = savedWorldData.GetAllWorldObjects();
            int woI = allWorldObjects.Count;
            while( --woI > -1 )
            {
                newID = Math.Max( newID, allWorldObjects[woI].ID );
            }
            newID++;

            // 5,000 added to indicate when upgrades are added in fix

            newID += 5000;

            foreach( AirportWO airport in newAirports )
            {
                // SetID queues the airport's previous ID for reuse before assigning the new one.
                airport.SetID( newID++ );

                // fix PassengersQueus
                airport.airportPassengers.Clear( false );

                // Entities with a passenger queue get it cleared too, and every entity takes the
                // next consecutive ID after its airport.
                List<AirportEntityWO> entities = airport.GetAllAirportEntities( true );
                woI = entities.Count;
                while( --woI > -1 )
                {
                    if( entities[ woI ] is IPassengersQueueWO)
                    {
                        (entities[ woI ] as IPassengersQueueWO).GetPassengersQueue().Clear(false);
                    }
                    entities[ woI ].SetID( newID++ );
                }
            }
        }


        //
        // Alles neue Ăśbertragen
        //
        targetWorldData.airplanes = savedWorldData.airplanes;
		// From here targetWorldData.airports is the saved list object itself, so AddRange below
		// appends to it.
		targetWorldData.airports = savedWorldData.airports;
		targetWorldData.passengers = savedWorldData.passengers;

        // Neue Airports noch nicht im target worldData vorhanden, hxier hinzufĂĽgen und korrigieren
        if( newAirports.Count > 0 )
        {
            // The three fix passes run on the new airports only, before they are appended.
            AirportEntitiesStateHelper.FixAirportEntityParentKeys( newAirports );

            AirportEntitiesStateHelper.FixGateParentTerminals( newAirports );

            AirportEntitiesStateHelper.FixOrphanedUpgrades( newAirports );

            targetWorldData.airports.AddRange( newAirports );
        }


        // ĂĽbernehme folgende Daten
        foreach( AirportWO oldAirport in oldAirports )
        {
            // Coordinates and scene rotation are taken from the target's data, overriding those in
            // the save; new airports simply match themselves here.
            AirportWO airport = targetWorldData.airports.Find( delegate(AirportWO item) { return item.Key == oldAirport.Key; } );
            if( airport != null )
            {
                airport.GameLatitude = oldAirport.GameLatitude;
                airport.GameLongitude = oldAirport.GameLongitude;
                airport.RealLatitude = oldAirport.RealLatitude;
                airport.RealLongitude = oldAirport.RealLongitude;

                airport.ScenePrefabRotation = oldAirport.ScenePrefabRotation;
            }
        }
    }

    /// <summary>
    /// Adds a T to attachTo or to a new GameObject. With parentTo and catagorize it goes under a
    /// child of parentTo named after the type plus "s", created if absent, so a type Plane lands
    /// under "Planes".
    /// </summary>
    public static T FromObject<T> ( GameObject attachTo = null, Transform parentTo = null, bool catagorize = true ) where T : UnityEngine.MonoBehaviour, IWorldObjectComponent
    {
        if( attachTo == null )
        {
            attachTo = new GameObject();
        }

        T o = attachTo.AddComponent<T>();

        if( parentTo != null )
        {
            if(catagorize){

                string parentName = typeof(T).Name+"s";
                Transform parent = parentTo.FindChild(parentName);
                if(parent == null){
                    GameObject parentGo = new GameObject(parentName);
					parentGo.transform.parent = parentTo;
					parentGo.transform.position = Vector3.zero;
					parentGo.transform.rotation = Quaternion.identity;
                    parent = parentGo.transform;
                }
                attachTo.transform.parent = parent;
            }else{
                attachTo.transform.parent = parentTo;
            }
            // Position and rotation are set in world space, and only when parentTo is given.
            attachTo.transform.position = Vector3.zero;
            attachTo.transform.rotation = Quaternion.identity;
        }

        return o;
    }


	public static Dictionary<PassengerState, List<PassengerWO>> GetSortedList(List<PassengerWO> List, bool skipEmptyStates = true){
		Dictionary<PassengerState, List<PassengerWO>> SortedPassengers = new Dictionary<PassengerState, List<PassengerWO>>();
		
		Array allValues = Enum.GetValues(typeof(PassengerState));  // get enum list
		// Every enum value gets a list first, so the indexer below cannot miss a passenger's
		// state.
		foreach(PassengerState state in allValues){ // add all states
			SortedPassengers.Add(state, new List<PassengerWO>());
		}
		
		// sort passengers
		foreach(PassengerWO passenger in List){
			SortedPassengers[passenger.State].Add(passenger);
		}
		
		if(skipEmptyStates)
			foreach(PassengerState state in allValues){
			if(SortedPassengers[state].Count == 0){ // no passengers in that state, so delete it
				SortedPassengers.Remove(state);
			}
		}
		return SortedPassengers;
	}
}
