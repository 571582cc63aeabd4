/*
 * Rebuilds airport buildings from a density level and an era as an editor context-menu tool.
 * updateNumberOfBuildings turns the level into building counts held in private fields, and
 * getBuildingByEra maps each building role to a concrete type for the era. InjectAirportData
 * clears the one airport picked by TestAirportKey and creates each entity through the airport
 * entities controller. InjectAirportDataALL clears everything once and then reruns the
 * single-airport injection for every airport by rewriting TestAirportKey.
 */
using UnityEngine;
using JalteVex.Garvavik.Util;

public class AirportInjector : MonoBehaviour
{
	public AirportDensityLevel airportDensityLevel = AirportDensityLevel._1;
	public Era era = Era.Pioneers;
	
	private int numberOfTerminals;
	private int numberOfGatesPerTerminal;
	private int numberOfAirControlTowers;
	private int numberOFATCUpgrades;
	private int numberOfRunways;
	private int numberOfMaintenanceHangars;
	private int numberOfUpgradesPerMaintenanceHangar;

	public string TestAirportKey = "AMS";

	/// <summary>
	/// Sets all seven counts from the density table. At level _3 an airport gets 4 terminals with 2
	/// gates each, 2 runways, 2 towers with 1 tower upgrade in total, and 2 hangars with 1 upgrade
	/// each. A level matched by no branch leaves the counts from the previous call, or zero before
	/// any call.
	/// </summary>
	void updateNumberOfBuildings()
	{
		if (airportDensityLevel == AirportDensityLevel._1)
		{
			numberOfTerminals = 1;numberOfGatesPerTerminal = 1;numberOfAirControlTowers = 1;numberOFATCUpgrades = 0;numberOfRunways = 1;numberOfMaintenanceHangars = 0;numberOfUpgradesPerMaintenanceHangar = 0;
		}
		else if (airportDensityLevel == AirportDensityLevel._2)
		{
			numberOfTerminals = 2;numberOfGatesPerTerminal = 1;numberOfAirControlTowers = 1;numberOFATCUpgrades = 0;numberOfRunways = 1;numberOfMaintenanceHangars = 1;numberOfUpgradesPerMaintenanceHangar = 0;
		} 
		else if (airportDensityLevel == AirportDensityLevel._3)
		{
			numberOfTerminals = 4;numberOfGatesPerTerminal = 2;numberOfAirControlTowers = 2;numberOFATCUpgrades = 1;numberOfRunways = 2;numberOfMaintenanceHangars = 2;numberOfUpgradesPerMaintenanceHangar = 1;
		} 
		else if (airportDensityLevel == AirportDensityLevel._4)
		{
			numberOfTerminals = 6;numberOfGatesPerTerminal = 2;numberOfAirControlTowers = 3;numberOFATCUpgrades = 2;numberOfRunways = 3;numberOfMaintenanceHangars = 3;numberOfUpgradesPerMaintenanceHangar = 2;
		} 
		else if (airportDensityLevel == AirportDensityLevel._5)
		{
			numberOfTerminals = 8;numberOfGatesPerTerminal = 2;numberOfAirControlTowers = 3;numberOFATCUpgrades = 3;numberOfRunways = 3;numberOfMaintenanceHangars = 5;numberOfUpgradesPerMaintenanceHangar = 2;
		} 
	}

