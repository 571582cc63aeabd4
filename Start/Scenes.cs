// The scenes of the game, as the shortest code that creates the objects the game looks up in them (Unity loads them
// from scene files, which don't ship). Inspector values come from Resources/SceneData/<Class>.json, populated into
// the component's serialized fields; references left empty get the stand-in's placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using BackendStandIn;

public static class Scenes
{
    // Resources beside the start's assembly (the exe's folder, or a test's output folder; CodeBase, as a test runner
    // may run a shadow copy).
    public static string ResourcesFolder
    {
        get { return Path.Combine(Path.GetDirectoryName(new Uri(typeof(Scenes).Assembly.CodeBase).LocalPath), "Resources"); }
    }

    // Points the host at the save folder, forgets any earlier run, registers the scenes and loads the first one;
    // the caller then runs Host.Frame / Host.Run.
    public static void Boot(string saveFolder)
    {
        Host.Reset();
        // The game's service locators look the objects up again (on a boot after another in this process, their
        // statics still hold the ended run's), as in a new process.
        AMCore.SetDirty();
        DalneRix.SetDirty();
        // The game's server: the stand-in on loopback, where the BACKEND_URL setting points the client.
        Environment.SetEnvironmentVariable("BACKEND_URL", BackendServer.Start(Encryption.EncryptData, Encryption.DecryptData).Url);
        Host.ResourcesPath = ResourcesFolder;
        Host.PersistentDataPath = saveFolder;
        Host.PrefsPath = Path.Combine(saveFolder, "prefs.txt");
        Host.ResourceTypes["Sounds/"] = typeof(AudioClip);
        // The project's physics layer that the game names: the globe's surface.
        LayerNames.Set(9, "Earth");
        // Run-time references that the scene holds empty (set when a connection is selected or inspected, a settings tab shown).
        Host.NoPlaceholders.Add("ConnectionInspectorView.Bridge");
        Host.NoPlaceholders.Add("PassengerConnectionVisualizer.selectedBridge");
        // Set when the airport layer first loads its slot template.
        Host.NoPlaceholders.Add("Airport.airportSlotsGO");
        Host.NoPlaceholders.Add("SettingsView.currentTab");
        // A component that the game adds at run time (SocialNetworkingManager adds Gigya): no inspector values.
        Host.NoPlaceholders.Add("Gigya");
        // The views' widgets: each view has its own.
        Host.OwnPlaceholders.UnionWith(new[] { "BuyButton", "InventoryStatusBarView", "TutorialViewContainer", "TouchDownButton",
            "AirplaneInspectorDestinationItemProfitItem", "ConnectionInspectorGateView", "ShopItemPhotoView", "BuildingItemPhotoView",
            "SaveGameView", "SettingsTabButton", "BuildingShopItem" });
        // The sprites of a status bar (one per step) and the advisor's portraits.
        Host.PlaceholderAssets["InventoryStatusBarView.images"] = 6;
        Host.PlaceholderAssets["TutorialView.stewardesSprites"] = 3;
        Register();
        SceneManager.LoadScene(SceneTransitionManager.SceneName_ResolutionChanger);
    }

    // Writes a line to the console whenever the boot reaches a new step: the scene, the transition state, the
    // populated world, the game clock and the save file (the game's own log is quiet in a release build).
    public static void LogSteps()
    {
        string last = null;
        DateTime? saved = null;
        Host.FrameUpdate += () =>
        {
            if (Time.frameCount % 10 != 0) return;
            SceneTransitionManager transition = UnityEngine.Object.FindObjectOfType<SceneTransitionManager>();
            WorldPopulator populator = UnityEngine.Object.FindObjectOfType<WorldPopulator>();
            WorldData world = UnityEngine.Object.FindObjectOfType<WorldData>();
            string step = "scene " + SceneManager.GetActiveScene().name
                + (transition ? ", transition " + transition.currentScene + (transition.isBusy ? " (busy)" : "") : "")
                + (populator && populator.IsComplete ? ", world populated with " + world.airports.Count + " airports" : "")
                + ", game time " + GameTime.CurrentTimeStatus;
            if (step != last) Console.WriteLine("Start: " + (last = step));
            string save = Path.Combine(Host.PersistentDataPath, SaveGameManager.SavePackageKey_Resume);
            DateTime time = File.Exists(save) ? File.GetLastWriteTimeUtc(save) : DateTime.MinValue;
            if (saved == null && time != DateTime.MinValue) Console.WriteLine("Start: save found: " + save);
            else if (saved != null && time != saved) Console.WriteLine("Start: save written: " + save);
            saved = time;
        };
    }

