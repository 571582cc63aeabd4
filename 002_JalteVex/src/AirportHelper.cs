/*
 * Keeps the airport editing state: the selected entity, the entities marked for deletion, and the
 * placement object being dragged toward a slot. Init subscribes OnDrag and OnTap to the gesture
 * manager and Dispose removes them. The gesture callbacks only record the finger's world position
 * and whether drag snapping is allowed. Update, which moves by Time.deltaTime and so expects a
 * call every frame, reads those fields to snap the placement object to the nearest compatible slot
 * or ease it toward the finger. It also builds Slot records from scene transforms, prices a main
 * building together with its area's upgrades, and checks deletions against airplanes using gates,
 * runways and buildings.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public static class AirportHelper 
{
	// private
	private static Airport _airport = null;
	private	static AirportCameraController _cameraControls = null;
	
	//PUBLIC
	public static GameObject selectedObject = null;
	public static List<AirportEntity> entitiesInDeleteMode = new List<AirportEntity>(); // for entities that require a change in material state on delete such as Upgrade buildings
	public static float snapBoundingBoxScale = 6; // how close the draggable needs to be to the slot to snap
	public static Vector4 placementObjectBoundaries = new Vector4(-1400, 1400, -1400, 400);
	public static GameObject placementObject = null;
	
	// PRIVATE VARIABLES
	private static int previousSlotID = 0;
	/// <summary>
	/// True while a drag is running (set on drag start and every move); cleared on drag end and
	/// after each snap, so a snapped object stays put until the finger moves again.
	/// </summary>
	private static bool allowDragSnapping = false;
	/// <summary>
	/// World point under the finger, written only by OnDragMove; until the first move it stays at
	/// the origin, so Update searches for slots around (0,0,0).
	/// </summary>
	private static Vector3 fingerPositionOnWorld = Vector3.zero;

	// PUBLIC PROPERTIES
	// return a reference to the instance of the airport currently on scene
	// update every time if not initiated
	
	private static Airport airport
    { 
        get 
		{ 
			// Unity's overloaded == also treats a destroyed Airport as null, so a replaced scene
			// triggers a new lookup; while no Airport exists the search repeats on every access
			// and yields null.
			if (_airport == null)
			{
				_airport = (Airport)Component.FindObjectOfType( typeof(Airport) );
			}
			
			return _airport; 
		}
    }
	
	private static AirportCameraController cameraControls
    { 
        get 
		{ 
			if (_cameraControls == null)
			{
				// Same lazy pattern as airport, but read from the AMCore controllers instead of
				// searched in the scene.
				_cameraControls = AMCore.Instance.controllers.airportCamera;
			}
			
			return _cameraControls; 
		}
    }
	
	#region INIT DISPOSE
	// callable for init and reset
	public static void Init()
	{
		// State is cleared before subscribing; pair each Init with a Dispose, since += adds
		// another handler every time it runs.
		entitiesInDeleteMode.Clear();
		selectedObject = null;
		allowDragSnapping = false;
		fingerPositionOnWorld = Vector3.zero;
		placementObject = null;

		FingerGestureManager.Instance.OnDrag += OnDrag;
		FingerGestureManager.Instance.OnTap  += OnTap;
	}
	
	// callable for exit and destroy
	public static void Dispose()
	{
		selectedObject = null;
		placementObject = null;
		entitiesInDeleteMode.Clear();

		// Dispose leaves allowDragSnapping and fingerPositionOnWorld as they are; Init resets
		// them.
		FingerGestureManager.Instance.OnDrag -= OnDrag;
		FingerGestureManager.Instance.OnTap  -= OnTap;
	}
	#endregion
	
	#region BUILDING STUFF
	public static Slot GetSlotByName(List<Slot> slots, string slotName)
	{
		// Exact name match; returns the first such slot or null.
		return slots.Find(item => item.name == slotName);
	}

	public static Area GetAreaByName(  string areaName )
	{
		return airport.areas.Find(item => item.name == areaName);
	}
	
	public static List<Slot> GetSlotsByAreaName(string areaName)
	{
		Area a  = airport.areas.Find(item => item.name == areaName);
		// Null for an unknown area, which is distinct from an area that has an empty slot list.
		return a == null ? null : a.slots;
	}
	
	/// <summary>
	/// Derives the slot type from the transform name. Exactly "slot_main" allows main buildings
	/// whose required area type equals the area's type. A name containing "slot_upgrade" allows
	/// every non-main, non-gate entity, and one containing "slot_gate" allows only gates. For
	/// example, "slot_gate_2" becomes a gate slot. Any other name keeps the default slotType and an
	/// empty compatibleBuildings list.
	/// </summary>
	public static Slot CreateSlot(Transform slotTransform, Area area)
	{
		Slot s = new Slot();
		s.transform = slotTransform;
		s.name = slotTransform.name;
		s.parentArea = area;
		s.compatibleBuildings.Clear();

		List<AirportEntitySharedInfo> allEntities = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo;
		if (s.name == "slot_main")
		{
			List<AirportEntitySharedInfo> matchingEntites = allEntities.FindAll(item => item.requiredAreaType == area.type && item.isMainBuilding);
			s.compatibleBuildings = CopyEnumValues(matchingEntites);
			s.slotType = SlotType.main;
		}
		else if (s.name.Contains("slot_upgrade"))
		{
			List<AirportEntitySharedInfo> matchingEntites = allEntities.FindAll(item => !item.isMainBuilding && item.EntityFunction != AirportEntityFunction.gate );
			s.compatibleBuildings = CopyEnumValues(matchingEntites);
			s.slotType = SlotType.upgrade;
		}
		else if (s.name.Contains("slot_gate"))
		{
			List<AirportEntitySharedInfo> matchingEntites = allEntities.FindAll(item => item.EntityFunction == AirportEntityFunction.gate );
			s.compatibleBuildings = CopyEnumValues(matchingEntites);
			s.slotType = SlotType.gate;
		}
		
		return s;
	}

	private static List<AirportEntityType> CopyEnumValues(List<AirportEntitySharedInfo> from)
	{
		// Keeps only the EntityType of each info; the capacity is preset to the source count.
		List<AirportEntityType> ret = new List<AirportEntityType>(from.Count);
		foreach (AirportEntitySharedInfo s in from)
		{
			ret.Add(s.EntityType);
		}
		return ret;
	}
	
	public static TerminalWO GetParentTerminalFromGateData(AirportWO parentAirport, AirportEntityData data)
	{
		if (parentAirport == null || parentAirport.Terminals == null)
			return null;

		// Links a gate to its terminal through their shared area name; the first terminal in that
		// area wins, and null is returned when none matches.
		return parentAirport.Terminals.Find(item => item.myData.areaName == data.areaName);
	}

	/// <summary>
	/// Sums the entity's price plus, for a main building, every non-main entity in the same area,
	/// then scales by BuildingRemovePercentage. The int cast truncates: 1000 + 200 + 200 = 1400 at
	/// 0.25 gives 350, and 999 at 0.5 gives 499. Returns 0 for a null entity or a missing parent
	/// airport.
	/// </summary>
	public static int GetEntityPlusUpgradesRemovePrice(AirportEntityWO entity)
	{
		if (entity == null)
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.DevOnly, "GetBuildingRemovePrice: entity null");
			return 0; 
		}

		// get parent airport
		AirportWO airport = entity.ParentAirport;
		if (airport == null)
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.DevOnly, "GetBuildingRemovePrice: parent airport null");
			return 0;
		}

		float ret = entity.mySharedInfo.Price;

		if (entity.mySharedInfo.isMainBuilding)
		{
			// Excluding main buildings keeps the entity itself from being counted twice.
			List<AirportEntityWO> entitiesInThisArea = airport.GetAllAirportEntities(false).FindAll(item => item.mySharedInfo.isMainBuilding == false && item.myData.areaName == entity.myData.areaName);
			foreach (var v in entitiesInThisArea)
			{
				ret += v.mySharedInfo.Price;
			}
		}

		return (int)(ret * AMCore.Instance.settings.financial.BuildingRemovePercentage);
	}

	/// <summary>
	/// Same summation as the remove price, scaled by BuildingSellPercentage and truncated by the
	/// int cast.
	/// </summary>
	public static int GetEntityPlusUpgradesSellPrice(AirportEntityWO entity)
	{
		if (entity == null)
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.DevOnly, "GetEntityPlusUpgradesSellPrice: entity null");
			return 0;
		}
		
		// get parent airport
		AirportWO airport = entity.ParentAirport;
		if (airport == null)
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.DevOnly, "GetEntityPlusUpgradesSellPrice: parent airport null");
			return 0;
		}

		float basePrice = entity.mySharedInfo.Price;
		
		if (entity.mySharedInfo.isMainBuilding)
		{
			List<AirportEntityWO> entitiesInThisArea = airport.GetAllAirportEntities(false).FindAll(item => item.mySharedInfo.isMainBuilding == false && item.myData.areaName == entity.myData.areaName);
			foreach (var v in entitiesInThisArea)
			{
				basePrice += v.mySharedInfo.Price; 
			}
		}

		return (int)(basePrice * AMCore.Instance.settings.financial.BuildingSellPercentage);
	}


	/// <summary>
	/// Puts the entity's type back into the inventory. For a main building it also adds each
	/// upgrade in its area, skipping both gate types. A gate passed in directly is still added.
	/// </summary>
	public static void AddBuildingAndUpgradesToInventory(AirportEntityWO entity)
	{
		if (entity == null)
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.DevOnly, "GetBuildingRemovePrice: entity null");
			return;
		}
		
		// get parent airport
		AirportWO airport = entity.ParentAirport;
		if (airport == null)
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.DevOnly, "GetBuildingRemovePrice: parent airport null");
			return;
		}

		AMCore.Instance.inventoryData.AddBuilding(entity.myData.airportEntityType);
		
		if (entity.mySharedInfo.isMainBuilding)
		{
			List<AirportEntityWO> entitiesInThisArea = airport.GetAllAirportEntities(false).FindAll(item => item.mySharedInfo.isMainBuilding == false && item.myData.areaName == entity.myData.areaName);
			foreach (AirportEntityWO e in entitiesInThisArea)
			{
				// we don't want to add the old gate to the inventory if bought
				if (e.myData.airportEntityType == AirportEntityType.terminalGateOld || e.myData.airportEntityType == AirportEntityType.terminalGateModern)
					continue;
				AMCore.Instance.inventoryData.AddBuilding(e.myData.airportEntityType);
			}
		}
	}


	/// <summary>
	/// Outside placement mode, clears the previous delete set and checks whether obj's entity may
	/// go. Terminals are blocked while any airplane sits at one of their gates, and gates while an
	/// airplane uses them. Runways are blocked if they are the only runway or are in use. Other
	/// buildings are blocked while an L2Airplane is headed to their grid dummy. Returns true
	/// without doing anything in placement mode, for a null obj, or when obj has no AirportEntity.
	/// </summary>
	public static bool EntitySetDeletion(GameObject obj)
	{
		bool canBeDeleted = true;
		string errMsg = string.Empty;
		
		if (cameraControls.cameraMode != CameraMode.PLACEMENT)
		{
			entitiesInDeleteMode.Clear();

			if (obj != null)
			{
				AirportEntity ae = GetAirportEntity(obj);
				if (ae != null)
				{
					// Looked up on each call; only the last branch uses it.
					AStarManager lManager = (AStarManager)Component.FindObjectOfType(typeof(AStarManager));

					// skip this if the object is a terminal > gates
					if (ae.airportEntityWO.mySharedInfo.EntityFunction == AirportEntityFunction.terminal)
					{
						// The function check alone does not guarantee the type, so the cast is
						// guarded by is.
						if (ae.airportEntityWO is TerminalWO)
						{
							TerminalWO termWO = (TerminalWO)ae.airportEntityWO;
							if (termWO != null)
							{
								foreach (GateWO gate in termWO.Gates)
								{
									if (AMCore.Instance.worldData.airplanes.FindIndex(item => item.CurrentGateID == gate.ID) > -1)
									{
										canBeDeleted = false;
										errMsg = DictionaryDeserializer.GetText("DeleteTerminalPlaneUsingError", true);
										break;
									}
								}
							}
						}
					} 
					else if (ae.airportEntityWO.mySharedInfo.EntityFunction == AirportEntityFunction.gate)	// gates
					{
						// The message is set even when deletion is allowed; it is only shown when
						// canBeDeleted ends up false.
						canBeDeleted = AMCore.Instance.worldData.airplanes.FindIndex(item => item.CurrentGateID == ae.airportEntityWO.ID) == -1;
						errMsg = DictionaryDeserializer.GetText("DeleteGatePlaneUsingError", true);
					}
					else if (ae.airportEntityWO.mySharedInfo.EntityFunction == AirportEntityFunction.runway)	// runways
					{
						// A runway with no parent airport falls into the only-runway error.
						if (ae.airportEntityWO.ParentAirport != null && ae.airportEntityWO.ParentAirport.Entities.FindAll(item => item.mySharedInfo.EntityFunction == AirportEntityFunction.runway).Count > 1)
						{
							canBeDeleted = AMCore.Instance.worldData.airplanes.FindIndex(item => item.CurrentRunwayID == ae.airportEntityWO.ID) == -1;
							errMsg = DictionaryDeserializer.GetText("DeleteRunwayPlaneUsingError", true);
						}
						else
						{
							canBeDeleted = false;
							errMsg = DictionaryDeserializer.GetText("DeleteRunwayOnlyOneError", true);
						}
					}
					else // all other buildings
					{
						// Without a grid dummy there is nothing to compare against, so the
						// building stays deletable.
						Transform airportObj = lManager.getAirportEntityGridDummy(ae);
						if (airportObj != null)
						{
							foreach (L2Airplane plane in lManager.airplanes)
							{
								if (plane.destinationEntity == lManager.getAirportEntityGridDummy(ae))
								{
									canBeDeleted = false;
									errMsg = DictionaryDeserializer.GetText("DeleteBuildingPlaneUsingError", true);
									break;
								}
							}
						}
					}


					if (!canBeDeleted)
					{
						// Concatenating with string.Empty turns a null text into an empty string.
						AMCore.Instance.UI.ErrorAlertView.Show(string.Empty + errMsg);
						return false;
					}

					DalneRix.Instance.simpleAudioManager.Play(Sounds.ButtonClick, "ConfirmNotificationSound", 0.7f);
					// Every marked entity is listed so UnselectEntity can return each one to
					// DEFAULT.
					ae.SetEntityMode(AirportEntityMode.DELETION);
					entitiesInDeleteMode.Add(ae);

					// for upgrades set all upgrades in that terminal to SubDeleteMode
					if (ae.airportEntityWO.mySharedInfo.isMainBuilding)
					{
						// The scene Area found by the entity's area name supplies the occupied
						// upgrade and gate slots, whose GameObjects are then marked SUB_DELETION.
						Area area = AirportHelper.GetAreaByName(ae.airportEntityWO.myData.areaName);
						bool hasUpgrades = false;
						foreach (Slot slot in area.slots)
						{
							if (slot.slotType == SlotType.upgrade || slot.slotType == SlotType.gate)
							{
								if (slot.occupied)
								{
									hasUpgrades = true;
									AirportEntity upgrade = GetAirportEntity(slot.currentEntityGO);
									if (upgrade != null)
									{
										upgrade.SetEntityMode(AirportEntityMode.SUB_DELETION);
										entitiesInDeleteMode.Add(upgrade);
									}
								}
							}
						}

						if (hasUpgrades)
						{
							AMCore.Instance.UI.ErrorAlertView.Show(DictionaryDeserializer.GetText("DeleteUpgradesWarning", true));
						}


					}
					
					// Runs for every deletable entity; only gates and terminals produce keys to
					// warn about.
					WarnEndangeredConnections(ae.airportEntityWO);
				}
			}
		}
	
		return canBeDeleted;
	}

	/// <summary>
	/// Collects the non-empty destination keys of a gate, or of every gate in a terminal. If the
	/// connections cannot be moved to another gate, it alerts with the first city's name, or with
	/// the first two names when there are exactly two keys.
	/// </summary>
	private static void WarnEndangeredConnections(AirportEntityWO airportEntityWO)
	{
		List<string> destinationKeys = new List<string>();
		
		if (airportEntityWO is GateWO)  // add the destination connection of this gate to the list
		{
			GateWO gate = (GateWO)airportEntityWO;
			if(gate.DestinationKey != null && gate.DestinationKey != string.Empty)
			{
				destinationKeys.Add(gate.DestinationKey);
			}
		}
		if (airportEntityWO is TerminalWO) // add all the destination connections of the gates in this terminal to the list
		{
			TerminalWO terminal = (TerminalWO)airportEntityWO;
			foreach(GateWO gate in terminal.Gates)
			{
				if (gate.DestinationKey != null && gate.DestinationKey != string.Empty)
				{
					destinationKeys.Add(gate.DestinationKey);
				}
			}
		}
		
		if (destinationKeys.Count > 0) // if there are connections to inspect, check them for their importance
		{
			// check if migrataion is possible (as cities can have only one deliveertype)
			if (AirportEntitiesStateHelper.CheckIfGateMigrationIsPossible (airportEntityWO))
			{
				// no error message required
				BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.High, "WarnEndangeredConnections: No error message required, migration possible...");
			}
			else
			{
				string errorMessage = string.Empty;
				// The localisation key is the prefix plus the raw destination key.
				string city1Name = DictionaryDeserializer.GetText ("AirportCityName_" + destinationKeys [0], true);
				// add variables for possible localization
				DictionaryTextVariable city1Variable = new DictionaryTextVariable ("City1", city1Name);

				if (destinationKeys.Count == 1)
				{
					errorMessage = DictionaryDeserializer.GetDynamicText ("DeleteGateOneConnectionWarning", city1Variable);
				}
				else if (destinationKeys.Count == 2)
				{
					string city2Name = DictionaryDeserializer.GetText ("AirportCityName_" + destinationKeys [1], true);
					// add variable for possible localization
					DictionaryTextVariable city2Variable = new DictionaryTextVariable ("City2", city2Name);

					errorMessage = DictionaryDeserializer.GetDynamicText ("DeleteGateMultipleConnectionsWarning", city1Variable, city2Variable);
				}

				AMCore.Instance.UI.ErrorAlertView.Show (errorMessage);
			}
		}
	}


	/// <summary>
	/// Chooses one building variant among the children found under defaultBuildingName and
	/// activates only that one. An area or slot overwrite for this entity type picks a child by its
	/// overwrite name. The first overwrite entry that yields a child wins. Otherwise the first
	/// child named exactly defaultBuildingName is used, else the first child found. Returns null
	/// for a null entity or when no children are found.
	/// </summary>
	public static GameObject GetFilterdBuildingChild(GameObject entityGO, AirportEntityType entityType, string areaName, string slotName, string defaultBuildingName = "building")
	{
		if (entityGO == null)
			return null;

		Transform childToUse = null;
		
		Transform[] children = entityGO.transform.FindChildren(defaultBuildingName, false);
		if (children.Length == 0)
			return null;
		
		if (areaName != null || slotName != null)
		{
			List<AreaSlotOverwrite> filteredOverwrites = AMCore.Instance.libraries.sharedInfo.AirportEntitySlotOverwrites.FindAll(item => item.entityType == entityType );
			foreach (AreaSlotOverwrite overwrite in filteredOverwrites)
			{
				// An entry matches on either the area name or the slot name, not both.
				AreaSlotOverwriteData data = overwrite.overwrites.Find( item => item.matchAreaName == areaName || item.matchSlotName == slotName);
				if (data != null && data.overwriteBuildingGOName != null && data.overwriteBuildingGOName != string.Empty)
				{
					foreach (Transform child in children)
					{
						if(child.name == data.overwriteBuildingGOName)
						{
							childToUse = child;
							break;
						}
					}
				}
				if (childToUse != null)
					break;
			}
		}
		
		if (childToUse == null) // if nothing has been matched yet; getthe first one with the default name use it, else, just use the first one
		{
			Transform childWithDefaultName = children[0];
			foreach (Transform child in children)
			{
				if (child.name == defaultBuildingName)
				{
					childWithDefaultName = child;
					break;
				}
			}
			childToUse = childWithDefaultName;
		}


		// do this care after the matching, as the find children needs the gameobjects to be active
		foreach (Transform child in children)
		{
			// Exactly one child stays active; every other child is switched off.
			child.gameObject.SetActive(child == childToUse);
		}
		
		return childToUse.gameObject;
	}

	#endregion

	#region PLACEMENT CONTROLLER
	/// <summary>
	/// The reference is cleared even when there was nothing to return to the pool.
	/// </summary>
	public static void RemovePlacementObject()
	{
		if (placementObject != null)
		{
			PrefabPool.ReturnToPool(placementObject, true);
		}
		placementObject = null;
	}

	/// <summary>
	/// Returns the non-main entities sharing the parent's area name, excluding the parent itself. A
	/// null or non-main parent yields a new empty list.
	/// </summary>
	public static List<AirportEntityWO> GetUpgradeBuildings(AirportEntityWO parentEntity)
	{

		if (parentEntity == null || !parentEntity.mySharedInfo.isMainBuilding)
			return new List<AirportEntityWO>();
		
		List<AirportEntityWO> entities = parentEntity.ParentAirport.GetAllAirportEntities(false);
		return entities.FindAll(item => item != parentEntity  && item.mySharedInfo.isMainBuilding == false && item.myData.areaName == parentEntity.myData.areaName );
	}



	/// <summary>
	/// Coroutine that marks the entity SELECTED, centres the camera pan on its x and z (y is left
	/// as is) and hides the building inventory. Both gate types stop before any of this.
	/// </summary>
	public static IEnumerator SelectEntity(AirportEntity ae)
	{
		// can't select gates; they cant be moved
		if (ae.airportEntityWO != null && ae.airportEntityWO.myData != null)
		{
			if (ae.airportEntityWO.myData.airportEntityType == AirportEntityType.terminalGateModern || ae.airportEntityWO.myData.airportEntityType == AirportEntityType.terminalGateOld)
			{
				BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "Can't select gate");
				yield break;
			}
		}
		
		ae.SetEntityMode(AirportEntityMode.SELECTED);
		selectedObject = ae.gameObject;
		DalneRix.Instance.simpleAudioManager.Play(Sounds.ButtonClick, "SelectGenericBuildingSound", 0.7f);
		cameraControls.panOffset.x = ae.gameObject.transform.position.x;
		cameraControls.panOffset.z = ae.gameObject.transform.position.z;
		AMCore.Instance.UI.BuildingInventoryView.Hide();
		
		yield return new WaitForSeconds(0);
	}

	public static AirportEntity GetAirportEntity(GameObject go)
	{
		if (go != null)
		{
			// GetComponentInChildren also checks the object itself, so a component on the root or
			// on any active child counts.
			return go.GetComponentInChildren<AirportEntity>();	
		}
		return null;
	}

	/// <summary>
	/// Returns the delete-marked entities and the selected one to DEFAULT, unhighlights slots and
	/// drops the placement object. The list and selectedObject keep their contents; Init and the
	/// next EntitySetDeletion are what clear the list.
	/// </summary>
	public static void UnselectEntity()
	{
		airport.UnHighlightSlots();
		RemovePlacementObject();

		if (entitiesInDeleteMode.Count > 0)
		{
			foreach (AirportEntity e in entitiesInDeleteMode)
			{
				e.SetEntityMode(AirportEntityMode.DEFAULT);
			}
		}
		if (selectedObject != null)
		{
			AirportEntity ae = GetAirportEntity(selectedObject);
			
			if (ae != null)
			{
				ae.SetEntityMode(AirportEntityMode.DEFAULT);
			}
		}
	}
	
	/// <summary>
	/// Fetches the pooled prefab named "l2_building_" plus the enum name, for example
	/// "l2_building_terminalGateOld". It attaches a DraggableObject and snaps straight to the
	/// nearest compatible slot.
	/// </summary>
	public static void InstantiateEntityForPlacement(AirportEntityType entityType)
	{
		RemovePlacementObject();
		GameObject prefabtoPlace = AMCore.Instance.libraries.prefabs.airportEntitiePool.Fetch("l2_building_"+entityType.ToString(), true);
		prefabtoPlace.transform.parent = airport.buildingsParent;
		placementObject = prefabtoPlace;
		fingerPositionOnWorld = Vector3.zero;

		if (placementObject != null)
		{
			DraggableObject dObject = placementObject.AddComponent<DraggableObject>();
			dObject.Init(entityType);
			placementObject.name = "placementObject";
			placementObject.SetCollidersEnabled( true );

			// find closest slot and snap to that one
			Slot closestSlot = GetClosestSlot(dObject.transform.position, float.MaxValue);
			if (closestSlot != null)
			{
				SnapToSlot(dObject, closestSlot);
				// Cleared so the next Update does not unsnap before the user starts dragging.
				allowDragSnapping = false;
			}
			
		}

	}



	/// <summary>
	/// The search radius is 1.5 times the magnitude of the object's bounding box extents. Extents
	/// of (4,2,3) give a magnitude of about 5.39 and a radius of about 8.08. While dragging, an
	/// unsnapped object snaps to the nearest slot. It unsnaps when the nearest slot changes or when
	/// no slot is in range. Otherwise it eases toward the finger.
	/// </summary>
	public static void Update()
	{
		// draggable only
		if (cameraControls.cameraMode == CameraMode.PLACEMENT && placementObject != null)
		{
			DraggableObject draggableObject = placementObject.GetComponent<DraggableObject>();

			if (draggableObject == null)
				return;

			Slot closestSlot = GetClosestSlot(fingerPositionOnWorld, draggableObject.gameObject.GetAABoundingBox().extents.magnitude * 1.5f);

			if (closestSlot != null) 
			{
				int newSlotID = closestSlot.transform.gameObject.GetInstanceID();
				// snap the draggable to nearby slot ONLY if dragging
				// snap only if not already snapped
				if (!draggableObject.snapped && allowDragSnapping)
				{
					draggableObject.Snap(closestSlot, airport.requestedEntityType );
					allowDragSnapping = false;
				}

				// A snap in this frame has just cleared allowDragSnapping, so this unsnap only
				// happens on frames without a snap.
				if (previousSlotID != newSlotID && allowDragSnapping)
				{
					draggableObject.UnSnap();
				}
				
				// Recorded even when nothing snapped, so a later change of nearest slot can be
				// detected.
				previousSlotID = closestSlot.transform.gameObject.GetInstanceID();
			} 
			else 
			{
				if (allowDragSnapping)
				{
					draggableObject.UnSnap();
				}
			}

			
			if (!draggableObject.snapped && allowDragSnapping)
			{
				// Covers Time.deltaTime * 10 of the remaining gap each frame; at 60 fps that is
				// about a sixth.
				draggableObject.transform.position = Vector3.Lerp(draggableObject.transform.position, fingerPositionOnWorld, Time.deltaTime * 10);
			}
		}
	}

	/// <summary>
	/// Snaps, pans the camera to the slot and records its ID so Update does not read the next frame
	/// as a slot change.
	/// </summary>
	private static void SnapToSlot(DraggableObject dragObject, Slot slot)
	{
		if (slot != null)
		{
			dragObject.Snap(slot, airport.requestedEntityType);
			cameraControls.panOffset.x = slot.transform.position.x;
			cameraControls.panOffset.z = slot.transform.position.z;
			previousSlotID = slot.transform.gameObject.GetInstanceID();
		}
	}

	/// <summary>
	/// Only slots compatible with the airport's requested type count. Both comparisons are strict,
	/// so a slot exactly at maxDistance is ignored, and on a tie the earlier slot is kept. Returns
	/// null when no slot is in range.
	/// </summary>
	private static Slot GetClosestSlot(Vector3 pos, float maxDistance)
	{
		Slot closestSlot = null;
		// get slots compatible with current draggable
		List<Slot> slots = airport.GetCompatibleSlots(airport.requestedEntityType);
		if (slots.Count > 0)
		{
			// we are looking for the slot with the smallet distance between the slot and the finger
			float lowestDistance = float.MaxValue;
			foreach (Slot s in slots)
			{
				float tmpDistance = Vector3.Distance(s.transform.position, pos);

				if (tmpDistance < lowestDistance && tmpDistance < maxDistance)
				{
					lowestDistance = tmpDistance;
					closestSlot = s;
				}
			}
		}
		return closestSlot;
	}

	#endregion

	#region GESTURE CALLBACKS FOR airport.requestedEntityType

	// DRAG EVENT
	// called when finger moves on drag
	public static void OnDrag(DragGesture gesture)
	{
		// Phases other than Started, Updated and Ended are ignored.
		switch (gesture.Phase)
		{
			case ContinuousGesturePhase.Started:
				OnDragBegin();
				break;
			case ContinuousGesturePhase.Updated:
				{
					OnDragMove(gesture.Position, gesture.DeltaMove);
				}
				break;
                
			case ContinuousGesturePhase.Ended:
				OnDragEnd();
				break;
		}
	}

	static void OnDragBegin()
	{
		// Drags during a layer transition are ignored, so snapping stays off.
		if (AMCore.Instance.gameLayerManager.transitionBusy) {
			BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "Can't drag; transitionBusy still busy!");
			return;
		}
		
		allowDragSnapping = true;
	}
	
	static void OnDragMove( Vector2 fingerPos, Vector2 delta )
	{
		if (AMCore.Instance.gameLayerManager.transitionBusy) {
			BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "Can't drag; transitionBusy still busy!");
			return;
		}
		
		// Re-enabled on every move because a snap clears the flag mid-drag.
		allowDragSnapping = true;
		
		// Outside placement mode, or while gestures are off, the stored finger position stays
		// stale.
		if (AirportCameraController.allowGestures && cameraControls.cameraMode == CameraMode.PLACEMENT)
		{
			// get the new draggable position on the screen
			fingerPositionOnWorld = cameraControls.getScreenToWorldCoordinates(new Vector2(fingerPos.x, fingerPos.y));
		}
	}
	
	static void OnDragEnd()
	{
		allowDragSnapping = false;
	}
	
	// TAP EVENT
	// Called when tap at screen
	public static void OnTap(TapGesture gesture)
	{
		if (AMCore.Instance.gameLayerManager.transitionBusy) {
			BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "Can't tap; transitionBusy still busy!");
			return;
		}
		
		// get hit but only from placement object to ignore other objects
		if (AirportCameraController.allowGestures && AirportCameraController.allowTap && cameraControls.cameraMode == CameraMode.PLACEMENT &&  placementObject!= null)
		{
			GameObject temp = cameraControls.PickObject(gesture.Position, cameraControls.SlotsLayerMask);
			
			if (temp != null && temp.transform.parent != null && temp.transform.parent.name.Contains("slot"))
			{
				// get slots compatible with current draggable
				List<Slot> slots = airport.GetCompatibleSlots(airport.requestedEntityType);
				if (slots.Count > 0)
				{
					foreach (Slot s in slots)
					{ 
						if (s.transform.FindChild("view") == temp.transform)
						{	
							
							DraggableObject dragObject = placementObject.GetComponent<DraggableObject>();
							if (dragObject == null)
								return;

							SnapToSlot(dragObject, s);
							
							allowDragSnapping = false;
						}
					}
				}
			}

		}
	}
	
	#endregion

	/// <summary>
	/// Leaves placement mode by unhighlighting slots, returning the placement object to the pool
	/// and setting the camera back to DEFAULT.
	/// </summary>
	public static void CancelPlacementMode()
	{
		airport.UnHighlightSlots();
		RemovePlacementObject();
		
		cameraControls.cameraMode = CameraMode.DEFAULT;
		DalneRix.Instance.simpleAudioManager.Play(Sounds.ButtonClick, "SelectGenericBuildingSound", 0.7f);
	}
	
}
