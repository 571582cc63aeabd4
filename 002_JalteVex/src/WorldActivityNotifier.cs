/*
 * Shows short-lived popup notifications over the world view about passengers, owned airports,
 * airplanes and video prompts, and draws lines from airplanes waiting in the air queue to their
 * destination airport. Once the world is populated, five coroutines run on their own timers. Each
 * notification pass shuffles its candidates, picks at most one that is visible, chooses a mood
 * from game state and hands a string key array to CreateNotification. Popups are pooled across
 * activeNotifications and inactiveNotifications, and LateUpdate returns finished ones to the pool.
 * Per-target last moods stop a target repeating its mood, and a video counter with its start time
 * is kept in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// OnGameLayerChanged deactivates this GameObject outside the world layer. Unity stops a
/// GameObject's coroutines when it is deactivated, so OnEnable restarts them once isInited is set;
/// the Show/Hide methods only flip flags and leave the loops running.
/// </summary>
public class WorldActivityNotifier : MonoBehaviour
{
    /// <summary>
    /// Moods a passenger popup can show. The negative_/positive_ prefix is not read by any code;
    /// CreatePassengerNotification sets the positive flag case by case. none is the value stored
    /// for a connection that has never been notified.
    /// </summary>
    private enum PassengerMood
    {
        none,
        negative_Unhappy,
        negative_Angry,
        negative_AirportLuxury,
        negative_AirportPopularity,
        negative_AirportConnections,
        negative_PlaneDelayed,
        negative_PlaneIced,
        negative_PlaneBroken,
        negative_PlaneEmpty,
        positive_Happy,
        positive_AirportLuxury,
        positive_AirportPopularity,
        positive_AirportConnections
    }

    /// <summary>
    /// Moods an airport popup can show. The weather and maintenance members are chosen by fixed
    /// checks in TryNotifyAirport, and the rest come from its shuffled loop.
    /// </summary>
    private enum AirportMood
    {
        none,
        negative_WeatherSnow,
        negative_WeatherStorm,
        negative_WeatherFog,
        negative_NeedLandingSlots,
        negative_NeedMaintenance,
        negative_NeedConnections,
        positive_Flow,
        positive_Size,
        positive_Popularity,
        positive_WeatherGood,
        positive_WeatherSnow,
        positive_WeatherStorm,
        positive_WeatherFog,
        positive_NeedMaintenance
    }

    /// <summary>
    /// Airplane moods are not remembered per airplane, so the same airplane can get the same mood
    /// again on a later pass.
    /// </summary>
    private enum AirplaneMood
    {
        none,
        negative_LandingSlots,
        negative_LandingReinforced,
        negative_LandingReinforcedLong,
        negative_LandingRunwaysOccupied,
        negative_NeedsDeicing,
        negative_NeedsMaintenance
    }

    /// <summary>
    /// Source object that GetTemplateNotification clones when the pool is empty. Start deactivates
    /// it, so the source itself never shows and its clones start inactive.
    /// </summary>
    [SerializeField]
    private WorldActivityNotification notificationTemplate;

    /// <summary>
    /// Both flags start true and change only through the Show/Hide methods. They gate the coroutine
    /// passes and the per-frame work, but they never stop a coroutine.
    /// </summary>
    private bool enableNotifications = true;
    private bool enableExclamations = true;

    /// <summary>
    /// Passed straight to AirportWO.GetAllAirportEntities for the fog, storm and size checks.
    /// </summary>
    public bool ForceGetEntitiesUpdate = false;

    public Texture2D ExclamationNotifier;
    public Material ExclamationLineMaterial;

    /// <summary>
    /// The loops wait between a Max interval (few owned airports or airplanes) and a Min interval
    /// (many), divided by game time scale when that is above 1. Each Min also caps the random first
    /// delay of its loop.
    /// </summary>
    public float UpdatePassengersSecondsMin;
    public float UpdatePassengersSecondsMax;
    public float UpdateAirportsSecondsMin;
    public float UpdateAirportsSecondsMax;
    /// <summary>
    /// First delay of the exclamation coroutine and its base interval between rebuilds, in seconds.
    /// </summary>
    public float UpdateExclamations = 5f;
    /// <summary>
    /// Fixed wait before every video attempt, not shortened by game speed.
    /// </summary>
    public float UpdateVideosSeconds;
    public float UpdateAirplanesSecondsMin;
    public float UpdateAirplanesSecondsMax;

    /// <summary>
    /// Set at the end of StartVisualizing. Before that, OnEnable must not start the loops, because
    /// the mood arrays are still null.
    /// </summary>
    private bool isInited = false;
    private Camera cam = null;
    private PassengerConnectionVisualizer passengerVisualizer = null;
    /// <summary>
    /// Connection of the most recent passenger popup. It is skipped on the next attempts, so one
    /// bridge direction does not get two passenger popups in a row.
    /// </summary>
    private ConnectionData lastNotifiedConnection = null;
    /// <summary>
    /// Filled once from Enum.GetValues and reshuffled in place on each pass, so the order in which
    /// the optional moods are tried changes every time.
    /// </summary>
    private PassengerMood[] passengerShuffledMoods;
    private AirportMood[] airportShuffledMoods;

    public float notificationVisibleDuration = 5.0f;

    /// <summary>
    /// A notification moves from inactive to active in CreateNotification and back in LateUpdate
    /// once IsDone is set, so its GameObject is reused rather than destroyed.
    /// </summary>
    private List<WorldActivityNotification> activeNotifications = new List<WorldActivityNotification>();
    private List<WorldActivityNotification> inactiveNotifications = new List<WorldActivityNotification>();

    /// <summary>
    /// Airports with a live or fading exclamation, keyed by destination airport.
    /// UpdateAirportExclamations fills it; DrawLineRenderers removes entries whose alpha reaches 0,
    /// and ClearAirportExclamations empties it.
    /// </summary>
    private Dictionary<AirportWO, AirportExclamation> airportExclamationStates = new Dictionary<AirportWO, AirportExclamation>();

    /// <summary>
    /// Last mood shown for each target. An entry is added as none on the first check and never
    /// removed, so the record lasts as long as this component.
    /// </summary>
    private Dictionary<ConnectionData, PassengerMood> lastNotifiedPassengerMood = new Dictionary<ConnectionData, PassengerMood>();
    private Dictionary<AirportWO, AirportMood> lastNotifiedAirportMood = new Dictionary<AirportWO, AirportMood>();

	/// <summary>
	/// Number of video popups allowed before the advertisement interval has passed. With 1, a
	/// second request within the same interval is refused.
	/// </summary>
	private int MaxVideosPerTimeSpan = 1;

	/// <summary>
	/// PlayerPrefs keys that hold the start of the counting interval and the count, so both survive
	/// restarts.
	/// </summary>
	private string saveDayString = "videoCountDay";
	private string saveCountString = "videoCountAmount";

	/// <summary>
	/// Start of the current counting interval, restored from its DateTime binary form.
	/// </summary>
	private DateTime countDay;
	private int videoNotificationCount;

    /// <summary>
    /// Deactivates the template and caches the main camera and the passenger visualizer. It then
    /// starts the loops at once if the world is already populated, or else waits for
    /// OnWorldPopulated. The video counter is loaded on either path.
    /// </summary>
    private void Start()
    {
        notificationTemplate.gameObject.SetActive(false);

        cam = Camera.main;
        passengerVisualizer = AMCore.Instance.visualizers.passengerConnections;

        if (AMCore.Instance.worldPopulator.IsComplete)
        {
            StartVisualizing();
        }
        else
        {
            AMCore.Instance.worldPopulator.OnWorldPopulated += OnWorldPopulated;
        }

		LoadVideoCountData ();
    }

	void LoadVideoCountData()
	{
		// The day is stored as the text of the long written by SaveVideoCountData and is decoded
		// with DateTime.FromBinary. With no saved day, counting starts now; a missing count reads
		// as 0.
		if (PlayerPrefs.HasKey (saveDayString))
		{
			string dayString = PlayerPrefs.GetString (saveDayString);
			long binaryDay = Convert.ToInt64(dayString);
			countDay = DateTime.FromBinary (binaryDay);
		}
		else
			countDay = DateTime.Now;
		
		videoNotificationCount = PlayerPrefs.GetInt (saveCountString, 0);
	}

	void SaveVideoCountData()
	{
		// ToBinary keeps the DateTime kind, so the round trip through LoadVideoCountData restores
		// the same local time.
		PlayerPrefs.SetString (saveDayString, countDay.ToBinary().ToString());
		PlayerPrefs.SetInt (saveCountString, videoNotificationCount);
	}

	/// <summary>
	/// Starts a new interval and zeroes the count once more time than the advertisement setting's
	/// span has passed since countDay. Example: with a 24-hour span and countDay 25 hours ago, the
	/// count drops to 0 and countDay becomes now.
	/// </summary>
	void CheckVideoDayCount()
	{
		TimeSpan timepassed = DateTime.Now.Subtract (countDay);
		//check if in the time span the count was not reset and if the time span exceeds
		if (timepassed > AMCore.Instance.settings.advertisement.GetIntervalTimeSpan (AdvertisementSettings.SmartAdType.smartAd_WorldNotifications))
		{
			countDay = DateTime.Now;
			videoNotificationCount = 0;
		}
	}

	/// <summary>
	/// Nothing in this class calls it; the count rises only through this method, and
	/// CanShowVideoNotification refuses once the count reaches MaxVideosPerTimeSpan.
	/// </summary>
	public void AddVideoNotificationCount()
	{
		videoNotificationCount++;
	}

	/// <summary>
	/// Refuses when no ad is available or when the count is at the limit. The interval reset is
	/// attempted only when the count has already reached the limit, and the count is checked again
	/// afterwards so that a reset allows showing. Example: count 1 and limit 1 with the span passed
	/// resets the count to 0, and the popup shows if an ad is available.
	/// </summary>
	private bool CanShowVideoNotification()
	{
		bool show = true;

		if (!VideoAdHelper.IsAdAvailable ())
		{
			show = false;
		}

		if (videoNotificationCount >= MaxVideosPerTimeSpan)
			CheckVideoDayCount ();

		if (videoNotificationCount >= MaxVideosPerTimeSpan)
			show = false;
			
		return show;
	}

    /// <summary>
    /// Removes the layer handler that StartVisualizing added. For a C# event, removing a handler
    /// that was never added does nothing, so this is harmless if the world never finished
    /// populating.
    /// </summary>
    void OnDestroy()
    {
        AMCore.Instance.gameLayerManager.OnChangeLayerComplete -= OnGameLayerChanged;
		SaveVideoCountData ();
    }

    /// <summary>
    /// On the first enable, Start has not run yet and isInited is false, so the first start goes
    /// through StartVisualizing. Later re-enables after a layer change restart the loops.
    /// </summary>
    private void OnEnable()
    {
        if (isInited)
        {
            StartUpdateCoroutines();
        }
    }

    private void OnGameLayerChanged(GameLayerType currentLayer)
    {
        // Deactivating the GameObject also stops all coroutines and per-frame updates until the
        // world layer returns.
        gameObject.SetActive(currentLayer == GameLayerType.world);
    }

    private void OnWorldPopulated(object sender)
    {
        // Unsubscribes itself so that the start sequence runs only once.
        AMCore.Instance.worldPopulator.OnWorldPopulated -= OnWorldPopulated;
        StartVisualizing();
    }

    /// <summary>
    /// The mood arrays must be filled before the coroutines start, because every pass shuffles and
    /// reads them. Enum.GetValues returns a new array, so shuffling it does not touch the enum.
    /// </summary>
    private void StartVisualizing()
    {
        passengerShuffledMoods = (PassengerMood[])Enum.GetValues(typeof(PassengerMood));
        airportShuffledMoods = (AirportMood[])Enum.GetValues(typeof(AirportMood));

        StartUpdateCoroutines();
        AMCore.Instance.gameLayerManager.OnChangeLayerComplete += OnGameLayerChanged;
        isInited = true;
    }

    /// <summary>
    /// Starts a fresh set of five coroutines on every call. This depends on deactivation having
    /// stopped the previous set, otherwise two copies of each loop would run.
    /// </summary>
    private void StartUpdateCoroutines()
    {
        StartCoroutine(UpdatePassengerNotifications());
        StartCoroutine(UpdateAirportNotifications());
        StartCoroutine(UpdateAirplanesNotifications());
        StartCoroutine(UpdateAirportExclamations());
		StartCoroutine (UpdateVideoNotifications ());
    }

    public void ShowExclamations()
    {
        enableExclamations = true;
    }

    /// <summary>
    /// Also destroys every current line and forgets its airport, so showing exclamations again
    /// starts empty until the next exclamation pass.
    /// </summary>
    public void HideExclamations()
    {
        enableExclamations = false;
        ClearAirportExclamations();
    }

    public void ShowNotifications()
    {
        enableNotifications = true;
    }

    /// <summary>
    /// Active popups stay in the pool. LateUpdate keeps updating them but holds them inactive while
    /// this flag is off.
    /// </summary>
    public void HideNotifications()
    {
        enableNotifications = false;
    }

    #region passenger notifications

    /// <summary>
    /// Maps a mood to its positive flag and key array, then chooses the HappyPassengers or
    /// AngryPassengers type from the flag.
    /// </summary>
    private void CreatePassengerNotification(Vector3 position, PassengerMood mood)
    {
        bool positive;
        string[] keys;
        WorldActivityNotification.Type type;

        switch (mood)
        {
            default:
            // none and any value without a case give an empty key array with positive true.
            case PassengerMood.none:
                positive = true;
                keys = new string[0];
                break;
            case PassengerMood.negative_Unhappy:
                positive = false;
                keys = new string[]
                {
                    "PassengerMoodnegative_Unhappy1",
                    "PassengerMoodnegative_Unhappy2",
                    "PassengerMoodnegative_Unhappy3"
                };
                break;
            case PassengerMood.negative_Angry:
                positive = false;
                keys = new string[]
                {
                    "PassengerMoodnegative_Angry1",
                    "PassengerMoodnegative_Angry2",
                    "PassengerMoodnegative_Angry3",
                    "PassengerMoodnegative_Angry4",
                    "PassengerMoodnegative_Angry5",
                };
                break;
            case PassengerMood.negative_AirportLuxury:
                positive = false;
                keys = new string[]
                {
                    "PassengerMoodnegative_AirportLuxury1",
                    "PassengerMoodnegative_AirportLuxury2",
                    "PassengerMoodnegative_AirportLuxury3"
                };
                break;
            case PassengerMood.negative_AirportPopularity:
                positive = false;
                keys = new string[]
                {
                    "PassengerMoodnegative_AirportPopularity1",
                    "PassengerMoodnegative_AirportPopularity2",
                    "PassengerMoodnegative_AirportPopularity3"
                };
                break;
            case PassengerMood.negative_AirportConnections:
                positive = false;
                keys = new string[]
                {
                    "PassengerMoodnegative_AirportConnections1",
                    "PassengerMoodnegative_AirportConnections2",
                    "PassengerMoodnegative_AirportConnections3"
                };
                break;
            case PassengerMood.negative_PlaneDelayed:
                positive = false;
                keys = new string[]
                {
                    "PassengerMoodnegative_PlaneDelayed1",
                    "PassengerMoodnegative_PlaneDelayed2",
                    "PassengerMoodnegative_PlaneDelayed3"
                };
                break;
            case PassengerMood.negative_PlaneIced:
                positive = false;
                keys = new string[]
                {
                    "PassengerMoodnegative_PlaneIced1",
                    "PassengerMoodnegative_PlaneIced2",
                    "PassengerMoodnegative_PlaneIced3"
                };
                break;
            case PassengerMood.negative_PlaneBroken:
                positive = false;
                keys = new string[]
                {
                    "PassengerMoodnegative_PlaneBroken1",
                    "PassengerMoodnegative_PlaneBroken2"
                };
                break;
            case PassengerMood.negative_PlaneEmpty:
                positive = false;
                keys = new string[]
                {
                    "PassengerMoodnegative_PlaneEmpty1",
                    "PassengerMoodnegative_PlaneEmpty2"
                };
                break;
            case PassengerMood.positive_Happy:
                positive = true;
                keys = new string[]
                {
                    "PassengerMoodpositive_Happy1",
                    "PassengerMoodpositive_Happy2",
                    "PassengerMoodpositive_Happy3",
                    "PassengerMoodpositive_Happy4"
                };
                break;
            case PassengerMood.positive_AirportLuxury:
                positive = true;
                keys = new string[]
                {
                    "PassengerMoodpositive_AirportLuxury1",
                    "PassengerMoodpositive_AirportLuxury2",
                    "PassengerMoodpositive_AirportLuxury3",
                    "PassengerMoodpositive_AirportLuxury4"
                };
                break;
            case PassengerMood.positive_AirportPopularity:
                positive = true;
                keys = new string[]
                {
                    "PassengerMoodpositive_AirportPopularity1",
                    "PassengerMoodpositive_AirportPopularity2",
                    "PassengerMoodpositive_AirportPopularity3"
                };
                break;
            case PassengerMood.positive_AirportConnections:
                positive = true;
                keys = new string[]
                {
                    "PassengerMoodpositive_AirportConnections1",
                    "PassengerMoodpositive_AirportConnections2",
                    "PassengerMoodpositive_AirportConnections3"
                };
                break;
        }

        type = positive ? WorldActivityNotification.Type.HappyPassengers : WorldActivityNotification.Type.AngryPassengers;
        CreateNotification(position, type, positive, null, keys);
    }

    /// <summary>
    /// Each pass reshuffles the moods and the visible bridges, tries both directions of every
    /// bridge and stops at the first success, so a pass creates at most one passenger popup.
    /// </summary>
    public System.Collections.IEnumerator UpdatePassengerNotifications()
    {
        // A random start between 0 and the Min interval keeps this loop from firing at the same
        // moment as the others.
        float initWait = UnityEngine.Random.Range(0, UpdatePassengersSecondsMin);
        yield return new WaitForSeconds(initWait);

        while (true)
        {
            // While disabled or blocked, the loop polls every 5 seconds instead of waiting the
            // computed interval.
            if (enableNotifications && CheckActivityDependencies())
            {
                Vector3 camPos = cam.transform.position;

                IArrayExtension.Shuffle<PassengerMood>(passengerShuffledMoods);

                // Bridges are tried only while passenger doodles are visible; the wait below still
                // runs either way.
                if (passengerVisualizer != null && passengerVisualizer.passengerDoodlesVisible)
                {
                    List<PassengerBridge> visibleBridges = passengerVisualizer.GetVisibleBridges();
                    IListExtension.Shuffle<PassengerBridge>(visibleBridges);
                    foreach (PassengerBridge bridge in visibleBridges)
                    {
                        // Side A is tried with connectionAB and side B with connectionBA, so each
                        // direction keeps its own last mood.
                        if (TryNotifyPassengers(camPos, bridge.platformPosA, bridge.connectionAB, passengerShuffledMoods))
                        {
                            break;
                        }
                        if (TryNotifyPassengers(camPos, bridge.platformPosB, bridge.connectionBA, passengerShuffledMoods))
                        {
                            break;
                        }
                    }
                }

                int count = AMCore.Instance.worldData.airports.Count;
                int index = count;
                int ownedCount = 0;
                // Counts the owned airports by walking the list backwards.
                while (--index > -1)
                {
					if (AMCore.Instance.worldData.airports[index].Owned)
                    {
                        ownedCount++;
                    }
                }
                // The share of owned airports moves the wait from Max toward Min, and a game speed
                // above 1 shortens it further. Example: 2 of 8 airports owned gives lerp 0.25;
                // with Max 20 and Min 4 the interval is 20 + (4 − 20) × 0.25 = 16 s, or 8 s at
                // time scale 2.
                float lerp = (float)ownedCount / (float)count;
                float waitInterval = Mathf.Lerp(UpdatePassengersSecondsMax, UpdatePassengersSecondsMin, lerp) / Mathf.Max(1.0f, GameTime.TimeScale);
                yield return new WaitForSeconds(waitInterval);
            }
            else
            {
                yield return new WaitForSeconds(5f);
            }
        }
    }

    /// <summary>
    /// Returns true only when it picked a mood. It first filters out the last notified connection,
    /// gates with no passengers, and points that are off screen or on the far side of the origin.
    /// Moods are then checked by priority: airplane problems, then gate happiness, then the
    /// shuffled optional moods. At every step, a mood equal to this connection's last mood is
    /// skipped.
    /// </summary>
    private bool TryNotifyPassengers(Vector3 camPos, Vector3 pos, ConnectionData conn, PassengerMood[] shuffeldMoods)
    {
        if (lastNotifiedConnection == conn)
        {
            return false;
        }
        if (conn.Gate == null || conn.Gate.gatePassengers.Count == 0)
        {
            return false;
        }
        // Positions are compared as directions from the world origin. A point on the opposite side
        // from the camera gives a negative dot product and is dropped before screen projection.
        if (Vector3.Dot(pos, camPos) < 0)
        {
            return false;
        }

        // Assigning to a Vector2 drops the depth. The bounds tests then keep only points inside
        // the screen rectangle, edges included.
        Vector2 screenPos = cam.WorldToScreenPoint(pos);
        if (screenPos.x < 0 || screenPos.x > Screen.width)
        {
            return false;
        }
        if (screenPos.y < 0 || screenPos.y > Screen.height)
        {
            return false;
        }

        // Registers the connection with none so that the lookup below always finds an entry.
        if (!lastNotifiedPassengerMood.ContainsKey(conn))
        {
            lastNotifiedPassengerMood.Add(conn, PassengerMood.none);
        }

        var lastMood = lastNotifiedPassengerMood[conn];
        bool notify = false;
        PassengerMood mood = PassengerMood.none;

        if (conn.Gate != null)
        {
            // Looks for the airplane by its current gate ID first. The second search falls back to
            // an at-gate airplane with the same start and destination keys.
            AirplaneWO airplane = AMCore.Instance.worldData.airplanes.Find((AirplaneWO item) => { return item.CurrentGateID == conn.Gate.ID; });
            if (airplane == null)
            {
                // fallback in case we have delay and the plane is at gate but the current gate is not set
                airplane = AMCore.Instance.worldData.airplanes.Find((AirplaneWO item) => { return item.State == AirplaneState.atGate && item.CurrentAirportKey == conn.StartKey && item.CurrentDestinationKey == conn.DestinationKey; });
            }

            if (airplane != null)
            {
                // Airplane moods are taken in order. Needing maintenance, with a maintenance
                // building at the airplane's current airport, gives PlaneBroken. Then comes
                // PlaneIced, then a queue delay, then a half-empty plane.
                if (lastMood != PassengerMood.negative_PlaneBroken
                    && AirplanesStateHelper.CheckNeedsMaintenance(airplane)
                    && AirplanesStateHelper.GetPrimairyMaintenanceBuilding(airplane.CurrentAirport) != null)
                {
                    notify = true;
                    mood = PassengerMood.negative_PlaneBroken;
                }
                else if (lastMood != PassengerMood.negative_PlaneIced
                    && AirplanesStateHelper.CheckNeedsDeicing(airplane)
                    && AirplanesStateHelper.GetPrimairyMaintenanceBuilding(airplane.CurrentAirport) != null)
                {
                    notify = true;
                    mood = PassengerMood.negative_PlaneIced;
                }
                else if (lastMood != PassengerMood.negative_PlaneDelayed
                    && airplane.CurrentInAirQueuePanalty > 0)
                {
                    notify = true;
                    mood = PassengerMood.negative_PlaneDelayed;
                }
                else if (lastMood != PassengerMood.negative_PlaneEmpty
                    && airplane.State == AirplaneState.atGate
                    && airplane.CurrentDestinationKey == conn.DestinationKey
                    && (airplane.airplanePassengers.GetPassengerUnits() + conn.Gate.gatePassengers.GetPassengerUnits()) < airplane.mySharedInfo.Capacity)
                {
                    notify = true;
                    mood = PassengerMood.negative_PlaneEmpty;
                }
            }

            // Gate happiness is checked only when no airplane mood was chosen, and angry takes
            // precedence over unhappy.
            if (!notify && conn.Gate != null)
            {
                GateHappinessClassification happinessClass = GameStatsHelper.GetCurrent_GateHappiness(conn.Gate);
                if (lastMood != PassengerMood.negative_Angry && happinessClass == GateHappinessClassification.angry)
                {
                    notify = true;
                    mood = PassengerMood.negative_Angry;
                }
                else if (lastMood != PassengerMood.negative_Unhappy && happinessClass == GateHappinessClassification.unhappy)
                {
                    notify = true;
                    mood = PassengerMood.negative_Unhappy;
                }
            }
        }

        // Tries the shuffled moods until one matches. Moods without a case here (none, the plane
        // moods, Angry and Unhappy) fall through the switch, and the loop moves on. The !notify
        // condition ends the loop after the first match.
        for (int i = 0; i < shuffeldMoods.Length && !notify; i++)
        {
            if (lastMood == shuffeldMoods[i])
            {
                continue;
            }

            switch (shuffeldMoods[i])
            {
                case PassengerMood.negative_AirportConnections:
                    {
                        // A start airport with fewer than 2 destinations counts as poorly
                        // connected.
                        if (conn.StartAirport != null && conn.StartAirport.GetDestinationKeys().Count < 2)
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
                case PassengerMood.negative_AirportLuxury:
                    {
                        // A happiness increase below 10 is negative; the positive case below needs
                        // more than 40, so values from 10 to 40 give neither mood.
                        if (conn.StartAirport != null && conn.StartAirport.GetHappinessPercentageInc() < 10)
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
                case PassengerMood.negative_AirportPopularity:
                    {
                        // The thresholds truncate to int. Example: 30 popularity slots give
                        // (int)9.9 = 9 and (int)19.8 = 19, so fewer than 9 points is negative and
                        // more than 19 is positive.
                        if (conn.StartAirport != null && conn.PopularityPoints < (int)(conn.StartAirport.GetPopularitySlots() * 0.33f))
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
                case PassengerMood.positive_Happy:
                    {
                        // An average gate happiness above 80 gives the happy mood.
                        if (conn.Gate != null && conn.Gate.gatePassengers.GetAverageHappiness(true) > 80f)
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
                case PassengerMood.positive_AirportConnections:
                    {
                        // More than 4 destinations counts as well connected.
                        if (conn.StartAirport != null && conn.StartAirport.GetDestinationKeys().Count > 4)
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
                case PassengerMood.positive_AirportLuxury:
                    {
                        if (conn.StartAirport != null && conn.StartAirport.GetHappinessPercentageInc() > 40)
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
                case PassengerMood.positive_AirportPopularity:
                    {
                        if (conn.StartAirport != null && conn.PopularityPoints > (int)(conn.StartAirport.GetPopularitySlots() * 0.66f))
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
            }
        }

        // Only a chosen mood updates lastNotifiedConnection and the connection's last mood, so a
        // connection that failed every check can be tried again next pass.
        if (notify)
        {
            lastNotifiedConnection = conn;
            lastNotifiedPassengerMood[conn] = mood;
            CreatePassengerNotification(pos, mood);
        }

        return notify;
    }

    #endregion

    #region airport notifications

    /// <summary>
    /// Uses the same mapping pattern as the passenger popups, but the type is always Airports; the
    /// flag only sets positive.
    /// </summary>
    private void CreateAirportNotification(Vector3 position, AirportMood mood)
    {
        bool positive;
        string[] keys;

        switch (mood)
        {
            default:
            case AirportMood.none:
                positive = true;
                keys = new string[0];
                break;
            case AirportMood.negative_WeatherSnow:
                positive = false;
                keys = new string[]
                {
                    "AirportMoodnegative_WeatherSnow1",
                    "AirportMoodnegative_WeatherSnow2"
                };
                break;
            case AirportMood.negative_WeatherStorm:
                positive = false;
                keys = new string[]
                {
                    "AirportMoodnegative_WeatherStorm1",
                    "AirportMoodnegative_WeatherStorm2"
                };
                break;
            case AirportMood.negative_WeatherFog:
                positive = false;
                keys = new string[]
                {
                    "AirportMoodnegative_WeatherFog1",
                    "AirportMoodnegative_WeatherFog2"
                };
                break;
            case AirportMood.negative_NeedLandingSlots:
                positive = false;
                keys = new string[]
                {
                    "AirportMoodnegative_NeedLandingSlots1",
                    "AirportMoodnegative_NeedLandingSlots2",
                    "AirportMoodnegative_NeedLandingSlots3"
                };
                break;
            case AirportMood.negative_NeedMaintenance:
                positive = false;
                keys = new string[]
                {
                    "AirportMoodnegative_NeedMaintenance1",
                    "AirportMoodnegative_NeedMaintenance2",
                    "AirportMoodnegative_NeedMaintenance3"
                };
                break;
            case AirportMood.negative_NeedConnections:
                positive = false;
                keys = new string[]
                {
                    "AirportMoodnegative_NeedConnections1",
                    "AirportMoodnegative_NeedConnections2",
                    "AirportMoodnegative_NeedConnections3",
                    "AirportMoodnegative_NeedConnections4"
                };
                break;
            case AirportMood.positive_Flow:
                positive = true;
                keys = new string[]
                {
                    "AirportMoodpositive_Flow1",
                    "AirportMoodpositive_Flow2",
                    "AirportMoodpositive_Flow3",
                    "AirportMoodpositive_Flow4",
                };
                break;
            case AirportMood.positive_Size:
                positive = true;
                keys = new string[]
                {
                    "AirportMoodpositive_Size1",
                    "AirportMoodpositive_Size2"
                };
                break;
            case AirportMood.positive_Popularity:
                positive = true;
                keys = new string[]
                {
                    "AirportMoodpositive_Popularity1",
                    "AirportMoodpositive_Popularity2",
                    "AirportMoodpositive_Popularity3"
                };
                break;
            case AirportMood.positive_WeatherGood:
                positive = true;
                keys = new string[]
                {
                    "AirportMoodpositive_WeatherGood1",
                    "AirportMoodpositive_WeatherGood2",
                    "AirportMoodpositive_WeatherGood3",
                    "AirportMoodpositive_WeatherGood4",
                    "AirportMoodpositive_WeatherGood5"
                };
                break;
            case AirportMood.positive_WeatherSnow:
                positive = true;
                keys = new string[]
                {
                    "AirportMoodpositive_WeatherSnow1",
                    "AirportMoodpositive_WeatherSnow2",
                    "AirportMoodpositive_WeatherSnow3",
                    "AirportMoodpositive_WeatherSnow4"
                };
                break;
            case AirportMood.positive_WeatherStorm:
                positive = true;
                keys = new string[]
                {
                    "AirportMoodpositive_WeatherStorm1",
                    "AirportMoodpositive_WeatherStorm2",
                    "AirportMoodpositive_WeatherStorm3",
                    "AirportMoodpositive_WeatherStorm4"
                };
                break;
            case AirportMood.positive_WeatherFog:
                positive = true;
                keys = new string[]
                {
                    "AirportMoodpositive_WeatherFog1",
                    "AirportMoodpositive_WeatherFog2",
                    "AirportMoodpositive_WeatherFog3"
                };
                break;
            case AirportMood.positive_NeedMaintenance:
                positive = true;
                keys = new string[]
                {
                    "AirportMoodpositive_NeedMaintenance1",
                    "AirportMoodpositive_NeedMaintenance2",
                    "AirportMoodpositive_NeedMaintenance3",
                    "AirportMoodpositive_NeedMaintenance4"
                };
                break;
        }

        CreateNotification(position, WorldActivityNotification.Type.Airports, positive, null, keys);
    }

    /// <summary>
    /// Only owned airports are candidates, and each pass creates at most one airport popup. The
    /// interval uses the same owned share as the passenger loop, with the airport Min and Max.
    /// </summary>
    public System.Collections.IEnumerator UpdateAirportNotifications()
    {
        float initWait = UnityEngine.Random.Range(0, UpdateAirportsSecondsMin);
        yield return new WaitForSeconds(initWait);

        while (true)
        {
            if (enableNotifications && CheckActivityDependencies())
            {
                Vector3 camPos = cam.transform.position;

                IArrayExtension.Shuffle<AirportMood>(airportShuffledMoods);
                List<AirportWO> ownedAirports = AMCore.Instance.worldData.airports.FindAll((item) => { return item.Owned; });
                IListExtension.Shuffle<AirportWO>(ownedAirports);
                foreach (AirportWO airport in ownedAirports)
                {
                    if (TryNotifyAirport(camPos, airport, airportShuffledMoods))
                    {
                        break;
                    }
                }

                int count = AMCore.Instance.worldData.airports.Count;
                int index = count;
                int ownedCount = 0;
                while (--index > -1)
                {
					if (AMCore.Instance.worldData.airports[index].Owned)
                    {
                        ownedCount++;
                    }
                }
                float lerp = (float)ownedCount / (float)count;
                float waitInterval = Mathf.Lerp(UpdateAirportsSecondsMax, UpdateAirportsSecondsMin, lerp) / Mathf.Max(1.0f, GameTime.TimeScale);
                yield return new WaitForSeconds(waitInterval);
            }
            else
            {
                yield return new WaitForSeconds(5f);
            }
        }
    }

    /// <summary>
    /// Skips airports more than 20 degrees from the camera direction as seen from the origin,
    /// airports off screen, and locked or disabled airports. It then checks fog, rain, de-icing and
    /// maintenance in that fixed order; each gives the positive mood if the matching building
    /// exists and the negative mood otherwise. A check whose mood equals the last one leaves notify
    /// false, so the next check still gets its turn. The shuffled optional moods run only if none
    /// of these fired.
    /// </summary>
    private bool TryNotifyAirport(Vector3 camPos, AirportWO airport, AirportMood[] shuffeldMoods)
    {
        if (Vector3.Angle(airport.WorldPosition, camPos) > 20.0f)
        {
            return false;
        }

        Vector2 screenPos = cam.WorldToScreenPoint(airport.WorldPosition);
        if (screenPos.x < 0 || screenPos.x > Screen.width)
        {
            return false;
        }
        if (screenPos.y < 0 || screenPos.y > Screen.height)
        {
            return false;
        }

        if (airport.ActivityLocked || airport.IsDisabled)
        {
            return false;
        }

        if (!lastNotifiedAirportMood.ContainsKey(airport))
        {
            lastNotifiedAirportMood.Add(airport, AirportMood.none);
        }

        var lastMood = lastNotifiedAirportMood[airport];
        bool notify = false;
        AirportMood mood = AirportMood.none;

        if (airport.weatherCondition == WeatherCondition.fog)
        {
            // Any airport entity flagged isAntiFog turns fog into the positive mood.
            if (airport.GetAllAirportEntities(ForceGetEntitiesUpdate).Find((item) => { return item.mySharedInfo.isAntiFog; }) != null)
            {
                if (lastMood != AirportMood.positive_WeatherFog)
                {
                    notify = true;
                    mood = AirportMood.positive_WeatherFog;
                }
            }
            else if (lastMood != AirportMood.negative_WeatherFog)
            {
                notify = true;
                mood = AirportMood.negative_WeatherFog;
            }
        }
        if (!notify && airport.weatherCondition == WeatherCondition.rain)
        {
            // Rain uses the storm moods, made positive by any entity flagged isAntiStorm.
            if (airport.GetAllAirportEntities(ForceGetEntitiesUpdate).Find((item) => { return item.mySharedInfo.isAntiStorm; }) != null)
            {
                if (lastMood != AirportMood.positive_WeatherStorm)
                {
                    notify = true;
                    mood = AirportMood.positive_WeatherStorm;
                }
            }
            else if (lastMood != AirportMood.negative_WeatherStorm)
            {
                notify = true;
                mood = AirportMood.negative_WeatherStorm;
            }
        }
        // Applies only where the airport requires a de-icing building; having one gives the
        // positive snow mood.
        if (!notify && GameStatsHelper.DoesAirportRequireDeicingBuilding(airport))
        {
            if (AirplanesStateHelper.GetPrimairyDeicingBuilding(airport) != null)
            {
                if (lastMood != AirportMood.positive_WeatherSnow)
                {
                    notify = true;
                    mood = AirportMood.positive_WeatherSnow;
                }
            }
            else if (lastMood != AirportMood.negative_WeatherSnow)
            {
                notify = true;
                mood = AirportMood.negative_WeatherSnow;
            }
        }
        if (!notify && GameStatsHelper.DoesAirportRequireMaintenanceBuilding(airport))
        {
            if (AirplanesStateHelper.GetPrimairyMaintenanceBuilding(airport) != null)
            {
                if (lastMood != AirportMood.positive_NeedMaintenance)
                {
                    notify = true;
                    mood = AirportMood.positive_NeedMaintenance;
                }
            }
            else if (lastMood != AirportMood.negative_NeedMaintenance)
            {
                notify = true;
                mood = AirportMood.negative_NeedMaintenance;
            }
        }

        for (int i = 0; i < shuffeldMoods.Length && !notify; i++)
        {
            if (lastMood == shuffeldMoods[i])
            {
                continue;
            }

            switch (shuffeldMoods[i])
            {
                case AirportMood.negative_NeedConnections:
                    {
                        // An airport with no connections at all asks for connections.
                        if (airport.Connections.Count == 0)
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
                case AirportMood.negative_NeedLandingSlots:
                    {
                        // The landing-slot mood fires only on the shortage classification.
                        if (GameStatsHelper.GetCurrent_AirportLandingCapacity(airport) == LandingCapacityClassification.shortage)
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
                case AirportMood.positive_Flow:
                    {
                        // Fires for any happiness class whose enum value is above unhappy.
                        if (GameStatsHelper.GetCurrent_AirportHappinessClass(airport) > HappinessClassification.unhappy)
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
                case AirportMood.positive_Popularity:
                    {
                        // Needs at least one inbound connection, and every inbound connection must
                        // have more than 66% of this airport's popularity slots. Example: 30 slots
                        // give 19.8, so inbound points of 20 and 25 pass, while a single 19 blocks
                        // the mood.
                        List<ConnectionData> inboundConnections = AMCore.Instance.worldData.GetAllConnections().FindAll((item) => { return item.DestinationKey == airport.Key; });
                        if (inboundConnections.Count > 0)
                        {
                            List<ConnectionData> majorClass = inboundConnections.FindAll((item) => { return item.PopularityPoints > airport.GetPopularitySlots() * 0.66; });
                            if (majorClass.Count == inboundConnections.Count)
                            {
                                notify = true;
                                mood = shuffeldMoods[i];
                            }
                        }
                        continue;
                    }
                case AirportMood.positive_Size:
                    {
                        // Compares the entity count with a minimum for the current era. An era not
                        // listed here leaves the limit at 0, so any count passes.
                        int count = airport.GetAllAirportEntities(ForceGetEntitiesUpdate).Count;
                        int limit = 0;
                        switch (AMCore.Instance.gameLayerManager.CurrentEra)
                        {
                            case Era.Pioneers: limit = 45; break;
                            case Era.Global: limit = 60; break;
                            case Era.Jet: limit = 75; break;
                            case Era.Modern: limit = 90; break;
                        }
                        if (count >= limit)
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
                case AirportMood.positive_WeatherGood:
                    {
                        // Good weather fires only when none of the fixed weather checks above
                        // chose a mood.
                        if (airport.weatherCondition == WeatherCondition.good)
                        {
                            notify = true;
                            mood = shuffeldMoods[i];
                        }
                        continue;
                    }
            }
        }

        if (notify)
        {
            // Records the mood before showing it, so this airport will not repeat the mood on its
            // next successful check.
            lastNotifiedAirportMood[airport] = mood;
            CreateAirportNotification(airport.WorldPosition, mood);
        }

        return notify;
    }
		
	#endregion

	#region video notification

	/// <summary>
	/// Waits first and then, when allowed, tries every airport in shuffled order, owned or not,
	/// showing at most one video popup. Neither countDay nor the count is changed here.
	/// </summary>
	public System.Collections.IEnumerator UpdateVideoNotifications()
	{
		while (true) 
		{
			yield return new WaitForSeconds (UpdateVideosSeconds);
			
			if (enableNotifications && CheckActivityDependencies() && CanShowVideoNotification()) {
				Vector3 camPos = cam.transform.position;

				List<AirportWO> airportList = AMCore.Instance.worldData.airports;
				IListExtension.Shuffle<AirportWO>(airportList);
				foreach (AirportWO airport in airportList)
				{
					if (TryNotifyVideo(camPos, airport)) {
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Uses the same visibility, lock and disable filters as TryNotifyAirport. No mood is stored,
	/// so the same airport can be chosen again.
	/// </summary>
	private bool TryNotifyVideo(Vector3 camPos, AirportWO airport)
	{
		if (Vector3.Angle(airport.WorldPosition, camPos) > 20.0f)
		{
			return false;
		}

		Vector2 screenPos = cam.WorldToScreenPoint(airport.WorldPosition);
		if (screenPos.x < 0 || screenPos.x > Screen.width)
		{
			return false;
		}
		if (screenPos.y < 0 || screenPos.y > Screen.height)
		{
			return false;
		}

		if (airport.ActivityLocked || airport.IsDisabled)
		{
			return false;
		}

		CreateVideoNotification(airport.WorldPosition);
		
		return true;
	}
		

	private void CreateVideoNotification(Vector3 position)
	{
		// A single fixed key; passing positive false and a null world object places the popup at
		// the airport's position.
		string[] key = new string[] {"WorldActivityNotifications_WinPrize"};

		CreateNotification(position, WorldActivityNotification.Type.Videos, false, null , key);
	}
		
	#endregion

    #region airplane notification

    /// <summary>
    /// Copies the airplane list to an array before shuffling, so the world list keeps its order.
    /// </summary>
    public System.Collections.IEnumerator UpdateAirplanesNotifications()
    {
        float initWait = UnityEngine.Random.Range(0, UpdateAirplanesSecondsMin);
        yield return new WaitForSeconds(initWait);

        while (true)
        {
            if (enableNotifications && CheckActivityDependencies())
            {
                Vector3 camPos = cam.transform.position;

                AirplaneWO[] shuffeldPlanes = AMCore.Instance.worldData.airplanes.ToArray();
                IArrayExtension.Shuffle<AirplaneWO>(shuffeldPlanes);
                foreach (AirplaneWO airplane in shuffeldPlanes)
                {
                    if (TryNotifyAirplane(camPos, airplane))
                    {
                        break;
                    }
                }
                
                // The airplane count scales the interval up to 30 airplanes. Example: 15 airplanes
                // give lerp 0.5, a wait halfway between the Max and Min used below; 30 or more
                // give the Min.
                float lerp = Mathf.Clamp01(AMCore.Instance.worldData.airplanes.Count / 30f);
                float waitInterval = Mathf.Lerp(UpdateAirportsSecondsMax, UpdateAirportsSecondsMin, lerp) / Mathf.Max(1.0f, GameTime.TimeScale);
                yield return new WaitForSeconds(waitInterval);
            }
            else
            {
                yield return new WaitForSeconds(5f);
            }
        }
    }

    /// <summary>
    /// Uses the airplane's live transform position and a wider 45-degree cone than the airports
    /// use. An airplane in the air queue always gives a popup, with the mood taken from its queue
    /// reason. A flying airplane gives a popup for de-icing first and maintenance second.
    /// </summary>
    private bool TryNotifyAirplane(Vector3 camPos, AirplaneWO airplane)
    {
        if (airplane == null || airplane.myComponent == null)
        {
            return false;
        }

        Vector3 pos = airplane.myComponent.transform.position;
        if (Vector3.Angle(pos, camPos) > 45.0f)
        {
            return false;
        }

        Vector2 screenPos = cam.WorldToScreenPoint(pos);
        if (screenPos.x < 0 || screenPos.x > Screen.width)
        {
            return false;
        }
        if (screenPos.y < 0 || screenPos.y > Screen.height)
        {
            return false;
        }

        bool notify = false;
        AirplaneMood mood = AirplaneMood.none;

        if (airplane.State == AirplaneState.inAirQueue)
        {
            notify = true;
            // negative_LandingSlots is preset so that an unrecognised reason still shows a popup
            // after the warning is logged.
            mood = AirplaneMood.negative_LandingSlots;
            switch (airplane.CurrentInAirQueueReason)
            {
                case AirplaneInAirQueueReason.notEnoughCapacity: mood = AirplaneMood.negative_LandingSlots; break;
                case AirplaneInAirQueueReason.ranwaysOccupied: mood = AirplaneMood.negative_LandingRunwaysOccupied; break;
                case AirplaneInAirQueueReason.needsReinforcedRunway: mood = AirplaneMood.negative_LandingReinforced; break;
                case AirplaneInAirQueueReason.needsReinforcedRunwayLong: mood = AirplaneMood.negative_LandingReinforcedLong; break;
                default: BRAROZA.Log.Do(BRAROZA.DebugPriority.Warning, "Notify plane: No reason found. Showing default..."); break;
            }
        }
        else if (airplane.State == AirplaneState.isFlying)
        {
            if (AirplanesStateHelper.CheckNeedsDeicing(airplane))
            {
                notify = true;
                mood = AirplaneMood.negative_NeedsDeicing;
            }
            else if (AirplanesStateHelper.CheckNeedsMaintenance(airplane))
            {
                notify = true;
                mood = AirplaneMood.negative_NeedsMaintenance;
            }
        }

        if (notify)
        {
            CreateAirplaneNotification(airplane, mood);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Passes Vector3.zero as the position and the airplane as the world object. Every airplane
    /// popup therefore has worldPosition zero, so the overlap check in CreateNotification allows
    /// only one active airplane popup at a time.
    /// </summary>
    private void CreateAirplaneNotification(WorldObject airplane, AirplaneMood mood)
    {
        bool positive;
        string[] keys;

        switch (mood)
        {
            default:
            case AirplaneMood.none:
                positive = true;
                keys = new string[0];
                break;
            case AirplaneMood.negative_LandingSlots:
                positive = false;
                keys = new string[]
                {
                    "AirplaneMoodnegative_LandingSlots1",
                    "AirplaneMoodnegative_LandingSlots2",
                    "AirplaneMoodnegative_LandingSlots3",
                    "AirplaneMoodnegative_LandingSlots4"
                };
                break;
            case AirplaneMood.negative_LandingReinforced:
                positive = false;
                keys = new string[]
                {
                    "AirplaneMoodnegative_LandingReinforced1"
                };
                break;
            case AirplaneMood.negative_LandingReinforcedLong:
                positive = false;
                keys = new string[]
                {
                    "AirplaneMoodnegative_LandingReinforcedLong1"
                };
                break;
            case AirplaneMood.negative_LandingRunwaysOccupied:
                positive = false;
                keys = new string[]
                {
                    "AirplaneMoodnegative_LandingRunwaysOccupied1",
                    "AirplaneMoodnegative_LandingRunwaysOccupied2"
                };
                break;
            case AirplaneMood.negative_NeedsDeicing:
                positive = false;
                keys = new string[]
                {
                    "AirplaneMoodnegative_NeedsDeicing1",
                    "AirplaneMoodnegative_NeedsDeicing2",
                    "AirplaneMoodnegative_NeedsDeicing3"
                };
                break;
            case AirplaneMood.negative_NeedsMaintenance:
                positive = false;
                keys = new string[]
                {
                    "AirplaneMoodnegative_NeedsMaintenance1",
                    "AirplaneMoodnegative_NeedsMaintenance2",
                    "AirplaneMoodnegative_NeedsMaintenance3"
                };
                break;
        }

        CreateNotification(Vector3.zero, WorldActivityNotification.Type.Airplanes, positive, airplane, keys);
    }

    #endregion

    /// <summary>
    /// Drops the request when an active popup lies within 1 world unit. Otherwise it takes a pooled
    /// or new instance and parents it here without keeping world position. It sets position and
    /// world object before Initialize, then activates, registers and shows the popup.
    /// </summary>
    private void CreateNotification(Vector3 position, WorldActivityNotification.Type type, bool positive, WorldObject worldObject, string[] keys)
    {
        if (IsNotificationOverlapping(position))
        {
            return;
        }

        WorldActivityNotification notification = GetTemplateNotification();
        notification.transform.SetParent(transform, false);
        notification.worldPosition = position;
        notification.worldObject = worldObject;
        notification.Initialize(type, positive, keys);
        notification.gameObject.SetActive(true);
        activeNotifications.Add(notification);
        notification.Show(notificationVisibleDuration);
    }

    /// <summary>
    /// Linear scan of active popups; the 1-unit radius applies to every type alike.
    /// </summary>
    private bool IsNotificationOverlapping(Vector3 position)
    {
        foreach (WorldActivityNotification n in activeNotifications)
        {
            float dist = Vector3.Distance(n.worldPosition, position);
            if (dist < 1.0f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Reuses the last pooled instance and clears IsDone and worldObject on it. Otherwise it clones
    /// the deactivated template, and the clone stays inactive until CreateNotification activates
    /// it.
    /// </summary>
    private WorldActivityNotification GetTemplateNotification()
    {
        if (inactiveNotifications.Count == 0)
        {
            return Instantiate<WorldActivityNotification>(notificationTemplate);
        }
        else
        {
            WorldActivityNotification templateNotification = inactiveNotifications[inactiveNotifications.Count - 1];
            templateNotification.IsDone = false;
            templateNotification.worldObject = null;
            inactiveNotifications.RemoveAt(inactiveNotifications.Count - 1);
            return templateNotification;
        }
    }

    #region checks

    /// <summary>
    /// Notification passes need the world layer, an idle camera and an unpaused game.
    /// </summary>
    private bool CheckActivityDependencies()
    {
        if (AMCore.Instance.gameLayerManager.currentGameLayer != GameLayerType.world)
        {
            return false;
        }
        if (AMCore.Instance.controllers.worldCamera.camState != WorldCameraController.CameraState.idleCamera)
        {
            return false;
        }
        if (GameTime.IsPaused == true)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Like CheckActivityDependencies but without the idle-camera condition, so lines keep updating
    /// while the camera moves.
    /// </summary>
    private bool CheckExclamtionDependencies()
    {
        if (AMCore.Instance.gameLayerManager.currentGameLayer != GameLayerType.world)
        {
            return false;
        }
        if (GameTime.IsPaused == true)
        {
            return false;
        }
        return true;
    }

    #endregion

    #region exclamations

    /// <summary>
    /// Exclamation state for one destination airport. lineRenderers[j] draws to lineTargets[j], and
    /// DrawLineRenderers resizes the renderer list to match the targets.
    /// </summary>
    private class AirportExclamation
    {
        public Vector3 pos;
        public float state;
        /// <summary>
        /// Rises by 1.5 per second while active and falls by 1 per second when inactive; reaching 0
        /// removes the entry.
        /// </summary>
        public float alpha;
        /// <summary>
        /// UpdateAirportExclamations sets this to false when no queued airplane targets the
        /// airport, which starts the fade-out.
        /// </summary>
        public bool isActive = true;
        public List<LineRenderer> lineRenderers = new List<LineRenderer>();
        public List<Transform> lineTargets = new List<Transform>();

        public AirportExclamation(Vector3 pos)
        {
            this.pos = pos;
        }

        /// <summary>
        /// Destroys the line GameObjects, skipping any that are already gone; the list itself is
        /// left as it is.
        /// </summary>
        public void Dispose()
        {
            foreach (LineRenderer lr in lineRenderers)
            {
                if (lr != null && lr.gameObject != null)
                {
                    GameObject.Destroy(lr.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Each line gets its own material cloned from ExclamationLineMaterial, two points, a gradient
    /// from a hex color to red, no shadows, and this transform as its parent.
    /// </summary>
    private LineRenderer CreateLineRenderer(float startWidth = 0.15f, float endWidth = 0.15f)
    {
        GameObject withName = new GameObject("worldActivityLine");
        LineRenderer withRenderer = withName.AddComponent<LineRenderer>();
        withRenderer.SetVertexCount(2);
        withRenderer.SetColors(ColorHelper.HexToColor("FF790D"), Color.red);
        withRenderer.material = UnityEngine.Object.Instantiate<Material>(ExclamationLineMaterial);
        withRenderer.SetWidth(startWidth, endWidth);
        withName.transform.parent = transform;
        withRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        withRenderer.receiveShadows = false;
        return withRenderer;
    }

    /// <summary>
    /// Each pass clears every target list and then, for each airplane in the air queue, adds its
    /// transform to its destination's entry, creating the entry on first use. Entries whose airport
    /// has no queued airplane are marked inactive so that they fade out. The interval is divided by
    /// any game speed above 1.
    /// </summary>
    public System.Collections.IEnumerator UpdateAirportExclamations()
    {
        yield return new WaitForSeconds(UpdateExclamations);

        while (true)
        {
            if (enableExclamations && CheckExclamtionDependencies())
            {
                foreach (KeyValuePair<AirportWO, AirportExclamation> pair in airportExclamationStates)
                {
                    pair.Value.lineTargets.Clear();
                }

                List<AirportWO> stillOveroccupied = new List<AirportWO>();
                foreach (AirplaneWO airplane in AMCore.Instance.worldData.airplanes)
                {
                    if (airplane.State == AirplaneState.inAirQueue)
                    {
                        AirportExclamation exclamation = null;
                        if (!airportExclamationStates.ContainsKey(airplane.CurrentDestination))
                        {
                            exclamation = new AirportExclamation(airplane.CurrentDestination.WorldPosition);
                            airportExclamationStates.Add(airplane.CurrentDestination, exclamation);
                        }
                        else
                        {
                            exclamation = airportExclamationStates[airplane.CurrentDestination];
                        }
                        if (airplane.myComponent != null)
                        {
                            exclamation.lineTargets.Add(airplane.myComponent.transform);
                        }
                        // An airport is added once per queued airplane; duplicates only repeat the
                        // membership test below.
                        stillOveroccupied.Add(airplane.CurrentDestination);
                    }
                }

                foreach (AirportWO airport in AMCore.Instance.worldData.airports)
                {
                    if (!airportExclamationStates.ContainsKey(airport))
                    {
                        continue;
                    }

                    if (!stillOveroccupied.Contains(airport))
                    {
                        airportExclamationStates[airport].isActive = false;
                    }
                }
                stillOveroccupied.Clear();

                yield return new WaitForSeconds(UpdateExclamations / Mathf.Max(1.0f, GameTime.TimeScale));
            }
            else
            {
                yield return new WaitForSeconds(5f);
            }
        }
    }

    public void ClearAirportExclamations()
    {
        if (airportExclamationStates != null)
        {
            foreach (KeyValuePair<AirportWO, AirportExclamation> pair in airportExclamationStates)
            {
                int i = pair.Value.lineRenderers.Count;
                // Walks backwards and skips renderers that were already destroyed before the map
                // is emptied.
                while(--i > -1)
                {
                    if (pair.Value.lineRenderers[i] != null)
                    {
                        Destroy(pair.Value.lineRenderers[i].gameObject);
                    }
                }
            }
            airportExclamationStates.Clear();
        }
    }

    #endregion

    #region update

    /// <summary>
    /// Walks backwards so that RemoveAt keeps the indices still to be visited valid. Finished
    /// popups return to the pool inactive. The rest are updated and then shown only while
    /// notifications are enabled and the activity checks hold.
    /// </summary>
    private void LateUpdate()
    {
        bool dependenciesOK = CheckActivityDependencies() && enableNotifications;

        int n = activeNotifications.Count;
        while (--n > -1)
        {
            WorldActivityNotification note = activeNotifications[n];
            if (note.IsDone)
            {
                note.worldObject = null;
                activeNotifications.RemoveAt(n);
                inactiveNotifications.Add(note);
                note.gameObject.SetActive(false);
                continue;
            }

            note.UpdateElement();
            note.gameObject.SetActive(dependenciesOK);
        }
    }
    
    /// <summary>
    /// Lines are drawn only while exclamations are enabled and the game is in the unpaused world
    /// layer.
    /// </summary>
    private void Update()
    {
        bool dependenciesOK = CheckExclamtionDependencies() && enableExclamations;
        if (dependenciesOK)
        {
            DrawLineRenderers();
        }
    }

    /// <summary>
    /// For each entry, this advances the phase, fades alpha, drops dead or far-side targets,
    /// resizes renderers to the target count and sets each line from its airplane to the airport.
    /// Removals are collected in removableEntries, because the dictionary cannot change during
    /// foreach.
    /// </summary>
    private void DrawLineRenderers()
    {
        if (airportExclamationStates.Count > 0)
        {
            List<AirportWO> removableEntries = new List<AirportWO>();
            foreach (KeyValuePair<AirportWO, AirportExclamation> pair in airportExclamationStates)
            {
                AirportWO airport = pair.Key;
                AirportExclamation exclamation = pair.Value;

                // The phase goes from 0 to 1 over 5 seconds and then wraps.
                exclamation.state += (Time.deltaTime / 5.0f);

                if (exclamation.state >= 1)
                {
                    exclamation.state -= 1;
                }

                if (exclamation.isActive)
                {
                    exclamation.alpha += Time.deltaTime * 1.5f;
                    if (exclamation.alpha > 1)
                    {
                        exclamation.alpha = 1;
                    }
                }
                else
                {
                    exclamation.alpha -= Time.deltaTime;
                    if (exclamation.alpha <= 0)
                    {
                        // A fully faded entry destroys its lines and skips the drawing below.
                        exclamation.Dispose();
                        removableEntries.Add(airport);
                        continue;
                    }
                }

                if (Camera.main != null)
                {
                    Vector3 n = Camera.main.transform.position;
                    // Targets are dropped if destroyed or inactive, or if the dot product of their
                    // unit directions from the origin with the camera's is below 0.6, roughly 53
                    // degrees apart.
                    Vector3 v = n.normalized;
                    int r = exclamation.lineTargets.Count;
                    while (--r > -1)
                    {
                        Transform t = exclamation.lineTargets[r];
                        if (t == null || !t.gameObject.activeInHierarchy || Vector3.Dot(v, t.position.normalized) < 0.6f)
                        {
                            exclamation.lineTargets.RemoveAt(r);
                        }
                    }
                }

                // Destroys the surplus line GameObjects before RemoveRange, so no lines are left
                // in the scene without an entry.
                if (exclamation.lineRenderers.Count > exclamation.lineTargets.Count)
                {
                    for (int i = exclamation.lineTargets.Count; i < exclamation.lineRenderers.Count; i++)
                    {
                        GameObject.Destroy(exclamation.lineRenderers[i].gameObject);
                    }
                    exclamation.lineRenderers.RemoveRange(exclamation.lineTargets.Count, exclamation.lineRenderers.Count - exclamation.lineTargets.Count);
                }
                else if (exclamation.lineRenderers.Count < exclamation.lineTargets.Count)
                {
                    int count = exclamation.lineRenderers.Count;
                    for (int j = count; j < exclamation.lineTargets.Count; j++)
                    {
                        exclamation.lineRenderers.Add(CreateLineRenderer(0.15f, 0.15f));
                    }
                }

                // The counts now match, so index j pairs each renderer with its target.
                for (int j = 0; j < exclamation.lineRenderers.Count; j++)
                {
                    LineRenderer line = exclamation.lineRenderers[j];
                    Transform target = exclamation.lineTargets[j];

                    if (line != null && target != null)
                    {
                        line.SetPosition(0, target.position);
                        line.SetPosition(1, exclamation.pos);
                    }
                }
            }

            // Removals happen after the loop, once enumeration of the dictionary is finished.
            foreach (AirportWO airport in removableEntries)
            {
                airportExclamationStates.Remove(airport);
            }
        }
    }

    #endregion
}
