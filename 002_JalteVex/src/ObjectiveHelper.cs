/*
 * Answers objective queries by reading the live world state from AMCore.Instance: airports and
 * their connections, airport buildings, airports by ownership, and airplanes in the world, in
 * inventory or bought in the store. Each method builds a fresh array, count or flag per call and
 * keeps no state of its own. Connection lookups collect connections from airports and pass them
 * through FilterConnections. FilterConnections sorts them by distance class, or by the over-time
 * money and popularity ratings from GameStatsHelper. Building lookups go through the overload
 * taking an AirportWO, which drops disposed entities and keeps only the requested types.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ObjectiveHelper
{
	#region FIND OBJECTIVE ENTITIES
	// CONNECTIONS
	public static ConnectionData[] GetConnections(ObjectiveConnectionsType type)
	{
		// Pools the connections of every airport regardless of ownership, with nothing removing
		// entries that appear on more than one airport.
		List<AirportWO> AllAirports = AMCore.Instance.worldData.airports;
		List<ConnectionData> Connections = new List<ConnectionData>();

		foreach (AirportWO airport in AllAirports)
			Connections.AddRange(airport.Connections);

		return FilterConnections(type, Connections);
	}

	public static ConnectionData[] GetConnections(ObjectiveConnectionsType type, string airportKey)
	{
		AirportWO airport = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKey);

		// An unknown key yields an empty array rather than null.
		return airport != null ? FilterConnections(type, airport.Connections) : new ConnectionData[0];
	}

	public static bool GetConnections(ObjectiveConnectionsType type, string airportKey1, string airportKey2)
	{
		AirportWO airport = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKey1);

		// Only connections stored on the first airport are searched, so a connection held by
		// airportKey2 that points back to airportKey1 is not found.
		ConnectionData[] connectionsData = airport == null ? new ConnectionData[0] : FilterConnections(type, airport.Connections);
		bool connectionExist = false;
		for (int i=0; i < connectionsData.Length; i++)
		{
			if(connectionsData[i].DestinationKey == airportKey2)
				connectionExist = true;
		}
		return connectionExist;
	}

	public static bool GetConnectionByPopulartityPoints(int requiredPoints, string airportKeyA, string airportKeyB)
	{
		// Accepts a connection in either direction across all airports: for A and B, a connection
		// from B to A passes as well as one from A to B, if its PopularityPoints reach
		// requiredPoints, so 50 passes a requirement of 50 and 49 does not.
		List<ConnectionData> foundConnections = new List<ConnectionData>();
		foreach (AirportWO airport in AMCore.Instance.worldData.airports)
			foundConnections.AddRange(airport.Connections.FindAll(item => 
				{
					return (item.StartKey == airportKeyA || item.DestinationKey == airportKeyA) &&
				 				(item.StartKey == airportKeyB || item.DestinationKey == airportKeyB) && 
									item.PopularityPoints >= requiredPoints;
				}
					));
		return foundConnections.Count > 0;
	}

	private static ConnectionData[] FilterConnections(ObjectiveConnectionsType type, List<ConnectionData> connections)
	{
		List<ConnectionData> newConnections = new List<ConnectionData>();
		switch (type)
		{
			case ObjectiveConnectionsType.all:
				// ToArray returns a copy, so callers can change the array without touching the
				// airport's list.
				return connections.ToArray();
			case ObjectiveConnectionsType.shortHaul:
				return connections.FindAll(item => item.DistanceClass == DistanceClassification.shortHaul).ToArray();
			case ObjectiveConnectionsType.mediumHaul:
				return connections.FindAll(item => item.DistanceClass == DistanceClassification.mediumHaul).ToArray();
			case ObjectiveConnectionsType.longHaul:
				return connections.FindAll(item => item.DistanceClass == DistanceClassification.longHaul).ToArray();
			// Profitable and gold-mine ratings count as money-making; costly and ruinous, handled
			// below, count as money-losing.
			case ObjectiveConnectionsType.moneyMaking:
				newConnections.Clear();
				foreach (ConnectionData connection in connections)
				{
					MoneyMakingClassification thisClassification = GameStatsHelper.GetOverTime_ConnnectionMoneyMaking(connection);
					if (thisClassification == MoneyMakingClassification.profitable || thisClassification == MoneyMakingClassification.goldMine)
						newConnections.Add(connection);
				}
				return newConnections.ToArray();
			case ObjectiveConnectionsType.moneyLosing:
				newConnections.Clear();
				foreach (ConnectionData connection in connections)
				{
					MoneyMakingClassification thisClassification = GameStatsHelper.GetOverTime_ConnnectionMoneyMaking(connection);
					if (thisClassification == MoneyMakingClassification.costly || thisClassification == MoneyMakingClassification.ruinous)
						newConnections.Add(connection);
				}
				return newConnections.ToArray();
			// Beloved and popular count as relatively popular; unpopular and disliked, below,
			// count as relatively unpopular.
			case ObjectiveConnectionsType.relativePopular:
				newConnections.Clear();
				foreach (ConnectionData connection in connections)
				{
					PopularityClassification thisClassification = GameStatsHelper.GetOverTime_ConnectionPopularity(connection);
					if (thisClassification == PopularityClassification.beloved || thisClassification == PopularityClassification.popular)
						newConnections.Add(connection);
				}
				return newConnections.ToArray();
			case ObjectiveConnectionsType.relativeUnpopular:
				newConnections.Clear();
				foreach (ConnectionData connection in connections)
				{
					PopularityClassification thisClassification = GameStatsHelper.GetOverTime_ConnectionPopularity(connection);
					if (thisClassification == PopularityClassification.unpopular || thisClassification == PopularityClassification.disliked)
						newConnections.Add(connection);
				}
				return newConnections.ToArray();
			default:
				return null;
		}
	}

	// BUILDINGS
	public static AirportEntityWO[] GetBuildings(AirportEntityType[] types)
	{
		List<AirportEntityWO> buildings = new List<AirportEntityWO>();
		// Only owned airports are searched here, unlike the key-based overload below, which
		// accepts any airport.
		List<AirportWO> ownedAirports = AMCore.Instance.worldData.airports.FindAll(item => item.Owned == true);

		foreach (AirportWO ownedAirport in ownedAirports)
			foreach (AirportEntityWO airportEntity in GetBuildings(ownedAirport, types))
				buildings.Add(airportEntity);
				
		return buildings.ToArray();
	}

	public static AirportEntityWO[] GetBuildings(string airportKey, AirportEntityType[] types)
	{
		AirportWO airport = AMCore.Instance.worldData.airports.Find(item => item.Key == airportKey);

		// An unknown key is logged and answered with an empty array, so callers can loop over the
		// result directly.
		if (airport == null)
		{
			Utils.Log("Airport not found", UtilsLogUser.all);
			return new AirportEntityWO[0];
		}

		return GetBuildings(airport, types);
	}

	public static AirportEntityWO[] GetBuildings(AirportWO airport, AirportEntityType[] types)
	{
		if(airport == null)
			return new AirportEntityWO[0];

		List<AirportEntityWO> airportEntities = airport.GetAllAirportEntities(true);
		List<AirportEntityType> typeList = new List<AirportEntityType>(types);

		// Disposed entities are skipped even when their type matches.
		return airportEntities.FindAll(item => !item.isDisposed && typeList.Contains(item.myData.airportEntityType)).ToArray();
	}

	public static AirportEntityWO[] GetBuildings(AirportEntityType[] types, out AirportWO[] parentAirports, int numEntityOnAirport = 1)
	{
		List<AirportEntityWO> buildings = new List<AirportEntityWO>();
		List<AirportWO> ownedAirports = AMCore.Instance.worldData.airports.FindAll(item => item.Owned == true);
		List<AirportWO> parentAirportsList = new List<AirportWO>();

		foreach (AirportWO ownedAirport in ownedAirports)
		{
			AirportEntityWO[] airportEntities = GetBuildings(ownedAirport, types);
			// An airport adds itself and all its matching buildings only if it holds at least
			// numEntityOnAirport of them. With 2, an airport with one matching building adds
			// nothing, and with 0 every owned airport is listed.
			if (airportEntities.Length >= numEntityOnAirport)
			{
				parentAirportsList.Add(ownedAirport);
				buildings.AddRange(airportEntities);
			}
		}
		
		parentAirports = parentAirportsList.ToArray();
		return buildings.ToArray();
	}

	// AIRPORTS
	public static AirportWO GetAirport(string airportKey, bool Owned = false)
	{
		// The Owned flag must match exactly, so with the default false an owned airport with this
		// key is not returned; pass true to find it.
		return AMCore.Instance.worldData.airports.Find(item => item.Key == airportKey && item.Owned == Owned);
	}

	public static AirportWO[] GetAirport(bool Owned = true)
	{
		List<AirportWO> airports = AMCore.Instance.worldData.airports.FindAll(item => item.Owned == Owned);
		return airports.ToArray();
	}

	public static bool CheckConnectedAirports(params string[] airportKeys)
	{
		// Fewer than two keys cannot form a chain, so they count as not connected.
		if (airportKeys == null || airportKeys.Length <= 1)
			return false;

		List<AirportWO> airports = new List<AirportWO>();
		foreach (string key in airportKeys)
		{
			// Keys with no airport are dropped, and the chain is checked only among the airports
			// found.
			AirportWO airport = AMCore.Instance.worldData.airports.Find(item => item.Key == key);
			if (airport != null)
				airports.Add(airport);
		}

		int airportCount = airports.Count;
		// Each airport must hold a connection whose destination is the previous one: for A, B, C,
		// B needs one to A and C one to B. If only one airport was found, the loop does not run
		// and the result is true.
		for (int i = 1; i < airportCount; i++)
		{
			if (airports[i].Connections.Find(item => item.DestinationKey == airports[i - 1].Key) == null)
				return false;
		}

		return true;
	}

	// AIRPLANES
	
	// TOTAL INVENTORY + AIR
	public static int GetAirplanes(string airplaneKey = "all", bool inAir = true)
	{
		int numberOfInAir = 0;
		// Airplanes in worldData are counted as in the air. With inAir false, inventory entries,
		// which are stored as keys, are added on top.
		if (airplaneKey == "all")
			numberOfInAir = AMCore.Instance.worldData.airplanes.ToArray().Length;
		else
			numberOfInAir = AMCore.Instance.worldData.airplanes.FindAll(item => item.Key == airplaneKey).ToArray().Length;

		if (!inAir)
		{
			if (airplaneKey == "all")
				numberOfInAir += AMCore.Instance.inventoryData.Airplanes.Count;
			else
				numberOfInAir += AMCore.Instance.inventoryData.Airplanes.FindAll(item => item == airplaneKey).ToArray().Length;
		}

		return numberOfInAir;
	}

	public static AirplaneWO[] GetAirplanesByState(AirplaneState airplaneState, string airplaneKey = "all")
	{
		// For all, the world list itself is used, but FindAll returns a new list, so it is not
		// changed.
		List<AirplaneWO> airplanes = airplaneKey == "all" ? AMCore.Instance.worldData.airplanes : AMCore.Instance.worldData.airplanes.FindAll(item => item.Key == airplaneKey);
		return airplanes.FindAll(item => item.State == airplaneState).ToArray();
	}

	public static AirplaneWO[] GetAirplanesByStateAndMoneyMaking(MoneyMakingClassification moneyMakingClass, string airplaneKey = "all")
	{
		List<AirplaneWO> airplanes = airplaneKey == "all" ? AMCore.Instance.worldData.airplanes : AMCore.Instance.worldData.airplanes.FindAll(item => item.Key == airplaneKey);
		List<AirplaneWO> foundAirplanes = new List<AirplaneWO>();

		// Filters on the over-time money-making rating only; the airplane's state is not checked.
		foreach (AirplaneWO airplane in airplanes)
			if (GameStatsHelper.GetOverTime_AirplaneMoneyMaking(airplane) == moneyMakingClass)
				foundAirplanes.Add(airplane);

		return foundAirplanes.ToArray();
	}

	public static AirplaneWO GetAirplanesByIsSelected()
	{
		// Returns the first selected airplane that has a component, or null when none is selected.
		return AMCore.Instance.worldData.airplanes.Find(item => item.myComponent != null && item.myComponent.isSelected);
	}

	public static AirplaneWO[] GetAirplanesByDestinations(string AirportKeyA, string AirportKeyB)
	{
		// Both keys must be among the airplane's destinations, in any order and alongside any
		// others.
		return AMCore.Instance.worldData.airplanes.FindAll(item => item.DestinationKeys.Contains(AirportKeyA) && item.DestinationKeys.Contains(AirportKeyB)).ToArray();
	}
	
	public static int TotalAirplanes(string airplaneKey = "all")
	{
		// Adds the inventory amount reported for the key to the count of world airplanes whose Key
		// equals it exactly.
		int inventory = AMCore.Instance.inventoryData.GetAmountForKey(airplaneKey, AEStoreItemType.Airplanes);
		int inFlight = AMCore.Instance.worldData.airplanes.FindAll(item => item.Key == airplaneKey).Count;
		return inventory + inFlight;
	}
	
	public static int BoughtAirplane(string airplaneKey = "all")
	{
		List<string> buyAirplanes = new List<string>();

		if (airplaneKey == "all")
		{
			// A bought item counts once for each airplane shared-info entry with the same key, so
			// only airplane purchases count, and a repeated purchase counts again.
			foreach (var boughtItem in AMCore.Instance.store.manager.BoughtItems)
			{
				foreach (var shareInfo in AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo)
				{
					if (shareInfo.Key == boughtItem)
					{
						buyAirplanes.Add(boughtItem);
					}
				}
			}

		}
		else
		{
			// Counts each bought entry equal to the key, repeats included.
			foreach (string boughtItem in AMCore.Instance.store.manager.BoughtItems)
			{
				if (boughtItem == airplaneKey)
				{
					buyAirplanes.Add(boughtItem);
				}
			}
		}

		return buyAirplanes?.Count ?? 0;
	}
	#endregion
} // Class
