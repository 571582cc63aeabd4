using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Area
/// </summary>
[System.Serializable]
public class Area{
	/// <summary>
	/// Constant identifying an Area of type ATC
	/// </summary>
	public const string AREA_TYPE_AIR_CONTROL_TOWER = "area_atc";
	/// <summary>
	/// Constant identifying an Area of type ComercialCenter
	/// </summary>
	public const string AREA_TYPE_COMMERCIAL_CENTER = "area_commercial_center";
	/// <summary>
	/// Constant identifying an Area of type Maintenace
	/// </summary>
	public const string AREA_TYPE_MAINTENANCE_HANGAR = "area_maintenance_hangar";
	/// <summary>
	/// Constant identifying an Area of type Office Center
	/// </summary>
	public const string AREA_TYPE_OFFICE_CENTER = "area_office_center";
	/// <summary>
	/// Constant identifying an Area of type Security
	/// </summary>
	public const string AREA_TYPE_SECURITY_CENTER = "area_security_center";
	/// <summary>
	/// Constant identifying an Area of type Service
	/// </summary>
	public const string AREA_TYPE_SERVICE_CENTER = "area_service_center";
	/// <summary>
	/// Constant identifying an Area of type Terminal
	/// </summary>
	public const string AREA_TYPE_TERMINAL = "area_terminal";
	/// <summary>
	/// Constant identifying an Area of type Transit
	/// </summary>
	public const string AREA_TYPE_TRANSIT_CENTER = "area_transit_center";
	/// <summary>
	/// Constant identifying an Area of type Runway
	/// </summary>
	public const string AREA_TYPE_RUNWAY = "area_runway";
	/// <summary>
	/// Constant identifying an Area of type Large
	/// </summary>
	public const string AREA_TYPE_LARGE = "area_large";
	/// <summary>
	/// Constant identifying an Area of type Small
	/// </summary>
	public const string AREA_TYPE_SMALL = "area_small";
	/// <summary>
	/// Constant identifying an Area of type Fire Station
	/// </summary>
	public const string AREA_TYPE_FIRE_STATION = "area_fire_station";
	/// <summary>
	/// Constant identifying an Area of type Parking Lot
	/// </summary>
	public const string AREA_TYPE_PARKING_LOT = "area_parking_lot";
	/// <summary>
	/// Constant identifying an Area of type Trains
	/// </summary>
	public const string AREA_TYPE_TRAINS = "area_trains";
	/// <summary>
	/// Constant identifying an Area of type Crew Center
	/// </summary>
	public const string AREA_TYPE_CREW_CENTER = "area_crew_center";
	/// <summary>
	/// Constant identifying an Area of type Research Lab
	/// </summary>
	public const string AREA_TYPE_RESEARCH_LAB = "area_research_lab";
	/// <summary>
	/// Constant identifying an Area of type Space Port
	/// </summary>
	public const string AREA_TYPE_SPACE_PORT = "area_space_port";
	/// <summary>
	/// Constant identifying an Area of type Shopping Center
	/// </summary>
	public const string AREA_TYPE_SHOPPING_CENTER = "area_shopping_center";
	/// <summary>
	/// Constant identifying an Area of type Theme Park
	/// </summary>
	public const string AREA_TYPE_THEME_PARK = "area_theme_park";
	/// <summary>
	/// Constant identifying an Area of type Museum
	/// </summary>
	public const string AREA_TYPE_MUSEUM = "area_museum";
	/// <summary>
	/// Constant identifying an Area of type Fitness and Spa
	/// </summary>
	public const string AREA_TYPE_FITNESS_SPA = "area_fitness_spa";

	/// <summary>
	/// Name of this area
	/// </summary>
	public string name;
	/// <summary>
	/// Type of this area
	/// </summary>
	public string type;
	/// <summary>
	/// Reference to the transform gameobject for this area
	/// </summary>
	public Transform transform;
	/// <summary>
	/// List of slot objects for this area
	/// </summary>
	[System.NonSerialized]
	public List<Slot> slots = new List<Slot>();

	/// <summary>
	/// Lists available Airport area type
	/// </summary>
	/// <returns>List<string> containing the area types</returns>
	public static List<string> GetTypeList(){
		// The order of this list is the order callers see; keep new types appended at the end so
		// existing positions stay stable.
		List<string> output = new List<string>();
		output.Add(AREA_TYPE_AIR_CONTROL_TOWER);
		output.Add(AREA_TYPE_COMMERCIAL_CENTER);
		output.Add(AREA_TYPE_MAINTENANCE_HANGAR);
		output.Add(AREA_TYPE_OFFICE_CENTER);
		output.Add(AREA_TYPE_SECURITY_CENTER);
		output.Add(AREA_TYPE_SERVICE_CENTER);
		output.Add(AREA_TYPE_TERMINAL);
		output.Add(AREA_TYPE_TRANSIT_CENTER);
		output.Add(AREA_TYPE_RUNWAY);
		output.Add(AREA_TYPE_LARGE);
		output.Add(AREA_TYPE_SMALL);
		output.Add(AREA_TYPE_FIRE_STATION);
		output.Add(AREA_TYPE_PARKING_LOT);
		output.Add(AREA_TYPE_TRAINS);
		output.Add(AREA_TYPE_CREW_CENTER);
		output.Add(AREA_TYPE_RESEARCH_LAB);
		output.Add(AREA_TYPE_SPACE_PORT);
		output.Add(AREA_TYPE_SHOPPING_CENTER);
		output.Add(AREA_TYPE_THEME_PARK);
		output.Add(AREA_TYPE_MUSEUM);
		output.Add(AREA_TYPE_FITNESS_SPA);
		return output;
	}
	/// <summary>
	/// Resets the area by replacing each of its slots with a newly created one
	/// </summary>
	/// <param name="changeToType">Type to change this area to (not used)</param>
	public void Reset(string changeToType = null){
		// Each slot is replaced in place, so the list keeps its count and order; the old Slot
		// objects are dropped, not reset.
		for (int i = 0; i < slots.Count; i++) {
			// The new slot reuses the old slot's transform and points back to this area as its
			// parent.
			slots[i] = AirportHelper.CreateSlot(slots[i].transform, this);
		}
	}

	/// <summary>
	/// returns the Area index based upon the name given to him
	/// </summary>
	/// <returns>The area index for this name</returns>
	public int GetAreaIndex(){
		// get suffix - the number at the end of the area
		int areaIndex = 0;
		// The number after the last underscore is the index, e.g. "terminal_3" gives 3.
		string [] params_ = name.Split("_".ToCharArray());
		// Split always yields at least one element, so the length check never fails; a name with
		// no underscore is parsed whole.
		if(params_.Length>0 && int.TryParse(params_[params_.Length-1] , out areaIndex)){
			return areaIndex;
		}
		// -1 means the last part of the name is not an integer, e.g. "terminal_main".
		return -1;
	}

	/// <summary>
	/// Looks up the list of Slots and returns the one that is marked at Main 
	/// </summary>
	/// <returns>The Slot for this Area marked as Main</returns>
	public Slot GetMainSlot(){
		// Returns null when no slot is of main type; if several are, the first in list order wins.
		return slots.Find(item => item.slotType == SlotType.main);
	}
}
