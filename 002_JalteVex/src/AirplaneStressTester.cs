/*
 * Editor context-menu helpers that fill the world with airplanes and clear them again. Adding
 * collects the keys of airplane types whose art is available. Then, for each connection of each
 * airport, it creates one random airplane, attaches its component, places it at that airport and
 * queues that airport and the connection's destination as its destinations.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirplaneStressTester : MonoBehaviour
{
	[ContextMenu("Add lots of airplanes to Existing connections")]
	public void AddLotsOfAirplanesToExistingConnections()
	{
		List<string> list = new List<string>();
		foreach (AirplaneSharedInfo item in AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo)
		{
			if (item.ArtAvailable)
			{
				list.Add(item.Key);
			}
		}
		foreach (AirportWO airport in AMCore.Instance.worldData.airports)
		{
			foreach (ConnectionData connection in airport.Connections)
			{
				// Integer Random.Range excludes its maximum, so the index runs from 0 to Count-1.
				AirplaneWO airplaneWO = AMCore.Instance.controllers.airplanes.CreateNewAirplaneWO(list[Random.Range(0, list.Count)], -1);
				AMCore.Instance.controllers.airplanes.AttachAirplaneComponent(airplaneWO, null);
				airplaneWO.CurrentAirportKey = airport.Key;
				AirplanesStateHelper.AddAirplaneDestination(airplaneWO, airport.Key);
				AirplanesStateHelper.AddAirplaneDestination(airplaneWO, connection.DestinationKey);
			}
		}
	}

	[ContextMenu("Remove all Airplanes")]
	public void RemoveAllAirplanes()
	{
		WorldData worldData = AMCore.Instance.worldData;
		AirplaneWO[] array = worldData.airplanes.ToArray();
		AirplaneWO[] array2 = array;
		foreach (AirplaneWO airplaneWO in array2)
		{
			AMCore.Instance.controllers.airplanes.DetachAirplaneComponent(airplaneWO);
			AMCore.Instance.controllers.airplanes.RemoveAirplaneWO(airplaneWO);
		}
	}
}
