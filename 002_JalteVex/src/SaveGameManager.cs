/*
 * Saves and restores the running game. It gathers world, inventory, objective, history and
 * purchase data into one package, serialises it to a string, compresses it, and writes it with a
 * metadata record under a resume key. Before each write it copies the previous files to backup
 * keys, and it restores those backups when packaging or loading fails. Quitting, pausing, losing
 * focus, a timed autosave coroutine and a manual coroutine all lead to SaveGameToStorage. Each
 * save then downloads the CloudOnce copy and compares save IDs and timestamps, which either
 * uploads the local files or asks the player through a conflict popup; active-flags keep cloud
 * loads and uploads from overlapping.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System.Text;
using System.IO;
using JalteVex.Garvavik;
using CloudOnce;
using BRAROZA;
using LZ4;

/// <summary>
/// A single scene component, so Unity delivers the application lifecycle callbacks and runs its
/// coroutines; LoadSaveGameFromStorage itself reaches the instance as
/// DalneRix.Instance.saveGameManager.
/// </summary>
public class SaveGameManager : UniqueMonoBehaviour
{
    #region PROPERTIES

    /// <summary>
    /// Guard for StartAutoSave and the loop condition of AutoSaveRoutine; clearing it ends the loop
    /// only when the routine next reaches the top of its while, after any wait and save already in
    /// progress.
    /// </summary>
    private bool autoSaveStarted;
    private bool autosaving;
    /// <summary>
    /// When set, the next successful cloud load opens the conflict popup even when the metadata
    /// agree; CloudGameLoaded clears it, so it applies to one load only.
    /// </summary>
    public bool ForceCloudConflict;

    /// <summary>
    /// Passed to every PersistableDataEncoder.EncodeDataPackage call here, so the real save, the
    /// size breakdown and PrintSize all encode properties the same way.
    /// </summary>
    public bool includeProperties = true;
    /// <summary>
    /// Gate for the three lifecycle saves (quit, pause, focus loss); autosave and manual saves do
    /// not check it.
    /// </summary>
    public bool SaveOnExitEnabled = true;
    public bool showDebugControls;
    /// <summary>
    /// Running text log: ExecutePackageSaveGameString resets it at the start of each packaging run,
    /// later steps and the backup helpers (passed by ref) append to it, and error messages and the
    /// debug panel print it.
    /// </summary>
    private string errorLog = string.Empty;
    /// <summary>
    /// Metadata plus raw save string from the latest SaveGameToStorage call, shown in the first
    /// debug column; it is set even when the write itself is skipped.
    /// </summary>
    private string debugSavedString;
    /// <summary>
    /// Decompressed string from the last load that got past decompression, shown in the second
    /// debug column.
    /// </summary>
    private string debugLoadedString;

    /// <summary>
    /// Scroll positions and collapse state of the debug panel, kept in fields because IMGUI
    /// rebuilds the layout on every OnGUI call.
    /// </summary>
    private Vector2 catchErrorScroll = Vector2.zero;
    private Vector2 saveScroll = Vector2.zero;
    private Vector2 loadScroll = Vector2.zero;
    private bool windowExpand = true;

    /// <summary>
    /// Seconds between autosave cycles; StartAutoSave passes it to AutoSaveRoutine, which waits
    /// that long with WaitForSeconds before each save attempt.
    /// </summary>
    private int AutoSaveInterval = 300;

    #region CLOUD
    private string logPrefix = "[SaveGameManager] ";
    /// <summary>
    /// Re-entry guards: CloudSaveIsActive holds from SaveGameToCloud until CloudGameSaved, and
    /// CloudLoadIsActive holds from CheckCloudGame until the load is resolved, which for a conflict
    /// means until the player answers the popup.
    /// </summary>
    private bool CloudSaveIsActive;
    private bool CloudLoadIsActive;
    /// <summary>
    /// The last metadata pair compared by IsSavegameConflict; the conflict popup and
    /// MetaDataToConsole read them afterwards, and CloudGameSaved replaces CloudMetaData with what
    /// was just uploaded.
    /// </summary>
    private SaveGameMetaData LocalMetaData;
    private SaveGameMetaData CloudMetaData;
    /// <summary>
    /// While false, CloudIsAvailable demands a local-area network connection, so cloud work is
    /// skipped on mobile data.
    /// </summary>
    private bool saveToCloudOnCellular = false;
    /// <summary>
    /// Kept so OnConfirmCloudPopup can close the popup it answered.
    /// </summary>
    private BasePopup CloudSaveConflictPopup;
    /// <summary>
    /// Set by SaveGameToStorage when the Base64 form of the compressed save exceeds bigSaveLimit;
    /// SaveGameToCloud then uploads only the metadata, and PackageMetaData records the flag in
    /// BigSave.
    /// </summary>
    private bool bigSaveGame = false;
    /// <summary>
    /// While true, CheckCloudGame returns without starting a download.
    /// </summary>
    private bool waitingForBigSaveGame = false;
    /// <summary>
    /// PlayerPrefs key whose presence alone disables automatic cloud sign-in; the stored value is
    /// never read.
    /// </summary>
    private string DisableAutoSignInKey = "DisableAutoSignInCloud";
    /// <summary>
    /// Holds the ID generated by CreateNewSaveMeta; the persisted copy lives in PlayerPrefs under
    /// "SaveGameID".
    /// </summary>
    private string SaveGameID;
    /// <summary>
    /// Base64 text of the save bytes and metadata bytes, filled from local files before an upload
    /// or from CloudVariables after a download; UseCloudGameForLocal decodes them back to disk.
    /// </summary>
    private string CloudSaveGameString;
    private string CloudSaveMetaString;
    /// <summary>
    /// Makes InitiateCloudOnce run its setup once per component lifetime.
    /// </summary>
    private bool initiatedCloudOnce;
    /// <summary>
    /// Suffixes appended to a save key to name its companion files; for the resume key the metadata
    /// key is "saveGame_Resume_MetaData".
    /// </summary>
    public static string MetaDataSuffix = "_MetaData";
    public static string BigSaveSuffix = "_BigSave";
    #endregion

    /// <summary>
    /// Keys of the previous-save copy and the live save; MakeBackup copies live to backup before
    /// each write, and the restore helpers copy the other way.
    /// </summary>
    public static string SavePackageKey_Backup = "saveGame_Backup";
    public static string SavePackageKey_Resume = "saveGame_Resume";

    /// <summary>
    /// Threshold in the units CalculateStringMBs returns, compared with the size of the Base64 text
    /// of the compressed save.
    /// </summary>
    private decimal bigSaveLimit { get { return 2.95m; } }
    #endregion

    #region INITIALIZATION
    /// <summary>
    /// Before anything reads the save, restores the backup for the save file and for its metadata
    /// when the resume copy is missing; each pair is checked on its own.
    /// </summary>
    protected override void Init()
    {
        PersistenceHelper.RestoreBackupIfSaveGameMissing(SavePackageKey_Resume, SavePackageKey_Backup, ref errorLog);
        PersistenceHelper.RestoreBackupIfSaveGameMissing(SavePackageKey_Resume + MetaDataSuffix, SavePackageKey_Backup + MetaDataSuffix, ref errorLog);
    }

    #endregion

    #region GAME EVENT HANDLING
    /// <summary>
    /// Saves on quit only in the game scene and after the tutorial has finished; unlike the pause
    /// and focus handlers, this one also runs in the editor.
    /// </summary>
    private void OnApplicationQuit()
    {
        if(SaveOnExitEnabled && DalneRix.Instance.sceneTransitionManager.currentScene == SceneTransitionManager.GameScene.gameScene && !isFirstTime)
        {
            SaveGameToStorage(SavePackageKey_Resume, "App quit");
        }
    }

    /// <summary>
    /// Device builds only, and only on the transition into pause; resuming saves nothing.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (Application.isEditor) return;

        if(SaveOnExitEnabled && DalneRix.Instance.sceneTransitionManager.currentScene == SceneTransitionManager.GameScene.gameScene && !isFirstTime)
        {
            if(pause)
            {
                SaveGameToStorage(SavePackageKey_Resume, "App pause");
            }
        }
    }

    /// <summary>
    /// Device builds only; saves when focus is lost, under the same scene and tutorial conditions
    /// as pause.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (Application.isEditor) return;

        if (SaveOnExitEnabled && DalneRix.Instance.sceneTransitionManager.currentScene == SceneTransitionManager.GameScene.gameScene && !isFirstTime)
        {
            if (!focus)
            {
                SaveGameToStorage(SavePackageKey_Resume, "App focus");
            }
        }
    }
    #endregion

    /// <summary>
    /// True until the inventory records the tutorial as finished; the lifecycle saves are blocked
    /// while it is true.
    /// </summary>
    public bool isFirstTime
    {
        get { return !AMCore.Instance.inventoryData.HasFinishedTutorial; }
    }

    #region AUTO SAVE
    /// <summary>
    /// A second call while running returns without starting another coroutine.
    /// </summary>
    public void StartAutoSave()
    {
        if (autoSaveStarted) return;

        autoSaveStarted = true;
        Log.Do(DebugPriority.Low, logPrefix + "Run Autosave routine!");
        StartCoroutine(AutoSaveRoutine(AutoSaveInterval));
    }

    /// <summary>
    /// Only clears the flag; the coroutine is not stopped directly and leaves its loop at the next
    /// while check.
    /// </summary>
    public void StopAutoSave()
    {
        if (!autoSaveStarted) return;

        Log.Do(DebugPriority.Low, logPrefix + "Stop Autosaving!");
        autoSaveStarted = false;
    }

    /// <summary>
    /// Autosave waits while any of these eleven views is showing, so no save is taken while a shop,
    /// inspector, event popup, objective overlay, tutorial or route wizard is open.
    /// </summary>
    private bool IsViewThatBlocksAutoSaveOpen()
    {
        return AMCore.Instance.UI.BuildingShopView.IsShowing
            || AMCore.Instance.UI.AirplaneShopView.IsShowing
            || AMCore.Instance.UI.SpecialShopView.IsShowing
            || AMCore.Instance.UI.AirportTemplateShopView.IsShowing
            || AMCore.Instance.UI.AirportInspectorView.IsShowing
            || AMCore.Instance.UI.ConnectionInspectorView.IsShowing
            || AMCore.Instance.UI.AirplaneInspectorView.IsShowing
            || AMCore.Instance.UI.EventPopupView.IsShowing
            || AMCore.Instance.UI.ObjectiveOverlayView.IsShowing
            || AMCore.Instance.UI.TutorialView.IsShowing
            || AMCore.Instance.UI.RouteWizardView.IsShowing;
    }

    /// <summary>
    /// Each cycle waits the interval, skips the cycle if the AutoSaveKey setting is off, and
    /// otherwise waits frame by frame until the minigame, the blocking views, the layer transition
    /// and the template helper are idle. It then saves with game time paused. Example with the
    /// default 300: the first save comes no sooner than 300 seconds after StartAutoSave, and each
    /// later one 300 seconds plus any waiting after the previous save.
    /// </summary>
    private IEnumerator AutoSaveRoutine(float intervalSeconds)
    {
        // Records whether game time was already paused, so the routine only resumes time that it
        // paused itself.
        var IsPaused = false;

        while (autoSaveStarted)
        {
            if (intervalSeconds > 0)
            {
                yield return new WaitForSeconds(intervalSeconds);
            }

            // With autosave disabled in settings, continue returns to the while check and waits
            // another full interval.
            if (!Settings.GetValue<bool>(Settings.AutoSaveKey)) continue;

            if (FlyAirplane.minigameEnabled)
            {
                while (FlyAirplane.minigameEnabled)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            
            // Re-evaluated every frame, so the save proceeds on the first frame with none of the
            // views showing.
            bool ViewThatBlocksAutoSaveIsOpen = IsViewThatBlocksAutoSaveOpen();

            while (ViewThatBlocksAutoSaveIsOpen)
            {
                yield return new WaitForEndOfFrame();
                ViewThatBlocksAutoSaveIsOpen = IsViewThatBlocksAutoSaveOpen();
            }

            //Dont autosave when an airport is about to transform
            if (AMCore.Instance.gameLayerManager != null && AMCore.Instance.gameLayerManager.transitionBusy)
            {
                while (AMCore.Instance.gameLayerManager.transitionBusy)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            //Dont autosave when busy in the gridhelper
            if (AMCore.Instance.store.templateHelper != null && AMCore.Instance.store.templateHelper.isBusy)
            {
                while (AMCore.Instance.store.templateHelper.isBusy)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            autosaving = true;

            // Time stays paused across the two end-of-frame waits and the save, and is resumed
            // afterwards only if it was running before.
            IsPaused = GameTime.IsPaused;
            GameTime.Pause();

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // The "Auto" label goes to SaveGameToStorage, and because alsoSaveCloud defaults to
            // true, the cloud check follows the write.
            SaveGameToStorage(SavePackageKey_Resume, "Auto");

            autosaving = false;
            
            if (!IsPaused)
            {
                GameTime.Resume();
            }
        }
    }

    /// <summary>
    /// The coroutine is started by its method name as a string, so renaming saveGameRoutine breaks
    /// this call without a compile error.
    /// </summary>
    public void startSaveGame()
    {
        Log.Do(DebugPriority.Low, logPrefix + "Executing Manual Save!");
        StartCoroutine("saveGameRoutine");

    }

    /// <summary>
    /// Same transition and template-helper gating as autosave, but it does not check the autosave
    /// setting, the minigame or open views, and it resumes game time at the end whatever the
    /// earlier pause state was.
    /// </summary>
    private IEnumerator saveGameRoutine()
    {
        //Dont save when an airport is about to transform
        if (AMCore.Instance.gameLayerManager != null && AMCore.Instance.gameLayerManager.transitionBusy)
        {
            while (AMCore.Instance.gameLayerManager.transitionBusy)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        //Dont save when busy in the gridhelper
        if (AMCore.Instance.store.templateHelper != null && AMCore.Instance.store.templateHelper.isBusy)
        {
            while (AMCore.Instance.store.templateHelper.isBusy)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        autosaving = true;
        GameTime.Pause();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        SaveGameToStorage(SavePackageKey_Resume, "Manual");

        autosaving = false;
        GameTime.Resume();

    }

    #endregion

    #region CLOUD
    /// <summary>
    /// Hooks the sign-in callbacks before Initialize so that results raised during initialisation
    /// reach OnSignedInChanged and OnSignInFailed.
    /// </summary>
    public void InitiateCloudOnce()
    {
        if (initiatedCloudOnce) return;

        initiatedCloudOnce = true;
        // gigyaDisabled only tests whether the key exists; EnableAutoSignInCloud removes the key,
        // and a sign-in failure or sign-out sets it, so the second Initialize argument is false
        // after either.
        var gigyaDisabled = PlayerPrefs.HasKey(DisableAutoSignInKey);

        CloudOnce.Cloud.OnSignedInChanged += OnSignedInChanged;
        CloudOnce.Cloud.OnSignInFailed += OnSignInFailed;
        CloudOnce.Cloud.Initialize(true, !gigyaDisabled, false);
    }

    /// <summary>
    /// Writes each changed key to the log and does nothing else.
    /// </summary>
    private void keyValueStoreDidChangeEvent(List<object> keys)
    {
        Log.Do(DebugPriority.Low, logPrefix + "keyValueStoreDidChangeEvent");

        foreach (var key in keys)
        {
            Log.Do(DebugPriority.Low, logPrefix + "key = " + key);
        }
    }

    private void ubiquityIdentityDidChangeEvent()
    {
        Log.Do(DebugPriority.Low, logPrefix + "ubiquityIdentityDidChangeEvent");
    }

    private void entitlementsMissingEvent()
    {
        Log.Do(DebugPriority.Low, logPrefix + "entitlementsMissingEvent");
    }

    /// <summary>
    /// A failed sign-in disables auto sign-in for the next InitiateCloudOnce.
    /// </summary>
    private void OnSignInFailed()
    {
        Log.Do(DebugPriority.Low, logPrefix + "OnSignInFailed");
        DisableAutoSignInCloud();
    }

    /// <summary>
    /// Signing in runs a cloud check at once, which may upload the local save or open the conflict
    /// popup; signing out disables auto sign-in.
    /// </summary>
    private void OnSignedInChanged(bool isSignedIn)
    {
        Log.Do(DebugPriority.Low, logPrefix + "OnSignedInChanged " + (isSignedIn ? "Signed In" : "Signed Out") + " to the Cloud");

        if (isSignedIn)
        {
            CheckCloudGame();
        }
        else
        {
            DisableAutoSignInCloud();
        }
    }

    public void EnableAutoSignInCloud()
    {
        Log.Do(DebugPriority.Low, logPrefix + "EnableAutoSignInCloud");
        PlayerPrefs.DeleteKey(DisableAutoSignInKey);
    }

    private void DisableAutoSignInCloud()
    {
        Log.Do(DebugPriority.Low, logPrefix + "DisableAutoSignInCloud");
        PlayerPrefs.SetInt(DisableAutoSignInKey, 1);
    }

    /// <summary>
    /// Uploads the local resume files. Both are read back from disk as bytes, Base64-encoded into
    /// the cloud string fields, copied into CloudVariables and sent with Cloud.Storage.Save. It
    /// therefore sends what was last written to disk, not the game in memory, and it does nothing
    /// while an upload is active or CloudIsAvailable fails.
    /// </summary>
    public void SaveGameToCloud()
    {
        if (CloudSaveIsActive || !CloudIsAvailable()) return;

        CloudSaveIsActive = true;

        string saveKey = SaveGameManager.SavePackageKey_Resume;
        string metaKey = saveKey + MetaDataSuffix;
        string bigGameKey = saveKey + BigSaveSuffix;

        object loadedLocalSaveGameObj = null;
        // Loaded with true as the third argument and cast to byte[], which matches the compressed
        // bytes SaveGameToStorage writes; the metadata file is read the same way here even though
        // it was written as a string.
        PersistenceHelper.LoadFromPersistentDataPath(saveKey, out loadedLocalSaveGameObj, true);
        string loadedLocalSaveGame64 = Convert.ToBase64String((byte[])loadedLocalSaveGameObj);
        CloudSaveGameString = loadedLocalSaveGame64;

        loadedLocalSaveGameObj = null;
        PersistenceHelper.LoadFromPersistentDataPath(metaKey, out loadedLocalSaveGameObj, true);
        string loadedMetaData64 = Convert.ToBase64String((byte[])loadedLocalSaveGameObj);
        CloudSaveMetaString = loadedMetaData64;

        Log.Do(DebugPriority.Low, logPrefix + "SaveGameToCloud bigSaveGame = " + bigSaveGame);

        // For a big save only the metadata goes up, and CloudVariables.CloudSaveGameString keeps
        // whatever value it held before.
        if (!bigSaveGame)
        {
            CloudOnce.CloudVariables.CloudSaveGameString = CloudSaveGameString;
        }

        CloudOnce.CloudVariables.CloudSaveMetaString = CloudSaveMetaString; //Always save metadata

        // Subscribed for each request and removed in CloudGameSaved, so each save completion is
        // handled once.
        Cloud.OnCloudSaveComplete += CloudGameSaved;
        Cloud.Storage.Save();
    }

    /// <summary>
    /// Starts a cloud download that CloudGameLoaded handles. It is skipped while a load or conflict
    /// decision is pending, when the cloud is unavailable, or while waitingForBigSaveGame is set.
    /// Saves with alsoSaveCloud true reach the cloud through this download and comparison.
    /// </summary>
    public void CheckCloudGame()
    {
        Log.Do(DebugPriority.Low, logPrefix + "CheckCloudGame CloudLoadIsActive=" + CloudLoadIsActive + " CloudIsAvailable()=" + CloudIsAvailable() + " waitingForBigSaveGame=" + waitingForBigSaveGame);

        if (CloudLoadIsActive || !CloudIsAvailable() || waitingForBigSaveGame) return;

        CloudLoadIsActive = true;

        Cloud.OnCloudLoadComplete += CloudGameLoaded;
        Cloud.Storage.Load();
    }

    /// <summary>
    /// Checks in order that the player is signed in, that any connection exists, and, unless
    /// saveToCloudOnCellular is true, that the connection is a local-area network. A failed check
    /// logs a warning and returns false. Example: a signed-in player on mobile data with the
    /// default false flag fails at the third check.
    /// </summary>
    private bool CloudIsAvailable()
    {
        if (!Cloud.IsSignedIn)
        {
            Log.DoWarning(DebugPriority.Medium, logPrefix + "Can't do cloud operation. Not signed in.");
            return false;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Log.DoWarning(DebugPriority.Medium, logPrefix + "Can't do cloud operation. No internet.");
            return false;
        }

        if (!saveToCloudOnCellular && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            Log.DoWarning(DebugPriority.Medium, logPrefix + "Can't do cloud operation. Not allowed to save on cellular.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Adopts the downloaded game. It stores the cloud ID in PlayerPrefs first, so later metadata
    /// carries that ID and matches on the next comparison. It then overwrites the resume files with
    /// the decoded cloud bytes and restarts play in resumeCloudGame mode. CloudMetaData and both
    /// cloud strings must come from a prior load.
    /// </summary>
    public void UseCloudGameForLocal()
    {
        StoreGameID(CloudMetaData.SaveGameID);
        SaveCloudBase64String(CloudSaveGameString, CloudSaveMetaString, SaveGameManager.SavePackageKey_Resume);
        DalneRix.Instance.sceneTransitionManager.ResumeGame(SceneTransitionManager.GameStartMode.resumeCloudGame);
    }

    /// <summary>
    /// Keeping the local game just uploads it, replacing the cloud copy.
    /// </summary>
    public void UseLocalGameForCloud()
    {
        SaveGameToCloud();
    }

    //CONFLICT
    private bool IsSavegameConflict()
    {
        // Returns true when the cloud holds a different save ID, or the same ID with a newer
        // UnixTime. Returns false when the cloud has no metadata or it cannot be decoded. Example:
        // with the same ID, cloud 500 against local 400 is a conflict, while cloud 400 against
        // local 500, or equal times, is not.
        bool saveConflict = false;

        string loadKey = SavePackageKey_Resume + MetaDataSuffix;

        object loadedLocalSaveGameObj = null;
        // Read as a string (third argument false), the form PackageMetaData produces and
        // SaveGameToStorage writes.
        PersistenceHelper.LoadFromPersistentDataPath(loadKey, out loadedLocalSaveGameObj, false);
        string localMeta = (string)loadedLocalSaveGameObj;

        // With no local metadata on disk, the running game stands for the local side.
        LocalMetaData = UnpackMetaData(string.IsNullOrEmpty(localMeta) ? PackageMetaData() : localMeta);

        if (string.IsNullOrEmpty(CloudSaveMetaString))
        {
            return saveConflict;
        }

        CloudMetaData = null;
        CloudMetaData = Base64ToSaveGameMetaData(CloudSaveMetaString);

        if (CloudMetaData == null)
        {
            return saveConflict;
        }
        
        if(CloudMetaData.SaveGameID != LocalMetaData.SaveGameID)
        {
            Log.Do(DebugPriority.Medium, logPrefix + "IsSavegameConflict - Cloud ID's don't match! Give player option. (" + CloudMetaData.SaveGameID + "!=" + LocalMetaData.SaveGameID + ")");
            saveConflict = true;
        }
        else if(CloudMetaData.UnixTime > LocalMetaData.UnixTime)
        {
            Log.Do(DebugPriority.Medium, logPrefix + "IsSavegameConflict - Cloud UnixTime match! Give player option. (" + CloudMetaData.UnixTime + "!=" + LocalMetaData.UnixTime + ")");
            saveConflict = true;
        }
        else
        {
            Log.Do(DebugPriority.Medium, logPrefix + "IsSavegameConflict - No game conflicts. Saving local game to cloud.");
        }

        return saveConflict;
    }

    /// <summary>
    /// Unsubscribes first so the handler runs once per load. On success it copies the downloaded
    /// strings, compares the metadata, and either opens the conflict popup, leaving
    /// CloudLoadIsActive set until OnConfirmCloudPopup, or uploads the local game and clears the
    /// flag. On failure it only clears the flag.
    /// </summary>
    private void CloudGameLoaded(bool success)
    {
        Cloud.OnCloudLoadComplete -= CloudGameLoaded;

        if(success)
        {
            CloudSaveGameString = CloudOnce.CloudVariables.CloudSaveGameString;
            CloudSaveMetaString = CloudOnce.CloudVariables.CloudSaveMetaString;

            decimal mbs = CalculateStringMBs(CloudSaveGameString) + CalculateStringMBs(CloudSaveMetaString);
            Log.Do(DebugPriority.Low, logPrefix + "CloudGameLoaded - Loaded game [" + mbs + "MB]: ");

            // An empty cloud with no metadata string counts as no conflict, so the first
            // successful load after sign-in uploads the local game.
            if (IsSavegameConflict() || ForceCloudConflict)
            {
                ForceCloudConflict = false;
                CloudSaveConflictPopup = global::CloudSaveConflictPopup.Create(CloudMetaData, LocalMetaData, OnConfirmCloudPopup);
                Popup.Show(CloudSaveConflictPopup);

                Log.Do(DebugPriority.Medium, logPrefix + "CloudGameLoaded - Opening conflict cloud popup");
                return; //Wait for callback of cloud popup
            }
            else
            {
                // SaveGameToCloud may return early if an upload is already running or the
                // connection has changed; the load flag is cleared either way.
                UseLocalGameForCloud();
                CloudLoadIsActive = false;
            }
        }
        else
        {
            CloudLoadIsActive = false;
            Log.DoWarning(DebugPriority.High, logPrefix + "CloudGameLoaded - ERROR LOADING FROM CLOUD!");
        }

    }

    /// <summary>
    /// Closes the popup, applies the player's choice, and only then clears CloudLoadIsActive, so
    /// any cloud checks from saves made while the popup was open were ignored.
    /// </summary>
    private void OnConfirmCloudPopup(bool restoreCloudSaveGame)
    {
        CloudSaveConflictPopup.Close(true);
        
        if(restoreCloudSaveGame)
        {
            UseCloudGameForLocal();
        }
        else
        {
            UseLocalGameForCloud();
        }

        CloudLoadIsActive = false;
    }

    /// <summary>
    /// Reverses the upload encoding: Base64 to bytes, bytes to text with Encoding.Default, then
    /// UnpackMetaData. Any exception, including bad Base64 or unreadable metadata, yields null,
    /// which IsSavegameConflict treats as no conflict.
    /// </summary>
    private SaveGameMetaData Base64ToSaveGameMetaData(string meta64)
    {
        try
        {
            byte[] decodedBytes = Convert.FromBase64String(meta64);
            meta64 = System.Text.Encoding.Default.GetString(decodedBytes);
            SaveGameMetaData savegameMeta = UnpackMetaData(meta64);

            return savegameMeta;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// On success it logs the uploaded size and refreshes CloudMetaData from the uploaded metadata;
    /// CloudSaveIsActive is cleared in both outcomes so the next upload can start.
    /// </summary>
    private void CloudGameSaved(bool success)
    {
        Cloud.OnCloudSaveComplete -= CloudGameSaved;

        if (success)
        {
            decimal mbs = CalculateStringMBs(CloudOnce.CloudVariables.CloudSaveGameString) + CalculateStringMBs(CloudOnce.CloudVariables.CloudSaveMetaString);
            Log.Do(DebugPriority.Low, logPrefix + "CloudGameSaved - Saved game [" + mbs + "MB]: ");

            CloudMetaData = Base64ToSaveGameMetaData(CloudOnce.CloudVariables.CloudSaveMetaString);
            Log.Do(DebugPriority.Low, logPrefix + "CloudGameSaved - saved meta data \n" + CloudMetaData.ToString());
        }
        else
        {
            Log.DoError(DebugPriority.High, logPrefix + "CloudGameSaved - ERROR SAVING TO CLOUD!");
        }

        CloudSaveIsActive = false;
    }

    /// <summary>
    /// Size in millions of bytes of the string's UTF-16 form (Encoding.Unicode, two bytes per
    /// character for Base64 text), rounded to four decimals; null or empty gives 0. Example: a
    /// 1,500,000-character Base64 string is 3,000,000 bytes, giving 3.0, which is above
    /// bigSaveLimit.
    /// </summary>
    public static decimal CalculateStringMBs(string s)
    {
        if (string.IsNullOrEmpty(s)) return 0;

        // The division happens in float before the conversion to decimal, so the value has float
        // precision before rounding.
        decimal mbs = Math.Round((decimal)(Encoding.Unicode.GetByteCount(s) / 1000000f), 4);

        return mbs;
    }

    /// <summary>
    /// Writes both Base64 strings as raw bytes under saveKey and its metadata key. A decoding or
    /// write error is logged and not thrown, and if the metadata step fails the save file may
    /// already have been written.
    /// </summary>
    public void SaveCloudBase64String(string gigyaSaveString, string gigyaMetaString, string saveKey)
    {
        Log.DoWarning(DebugPriority.Medium, "Saving Cloud game to storage device.");

        string saveMetaKey = saveKey + MetaDataSuffix;

        try
        {
            byte[] saveGameBytes = Convert.FromBase64String(gigyaSaveString);
            PersistenceHelper.SaveToPersistentDataPath(saveKey, saveGameBytes);

            byte[] metaDataBytes = Convert.FromBase64String(gigyaMetaString);
            PersistenceHelper.SaveToPersistentDataPath(saveMetaKey, metaDataBytes);

        }
        catch (Exception e)
        {
            Log.DoError(DebugPriority.High, logPrefix + "SaveCloudBase64String - Cannot save game:" + "\n" +
                e.Message + "\n" +
                e.StackTrace + "\n" +
                e.Data
            );
        }
    }

    /// <summary>
    /// The save path every trigger uses, in this order. Scores are saved, with failures only
    /// logged. The current save and metadata files are copied to the backup keys. The game is
    /// packaged, compressed and measured. Metadata is built after bigSaveGame is updated, so its
    /// BigSave field matches. Both files are written only if both strings are non-empty. Last, the
    /// cloud check runs unless alsoSaveCloud is false.
    /// </summary>
    public void SaveGameToStorage(string saveKey, string action = "Auto", bool alsoSaveCloud = true)
    {
        try
        {
            ScoreManager.Instance.saveData();
        }
        catch (Exception e)
        {
            Log.DoError(DebugPriority.High, logPrefix + "SaveGameToStorage - " + e.Message + e.StackTrace);
        }

        string saveMetaKey = saveKey + MetaDataSuffix;

        // Backups are taken before the new data is packaged, so a packaging failure can bring the
        // previous save back through RestoreBackups.
        PersistenceHelper.MakeBackup(saveKey, SavePackageKey_Backup, ref errorLog);
        PersistenceHelper.MakeBackup(saveMetaKey, SavePackageKey_Backup + MetaDataSuffix, ref errorLog);

        string saveString = PackageSaveGame();

        byte[] compressedStringBytes = null;
        decimal sizeMB = 0;

        if (!string.IsNullOrEmpty(saveString))
        {
            // Two compression layers, CLZF first and then LZ4Codec.WrapHC over the result;
            // LoadSaveGameFromStorage undoes them in reverse order, so a change on either side
            // needs a matching change on the other.
            compressedStringBytes = CLZF.CompressStringToBytes(saveString);
            compressedStringBytes = LZ4Codec.WrapHC(compressedStringBytes, 0, compressedStringBytes.Length);

            // The Base64 text is built only to measure size against bigSaveLimit, in the same
            // encoding SaveGameToCloud uses for upload.
            string compressedString = Convert.ToBase64String(compressedStringBytes);
            sizeMB = CalculateStringMBs(compressedString);

            // When saveString is empty this line is not reached, and bigSaveGame keeps the value
            // from the previous save.
            bigSaveGame = (sizeMB > bigSaveLimit);
        }

        string metaData = PackageMetaData();
        debugSavedString = metaData + "\n\n" + saveString;

        // A null save string, as returned after a packaging failure, skips both writes.
        if (!string.IsNullOrEmpty(saveString) && !string.IsNullOrEmpty(metaData))
        {
            // Save data is written as bytes and metadata as a string, which is why the loaders
            // cast one to byte[] and the other to string.
            PersistenceHelper.SaveToPersistentDataPath(saveKey, compressedStringBytes);
            PersistenceHelper.SaveToPersistentDataPath(saveMetaKey, metaData);
        }
        else
        {
            Log.DoWarning(DebugPriority.Low, logPrefix + "Could not save! saveString or saveMetaData is empty!");
        }

        if (alsoSaveCloud)
        {
            CheckCloudGame();
        }
    }

    /// <summary>
    /// Keeps packaging exceptions from escaping a save: the error is appended to errorLog, the
    /// backups are copied back to the live keys, and null is returned, so SaveGameToStorage skips
    /// writing.
    /// </summary>
    private string PackageSaveGame()
    {
        try
        {
            return ExecutePackageSaveGameString();
        }
        catch (Exception e)
        {
            errorLog += "PackageAndSaveGame ERROR!" + "\n" + e.Message + e.StackTrace;

            if (RestoreBackups())
            {
                Log.DoError(DebugPriority.High, logPrefix + "PackageSaveGame - Restored " + errorLog);
            }
            else
            {
                Log.DoError(DebugPriority.High, logPrefix + "PackageSaveGame - Not restored! " + errorLog);
            }
        }
        return null;
    }

    /// <summary>
    /// Restores the save first and the metadata only if that succeeded, because &amp;&amp;
    /// short-circuits; returns true only when both restores succeed.
    /// </summary>
    private bool RestoreBackups()
    {
        return PersistenceHelper.RestoreBackup(SavePackageKey_Resume, SavePackageKey_Backup, ref errorLog)
            && PersistenceHelper.RestoreBackup(SavePackageKey_Resume + MetaDataSuffix, SavePackageKey_Backup + MetaDataSuffix, ref errorLog);
    }

    /// <summary>
    /// Diagnostic only, nothing is saved. It encodes world, inventory, objectives, history and
    /// purchase data as separate packages, logs list counts, per-type estimates and passengers per
    /// state, then logs each part's size and share. The fixed sample indices need at least 9
    /// airplanes, 7 passengers and 11 airports in worldData.
    /// </summary>
    public void CheckSaveGameSizeInParts()
    {
        if (AMCore.Instance.worldData == null || AMCore.Instance.gameLayerManager == null || AMCore.Instance.objectiveManager == null)
        {
            AMCore.SetDirty();
        }

        SaveGamePackage worldDataPackage = new SaveGamePackage();
        worldDataPackage.worldData = AMCore.Instance.worldData;
        worldDataPackage.worldData.PerformAllStatemachineMaintenance();
        PersistDataPackage dataPackage1 = PersistableDataEncoder.EncodeDataPackage(worldDataPackage, includeProperties);
        string worldData = JsonPackageSerializer.SerializeDataPackage(dataPackage1);
        dataPackage1.Dispose();

        SaveGamePackage modelDataPackage = new SaveGamePackage();
        modelDataPackage.inventoryData = AMCore.Instance.inventoryData;
        PersistDataPackage dataPackage2 = PersistableDataEncoder.EncodeDataPackage(modelDataPackage, includeProperties);
        string modelData = JsonPackageSerializer.SerializeDataPackage(dataPackage2);
        dataPackage2.Dispose();

        SaveGamePackage objectivesDataPackage = new SaveGamePackage();
        objectivesDataPackage.objectives = (AMCore.Instance.objectiveManager != null) ? AMCore.Instance.objectiveManager.GetSaveData() : null;
        PersistDataPackage dataPackage3 = PersistableDataEncoder.EncodeDataPackage(objectivesDataPackage, includeProperties);
        string objectivesData = JsonPackageSerializer.SerializeDataPackage(dataPackage3);
        dataPackage3.Dispose();

        SaveGamePackage historyDataPackage = new SaveGamePackage();
        historyDataPackage.historyData = (AMCore.Instance.historyManager != null) ? AMCore.Instance.historyManager.SaveDataWithOnlyCurrentFlights() : null;
        PersistDataPackage dataPackage4 = PersistableDataEncoder.EncodeDataPackage(historyDataPackage, includeProperties);
        string historyData = JsonPackageSerializer.SerializeDataPackage(dataPackage4);
        dataPackage4.Dispose();

        SaveGamePackage purchaseHistoryDataPackage = new SaveGamePackage();
        purchaseHistoryDataPackage.purchaseHistory = (AMCore.Instance.store.manager != null) ? AMCore.Instance.store.manager.BoughtItems : null;
        PersistDataPackage dataPackage5 = PersistableDataEncoder.EncodeDataPackage(purchaseHistoryDataPackage, includeProperties);
        string purchaseHistoryData = JsonPackageSerializer.SerializeDataPackage(dataPackage5);
        dataPackage5.Dispose();

        Debug.Log("pass count: " + AMCore.Instance.worldData.passengers.Count);
        Debug.Log("airplaes count: " + AMCore.Instance.worldData.airplanes.Count);
        Debug.Log("airports count: " + AMCore.Instance.worldData.airports.Count);

        PrintSize(AMCore.Instance.worldData.airplanes[8], "AIRPLANE", AMCore.Instance.worldData.airplanes.Count);
        PrintSize(AMCore.Instance.worldData.passengers[6], "PASSENGER", AMCore.Instance.worldData.passengers.Count);
        PrintSize(AMCore.Instance.worldData.airports[10], "AIRPORT", AMCore.Instance.worldData.airports.Count);

        // Counts passengers per state; a state seen for the first time is added with 0 and then
        // incremented to 1.
        Dictionary<PassengerState, int> states = new Dictionary<PassengerState, int>();
        foreach(PassengerWO pass in AMCore.Instance.worldData.passengers)
        {
            if (!states.ContainsKey(pass.State)) states.Add(pass.State, 0);
            states[pass.State]++;
        }

        foreach(KeyValuePair<PassengerState, int> val in states)
        {
            Debug.Log(val.Key + " - " + val.Value);
        }

        decimal mbsWorldData = CalculateStringMBs(worldData);
        decimal mbsModelData = CalculateStringMBs(modelData);
        decimal mbsObjectivesData = CalculateStringMBs(objectivesData);
        decimal mbsHistoryData = CalculateStringMBs(historyData);
        decimal mbsPurchaseHistoryData = CalculateStringMBs(purchaseHistoryData);
        decimal totalMBs = mbsWorldData + mbsModelData + mbsObjectivesData + mbsHistoryData + mbsPurchaseHistoryData;

        // Each share is the part's size divided by the sum of all five parts, times 100, rounded
        // to two places; for example 1.2 out of 1.5 logs 80.
        Log.DoWarning(DebugPriority.High, logPrefix + "CheckSaveGameSizeInParts - Savegame WorldData size: " + mbsWorldData + "MB (" + Math.Round(((mbsWorldData / totalMBs) * 100), 2) + "%)");
        Log.DoWarning(DebugPriority.High, logPrefix + "CheckSaveGameSizeInParts - Savegame InventoryData size: " + mbsModelData + "MB (" + Math.Round(((mbsModelData / totalMBs) * 100), 2) + "%)");

        Log.DoWarning(DebugPriority.High, logPrefix + "CheckSaveGameSizeInParts - Savegame Objectives size: " + mbsObjectivesData + "MB (" + Math.Round(((mbsObjectivesData / totalMBs) * 100), 2) + "%)");
        Log.DoWarning(DebugPriority.High, logPrefix + "CheckSaveGameSizeInParts - Savegame History size: " + mbsHistoryData + "MB (" + Math.Round(((mbsHistoryData / totalMBs) * 100), 2) + "%)");
        Log.DoWarning(DebugPriority.High, logPrefix + "CheckSaveGameSizeInParts - Savegame History size: " + mbsPurchaseHistoryData + "MB (" + Math.Round(((mbsPurchaseHistoryData / totalMBs) * 100), 2) + "%)");
    }

    /// <summary>
    /// Estimates a type's total size by encoding one element with XmlPackageSerializer and
    /// multiplying its size by the element count; for example 0.002 for one element with a count of
    /// 500 logs 1.000.
    /// </summary>
    void PrintSize(object target, string thing, int count)
    {
        PersistDataPackage dataPackage = PersistableDataEncoder.EncodeDataPackage(target, includeProperties);
        string airplaneData = XmlPackageSerializer.SerializeDataPackage(dataPackage);
        dataPackage.Dispose();

        decimal mbs = CalculateStringMBs(airplaneData);
        Debug.Log(thing + " - " + mbs + " x " + count + " = " + (mbs * count));
    }

    /// <summary>
    /// Builds the in-memory package. If world data, the layer manager or the objective manager is
    /// missing, it calls AMCore.SetDirty and still null-checks the optional parts: era falls back
    /// to Era.Pioneers, and objectives, history and purchases become null. worldData and
    /// inventoryData are read without such checks.
    /// </summary>
    private SaveGamePackage ExecutePackageSaveGame()
    {
        //create save game package
        SaveGamePackage saveGamePackage = new SaveGamePackage();

        if(AMCore.Instance.worldData == null || AMCore.Instance.gameLayerManager == null || AMCore.Instance.objectiveManager == null)
        {
            AMCore.SetDirty();
        }

        saveGamePackage.GameTime = GameTime.GlobalGameTime;
        saveGamePackage.currentEra = (AMCore.Instance.gameLayerManager != null) ? AMCore.Instance.gameLayerManager.CurrentEra : Era.Pioneers;
        saveGamePackage.LoginGiftReceived = DalneRix.Instance.socialNetworkingManager.LoginGiftReceived;
        
        saveGamePackage.worldData = AMCore.Instance.worldData;
        // State-machine maintenance runs on the live world data just before packaging, so the
        // package holds the maintained state.
        saveGamePackage.worldData.PerformAllStatemachineMaintenance();
        saveGamePackage.inventoryData = AMCore.Instance.inventoryData;
        saveGamePackage.objectives = (AMCore.Instance.objectiveManager != null) ? AMCore.Instance.objectiveManager.GetSaveData() : null;
        saveGamePackage.historyData = (AMCore.Instance.historyManager != null) ? AMCore.Instance.historyManager.SaveDataWithOnlyCurrentFlights() : null;
        saveGamePackage.purchaseHistory = (AMCore.Instance.store.manager != null) ? AMCore.Instance.store.manager.BoughtItems : null;

        return saveGamePackage;
    }

    /// <summary>
    /// Resets errorLog, then packages, encodes and serialises, appending each step and its elapsed
    /// milliseconds to the log. If a step throws, the log ends at that step, and PackageSaveGame
    /// reports it.
    /// </summary>
    private string ExecutePackageSaveGameString()
    {
        errorLog = "[SAVEGAME LOG]\n";

        errorLog += " -- start packaging SaveGamePackage-data.\n";
        SaveGamePackage saveGamePackage = ExecutePackageSaveGame();
        errorLog += "       Done packaging SaveGamePackage-data." + "\n";

        // realtimeSinceStartup is independent of Time.timeScale, so the timings stay meaningful
        // while game time is paused for the save.
        var timeNow = Time.realtimeSinceStartup;
        errorLog += " -- start packaging persist data." + "\n";
        PersistDataPackage dataPackage = PersistableDataEncoder.EncodeDataPackage(saveGamePackage, includeProperties);
        errorLog += "       Done packaging persist data ( in: " + (Time.realtimeSinceStartup - timeNow) * 1000f + " ms)." + "\n";

        timeNow = Time.realtimeSinceStartup;
        errorLog += " -- start serializing packaged-data." + "\n";
        string saveString = JsonPackageSerializer.SerializeDataPackage(dataPackage);
        errorLog += "       Done serializing packaged-data ( in: " + (Time.realtimeSinceStartup - timeNow) * 1000f + " ms)." + "\n";

        Log.Do(DebugPriority.Low, logPrefix + "ExecutePackageSaveGame - " + errorLog);

        dataPackage.Dispose();
        return saveString;
    }

    /// <summary>
    /// Reverses SaveGameToStorage: it reads the bytes, unwraps LZ4, decompresses CLZF, unpacks the
    /// string and hands each part to its owner. A decompression exception or a null package marks
    /// the save corrupt, while an empty string is not corrupt but loads nothing. On the first
    /// corruption it restores the backups and calls itself once; dataHasBeenRestored prevents a
    /// second retry.
    /// </summary>
    public void LoadSaveGameFromStorage(string saveKey)
    {
        object loadedSaveGameObj = null;
        PersistenceHelper.LoadFromPersistentDataPath(saveKey, out loadedSaveGameObj, true);
        string saveString = null;

        bool saveCorrupt = false;

        try
        {
            var compressed = (byte[])loadedSaveGameObj;

            byte[] lz4Decompressed = LZ4Codec.Unwrap(compressed);
            saveString = CLZF.DecompressBytesToString(lz4Decompressed);
        }
        catch(Exception e)
        {
            Log.DoError(DebugPriority.High, logPrefix + "LoadSaveGameFromStorage - LoadSaveGameFromStorage ERROR:\n" + e.Message + e.StackTrace);
            saveCorrupt = true;
        }

        if (!saveCorrupt)
        {
            Log.Do(DebugPriority.Low, logPrefix + "LoadSaveGameFromStorage - Loaded savegame string (" + CalculateStringMBs(saveString) + "MB");
            debugLoadedString = saveString;

            if (saveString != null && saveString != string.Empty)
            {
                SaveGamePackage saveGameData = UnpackSaveGameString(saveString);

                if (saveGameData != null)
                {
                    // Game time is set first; TotalSecondsPlayed comes from the metadata file, not
                    // the package, and a missing metadata file leaves the current value unchanged.
                    GameTime.SetGlobalGameTime(saveGameData.GameTime);

                    SaveGameMetaData metaData = DalneRix.Instance.saveGameManager.GetSaveGameMetaData(saveKey);
                    if (metaData != null)
                    {
                        GameTime.TotalSecondsPlayed = metaData.TotalSecondsPlayed;
                    }

                    // Era, purchases and the login gift are applied before the world data.
                    // Inventory goes through field migration and objectives through SetSaveData,
                    // and failures in either are logged without marking the save corrupt.
                    AMCore.Instance.gameLayerManager.CurrentEra = saveGameData.currentEra;
                    AMCore.Instance.store.manager.BoughtItems = saveGameData.purchaseHistory;
                    DalneRix.Instance.socialNetworkingManager.LoginGiftReceived = saveGameData.LoginGiftReceived;
                    
                    AMCore.Instance.worldData.SetSaveData(saveGameData.worldData);

                    string modelResult;
                    if (!PersistenceHelper.MigrateSavableFields(saveGameData.inventoryData, AMCore.Instance.inventoryData, false, out modelResult))
                    {
                        Log.DoError(DebugPriority.High, logPrefix + "LoadSaveGameFromStorage - Migrate INVENTORY Error : " + modelResult);
                    }

                    string objectivesResult;
                    if (!AMCore.Instance.objectiveManager.SetSaveData(saveGameData.objectives, out objectivesResult))
                    {
                        Log.DoError(DebugPriority.High, logPrefix + "LoadSaveGameFromStorage - ObjectiveManager SetSaveData Error : " + objectivesResult);
                    }

                    AMCore.Instance.historyManager.SetHistoryData(saveGameData.historyData);

                    // Disposed only after every part has been handed to its owner.
                    saveGameData.Dispose();
                }
                else
                {
                    Log.DoError(DebugPriority.High, logPrefix + "LoadSaveGameFromStorage - saveGameData == null!\n" + errorLog);
                    saveCorrupt = true;
                }
            }
        }

        if (saveCorrupt)
        {
            if (!dataHasBeenRestored)
            {
                if (RestoreBackups())
                {
                    Log.DoError(DebugPriority.High, logPrefix + "LoadSaveGameFromStorage - saveGameData == null! Backup restored! - Retry loading!\n" + errorLog);
                    dataHasBeenRestored = true;
                    // Retries with the restored backup; since the flag is now true, a second
                    // failure ends in the "totaly failed" branch, which resets it.
                    LoadSaveGameFromStorage(saveKey);
                }
                else
                {
                    Log.DoError(DebugPriority.High, logPrefix + "LoadSaveGameFromStorage - saveGameData == null! restore Failed!!\n" + errorLog);
                    dataHasBeenRestored = false;
                }
            }
            else
            {
                Log.DoError(DebugPriority.High, logPrefix + "LoadSaveGameFromStorage - Loading totaly failed!!! \n" + errorLog);
                dataHasBeenRestored = false;
            }
        }
    }

    /// <summary>
    /// Allows one backup-restore retry per chain of failed loads.
    /// </summary>
    private bool dataHasBeenRestored = false;

    /// <summary>
    /// Deserialises the string into a PersistDataPackage, decodes it and casts the result to
    /// SaveGamePackage; any exception, including a decoded object of another type, is logged and
    /// returns null.
    /// </summary>
    private SaveGamePackage UnpackSaveGameString(string saveString)
    {
        try
        {
            PersistDataPackage testpackage = JsonPackageSerializer.DeserializeDataPackage(saveString);

            SaveGamePackage saveGameData = (SaveGamePackage)PersistedDataDecoder.DecodeDataPackage(testpackage);
            testpackage.Dispose();

            return saveGameData;
        }
        catch (Exception e)
        {
            errorLog += "UnpackSaveGameString ERROR!" + "\n" + e.Message + e.StackTrace;

            Log.DoError(DebugPriority.High, logPrefix + "UnpackSaveGameString - Savegame corrupted " + errorLog);
        }
        return null;
    }

    /// <summary>
    /// Reads the metadata file for saveKey as a string; returns null when that read gives null or
    /// an empty string, and otherwise the unpacked object.
    /// </summary>
    public SaveGameMetaData GetSaveGameMetaData(string saveKey)
    {
        string saveMetaKey = saveKey + MetaDataSuffix;

        string metaData = null;
        object result = null;
        PersistenceHelper.LoadFromPersistentDataPath(saveMetaKey, out result, false);
        metaData = (string)result;
        if (metaData != null && metaData != string.Empty)
        {
            SaveGameMetaData saveGameData = UnpackMetaData(metaData);
            return saveGameData;
        }

        return null;
    }

    /// <summary>
    /// Takes a snapshot of currencies, the current Unix timestamp, game time, time played, the save
    /// ID from PlayerPrefs and the big-save flag. It adds the current objective's year when there
    /// is one, the count of owned world airports, and airplanes in inventory plus in the world.
    /// Story mode is stored as the inverse of freeToPlaySelected. UnixTime is the value
    /// IsSavegameConflict compares.
    /// </summary>
    private string PackageMetaData()
    {
        SaveGameMetaData saveGameData = new SaveGameMetaData();
        saveGameData.SoftCurrency = AMCore.Instance.inventoryData.SoftCurrency;
        saveGameData.HardCurrency = AMCore.Instance.inventoryData.HardCurrency;
        saveGameData.UnixTime = PersistenceHelper.GetUnixTimeStamp();
        saveGameData.GlobalGameTime = GameTime.GlobalGameTime;
        saveGameData.TotalSecondsPlayed = GameTime.TotalSecondsPlayed;
        // Same PlayerPrefs key that StoreGameID writes, so a stored ID change shows up in the next
        // metadata.
        saveGameData.SaveGameID = PlayerPrefs.GetString("SaveGameID");
        saveGameData.BigSave = bigSaveGame;

        Objective currentObjective = AMCore.Instance.objectiveManager.getCurrentObjective();
        if (currentObjective != null)
        {
            saveGameData.Year = currentObjective.year;
        }

        saveGameData.AmountOfWorldAirports = AMCore.Instance.worldData.airports.FindAll(item => item.Owned).Count;
        saveGameData.AmountOfAirplanes = AMCore.Instance.inventoryData.Airplanes.Count + AMCore.Instance.worldData.airplanes.Count;
        saveGameData.IsStoryMode = !DalneRix.Instance.sceneTransitionManager.freeToPlaySelected;

        string saveString = XmlPackageSerializer.SerializeSingleObject(saveGameData);

        return saveString;
    }

    /// <summary>
    /// Used both for local metadata strings and for cloud metadata after Base64 decoding.
    /// </summary>
    public SaveGameMetaData UnpackMetaData(string dataString)
    {
        SaveGameMetaData metaData = XmlPackageSerializer.DeserializeSingleObject<SaveGameMetaData>(dataString);

        return metaData;
    }

    /// <summary>
    /// Starts a fresh save identity: a new GUID becomes the save ID and time played restarts at 0.
    /// Once metadata with this ID is written, a cloud save holding the old ID differs and opens the
    /// conflict popup on the next check.
    /// </summary>
    public void CreateNewSaveMeta()
    {
        Guid id = System.Guid.NewGuid();
        SaveGameID = id.ToString();
        Log.Do(DebugPriority.Medium, logPrefix + "CreateNewSaveMeta - NEW SAVEGAME ID: " + SaveGameID);

        GameTime.TotalSecondsPlayed = 0;
        StoreGameID(SaveGameID);
    }

    /// <summary>
    /// PlayerPrefs.Save writes the ID out immediately rather than waiting for Unity's own save at
    /// quit.
    /// </summary>
    private void StoreGameID(string gameID)
    {
        Log.Do(DebugPriority.Low, logPrefix + "StoreGameID - Storing SAVEGAME ID: " + gameID);
        PlayerPrefs.SetString("SaveGameID", gameID);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Needs both CloudMetaData and LocalMetaData to be set, which happens once a cloud load has
    /// been compared.
    /// </summary>
    public void MetaDataToConsole()
    {
        Log.Do(DebugPriority.Low, logPrefix + "cloudMetaData: " + CloudMetaData.ToString());
        Log.Do(DebugPriority.Low, logPrefix + "localMetaData: " + LocalMetaData.ToString());
    }

    public void DebugiCloudDocuments()
    {
    }
    #endregion

    #region GUI
    /// <summary>
    /// Draws only when showDebugControls is on; OnGUI can run several times per frame, so the panel
    /// is rebuilt on each call.
    /// </summary>
    void OnGUI()
    {
        if (showDebugControls)
        {
            DrawDebugControlls();
        }
    }

    /// <summary>
    /// The panel starts 250 pixels down with 10-pixel side margins. Its expanded height is
    /// Screen.height minus 300, for example 780 on a 1080-pixel-high screen, and its collapsed
    /// height is 60. Three scroll columns, each a third of the width, show the last saved string,
    /// the last loaded string and the logs.
    /// </summary>
    private void DrawDebugControlls()
    {
        Rect box = new Rect(10, 250, Screen.width - 20, (windowExpand ? Screen.height - 300 : 60));
        GUI.Box(box, string.Empty);
        GUILayout.BeginArea(box);

        GUILayout.BeginVertical();
        if (GUILayout.Button((windowExpand ? "collapse" : "expand")))
        {
            windowExpand = !windowExpand;
		}

        if (windowExpand)
        {
            GUILayout.BeginHorizontal();

            saveScroll = GUILayout.BeginScrollView(saveScroll, GUILayout.Width(box.width / 3));

            if (debugSavedString != null)
            {
                GUILayout.BeginVertical();
                if (GUILayout.Button("copy to clipboard")) SetClipboardString(debugSavedString);
                GUILayout.Label(debugSavedString, GUILayout.Width(box.width / 3));
                GUILayout.EndVertical();
            }

            GUILayout.EndScrollView();

            loadScroll = GUILayout.BeginScrollView(loadScroll, GUILayout.Width(box.width / 3));

            if (debugLoadedString != null)
            {
                GUILayout.BeginVertical();
                if (GUILayout.Button("copy to clipboard")) SetClipboardString(debugLoadedString);
                GUILayout.Label(debugLoadedString, GUILayout.Width(box.width / 3));
                GUILayout.EndVertical();
            }

            GUILayout.EndScrollView();

            catchErrorScroll = GUILayout.BeginScrollView(catchErrorScroll, GUILayout.Width(box.width / 3));

            // The clipboard text joins this class's errorLog with the encoder and decoder error
            // logs, while the label below shows errorLog alone.
            string scrollerInput = errorLog;
            scrollerInput += "\nn--------------------------------------------\n\n";
            scrollerInput += PersistableDataEncoder.ErrorLog;
            scrollerInput += "\nn--------------------------------------------\n\n";
            scrollerInput += PersistedDataDecoder.ErrorLog;

            if (scrollerInput != null)
            {
                GUILayout.BeginVertical();
                if (GUILayout.Button("copy to clipboard")) SetClipboardString(scrollerInput);
                GUILayout.Label(errorLog, GUILayout.Width(box.width / 3));
                GUILayout.EndVertical();
            }

            GUILayout.EndScrollView();

            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Copies text to the system clipboard through an IMGUI TextEditor by selecting all of its text
    /// and calling Copy.
    /// </summary>
    private void SetClipboardString(string text)
    {
        TextEditor te = new TextEditor();
        te.text = text;
        te.SelectAll();
        te.Copy();
    }

    /// <summary>
    /// Inspector context-menu entry that runs a normal save of the current state, including the
    /// backup and the cloud check.
    /// </summary>
    [ContextMenu("ResetSaveData")]
    private void ResetSaveData()
    {
        Log.DoWarning(DebugPriority.Medium, logPrefix + "ResetSaveData");
        SaveGameToStorage(SavePackageKey_Resume, "Reset");
    }

    /// <summary>
    /// Deletes the resume and backup files with their metadata companions, plus the score file,
    /// using paths built from persistentDataPath and each key; files that do not exist are skipped.
    /// </summary>
    [ContextMenu("RemoveSaveData")]
    public void RemoveSaveData()
    {
        Log.DoWarning(DebugPriority.Medium, logPrefix + "RemoveSaveData");
        string filePath = Path.Combine(Application.persistentDataPath, SavePackageKey_Resume);

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        if (File.Exists(filePath + MetaDataSuffix))
        {
            File.Delete(filePath + MetaDataSuffix);
        }

        filePath = Path.Combine(Application.persistentDataPath, SavePackageKey_Backup);

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }

        if (File.Exists(filePath + MetaDataSuffix))
        {
            File.Delete(filePath + MetaDataSuffix);
        }

        filePath = Path.Combine(Application.persistentDataPath, ScoreManager.SavePackageKey_Score);

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }
    #endregion
}
