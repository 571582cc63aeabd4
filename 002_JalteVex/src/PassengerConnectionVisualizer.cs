using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;

public class PassengerConnectionVisualizer : MonoBehaviour {
	public enum ParticleType {
		add,
		remove
	}

	public bool DebugSkipDrawing = false;
	public bool DrawPassengersAndBoosters = true;
	public bool DrawSelectedBridgeDialog = true;
	public Material BridgePlatformMaterial;
	public Material BridgeLineMaterial;
	public Material BridgePlatformMaterialFallback;
	public Material BridgeLineMaterialFallback;
	public Material BridgeLockdownLineMaterial;
	public Material BridgeLockdownRingsMaterial;
	public float VisualizeEnterExitUnitsizeFactor = 0.1f;
	public float VisualizeEnterExitTimeOffset = 0.15f;
	public float CameraZoomLerpDist = 0.15f;
	public float SelectBridgeMaxDistance2D = 65.0f;
	public int SelectBridgeConsidderTop = 5;
	public LayerMask EarthLayerMask;

	Transform myTransform;

	Dictionary<string, PassengerBridge> realBridges = new Dictionary<string, PassengerBridge>();
	//extra bridges, to show the effect of the wizzard before confirm. Not persisted / saved.
	Dictionary<string, PassengerBridge> previewBridges = new Dictionary<string, PassengerBridge>();

	WorldCameraController cameraController;

	Camera cam;
	public PassengerBridge selectedBridge = null;
	float selectedBridgeLerp = 0.0f;
	Vector3 selectedBridgePathPoint = Vector3.zero;
	bool isDeleteMode = false;
	private float SelectBridgeBalloonScaleTablet = 0.666f;
	private float SelectBridgeBalloonScaleOther = 1.0f;
	float SelectBridgeBalloonScale = 1.0f;

	private Vector3 camPos = Vector3.zero;
	private Vector3 camDirNorm = Vector3.forward;

	Dictionary<int, DoodleStateInfo> bridgePlatformStates = new Dictionary<int, DoodleStateInfo>();
	List<DoodleEnterExitInfo> enterExitPassengers = new List<DoodleEnterExitInfo>();

	#region INITIALIZATION

	void Awake () {
		myTransform = transform;
		if (Screen.width >= 1280) {
			SelectBridgeBalloonScale = SelectBridgeBalloonScaleTablet;
		}
		else {
			SelectBridgeBalloonScale = SelectBridgeBalloonScaleOther;
		}
	}

	void Start () {
		if (AMCore.Instance.worldPopulator.IsComplete) {
			Init();
		}
		else {
			AMCore.Instance.worldPopulator.OnWorldPopulated += OnWorldPopulated;
		}
	}

	void OnWorldPopulated (object sender) {
		AMCore.Instance.worldPopulator.OnWorldPopulated -= OnWorldPopulated;
		Init();
	}

	bool isInited = false;
	void Init () {
		AMCore.Instance.controllers.airports.OnConnectionsCreated += OnConnectionsCreated;
		AMCore.Instance.controllers.airports.BeforeConnectionsRemoved += OnConnectionsRemoved;
		AMCore.Instance.controllers.airplanes.OnConnectionRated += handleConnectionRated;
        AMCore.Instance.gameLayerManager.OnChangeLayerStart += OnChangeLayerStart;
        AMCore.Instance.gameLayerManager.OnChangeLayerComplete += OnChangeLayerComplete;

		BuildExistingConnections();

		cameraController = AMCore.Instance.controllers.worldCamera;
		isInited = true;
	}

	void OnDestroy () {
		if (AMCore.Instance.controllers.airports != null) {
			AMCore.Instance.controllers.airports.OnConnectionsCreated -= OnConnectionsCreated;
			AMCore.Instance.controllers.airports.BeforeConnectionsRemoved -= OnConnectionsRemoved;
		}
		if (AMCore.Instance.controllers.airplanes != null) {
			AMCore.Instance.controllers.airplanes.OnConnectionRated -= handleConnectionRated;
		}
		if(AMCore.Instance.gameLayerManager != null)
		{
			AMCore.Instance.gameLayerManager.OnChangeLayerStart -= OnChangeLayerStart;
			AMCore.Instance.gameLayerManager.OnChangeLayerComplete -= OnChangeLayerComplete;
		}
	}