	AirportEntityType getBuildingByEra(AirportEntityFunction f)
	{
		// Any function the era does not list returns terminalOld. The Pioneers era has no subAtc case.
		AirportEntityType result = AirportEntityType.terminalOld;
		// Pioneers and Global give the same old buildings, except that Global also has the radar
		// expansion for subAtc. Jet and Modern give the same modern set apart from the runway,
		// which is reinforced for Jet and reinforced long for Modern. Any other era falls through
		// to terminalOld for every role.
		if (era == Era.Pioneers)
		{
			if (f == AirportEntityFunction.terminal)
			{
				result = AirportEntityType.terminalOld;
			}
			else if (f == AirportEntityFunction.gate)
			{
				result = AirportEntityType.terminalGateOld;
			}
			else if (f == AirportEntityFunction.runway)
			{
				result = AirportEntityType.runwaySand;
			}
			else if (f == AirportEntityFunction.maintenance)
			{
				result = AirportEntityType.hangarOld;
			}
			else if (f == AirportEntityFunction.subMaintenance)
			{
				result = AirportEntityType.hangarOldFuelStation;
			}
			else if (f == AirportEntityFunction.atc)
			{
				result = AirportEntityType.controlTowerOld;
			}
		}
		else if (era == Era.Global)
		{
			if (f == AirportEntityFunction.terminal)
			{
				result = AirportEntityType.terminalOld;
			}
			else if (f == AirportEntityFunction.gate)
			{
				result = AirportEntityType.terminalGateOld;
			}
			else if (f == AirportEntityFunction.runway)
			{
				result = AirportEntityType.runwaySand;
			}
			else if (f == AirportEntityFunction.maintenance)
			{
				result = AirportEntityType.hangarOld;
			}
			else if (f == AirportEntityFunction.subMaintenance)
			{
				result = AirportEntityType.hangarOldFuelStation;
			}
			else if (f == AirportEntityFunction.atc)
			{
				result = AirportEntityType.controlTowerOld;
			}
			else if (f == AirportEntityFunction.subAtc)
			{
				result = AirportEntityType.controlTowerRadarExpansion;
			}
		}
		else if (era == Era.Jet)
		{
			if (f == AirportEntityFunction.terminal)
			{
				result = AirportEntityType.terminalModern;
			}
			else if (f == AirportEntityFunction.gate)
			{
				result = AirportEntityType.terminalGateModern;
			}
			else if (f == AirportEntityFunction.runway)
			{
				result = AirportEntityType.runwayReinforced;
			}
			else if (f == AirportEntityFunction.maintenance)
			{
				result = AirportEntityType.hangarModern;
			}
			else if (f == AirportEntityFunction.subMaintenance)
			{
				result = AirportEntityType.hangarModernDeicingStation;
			}
			else if (f == AirportEntityFunction.atc)
			{
				result = AirportEntityType.controlTowerModern;
			}
			else if (f == AirportEntityFunction.subAtc)
			{
				result = AirportEntityType.controlTowerILS;
			}
		}
		else if (era == Era.Modern)
		{
			if (f == AirportEntityFunction.terminal)
			{
				result = AirportEntityType.terminalModern;
			}
			else if (f == AirportEntityFunction.gate)
			{
				result = AirportEntityType.terminalGateModern;
			}
			else if (f == AirportEntityFunction.runway)
			{
				result = AirportEntityType.runwayReinforcedLong;
			}
			else if (f == AirportEntityFunction.maintenance)
			{
				result = AirportEntityType.hangarModern;
			}
			else if (f == AirportEntityFunction.subMaintenance)
			{
				result = AirportEntityType.hangarModernDeicingStation;
			}
			else if (f == AirportEntityFunction.atc)
			{
				result = AirportEntityType.controlTowerModern;
			}
			else if (f == AirportEntityFunction.subAtc)
			{
				result = AirportEntityType.controlTowerILS;
			}
		}
		return result;
	}

