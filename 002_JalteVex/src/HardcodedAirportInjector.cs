/*
 * Fills airports with a fixed, fully built set of buildings and then a fixed set of connections,
 * as an editor context-menu tool. InjectHardcodedAirportData clears the one airport chosen by
 * TestAirportKey and creates every entity from a hand-written list through the airport entities
 * controller. InjectHarcodedAirportDataALL clears the world, runs that injection for each airport
 * by rewriting TestAirportKey, and then calls InjectHardcodedConnections. That method links the
 * first airport to the next sixteen.
 */
using UnityEngine;
using BRAROZA;
using JalteVex.Garvavik.Util;

public class HardcodedAirportInjector : MonoBehaviour {

	public string TestAirportKey = "AMS";


	[ContextMenu("Inject Hardcoded AirportData to ALL")]
	public void InjectHarcodedAirportDataALL()
	{
		AMCore.Instance.worldData.ClearAllBuildingsAndConnections();
		// TestAirportKey is overwritten for each airport because the single-airport injection
		// reads it; afterwards it holds the last airport's key.
		foreach (AirportWO ap in AMCore.Instance.worldData.airports)
		{
			TestAirportKey = ap.Key;
			InjectHardcodedAirportData();
		}
		// Connections are created after the loop because each per-airport injection clears that
		// airport's Connections list, which would remove links made earlier.
		InjectHardcodedConnections();
		
		Utils.Log("ALL REINJECTED AND FULLY POPULATED!");
	}

	[ContextMenu("Inject Hardcoded Connections")]
	public void InjectHardcodedConnections()
	{
		// The first airport in the list is the start of every connection. Indices 1 to 16 give 16
		// CreateConnections calls, so the list needs at least 17 airports.
		AirportWO startAirport = AMCore.Instance.worldData.airports[0];
		for (int ai = 1; ai < 17; ai++)
		{
			AMCore.Instance.controllers.airports.CreateConnections(startAirport.Key, AMCore.Instance.worldData.airports[ai].Key);
		}

		Utils.LogWarning("New Connections Created!");
	}

