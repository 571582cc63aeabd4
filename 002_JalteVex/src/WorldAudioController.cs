/*
 * Drives world-view sound. Four looping ambience tracks start silent on the world channel, and
 * every few frames their target volumes are set from camera zoom and how much of the view covers
 * land; the audio manager then fades toward those targets. Selecting an airplane starts a looping
 * clip named by its key, whose volume drops with camera distance, and plays one-shot state sounds.
 * Selecting an owned airport plays an ATC line chosen by weather, then by infrastructure. Event
 * handlers are attached in Start and detached in OnDestroy.
 */
using UnityEngine;
using System;

public class WorldAudioController : MonoBehaviour
{
    /// <summary>
    /// Ambience volumes are recomputed only on frames whose count is a multiple of this value.
    /// </summary>
    [SerializeField]
    public int updateWorldAmbienceInterval = 15;
    [SerializeField]
    private float maxVolumeGround = 1f;
    [SerializeField]
    private float maxVolumeSpace = 1f;
    [SerializeField]
    private float maxVolumeWind = 0.65f;
    /// <summary>
    /// Loudest level of the selected airplane loop. It is reached at selectedAirplaneMinRange or
    /// closer and falls to 0 at selectedAirplaneMaxRange.
    /// </summary>
    [SerializeField]
    private float maxVolumeSelectedAirplane = 0.5f;
    [SerializeField]
    private float selectedAirplaneMinRange = 3f;
    [SerializeField]
    private float selectedAirplaneMaxRange = 20f;
    /// <summary>
    /// Viewport points, 0 to 1 on each axis, sampled by raycasts: four points inside the corners
    /// plus the centre.
    /// </summary>
    private Vector3[] rayCastOrigins = new Vector3[]
    {
        new Vector3(0.3f, 0.3f, 0f),
        new Vector3(0.3f, 0.7f, 0f),
        new Vector3(0.5f, 0.5f, 0f),
        new Vector3(0.7f, 0.3f, 0f),
        new Vector3(0.7f, 0.7f, 0f)
    };
    private LayerMask earthLayer;
    /// <summary>
    /// Fade speed of the ambience clips in volume per second, so a target change of 0.5 takes half
    /// a second.
    /// </summary>
    private float audioFadeSpeed = 1f;
    /// <summary>
    /// Kept so later target changes apply to the same clips. If any of them is null because its
    /// clip was not found, ambience updates stop.
    /// </summary>
    private SimpleAudioClipData spaceAmbienceClip;
    private SimpleAudioClipData groundAmbienceClip;
    private SimpleAudioClipData seaAmbienceClip;
    private SimpleAudioClipData windAmbienceClip;

    private SimpleAudioClipData selectedAirplaneAudio;
    private AirplaneWO selectedAirplaneWO = null;