	[ContextMenu("Inject AirportData to airport key")]
	public void InjectAirportData()
	{
		// The counts must be refreshed first, because the loops below read the fields this call
		// sets.
		updateNumberOfBuildings();

		AMCore.SetDirty();
		AMCore.Instance.worldData.InitAllWorldObjects();
		// If no airport has TestAirportKey, ap is null and the Clear calls below throw.
		AirportWO ap = AMCore.Instance.worldData.airports.Find(item => {return item.Key == TestAirportKey;});
		// Existing entities, terminals and connections of this airport are dropped, and
		// entitiesUpToDate is set to false, before any new entity is created.
		ap.Entities.Clear();
		ap.Terminals.Clear();
		ap.Connections.Clear();
		ap.entitiesUpToDate = false;

		AirportEntityData data = null;

		//terminals with gates
		for (int i = 0; i < numberOfTerminals; i++)
		{
			data = new AirportEntityData();
			data.airportEntityType = getBuildingByEra(AirportEntityFunction.terminal);
			// Area numbers are 1-based, so terminal i = 0 goes to area_terminal_1; its gates share
			// that area and take slot_gate_1, slot_gate_2 and so on.
			data.areaName = "area_terminal_" + (i + 1);
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);

			for (int j = 0; j < numberOfGatesPerTerminal; j++)
			{
				AirportEntityData gatedata = new AirportEntityData();
				gatedata.airportEntityType = getBuildingByEra(AirportEntityFunction.gate);
				gatedata.areaName = "area_terminal_" + (i + 1);
				gatedata.slotName = "slot_gate_" + (j + 1);
				AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(gatedata,ap);
			}
		}
		//runways
		for (int i = 0; i < numberOfRunways; i++)
		{
			data = new AirportEntityData();
			data.airportEntityType = getBuildingByEra(AirportEntityFunction.runway);
			data.areaName = "area_runway_" + (i + 1);
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);
		}
		//Tower
		for (int i = 0; i < numberOfAirControlTowers; i++)
		{
			data = new AirportEntityData();
			data.airportEntityType = getBuildingByEra(AirportEntityFunction.atc);
			data.areaName = "area_atc_" + (i + 1);
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);
		}
		// The Pioneers era gets no tower upgrades, which matches getBuildingByEra having no subAtc
		// entry for Pioneers.
		if (era != Era.Pioneers)
		{
			// Upgrade j goes to slot_upgrade_1 of tower j + 1, one upgrade per tower. Every level
			// in the table keeps the upgrade count at or below the tower count (at level _5, 3
			// upgrades on 3 towers), so each upgrade lands in an area that has a tower.
			for (int j = 0; j < numberOFATCUpgrades; j++)
			{
				data = new AirportEntityData();
				data.airportEntityType = getBuildingByEra(AirportEntityFunction.subAtc);
				data.areaName = "area_atc_" + (j + 1);
				data.slotName = "slot_upgrade_1";
				AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);
			}
		}
		//Maintenance Hangar
		for (int i = 0; i < numberOfMaintenanceHangars; i++)
		{
			data = new AirportEntityData();
			data.airportEntityType = getBuildingByEra(AirportEntityFunction.maintenance);
			data.areaName = "area_maintenance_hangar_" + (i + 1);
			data.slotName = "slot_main";
			AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(data,ap);
			// Each hangar gets the same number of upgrades, in slots numbered from slot_upgrade_1
			// upward; at level _5 that is 5 hangars with 2 upgrades each, or 10 upgrade entities.
			for (int j = 0; j < numberOfUpgradesPerMaintenanceHangar; j++)
			{
				AirportEntityData maintDataSub = new AirportEntityData();
				maintDataSub.airportEntityType = getBuildingByEra(AirportEntityFunction.subMaintenance);
				maintDataSub.areaName = "area_maintenance_hangar_" + (i + 1);
				maintDataSub.slotName = "slot_upgrade_"+ (j + 1);
				AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(maintDataSub,ap);
			}
		}
		
	}

	[ContextMenu("Inject AirportData to all airports")]
	public void InjectAirportDataALL()
	{
		// The whole world is cleared once here, and InjectAirportData then also clears each
		// airport's own lists as it goes.
		AMCore.Instance.worldData.ClearAllBuildingsAndConnections();
		foreach (AirportWO ap in AMCore.Instance.worldData.airports)
		{
			// InjectAirportData reads its target from this field, so it is overwritten for each
			// airport; after the loop it holds the last airport's key.
			TestAirportKey = ap.Key;
			InjectAirportData();
		}
		Utils.Log("Succesfully injected AirportData to all airports", UtilsLogUser.all);
	}

}
