/*
 * Runs per-airport weather and its gameplay effects. Once the world populator has finished, each
 * airport with a live scene component gets a globe-level (layer 1) particle instance. Every frame,
 * global game time becomes north and south winter strengths, and outside the tutorial a
 * scaled-time timer rerolls the weather of airports that follow the global climate. Each weather
 * change made here goes through airportSetWeatherCondition, which raises OnWeatherChanged and
 * swaps the airport's layer 1 instance. When that airport is being viewed it also swaps the single
 * airport-view (layer 2) instance, leaving replaced effects to fade out in a disposable list. The
 * current weather also scales landing slots and damages or ices airplanes, by era.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class WeatherManager : MonoBehaviour
{
    /// <summary>
    /// The one live airport-view weather instance. InitLayer2 and airportSetWeatherCondition
    /// replace it, and removeLayer2WeatherConditionGameObject destroys it.
    /// </summary>
    private GameObject layer2WeatherConditionGameObject;
    /// <summary>
    /// Recomputed every frame in Update. RandomizeAirportWeatherCondition counts any value above 0
    /// as that hemisphere being in winter.
    /// </summary>
    private float northWinter;
    private float southWinter;

    /// <summary>
    /// Raised from airportSetWeatherCondition only when the new condition differs from the
    /// airport's oldWeatherCondition.
    /// </summary>
    public Action OnWeatherChanged;

    //list
    private List<WeatherConditionItem> layer1WeatherItems = new List<WeatherConditionItem>();
    /// <summary>
    /// Each layer 2 instance created by InitLayer2 or airportSetWeatherCondition is appended here.
    /// </summary>
    private List<GameObject> layer2Props = new List<GameObject>();
    /// <summary>
    /// Weather objects whose emitters were set to stop looping, so their particles finish before
    /// removal. handleDestroyDeadParticleSystems destroys each one once no emitter is alive, and
    /// DestroyAllDisposables destroys them all at once.
    /// </summary>
    private List<GameObject> disposableWeatherPrefabs = new List<GameObject>();

    //vars
    private float refreshIntervalDuration = 40;
    /// <summary>
    /// Starting at 1.5 against the 40-second interval, the first automatic refresh comes after 38.5
    /// scaled seconds instead of a full 40.
    /// </summary>
    private float elapsedTimeSinceLastRefresh = 1.5f;

    //dictionaries
    private Dictionary<WeatherCondition, GameObject> layer1WeatherConditionPrefabs = new Dictionary<WeatherCondition, GameObject>();
    private Dictionary<WeatherCondition, GameObject> layer2WeatherConditionPrefabs = new Dictionary<WeatherCondition, GameObject>();
    /// <summary>
    /// Base landing-slot factor per condition. It has no entry for WeatherCondition.none, so
    /// getWeatherEffectMultiplier needs the airport to hold one of the four listed conditions.
    /// </summary>
    private Dictionary<WeatherCondition, float> weatherEffectOnLandingSlotsMultipliers = new Dictionary<WeatherCondition, float>();

    /// <summary>
    /// While false, handleInView returns at once, so hidden layer 1 items are not reactivated by
    /// camera direction.
    /// </summary>
    private bool l1ParticlesVisible = true;

    //funcs
    static Predicate<AirportWO> afs;

    /// <summary>
    /// Fills the prefab and multiplier tables before Init can run, because Init creates layer 1
    /// items from layer1WeatherConditionPrefabs. If the world is already populated, Init runs at
    /// once; otherwise it waits for the populator's event.
    /// </summary>
    private void Start()
    {
        //weather items Layer 1
        layer1WeatherConditionPrefabs.Add(WeatherCondition.fog, Resources.Load("Prefabs/Weather/Layer1/L1Fog") as GameObject);
        layer1WeatherConditionPrefabs.Add(WeatherCondition.good, Resources.Load("Prefabs/Weather/Layer1/L1Good") as GameObject);
        layer1WeatherConditionPrefabs.Add(WeatherCondition.rain, Resources.Load("Prefabs/Weather/Layer1/L1Rain") as GameObject);
        layer1WeatherConditionPrefabs.Add(WeatherCondition.snow, Resources.Load("Prefabs/Weather/Layer1/L1Snow") as GameObject);


        //weather items Layer 2
        layer2WeatherConditionPrefabs.Add(WeatherCondition.fog, Resources.Load("Prefabs/Weather/Layer2/L2Fog") as GameObject);
        layer2WeatherConditionPrefabs.Add(WeatherCondition.good, Resources.Load("Prefabs/Weather/Layer2/L2Good") as GameObject);
        layer2WeatherConditionPrefabs.Add(WeatherCondition.rain, Resources.Load("Prefabs/Weather/Layer2/L2Rain") as GameObject);
        layer2WeatherConditionPrefabs.Add(WeatherCondition.snow, Resources.Load("Prefabs/Weather/Layer2/L2Snow") as GameObject);

        //weather effects
        weatherEffectOnLandingSlotsMultipliers.Add(WeatherCondition.good, 1f);
        weatherEffectOnLandingSlotsMultipliers.Add(WeatherCondition.rain, .4f);
        weatherEffectOnLandingSlotsMultipliers.Add(WeatherCondition.snow, .3f);
        weatherEffectOnLandingSlotsMultipliers.Add(WeatherCondition.fog, .2f);

        northWinter = 0;
        southWinter = 0;
        if (AMCore.Instance.worldPopulator.IsComplete)
        {
            Init();
        }
        else
        {
            AMCore.Instance.worldPopulator.OnWorldPopulated += OnWorldPopulated;
        }
    }

    /// <summary>
    /// Init fills GameTime.OnGameTimeChange by assignment rather than '+=', so setting it to null
    /// here drops whatever handler occupies that slot.
    /// </summary>
    private void OnDestroy()
    {
        if (AMCore.Instance.worldPopulator != null)
            AMCore.Instance.worldPopulator.OnWorldPopulated -= OnWorldPopulated;
        GameTime.OnGameTimeChange = null;
    }

    /// <summary>
    /// Unsubscribes before calling Init, so a second OnWorldPopulated raise does not create a
    /// second set of layer 1 items.
    /// </summary>
    private void OnWorldPopulated(object sender)
    {
        AMCore.Instance.worldPopulator.OnWorldPopulated -= OnWorldPopulated;
        Init();
    }

    /// <summary>
    /// Rerolls weather for the whole airport list held by worldData. Airports flagged as unaffected
    /// by global climate keep their condition.
    /// </summary>
    public void Refresh()
    {
        RandomizeAirportWeatherCondition(AMCore.Instance.worldData.airports, AMCore.Instance.worldData.airports.Count);
    }

    /// <summary>
    /// Time only builds up while the game is unpaused and follows the time scale. At TimeScale 2
    /// and 60 frames per second, each frame adds 2/60, so 40 is reached after 20 real seconds.
    /// Resetting to 0 rather than subtracting 40 drops any overshoot.
    /// </summary>
    private void handleRefresh()
    {
        if (!GameTime.IsPaused)
            this.elapsedTimeSinceLastRefresh += Time.deltaTime * GameTime.TimeScale;

        if (this.elapsedTimeSinceLastRefresh >= this.refreshIntervalDuration)
        {
            this.Refresh();
            this.elapsedTimeSinceLastRefresh = 0f;

        }
    }

    /// <summary>
    /// Layer 1 items must exist before the speed callback is hooked, because onTimeChanged walks
    /// layer1WeatherItems.
    /// </summary>
    public void Init()
    {
        AddWeatherConditionItems();
        GameTime.OnGameTimeChange = onTimeChanged;
    }

    /// <summary>
    /// Airports without a live component or game object get no item, so the list can be shorter
    /// than the airport list. Later lookups therefore match by airportKey, not by index.
    /// </summary>
    private void AddWeatherConditionItems()
    {
        foreach (var item in AMCore.Instance.worldData.airports)
        {
            if (item.myComponent != null && item.myComponent.gameObject != null)
                layer1WeatherItems.Add(createWeatherConditionItem(item));
        }
    }

    private void Update()
    {
        // One full hemisphere cycle spans 480 units of GlobalGameTime. With a range of .25, north
        // is ramped during the first quarter of each cycle and south during the third quarter
        // (offset .5), and both are 0 otherwise. Each triangle value is then passed through
        // MathHelper.EaseOutQ.
        float GlobalTimeInMinutes = 480f;
        northWinter = MathHelper.EaseOutQ(GetHemisphereLerp(GameTime.GlobalGameTime, 0, .25f, GlobalTimeInMinutes), 0, 1f, 1);        
        southWinter = MathHelper.EaseOutQ(GetHemisphereLerp(GameTime.GlobalGameTime, .5f, .25f, GlobalTimeInMinutes), 0, 1f, 1);

        // The globe only receives the winter values while the world layer is shown.
        if (AMCore.Instance.visualizers.globeStateHandler != null && AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world)
        {
            AMCore.Instance.visualizers.globeStateHandler.SetWeatherLerps(northWinter, southWinter);
        }       

        // In the tutorial era, weather is never rerolled automatically.
        if (AMCore.Instance.gameLayerManager.CurrentEra != Era.Tutorial)
        {
            handleRefresh();
        }
        
        
        // Both cleanup passes do their work only on every tenth frame.
        handleDestroyDeadParticleSystems();
        handleInView();
    }

    // for testing random weather generation solely.
    [ContextMenu("Randomize Weather test")]
    private void DebugRandomizeWeather()
    {
        // The reference is taken before randomizing, so the log shows that airport's newly rolled
        // weather and landing slots.
        AirportWO airportwo = AMCore.Instance.worldData.airports.Find(item => item.Key == "AMS");

        // call the randomizer
        RandomizeAirportWeatherCondition(AMCore.Instance.worldData.airports, AMCore.Instance.worldData.airports.Count);

        BRAROZA.Log.Do(BRAROZA.DebugPriority.Error, "[Debug: AMSTERDAM] Weather: " + airportwo.weatherCondition +
        ", current era: " + AMCore.Instance.gameLayerManager.CurrentEra +
         ", landing slots: " + airportwo.GetLandingSlots(), null);
    }

    /// <summary>
    /// The order matters. Fading effects are cleared, layer 1 is hidden (which also sets
    /// l1ParticlesVisible to false so handleInView leaves it hidden), and the previous layer 2
    /// object is destroyed before the new one is made at the world origin. The dictionary lookup
    /// needs a condition other than none.
    /// </summary>
    public void InitLayer2(AirportWO currentAirportWO)
    {
        DestroyAllDisposables();
        setLayer1WeatherItemsActive(false);
        removeLayer2WeatherConditionGameObject();
        layer2WeatherConditionGameObject = Instantiate(layer2WeatherConditionPrefabs[currentAirportWO.weatherCondition], Vector3.zero, Quaternion.identity) as GameObject;

        if (layer2WeatherConditionGameObject != null && layer2WeatherConditionGameObject.transform != null)
        {
            ParticleSystem[] emitters = layer2WeatherConditionGameObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in emitters)
            {
                // Advancing each emitter by one second makes the effect appear already under way
                // instead of starting from an empty sky. Forcing loop keeps it running until it is
                // replaced.
                ps.Simulate(1f);
                ps.loop = true;
                ps.Play();
            }
            layer2Props.Add(layer2WeatherConditionGameObject);

            // Both scene managers are optional. Each is looked up by a scene-wide search and
            // skipped if absent.
            WeatherMaterialManager weather = GameObject.FindObjectOfType<WeatherMaterialManager>();
            if (weather != null)
            {
                weather.SetWeather(currentAirportWO.weatherCondition, currentAirportWO.EnvironmentType);
            }
            
            FogManager fog = GameObject.FindObjectOfType<FogManager>();
            if (fog != null)
            {
                fog.SetWeather(currentAirportWO.weatherCondition, currentAirportWO.EnvironmentType);
            }
        }
    }

    /// <summary>
    /// Turns every layer 1 item back on regardless of view direction. handleInView then hides those
    /// outside the camera cone within ten frames.
    /// </summary>
    public void DisposeLayer2()
    {
        setLayer1WeatherItemsActive(true);
        removeLayer2WeatherConditionGameObject();
    }

    /// <summary>
    /// Only layer 1 emitters are touched: speedNormal sets playback speed to 1 and speedFast sets
    /// it to 2. Any other status leaves the current speed unchanged, and layer 2 and disposable
    /// objects are not adjusted.
    /// </summary>
    public void onTimeChanged(GameTimeStatus status)
    {
        int i = layer1WeatherItems.Count;
        while (--i > -1)
        {
            GameObject go = layer1WeatherItems[i].myGO;
            if (go != null && go.transform != null)
            {
                ParticleSystem[] emitters = go.GetComponentsInChildren<ParticleSystem>();
                for (int ps = 0; ps < emitters.Length; ps++)
                {
                    if (status == GameTimeStatus.speedNormal)
                    {
                        emitters[ps].playbackSpeed = 1f;
                    }
                    else if (status == GameTimeStatus.speedFast)
                    {   
                        emitters[ps].playbackSpeed = 2f;
                    }
                }
            }
        }
    }

    private void handleDestroyDeadParticleSystems() {
        // An object with no particle systems at all counts as dead, because shouldDestroy stays
        // true, so it is destroyed on the next pass. Entries whose object is already gone are
        // skipped here and stay listed until DestroyAllDisposables clears the list.
        if (Time.frameCount % 10 == 0)
        {

            // Walking backwards lets RemoveAt(i) drop the current entry without shifting entries
            // not yet visited.
            int i = disposableWeatherPrefabs.Count;
            while (--i > -1)
            {
                GameObject go = disposableWeatherPrefabs[i];
                if (go != null && go.transform != null)
                {
                    ParticleSystem[] emitters = go.GetComponentsInChildren<ParticleSystem>();
                    bool shouldDestroy = true;
                    foreach (ParticleSystem ps in emitters)
                    {
                        if (ps.IsAlive())
                        {
                            shouldDestroy = false;
                            break;
                        }
                    }

                    if (shouldDestroy)
                    {
                        Destroy(go);
                        disposableWeatherPrefabs.RemoveAt(i);
                    }
                }
            }
        }
    }
    private void handleInView()
    {
        if (!l1ParticlesVisible)
            return;
        
        if (Time.frameCount % 10 == 0)
        {
            // The camera position, normalized, is its direction from the origin. For unit vectors
            // a dot above .375 means an angle below about 68 degrees, so only items inside that
            // cone around the view direction are active.
            Vector3 centerScreen = Camera.main.transform.position.normalized;
            int i = layer1WeatherItems.Count;
            while (--i > -1)
            {
                WeatherConditionItem wci = layer1WeatherItems[i];
                if (wci != null && wci.myGO != null)
                {
                    float dot = Vector3.Dot(centerScreen, wci.myGO.transform.position.normalized);

                    if (dot > .375f)
                    {
                        if (!wci.myGO.activeSelf)
                        {
                            if (disposableWeatherPrefabs.Contains(wci.myGO))
                            {
                                //destroy'em
                                Destroy(wci.myGO);
                                disposableWeatherPrefabs.RemoveAt(i);
                            }
                            else
                            {
                                wci.myGO.SetActive(true);
                            }
                        }
                    }
                    else
                    {
                        // Items outside the cone are deactivated each pass, which limits active
                        // layer 1 particle systems to the visible side.
                        if (wci.myGO.activeSelf == true)
                            wci.myGO.SetActive(false);
                    }
                }
            }
        }
    }

    private WeatherConditionItem createWeatherConditionItem(AirportWO a)
    {
        GameObject go = null;
        
        // For WeatherCondition.none no object is spawned, but the item is still returned with a
        // null myGO, so the airport keeps its slot and key in layer1WeatherItems. A spawned clone
        // gets the airport key appended, for example "_AMS".
        if (a.weatherCondition != WeatherCondition.none)
        {
            go = Instantiate(layer1WeatherConditionPrefabs[a.weatherCondition], a.myComponent.gameObject.transform.position, a.myComponent.transform.rotation) as GameObject;
            go.name = go.name + "_" + a.Key;
        }   
        WeatherConditionItem wci = new WeatherConditionItem(a.weatherCondition, go, a.Key);
        return wci;
    }


    /// <summary>
    /// Force set weather condition of an airport.
    /// </summary>
    public void airportSetWeatherCondition(AirportWO a, WeatherCondition wc, bool setIsAffectedByGlobalClimate = true)
    {
        // Change detection compares against oldWeatherCondition, which is only updated at the end
        // of this method. Repeat calls with the same condition therefore neither raise
        // OnWeatherChanged nor rebuild any object.
        a.weatherCondition = wc;
        if (wc != a.oldWeatherCondition && OnWeatherChanged != null)
        {
            OnWeatherChanged();
        }

        if (layer1WeatherItems.Count > 0 && a.oldWeatherCondition != wc)
        {
            int index = layer1WeatherItems.FindIndex((item) => {
                return item.airportKey == a.Key;
            });
            if (index != -1)
            {                
                WeatherConditionItem wci = layer1WeatherItems[index];
                // On the globe, the old instance is left to fade by turning off looping and
                // queuing it as disposable. On other layers it is destroyed at once, since nothing
                // there shows it.
                if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world)
                {
                    if (wci.myGO != null)
                    {
                        //if we don't destroy it now, the toggle mechanism will not work as expected
                        SwitchParticleSystemOff(wci.myGO);
                        disposableWeatherPrefabs.Add(wci.myGO);
                    }
                }
                else
                {
                    if (wci.myGO != null)
                    {
                        Destroy(wci.myGO);
                    }
                }

                // The replacement item goes into the same index, so each airport keeps one entry
                // matched by key.
                layer1WeatherItems[index] = createWeatherConditionItem(a);

                // Unity's Destroy takes effect only at the end of the frame, so the old object is
                // also hidden right away. The new instance is created active;
                // RandomizeAirportWeatherCondition hides layer 1 afterwards when not on the world
                // layer.
                if (AMCore.Instance.gameLayerManager.currentGameLayer != GameLayerType.world && wci.myGO != null)
                {
                    wci.myGO.SetActive(false);
                }
            }
        }

        // On an airport layer, only a change for the airport currently being viewed swaps the
        // layer 2 effect. The old one fades through the disposable list, and unlike InitLayer2 the
        // new instance is not pre-simulated.
        if (AMCore.Instance.gameLayerManager.currentGameLayer != GameLayerType.world && a.oldWeatherCondition != wc && a.Key == AMCore.Instance.gameLayerManager.currentAirportWorldObject.Key)
        {
            if (layer2WeatherConditionGameObject != null)
            { 
                //switch the last one off
                SwitchParticleSystemOff(layer2WeatherConditionGameObject);
                disposableWeatherPrefabs.Add(layer2WeatherConditionGameObject);
            }

            layer2WeatherConditionGameObject = Instantiate(layer2WeatherConditionPrefabs[a.weatherCondition], Vector3.zero, Quaternion.identity) as GameObject;
            layer2Props.Add(layer2WeatherConditionGameObject);

            WeatherMaterialManager weather = GameObject.FindObjectOfType<WeatherMaterialManager>();
            if (weather != null)
            {
                weather.SetWeather(wc, a.EnvironmentType);
            }

            FogManager fog = GameObject.FindObjectOfType<FogManager>();
            if (fog != null)
            {
                fog.SetWeather(wc, a.EnvironmentType);
            }
        }

        // Recording the new condition makes it the baseline for the next call's change checks.
        a.oldWeatherCondition = wc;
        // Defaults to true, so random refreshes keep the airport in rotation. Passing false pins
        // this forced condition, because RandomizeAirportWeatherCondition skips such airports.
        a.IsAffectedByGlobalClimate = setIsAffectedByGlobalClimate;
    }

    private void SwitchParticleSystemOff(GameObject go)
    {
        if (go != null && go.transform != null)
        {
            ParticleSystem[] emitters = go.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in emitters)
            {
                // Stopping the loop lets current particles live out their lifetime. IsAlive then
                // turns false and handleDestroyDeadParticleSystems removes the object.
                ps.loop = false;
            }
        }
    }

    private void removeLayer2WeatherConditionGameObject()
    {
        if (layer2WeatherConditionGameObject != null)
        {
            Destroy(layer2WeatherConditionGameObject);
            // Clearing the reference keeps later calls from destroying it again, and makes
            // airportSetWeatherCondition skip the fade-out branch.
            layer2WeatherConditionGameObject = null;
        }
    }

    private void setLayer1WeatherItemsActive(bool val)
    {
        l1ParticlesVisible = val;
        foreach (WeatherConditionItem wci in layer1WeatherItems)
        {
            if (wci != null && wci.myGO != null && wci.myGO.transform != null)
            {
                wci.myGO.SetActive(val);
            }
        }

        // Changing layer 1 visibility also removes any effects still fading, so none linger across
        // a layer switch.
        DestroyAllDisposables();
    }

    private void DestroyAllDisposables()
    {
        if (disposableWeatherPrefabs != null)
        {
            int i = disposableWeatherPrefabs.Count;
            while (--i > -1)
            {
                Destroy(disposableWeatherPrefabs[i]);
            }
            disposableWeatherPrefabs.Clear();
        }
    }

    /// <summary>
    /// Unlike setLayer1WeatherItemsActive, fading disposables are only cleared when turning effects
    /// off. Turning on activates every item, and handleInView then hides those outside the view
    /// cone.
    /// </summary>
    public void ToggleWeatherFX(bool state)
    {
        l1ParticlesVisible = state;
        if (layer1WeatherItems != null && layer1WeatherItems.Count > 0)
        {
            foreach(WeatherConditionItem wci in layer1WeatherItems)
            {
                if (wci != null && wci.myGO != null)
                {
                    wci.myGO.SetActive(state);
                }
            }
        }

        if (!state)
        {
            DestroyAllDisposables();
        }
    }

    #region GLOBAL WEATHER CHANGE

    public void RandomizeAirportWeatherCondition(List<AirportWO> airports, int maxNumberOfAirports)
    {
        // changedAirports refers to the same list object as airports, not a copy, so Shuffle acts
        // on the caller's list.
        List<AirportWO> changedAirports = airports;
        changedAirports.Shuffle();

        int rainCount = 0;
        int snowCount = 0;
        int fogCount = 0;

        // Any positive winter strength counts as winter. In Update's cycle, north is positive only
        // in the first quarter and south only in the third, before easing.
        bool hnw = northWinter > 0;
        bool hsw = southWinter > 0;

        int affecteds = 0;

        foreach (AirportWO a in changedAirports)
        {
            // Airports pinned through airportSetWeatherCondition with false keep their weather and
            // are not counted.
            if (a.IsAffectedByGlobalClimate == false)
            {
                continue;
            }
            
            affecteds++;

            WeatherCondition wc = randomWeather(a, hnw, hsw);

            airportSetWeatherCondition(a, wc);

            if (wc == WeatherCondition.rain)
            {
                rainCount++;
            }
            if (wc == WeatherCondition.snow)
            {
                snowCount++;
            }
            if (wc == WeatherCondition.fog)
            {
                fogCount++;
            }
        }

        // New layer 1 instances created while another layer is shown start active, so they are
        // hidden after the loop.
        if (AMCore.Instance.gameLayerManager.currentGameLayer != GameLayerType.world)
        {
            setLayer1WeatherItemsActive(false);
        }
    }

    public WeatherCondition randomWeather(AirportWO a, bool nWinter, bool sWinter)
    {
        // Bands use the absolute game latitude truncated to an integer, while the hemisphere comes
        // from RealLatitude. Values below 1 give latitude 0, match no band, and stay good.
        int latitude = (int)Mathf.Abs(a.GameLatitude);
        bool isNorthernAirport = a.RealLatitude >= 0;

        WeatherCondition wc = WeatherCondition.good;
        // One draw in [0, 1] is compared against cumulative thresholds. For example, in the first
        // branch at latitude 40, below 0.1 is snow (10%), 0.1 to 0.15 is fog (5%), 0.15 to 0.2 is
        // rain (5%), and the remaining 80% is good.
        float randomValue = UnityEngine.Random.Range(0f, 1f);

        // north winter, south summer (fake)
        if (isNorthernAirport && nWinter == true || !isNorthernAirport && sWinter == true)
        {
            if (latitude > 0 && latitude <= 10)
            {
                if (randomValue < 0.001)
                { wc = WeatherCondition.snow; }
                else if (randomValue < 0.1)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.3)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 10 && latitude <= 22)
            {
                if (randomValue < 0.01)
                { wc = WeatherCondition.snow; }
                else if (randomValue < 0.1)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.15)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 22 && latitude <= 35)
            {
                if (randomValue < 0.05)
                { wc = WeatherCondition.snow; }
                else if (randomValue < 0.15)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.25)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 35 && latitude <= 55)
            {
                if (randomValue < 0.1)
                { wc = WeatherCondition.snow; }
                else if (randomValue < 0.15)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.2)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 55)
            {
                if (randomValue < 0.4)
                { wc = WeatherCondition.snow; }
                else if (randomValue < 0.5)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.55)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            
            // Sand airports never get snow. In this branch it becomes rain; in the other two it
            // becomes good.
            if (wc == WeatherCondition.snow && a.EnvironmentType == EnvironmentType.sand)
            {
                wc = WeatherCondition.rain;
            }
        }
        // north summer, south winter (fake)
        else if (isNorthernAirport && sWinter == true || !isNorthernAirport && nWinter == true)
        {
            // This branch covers the airport's hemisphere being out of winter while the other one
            // is in it. For example, at latitude 15 the chances are only 1% rain and 99% good.
            if (latitude > 0 && latitude <= 10)
            {
                if (randomValue < 0.2)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 10 && latitude <= 22)
            {
                if (randomValue < 0.01)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 22 && latitude <= 35)
            {
                if (randomValue < 0.08)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.13)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 35 && latitude <= 55)
            {
                if (randomValue < 0.01)
                { wc = WeatherCondition.snow; }
                else if (randomValue < 0.11)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.17)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 55)
            {
                if (randomValue < 0.05)
                { wc = WeatherCondition.snow; }
                else if (randomValue < 0.15)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.25)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            
            if (wc == WeatherCondition.snow && a.EnvironmentType == EnvironmentType.sand)
            {
                wc = WeatherCondition.good;
            }
        }
        else
        {
            // With neither hemisphere in winter, for example at latitude 60, the chances are 10%
            // snow, 10% fog, 10% rain and 70% good.
            if (latitude > 0 && latitude <= 10)
            {
                if (randomValue < 0.1)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.2)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 10 && latitude <= 22)
            {
                if (randomValue < 0.05)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.1)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 22 && latitude <= 35)
            {
                if (randomValue < 0.08)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.16)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 35 && latitude <= 55)
            {
                if (randomValue < 0.01)
                { wc = WeatherCondition.snow; }
                else if (randomValue < 0.11)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.19)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            else if (latitude > 55)
            {
                if (randomValue < 0.1)
                { wc = WeatherCondition.snow; }
                else if (randomValue < 0.2)
                { wc = WeatherCondition.fog; }
                else if (randomValue < 0.3)
                { wc = WeatherCondition.rain; }
                else
                { wc = WeatherCondition.good; }
            }
            
            if (wc == WeatherCondition.snow && a.EnvironmentType == EnvironmentType.sand)
            {
                wc = WeatherCondition.good;
            }
        }

        return wc;
    }

    #endregion GLOBAL WEATHER CHANGE

    /// <summary>
    /// Returns how many matching counter buildings an airport needs, per era and condition. A 0
    /// means even an airport with no such buildings meets the requirement. For example, in the
    /// Global era rain and snow never reduce slots. Eras not listed, and condition none, also
    /// return 0.
    /// </summary>
    public int getRequiredNumberOfBuildingsToCounterWeatherEffect(WeatherCondition wc)
    {
        Era currentEra = AMCore.Instance.gameLayerManager.CurrentEra;

        if (currentEra == Era.Pioneers)
        {
            if (wc == WeatherCondition.good)
            {
                return 0;
            }
            if (wc == WeatherCondition.rain)
            {
                return 1;
            }
            if (wc == WeatherCondition.snow)
            {
                return 1;
            }
            if (wc == WeatherCondition.fog)
            {
                return 1;
            }

        }
        else if (currentEra == Era.Global)
        {
            if (wc == WeatherCondition.good)
            {
                return 0;
            }
            if (wc == WeatherCondition.rain)
            {
                return 0;
            }
            if (wc == WeatherCondition.snow)
            {
                return 0;
            }
            if (wc == WeatherCondition.fog)
            {
                return 1;
            }

        }
        else if (currentEra == Era.Jet)
        {
            if (wc == WeatherCondition.good)
            {
                return 0;
            }
            if (wc == WeatherCondition.rain)
            {
                return 1;
            }
            if (wc == WeatherCondition.snow)
            {
                return 0;
            }
            if (wc == WeatherCondition.fog)
            {
                return 1;
            }

        }
        else if (currentEra == Era.Modern)
        {
            if (wc == WeatherCondition.good)
            {
                return 0;
            }
            if (wc == WeatherCondition.rain)
            {
                return 1;
            }
            if (wc == WeatherCondition.snow)
            {
                return 0;
            }
            if (wc == WeatherCondition.fog)
            {
                return 1;
            }

        }

        return 0;
    }

    public float getWeatherEffectMultiplier(AirportWO airport)
    {
        Dictionary<Era, float> eraMultipliers = new Dictionary<Era, float>();
        eraMultipliers.Add(Era.Pioneers, 1f);
        eraMultipliers.Add(Era.Global, .8f);
        eraMultipliers.Add(Era.Jet, .75f);
        eraMultipliers.Add(Era.Modern, .70f);

        // The base factor is scaled by the era factor unless enough counter buildings exist. For
        // example, Jet-era fog gives .2 × .75 = .15; it needs one anti-fog building, and with it
        // the result is 1. Anti-storm buildings counter rain.
        float multiplier = weatherEffectOnLandingSlotsMultipliers[airport.weatherCondition];
        List<AirportEntityWO> airportBuildings = airport.GetAllAirportEntities(false);
        int antiStormCount = 0;
        int antiSnowCount = 0;
        int antiFogCount = 0;

        foreach (AirportEntityWO b in airportBuildings)
        {
            if (b.mySharedInfo.isAntiStorm)
            {
                antiStormCount++;
            }
            if (b.mySharedInfo.isAntiSnow)
            {
                antiSnowCount++;
            }
            if (b.mySharedInfo.isAntiFog)
            {
                antiFogCount++;
            }
        }

        // This lookup only has the four listed eras, so CurrentEra must be one of them.
        float currentEraMultiplier = eraMultipliers[AMCore.Instance.gameLayerManager.CurrentEra];
        multiplier *= currentEraMultiplier;

        int requiredNumberOfBuildings = getRequiredNumberOfBuildingsToCounterWeatherEffect(airport.weatherCondition);

        if (airport.weatherCondition == WeatherCondition.good)
        { multiplier = 1f; }
        else if (airport.weatherCondition == WeatherCondition.rain)
        {
            if (antiStormCount >= requiredNumberOfBuildings)
            { multiplier = 1f; }
        }
        else if (airport.weatherCondition == WeatherCondition.snow)
        {
            if (antiSnowCount >= requiredNumberOfBuildings)
            { multiplier = 1f; }
        }
        else if (airport.weatherCondition == WeatherCondition.fog)
        {
            if (antiFogCount >= requiredNumberOfBuildings)
            { multiplier = 1f; }
        }

        return multiplier;
    }

    
    /// <summary>
    /// Each table entry is {damage, ice} for one condition. CurrentEra must be one of the four
    /// eras, and wc must not be none, for the table lookups to succeed.
    /// </summary>
    public void ApplyEffectOfWeatherOnAirplanes(WeatherCondition wc, params AirplaneWO[] airplanes)
    {
        //Age 1 - 400 (Pioneers)
        Dictionary<WeatherCondition, float[]> WeatherConditionsPio = new Dictionary<WeatherCondition, float[]>();
        WeatherConditionsPio.Add(WeatherCondition.good, new float[] { 0, 0 });
        WeatherConditionsPio.Add(WeatherCondition.rain, new float[] { 10, 0 });
        WeatherConditionsPio.Add(WeatherCondition.snow, new float[] { 20, 0 });
        WeatherConditionsPio.Add(WeatherCondition.fog, new float[] { 0, 0 });

        //Age 2 - 800 (Global)
        Dictionary<WeatherCondition, float[]> WeatherConditionsGlob = new Dictionary<WeatherCondition, float[]>();
        WeatherConditionsGlob.Add(WeatherCondition.good, new float[] { 0, 0 });
        WeatherConditionsGlob.Add(WeatherCondition.rain, new float[] { 10, 0 });
        WeatherConditionsGlob.Add(WeatherCondition.snow, new float[] { 20, 0 });
        WeatherConditionsGlob.Add(WeatherCondition.fog, new float[] { 0, 0 });

        //Age 3 - 1200 (Jet)
        Dictionary<WeatherCondition, float[]> WeatherConditionsJet = new Dictionary<WeatherCondition, float[]>();
        WeatherConditionsJet.Add(WeatherCondition.good, new float[] { 0, 0 });
        WeatherConditionsJet.Add(WeatherCondition.rain, new float[] { 10, 0 });
        WeatherConditionsJet.Add(WeatherCondition.snow, new float[] { 20, 0.25f });//hail
        WeatherConditionsJet.Add(WeatherCondition.fog, new float[] { 0, 0 });

        //Age 4 - 1600 (Modern)
        Dictionary<WeatherCondition, float[]> WeatherConditionsMod = new Dictionary<WeatherCondition, float[]>();
        WeatherConditionsMod.Add(WeatherCondition.good, new float[] { 0, 0 });
        WeatherConditionsMod.Add(WeatherCondition.rain, new float[] { 10, 0 });
        WeatherConditionsMod.Add(WeatherCondition.snow, new float[] { 20, 0.25f });//hail
        WeatherConditionsMod.Add(WeatherCondition.fog, new float[] { 0, 0 });


        Dictionary<Era, Dictionary<WeatherCondition, float[]>> WeatherConditions = new Dictionary<Era, Dictionary<WeatherCondition, float[]>>();
        WeatherConditions.Add(Era.Pioneers, WeatherConditionsPio);
        WeatherConditions.Add(Era.Global, WeatherConditionsGlob);
        WeatherConditions.Add(Era.Jet, WeatherConditionsJet);
        WeatherConditions.Add(Era.Modern, WeatherConditionsMod);


        foreach (var airplane in airplanes)
        {
            Era era = AMCore.Instance.gameLayerManager.CurrentEra;

            float maxHealthForDamageCalculation = 400;
            // Clamping max health to 50..400 bounds the factor 2 - health/400 between 1 (at 400)
            // and 1.875 (at 50), so weaker airplanes take proportionally more. For example, with
            // Jet-era snow and MaxHealth 200 the factor is 1.5: damage 20 × 1.5 × 1.7 = 51 and ice
            // 0.25 × 1.5 × 1.7 = 0.6375.
            float health = Mathf.Clamp(airplane.mySharedInfo.MaxHealth, 50, maxHealthForDamageCalculation);

            float damageToAirplane = WeatherConditions[era][wc][0] * (2 - (health / maxHealthForDamageCalculation));
            float iceToAirplane = WeatherConditions[era][wc][1] * (2 - (health / maxHealthForDamageCalculation));

            // The era factor is applied on top of the table values. Each call subtracts health and
            // adds ice once, so the effect builds up with every call.
            if (era == Era.Pioneers)
            {
                airplane.Health -= damageToAirplane;
                airplane.AmountOfIce += iceToAirplane;
            }
            else if (era == Era.Global)
            {
                airplane.Health -= damageToAirplane * 1.3f;
                airplane.AmountOfIce += iceToAirplane * 1.5f;
            }
            else if (era == Era.Jet)
            {
                airplane.Health -= damageToAirplane * 1.7f;
                airplane.AmountOfIce += iceToAirplane * 1.7f;
            }
            else if (era == Era.Modern)
            {
                airplane.Health -= damageToAirplane * 2.1f;
                airplane.AmountOfIce += iceToAirplane * 2f;
            }
        }
    }

    /// <summary>
    /// Returns a triangle from 0 up to 1 and back to 0 over the first `range` fraction of each
    /// cycle, and 0 elsewhere. For time 30, offset 0, range .25 and duration 480: 30/480 = .0625,
    /// which is below .125, so the result is .5. For time 300 with offset .5: frac(.625 + .5) =
    /// .125, giving 1.
    /// </summary>
    private float GetHemisphereLerp(float time, float offset, float range, float duration)
    {
        float lerpValue = ((time / duration) + offset);
        // Taking the fractional part wraps any time, including negative values, into [0, 1), so
        // the cycle repeats every `duration`.
        float lerpFrac = lerpValue - (Mathf.Floor(lerpValue));

        float value = lerpFrac;

        float halfRange = range / 2;
        if (value < range)
        {            
            if (value < halfRange)
            {
                return value / halfRange;
            }
            else
            {
                return 1f - (value - halfRange) / halfRange;
            }
        }

        return 0;
    }
}
