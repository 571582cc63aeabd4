/*
 * Sets up and tears down an airport scene on this GameObject. Awake gathers the Airport,
 * AStarManager and child ModularAirportManager and spawns the plane the camera's raycast
 * recognizes by name. InitAirport then sets camera yaw and initializes the airport, AStarManager,
 * environment, weather, audio and AirportHelper, and Update ticks AirportHelper every frame.
 * DisposeAirport releases the same systems, and OnDestroy disposes AirportHelper as well.
 */
using UnityEngine;
using AirportEntities;

public class AirportPopulator : MonoBehaviour {
	public static float sellPercentage = 0.75f;

	public static GameObject audioSourceGO;

	public Airport airport;
	public AStarManager aStarManager;
	public bool populateAirportOnInit = false;

	private AirportCameraController cameraControls;
	private ModularAirportManager modularAirportManager;

	void Awake () {
		this.airport = this.GetComponent<Airport>();
		this.aStarManager = this.GetComponent<AStarManager>();
		this.modularAirportManager = this.GetComponentInChildren<ModularAirportManager>();

        // The name set below must stay CameraRefPlane:
        // AirportCameraController.getScreenToWorldCoordinates returns hits on this plane unlifted
        // and raises other hits along their normal.
        GameObject cameraRefPlane = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/misc/CameraRefPlane"), new Vector3(0f, 5.3f, 0f), Quaternion.identity);
        cameraRefPlane.transform.name = "CameraRefPlane";

		if (GameObject.Find ("airport_NewBuildingSlots6") != null) {
			GameObject.Destroy (GameObject.Find ("airport_NewBuildingSlots6"));
		}
	}

    public void InitAirport (AirportWO currentAirportWorldObject) {
		this.cameraControls = AMCore.Instance.controllers.airportCamera;
		this.cameraControls.defaultRotationY = currentAirportWorldObject.InitialLayer2CameraRotationY;

		this.airport.Initialize(currentAirportWorldObject, this.populateAirportOnInit);
		this.aStarManager.Initialize(this.populateAirportOnInit);

		this.modularAirportManager.SpawnEnvironmentGameObjects (currentAirportWorldObject);

		AMCore.Instance.weatherManager.InitLayer2 (currentAirportWorldObject);
		AMCore.Instance.controllers.airportAudio.StartListening (this.airport, currentAirportWorldObject, this.aStarManager);

        AirportHelper.Init ();
	}

	void Update () {
		AirportHelper.Update ();
	}

	public void DisposeAirport () {
		this.airport.DisposeAirport();
		this.aStarManager.Dispose(true);
		this.modularAirportManager.DestroyAllInstances();

		AMCore.Instance.weatherManager.DisposeLayer2 ();
		AMCore.Instance.controllers.airportAudio.StopListening ();
        AirportHelper.Dispose ();
	}

	void OnDestroy () {
		AirportHelper.Dispose ();
	}
}
