/*
 * Holds the saved description of one airport building: its type plus the area and slot names that
 * place it. Clone copies all three fields, and Dispose resets the type to serviceCenter and both
 * names to null.
 */
using UnityEngine;
using JalteVex.Garvavik;


[System.Serializable]
[Editable]
public class AirportEntityData
{
	[Savable]
	[Editable]
	public AirportEntityType airportEntityType;
	[Editable]
	[Savable]
	public string areaName;
	[Savable]
	[Editable]
	public string slotName;

	public void Dispose()
	{
		airportEntityType = AirportEntityType.serviceCenter;
		areaName = null;
		slotName = null;
	}

	public AirportEntityData Clone()
	{
		AirportEntityData copy = new AirportEntityData();
		copy.airportEntityType = airportEntityType;
		copy.areaName = areaName;
		copy.slotName = slotName;
		return copy;
	}
}