    public static void Register()
    {
        Host.RegisterScene(SceneTransitionManager.SceneName_ResolutionChanger, ResolutionChanger);
        Host.RegisterScene(SceneTransitionManager.SceneName_MainMenu, MainMenu);
        Host.RegisterScene(SceneTransitionManager.SceneName_LoadScene, LoadScene);
        Host.RegisterScene(SceneTransitionManager.SceneName_GameScene, GameScene);
        Host.RegisterScene(SceneName_Airshow, Airshow);
    }

    // The first scene: the splash and the managers that persist through every scene.
    public static void ResolutionChanger()
    {
        Add<global::ResolutionChanger>(new GameObject("ResolutionChanger"));
        Add<SplashScreen>(new GameObject("SplashScreen"));

        Add<SceneTransitionManager>(new GameObject("SceneTransitionManager"));
        Add<LoadingSceneView>(new GameObject("LoadingSceneView", typeof(RectTransform))).transform.SetParent(GameObject.Find("SceneTransitionManager").transform, false);
        foreach (Type t in new[] { typeof(SaveGameManager), typeof(DebugMaster), typeof(SimpleAudioManager), typeof(TextureResourceLoader),
            typeof(TextureUtility), typeof(SocialSharingManager),
            typeof(BlueSquareManager), typeof(BlueSquareAEManager), typeof(PlatformPerformanceWatchdog), typeof(RateThisApp) })
            Add(new GameObject(t.Name), t);
        // The debug console (hidden until its gesture).
        Add<DebugView>(new GameObject("DebugView", typeof(RectTransform)));
        Add<TextUtility>(new GameObject("TextUtility", typeof(Camera)));
        Add<SocialNetworkingManager>(new GameObject("SocialNetworkingManager", typeof(SocialTradingManager)));
        Add<FingerGestureManager>(new GameObject("FingerGestureManager", typeof(DragRecognizer), typeof(PinchRecognizer),
            typeof(TwistRecognizer), typeof(TapRecognizer), typeof(LongPressRecognizer)));
    }

    public static void MainMenu()
    {
        Add<global::MainMenu>(new GameObject("MainMenu"));
    }

    // The airshow's own scene (no code of the game names it): its music, the path animation, and one step of the
    // show, an airplane flown along a path, with its trail.
    public const string SceneName_Airshow = "Airshow";

    public static void Airshow()
    {
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject show = new GameObject("AirshowManager", typeof(AudioSource));
        show.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/Music/Airshow");
        show.GetComponent<AudioSource>().loop = true;
        Child(show, "Paths", typeof(Animation));
        AirshowManager manager = Add<AirshowManager>(show);
        Set(manager, "Particles", Child(prefabs, "Particles"));
        manager.sequence = new AirshowSequence { Items = new[] { new AirshowSequenceItem { Type = AirshowSequenceType.Flyby1,
            Airplanes = new[] { Child(prefabs, "Airplane") }, RootObjects = new[] { Child(show, "Path").transform } } } };
    }

    // An empty bridge between the menu and the game.
    public static void LoadScene()
    {
    }

