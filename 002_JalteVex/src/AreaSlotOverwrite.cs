/*
 * Serializable data that pairs an entity type with a list of entries, each naming an area, a slot
 * and a building object.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class AreaSlotOverwriteData{
	public string matchAreaName;
	public string matchSlotName;
	public string overwriteBuildingGOName;

	public AreaSlotOverwriteData () {
	}
}





[System.Serializable]
public class AreaSlotOverwrite{
	public AirportEntityType entityType;
	public List<AreaSlotOverwriteData> overwrites;

	public AreaSlotOverwrite () {
	}
}