	void handleConnectionRated (AirplaneWO sender, float data) {
		if (sender != null && sender.CurrentConnection != null) {
			PassengerBridge bridge = GetBridge (sender.CurrentConnection.StartKey, sender.CurrentConnection.DestinationKey, false, false);
			if (bridge == null) {
				bridge = GetBridge (sender.CurrentConnection.DestinationKey, sender.CurrentConnection.StartKey, false, false);
			}
			if (bridge == null)
			{
				return;
			}
			Color color = Color.white;
			if (data > 0) {
				color = Color.green;
			}
			else if (data < 0) {
				color = Color.red;
			}
			if (color != Color.white) {
				bridge.StartPulsing (5, color);
			}
		}
	}

	void BuildExistingConnections () {
		// build existing paths
		List<AirportWO> airports = AMCore.Instance.worldData.airports;
		foreach (AirportWO airport in  airports) {
			foreach (ConnectionData connection in airport.Connections) {
				PassengerBridge bridge = GetBridge (connection.StartKey, connection.DestinationKey);
				bridge.isConnected = true;
				bridge.Init ();
				bridge.Show ();
			}
		}
	}

	void OnConnectionsCreated (ConnectionData connA, ConnectionData connB) {
		PassengerBridge bridge = GetBridge (connA.StartKey, connA.DestinationKey, false);
		if (bridge == null)
			return;
		bridge.isConnected = true;
		bridge.Init ();
		bridge.Show ();
	}

	void OnConnectionsRemoved (ConnectionData connA, ConnectionData connB) {
		PassengerBridge bridge = GetBridge (connA.StartKey, connA.DestinationKey, false, false);

		//remove passsenger states for the connection gates;
		bridgePlatformStates.Remove(connA.Gate.ID);
		bridgePlatformStates.Remove(connB.Gate.ID);


		if (bridge == null)
			return;

		bridge.isConnected = false;
		DestroyBridge (bridge);
	}

	void OnChangeLayerStart (GameLayerType currentGameLayer) {
		if (currentGameLayer == GameLayerType.world) {
			foreach (var keyValue in realBridges) {
				keyValue.Value.Hide ();
			}
		}
	}

	void OnChangeLayerComplete (GameLayerType currentGameLayer) {
		if (currentGameLayer == GameLayerType.world) {
			foreach (var keyValue in realBridges) {
				if (keyValue.Value.isConnected) {
					keyValue.Value.Show ();
				}
			}
		}
	}
	#endregion

	#region UPDATE
	void Update () {
		if(Camera.main == null) {
			return;
		}
		cam = Camera.main;
		camPos = cam.transform.position;
		camDirNorm = (camPos).normalized;

		if (selectedBridge != null && AMCore.Instance.routeWizard.isEnabled) {
			selectedBridge.isSelected = false;
			selectedBridge.StopPulsing ();
			selectedBridge = null;
		}
		if (AMCore.Instance.routeWizard != null && AMCore.Instance.routeWizard.isEnabled) {
			selectedBridgeLerp = 0.0f;
			DeselectBridge ();
		}
	}
	#endregion

	#region HELPERS
	public PassengerBridge GetBridge (string airportKeyA, string airportKeyB, bool isPreview = false, bool createIfNotFound = true) {
		string prefixKey = (!isPreview)? string.Empty : "prev_";
		Dictionary<string, PassengerBridge> bridgeDict = (!isPreview)? realBridges : previewBridges;

		string testKey = prefixKey + "bridge_" + airportKeyA + "_" + airportKeyB;
		if (bridgeDict.ContainsKey(testKey))
		{
			return bridgeDict[testKey] as PassengerBridge;
		} else {
			string reverseKey = prefixKey + "bridge_" + airportKeyB + "_" + airportKeyA;
			if (bridgeDict.ContainsKey(reverseKey))
			{
				return bridgeDict[reverseKey] as PassengerBridge;
			}
		}
		if (createIfNotFound) {
			PassengerBridge bridge = PassengerBridge.FromObject (testKey, myTransform);
			bridge.airportKeyA = airportKeyA;
			bridge.airportKeyB = airportKeyB;
			if (DalneRix.Instance.platformWatchdog != null && DalneRix.Instance.platformWatchdog.performanceIndex == PlatformPerformanceIndex.fallbackRequired) {
				bridge.platformMaterial = BridgePlatformMaterialFallback;
				bridge.lineMaterial = BridgeLineMaterialFallback;
				bridge.hasFallbackMaterials = true;
			} else {
				bridge.platformMaterial = BridgePlatformMaterial;
				bridge.lineMaterial = BridgeLineMaterial;	
			}
			bridge.lockdownRingsMaterial = BridgeLockdownRingsMaterial;
			bridge.lockdownLineMaterial = BridgeLockdownLineMaterial;
			bridge.isPreview = isPreview;
			bridge.tag = "passengerBridge";

			bridgeDict.Add (testKey, bridge);

			return bridge;
		}
		return null;
	}