    public static void GameScene()
    {
        // Its Awake marks AMCore dirty, so that the game scene's objects find each other.
        Add<SceneResourceLoader>(new GameObject("SceneResourceLoader"));
        // The store (kept from here on): its billing answers, such as purchases paid but not yet granted, reach the
        // game's inventory, which hooks them up in Start and grants them once the world is populated.
        Add<StoreManager>(new GameObject("StoreManager"));
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        GameObject managers = new GameObject("Managers");
        foreach (Type t in new[] { typeof(WorldData), typeof(InventoryData), typeof(WorldPopulator),
            typeof(GameLayerManager), typeof(WorldInputManager), typeof(RouteWizard), typeof(WeatherManager), typeof(ObjectiveManager),
            typeof(AchievementManager), typeof(TutorialManager), typeof(HistoryManager), typeof(Autoplay), typeof(WorldEventManager),
            typeof(AirplaneSaleManager), typeof(HardCurrencySaleManager), typeof(StoreTemplateHelper), typeof(DayNightManager),
            typeof(ObjectiveInterface), typeof(GameTimer), typeof(LocalNotificationHelper), typeof(FlyAirplane) })
            Child(managers, t);
        // The stress testers that the debug options use.
        GameObject testers = new GameObject("Testers");
        foreach (Type t in new[] { typeof(AirplaneStressTester), typeof(ConnectionStressTester), typeof(PassengerStressTester) })
            Child(testers, t);
        // The store preview, with what it finds by name: its camera, the points a model stands on (in the air, on the
        // floor), the decors behind the models and the buy and sell effects.
        GameObject preview = Child(managers, typeof(RenderToTextureViewer)).gameObject;
        Child(preview, "RenderToTextureCamera", typeof(Camera));
        Child(preview, "SnapPointAir");
        Child(preview, "SnapPointFloor");
        GameObject decors = Child(preview, "Decors");
        foreach (string decor in new[] { "AirplaneDefault", "AirplaneUnlocked", "BuildingDefault", "BuildingUnlocked", "AirportsForSale", "AirportsSold", "MiscDefault" })
            Child(decors, "Decor_" + decor);
        GameObject effects = Child(preview, "ParticleEmitters");
        foreach (string effect in new[] { "BuyItemParticleEmitter", "SellItemParticleEmitter" })
            Child(Child(effects, effect), "particles", typeof(ParticleSystem));
        // The airport layer: the populator finds the airport, its path finder and the scenery on its own object.
        GameObject airportLayer = Child(managers, "AirportLayer");
        Add<Airport>(airportLayer);
        Add<AStarManager>(airportLayer);
        Add<AirportPopulator>(airportLayer);
        Child(airportLayer, typeof(ModularAirportManager));

        GameObject controllers = new GameObject("Controllers");
        foreach (Type t in new[] { typeof(AirportsController), typeof(AirportEntityController), typeof(AirplanesController),
            typeof(PassengersController), typeof(WorldCameraController), typeof(AirportCameraController), typeof(WorldAudioController),
            typeof(AirportAudioController) })
            Child(controllers, t);

        GameObject settings = new GameObject("Settings");
        foreach (Type t in new[] { typeof(WaveGeneratorSettings), typeof(FinancialSettings), typeof(PassengerStateSettings),
            typeof(AirplaneStateSettings), typeof(HumanActivitySettings), typeof(GameStatsSettings), typeof(AdvertisementSettings) })
            Child(settings, t);

        GameObject libraries = new GameObject("Libraries");
        foreach (Type t in new[] { typeof(SharedInfoLibrary), typeof(WorldEventLibrary), typeof(AirportGUILibrary), typeof(AEStoreLibrary) })
            Child(libraries, t);
        // Prefabs: templates under an inactive root, out of the running scene, as assets are.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        FXLibrary fx = (FXLibrary)Child(libraries, typeof(FXLibrary));
        fx.WorldAirportPin = Child(prefabs, "WorldAirportPin");
        GameObject pin = Child(fx.WorldAirportPin, "r_Pin", typeof(Animation));
        Child(pin, "r_AirportIcon_buy");
        Child(pin, "airportIcon", typeof(MeshRenderer));
        foreach (string pool in new[] { "WorldAirplanePool", "AirportAirplanePool", "AirportVehiclePool", "AirportEntitiePool",
            "StoreAirplanePool", "StoreMiscPool" })
        {
            GameObject go = new GameObject(pool);
            go.transform.SetParent(libraries.transform, false);
            Add<PrefabPool>(go, pool);
        }

        GameObject visualizers = new GameObject("Visualizers");
        foreach (Type t in new[] { typeof(AirportIconsView), typeof(PassengerConnectionVisualizer), typeof(PassengerBoosterVisualizer),
            typeof(AirportHighlighter), typeof(GlobeVisualStateHandler), typeof(WorldActivityNotifier) })
            Child(visualizers, t);
        // The debug overlays: off until the debug options turn them on.
        foreach (Type t in new[] { typeof(GameTimeDebugView), typeof(AirplanesDebugView), typeof(PassengersDebugView) })
            ((Behaviour)Child(visualizers, t)).enabled = false;

        // The UI; its views come as placeholders, but for these that need more on their objects.
        GameObject ui = new GameObject("UI", typeof(RectTransform), typeof(Canvas));
        // Views with inspector values that the jobs need: the reward items by type (RewardView.json), the objective
        // poster's aspect fitter.
        Add<RewardView>(Child(ui, "RewardView", typeof(RectTransform)));
        ObjectiveOverlayView overlay = Add<ObjectiveOverlayView>(Child(ui, "ObjectiveOverlayView", typeof(RectTransform)));
        Set(overlay, "objectiveImage", Child(overlay.gameObject, "objectiveImage", typeof(RectTransform), typeof(Image), typeof(AspectRatioFitter)).GetComponent<Image>());
        // The hard-currency shop's pack slots, filled in order with the library's hard-currency packs.
        SpecialShopView specialShop = Add<SpecialShopView>(Child(ui, "SpecialShopView", typeof(RectTransform)));
        Set(specialShop, "itemList", new List<HardCurrencyShopItem> {
            Add<HardCurrencyShopItem>(Child(specialShop.gameObject, "HardCurrencyShopItem1", typeof(RectTransform))),
            Add<HardCurrencyShopItem>(Child(specialShop.gameObject, "HardCurrencyShopItem2", typeof(RectTransform))) });
        // The settings window with its tabs (it gathers its child tabs).
        GameObject settingsView = Child(ui, "SettingsView", typeof(RectTransform));
        foreach (Type t in new[] { typeof(ProfileSettingsTab), typeof(OptionsSettingsTab), typeof(GiftSettingsTab), typeof(GameServicesSettingsTab),
            typeof(AboutSettingsTab), typeof(NewsSettingsTab) })
            Child(settingsView, t);
        // The volume slider steps through the four sound levels; a score row holds its two labels.
        Slider volume = Child(settingsView.transform.Find("OptionsSettingsTab").gameObject, "SoundLevelSlider", typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        volume.maxValue = (int)global::Settings.SoundLevel.HIGH;
        volume.wholeNumbers = true;
        Set(settingsView.GetComponentInChildren<OptionsSettingsTab>(true), "SoundLevelSlider", volume);
        GameObject scoreRow = Child(settingsView.transform.Find("GameServicesSettingsTab").gameObject, "templateListItem", typeof(RectTransform));
        Child(scoreRow, "r_Label", typeof(RectTransform), typeof(Text));
        Child(scoreRow, "r_Value", typeof(RectTransform), typeof(Text));
        Set(settingsView.GetComponentInChildren<GameServicesSettingsTab>(true), "templateListItem", scoreRow);
        Add<SettingsView>(settingsView);
        // The statistics screen fades with its canvas group; its list shows one tab object at a time, cloned from this
        // template, whose rows are laid out by their cells' layout elements.
        GameObject statistics = Child(ui, "StatisticsView", typeof(RectTransform), typeof(CanvasGroup), typeof(StatisticsView));
        GameObject statisticsList = Child(statistics, "statisticsList", typeof(RectTransform), typeof(StatisticsListView));
        StatisticsList statisticsTab = Child(statisticsList, "templateTab", typeof(RectTransform), typeof(StatisticsList)).GetComponent<StatisticsList>();
        statisticsTab.container = statisticsTab.gameObject;
        statisticsTab.listItem = Child(statisticsTab.gameObject, "listItem", typeof(RectTransform), typeof(StatisticsListItem)).GetComponent<StatisticsListItem>();
        Set(statisticsTab.listItem, "fieldTemplate", Child(statisticsTab.listItem.gameObject, "fieldTemplate", typeof(RectTransform), typeof(LayoutElement), typeof(StatisticsListField)).GetComponent<StatisticsListField>());
        Add<UI>(ui);
        // The building shop, and beside it its upgrade popup (it starts with the scene and hides itself).
        Child(ui, "BuildingShopView", typeof(RectTransform), typeof(CanvasGroup), typeof(BuildingShopView));
        Child(ui, "BuildingUpgradePopupView", typeof(RectTransform), typeof(BuildingUpgradePopupView));
        Child(ui, "BuildingInventoryView", typeof(RectTransform), typeof(Image), typeof(BuildingInventoryView));
        Child(ui, "ObjectiveView", typeof(RectTransform), typeof(CanvasGroup), typeof(ObjectiveView));
        GameObject inspector = Child(ui, "AirportInspectorView", typeof(RectTransform), typeof(AirportInspectorView), typeof(WorldLevelBehaviour), typeof(AirportLevelBehaviour));
        inspector.GetComponent<WorldLevelBehaviour>().enabled = inspector.GetComponent<AirportLevelBehaviour>().enabled = false;
        AirplaneInventoryView inventory = Child(ui, "AirplaneInventoryView", typeof(RectTransform), typeof(Image), typeof(AirplaneInventoryView)).GetComponent<AirplaneInventoryView>();
        Set(inventory, "airplaneTabButton", Child(inventory.gameObject, "airplaneTabButton", typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>());
        Set(inventory, "idleTabButton", Child(inventory.gameObject, "idleTabButton", typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>());
        Child(ui, "AirplaneShopView", typeof(RectTransform), typeof(CanvasGroup), typeof(AirplaneShopView));
        // The airplane inspector's route stop (the template of its route list): the arrow to the next stop stretches
        // with a layout element and is drawn by an image.
        AirplaneInspectorDestinationItem stop = Child(ui, "AirplaneInspectorDestinationItem", typeof(RectTransform), typeof(AirplaneInspectorDestinationItem)).GetComponent<AirplaneInspectorDestinationItem>();
        Set(stop, "arrowTransform", Child(stop.gameObject, "arrow", typeof(RectTransform), typeof(LayoutElement)).transform);
        Child(stop.transform.Find("arrow").gameObject, "image", typeof(RectTransform), typeof(Image));
        // The connection inspector's two gate views, each with its ticket price slider over the five price steps, and
        // its three boost buttons, each with the management view that shows when its boost is ready again.
        ConnectionInspectorView connectionInspector = Child(ui, "ConnectionInspectorView", typeof(RectTransform), typeof(ConnectionInspectorView)).GetComponent<ConnectionInspectorView>();
        foreach (string side in new[] { "leftGateView", "rightGateView" })
        {
            ConnectionInspectorGateView gateView = Child(connectionInspector.gameObject, side, typeof(RectTransform), typeof(ConnectionInspectorGateView)).GetComponent<ConnectionInspectorGateView>();
            Slider ticketPrice = Child(gateView.gameObject, "ticketPriceSlider", typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
            ticketPrice.minValue = 0;
            ticketPrice.maxValue = 4;
            ticketPrice.wholeNumbers = true;
            Set(gateView, "ticketPriceSlider", ticketPrice);
            string[] boostButtons = { "increaseOccupancyButton", "decreaseOccupancyButton", "increaseHappinessButton" };
            PassengerBoosterVisualizer.PassengerBoosterType[] boosts = { PassengerBoosterVisualizer.PassengerBoosterType.fastForward,
                PassengerBoosterVisualizer.PassengerBoosterType.sleep, PassengerBoosterVisualizer.PassengerBoosterType.present };
            for (int i = 0; i < boosts.Length; i++)
            {
                BuyButton boost = Child(gateView.gameObject, boostButtons[i], typeof(RectTransform), typeof(Image), typeof(Button), typeof(BuyButton)).GetComponent<BuyButton>();
                Set(gateView, boostButtons[i], boost);
                ConnectionInspectorGateManagementView management = Child(boost.gameObject, "management", typeof(RectTransform), typeof(ConnectionInspectorGateManagementView)).GetComponent<ConnectionInspectorGateManagementView>();
                Set(management, "boosterType", boosts[i]);
                Set(management, "buyButton", boost);
            }
            Set(connectionInspector, side, gateView);
        }

        // The globe and the objects whose materials GlobeVisualStateHandler finds by name.
        GameObject globe = new GameObject("Globe");
        foreach (string part in new[] { "land", "water", "earthVegetatie", "AtmosphereSpacePlane" })
            Child(globe, part, typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = part };
        // Its surface on the Earth layer, which a tap on a route is cast against.
        globe.layer = LayerMask.NameToLayer("Earth");
        globe.AddComponent<SphereCollider>().radius = GlobeHelper.GlobeRadius;
        visualizers.GetComponentInChildren<PassengerConnectionVisualizer>().EarthLayerMask = LayerMask.GetMask("Earth");
        // The visual managers that follow day and night, the layer and the weather: the space backdrop around the globe,
        // the fog, the shadows, the globe's light, and the camera's weather and era effects.
        Set(Add<AtmosphereController>(new GameObject("Atmosphere")), "earth", globe.transform);
        foreach (Type t in new[] { typeof(FogManager), typeof(ShadowManager), typeof(WeatherMaterialManager) })
            Child(managers, t);
        new GameObject("Directional Light", typeof(AirportLightEnabler));
        Add<WeatherShaderManager>(Camera.main.gameObject);
        Add<ShaderManager>(Camera.main.gameObject);
        // The airport layer's objects, hidden on the globe: the airport camera, which the fog, the shadows and the light follow.
        Set(managers.GetComponentInChildren<GameLayerManager>(), "AirportLayerObjectsToHide",
            new[] { controllers.GetComponentInChildren<AirportCameraController>().gameObject });
        new GameObject("worldAirplane");
        new GameObject("Mouse Gestures");
    }

    // --- helpers ---------------------------------------------------------------------------------------------------

    static Component Child(GameObject parent, Type type)
    {
        return Add(Child(parent, type.Name), type);
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // Sets an inspector reference (a private [SerializeField] field).
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static T Add<T>(GameObject go, string data = null) where T : Component { return (T)Add(go, typeof(T), data); }

    // Adds the component and sets its inspector values from SceneData/<data or class name>.json, if there is one.
    static Component Add(GameObject go, Type type, string data = null)
    {
        Component c = go.AddComponent(type);
        string file = Path.Combine(Path.Combine(ResourcesFolder, "SceneData"), (data ?? type.Name) + ".json");
        if (File.Exists(file)) JsonConvert.PopulateObject(File.ReadAllText(file), c, JsonSettings);
        return c;
    }

    static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
    {
        ContractResolver = new SerializedFieldsResolver(),
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        MissingMemberHandling = MissingMemberHandling.Error,
        Converters = { new Newtonsoft.Json.Converters.StringEnumConverter() },
    };

    // Unity's inspector fields: public or [SerializeField] instance fields, not [NonSerialized]; no properties.
    class SerializedFieldsResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type type)
        {
            List<MemberInfo> fields = new List<MemberInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(GameObject).Assembly;
                if (engine && typeof(UnityEngine.Object).IsAssignableFrom(t)) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (f.IsPublic || (!engine && f.IsDefined(typeof(SerializeField), true)))) fields.Add(f);
            }
            return fields;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty p = base.CreateProperty(member, memberSerialization);
            p.Readable = p.Writable = true;
            return p;
        }
    }
}