	[ContextMenu("Inject Hardcoded AirportData")]
	public void InjectHardcodedAirportData()
	{
		// The world is marked dirty and its object integrity is checked before the airport is
		// looked up and rebuilt.
		AMCore.SetDirty();
		AMCore.Instance.worldData.CheckWorldObjectIntegrity();

		// If no airport has TestAirportKey, ap is null and the Clear calls below throw.
		AirportWO ap = AMCore.Instance.worldData.airports.Find(item => {return item.Key == TestAirportKey;});
		// Terminals, entities and connections of this airport are cleared, so the list below
		// replaces them rather than adding to them.
		ap.Terminals.Clear();
		ap.Entities.Clear();
		ap.Connections.Clear();

		// This is set to true, so each ternary below picks the modern terminal and gate types.
		bool TwilightAirport = true;

		AirportEntityData data = null;

		//terminals with gates & other upgrades
		for (int i = 0; i < 8; i++)
		{
			// TERMINAL
			data = new AirportEntityData();
			// Each of the 8 terminals, in area_terminal_1 to area_terminal_8, gets six entities:
			// the main building, gates in slot_gate_1 and slot_gate_2, and the VIP lounge, baggage
			// and extra check-in upgrades in slot_upgrade_1 to slot_upgrade_3, 48 in all.
			data.airportEntityType = TwilightAirport ? AirportEntityType.terminalModern : AirportEntityType.terminalOld;
			data.areaName = "area_terminal_" + (i + 1);
			data.slotName = "slot_main";
			// Every entity goes through CreateWOFromEntityData with the target airport, and a
			// fresh data object is assigned before each call.
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			// Gates!
			for (int j = 0; j < 2; j++)
			{
				data = new AirportEntityData();
				data.airportEntityType = TwilightAirport ? AirportEntityType.terminalGateModern : AirportEntityType.terminalGateOld;
				data.areaName = "area_terminal_" + (i + 1);
				data.slotName = "slot_gate_" + (j + 1);
				AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);
			}

			// VIP
			data = new AirportEntityData();
			// The VIP lounge is always the modern type, whatever TwilightAirport selects for the
			// terminal.
			data.airportEntityType = AirportEntityType.terminalVIPLoungeModern;
			data.areaName = "area_terminal_" + (i + 1);
			data.slotName = "slot_upgrade_1";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			// Baggage Handling
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.terminalBaggage;
			data.areaName = "area_terminal_" + (i + 1);
			data.slotName = "slot_upgrade_2";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			// Extra Checkin
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.terminalExtraCheckin;
			data.areaName = "area_terminal_" + (i + 1);
			data.slotName = "slot_upgrade_3";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);
		}
		//runways
		data = new AirportEntityData();
		// The three runways use three different types, one for each of area_runway_1 to
		// area_runway_3.
		data.airportEntityType = AirportEntityType.runwayReinforced;
		data.areaName = "area_runway_1";
		data.slotName = "slot_main";
		AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

		data = new AirportEntityData();
		data.airportEntityType = AirportEntityType.runwayReinforcedLong;
		data.areaName = "area_runway_2";
		data.slotName = "slot_main";
		AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

		data = new AirportEntityData();
		data.airportEntityType = AirportEntityType.runwaySand;
		data.areaName = "area_runway_3";
		data.slotName = "slot_main";
		AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);


		//Maintenance Hangar - OLD
			data = new AirportEntityData();
			// Five hangars follow, each a main building plus two upgrades of one kind: old with
			// fuel, old with repair, modern with de-icing, modern with fuel and modern with
			// repair, in area_maintenance_hangar_1 to area_maintenance_hangar_5.
			data.airportEntityType = AirportEntityType.hangarOld;
			data.areaName = "area_maintenance_hangar_1";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarOldFuelStation;
			data.areaName = "area_maintenance_hangar_1";
			data.slotName = "slot_upgrade_1";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarOldFuelStation;
			data.areaName = "area_maintenance_hangar_1";
			data.slotName = "slot_upgrade_2";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			//Maintenance Hangar - OLD REPAIR ONLY
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarOld;
			data.areaName = "area_maintenance_hangar_2";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarOldRepairStation;
			data.areaName = "area_maintenance_hangar_2";
			data.slotName = "slot_upgrade_1";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarOldRepairStation;
			data.areaName = "area_maintenance_hangar_2";
			data.slotName = "slot_upgrade_2";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			//Maintenance Hangar - MODERN
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarModern;
			data.areaName = "area_maintenance_hangar_3";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarModernDeicingStation;
			data.areaName = "area_maintenance_hangar_3";
			data.slotName = "slot_upgrade_1";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarModernDeicingStation;
			data.areaName = "area_maintenance_hangar_3";
			data.slotName = "slot_upgrade_2";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			//Maintenance Hangar - MODERN ONLY FUEL
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarModern;
			data.areaName = "area_maintenance_hangar_4";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarModernFuelStation;
			data.areaName = "area_maintenance_hangar_4";
			data.slotName = "slot_upgrade_1";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarModernFuelStation;
			data.areaName = "area_maintenance_hangar_4";
			data.slotName = "slot_upgrade_2";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			//Maintenanca Hangar - MODERN ONLY REPAIR
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarModern;
			data.areaName = "area_maintenance_hangar_5";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarModernRepairStation;
			data.areaName = "area_maintenance_hangar_5";
			data.slotName = "slot_upgrade_1";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.hangarModernRepairStation;
			data.areaName = "area_maintenance_hangar_5";
			data.slotName = "slot_upgrade_2";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);


		//Control Towers

			// OLD
			data = new AirportEntityData();
			// All three towers are created first and their upgrades after. The old tower in
			// area_atc_1 gets the radar expansion, and the modern towers in area_atc_2 and
			// area_atc_3 each get ILS, all in slot_upgrade_1.
			data.airportEntityType = AirportEntityType.controlTowerOld;
			data.areaName = "area_atc_1";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			// MODERN Tower 2
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.controlTowerModern;
			data.areaName = "area_atc_2";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			// MODERN Tower 3
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.controlTowerModern;
			data.areaName = "area_atc_3";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			// OLD Upbuild
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.controlTowerRadarExpansion;
			data.areaName = "area_atc_1";
			data.slotName = "slot_upgrade_1";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			// MODERN UPBUILD 2
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.controlTowerILS;
			data.areaName = "area_atc_2";
			data.slotName = "slot_upgrade_1";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			// MODERN UPBUILD 3
			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.controlTowerILS;
			data.areaName = "area_atc_3";
			data.slotName = "slot_upgrade_1";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

		//Misc. Buildings

			data = new AirportEntityData();
			// The misc buildings use slot_main in the large areas 1 to 5 and 8, plus small area 4
			// for the crew center.
			data.airportEntityType = AirportEntityType.corporateOffice;
			data.areaName = "area_large_1";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.crewCenter;
			data.areaName = "area_small_4";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.securityCenter;
			data.areaName = "area_large_2";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.fireStation;
			data.areaName = "area_large_3";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.transitCenter;
			data.areaName = "area_large_4";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.parkingLot;
			data.areaName = "area_large_5";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.trainStation;
			data.areaName = "area_large_8";
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			data = new AirportEntityData();
			data.airportEntityType = AirportEntityType.researchLab;
			data.areaName = "area_large_6";
			data.slotName = "slot_main";


		
		Log.DoWarning(DebugPriority.Warning, "DONE Injecting Hardcoded AirportData!");
	}

}
