/*
 * Lets a building being placed snap to an airport slot and then confirm or cancel the placement.
 * Start destroys the object's walkable-area children and makes it the selected transform. Snap
 * moves it onto the slot, records the area, slot and entity type in myAirportEntityData, and shows
 * confirm and cancel buttons wired to placeEntity and cancelPlacement. placeEntity builds a world
 * object from that record, so Snap must run before it. UnSnap and cancelPlacement hide the buttons
 * again.
 */
using UnityEngine;
using UnityEngine.Events;

public class DraggableObject : MonoBehaviour {

	public AirportEntityData myAirportEntityData;
	public bool snapped = false;

	private Texture confirmPlacementTexture;
	private Texture cancelPlacementTexture;
	public float entityButtonSize = 96;
	public GUIStyle emptyStyle = new GUIStyle();

	// Use this for initialization
	void Start () {
		RemoveWalkableAreas ();
		AMCore.Instance.UI.AirportEntityView.SetSelectedTransform (transform);
	}
	void RemoveWalkableAreas(){
		// Destroys each transform the helper returns for the walkableArea tag under this object.
		Transform[] walkableAreas = GameObjectHelper.FindChildrenByTag (transform, "walkableArea", false);
		foreach (Transform item in walkableAreas) {
			Destroy (item.gameObject);
		}
	}
	public void Init(AirportEntityType aet){
		
	}


	public Transform GetEntityBuildingGO(AirportEntityType entityType, string areaName, string slotName){

		// Returns null when the helper finds no building child matching the entity type, area and
		// slot.
		GameObject go = AirportHelper.GetFilterdBuildingChild (gameObject, entityType, areaName, slotName, "building");
		if (go != null) {
			return go.transform;
		} else {
			return null;
		}
	}
	/// <summary>
	/// Snap this draggabelObject to the slot provided
	/// </summary>
	/// <param name="slot">Slot that the Gameobject will snap to</param>
	public void Snap(Slot slot, AirportEntityType entityType){

		//find child with matching entitytype
		if ( entityType == AirportEntityType.runwayReinforced   ||
			entityType == AirportEntityType.runwayReinforcedLong ||
			entityType == AirportEntityType.runwaySand 			 ||
			entityType == AirportEntityType.runwayTarmac){
			AirportHelper.GetFilterdBuildingChild (gameObject, entityType, slot.parentArea.name, slot.name, "building");

		}

		// Copies the slot's world position and rotation, so the object sits exactly on the slot.
		transform.position = new Vector3 (slot.transform.position.x, slot.transform.position.y, slot.transform.position.z);
		transform.rotation = slot.transform.rotation;
        

		// A fresh record replaces any record from an earlier snap; slotName comes from the slot
		// transform's name, not from slot.name.
		myAirportEntityData = new AirportEntityData();
		myAirportEntityData.areaName = slot.parentArea.name;
		myAirportEntityData.slotName = slot.transform.name;
		myAirportEntityData.airportEntityType = entityType;
		snapped = true;

		// The confirm button calls placeEntity and the cancel button calls cancelPlacement.
		AMCore.Instance.UI.AirportEntityView.ShowConfirmationButtons(placeEntity, cancelPlacement);
	}

	/// <summary>
	/// Unsnap this instance from the slot currently attached to
	/// </summary>
	public void UnSnap(){
		// Rotation is reset, but the object keeps its current position.
		transform.rotation = Quaternion.identity;
		snapped = false;
		AMCore.Instance.UI.AirportEntityView.HideConfirmationButtons();
	}
		
	public void placeEntity(){
		// The main entity goes to the first Airport found in the scene, while gates go through
		// AMCore.Instance.airportManager.
		Airport airportScriptInstance = (Airport)FindObjectOfType (typeof(Airport));
		AirportWO airportWO = AMCore.Instance.gameLayerManager.currentAirportWorldObject;
		AirportEntityWO newEntityWO = AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData(myAirportEntityData, airportWO);

		airportScriptInstance.PlaceEntity(newEntityWO, false,false, true);
		//terminals are placed together with two gates
		if (myAirportEntityData.airportEntityType == AirportEntityType.terminalOld || myAirportEntityData.airportEntityType == AirportEntityType.terminalModern) {
			// Example: a terminalOld placed in area X also places terminalGateOld in slot_gate_1
			// and slot_gate_2 of that same area.
			for (int i = 0; i < 2; i++) {
				AirportEntityData gateData = new AirportEntityData ();
				gateData.airportEntityType = (myAirportEntityData.airportEntityType == AirportEntityType.terminalOld) ? AirportEntityType.terminalGateOld : AirportEntityType.terminalGateModern;
				gateData.areaName = myAirportEntityData.areaName;
				gateData.slotName = "slot_gate_" + (i + 1);

				AirportEntityWO gateWO = AMCore.Instance.controllers.airportEntities.CreateWOFromEntityData (gateData, AMCore.Instance.gameLayerManager.currentAirportWorldObject);
				AMCore.Instance.airportManager.PlaceEntity (gateWO, false, true, true);
			}
		}

		Analytics.DoItemAssignedEvent(myAirportEntityData.airportEntityType.ToString(), AEStoreItemType.Buildings.ToString());

		AirportCameraController airportCamera = AMCore.Instance.controllers.airportCamera;

		// After placing, the camera returns to default mode and gestures are locked for 0.3
		// seconds before the buttons are hidden.
		airportCamera.cameraMode = CameraMode.DEFAULT;
		AMCore.Instance.controllers.airportCamera.LockGestures (0.3f);
		AMCore.Instance.UI.AirportEntityView.HideConfirmationButtons();

	}

	private void cancelPlacement(){
		// Leaves placement mode, reopens the building inventory and hides the buttons.
		AirportHelper.CancelPlacementMode();

		AMCore.Instance.UI.BuildingInventoryView.Show();
		AMCore.Instance.UI.AirportEntityView.HideConfirmationButtons();
	}
}
