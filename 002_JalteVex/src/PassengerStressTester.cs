/*
 * Editor helpers for passenger load tests: adding spawns AmountOfPassengersPerConnection
 * passengers at each airport for each of its connection destinations, and removing deletes every
 * passenger in the world.
 */
using UnityEngine;

public class PassengerStressTester : MonoBehaviour
{
	public int AmountOfPassengersPerConnection = 50;

	[ContextMenu("Add lots of passengers to Existing connections")]
	public void AddLotsOfPassengersToExistingConnections()
	{
		WorldData worldData = AMCore.Instance.worldData;
		foreach (AirportWO airport in worldData.airports)
		{
			foreach (ConnectionData connection in airport.Connections)
			{
				AMCore.Instance.controllers.passengers.SpawnPassengersAtAirport(AmountOfPassengersPerConnection, connection.DestinationKey, airport, 0f, false, 30, true);
			}
		}
	}

	[ContextMenu("Remove all Passengers")]
	public void RemoveAllPassengers()
	{
		WorldData worldData = AMCore.Instance.worldData;
		// Iterates a snapshot, so removals that change worldData.passengers do not break the
		// enumeration.
		PassengerWO[] array = worldData.passengers.ToArray();
		PassengerWO[] array2 = array;
		foreach (PassengerWO passengerWO in array2)
		{
			AMCore.Instance.controllers.passengers.RemovePassengerWO(passengerWO, false, false);
		}
	}
}