	public void DestroyBridge (PassengerBridge bridge) {
		Dictionary<string, PassengerBridge> bridgeDict = (!bridge.isPreview) ? realBridges : previewBridges;

		bridgeDict.Remove(bridge.name);
		Destroy(bridge.gameObject);
	}
		
	/** Tap or click to deselect the selected bridge */
	public bool OnTapUpdate (Vector2 fingerPos) {
		if (selectedBridge != null) {
			DeselectBridge();
			return false;
		}
		return false;
	}

	public void SelectBridge (PassengerBridge bridge, Vector3 pointOnPath) {
		if (bridge == null) {
			return;
		}
		if (selectedBridge != null) {
			selectedBridge.isSelected = false;
		}
		isDeleteMode = false;

		selectedBridge = bridge;
		selectedBridge.isSelected = true;

		selectedBridgePathPoint = pointOnPath;
		AMCore.Instance.UI.ConnectionInspectorView.Show(bridge);
	}

	public void DeselectBridge () {
		if (selectedBridge != null) {
			selectedBridge.isSelected = false;
			selectedBridge.StopPulsing ();
			selectedBridge = null;
			AMCore.Instance.UI.ConnectionInspectorView.Hide(false);
			if (AMCore.Instance.visualizers.airportIconsView != null) {
				AMCore.Instance.visualizers.airportIconsView.Show ();
			}
		}
	}

	public bool hasConnectionSelected {
		get {
			return selectedBridge != null;
		}
	}

	public bool balloonStillVisible {
		get {
			return selectedBridgeLerp != 0.0f;
		}
	}

	public bool passengerDoodlesVisible {
		get {
			return (cameraController != null && cameraController.zoomDistanceLerp < CameraZoomLerpDist);
		}
	}

	public List<PassengerBridge> GetVisibleBridges () {
		List<PassengerBridge> visibles = new List<PassengerBridge>();
		foreach (KeyValuePair<string, PassengerBridge> pair in realBridges) {
			if (pair.Value.isPreview || !pair.Value.isVisible || !pair.Value.isConnected) {
				continue;
			}
			visibles.Add (pair.Value);
		}
		return visibles;
	}

	void DeleteOtherBridgesConnections () {
		List<AirplaneWO> airplanes = AMCore.Instance.worldData.airplanes;

		List<PassengerBridge> bridgesToRemove = new List<PassengerBridge>();
		bridgesToRemove.AddRange(realBridges.Values);

		// see if any airplanes still use these routes.
		foreach (AirplaneWO airplane in airplanes) {
			List<ConnectionData> connections = new List<ConnectionData>();
			connections.AddRange(airplane.GetConnections());
			if (!connections.Contains(selectedBridge.connectionAB)) {
				foreach (ConnectionData conn in connections) {
					if (conn == null || conn.StartKey == null || conn.DestinationKey == null) {
						continue;
					}
					PassengerBridge conBridge = GetBridge (conn.StartKey, conn.DestinationKey, false, false);
					bridgesToRemove.Remove(conBridge);
				}
			}
		}

		// delete unused bridges
		foreach (PassengerBridge bridge in bridgesToRemove) {
			if (bridge != selectedBridge) {
				AMCore.Instance.controllers.airports.RemoveConnections (bridge.connectionAB.StartKey, bridge.connectionAB.DestinationKey, true);
			}
		}
	}

	void DeleteSelectedBridgeConnections () {
		if (selectedBridge == null) {
			return;
		}
		AMCore.Instance.controllers.airports.RemoveConnections (selectedBridge.connectionAB.StartKey, selectedBridge.connectionAB.DestinationKey, true);
		DeleteOtherBridgesConnections();
		DeselectBridge();
	}