    #region monobehaviour
    void Start()
    {
        // All four ambience loops start at volume 0 with a fade, so nothing is heard until the
        // first ambience update sets targets.
        earthLayer = PhysicsHelper.NameToLayerMask("Earth");
        this.spaceAmbienceClip = DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "SpaceAmbience", 0f, true, audioFadeSpeed, 1f, false);
        this.groundAmbienceClip = DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "LandAmbience", 0f, true, audioFadeSpeed, 1f, false);
        this.seaAmbienceClip = DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "SeaAmbience", 0f, true, audioFadeSpeed, 1f, false);
        this.windAmbienceClip = DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "WindAmbience", 0f, true, audioFadeSpeed, 1f, false);

        // Subscriptions are skipped when the source is absent, and OnDestroy checks the same
        // conditions before unsubscribing.
        if (AMCore.Instance.worldInputManager != null)
        {
            AMCore.Instance.worldInputManager.OnAirplaneSelected += OnAirplaneSelected;
            AMCore.Instance.worldInputManager.OnAirplaneDeselected += OnAirplaneDeselected;
            AMCore.Instance.worldInputManager.OnAirportSelect += OnAirportSelect;
        }

        if (AMCore.Instance.controllers.airplanes != null)
        {
            AMCore.Instance.controllers.airplanes.BeforeAirplaneRemoved += this.BeforeAirplaneRemoved;
            AMCore.Instance.controllers.airplanes.OnAirplaneStateChanged += OnAirplaneStateChanged;
        }
    }


    void OnDestroy()
    {
        if (AMCore.Instance.worldInputManager != null)
        {
            AMCore.Instance.worldInputManager.OnAirplaneSelected -= OnAirplaneSelected;
            AMCore.Instance.worldInputManager.OnAirplaneDeselected -= OnAirplaneDeselected;

            AMCore.Instance.worldInputManager.OnAirportSelect -= OnAirportSelect;
        }

        if (AMCore.Instance.controllers.airplanes != null)
        {
            AMCore.Instance.controllers.airplanes.BeforeAirplaneRemoved -= this.BeforeAirplaneRemoved;
            AMCore.Instance.controllers.airplanes.OnAirplaneStateChanged -= OnAirplaneStateChanged;
        }
    }

    #endregion

    #region Handle Airplane Events
    void OnAirplaneSelected(WorldObject sender)
    {
        // The loop starts at target 1 and fades in at 0.65 per second, but
        // UpdateSelectedAirplaneAudio overwrites the target from distance every frame. If the
        // airplane's key has no clip, selectedAirplaneAudio stays null.
        this.selectedAirplaneWO = (AirplaneWO)(sender);

        //Start a audioclip.
        this.selectedAirplaneAudio = DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, this.selectedAirplaneWO.Key, 1f, true, 0.65f, 1f, false);

        //Play state SFX
        this.PlayAirplaneState(this.selectedAirplaneWO.State);
    }

    void OnAirplaneDeselected(WorldObject sender)
    {
        this.DisposeSelectedAirplaneClip();
    }

    void BeforeAirplaneRemoved(WorldObject sender)
    {
        // Reacts only when the removed airplane is the selected one.
        if (sender == this.selectedAirplaneWO)
        {
            this.DisposeSelectedAirplaneClip();
        }
    }

    /// <summary>
    /// Fades out at 0.5 per second, for example from 0.5 in about one second, after which the
    /// manager destroys the clip. Clearing both references stops further distance updates.
    /// </summary>
    void DisposeSelectedAirplaneClip()
    {
        //Smoothly stop the clip by fading out to 0 volume and destroy it automatically.
        if (this.selectedAirplaneAudio != null)
        {
            DalneRix.Instance.simpleAudioManager.Stop(this.selectedAirplaneAudio, 0.5f);
        }
        this.selectedAirplaneWO = null;
        this.selectedAirplaneAudio = null;
    }

    void OnAirplaneStateChanged(AirplaneWO sender, AirplaneState oldState, AirplaneState targetState)
    {
        // State changes of other airplanes are ignored.
        if (this.selectedAirplaneWO == sender)
        {
            this.PlayAirplaneState(targetState);
        }
    }

    void PlayAirplaneState(AirplaneState state)
    {
        // Picks variant 1, 2 or 3, since the int Random.Range excludes its upper bound, and plays
        // it once. A variant without an asset is skipped without reaching Play's warning.
        string key = state.ToString() + UnityEngine.Random.Range(1, 4);
        if (DalneRix.Instance.simpleAudioManager.ContainsPathKey(key))
        {
            DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, key, 1f, false, 0f, 1f, false);
        }
    }
    #endregion

    #region Airport Events

    void OnAirportSelect(WorldObject sender)
    {
        // Only owned airports speak. A weather condition takes priority; otherwise a low
        // maintenance or landing-capacity class picks the lack-of-infrastructure lines, and
        // anything else the operational ones. Each plays once at 0.5 with variant 1 to 3.
        if (sender is AirportWO)
        {
            AirportWO aWO = (AirportWO)sender;
            if (aWO.Owned)
            {
                if (aWO.weatherCondition != WeatherCondition.none)
                {
                    DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "ATC_" + aWO.weatherCondition.ToString() + UnityEngine.Random.Range(1, 4), 0.5f, false, 0f, 1f, false);
                }
                else if (GameStatsHelper.GetCurrent_AirportMaintenance(aWO) < MaintenanceClassification.normal || GameStatsHelper.GetCurrent_AirportLandingCapacity(aWO) < LandingCapacityClassification.even)
                {
                    //Maintenance OR landing capacity not sufficient
                    DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "ATC_LackOfInfrastructure" + UnityEngine.Random.Range(1, 4), 0.5f, false, 0f, 1f, false);
                }
                else
                {
                    //Good to go.
                    DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "ATC_Operational" + UnityEngine.Random.Range(1, 4), 0.5f, false, 0f, 1f, false);
                }
            }
        }
    }
    #endregion

    #region Update World
    void Update()
    {
        UpdateWorldAmbience();

        UpdateSelectedAirplaneAudio();
    }

    void UpdateWorldAmbience()
    {
        //Performance: Only update the following code every so often.
        if ((float)Time.frameCount % (float)updateWorldAmbienceInterval != 0f)
        {
            return;
        }

        WorldCameraController worldCameraController = AMCore.Instance.controllers.worldCamera;
        // Bails out if the camera controller or any ambience clip is missing, since all four
        // targets are set below.
        if (worldCameraController == null || this.spaceAmbienceClip == null || this.groundAmbienceClip == null || this.seaAmbienceClip == null || this.windAmbienceClip == null)
        {
            return;
        }

        //Update sound based on required lerp value
        float zoom = worldCameraController.zoomDistanceLerp;//0f = land, 1f = space

        RaycastHit rayCastHit;
        Ray ray;
        int hittingEarthCount = 0;
        // Counts how many of the five rays hit earth mesh within 200 units; the ratio weights
        // ground against sea.
        for (int i = 0; i < rayCastOrigins.Length; i++)
        {
            ray = Camera.main.ViewportPointToRay(rayCastOrigins[i]);
            if (Physics.Raycast(ray, out rayCastHit, 200f, (int)earthLayer))
            {
                //Only collider items with meshcollider (earthgeometry), not collider objects like spheres around airports
                if (rayCastHit.collider is MeshCollider)
                {
                    ++hittingEarthCount;
                }
            }
        }
        //To blend between ground and sea sounds use the sampling from all raycasts
        float earthHeightLerpValue = ((float)hittingEarthCount / (float)rayCastOrigins.Length);

        // Zoom splits volume between surface and space, and the hit ratio splits the surface
        // share. Zoom 0.25 with 3 of 5 hits gives ground 0.75 × 0.6 = 0.45, sea 0.75 × 0.4 = 0.3
        // and space 0.25 when the maxima are 1. Sea also uses maxVolumeGround.
        groundAmbienceClip.targetVolume = (1f - zoom) * earthHeightLerpValue * maxVolumeGround;
        seaAmbienceClip.targetVolume = (1f - zoom) * (1f - earthHeightLerpValue) * maxVolumeGround;
        // Space follows zoom directly. The wind line after it stays at maxVolumeWind while zoom is
        // 0.5 or less, then drops linearly to 0 at zoom 1; for example, zoom 0.75 gives 0.5 × 0.65
        // = 0.325.
        spaceAmbienceClip.targetVolume = zoom * maxVolumeSpace;

        //Wind should follow lower distance to ground.
        windAmbienceClip.targetVolume = Mathf.Clamp01((1 - zoom) * 2f) * maxVolumeWind;
    }

    void UpdateSelectedAirplaneAudio(){

        // Airplane volume is left unchanged while the minigame runs.
        if (FlyAirplane.minigameEnabled)
        {
            return;
        }

        if (this.selectedAirplaneAudio != null)
        {
            // Returns without change when the airplane or its scene component is gone while the
            // clip is still referenced.
            if (this.selectedAirplaneWO == null || this.selectedAirplaneWO.myComponent == null)
            {
                return;
            }

            //Clip must be killed since airplane has been removed from world or crashed.
            if (this.selectedAirplaneWO.isDisposed || (this.selectedAirplaneWO.State != AirplaneState.isFlying && this.selectedAirplaneWO.State != AirplaneState.inAirQueue && this.selectedAirplaneWO.State != AirplaneState.isDescending))
            {
                // A disposed airplane, or any state other than flying, queued in the air or
                // descending, ends the loop with a fade.
                this.DisposeSelectedAirplaneClip();
                return;
            }

            //Check the distance from main camera to selected airplane.
            float distance = (Camera.main.transform.position - this.selectedAirplaneWO.myComponent.transform.position).magnitude;
            // Distance maps to 0 at min range and 1 at max range, clamped. With ranges 3 and 20, a
            // distance of 11.5 gives 0.5, so the target becomes 0.5 × 0.5 = 0.25.
            float distanceLerp = Mathf.Clamp01((distance - this.selectedAirplaneMinRange) / (this.selectedAirplaneMaxRange - this.selectedAirplaneMinRange));

            this.selectedAirplaneAudio.targetVolume = (1f - distanceLerp) * this.maxVolumeSelectedAirplane;
        }
    }

    #endregion

}
