/*
 * Moves the game between its main menu, loading and game scenes, and shows a loading view during
 * each move. The public entry points start coroutines and are refused while isBusy is set.
 * LoadGameScene tears down the previous world, loads the game scene asynchronously, creates a new
 * save or loads the resume save, populates the world and then starts GameTime.
 * DestroyWorldAndLoadMainMenu stops time, saves if asked and then loads the main menu. Both
 * coroutines write progression in stages, and both call SetDirty on AMCore and DalneRix after each
 * scene load.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using JalteVex.Garvavik;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class  SceneTransitionManager : UniqueMonoBehaviour
{
    public enum GameScene
    {
        resolutionChanger,
        mainMenu,
        loadScene,
        gameScene
    }

    public enum GameStartMode
    {
        newGame,
        resumeGame,
        resumeCloudGame
    }



    /// <summary>
    /// Set by Start from the active scene name and updated by the transition code as each scene
    /// load is issued.
    /// </summary>
    public GameScene currentScene { get; private set; }

    /// <summary>
    /// True from the first step of a transition coroutine until its last step, so that overlapping
    /// transitions are refused.
    /// </summary>
    public bool isBusy { get; private set; }
    public delegate void GameSceneLoadEvent(GameStartMode startMode);
    public GameSceneLoadEvent OnGameSceneLoaded;
    public static string SceneName_ResolutionChanger = "ResolutionChanger";
    public static string SceneName_GameScene = "GameScene";
    public static string SceneName_LoadScene = "LoadScene";
    public static string SceneName_MainMenu = "MainMenu";


    [SerializeField]
    private LoadingSceneView loadingSceneView;

    /// <summary>
    /// Written in stages by the coroutines and reset to 0 at the start of each load.
    /// </summary>
    public float progression; // between 0 and 1

    /// <summary>
    /// If the active scene matches none of the four names, currentScene keeps its default, the
    /// first enum value, resolutionChanger.
    /// </summary>
    void Start()
    {
        AMCore.SetDirty();
        DalneRix.SetDirty();

        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (sceneName == SceneName_ResolutionChanger)
            currentScene = GameScene.resolutionChanger;
        if (sceneName == SceneName_MainMenu)
            currentScene = GameScene.mainMenu;
        if (sceneName == SceneName_LoadScene)
            currentScene = GameScene.loadScene;
        if (sceneName == SceneName_GameScene)
            currentScene = GameScene.gameScene;

    }

    /// <summary>
    /// From the resolution changer it loads the menu at once; from the game scene it starts a
    /// coroutine; from the load scene or the menu it does nothing.
    /// </summary>
    public void GotoMainMenu(bool saveGameOnExit)
    {

        if (isBusy)
            return;

        if (currentScene == GameScene.mainMenu)
            return;

        if (currentScene == GameScene.resolutionChanger)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(SceneName_MainMenu);
            AMCore.SetDirty();
            DalneRix.SetDirty();

            currentScene = GameScene.mainMenu;
        }

        if (currentScene == GameScene.gameScene)
            StartCoroutine(DestroyWorldAndLoadMainMenu(saveGameOnExit));

    }

    /// <summary>
    /// Saves the bought hard currency and the shown tutorials, and sets the finished-tutorial flag.
    /// LoadGameScene's newGame branch restores these into the new world and uses overrideCloudSave
    /// to also write a cloud save.
    /// </summary>
    public void StartNewGame(bool freeToPlay, GameSceneLoadEvent callBack = null)
    {
        if (isBusy)
            return;

        if (currentScene == GameScene.loadScene)           
            return;
        
        previousHardCurrencyAmount = AMCore.Instance.inventoryData.BoughtHardCurrency;
        previousShownTutorials = AMCore.Instance.inventoryData.ShownTutorials;
        previousFinishedTutorial = true;

        loadingSceneView.SetHeaderLabelWithKey(createWorldKey);
        freeToPlaySelected = freeToPlay;
        overrideCloudSave = true;
        StartCoroutine(LoadGameScene(GameStartMode.newGame, callBack ) );
    }

    public bool freeToPlaySelected;
    public bool overrideCloudSave;
    private int previousHardCurrencyAmount;
    private List<string> previousShownTutorials = new List<string>();
    private bool previousFinishedTutorial;

    private static string createWorldKey = "CreatingWorldTransition";
    private static string loadingGameKey = "LoadingGameTransition";
    private static string savingGameKey = "SavingGame";

    /// <summary>
    /// Also accepts newGame, which shows the create-world label instead; the carried-over values
    /// set by StartNewGame are not refreshed here.
    /// </summary>
    public void ResumeGame(GameStartMode mode, GameSceneLoadEvent OnLevelLoadComplete = null)
    {

        if (isBusy)
            return;
        
        if (currentScene == GameScene.loadScene)
            return;
        
        if (mode == GameStartMode.resumeCloudGame || mode == GameStartMode.resumeGame)
            loadingSceneView.SetHeaderLabelWithKey(loadingGameKey);
        else
            loadingSceneView.SetHeaderLabelWithKey(createWorldKey);
        
        StartCoroutine(LoadGameScene(mode, OnLevelLoadComplete));
    }

    

    /// <summary>
    /// Progress example: with saving, progression climbs by 0.01 each frame to 0.2. It is then set
    /// to 0.15 and follows 0.2 + 0.8 × async progress, so an async progress of 0.5 gives 0.6.
    /// </summary>
    private IEnumerator DestroyWorldAndLoadMainMenu(bool saveGameOnExit)
    {
        isBusy = true;

        GameTime.Stop();

        loadingSceneView.SetHeaderLabelWithKey(savingGameKey);

        loadingSceneView.Show();
        // Heavy work starts only after the loading view reports it is visible, and the extra
        // end-of-frame waits let the view be drawn first.
        while (!loadingSceneView.Visible)
            yield return new WaitForEndOfFrame();


        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        float startLoadingTime = Time.time;
        progression = 0;

        // save game
        if (saveGameOnExit)
        {
            DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", true);
            while (progression < 0.2f)
            {
                progression += 0.01f;
                yield return new WaitForEndOfFrame();
            }
        }

        yield return new WaitForEndOfFrame();

        // Switches synchronously to the load scene, then tears down the world before the menu
        // loads asynchronously.
        SceneManager.LoadScene(SceneName_LoadScene);
        currentScene = GameScene.loadScene;
        
        ExecuteManhattanProject();
        
        progression = 0.15f;
        
        AsyncOperation async = SceneManager.LoadSceneAsync(SceneName_MainMenu);
        while (!async.isDone)
        {
            yield return new WaitForEndOfFrame();
            progression = 0.2f + (async.progress * 0.8f);
        }
        AMCore.SetDirty();
        DalneRix.SetDirty();


        currentScene = GameScene.mainMenu;

        StopGameAudio();
        
        progression = 1f;

        loadingSceneView.Hide();
        while (loadingSceneView.Visible)
            yield return new WaitForEndOfFrame();

        isBusy = false;
    }


    /// <summary>
    /// Progress stages: 0 to 0.1 in steps of 0.01 per frame, then 0.1 + 0.6 × async progress (0.9
    /// gives 0.64), then 0.7, then steps up to 0.8, and finally 0.8 + 0.2 × population progress.
    /// </summary>
    public IEnumerator LoadGameScene(GameStartMode startMode, GameSceneLoadEvent callBack)
    {
        isBusy = true;

        // Do not perform another World/airport reset on a fresh world/airport map
        bool cleanGameScene = (SceneManager.GetActiveScene().name.Equals("GameScene"));

        #region show loading scene
        loadingSceneView.Show();
        while (!loadingSceneView.Visible)
            yield return new WaitForEndOfFrame();
        #endregion

        #region destroy previous level

        // No need to execute this function when the current scene already is a fresh GameScene
        if (cleanGameScene)
        {
            ExecuteManhattanProject();
        }

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        #endregion

        float startLoadingTime = Time.time;
        progression = 0f;

        #region start loading level
        SceneManager.LoadScene(SceneName_LoadScene);
        currentScene = GameScene.loadScene;

        while (progression < 0.1f)
        {
            progression += 0.01f;
            yield return new WaitForEndOfFrame();
        }

        AsyncOperation async = SceneManager.LoadSceneAsync(SceneName_GameScene);
        while (!async.isDone)
        {
            yield return new WaitForEndOfFrame();
            progression = 0.1f + (async.progress * 0.6f);
        }
        AMCore.SetDirty();
        DalneRix.SetDirty();

        yield return new WaitForEndOfFrame();
        #endregion
        progression = 0.7f;

        yield return new WaitForEndOfFrame();


        // Analyze what kind of game is started
        bool waitForWarning = false;
        switch (startMode)
        { 
            case GameStartMode.newGame:
                BRAROZA.Log.Do(BRAROZA.DebugPriority.MESSAGE, "LoadGameScene: NEW");
                // Create a new save data object
                DalneRix.Instance.saveGameManager.CreateNewSaveMeta();
                //Tell the rankings that I started a new game, so data needs to be overwritten
                DalneRix.Instance.socialNetworkingManager.LoginGiftReceived = false;
                // The flag is cleared when used, so the local-plus-cloud save happens only once
                // for each StartNewGame call; otherwise only the local resume save is written.
                if(overrideCloudSave)
                {
                    overrideCloudSave = false;
                    DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto",false);
                    DalneRix.Instance.saveGameManager.SaveGameToCloud();
                }
                else
                {
                    DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto",true);
                }
                
                // apply starting values
                AMCore.Instance.objectiveManager.activateStartObjectives(freeToPlaySelected);
                // Sets the sale timestamp to the sale start plus the smart-ad sale interval, both
                // expressed in ticks.
                AMCore.Instance.inventoryData.LatestAirplaneSaleTimestamp = AMCore.Instance.store.airplaneSaleManager.GetSaleStartTimestamp() + AMCore.Instance.settings.advertisement.GetIntervalTimeSpan(AdvertisementSettings.SmartAdType.smartAd_AirplaneSale).Ticks;;

                
                // Restores the values captured in StartNewGame into the newly created inventory.
                AMCore.Instance.inventoryData.AddHardCurrency(previousHardCurrencyAmount, true);
                AMCore.Instance.inventoryData.ShownTutorials = previousShownTutorials;
                AMCore.Instance.inventoryData.HasFinishedTutorial = previousFinishedTutorial;

                // Turns off the first active objective and turns on the first one whose year is
                // 1920, then grants the story-mode start capital. First throws
                // InvalidOperationException if no objective matches.
                if (previousFinishedTutorial && !freeToPlaySelected)
                {
                    var oldObjective = AMCore.Instance.objectiveManager.objectiveContent.objectives.First(o => o.active == true);
                    var newObjective = AMCore.Instance.objectiveManager.objectiveContent.objectives.First(o => o.year == 1920);
                    oldObjective.active = false;
                    newObjective.active = true;

                    AMCore.Instance.objectiveManager.OnObjectiveNew(newObjective);
                
                    AMCore.Instance.inventoryData.ChangeSoftCurrency(GameParameters.STORY_MODE_START_CAPITAL, true, ChangeSoftCurrencyType.generic, 2014);
                    AMCore.Instance.inventoryData.AddHardCurrency(GameParameters.STORY_MODE_START_CAPITAL_SPECIAL, false);
                }
                
                // Clears the carried values, so a later newGame started through ResumeGame carries
                // nothing over.
                previousHardCurrencyAmount = 0;
                previousShownTutorials = new List<string>();
                previousFinishedTutorial = false;
                
                break;

            default:
                // resume from local SaveData
                BRAROZA.Log.Do(BRAROZA.DebugPriority.MESSAGE, "LoadGameScene: RESUME");
                // Both resume modes take this branch and load the save stored under the resume
                // key.
                DalneRix.Instance.saveGameManager.LoadSaveGameFromStorage(SaveGameManager.SavePackageKey_Resume);
                break;
        }

        if (waitForWarning)
            yield return new WaitForSeconds(6f);
        
        // START AUTO SAVE
        DalneRix.Instance.saveGameManager.StartAutoSave();
        
        while (progression< 0.8f)
        {
            progression += 0.01f;
            yield return new WaitForEndOfFrame();
        }
        
        AMCore.Instance.worldPopulator.PopulateWorld(
            false,
            true);
        // Polls the populator once per frame until it reports completion, mapping its progress
        // into the last fifth of the bar.
        while (!AMCore.Instance.worldPopulator.IsComplete)
        {
            progression = 0.8f+(AMCore.Instance.worldPopulator.Progress*0.2f);
            yield return new WaitForEndOfFrame();
        }

        
        yield return new WaitForEndOfFrame();
        
        AMCore.Instance.gameLayerManager.SetAirportLayerEnabled(false); // set airport view to state disabled
        
        yield return new WaitForEndOfFrame();

        
        GameTime.SetNormal();

        yield return new WaitForEndOfFrame();

        Analytics.ReadyToGenerateDefaultParameters();
        
        StopMainMenuAudio();
        
        GameTime.SetNormal();
        // Starts game time only after the world is populated; Start does nothing if time is
        // already running.
        GameTime.Start();
        currentScene = GameScene.gameScene;
        
        progression = 1f;

        loadingSceneView.Hide();
        while (loadingSceneView.Visible)
            yield return new WaitForEndOfFrame();
        
        DalneRix.Instance.saveGameManager.InitiateCloudOnce();

        // Done!
        isBusy = false;

        // The callback and then the event run after isBusy is cleared, so either one may start
        // another transition.
        if (callBack != null)
            callBack(startMode);

        if (OnGameSceneLoaded != null)
            OnGameSceneLoaded(startMode);

    }



    /// <summary>
    /// Names of scene objects that ExecuteManhattanProject finds with GameObject.Find and destroys;
    /// a missing name is skipped.
    /// </summary>
    private string[] postApocalypseCleaning = new string[] { "Mouse Gestures" };

    /// <summary>
    /// Tears down world state: destroys the listed objects, resets the tech tree, marks AMCore and
    /// DalneRix dirty, stops auto-save and game time, and then raises OnWorldDestroyedBubble.
    /// </summary>
    public void ExecuteManhattanProject()
    {
        // when destroying and restarting world, make sure these objects don't exist anymore
        foreach (string removeObjectName in postApocalypseCleaning)
        {
            GameObject removeObject = GameObject.Find(removeObjectName);
            if (removeObject != null)
                Destroy(removeObject);
        }

        TechtreeManager.Instance.ResetToIdentity();
        AMCore.SetDirty();
        DalneRix.SetDirty();
        DalneRix.Instance.saveGameManager.StopAutoSave();
        GameTime.Stop();

        if (OnWorldDestroyedBubble != null)
            OnWorldDestroyedBubble(this);
    }


    /// <summary>
    /// Kills the airport, shared and world sound channels, each with an argument of 1.
    /// </summary>
    private void StopGameAudio()
    {
        DalneRix.Instance.simpleAudioManager.KillSoundChannel(AEAudioChannel.airportLayer, 1f);
        DalneRix.Instance.simpleAudioManager.KillSoundChannel(AEAudioChannel.sharedLayers, 1f);
        DalneRix.Instance.simpleAudioManager.KillSoundChannel(AEAudioChannel.worldLayer, 1f);
    }

    private void StopMainMenuAudio()
    {
        DalneRix.Instance.simpleAudioManager.KillSoundChannel(AEAudioChannel.mainMenu, 1f);
    }

    /// <summary>
    /// Raised at the end of ExecuteManhattanProject, with this manager as the argument.
    /// </summary>
    public AMEvent OnWorldDestroyedBubble;
}
