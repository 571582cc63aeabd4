/*
 * Declares enums for airport entities (building types, functions, interaction modes and material
 * effects), along with city and environment themes, density levels, airport classification and
 * airshow sequences. Only AirportDensityLevel, AirportEntityMode and AirportMaterialEffect lack
 * the Serializable attribute.
 */
using System;

/// <summary>
/// A list of all the different types of entities, and variations on those types
/// </summary>
[Serializable]
public enum AirportEntityType
{
    /// <summary>
    /// Members take consecutive values from 0 (serviceCenter) to 54 (theatre); because the enum is
    /// serialized by number, new types go at the end, before none.
    /// </summary>
    serviceCenter,
    securityCenter,
    fireStation,
    transitCenter,
    parkingLot,
    crewCenter,
    museum,
    runwaySand,
    runwayTarmac,
    runwayReinforced,
    runwayReinforcedLong,
    researchLab,
    superSonicFlightControl,
    spacePort,
    controlTowerILS,
    controlTowerModern,
    controlTowerOld,
    controlTowerRadarExpansion,
    corporateOffice,
    corporateOfficesLogistics,
    corporateOfficesMarketing,
    corporateOfficesOnlineCheckin,
    crewCenterFlightSim,
    fitnessSpa,
    hangarModern,
    hangarModernDeicingStation,
    hangarModernFuelStation,
    hangarModernRepairStation,
    hangarOld,
    hangarOldFuelStation,
    hangarOldRepairStation,
    securityCenterCustoms,
    securityCenterMedicalStation,
    securityCenterPoliceStation,
    serviceCenterCatering,
    serviceCenterCleaning,
    serviceCenterInflightEntertainment,
    serviceCenterTaxFree,
    shoppingCenter,
    terminalBaggage,
    terminalExtraCheckin,
    terminalGateModern,
    terminalGateOld,
    terminalModern,
    terminalOld,
    terminalVIPLoungeModern,
    terminalVIPLoungeOld,
    themePark,
    trainStation,
    transitBusStation,
    transitTaxiStation,
    hotel,
    restaurant,
    skatePark,
    theatre,
    /// <summary>
    /// This value is pinned to int.MaxValue, so it stays far above every real type and does not
    /// shift when types are appended.
    /// </summary>
    none = int.MaxValue
}

[Serializable]
public enum CityType
{
    cultural,
    sport,
    tropical,
    business
}

[Serializable]
public enum EnvironmentType
{
    grass,
    snow,
    sand,
    tropical
}

public enum AirportDensityLevel
{
    /// <summary>
    /// Leading underscores make names that start with a digit legal identifiers, but the values are
    /// still 0 to 4, so _1 equals 0, not 1.
    /// </summary>
    _1,
    _2,
    _3,
    _4,
    _5,
}

[Serializable]
public enum AirportClassification
{
    basic,
    hub
}

[Serializable]
public enum AirportEntityFunction
{
    none,
    runway,
    terminal,
    gate,
    maintenance,
    subMaintenance,
    atc,
    subAtc,
};

public enum AirportEntityMode {
    DEFAULT,
    SELECTED,
    BUILD_MODE,
    GETTING_PLACED,
    DELETION,
    SUB_DELETION
};

public enum AirportMaterialEffect
{
    normal,
    highlight
};

[Serializable]
public enum AirshowSequenceType
{
    /// <summary>
    /// Unknown is 0, which is the value an unassigned field of this type holds.
    /// </summary>
    Unknown,
    Split3,
    Flyby1,
    Delta5,
    Split4
}
