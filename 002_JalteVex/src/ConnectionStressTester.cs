/*
 * Editor helpers for connection load tests. Adding marks each airport as owned and makes up to one
 * random pick per airport in the world. It connects to the first pick that is another airport, is
 * not already a destination and has a free gate. Removing drops each airport's connections to all
 * its destinations.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConnectionStressTester : MonoBehaviour
{
	[ContextMenu("Add lots of popular Connections")]
	public void AddLotsOfPopularConnections()
	{
		WorldData worldData = AMCore.Instance.worldData;
		List<AirportWO> list = new List<AirportWO>(worldData.airports);
		foreach (AirportWO airport in worldData.airports)
		{
			airport.Owned = true;
			int num = worldData.airports.Count;
			// Pre-decrement runs the body Count times; with 4 airports, num goes 3, 2, 1, 0.
			while (--num > -1)
			{
				list.Shuffle();
				AirportWO airportWO = list[0];
				if (airportWO != airport && !airport.GetDestinationKeys().Contains(airportWO.Key) && airportWO.CheckAvailableGate())
				{
					AMCore.Instance.controllers.airports.CreateConnections(airport.Key, airportWO.Key, 10);
					break;
				}
			}
		}
	}

	[ContextMenu("Remove all Connections")]
	public void RemoveAllConnections()
	{
		WorldData worldData = AMCore.Instance.worldData;
		foreach (AirportWO airport in worldData.airports)
		{
			List<string> destinationKeys = airport.GetDestinationKeys();
			foreach (string item in destinationKeys)
			{
				AMCore.Instance.controllers.airports.RemoveConnections(airport.Key, item, true);
			}
		}
	}
}
