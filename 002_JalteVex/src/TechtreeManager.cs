using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Checks of which buildings the player can build in his current airport based on the dependencies
/// </summary>
public class TechtreeManager
{
	//what buildings do i need for the given building
	private List<TechtreeRule> techtreeRules;
	//will contain for each building if it is locked and there is a reason for it being locked
	private List<BuildingWrapper> buildingWrappers;
	//missions change which buildings are locked, this list contains the entityTypes that are unlocked
	private List<TechtreeLock> unlockedBuildings;
	//by selling buildings, we need to know you can build them again
	private List<TechtreeLock> soldBuildings;
	
	/// <summary>
	/// While true, the tutorial's list of unlocked buildings decides locks; while false, only era
	/// and dependencies decide them.
	/// </summary>
	private bool lockactive;

	/// <summary>
	/// Created lazily on first access to Instance, which also runs init and subscribes to the
	/// entity events.
	/// </summary>
	private static TechtreeManager _instance;

	/// <summary>
	/// Access singleton instance through this property.
	/// </summary>
	public static TechtreeManager Instance {
		get {
			if (_instance == null) {
				_instance = new TechtreeManager ();
				_instance.init ();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Unsubscribes first so that init's resubscription does not add the handlers twice. The null
	/// check skips unsubscribing when the airport entity controller is absent, but init still
	/// subscribes on it.
	/// </summary>
	public void ResetToIdentity()
	{
		if(AMCore.Instance.controllers.airportEntities != null)
		{
			AMCore.Instance.controllers.airportEntities.OnAirportEntityCreatedFromData -= addedEntity;
			AMCore.Instance.controllers.airportEntities.BeforeAirportEntityRemoved -= removedEntity;
		}
		init();
	}

	/// <summary>
	/// Adds the objects to the list specifying which airportEntities are locked or not
	/// sets event listeners for deletion or placement of a building
	/// </summary>
	private void init()
	{
		// One wrapper and one rule per shared info entry, all wrappers starting locked until the
		// first update.
		List<AirportEntitySharedInfo> allAirportinfos = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo;
		techtreeRules = new List<TechtreeRule>();
		buildingWrappers = new List<BuildingWrapper>();
		unlockedBuildings = new List<TechtreeLock>();
		soldBuildings = new List<TechtreeLock>();
		lockactive = false;

		AMCore.Instance.controllers.airportEntities.OnAirportEntityCreatedFromData += addedEntity;
		AMCore.Instance.controllers.airportEntities.BeforeAirportEntityRemoved += removedEntity;

		foreach (AirportEntitySharedInfo info in allAirportinfos) {
			buildingWrappers.Add(new BuildingWrapper(info.EntityType, true));
			techtreeRules.Add(new TechtreeRule(info.EntityType, info.EraClass, info.dependencies.ToArray()));
		}
	}

	/// <summary>
	/// Returns wrappers for every era up to and including the current one, in era order. Buildings
	/// from later eras are never included.
	/// </summary>
	public List<BuildingWrapper> getBuildings(bool mainBuildingsOnly = false)
	{
		updateBuildingWrapperList();
		List<BuildingWrapper> result = new List<BuildingWrapper> (); 
		// The era enum is treated as an ordinal, with 0 as the first era, so an era value of 2
		// scans eras 0, 1 and 2.
		for (int i = 0; i < (int)AMCore.Instance.gameLayerManager.CurrentEra + 1; i++)
		{
			var rules = techtreeRules.FindAll(item=> (int)item._era == i);
			foreach (var rule in rules) {
				result.Add (buildingWrappers.Find (item => item._type == rule._buildingInfo.EntityType));
			}
		}
		if (mainBuildingsOnly)
		{
			List<BuildingWrapper> result2 = new List<BuildingWrapper> ();
			foreach (var bw in result)
			{
				var airportInfo = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find (item => item.EntityType == bw._type);
				if (airportInfo.isMainBuilding)
					result2.Add (bw);
			}
			return result2;
		}

		return result;
	}

	/// <summary>
	/// Updates the building locks based on the dependencies that have been met/ completed.
	/// </summary>
	public void updateBuildingWrapperList()
	{
		// Locks are recomputed here on every call rather than cached, so callers must call this
		// before reading islocked.
		if(!lockactive)
			normalCheck();
		else
			lockedCheck();
	}

	/// <summary>
	/// Every building starts locked with the tutorial reason, and only sold entries or matching
	/// unlock entries reopen it. An unlocked building is still put through the dependency check.
	/// </summary>
	private void lockedCheck()
	{
		foreach (var wrap in buildingWrappers) {
			wrap.islocked = true;
			wrap.reasonWhyLocked = "Locked because of tutorial";
			var buildings = unlockedBuildings.FindAll(item => item.building == wrap._type) ;
			// A sale at the current airport reopens the building even if no tutorial entry allows
			// it.
			TechtreeLock sold = soldBuildings.Find (item => item.building == wrap._type && item.airport == AMCore.Instance.gameLayerManager.currentAirportWorldObject.Key);
			if (sold != null)
			{
				wrap.islocked = false;
				checkWrapper (techtreeRules.Find(item=>item._buildingInfo.EntityType == wrap._type));
			} 
			else if (buildings.Count != 0) {
				for (int i = 0; i < buildings.Count; i++) {
					// An empty airport key means the entry applies to every airport.
					if (AMCore.Instance.gameLayerManager.currentAirportWorldObject.Key == buildings [i].airport || buildings [i].airport == string.Empty) {
						// A maxNumber of 0 or less means no limit. Otherwise the building stays
						// open only while fewer than maxNumber have been built.
						if (buildings [i].maxNumber <= 0 || buildings [i].maxNumber > buildings [i].currentNumber) {
							wrap.islocked = false;
							checkWrapper (techtreeRules.Find(item=>item._buildingInfo.EntityType == wrap._type));
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Only rules up to the current era are checked, so wrappers of later-era buildings keep their
	/// previous lock state.
	/// </summary>
	private void normalCheck()
	{
		for (int i = 0; i < (int)AMCore.Instance.gameLayerManager.CurrentEra + 1; i++)
		{
			var rules = techtreeRules.FindAll(item=> (int)item._era == i);
			foreach (var rule in rules) {
				checkWrapper (rule);
			}
		}
	}

	/// <summary>
	/// If no wrapper is passed, it is looked up by the rule's entity type.
	/// </summary>
	private void checkWrapper(TechtreeRule rule, BuildingWrapper wrapper = null)
	{
		BuildingWrapper buildingToCheck;
		if (wrapper == null) {
			buildingToCheck = buildingWrappers.Find (item => item._type == rule._buildingInfo.EntityType);
		} else {
			buildingToCheck = wrapper;
		}

		if (rule._dependency.Length != 0) {
			List<AirportEntityWO> builds = new List<AirportEntityWO>(ObjectiveHelper.GetBuildings(AMCore.Instance.gameLayerManager.currentAirportWorldObject,rule._dependency));
			List<AirportEntityType> missingBuildingIds = new List<AirportEntityType> (rule._dependency);
			// Each built instance at the current airport removes one matching id, so a dependency
			// listed twice needs two such buildings.
			for (int i = 0; i < builds.Count; i++) {
				if (missingBuildingIds.Contains (builds [i].mySharedInfo.EntityType)) {
					missingBuildingIds.Remove (builds [i].mySharedInfo.EntityType);
				}
			}

			// The reason lists full names joined by commas and ending with a period, for example
			// "Missing buildings: A, B.".
			if (missingBuildingIds.Count != 0) {
				//get fullnames missing buildings
				buildingToCheck.reasonWhyLocked = "Missing buildings: ";
				for (int i = 0; i < missingBuildingIds.Count; i++) {
					buildingToCheck.reasonWhyLocked += techtreeRules.Find(item=>item._buildingInfo.EntityType == missingBuildingIds[i])._buildingInfo.FullName;
					if (i != missingBuildingIds.Count - 1) {
						buildingToCheck.reasonWhyLocked += ", ";
					}
				}
				buildingToCheck.reasonWhyLocked += ".";
				buildingToCheck.islocked = true;
			} else {
				// The reason text is not cleared when the building unlocks, so it may still hold
				// an older message.
				buildingToCheck.islocked = false;
			}
		} else {
			buildingToCheck.islocked = false;
		}
	}

	/// <summary>
	/// Gets the dependencies needed to build a building.
	/// </summary>
	/// <returns>The dependencies.</returns>
	/// <param name="fromType">From type.</param>
	public List<AirportEntityType> GetDependencies(AirportEntityType fromType)
	{
		return AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find(item=>item.EntityType == fromType).dependencies;
	}

	/// <summary>
	/// Gets the full name of a building.
	/// </summary>
	/// <returns>The full name.</returns>
	/// <param name="fromType">From type.</param>
	public string GetFullName(AirportEntityType fromType)
	{
		return AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find(item=>item.EntityType == fromType).FullName;
	}

	/// <summary>
	/// Remove the concept of locked buildings meaning every building, check if it's locked normally
	/// </summary>
	public void removeLock()
	{
		lockactive = false;
		updateBuildingWrapperList ();
	}

	/// <summary>
	/// Creates a list with allowed buildings. Needed in the tutorial for disallowing certain buildings to be built.
	/// </summary>
	/// <param name="unlockBuildings">Unlock buildings.</param>
	public void lockAllBuildingsExcept(AirportEntityType[] unlockBuildings = null, int[] maxNumberToBuild = null, string[] airportNames = null)
	{
		// Replaces any earlier tutorial lock set instead of adding to it.
		unlockedBuildings.Clear ();
		if (unlockBuildings != null) {
			//airport lock +n
			if (airportNames != null) {
				for (int i = 0; i < airportNames.Length; i++) {
					for (int j = 0; j < unlockBuildings.Length; j++) {
						if (maxNumberToBuild != null) {
							unlockedBuildings.Add (new TechtreeLock (unlockBuildings [j], maxNumberToBuild [j], airportNames [i]));
						} else {
							// With airports given but no counts, a limit of 0 means the building
							// can be built without limit.
							unlockedBuildings.Add (new TechtreeLock (unlockBuildings [j], 0, airportNames [i]));
						}
					}
				}
			}
			//no airport lock +n
			else if(maxNumberToBuild != null){
				for (int i = 0; i < unlockBuildings.Length; i++) {
					unlockedBuildings.Add (new TechtreeLock (unlockBuildings [i], maxNumberToBuild [i], string.Empty));
				}
			}
			//no airport, no +n
			else {
				for (int i = 0; i < unlockBuildings.Length; i++) {
					// int.MaxValue acts as an effectively unlimited count in the check maxNumber >
					// currentNumber.
					unlockedBuildings.Add (new TechtreeLock (unlockBuildings [i], int.MaxValue, string.Empty));
				}
			}
		}
		lockactive = true;
		updateBuildingWrapperList ();
	}

	/// <summary>
	/// Increase numer of possible builds
	/// </summary>
	/// <param name="sender">Sender.</param>
	public void removedEntity(WorldObject sender)
	{
		AirportEntityWO AEWO = (AirportEntityWO)sender;
		// Disposed entities are ignored so that teardown is not counted as a sale.
		if (AEWO.isDisposed == true)
			return;
		TechtreeLock tL = soldBuildings.Find (item => item != null && item.building == AEWO.mySharedInfo.EntityType && item.airport == AMCore.Instance.gameLayerManager.currentAirportWorldObject.Key);
		if (tL != null) {
			tL.maxNumber += 1;
		} else {
			soldBuildings.Add (new TechtreeLock (AEWO.mySharedInfo.EntityType, 1, AMCore.Instance.gameLayerManager.currentAirportWorldObject.Key));
		}
		updateLocked (sender, false);
	}

	/// <summary>
	/// Decrease numer of possible builds
	/// </summary>
	/// <param name="sender">Sender.</param>
	public void addedEntity(WorldObject sender)
	{
		AirportEntityWO AEWO = (AirportEntityWO)sender;
		if (AEWO.isDisposed == true)
			return;
		TechtreeLock tL = soldBuildings.Find (item => item.building == AEWO.mySharedInfo.EntityType && item.airport == AMCore.Instance.gameLayerManager.currentAirportWorldObject.Key);
		if (tL != null) {
			Utils.Log ("MaxNumber " + tL.maxNumber + ", type " + tL.building, UtilsLogUser.all);
			tL.maxNumber -= 1;
			tL.currentNumber += 1;
			// The entry is dropped once the allowances are exhausted, so the building then falls
			// back to the tutorial rules.
			if(tL.maxNumber <= 0)
				soldBuildings.Remove (tL);
			updateLocked (sender, true);
		} else {
			updateLocked (sender, true);
		}

	}

	/// <summary>
	/// Updates the locked buildings
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="added">If set to <c>true</c> added.</param>
	public void updateLocked(WorldObject sender, bool added)
	{
		if (lockactive) {
			AirportEntityWO AEWO = (AirportEntityWO)sender;
			var items = unlockedBuildings.FindAll (item => item.building == AEWO.mySharedInfo.EntityType);
			if (items.Count != 0) {
				for (int i = 0; i < items.Count; i++) {
					if (items [i].airport == AMCore.Instance.gameLayerManager.currentAirportWorldObject.Key || items [i].airport == string.Empty) {
						if (added) {
							items [i].currentNumber += 1;
						} else {
							items [i].currentNumber -= 1;
						}
					}
				}
			}
			updateBuildingWrapperList ();
		}
	}



	/// <summary>
	/// Gets if the building is locked.
	/// </summary>
	/// <returns><c>true</c>, if entity locked was ised, <c>false</c> otherwise.</returns>
	/// <param name="buildingType">Building type.</param>
	/// <param name="update">If set to <c>true</c> update the locks.</param>
	public bool isAirportEntityLocked(AirportEntityType buildingType, bool update = false)
	{
		if (update) {
			updateBuildingWrapperList ();
		}
		BuildingWrapper wrapper = buildingWrappers.Find (item => item._type == buildingType);
		return wrapper.islocked;
	}

	/// <summary>
	/// Gets the building wrapper with the rule blocked, reason why it is blocked and type of building.
	/// </summary>
	/// <returns>The building wrapper.</returns>
	/// <param name="buildingType">Building type.</param>
	public BuildingWrapper getBuildingWrapper(AirportEntityType buildingType)
    {
		BuildingWrapper wrapper  = buildingWrappers.Find (item => item._type == buildingType);
        return wrapper;
	}

	/// <summary>
	/// Unlocks all the buildings
	/// </summary>
	public void UnlockAllWrappers()
	{
		foreach (BuildingWrapper wrap in buildingWrappers) {
			wrap.islocked = false;
		}
	}

}

/// <summary>
/// Holds one building's era and the buildings it depends on. The shared info is looked up once,
/// when the rule is constructed.
/// </summary>
public class TechtreeRule {
	public AirportEntityType type;
	public AirportEntityType[] _dependency;
	public AirportEntitySharedInfo _buildingInfo;
	public Era _era;

	public TechtreeRule(AirportEntityType type, Era era, params AirportEntityType[] dependencys ) {
		this.type = type;
		_dependency = dependencys;
		_buildingInfo = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find(item=>item.EntityType == type);
		_era = era;
	}
}
