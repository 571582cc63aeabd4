using System;
using System.Collections.Generic;

[Serializable]
public class AirportEntitySharedInfo : WOSharedInfo {
	public AirportEntityType EntityType;
	public AirportEntityFunction EntityFunction;
	public float Price;

	/// <summary>
	/// NOT used in release.
	/// Defines to which age this airport belongs to.
	/// </summary>
	public Era EraClass = Era.Modern;

	/// <summary>
	/// Upper limits for the summed increments of an airport's buildings, e.g. at most 30 landing
	/// slots in total.
	/// </summary>
	public const int	LANDING_SLOTS_MAX = 30;
	public const int	POPULARITY_SLOTS_MAX = 6;
	public const int	HAPPINESS_PERCENTAGE_MAX = 15;
	public const int	MAINTENANCE_PERCENTAGE_MAX = 30;

	/// <summary>
	/// Each building adds these amounts to its airport, subject to the maximum constants above.
	/// </summary>
	public int			LandingSlotsInc;
	public int			PopularitySlotsInc;
	public float		HappinessPercentageInc;
	public float		MaintenancePercentageInc;
	/// <summary>
	/// Only main buildings are checked against requiredAreaType.
	/// </summary>
	public bool			isMainBuilding;

	/// <summary>
	/// Defines which airports we need inside this airport so its upgradable.
	/// </summary>
	public List<AirportEntityType> upgradeBuildings;

	/// <summary>
	/// Defines which airports we need given random, whereas we randomly choose one.
	/// </summary>
	public List<AirportEntityType> dependencies;

	/// <summary>
	/// Defines which area type is needed for this airport if it's the area's main building. (E.g: OPENAREA, REINFORCEDAREA, REINFORCEDLONGAREA, DEFAULT)
	/// </summary>
	public string requiredAreaType;

	/// <summary>
	/// This building prevents the airport from being too unhappy by bad storm weather (level 2).
	/// </summary>
	public bool isAntiStorm;

	/// <summary>
	/// This building prevents the airport getting too unhappy by snow weather (level 2).
	/// </summary>
	public bool isAntiSnow;

	/// <summary>
	/// This building prevents the airport getting too unhappy by fog weather (level 2).
	/// </summary>
	public bool isAntiFog;
}
