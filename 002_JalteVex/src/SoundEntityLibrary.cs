/*
 * Static lookup from airport entity type to the name of its ambient sound, built once by the
 * static constructor before first use; lookups of unmapped types return null rather than throwing.
 */
using System.Collections.Generic;

internal static class SoundEntityLibrary
{
	private static Dictionary<AirportEntityType, string> ambienceEnityLibrary;

	static SoundEntityLibrary()
	{
		// Dictionary.Add throws on a repeated key, so each entity type may appear only once.
		// Several types share a name: hangarModern and hangarOld both map to HangarAmbience, as do
		// the two terminal variants and the two control tower variants.
		Dictionary<AirportEntityType, string> dictionary = new Dictionary<AirportEntityType, string>();
		dictionary.Add(AirportEntityType.crewCenter, "CrewCentreAmbience");
		dictionary.Add(AirportEntityType.corporateOffice, "CorporateOfficeAmbience");
		dictionary.Add(AirportEntityType.fireStation, "FireStationAmbience");
		dictionary.Add(AirportEntityType.hangarModern, "HangarAmbience");
		dictionary.Add(AirportEntityType.hangarOld, "HangarAmbience");
		dictionary.Add(AirportEntityType.parkingLot, "ParkingLotAmbience");
		dictionary.Add(AirportEntityType.researchLab, "ResearchLabAmbience");
		dictionary.Add(AirportEntityType.securityCenter, "SecurityAmbience");
		dictionary.Add(AirportEntityType.terminalModern, "TerminalAmbience");
		dictionary.Add(AirportEntityType.terminalOld, "TerminalAmbience");
		dictionary.Add(AirportEntityType.trainStation, "TrainStationAmbience");
		dictionary.Add(AirportEntityType.transitCenter, "TransitCentreAmbience");
		dictionary.Add(AirportEntityType.controlTowerModern, "AirTrafficControlAmbience");
		dictionary.Add(AirportEntityType.controlTowerOld, "AirTrafficControlAmbience");
		dictionary.Add(AirportEntityType.restaurant, "FastFoodAmbience");
		dictionary.Add(AirportEntityType.fitnessSpa, "FitnessSpaAmbience");
		dictionary.Add(AirportEntityType.hotel, "HotelAmbience");
		dictionary.Add(AirportEntityType.museum, "MuseumAmbience");
		dictionary.Add(AirportEntityType.spacePort, "SpacePortAmbience");
		dictionary.Add(AirportEntityType.skatePark, "SkateParkAmbience");
		dictionary.Add(AirportEntityType.serviceCenter, "ServiceCenterAmbience");
		dictionary.Add(AirportEntityType.shoppingCenter, "ShoppingCenterAmbience");
		dictionary.Add(AirportEntityType.theatre, "TheaterAmbience");
		dictionary.Add(AirportEntityType.themePark, "ThemeParkAmbience");
		ambienceEnityLibrary = dictionary;
	}

	public static string getAmbientSoundByEntity(AirportEntityType entity)
	{
		// ContainsKey guards the indexer, which would throw KeyNotFoundException for any entity
		// type outside the 24 added above.
		if (ambienceEnityLibrary.ContainsKey(entity))
		{
			return ambienceEnityLibrary[entity];
		}
		return null;
	}
}
