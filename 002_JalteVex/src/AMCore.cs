/*
 * Builds one shared hub of scene references and hands it out. The Instance getter creates the
 * object on first read, and construction runs Init, which looks up each manager component, builds
 * the seven group objects (each does its own lookups), finds the UI, and sets up the backend
 * client and a dispatcher helper. SetDirty only raises a static flag; the next Instance read
 * re-runs Init on the existing object, so fields are looked up again while the backend client is
 * kept. Read fields through Instance each time rather than holding old references across a reload.
 */
using System;
using JalteVex.RALTAVEL.AMCore;
using TalriNix.Threading;
using TalriNix;
using ClientTester;
using BRAROZA;
using UnityEngine;

public class AMCore
{
    /// <summary>
    /// Set by SetDirty and cleared by the Instance getter after it re-runs Init; being static, it
    /// applies to whichever instance is current.
    /// </summary>
    static bool _isDirty;

    private static AMCore _instance;
    /// <summary>
    /// If the flag is raised before the first read, Init runs twice: once from the constructor and
    /// again in this getter.
    /// </summary>
    public static AMCore Instance
    {
        get
        {
            if (_instance == null)
                _instance = new AMCore();
            if (_isDirty)
            {
                _instance.Init();
                _isDirty = false;
            }
            return _instance;
        }
    }

    public static void SetDirty()
    {
        Log.DoWarning(DebugPriority.HIGH, "WARNING: AMCORE SET DIRTY!");
        _isDirty = true;
    }

    public AMCore()
    {
        this.Init();
    }

    /// <summary>
    /// Dropping the static reference makes the next Instance read construct a new AMCore, and that
    /// new object also creates a new backend client because the property belongs to the instance.
    /// </summary>
    private void OnBeforeLoad(MonoBehaviour sender)
    {
        _instance = null;
    }

    public ControllersGroup controllers;
    public StoreGroup store;
    public LibrariesGroup libraries;
    public ViewsGroup views;
    public SettingsGroup settings;
    public WorldEventsGroup worldEvents;
    public VisualizersGroup visualizers;

    //Managers
    public WorldData worldData;
    public InventoryData inventoryData;
    public WorldPopulator worldPopulator;
    public AirportPopulator airportPopulator;
    public GameLayerManager gameLayerManager;
    public WorldInputManager worldInputManager;
    public RouteWizard routeWizard;
    public WeatherManager weatherManager;
    public Airport airportManager;
    public ObjectiveManager objectiveManager;
    public AchievementManager achievementManager;
    public TutorialManager tutorialManager;
    public HistoryManager historyManager;
    public Autoplay autoPlay;
    public UI UI;

    public ChickenBackendClient BackendClient { get; private set; }


    public DispatcherInvoker dispatcherInvoker;

    private void Init()
    {
        worldData = GameObjectHelper.FindHiddenObjectOfType<WorldData>();
        inventoryData = GameObjectHelper.FindHiddenObjectOfType<InventoryData>();
        worldPopulator = GameObjectHelper.FindHiddenObjectOfType<WorldPopulator>();
        airportPopulator = GameObjectHelper.FindHiddenObjectOfType<AirportPopulator>();
        airportManager = GameObjectHelper.FindHiddenObjectOfType<Airport>();
        gameLayerManager = GameObjectHelper.FindHiddenObjectOfType<GameLayerManager>();
        worldInputManager = GameObjectHelper.FindHiddenObjectOfType<WorldInputManager>();
        routeWizard = GameObjectHelper.FindHiddenObjectOfType<RouteWizard>();
        weatherManager = GameObjectHelper.FindHiddenObjectOfType<WeatherManager>();
        objectiveManager = GameObjectHelper.FindHiddenObjectOfType<ObjectiveManager>();
        achievementManager = GameObjectHelper.FindHiddenObjectOfType<AchievementManager>();
        tutorialManager = GameObjectHelper.FindHiddenObjectOfType<TutorialManager>();
        historyManager = GameObjectHelper.FindHiddenObjectOfType<HistoryManager>();
        autoPlay = GameObjectHelper.FindHiddenObjectOfType<Autoplay>();

        //Groups
        settings = new SettingsGroup();
        store = new StoreGroup();
        controllers = new ControllersGroup();
        libraries = new LibrariesGroup();
        views = new ViewsGroup();
        visualizers = new VisualizersGroup();
        worldEvents = new WorldEventsGroup();

        this.UI = GameObjectHelper.FindHiddenObjectOfType<UI>();

		// Only the first Init on an instance creates the client; a re-init after SetDirty keeps
		// the same client and its Dispatcher.
		if(BackendClient == null)
		{		
	        BackendClient = new ChickenBackendClient(BuildParameters.BackendURL);
	        BackendClient.Dispatcher = new Dispatcher();
		}
			
		// Reuses any existing invoker, or else adds one to a new GameObject marked
		// DontDestroyOnLoad, so it survives scene loads and a later Init finds it instead of
		// adding another.
		dispatcherInvoker = UnityEngine.Object.FindObjectOfType<DispatcherInvoker>();
        if (dispatcherInvoker == null)
        {
            GameObject dii = new GameObject("Dispatcher Update Helper");
            dispatcherInvoker = dii.AddComponent<DispatcherInvoker>();
			
			GameObject.DontDestroyOnLoad(dii);
        }
    }
}
