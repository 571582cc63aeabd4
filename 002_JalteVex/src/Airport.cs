/*
 * Builds and manages the airport's building layout in a Unity scene. It instantiates a slot
 * template from Resources, groups the template's children into typed areas that hold slots, and
 * places pooled building objects on those slots or removes them again. Initialize must run first,
 * so that Init finds the camera controller and the buildings parent before slots are created and
 * the airport is populated from its world-object data. Placing and deleting keep three things in
 * step: the entities list, each Slot's occupied and current-entity fields, and the pooled
 * GameObjects under buildingsParent. RequestBuildingPlacement asks GetCompatibleSlots where a type
 * may go, then either highlights those slots and starts an interactive placement or shows an error
 * alert.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BRAROZA;

public class Airport : MonoBehaviour{
	/// <summary>
	/// Resources path of the slot template that CreateAirportSlots loads once; it must resolve to a
	/// GameObject prefab.
	/// </summary>
	public string templateAirportPath = "Prefabs/l2_airport/airport_NewSlots";
	/// <summary>
	/// Parent of placed building objects; DisposeAirport returns each of its children to the pool.
	/// </summary>
	public Transform buildingsParent;
	private AirportWO airportData;
	/// <summary>
	/// Instance of the template; it is null until the first CreateAirportSlots, and once it is set,
	/// later calls reset the slots instead of instantiating again.
	/// </summary>
	public GameObject airportSlotsGO;
	private AirportCameraController cameraControls;
	public List<AirportEntity> entities = new List<AirportEntity>();  //placed buildings
	public AirportEntityType requestedEntityType;
	public Vector3 objectToPlaceSpawnPosition = new Vector3(0, 0, 0); //used to setting the position of building copies
	/// <summary>
	/// One Area per template child whose name is a known area type, filled by
	/// AutoIncrementAndCreateSlots.
	/// </summary>
	public List<Area> areas = new List<Area>();
	/// <summary>
	/// The "view" child of every slot, collected once so UnHighlightSlots can hide all highlights
	/// without walking the hierarchy.
	/// </summary>
	private List<Transform> slotViews = new List<Transform>();
	
	/// <summary>
	/// Ensures the camera lookup and the parent setup in Init run only on the first Initialize.
	/// </summary>
	private bool isInited;

	public AirportWO AirportData{
		get{
			return airportData;
		}
	}

	void Init()
	{
		// An AirportCameraController must exist in the scene, since StartEntityPlacement and the
		// failed-request path use it without a null check.
		cameraControls = (AirportCameraController)FindObjectOfType(typeof(AirportCameraController));

		// Reuses a scene object named "AirportBuildings" if one exists, otherwise creates it, so
		// buildingsParent is set after Init.
		if(buildingsParent == null)
		{
			GameObject go = GameObject.Find("AirportBuildings");
			if (go != null)
			{
				buildingsParent = go.transform;
			}
		}
		if(buildingsParent == null)
		{
			GameObject go = new GameObject("AirportBuildings");
			buildingsParent = go.transform;
		}
	}

	public void Initialize(AirportWO currentAirportWorldObject, bool placeBuildings){
		if (!this.isInited){
			this.isInited = true;
			this.Init();
		}
        
		// The entities list is rebuilt by the PlaceEntity calls that Populate makes.
		this.entities.Clear();
		this.CreateAirportSlots(true);
		if (placeBuildings){
			this.Populate(currentAirportWorldObject);
		}
	}

	public void CreateAirportSlots(bool showAirport){
		if(airportSlotsGO == null){
			airportSlotsGO = Instantiate(Resources.Load(templateAirportPath) as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
			airportSlotsGO.transform.parent = this.transform;

			// Areas are rebuilt only when the template is freshly instantiated; on reuse, areas
			// and slotViews are kept and only reset.
			this.areas.Clear();
			AutoIncrementAndCreateSlots();

			if (!showAirport){
				airportSlotsGO.SetActive(false);
			}
		}
		else{
			ResetSlots();
			if (showAirport){
				ShowAirport(true);
				UnHighlightSlots();
				// ShowAirport(true) has just enabled every renderer under the template, so the
				// area markers are hidden again here, after the slot views were hidden by
				// UnHighlightSlots.
				foreach(Area area in areas){
					if (area.transform != null && area.transform.GetComponent<Renderer>() != null){
						area.transform.GetComponent<Renderer>().enabled = false;
					}
				}
			}
		}
	}

	void ShowAirport(bool val){
		Renderer[] renderers = airportSlotsGO.transform.GetComponentsInChildren<Renderer>();
		foreach(Renderer r in renderers){
			r.enabled = val;
		}
	}

	public void Populate(AirportWO ad){
		this.airportData = ad;

		if (airportData != null){
			List<AirportEntityWO> allAirportEntityWOs = ad.GetAllAirportEntities(false); 

			// Main buildings are placed in a first pass and all others in a second, so each area's
			// main slot is filled before its upgrades; both passes place immediately and free of
			// charge.
			List<AirportEntityWO> mainBuildingWOs = allAirportEntityWOs.FindAll(item=>item.mySharedInfo.isMainBuilding);
			List<AirportEntityWO> otherBuildings = allAirportEntityWOs.FindAll(item=>!item.mySharedInfo.isMainBuilding);

			foreach (AirportEntityWO entity in mainBuildingWOs){
				this.PlaceEntity(entity, true, true);
			}

			foreach (AirportEntityWO entity in otherBuildings){
				this.PlaceEntity(entity, true, true);
			}
		}
		else{
			Log.DoError(DebugPriority.High, "AirportWO is null, populating airport failed.");
		}
	}

	public void ResetSlots(){
		foreach(Area area in areas){
			area.Reset();
		}
	}

	private void AutoIncrementAndCreateSlots(){
		List<string> areaTypeList = Area.GetTypeList();

		Dictionary<string, int> counterPerTypeList = new Dictionary<string, int>();

		foreach(Transform t in airportSlotsGO.transform){
			Area area = new Area();
			// Only children whose name is in Area.GetTypeList become areas, numbered per type from
			// 1 in hierarchy order; for example, two children named "T" become "T_1" and "T_2".
			if (areaTypeList.Contains(t.name)){
				if (!counterPerTypeList.ContainsKey(t.name)){
					counterPerTypeList.Add(t.name, 0);
				}
				counterPerTypeList[t.name]++;

				area.name = t.name + "_" + counterPerTypeList[t.name];
				area.type = t.name;
				area.transform = t;

				if (t.GetComponent<Renderer>() != null){
					t.GetComponent<Renderer>().enabled = false;
				}

				// Only grandchildren whose name contains "slot" (case-sensitive) become slots of
				// the area.
				foreach(Transform slotT in t){
					if (slotT.name.Contains("slot")){
						Slot slot = AirportHelper.CreateSlot(slotT, area);

						Transform view = slot.transform.FindChild("view");
						if (view != null){
							slotViews.Add(view);
	
							if (view.GetComponent<Renderer>() != null){
								view.GetComponent<Renderer>().enabled = false;
							}
						}

						area.slots.Add(slot);
					}
				}
				this.areas.Add(area);
			}
		}
		counterPerTypeList.Clear();
	}

	public void DisposeAirport(){
		// Children are copied into an array first, because returning them to the pool inside a
		// GetChild loop could change childCount and the indexes.
		GameObject[] buildingGoToReturnPool = new GameObject[buildingsParent.childCount];
		for (int i = 0; i < buildingGoToReturnPool.Length; i++){
			buildingGoToReturnPool[i] = buildingsParent.GetChild(i).gameObject;
		}

		foreach(GameObject buildingGO in buildingGoToReturnPool){
			PrefabPool.ReturnToPool(buildingGO);
		}

		this.ResetSlots();
		this.UnHighlightSlots();
		this.ShowAirport(false);
	}

	/// <summary>
	/// The area and slot names in the entity data must match the generated names such as "T_2".
	/// freeOfCharge skips taking the building from the inventory, and updateStatsOfView refreshes
	/// the inspector at the end, which also happens after a failed lookup or an occupied slot.
	/// </summary>
	public void PlaceEntity(AirportEntityWO entityWO, bool placeImmediate, bool freeOfCharge = false, bool updateStatsOfView = true){
		AirportEntityData entityData = entityWO.myData;

		// Any placement preview object is removed first.
		AirportHelper.RemovePlacementObject();

		List<Slot> slotsInArea = AirportHelper.GetSlotsByAreaName(entityData.areaName);
		if (slotsInArea != null){
			Slot s = AirportHelper.GetSlotByName(slotsInArea, entityData.slotName);
			if (s != null){
				if (!s.occupied){
					// The pool key is "l2_building_" plus the entity type name;
					// GetFilterdBuildingChild then picks the child that matches the type, area and
					// slot names.
					GameObject entityGO = AMCore.Instance.libraries.prefabs.airportEntitiePool.Fetch("l2_building_"+entityData.airportEntityType.ToString(), true);
					entityGO.transform.parent = buildingsParent;

					GameObject filteredBuildingChildGO = AirportHelper.GetFilterdBuildingChild(entityGO, entityWO.myData.airportEntityType, s.parentArea.name, s.name, "building");
					// Returning here also skips the inspector refresh at the end.
					if (filteredBuildingChildGO == null){
						Log.DoError(DebugPriority.High, "Building could not be found as a child of: "+entityGO.name+", looking for: "+entityWO.myData.airportEntityType);
						return;
					}

					// The component goes on the filtered child, not on the fetched root;
					// DeleteEntity finds it with GetComponentInChildren.
					AirportEntity airportEntity = filteredBuildingChildGO.AddComponent<AirportEntity>();
					airportEntity.Init(entityWO);
					airportEntity.Place(s.transform, placeImmediate);
					this.entities.Add(airportEntity);
					
					// GetCompatibleSlots and DeleteEntity later read these slot fields.
					s.occupied = true;
					s.currentEntityGO = filteredBuildingChildGO;
					s.currentEntityWO = entityWO;

					TechtreeManager.Instance.updateBuildingWrapperList();

					UnHighlightSlots();

					if (!freeOfCharge){
						AMCore.Instance.inventoryData.RemoveBuilding(entityData.airportEntityType.ToString(), false);
					}
				}
				else{
					// The slot is taken, so an alert is shown and the inventory is left unchanged.
					DictionaryTextVariable[] variables = new DictionaryTextVariable[]{new DictionaryTextVariable("Building", entityData.airportEntityType)};
					AMCore.Instance.UI.ErrorAlertView.Show(DictionaryDeserializer.GetDynamicText("NoSlotsFreePlacingError", variables));
				}
			}
			else{
				Log.DoError(DebugPriority.High, "this slot is null (check the hard-coded airport). @ Airport.PlaceEntity() \nArea: "+entityData.areaName+", slot: "+entityData.slotName);
			}
		}
		else{
			Log.DoError(DebugPriority.High, "slotsInArea is null (check the hard-coded airport). @ Airport.PlaceEntity() \nArea: "+entityData.areaName+", slot: "+entityData.slotName);
		}

		if (updateStatsOfView){
			AMCore.Instance.UI.AirportInspectorView.UpdateValues();
		}
	}

	//Returns the delay of the particle effect -> used to correctly delete the whole building prefab
	public float DeleteEntity(GameObject entityGO, bool removeImmediate = false, float startParticlesDelay = 0.0f, bool removeWO = true, bool updateStatsOfView = true){
		// Returns 0 on any failed lookup. Otherwise it returns this entity's particle delay plus
		// the delays of buildings removed recursively.
		if (entityGO == null){
			return 0;
		}
		AirportEntity ae = entityGO.GetComponentInChildren<AirportEntity>();
		if (ae == null){
			Log.DoError(DebugPriority.High, "object IS NOT AN AIRPORT ENTITY");
			return 0;
		}

		AirportEntityWO entityWO = ae.airportEntityWO;
		if (entityWO == null){
			Log.DoError(DebugPriority.High, "AirportEntity does not contain a AirportEntityWO!");
			return 0;
		}

		float removeOwnParticleDelay = ae.Remove(false, startParticlesDelay);

		string areaName = entityWO.myData.areaName;
		Area area = AirportHelper.GetAreaByName(areaName);
		if (area == null){
			Log.DoError(DebugPriority.High, "Area is NULL");
			return 0;
		}

		// Deleting a main building also deletes buildings in the area's other slots. Each call
		// gets startParticlesDelay plus the delay gathered so far, and its returned delay is added
		// to the total; after that the whole area is reset.
		if (entityWO.mySharedInfo.isMainBuilding){
			foreach(Slot slot in area.slots){
				if (slot.currentEntityGO != null && slot.slotType == SlotType.upgrade || slot.slotType == SlotType.gate){
					removeOwnParticleDelay += DeleteEntity(slot.currentEntityGO, removeImmediate, startParticlesDelay + removeOwnParticleDelay, removeWO);
				}
			}
			area.Reset();
		}
		else{
			// A non-main building frees only its own slot, matched by slot name.
			var slot = area.slots.Find(item=>item.name == entityWO.myData.slotName);
			if (slot != null){
				slot.Reset();
			}
		}

		// When removeWO is false, the world object stays registered with the airport entities
		// controller.
		if (removeWO){
			AMCore.Instance.controllers.airportEntities.RemoveAirportEntityWO(entityWO);
		}

		PrefabPool.ReturnToPool(ae);
		this.entities.Remove(ae);

		if (updateStatsOfView){
			AMCore.Instance.UI.AirportInspectorView.UpdateValues();
		}

		return removeOwnParticleDelay;
	}

	/// <summary>
	/// For a main-building type, returns each free main slot in the areas of its requiredAreaType.
	/// For other types, returns the free slots that accept the type, but only in areas whose main
	/// building lists the type in upgradeBuildings. An empty list means there is no legal spot.
	/// </summary>
	public List<Slot> GetCompatibleSlots(AirportEntityType type){
		List<AirportEntitySharedInfo> airportEntitySharedInfoes = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo;
		AirportEntitySharedInfo sharedInfo = airportEntitySharedInfoes.Find(item=>item.EntityType==type);

		List<Slot> compatibleSlots = new List<Slot>();
		foreach(Area area in this.areas){
			Slot mainSlot = area.GetMainSlot();
			if (sharedInfo.isMainBuilding){
				if (sharedInfo.requiredAreaType == area.type){
					if (!mainSlot.occupied){
						compatibleSlots.Add(mainSlot);
					}
				}
			}
			else{
				if (mainSlot.occupied && mainSlot.currentEntityWO != null && mainSlot.currentEntityWO.mySharedInfo.upgradeBuildings.Contains(type)){
					compatibleSlots.AddRange(area.slots.FindAll(item=>item.compatibleBuildings.Contains(type) && !item.occupied));
				}
			}
		}
		return compatibleSlots;
	}

	//Returns null if successful (if slots are available), or gives back the entity name if the placement could not be initiated
	public string RequestBuildingPlacement(AirportEntityType requestedType){
		AirportHelper.UnselectEntity();

		SharedInfoLibrary sharedInfoLibrary = AMCore.Instance.libraries.sharedInfo;
		AirportEntitySharedInfo sharedInfo = sharedInfoLibrary.AirportEntitySharedInfo.Find(item=>item.EntityType==requestedType);
		bool isMainBuilding = sharedInfo.isMainBuilding;

		List<Slot> compatibleSlots = this.GetCompatibleSlots(requestedType);
		
		// Stored before the outcome is known, so it holds the last requested type even when
		// placement does not start.
		requestedEntityType = requestedType;

		if (compatibleSlots.Count > 0){
			HighlightSlots(requestedType, compatibleSlots);
			StartEntityPlacement(sharedInfo);
		}
		else{
			// Failure messages: a main building gets the occupied error. An upgrade treats its
			// first dependency as its main building; the alert says to build it if a slot for it
			// is free, or that no slot is free otherwise.
			if (isMainBuilding){
				AMCore.Instance.UI.ErrorAlertView.Show(DictionaryDeserializer.GetText("MainBuildingOccupiedError"));
			}
			else if (sharedInfo.dependencies != null && sharedInfo.dependencies.Count > 0){
				AirportEntitySharedInfo mainBuildingInfo = sharedInfoLibrary.AirportEntitySharedInfo.Find(item=>item.EntityType==sharedInfo.dependencies[0]);
				if (mainBuildingInfo != null){
					List<Slot> compatibleMainBuildingSlots = this.GetCompatibleSlots(mainBuildingInfo.EntityType);
					if (compatibleMainBuildingSlots.Count > 0){
						string mainBuildingTitle = DictionaryDeserializer.GetText("BuildingTitle_"+mainBuildingInfo.EntityType);
						DictionaryTextVariable[] variables = new DictionaryTextVariable[]{new DictionaryTextVariable("Building", mainBuildingTitle)};
						AMCore.Instance.UI.ErrorAlertView.Show(DictionaryDeserializer.GetDynamicText("UpgradeWithoutMainBuildingError", variables));
					}
					else{
						string mainBuildingTitle = DictionaryDeserializer.GetText("BuildingTitle_"+mainBuildingInfo.EntityType);
						DictionaryTextVariable[] variables = new DictionaryTextVariable[]{new DictionaryTextVariable("Building", mainBuildingTitle)};
						AMCore.Instance.UI.ErrorAlertView.Show(DictionaryDeserializer.GetDynamicText("NoSlotsFreeUsingError", variables));
					}
					// Returns the main building's type name, so the deny sound and the cleanup
					// below are skipped on this path.
					return mainBuildingInfo.EntityType.ToString();
				}
			}

			// Plays the deny sound, then clears highlights and the preview and puts the camera
			// back to default mode.
			DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.airportLayer, "DenyOrErrorSound", 0.5f);

			UnHighlightSlots();
			AirportHelper.RemovePlacementObject();
			cameraControls.cameraMode = CameraMode.DEFAULT;
		}

		return null;
	}

	private void StartEntityPlacement(AirportEntitySharedInfo sharedInfo){
		// Creates the preview object and switches the camera into placement mode.
		AirportHelper.InstantiateEntityForPlacement(sharedInfo.EntityType);
		cameraControls.InitCameraForBuildingPlacement();
		cameraControls.cameraMode = CameraMode.PLACEMENT;

		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.airportLayer, "ClickGenericBuildingTab", 0.5f);
	}

	public void HighlightSlots(AirportEntityType entityType, List<Slot> compatibleSlots){
		// Only turns on the "view" renderers of the given slots; highlights that are already
		// visible stay on.
		foreach(Slot slot in compatibleSlots){
			Transform viewT = slot.transform.FindChild("view");
			if (viewT != null && viewT.GetComponent<Renderer>() != null){
				viewT.GetComponent<Renderer>().enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Hides every view collected when the slots were created, whether or not it was highlighted.
	/// </summary>
	public void UnHighlightSlots(){
		if (this.slotViews != null && this.slotViews.Count > 0){
			foreach(Transform view in slotViews){
				if (view.GetComponent<Renderer>() != null){
					view.GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}
}