	/** Returns the PassengerBridge and point on Path that the finger is closest to */
	public bool TrySelectConnection (Vector2 fingerPos, out PassengerBridge foundBridge, out Vector3 closestPointOnPath) {
		closestPointOnPath = Vector3.zero;
		RaycastHit earthHit;

		// Get point on earth
		Ray camRay = cam.ScreenPointToRay(fingerPos);

		if (Physics.Raycast(camRay, out earthHit, Mathf.Infinity, (int)EarthLayerMask)) {
			Vector3 earthPoint = earthHit.point;

			// get maxed angles from airports
			List<PassengerBridge> bridges = new List<PassengerBridge>();
			foreach (KeyValuePair<string, PassengerBridge> bridgePair in realBridges) {
				PassengerBridge bridge = bridgePair.Value;
				if (!bridge.isVisible || bridge.linePoints == null || bridge.linePoints.Length == 0) {
					continue;
				}
				// front facing skip
				if (Vector3.Dot (bridge.platformPosA, earthPoint) < 0 && Vector3.Dot (bridge.platformPosB, earthPoint) < 0) {
					continue;
				}
	
				// find maxed angle from both platforms
				Vector2 platformPosA = cam.WorldToScreenPoint(bridge.platformPosA);
				Vector2 platformPosB = cam.WorldToScreenPoint(bridge.platformPosB);

				float angleA = Vector2.Angle(platformPosB - platformPosA, fingerPos - platformPosA);
				float angleB = Vector2.Angle(platformPosA - platformPosB, fingerPos - platformPosB);
				bridge.maxedInputAngle = Mathf.Max(angleA, angleB);
				bridges.Add (bridge);
			}

			if (bridges.Count > 0) {
				// get sorted list
				bridges.Sort (delegate (PassengerBridge a, PassengerBridge b) {
					return a.maxedInputAngle.CompareTo (b.maxedInputAngle);
				});

				// consider the first few
				PassengerBridge closestBridge = null;
				float minDistSqrPath = float.MaxValue;
				float bridgeMaxDistSqr2D = SelectBridgeMaxDistance2D * SelectBridgeMaxDistance2D;

				for (int i = 0; i < Mathf.Min (SelectBridgeConsidderTop, bridges.Count); i++) {
					PassengerBridge bridge = bridges[i];

					foreach (Vector3 posOnPath in bridge.linePoints) {
						float dotAngle = Vector3.Dot (camDirNorm, posOnPath.normalized);
						if (dotAngle <= 0) {
							continue;
						}
		
						Vector2 screenPos = cam.WorldToScreenPoint (posOnPath);
						float sqrDistToPointOnPath = (screenPos - fingerPos).sqrMagnitude;
						// the point on path that is closest to this finger
						if (sqrDistToPointOnPath < minDistSqrPath) {
					
							// cap it off at closest distance
							if (sqrDistToPointOnPath < bridgeMaxDistSqr2D) {
								minDistSqrPath = sqrDistToPointOnPath;
								closestPointOnPath = posOnPath;
								closestBridge = bridge;
							}
						}
					}
				}
				foundBridge = closestBridge;
				return foundBridge != null;
			}
		}
		foundBridge = null;
		return false;
	}
	#endregion

}

[System.Serializable]
public class PassengerSpriteSheetData {
	public Texture2D texture;
	public int spriteWidth = 64;
	public int spriteHeight = 64;
	public List<DoodleSpriteRowdata> rows = new List<DoodleSpriteRowdata>();
}

[System.Serializable]
public class DoodleSpriteRowdata {
	public GateHappinessClassification happiness;
	public GateActivityClassification activity;
	public int rowIndex;
	public int defaultFrameIdx;
	public float idleTimeDuration = 4f;
}

public class DoodleStateInfo {
	public float updateTimeStamp;
	public float animationIdleTimeStamp;
	public int currentFrame;
	public float localAlpha;
	public Vector3 screenPos;
	public Vector3 platformPos;
	public bool isIdle;
	public GateWO gate;
	public GateActivityClassification activity;
	public GateHappinessClassification happiness = GateHappinessClassification.normal;
}

public class DoodleEnterExitInfo {
	public Vector3 startPos;
	public Vector3 endPos;
	public Vector3 screenPos;
	public float progression;
	public bool isVisible;
	public bool isLeaving;
	public bool isHappy = true;
	public int parentID = -1;
}
