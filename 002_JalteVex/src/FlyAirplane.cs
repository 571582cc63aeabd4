/*
 * Runs a ring-collection flying minigame over the globe by moving a chain of empty transforms: a
 * pivot at the globe's position is rotated, a child at the current altitude carries the airplane
 * and camera targets, and the visible model and the main camera ease toward those targets each
 * frame. StartFlightGame hides the world view, loads per-speed-class tuning and the model, then a
 * countdown coroutine generates the rings and switches playMode from idle to gameplay. In
 * gameplay, Update turns touch-pad and tilt input into yaw, pitch and roll, counts rings flown
 * through, and ends the session when the timer runs out or every ring is taken. EndGameplay runs
 * once per session and leads through a closing sound sequence to EndFlyGame, which destroys the
 * model and rings and restores the other managers. Start must run first because it builds the
 * transform chain, and it leaves the component disabled until a game starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BRAROZA;

public class FlyAirplane : MonoBehaviour
{
	/// <summary>
	/// Values held in playMode. Update branches on them: idle during the countdown, gameplay while
	/// input and the timer run, end after EndGameplay.
	/// </summary>
	private const int PlayMode_IDLE		= 0;
	private const int PlayMode_GAMEPLAY	= 1;
	private const int PlayMode_END		= 2;

	/// <summary>
	/// Static so other code can check whether the minigame is running. It is set true in
	/// StartFlightGame and false in EndFlyGame.
	/// </summary>
	public static bool minigameEnabled = false;

	/// <summary>
	/// Whole seconds allowed per session. GetAirplaneSpecs overwrites it from the speed-class
	/// table.
	/// </summary>
	private int challengeTime = 30;

	public float 			cameraDummyRotationX 			= 30f;
	/// <summary>
	/// Local offset of cameraDummy2 inside cameraDummy. With (0,0,-15) the camera target sits 15
	/// units behind the dummy, which itself is tilted by cameraDummyRotationX.
	/// </summary>
	public Vector3			cameraDistanceToAirplane		= new Vector3(0, 0, -15);

	/// <summary>
	/// A ring counts as passed only when it is closer than this. A passed ring must also be at
	/// least twice this distance behind before it is marked for deletion.
	/// </summary>
	public float 			collectRingMinDistance			= 10f;
	
	public String 			currentAirplaneKey				= string.Empty;
	/// <summary>
	/// Base speed. HandleFlight adds sin(pitch)/30 to it and clamps the result to 0.01..2 to get
	/// _airspeed.
	/// </summary>
	public float			airSpeed						= 0.05f;
	/// <summary>
	/// Local y of airplaneDummy above the pivot. Start and StartFlightGame reset it to the middle
	/// of the band: 120 + (160-120)/2 = 140.
	/// </summary>
	public float			altitude						= 130f;
	public float			maxAltitude						= 160f;
	public float			minAltitude						= 120f;
	/// <summary>
	/// Ring-path parameters below are overwritten by GetAirplaneSpecs. GenerateRings steps j from
	/// -spawnRingFrom to numIterations-1 and places a ring when j &gt;= 0 and j % multipleOf &lt;
	/// segmentLength. For example, multipleOf 6 and segmentLength 3 place rings at j = 0,1,2, skip
	/// 3..5, then place at 6,7,8.
	/// </summary>
	public int				numIterations					= 50;
	public int				spawnRingFrom					= 7;
	public float			yawFrequency					= 10f;
	public float			altitudeFrequency				= 10f;
	public float			yawAmplitude;
	public float			altitudeAmplitude;
	public float			generateRingAngleStep			= 100;
	public float			generateRingsAltitudeFactor		= 500;
	public int 				startYawFrom					= 3;
	public int 				startPitchFrom					= 6;
	public int 				segmentLength					= 2;
	public int 				multipleOf						= 4;
	/// <summary>
	/// Divisor that normalises the finger's distance from the pad centre. Start recomputes it as
	/// half the finger-area texture width times 1.05.
	/// </summary>
	public float			gamepadCircleBoundaries			= (250f);

	private float 			worldAirplaneScaleFactor 		= 0.03f;
	private List<FlyAirplaneRing> rings 							= new List<FlyAirplaneRing>();
	/// <summary>
	/// Added to yaw wherever yaw becomes the local y rotation of the airplane or camera dummies.
	/// </summary>
	private float 			cameraAngleOffset 				= -90f;
	/// <summary>
	/// Upper bound on frame time, so a 0.5 s hitch moves the plane only as far as 0.0555 s would.
	/// </summary>
	private float 			maxDeltaTime 					= 0.0555f;
	/// <summary>
	/// Scales how fast altitude changes with pitch in both HandleFlight and GenerateRings.
	/// </summary>
	private float 			altitudeSpeedFactor 			= 240f;
	public float 			maxYawForce 					= 0.4f;
	public float 			yawFeed 						= 1f;
	public float 			rollFactor 						= 0.5f;
	public float 			maxRoll 						= 60;
	public float 			maxPitchForce 					= 0.4f;
	public float 			pitchFeed 						= 1.5f;
	public float 			maxPitch 						= 20;
	public Vector3 			worldAirplaneLocalEuler 		= new Vector3(20f, 0f, 0f);
	/// <summary>
	/// Credits granted for each ring, added both to the inventory and to totalCreditsCollected.
	/// </summary>
	private int				pricePerRing					= (50);
	/// <summary>
	/// When false, the timer check in Update never ends gameplay.
	/// </summary>
	private bool			timeChallengeOn					= true;
	/// <summary>
	/// Originally indexed ring collected last. It starts at -1, so collecting ring 0 first
	/// continues a streak.
	/// </summary>
	private int 			oldRingIndex					= -1;
	/// <summary>
	/// How long a crowd clip is treated as still playing before another may start.
	/// </summary>
	private float			peopleReactionSoundIsPlayingInterval			= 1.1f;
	/// <summary>
	/// How long pitch must stay near its limit before a crowd reaction is attempted.
	/// </summary>
	private float			elapsedTimeOfMaxPitchInterval					= 0.2f;

	private	List<string> 	pilotFeedbackClipNames 			= new List<string>();

	/// <summary>
	/// Minimum time before the same crowd clip may play again.
	/// </summary>
	private float 			peopleSoundMinimalTimeInterval 	= (1.5f);
	private string 			lastPeopleSound					= string.Empty;

	/// <summary>
	/// Added to the base volume of most one-shot clips.
	/// </summary>
	private float			volumeOffset					= 0.5f;

	public float			engineSoundRollFactor			= 0.35f;
	/// <summary>
	/// Smoothed engine-sound pitch multiplier. It starts at 1, which is normal pitch.
	/// </summary>
	private float			easedEngineSoundRoll			= 1f;

	public float			engineSoundPanFactor			= 0.0075f;
	public float 			uvSpeedFactor					= 0.2f;

	/// <summary>
	/// Combo bonuses: [0] at a streak of 5, [1] at 10, [2] at 20, and [3] when the streak equals
	/// the total ring count.
	/// </summary>
	int[] 					comboRewards					= new int[] {250, 1000, 2000, 5000};

	/// <summary>
	/// Starts a crowd clip only while none is marked playing. A different clip than last time plays
	/// at once. Repeating the last clip also requires elapsedTimeSinceLastPeopleSound to reach
	/// peopleSoundMinimalTimeInterval. Both paths restart the playing timer and the since-last
	/// timer.
	/// </summary>
	private void PlayPeopleSound(string clipName){
		if (! peopleReactionSoundIsPlaying) {
			if (clipName == lastPeopleSound) {
				if (elapsedTimeSinceLastPeopleSound >= peopleSoundMinimalTimeInterval) {
					DalneRix.Instance.simpleAudioManager.Play(Layer.GAME, clipName, 0.5f + volumeOffset, false, 0f, 1f, false);
					peopleReactionSoundIsPlayingElapsedTime = 0f;
					peopleReactionSoundIsPlaying = true;

					elapsedTimeSinceLastPeopleSound = 0f;
					lastPeopleSound = clipName;
				}
			} else {
				DalneRix.Instance.simpleAudioManager.Play(Layer.GAME, clipName, 0.5f + volumeOffset, false, 0f, 1f, false);
				peopleReactionSoundIsPlayingElapsedTime = 0f;
				peopleReactionSoundIsPlaying = true;

				elapsedTimeSinceLastPeopleSound = 0f;
				lastPeopleSound = clipName;
			}
			
		}
	}
	
	private void HandlePeopleSound(float dt){
		// The pitch variable holds the tilt of the phone. It should be between -20 and 20.
		if (Mathf.Abs(pitch) >= maxPitch * 0.82f) { // 16.4 or above...
			// This only accumulates while pitch stays near the limit. Any dip below the threshold
			// resets it, so the 0.2 s wait starts over. It is not reset after a clip plays, so
			// attempts repeat every frame and PlayPeopleSound's guards do the throttling.
			elapsedTimeOfMaxPitch += dt;
			if (elapsedTimeOfMaxPitch >= elapsedTimeOfMaxPitchInterval) {
				if (playMode == FlyAirplane.PlayMode_GAMEPLAY ) {
					// A positive pitch lowers altitude in HandleFlight, hence the down reaction.
					if (pitch > 0){
						PlayPeopleSound("PeopleReaction_PlaneGoesDown");
					} else {
						PlayPeopleSound("PeopleReaction_PlaneGoesUp");
					}
				}
			}
		} else {
			elapsedTimeOfMaxPitch = 0f;
		}
	
		// The playing flag clears after peopleReactionSoundIsPlayingInterval. Only frames with no
		// clip playing add to the since-last time.
		if (peopleReactionSoundIsPlaying) {
			peopleReactionSoundIsPlayingElapsedTime += dt;
			if (peopleReactionSoundIsPlayingElapsedTime >= peopleReactionSoundIsPlayingInterval) {
				peopleReactionSoundIsPlaying = false;
				// Restarting here makes the repeat gap count from the end of the clip rather than
				// from its start.
				elapsedTimeSinceLastPeopleSound = 0f;
			}
		}else {
			elapsedTimeSinceLastPeopleSound += dt;
		}
	}

	/// <summary>
	/// Speed computed each frame by HandleFlight from airSpeed and the model's pitch.
	/// </summary>
	float 					_airspeed;
	/// <summary>
	/// Accelerometer axes after the orientation swap in HandleTiltControls. Both are rewritten on
	/// every tilt read.
	/// </summary>
	float 					ax			= -1;
	float 					ay 			= -1;
	/// <summary>
	/// Sign multiplier on the tilt pitch force. Nothing shown here changes it from 1.
	/// </summary>
	float 					verticalDirection = 1;
	/// <summary>
	/// Gains applied to the tilt forces before they are clamped.
	/// </summary>
	float 					ayFactor 	= 260;
	float 					azFactor 	= 260;
	float					accRollFactor = 100;
	/// <summary>
	/// Sideways tilt below this magnitude (Input.acceleration is measured in g) gives no yaw and
	/// lets yaw force and roll decay.
	/// </summary>
	float					accDeadZoneThresholdY 				= (0.12f);
	float 					accelerometerDeadZoneExponentY		= (0.9f);
	/// <summary>
	/// Exponent shaping the touch-pad response. A value of 1 gives a linear response.
	/// </summary>
	public float 			deadZoneExponent					= (1f);
	

	/* bouncing */
	public float 			bounceFactor						= (11f);
	/// <summary>
	/// Length of the bounce, during which touch and tilt steering are ignored.
	/// </summary>
	private float			timeIntervalAfterBounce				= (1f);
	private float 			bounceVerticalDir					= 1;
	
	
	
	/// <summary>
	/// True while a press that began inside the finger area is held. It suppresses tilt input.
	/// </summary>
	private bool 			FingerIsDown;

	/// <summary>
	/// True while a bounce is running after altitude left the min..max band.
	/// </summary>
	private bool 			reachedLimits = false;
	private float 			elapsedTimeSinceReachedLimits 		= 0;

	/// <summary>
	/// airplanePivot sits at the globe's position and is rotated to move the plane. airplaneDummy
	/// is its child at altitude. worldAirplaneDummy is the orientation target for the model
	/// worldAirplane. cameraDummy and cameraDummy2 form the camera target.
	/// </summary>
	Transform		airplanePivot;
	Transform		airplaneDummy;
	Transform		cameraDummy;
	Transform		cameraDummy2;
	Transform		worldAirplane;
	Transform		worldAirplaneDummy;
	GameObject		ringGOResource;
	Transform		atmospherePlane;
	Transform		atmospherePlaneDome;
	Transform		atmospherePlanePivot;

	/// <summary>
	/// Gameplay ends when numCollectedRings reaches totalRings.
	/// </summary>
	int 			numCollectedRings;
	int 			totalRings;
	
	int				playMode;
	/// <summary>
	/// Seconds spent in the current mode. It is reset to 0 when gameplay begins, so the countdown
	/// does not use up challengeTime.
	/// </summary>
	float 			elapsedModeTime;
	int 			lastElapsedTime;

	SpeedClassification		speedClassification;
	SharedInfoLibrary		sharedInfoLibrary;

	/// <summary>
	/// Angles in degrees. yaw accumulates without wrapping, pitch is clamped to ±maxPitch in
	/// HandleFlight, and roll is clamped to ±maxRoll by the input handlers.
	/// </summary>
	float 			yaw;
	float 			yawForce;
	float 			roll;
	float			pitch;
	float			pitchForce;

	/// <summary>
	/// Camera settings saved in StartFlightGame and restored in EnableOtherManagers.
	/// </summary>
	float			oldCamFov;
	float			oldCamFarClipping;

	int 			currentAirplaneIndex;

	/// <summary>
	/// Session sum of ring credits and combo bonuses.
	/// </summary>
	private int 	totalCreditsCollected;
	/// <summary>
	/// Length of the current run of consecutively indexed rings.
	/// </summary>
	private int 	inARowCount;
	/// <summary>
	/// Guards EndGameplay so the end sequence starts only once per session.
	/// </summary>
	bool 			sessionEnded;

	Camera cam;
	GameObject atmosphereGO;

	Texture2D 		FlyGameFingerArea;
	Rect 			FlyGameFingerAreaRectRight;
	/// <summary>
	/// The pad is drawn 35 px in from the right edge and 35 px up from the bottom edge.
	/// </summary>
	Vector2 		FlyGameFingerAreaPositionOffset = new Vector2(35f, -35f);

	bool 			peopleReactionSoundIsPlaying						= false;
	float 			peopleReactionSoundIsPlayingElapsedTime 			= 0;
	float 			elapsedTimeOfMaxPitch								= 0;
	float 			elapsedTimeSinceLastPeopleSound 					= 0;

	/// <summary>
	/// Set when the streak equals the ring count. It adds an extra cheer to the end sequence.
	/// </summary>
	bool 			allRingsCollected 									= false;
	
	
	/// <summary>
	/// Builds the persistent transform chain, loads the ring prefab and atmosphere, fills the
	/// praise clip list, then disables the component so Update and OnGUI stay idle until
	/// StartFlightGame.
	/// </summary>
	void Start(){
		
		pilotFeedbackClipNames.Add("VoiceOver_Awesome");
		pilotFeedbackClipNames.Add("VoiceOver_Fantastic");
		pilotFeedbackClipNames.Add("VoiceOver_GoodJob");
		pilotFeedbackClipNames.Add("VoiceOver_Great");
		pilotFeedbackClipNames.Add("VoiceOver_KeepGoing");
		pilotFeedbackClipNames.Add("VoiceOver_NiceFlying");
		pilotFeedbackClipNames.Add("VoiceOver_NicelyDone");
		pilotFeedbackClipNames.Add("VoiceOver_NiceManeouvre");
		pilotFeedbackClipNames.Add("VoiceOver_Perfect");
		pilotFeedbackClipNames.Add("VoiceOver_WellDone");

		altitude 						= minAltitude + (maxAltitude-minAltitude)/2f;

		ringGOResource 					= Resources.Load("Prefabs/misc/StuntRing")as GameObject;

		FlyGameFingerArea 				= AMCore.Instance.libraries.airportGUI.FlyGameFingerArea;
		// A 200 px wide texture gives 100 * 1.05 = 105.
		gamepadCircleBoundaries 		= (FlyGameFingerArea.width/2) * 1.05f;

		sharedInfoLibrary 				= AMCore.Instance.libraries.sharedInfo;
		// Only seeds currentAirplaneKey. StartFlightGame replaces the key with the chosen
		// airplane's.
		currentAirplaneIndex 			= 2;
		currentAirplaneKey 				= sharedInfoLibrary.AirplanesSharedInfo[currentAirplaneIndex].Key;

		cam 							= Camera.main;

		GameObject earthGo				= GameObject.Find("Globe");
		airplanePivot 					= new GameObject().transform;
		airplanePivot.name 				= "airplanePivot";
		// Centering the pivot on the globe makes altitude a distance from the globe's centre along
		// the pivot's up axis.
		airplanePivot.position 			= earthGo.transform.position;

		airplaneDummy 					= new GameObject().transform;
		airplaneDummy.name 				= "airplaneDummy";
		airplaneDummy.parent 			= airplanePivot.transform;
		airplaneDummy.localPosition 	= new Vector3(0, altitude, 0);

		worldAirplaneDummy 				= new GameObject().transform;
		worldAirplaneDummy.name 		= "worldAirplaneDummy";
		worldAirplaneDummy.parent 		= airplaneDummy.transform;
		worldAirplaneDummy.localPosition = Vector3.zero;

		cameraDummy 					= new GameObject().transform;
		cameraDummy.name 				= " cameraDummy";
		cameraDummy.parent 				= airplaneDummy.transform;
		cameraDummy.localPosition 		= Vector3.zero;

		cameraDummy2 					= new GameObject().transform;
		cameraDummy2.name 				= " cameraDummy2";
		cameraDummy2.parent 			= cameraDummy; 
		cameraDummy2.localPosition 		= cameraDistanceToAirplane;
		cameraDummy2.localRotation 		= Quaternion.identity;

		atmospherePlanePivot 			= new GameObject().transform;
		atmospherePlanePivot.name 		= " atmospherePlanePivot";
		atmospherePlanePivot.parent 	= airplanePivot.transform;
		atmospherePlanePivot.localPosition = new Vector3(0, altitude, 0);

		// Parented under its own pivot at the same altitude and hidden until a game starts.
		GameObject atmospherePlaneGo 	= Instantiate(Resources.Load("Prefabs/misc/MinigameAtmospherePlane"), Vector3.zero, Quaternion.identity ) as GameObject;
		if (atmospherePlaneGo != null) {
			atmospherePlane 			= atmospherePlaneGo.transform;
		} else {
			Log.DoError(DebugPriority.ERROR, "Could not instantiate atmosphere airplane from : Prefabs/misc/MinigameAtmospherePlane");
		}
		atmospherePlane.parent 			= atmospherePlanePivot;
		atmospherePlane.localPosition 	= Vector3.zero;
		atmospherePlane.localRotation 	= Quaternion.identity;
		atmospherePlane.gameObject.SetActive(false);

		// HandleAtmosphereDome scrolls the texture offsets of this child's materials 1 and 2.
		atmospherePlaneDome				= atmospherePlane.FindChild("minigame_sky");

		rings.Clear();

		enabled = false;
	}

	/// <summary>
	/// Order matters here. DisableOtherManagers re-centres the pivot, the dummies and flight state
	/// are reset, GetAirplaneSpecs loads tuning and InstantiateWorldAirplane loads the model by
	/// key, the camera snaps to its target, and the countdown starts. The initial heading is
	/// random.
	/// </summary>
	public void StartFlightGame(AirplaneSharedInfo airplaneSharedInfo) {
		DisableOtherManagers();

		altitude 						= minAltitude + (maxAltitude-minAltitude)/2f;
		airplaneDummy.localPosition 	= new Vector3(0, altitude, 0);
		cameraDummy.localPosition 		= Vector3.zero;
		cameraDummy2.localPosition 		= cameraDistanceToAirplane;
		cameraDummy2.localRotation 		= Quaternion.identity;
		reachedLimits = false;
		elapsedTimeSinceReachedLimits 	= 0;
		allRingsCollected 				= false;

		minigameEnabled 				= true;
		altitude 						= minAltitude + (maxAltitude-minAltitude)/2f;
		sessionEnded 					= false;
		
		yaw 							= UnityEngine.Random.Range(0.0f, 360);
		yawForce 						= 0;
		roll 							= 0;
		pitch 							= 0;
		pitchForce 						= 0;

		currentAirplaneKey 				= airplaneSharedInfo.Key;
		
		// Looping engine clip keyed by the airplane. HandleEngineSound changes its pitch and
		// EndFlyGame stops it.
		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, currentAirplaneKey, 0.2f, true, 0f, 1f, false);

		speedClassification 			= airplaneSharedInfo.SpeedClassification;
		// This must run before the countdown calls GenerateRings, since it sets the ring-path
		// parameters and challengeTime.
		GetAirplaneSpecs();
		InstantiateWorldAirplane();

		atmospherePlane.gameObject.SetActive(true);

		cameraDummy.localEulerAngles 	= new Vector3(cameraDummyRotationX, yaw + cameraAngleOffset, 0);
		cameraDummy2.localPosition 		= cameraDistanceToAirplane;
		// The camera snaps instead of lerping, so the first frames do not sweep in from the world
		// camera's position.
		cam.transform.position 			= cameraDummy2.position;
		cam.transform.rotation 			= cameraDummy2.rotation;
		oldCamFov 						= cam.fieldOfView;
		oldCamFarClipping 				= cam.farClipPlane;
		cam.farClipPlane 				= 1000f;

		enabled = true;

		oldRingIndex 					= -1;
		inARowCount 					= 0;
		playMode 						= PlayMode_IDLE;
		elapsedModeTime 				= 0;

		totalCreditsCollected 			= 0;
		numCollectedRings 				= 0;

		// Hides world airplanes during the minigame. EnableOtherManagers restores them through
		// UpdateVisibility.
		foreach (AirplaneWO airplane in AMCore.Instance.worldData.airplanes) {
			if (airplane.myComponent != null) {
				airplane.myComponent.Visualize = false;
			}
		}

		// Cancels any countdown, end sequence or delayed sound left from a previous session before
		// starting a new countdown.
		StopAllCoroutines();
		StartCoroutine(StartMiniGameCoroutine());
	}

	/// <summary>
	/// Pauses game time, disables world input and the world camera, and hides overlays. It
	/// re-centres the pivot on Globe when that object is found, and hides the Atmosphere object,
	/// remembering it so EndFlyGame can show it again.
	/// </summary>
	void DisableOtherManagers(){
		GameTime.Pause();
		AMCore.Instance.worldInputManager.DisableInput();
		AMCore.Instance.controllers.worldCamera.gameObject.SetActive(false);
		AMCore.Instance.visualizers.airportIconsView.Hide();
		AMCore.Instance.visualizers.passengerConnections.gameObject.SetActive(false);
		AMCore.Instance.visualizers.passengerBooster.gameObject.SetActive(false);
		
		GameObject earthGo				= GameObject.Find("Globe");
		if (AMCore.Instance.visualizers.worldActivityNotifier != null) {
			AMCore.Instance.visualizers.worldActivityNotifier.ClearAirportExclamations();
		}
		if (earthGo != null) {
			airplanePivot.position 		= earthGo.transform.position;
		}
		
		atmosphereGO					= GameObject.Find("Atmosphere");
		if (atmosphereGO != null) {
			atmosphereGO.SetActive(false);
		}
	}
	
	/// <summary>
	/// Reverses DisableOtherManagers and restores the saved camera values. The Atmosphere object is
	/// shown again by EndFlyGame instead.
	/// </summary>
	void EnableOtherManagers(){
		AMCore.Instance.worldInputManager.EnableInput();
		AMCore.Instance.controllers.worldCamera.gameObject.SetActive(true);
		AMCore.Instance.visualizers.airportIconsView.Show();
		AMCore.Instance.visualizers.passengerConnections.gameObject.SetActive(true);
		AMCore.Instance.visualizers.passengerBooster.gameObject.SetActive(true);
		cam.fieldOfView 				= oldCamFov;
		cam.farClipPlane 				= oldCamFarClipping;
		
		GameTime.Resume();

		foreach (AirplaneWO airplane in AMCore.Instance.worldData.airplanes) {
			if (airplane.myComponent != null) {
				airplane.myComponent.UpdateVisibility();
			}
		}
	}
	
	IEnumerator PlaySoundDelayed(string clipName, float delay = 0f, float volume = 1f){
		yield return new WaitForSeconds(delay);
		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, clipName, volume + volumeOffset, false, 0f, 1f, false);
	}
	
	/// <summary>
	/// A 2.5 s pause, then three, two, one and go one second apart, then 0.5 s: 6 s in total before
	/// the rings appear and gameplay begins.
	/// </summary>
	IEnumerator StartMiniGameCoroutine(){
		yield return new WaitForSeconds(2.5f);
		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "CountdownThree", 0.5f + volumeOffset, false, 0f, 1f, false);
		yield return new WaitForSeconds(1.0f);
		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "CountdownTwo", 0.5f + volumeOffset, false, 0f, 1f, false);
		yield return new WaitForSeconds(1.0f);
		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "CountdownOne", 0.5f + volumeOffset, false, 0f, 1f, false);
		yield return new WaitForSeconds(1.0f);
		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "CountdownGo", 0.5f + volumeOffset, false, 0f, 1f, false);
		yield return new WaitForSeconds(0.5f);
		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "MiniGameMusic", 0.2f, true, 0f, 1f, false);
		// GenerateRings flies the dummies ahead from their current pose and then restores them, so
		// the rings start from wherever the plane is at this moment.
		GenerateRings();
		elapsedModeTime 				= 0;
		playMode 						= FlyAirplane.PlayMode_GAMEPLAY;
	}
	
	/// <summary>
	/// Clears pitch and the forces, then plays the closing clips. With delay 1 it waits 1 + 0.75 +
	/// 2 + 0.75 + 2 = 6.5 s before EndFlyGame.
	/// </summary>
	IEnumerator EndGameplayCoroutine(float delay = 1f){
		pitch 							= 0;
		pitchForce 						= 0;
		yawForce 						= 0;

		yield return new WaitForSeconds(delay);

		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "FlyingThroughCircle", 0.5f + volumeOffset, false, 0f, 1f, false);
		yield return new WaitForSeconds(0.75f);
		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "FlyingThroughCircle", 0.5f + volumeOffset, false, 0f, 1f, false);

		if(allRingsCollected){
			DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "PeopleReaction_PlaneGoesUp", 0.5f + volumeOffset, false, 0f, 1f, false);
		}

		yield return new WaitForSeconds(2.0f);

		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "FlyingThroughCircle", 0.5f + volumeOffset, false, 0f, 1f, false);
		yield return new WaitForSeconds(0.75f);
		DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "FlyingThroughCircle", 0.5f + volumeOffset, false, 0f, 1f, false);
		yield return new WaitForSeconds(2.0f);
		EndFlyGame();
	}

	void Update(){
		// Every handler below receives this clamped step instead of the raw frame time.
		var dt = Mathf.Clamp(Time.deltaTime, 0f, maxDeltaTime);

		if(playMode == PlayMode_GAMEPLAY){
			// Integer truncation drives the timer. With challengeTime 40 and 39.7 s elapsed, 40 -
			// 39 = 1 remains; once elapsed reaches 40.0 the result is 0 and gameplay ends on the
			// next check.
			var remainingTime = challengeTime - (int)elapsedModeTime;

			if(remainingTime == 0 && timeChallengeOn){
				EndGameplay(1f);
				return;
			}
			
			elapsedModeTime += dt;
			lastElapsedTime = remainingTime;

			// The touch pad runs before tilt, so FingerIsDown is current when HandleTiltControls
			// tests it.
			HandleGamepad(dt);
			HandleTiltControls(dt);
	
			HandleRingsCollection(dt);
		} else if(playMode == PlayMode_IDLE){
			HandleRingsCollection(dt);
		} else if(playMode == PlayMode_END){
			// In end mode the touch pad is still read but tilt is not.
			HandleGamepad(dt);
		}
		
		// Flight, crowd sounds, dome scrolling and engine pitch run in every mode, so the plane
		// keeps flying during the countdown and the ending.
		HandleFlight(dt);
		HandlePeopleSound(dt);
		HandleAtmosphereDome(dt);
		HandleEngineSound(dt);
	}
	
	private void HandleEngineSound(float dt){
		// localEulerAngles.x comes back as 0..360, but the sine still gives the signed value: 340
		// degrees yields sin(-20°).
		float sinPitch = Mathf.Sin(worldAirplaneDummy.localEulerAngles.x * Mathf.Deg2Rad);
		float roll = Mathf.Clamp(sinPitch * engineSoundRollFactor, -1f, 1f) ;
		// The target is 1 + clamp(sin(pitch) * 0.35), which lies in 0.65..1.35. At 20 degrees, sin
		// = 0.342 and the target is about 1.12, approached at a rate of dt * 10 per frame.
		easedEngineSoundRoll += ( (1f + roll) - easedEngineSoundRoll ) * dt * 10;

		DalneRix.Instance.simpleAudioManager.SetPitch(currentAirplaneKey, easedEngineSoundRoll);
	}
	
	float uvX;
	float uvY;
	private void HandleAtmosphereDome(float dt){

		// The scroll direction follows yawForce taken as degrees. With yawForce 0 only uvY grows,
		// by dt * uvSpeedFactor each frame.
		uvX -= Mathf.Sin(yawForce * Mathf.Deg2Rad) * dt * uvSpeedFactor ;
		uvY += Mathf.Cos(yawForce * Mathf.Deg2Rad) * dt * uvSpeedFactor ;

		atmospherePlaneDome.GetComponent<Renderer>().materials[1].SetTextureOffset("_MainTex", new Vector2(uvX, uvY) );
		atmospherePlaneDome.GetComponent<Renderer>().materials[2].SetTextureOffset("_MainTex", new Vector2(uvX, uvY) );
	}
	
	/// <summary>
	/// Runs once per session. It removes the rings at once, stops the music, cancels every
	/// coroutine including pending praise and money sounds, and starts the end sequence.
	/// </summary>
	void EndGameplay(float delay){
		if(!sessionEnded)
		{
			sessionEnded = true;
			RemoveAllRings();
			playMode = PlayMode_END;
			DalneRix.Instance.simpleAudioManager.Stop("MiniGameMusic", 0.25f);
			StopAllCoroutines();
			StartCoroutine(EndGameplayCoroutine(delay));
		}
	}
	
	void handleInARowPoints(int index){
		// The streak continues only when this ring's index is exactly one past the previous one.
		// Any skipped ring restarts the count at 1.
		if(index == (oldRingIndex + 1))
			inARowCount++;
		else
			inARowCount = 1;
		
		// Thresholds 5, 10 and 20 are mutually exclusive. The all-rings check below is separate,
		// so its bonus can stack with one of them when the counts coincide.
		if (inARowCount == 5){
			totalCreditsCollected += comboRewards[0];			
			AMCore.Instance.inventoryData.ChangeSoftCurrency(comboRewards[0], false, ChangeSoftCurrencyType.reward);
			DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "ComboPoint", 0.5f + volumeOffset, false, 0f, 1, false);
			// The integer overload of Random.Range excludes its upper bound, so any of the ten
			// clip names can be picked.
			StartCoroutine(PlaySoundDelayed(pilotFeedbackClipNames[UnityEngine.Random.Range(0, pilotFeedbackClipNames.Count)], 0.5f, 1f));
		}
		else if (inARowCount == 10){
			AMCore.Instance.inventoryData.ChangeSoftCurrency(comboRewards[1], false, ChangeSoftCurrencyType.reward);			
			totalCreditsCollected += comboRewards[1];
			DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "ComboPoint", 0.5f + volumeOffset, false, 0f, 1.1f, false);
			StartCoroutine(PlaySoundDelayed(pilotFeedbackClipNames[UnityEngine.Random.Range(0, pilotFeedbackClipNames.Count)], 0.5f, 1f));
		}
		else if (inARowCount == 20){
			totalCreditsCollected += comboRewards[2];
			AMCore.Instance.inventoryData.ChangeSoftCurrency(comboRewards[2], false, ChangeSoftCurrencyType.reward);
			DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "ComboPoint", 0.5f + volumeOffset, false, 0f, 1.2f, false);
			StartCoroutine(PlaySoundDelayed(pilotFeedbackClipNames[UnityEngine.Random.Range(0, pilotFeedbackClipNames.Count)], 0.5f, 1f));
		}
		
		// After any skip the streak restarts at 1, so the count cannot reach totalRings. This
		// bonus is therefore paid only when every ring is taken in order.
		if(inARowCount == totalRings){
			totalCreditsCollected += comboRewards[3];
			AMCore.Instance.inventoryData.ChangeSoftCurrency(comboRewards[3], false, ChangeSoftCurrencyType.reward);
			DalneRix.Instance.simpleAudioManager.Play(Layer.MINIGAME, "ComboPoint", 0.5f + volumeOffset, false, 0f, 1.4f, false);
			StartCoroutine(PlaySoundDelayed(pilotFeedbackClipNames[UnityEngine.Random.Range(0, pilotFeedbackClipNames.Count)], 0.5f, 1f));

			allRingsCollected = true;
		}
		
		oldRingIndex = index;
	}
	
	/// <summary>
	/// Each frame this finds the nearest uncollected ring ahead of the plane so it can be
	/// highlighted. Only the first three list entries can activate and be collected. A passed ring
	/// is removed from the front of the list, which brings the next rings into those three slots.
	/// </summary>
	void HandleRingsCollection(float dt){
		const int RINGS_AHEAD_TO_ACTIVATE = 3;
		const float RING_ACTIVATION_MAX_DIST = 210;
		FlyAirplaneRing nextRingTemp = null;
		float smallestDistance = float.MaxValue;

		for (int i = 0; i < rings.Count; i++) {
			FlyAirplaneRing ring = rings[i];
			var distance = Vector3.Distance(worldAirplaneDummy.position, ring.transform.position);
			Vector3 dir = ring.transform.position - worldAirplaneDummy.position;
			dir.Normalize();

			if(!ring.collected) {
				// A positive dot product means the ring lies in front of the model dummy's forward
				// direction.
				float dot = Vector3.Dot(dir, worldAirplaneDummy.forward);

				if(dot > 0 && distance < smallestDistance) {
					smallestDistance = distance;
					nextRingTemp = ring;
				}

				if(i < RINGS_AHEAD_TO_ACTIVATE && dot > 0) {
					if(!ring.isActive && !ring.markedForDeletion) {
						ring.Activate();
					}

					// The formula is (210 - d) / 420 clamped to 0..1. A distance of 210 or more
					// gives 0, 105 gives 0.25 and 0 gives 0.5, so this value never exceeds 0.5.
					var animPerc = Mathf.Clamp01( (RING_ACTIVATION_MAX_DIST - distance) / (RING_ACTIVATION_MAX_DIST * 2));
					ring.SetAnimationPercentage(animPerc);
					
					if(distance < collectRingMinDistance) {
						AMCore.Instance.inventoryData.ChangeSoftCurrency(pricePerRing, false, ChangeSoftCurrencyType.generic);
						ring.collected = true;
						
						numCollectedRings++;
						totalCreditsCollected += pricePerRing;
						
						// An exception from the score manager is logged, so this ring's collection
						// still completes.
						try {
							ScoreManager.Instance.clearedHoops();	
						} catch(Exception ex) {
							BRAROZA.Log.DoError(BRAROZA.DebugPriority.ERROR, ex.Message + ex.StackTrace);
						}


						handleInARowPoints(ring.originalIndexNumber);
						
						ring.PlayAnimation("end");
						
						DalneRix.Instance.simpleAudioManager.Play(Layer.GAME, "FlyingThroughCircle", 0.5f + volumeOffset, false, 0f, 1f, false);

						// Waits 0.5 + volumeOffset seconds (1 s by default) and plays at 0.25 +
						// volumeOffset volume.
						StartCoroutine(PlaySoundDelayed("GainMoneySound", 0.5f + volumeOffset, 0.25f));
						
						// EndGameplay has already cleared the list, so the loop must stop here.
						if(numCollectedRings >= totalRings)
						{
							EndGameplay(1f);
							break;
						}
					}
				}
				// Marking needs more than three rings left, so the last three are never marked
				// here. A marked ring must be active, behind the plane and at least 20 units away
				// with the defaults.
				if(rings.Count > RINGS_AHEAD_TO_ACTIVATE && ring.isActive && dot < 0 && distance >= collectRingMinDistance * 2) {
					ring.markedForDeletion = true;
				}
			}
			
			// At most one ring is removed per frame. Breaking right after RemoveAt keeps the
			// shifted indices from skipping a ring.
			if(ring.markedForDeletion) {
				ring.Dispose();
				Destroy(rings[i].gameObject);
				rings.RemoveAt(i);
				break;
			}
		}
		
		for (int i = 0; i < rings.Count; i++) {
			FlyAirplaneRing ring = rings[i];
			if(ring == nextRingTemp) {
				ring.SetColor(Color.white);
			}else {
				// Rings other than the nearest one ahead are drawn at 25% alpha.
				ring.SetColor(new Color(1, 1, 1, 0.25f));
			}
		}
	}
	
	/// <summary>
	/// The bounce check runs first because it can clamp altitude and override pitch. Speed and
	/// altitude change then come from the model dummy's pitch as set on the previous frame. The
	/// pivot turns about an axis in its local xz plane chosen by yaw, which carries the plane over
	/// the globe.
	/// </summary>
	void HandleFlight(float dt){
		handleAirplaneBounce(dt);
		
		pitch 							= Mathf.Clamp(pitch, -maxPitch, maxPitch);
		var sinpitch 					= Mathf.Sin(worldAirplaneDummy.localEulerAngles.x * Mathf.Deg2Rad);

		// With airSpeed 0.2185 at 20 degrees pitch, 0.2185 + 0.342/30 is about 0.23.
		_airspeed 						= Mathf.Clamp(airSpeed + (sinpitch / 30f), 0.01f, 2);
		
		// Positive pitch lowers altitude. The change per frame is sin(pitch) * dt * speed * 240.
		altitude 						-= sinpitch * dt * _airspeed * altitudeSpeedFactor;
		// The angle is in degrees: 0.23 * (1/60) * 70 is about 0.27 degrees per frame.
		airplanePivot.Rotate(new Vector3(Mathf.Sin(yaw*Mathf.Deg2Rad), 0, Mathf.Cos(yaw*Mathf.Deg2Rad)), _airspeed * dt * 70f);
		airplaneDummy.localPosition 		= new Vector3(0, altitude, 0);
		worldAirplaneDummy.localEulerAngles = new Vector3(pitch, yaw + cameraAngleOffset, roll);
		
		cameraDummy.localEulerAngles 		= new Vector3(cameraDummyRotationX, yaw + cameraAngleOffset, 0);
		cameraDummy2.localPosition 			= new Vector3(cameraDistanceToAirplane.x, cameraDistanceToAirplane.y, cameraDistanceToAirplane.z);
		
		// At dt 1/60 the camera covers about 13% of the remaining gap in position and about 8% in
		// rotation each frame.
		cam.transform.position 				= Vector3.Lerp(cam.transform.position, cameraDummy2.position, dt * 8);
		cam.transform.rotation 				= Quaternion.Slerp(cam.transform.rotation, cameraDummy2.rotation, dt * 5);

		atmospherePlane.localPosition 		= new Vector3(0, 50, 0);
		// The atmosphere plane stays 50 units above its pivot and turns to match the camera.
		atmospherePlane.rotation 			= cam.transform.rotation;

		worldAirplane.position 				= Vector3.Lerp(worldAirplane.position, worldAirplaneDummy.position, (dt * 13) );
		// The rotation blend uses a fixed factor of 0.33 per frame, not one scaled by dt.
		worldAirplane.rotation 				= Quaternion.Slerp(worldAirplane.rotation, worldAirplaneDummy.rotation, 0.33f);
	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, but the list is emptied at once.
	/// </summary>
	void RemoveAllRings(){
		for (int i = 0; i < rings.Count; i++) {
			Destroy(rings[i].gameObject);
			rings[i] = null;
		}
		rings.Clear();
	}
	
	/// <summary>
	/// Saves the flight pose, then simulates steps with a fixed dt of 0.016 using the same dummies,
	/// dropping rings at the model dummy's position on selected steps, and finally restores the
	/// pose. The rings therefore trace the path the scripted yaw and pitch would fly from the
	/// current heading.
	/// </summary>
	void GenerateRings(){
		RemoveAllRings();

		var apRotation 					= airplanePivot.rotation;
		Vector3 wDummyLocalEuler 			= worldAirplaneDummy.localEulerAngles;
		Vector3 cDummyMalEuler 				= cameraDummy.localEulerAngles;
		var aYaw 						= yaw;
		var aPitch 						= pitch;
		var aAltitude 					= altitude;
		var dt 							= 0.016f;
		altitude 						= minAltitude + (maxAltitude-minAltitude)/2f;
		pitch 							= 0;

		GameObject gameObjRing 			= null;
		FlyAirplaneRing ringCom 		= null;

		var index 						= 0;

		// Starting at -spawnRingFrom (3 after GetAirplaneSpecs) advances the path three steps
		// before the first ring can be placed at j = 0.
		for (int j = -spawnRingFrom; j < numIterations; j++) {
			// Yaw drifts by a cumulative sine. Pitch is overwritten, not accumulated, with a
			// cosine of the step.
			if(j > startYawFrom)
				yaw 		+= Mathf.Sin(j / yawFrequency) * yawAmplitude;
			if(j > startPitchFrom)
				pitch 		= Mathf.Cos(j / altitudeFrequency) * altitudeAmplitude;
			// This reads the angle set on the previous step, so pitch from step j takes effect at
			// step j+1.
			var sinPitch 	= Mathf.Sin(worldAirplaneDummy.localEulerAngles.x * Mathf.Deg2Rad);
			// The 0.02 floor applies whenever sin(pitch) < 0.6, including negative pitch. With
			// amplitude 13, sin(13°)/30 is about 0.0075, so stepSpeed is 0.02 and each step turns
			// 0.02 * generateRingAngleStep, which is 18 degrees for 900.
			var stepSpeed 	= Mathf.Clamp(sinPitch / 30f, 0.02f, 2);

			// With stepSpeed 0.02 the change is sin(pitch) * 0.016 * 0.02 * 240 * 500, or
			// sin(pitch) * 38.4. At 13 degrees that is about 8.6 units per step.
			altitude 		-= sinPitch * dt * stepSpeed * altitudeSpeedFactor * generateRingsAltitudeFactor;
			// With defaults this keeps ring altitudes between 132 and 144, inside the 120..160
			// bounce band.
			altitude 		= Mathf.Clamp(altitude, minAltitude * 1.1f, maxAltitude * 0.9f);
			airplanePivot.Rotate(new Vector3(Mathf.Sin(yaw*Mathf.Deg2Rad), 0, Mathf.Cos(yaw*Mathf.Deg2Rad)), stepSpeed * generateRingAngleStep);
			airplaneDummy.localPosition 		= new Vector3(0, altitude, 0);
			worldAirplaneDummy.localEulerAngles = new Vector3(pitch, yaw + cameraAngleOffset, roll);
			cameraDummy.localEulerAngles 		= new Vector3(cameraDummyRotationX, yaw + cameraAngleOffset, 0);
			
			if(j % multipleOf < segmentLength && j >= 0) {
				gameObjRing 				= Instantiate(ringGOResource, worldAirplaneDummy.position, cameraDummy.rotation ) as GameObject;
				if(gameObjRing != null) {
					// Undoes the camera dummy's downward tilt so the ring faces along the path's
					// heading.
					gameObjRing.transform.Rotate(new Vector3(-cameraDummyRotationX, 0, 0), Space.Self);
					ringCom 				= gameObjRing.transform.GetComponent<FlyAirplaneRing>();
					// Indices count placed rings only, so skipped steps leave no gaps.
					// handleInARowPoints relies on this.
					ringCom.originalIndexNumber = index;
					rings.Add(ringCom);
					index++;
				} else {
					Log.DoError(DebugPriority.ERROR, "Could not load stuntRing from " + ringGOResource);
				}
			}
		}
		// For example, with numIterations 19, multipleOf 6 and segmentLength 3, steps
		// 0,1,2,6,7,8,12,13,14,18 place 10 rings.
		totalRings 							= rings.Count;

		altitude 							= aAltitude;
		yaw 								= aYaw;
		pitch 								= aPitch;
		airplanePivot.rotation 				= apRotation;
		airplaneDummy.localPosition 		= new Vector3(0, altitude, 0);
		worldAirplaneDummy.localEulerAngles = wDummyLocalEuler;
		cameraDummy.localEulerAngles 		= cDummyMalEuler;
	}
	
	void OnGUI() {
		// The finger-area rect is only recomputed when this debug flag is on.
		if (! DalneRix.Instance.debugMaster.ShowOnGUI) { return; }

		// GUI rects are measured from the top-left, which is why HandleGamepad flips the mouse y
		// before hit-testing against this rect.
		FlyGameFingerAreaRectRight = new Rect(
			-FlyGameFingerAreaPositionOffset.x + Screen.width - FlyGameFingerArea.width, 
			FlyGameFingerAreaPositionOffset.y + Screen.height - FlyGameFingerArea.height, 
			FlyGameFingerArea.width, 
			FlyGameFingerArea.height
		);
		
		GUI.DrawTexture(FlyGameFingerAreaRectRight, AMCore.Instance.libraries.airportGUI.FlyGameFingerArea);
	}
	
	/// <summary>
	/// Tears the session down: finds the model by its object name and destroys it, removes the
	/// rings, disables the component, hides the minigame atmosphere, restores the world view and
	/// stops the engine and music loops.
	/// </summary>
	void EndFlyGame() {
		StopAllCoroutines();
		GameObject worldAirplaneGo 					= GameObject.Find("worldAirplane");
		if (worldAirplaneGo != null) {
			if (worldAirplaneGo.transform.FindChild( "shadowPlane" ) != null) {
				worldAirplaneGo.transform.FindChild( "shadowPlane" ).GetComponent<Renderer>().enabled = false;
			}
			Destroy(worldAirplaneGo);
			worldAirplaneGo 					= null;
		}

		RemoveAllRings();
		enabled = false;
		atmospherePlane.gameObject.SetActive(false);
		EnableOtherManagers();
		if (atmosphereGO != null) { atmosphereGO.SetActive(true); }
		DalneRix.Instance.simpleAudioManager.Stop(currentAirplaneKey, 0.25f);
		DalneRix.Instance.simpleAudioManager.Stop("MiniGameMusic", 0.25f);
		minigameEnabled = false;
	}

	/// <summary>
	/// Destroys any previous model found by name, loads the prefab named by currentAirplaneKey,
	/// scales it and sets the body's local tilt. The model is named worldAirplane so EndFlyGame can
	/// find it. If loading fails, worldAirplane keeps its previous reference.
	/// </summary>
	void InstantiateWorldAirplane() {
		GameObject worldAirplaneGo 						= GameObject.Find("worldAirplane");
		if (worldAirplaneGo != null) {
			Destroy(worldAirplaneGo);
			worldAirplaneGo 							= null;
		}
		
		string path 									= "Prefabs/Airplanes/MinigameAirplanes/" + currentAirplaneKey;
		UnityEngine.Object go 							= Resources.Load(path);
		
		if (go != null) {
			worldAirplaneGo 							= Instantiate(go) as GameObject;
			
			if (worldAirplaneGo == null) {
				Log.DoError(DebugPriority.ERROR, "Could not instantiate WorldAirplaneGo from " + path);
				return;
			}
			
		    worldAirplaneGo.name 						= "worldAirplane";
		    worldAirplane 								= worldAirplaneGo.transform;

			worldAirplane.localScale 					= new Vector3(worldAirplaneScaleFactor, worldAirplaneScaleFactor, worldAirplaneScaleFactor);
			
			if (worldAirplane.FindChild( "shadowPlane" ) != null) {
				worldAirplane.FindChild( "shadowPlane" ).GetComponent<Renderer>().enabled = false;
			}
			
			Transform airplaneBodyTransform 			= worldAirplane.FindChild("body");
			if (airplaneBodyTransform != null) {
				airplaneBodyTransform.localEulerAngles 	= worldAirplaneLocalEuler;
			}

			
			// The dummies are oriented first so the model can be placed exactly on them without
			// easing.
			worldAirplaneDummy.localEulerAngles 		= new Vector3(pitch, yaw + cameraAngleOffset, roll);
			cameraDummy.localEulerAngles 				= new Vector3(cameraDummyRotationX, yaw + cameraAngleOffset, 0);
			cameraDummy2.localPosition 					= cameraDistanceToAirplane;
			
			worldAirplane.position 						= worldAirplaneDummy.position;
			worldAirplane.rotation 						= worldAirplaneDummy.rotation;
		}
	}
	
	/// <summary>
	/// Looks up the airplane's shared info and copies one row of tuning, chosen by speed class,
	/// into the fields below by column position. The yaw and pitch amplitudes get random signs so
	/// the ring path can curve either way. If no info matches the key, the previous values stay.
	/// </summary>
	void GetAirplaneSpecs(){
		float 					adjust;
		var sharedInfo 				= sharedInfoLibrary.AirplanesSharedInfo.Find(item => item.Key == currentAirplaneKey);
		
		if (sharedInfo != null) {
			float randYaw, randPitch;
			randYaw 				= (UnityEngine.Random.Range(0f, 1f) < 0.5f) ? 1 : -1;
			randPitch 				= (UnityEngine.Random.Range(0f, 1f) < 0.5f) ? 1 : -1;
		    
			var team = new Dictionary<SpeedClassification, float[]> () {
				{ SpeedClassification.snail, new float[] 	{ 0.17f, 0.42f, 0.25f, 3, 3, 3, 6, 0.7f, 22, 1.6f, 13, 900, 19, 40 } },
				{ SpeedClassification.turtle, new float[] 	{ 0.20f, 0.42f, 0.25f, 2, 2, 4, 6, 1.3f, 20, 1.9f, 13, 900, 14, 40 } },
				{ SpeedClassification.rabbit, new float[] 	{ 0.23f, 0.42f, 0.24f, 1, 1, 4, 6, 1.8f, 18, 2.4f, 13, 1000, 21, 60 } },
				{ SpeedClassification.ram, new float[] 		{ 0.26f, 0.41f, 0.23f, 1, 0, 5, 6, 2.0f, 13, 2.0f, 12, 1100, 24, 60 } },
				{ SpeedClassification.cheetah, new float[] 	{ 0.30f, 0.40f, 0.22f, 2, 2, 4, 6, 1.9f, 13, 1.5f, 13, 1200, 37, 60 } }
			};

			speedClassification 	= sharedInfo.SpeedClassification;
			adjust 					= 0.95f;
			// For a row whose first value is 0.23, this gives 0.23 * 0.95 = 0.2185.
			airSpeed 				= team[speedClassification][0] * adjust;
			yawFeed 				= team[speedClassification][1];
			pitchFeed 				= team[speedClassification][2];
			startPitchFrom 			= (int)team[speedClassification][3];
			startYawFrom 			= (int)team[speedClassification][4];
			segmentLength 			= (int)team[speedClassification][5];
			multipleOf			 	= (int)team[speedClassification][6];
			yawFrequency 			= team[speedClassification][7];
			yawAmplitude 			= team[speedClassification][8] * randYaw;
			altitudeFrequency 		= team[speedClassification][9];
			altitudeAmplitude 		= team[speedClassification][10] * randPitch;
			generateRingAngleStep 	= team[speedClassification][11];
			numIterations 			= (int)team[speedClassification][12];
			challengeTime 			= (int)team[speedClassification][13];
			spawnRingFrom 			= 3;
		}
	}

	void HandleTiltControls(float dt){
		int orientationSign;
		
		// The orientation sign flips only on iPhone in LandscapeRight.
		if (Application.platform == RuntimePlatform.IPhonePlayer ) {
			if (Screen.orientation == ScreenOrientation.LandscapeRight) {
				orientationSign 	= -1;
			} else {
				orientationSign 	= 1;
			}
		} else {
			orientationSign 		= 1;
		}

		// Tilt is ignored while the touch pad is held or a bounce is running. Accelerometer x
		// drives yaw and roll, and y drives pitch.
		if (! FingerIsDown && ! reachedLimits) {
			// The per-frame decay is 0.01^dt, so one second of frames always multiplies by 0.01
			// whatever the frame rate. At dt 1/60 the factor is about 0.926.
			float accelerometerDeadZoneExponent = Mathf.Pow(0.01f, dt);
			ay 							= -Input.acceleration.x;
			ax 							= Input.acceleration.y;

			if (Application.platform == RuntimePlatform.IPhonePlayer) {
				if (Screen.orientation == ScreenOrientation.LandscapeRight) {
					ay = -ay;
					ax = -ax;
				}
			}

			var _ay						= Mathf.Abs(ay);
			var _ax						= Mathf.Abs(ax);
			if (_ay > accDeadZoneThresholdY) {
				// Even at the 0.12 threshold, 0.12^0.9 ≈ 0.148, times 0.42 * 260, is about 16, so
				// past the dead zone yaw force always clamps to ±maxYawForce. Roll targets fl *
				// 100, about 54 for a tilt of 0.5.
				var fl					= orientationSign * Mathf.Pow(_ay, accelerometerDeadZoneExponentY) * ( (ay > 0) ? 1 : -1 );
				yawForce 				= yawFeed * fl * ayFactor;
				yawForce 				= Mathf.Clamp(yawForce, -maxYawForce, maxYawForce);
				yaw 					+= -yawForce * dt;

				var f 					= fl * accRollFactor;
				roll 					+= (f - roll) * dt * 6;
				roll 					= Mathf.Clamp(roll, -maxRoll, maxRoll);
			} else {
				yawForce 				*= accelerometerDeadZoneExponent;
				roll 					*= accelerometerDeadZoneExponent;
			}

			// Pitch force depends on how far |ax| is from 0.7, not on the sign of ax. With
			// pitchFeed 0.25 and azFactor 260, a gap of 0.01 already gives 0.65, so the force is
			// clamped to ±maxPitchForce almost everywhere.
			var accelerometerOvertflow 	= _ax - 0.7f;
			if(accelerometerOvertflow > 0) {
				ax 						*= 1.5f;
			}
			
			pitchForce					= pitchFeed * accelerometerOvertflow * -verticalDirection * azFactor;
			pitchForce 					= Mathf.Clamp(pitchForce, -maxPitchForce, maxPitchForce);
			pitch 						+= (pitchForce - pitch) * dt * 6;
		}
	}
	
	/// <summary>
	/// A press starting inside the pad area begins steering. While it is held and no bounce is
	/// running, forces follow the finger's offset from the pad centre. Any frame without the button
	/// down clears FingerIsDown.
	/// </summary>
	void HandleGamepad(float dt) {
		if (Input.GetMouseButtonDown (0)) {
			Vector2 fingerPos		= Input.mousePosition;
			fingerPos.y 			= Screen.height - fingerPos.y;
			FingerIsDown 			= FlyGameFingerAreaRectRight.Contains(fingerPos);
		} else if (Input.GetMouseButton (0) && FingerIsDown) {
			if (! reachedLimits) {
				// Positive xDif means the finger is left of the pad centre.
				float xDif 					= FlyGameFingerAreaRectRight.x + FlyGameFingerAreaRectRight.width/2f - Input.mousePosition.x;
				float yDif 					= FlyGameFingerAreaRectRight.y + FlyGameFingerAreaRectRight.height/2f - (Screen.height - Input.mousePosition.y);

				// With exponent 1, force grows with offset times normalised offset. For xDif 50,
				// radius 105 and yawFeed 0.42: 50 * 0.42 * 0.476 ≈ 10, which clamps to 0.4.
				var t0						= Mathf.Abs(xDif) / gamepadCircleBoundaries;
				var horFinal 				= Mathf.Pow(t0, deadZoneExponent);
				var t1 						= Mathf.Abs(yDif) / gamepadCircleBoundaries;
				var verFinal 				= Mathf.Pow(t1, deadZoneExponent);

				yawForce 					= xDif * yawFeed * horFinal;
				yawForce 					= Mathf.Clamp(yawForce, -maxYawForce, maxYawForce);
				yaw 						+= -yawForce * dt;
				
				pitchForce 					= yDif * pitchFeed * verFinal;
				pitchForce 					= Mathf.Clamp(pitchForce, -maxPitchForce, maxPitchForce);
				pitch 						+= (pitchForce - pitch) * dt * 6;
				
				// With the same 50 px offset the roll target is 50 * 0.476 * 0.5 ≈ 11.9 degrees.
				var f 						= xDif * horFinal * rollFactor;
				roll 						+= (f - roll) * dt * 6;
				roll 						= Mathf.Clamp(roll, -maxRoll, maxRoll);
			}
		} else {
				FingerIsDown 					= false;
		}
	}
	
	/// <summary>
	/// Leaving the band clamps altitude and starts a bounce lasting just over
	/// timeIntervalAfterBounce. Below the minimum the direction is -1, giving negative pitch, which
	/// raises altitude. Above the maximum it is +1, which makes the plane descend. While bouncing,
	/// yaw force is zeroed and reachedLimits blocks steering.
	/// </summary>
	void handleAirplaneBounce(float dt){
		if (reachedLimits) {
			pitchForce 					= Mathf.Clamp(bounceVerticalDir * bounceFactor, -maxPitchForce, maxPitchForce);
			pitch 						+= (pitchForce - pitch) * dt * 6;
			roll 						= (-roll) * dt * 6;
			yawForce 					= 0;
			yaw 						+= -yawForce * dt;
			
			elapsedTimeSinceReachedLimits += dt;
			
			if (elapsedTimeSinceReachedLimits > timeIntervalAfterBounce) {
				elapsedTimeSinceReachedLimits = 0;
				reachedLimits = false;
			}
		} else if (altitude < minAltitude) {
			reachedLimits = true;
			bounceVerticalDir = -1;
			altitude = minAltitude;
		} else if (altitude > maxAltitude) {
			reachedLimits = true;
			bounceVerticalDir = 1;
			altitude = maxAltitude;
		}
	}
}
