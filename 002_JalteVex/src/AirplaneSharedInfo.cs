using System;
using System.Collections.Generic;

/// <summary>
/// Serializable so Unity can store these settings in assets and show them in the inspector; the
/// field initializers are the defaults for new entries.
/// </summary>
[Serializable]
public class AirplaneSharedInfo : WOSharedInfo {
	/// <summary>
	/// Left as "NONE" on any entry that was never given its own key.
	/// </summary>
	public string Key = "NONE";
	public bool ArtAvailable = true;
	public float Price = 20000;
	public int Capacity = 200;

	/// <summary>
	/// The range in which this airplane can fly.
	/// </summary>
	public DistanceClassification RangeClass;

	/// <summary>
	/// The general speed of the airplane.
	/// </summary>
	public SpeedClassification SpeedClassification;

	/// <summary>
	/// Read by the shown code only as data; the default of 5 applies when an entry does not set it.
	/// </summary>
	public int LandingPoints = 5;

	/// <summary>
	/// NOT used in release.
	/// Defines which age the airplane belongs to.
	/// </summary>
	public Era EraClass = Era.Modern;

	/// <summary>
	/// Only buildings of a corresponding building type can land this airplane.
	/// Lower levels of this airport type are allowed for this airplane.
	/// </summary>
	public List<AirportEntityType> requiredBuildingTypes;

	/// <summary>
	/// Health and repair costs share the default of 100 but are separate fields, so changing one
	/// leaves the other as it is.
	/// </summary>
	public float MaxHealth = 100;

	public float MaxRepairCosts = 100;

	/// <summary>
	/// If the airport this airplane is flying to has a reinforced runway or the airplane is allowed
	/// to land if there is no reinforced airport at all...
	/// </summary>
	public bool requiresReinforcedRunway;

	/// <summary>
	/// If the airport this airplane is flying to has a long reinforced runway or the airplane is allowed
	/// to land if there is no long reinforced airport at all...
	/// </summary>
	public bool requiresReinforcedRunwayLong;

	/////////
	/// Special:
	public float Special_StateSpeedMultiplier = 1;
	/// <summary>
	/// The multipliers default to 1, so an airplane without a special perk is neither scaled up nor
	/// down.
	/// </summary>
	public float Special_MoneyPerPessengerMultiplier = 1;
	public float Special_ExpensePerTripMultiplier = 1;
	public bool Special_FlyParabool = false;
	public bool Special_AlwaysHappy = false;
	public bool Special_NoWeatherInfluence = false;
	public bool BypassWorldEvent_Hurricane = false;
}
