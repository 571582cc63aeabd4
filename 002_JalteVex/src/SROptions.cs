/*
 * Options for the in-game debug panel, with one shared instance exposed through Current. Each
 * public method and property is grouped by Category and some are ordered by Sort. Most actions
 * reach into the AMCore.Instance or DalneRix.Instance singletons. Others look up a scene component
 * with FindObjectOfType and do nothing when none is found. Many actions that change currency,
 * airports, objectives or world state first set inventoryData.IsCheater to true, which flags the
 * player. The build-parameter fields only read through BuildParameters. OnPropertyChanged is how
 * code raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using BlueSquareRALTAVEL;
using CloudOnce;
using DeltaDNAAds;
using GameAnalyticsSDK.Net.MiniJSON;
using RALTAVEL.BlueSquare;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using UnityEngine.Purchasing;
using Object = System.Object;
using Random = System.Random;

// ReSharper disable InconsistentNaming
public class SROptions
{
    /// <summary>
    /// Target year for SkipToYear, which reads it at call time; the panel edits it through
    /// SkipToYearValue. The default is 2000.
    /// </summary>
    public int skipToYear = 2000;
    
    // Property changed event handler to notify SRDebugger that a property has updated
    public event SROptionsPropertyChanged PropertyChanged;
    /// <summary>
    /// A single System.Random (aliased above), used only by RandomString, so successive calls
    /// continue one sequence instead of each creating a new generator.
    /// </summary>
    private static Random random = new Random();

    // Options instance for singleton pattern
    private static readonly SROptions _current = new SROptions();

    /// <summary>
    /// Read-only mirror of the inventory cheater flag. The empty private setter discards any write,
    /// so the value always comes from inventoryData.
    /// </summary>
    [Category("Info")]
    public bool IsCheater
    {
        get
        {
            return AMCore.Instance.inventoryData.IsCheater;
        }
        private set { }
    }

    [Category("General")]
    public void HideInterface()
    {
        // Toggle: when the override is on, it is switched off and the canvas is made fully opaque
        // (alpha 1). Otherwise the override is switched on and the canvas is hidden (alpha 0). Two
        // calls return the UI to visible.
        if (AMCore.Instance.UI.OverrideUIAlpha)
        {
            AMCore.Instance.UI.OverrideUIAlpha = false;
            AMCore.Instance.UI.CanvasGroup.alpha = 1f;
        }
        else
        {
            AMCore.Instance.UI.OverrideUIAlpha = true;
            AMCore.Instance.UI.CanvasGroup.alpha = 0f;
        }
    }

    [Category("General")]
    public void UnlockEverything()
    {
        AMCore.Instance.inventoryData.IsCheater = true;
        // Only sets the debugMaster flag; any unlocking that follows is done by whatever reads
        // UnlockEverything.
        DalneRix.Instance.debugMaster.UnlockEverything = true;
    }

    [Category("General")]
    public void SetLocalNotification()
    {
        AMCore.Instance.inventoryData.IsCheater = true;
        var helper = GameObject.FindObjectOfType<LocalNotificationHelper>();
        if (helper != null)
        {
            // Schedules the diamond notification 10 seconds after the current UTC time. Without a
            // LocalNotificationHelper in the scene, only the cheater flag is set.
            helper.SetDiamondNotification(DateTime.UtcNow.Add(TimeSpan.FromSeconds(10)));
        }
    }

    [Category("General")]
    public void GoToiCloudTestScene()
    {
       // Loads the scene by build index 3, not by name.
       SceneManager.LoadScene(3);
    }

    [Category("General")]
    public int SkipToYearValue
    {
        get
        {
            return skipToYear;
        }
        set
        {
            skipToYear = value;
        }
    }

    [Category("General")]
    public void SkipToYear()
    {
        // Both lookups run before any flag changes. If no objective is active, or none has year
        // equal to skipToYear (for example, no objective for 2000), First throws and nothing is
        // modified.
        var current = AMCore.Instance.objectiveManager.objectiveContent.objectives.First(o => o.active == true);
        var next = AMCore.Instance.objectiveManager.objectiveContent.objectives.First(o => o.year == skipToYear);
        current.active = false;
        next.active = true;
        // Raised after the flags are switched, so listeners receive an objective that is already
        // active.
        AMCore.Instance.objectiveManager.OnObjectiveNew.Invoke(next);
    }

    [Category("General")]
    public void ResetSaveFile()
    {
        // Save data is removed before MainMenu is reloaded, so the reloaded scene does not find
        // the old save.
        DalneRix.Instance.saveGameManager.RemoveSaveData();
        SceneManager.LoadScene("MainMenu");
    }

    [Category("General")]
    public void ShowInterstitialAdd()
    {
        // Create can return null; in that case only a log line is written.
        InterstitialAd ad = InterstitialAd.Create();
        if (ad != null)
        {
            ad.Show();
        }
        else
        {
            Debug.Log("Interstitial add is null");
        }
    }

    [Category("General")]
    public void ShowRewardAdd()
    {
        RewardedAd ad = RewardedAd.Create();
        if (ad != null)
        {
            ad.Show();
        }
        else
        {
            Debug.Log("Rewarded add is null");
        }
    }

    [Category("General")]
    public void SetAdIntervalsTo5Minute()
    {
        AMCore.Instance.settings.advertisement.DebugSetAllTo5Minute();
    }

    /// <summary>
    /// Repeats the 36-character alphabet length times and takes one random character from each
    /// copy. For example, length 4 gives four independent picks such as "K7QZ". Length 0 gives an
    /// empty string.
    /// </summary>
    public static string RandomString(int length)
    {
        const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        return new string(Enumerable.Repeat(chars, length)
          .Select(s => s[random.Next(s.Length)]).ToArray());
    }

    [Category("General")]
    public void IncreaseSaveFileSize()
    {
        // Adds 8000 strings of 55 characters, about 440,000 characters, to BigSaveFile;
        // ClearSaveFileSize empties the list again.
        for (var i = 0; i < 8000; i++)
        {
            var text = RandomString(55);
            AMCore.Instance.inventoryData.BigSaveFile.Add(text);
        }
    }

    [Category("General")]
    public void ClearSaveFileSize()
    {
        AMCore.Instance.inventoryData.BigSaveFile.Clear();
    }

    [Category("General")]
    public void TriggerUnlockEraView()
    {
        // Shows the era-unlock view with a fixed year and title as sample input.
        AMCore.Instance.UI.UnlockEraView.Show(1929, "The Pioneer Age");
    }

    [Category("General")]
    public void StartFlightGame()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        FlyAirplane flyAirplane = (FlyAirplane)GameObject.FindObjectOfType(typeof(FlyAirplane));
        if (flyAirplane != null)
        {
            // Finds the shared info whose Key equals the airplane's currentAirplaneKey. If none
            // matches, List.Find returns null and that null is passed to StartFlightGame.
            flyAirplane.StartFlightGame(AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.Find(item => item.Key == flyAirplane.currentAirplaneKey));
        }
    }

    /// <summary>
    /// Sort orders fields inside their category. The empty private setters make these
    /// build-parameter fields effectively read-only.
    /// </summary>
    [Sort(1)]
    [Category("Build Parameters: Build")]
    public string PARAMETERS_NAME
    {
        get { return BuildParameters.BuildParametersName; }
        private set { }
    }

    [Sort(2)]
    [Category("Build Parameters: Build")]
    public int BUILD_NUMBER
    {
        // Returns the compile-time constant, not a value from the parameter instance.
        get { return BuildParameters.BUILD_NUMBER; }
        private set { }
    }

    [Sort(1)]
    [Category("Build Parameters: Signing")]
    public string IOS_BUNDLE_IDENTIFIER
    {
        get { return BuildParameters.IOSBundleIdentifier; }
        private set { }
    }

    [Sort(2)]
    [Category("Build Parameters: Signing")]
    public string IOS_TEAM
    {
        get { return BuildParameters.IOSTeamId; }
        private set { }
    }

    [Sort(3)]
    [Category("Build Parameters: Signing")]
    public string ANDROID_BUNDLE_IDENTIFIER
    {
        get { return BuildParameters.AndroidBundleIdentifier; }
        private set { }
    }

    [Sort(1)]
    [Category("Build Parameters: Social")]
    public string FACEBOOK_ID
    {
        get { return BuildParameters.FacebookId; }
        private set { }
    }

    [Sort(2)]
    [Category("Build Parameters: Social")]
    public string FACEBOOK_NAME
    {
        get { return BuildParameters.FacebookDisplayName; }
        private set { }
    }

    [Sort(3)]
    [Category("Build Parameters: Social")]
    public string GIGYA_API_KEY
    {
        get { return BuildParameters.GigyaAPIKey; }
        private set { }
    }

    [Sort(4)]
    [Category("Build Parameters: Social")]
    public string BACKEND_URL
    {
        get { return BuildParameters.BackendURL; }
        private set { }
    }

    [Category("Social")]
    public void LogUser()
    {
        DalneRix.Instance.socialNetworkingManager.Gigya.LogUserData();
    }

    [Category("Objectives / Events")]
    public void UnlockRandomAchievement()
    {
        AMCore.Instance.inventoryData.IsCheater = true;
        ScoreManager.Instance.UnlockRandomAchievement();
    }

    [Category("Objectives / Events")]
    public void SpawnWorldEvent()
    {
        AMCore.Instance.inventoryData.IsCheater = true;
        AMCore.Instance.worldEvents.manager.SpawnNewEvent();
    }


    [Sort(1)]
    [Category("Money")]
    public void GiveMoneyRandom()
    {
        AMCore.Instance.inventoryData.IsCheater = true;
        // UnityEngine.Random.Range with int bounds excludes the maximum, so the amount is 0 to
        // 99998.
        AMCore.Instance.inventoryData.ChangeSoftCurrency(UnityEngine.Random.Range(0, 99999), false);
    }

    [Sort(2)]
    [Category("Money")]
    public void RemoveMoneyRandom()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        // Same range as GiveMoneyRandom, negated, so between 0 and 99998 is subtracted.
        AMCore.Instance.inventoryData.ChangeSoftCurrency(-UnityEngine.Random.Range(0, 99999), false);
    }

    [Sort(3)]
    [Category("Money")]
    public void GiveMoney1000()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        AMCore.Instance.inventoryData.ChangeSoftCurrency(1000, false);
    }

    [Sort(4)]
    [Category("Money")]
    public void RemoveMoney1000()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        AMCore.Instance.inventoryData.ChangeSoftCurrency(-1000, false);
    }

    [Sort(5)]
    [Category("Money")]
    public void GiveHardCurrency25()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        AMCore.Instance.inventoryData.AddHardCurrency(25, false);
    }

    [Sort(6)]
    [Category("Money")]
    public void RemoveHardCurrency25()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        // Removal uses the separate RemoveHardCurrency call rather than a negative amount to
        // AddHardCurrency.
        AMCore.Instance.inventoryData.RemoveHardCurrency(25);
    }

    [Category("Money")]
    public void SaveBinary()
    {
        // The variable is set for the process before any serialization; LoadBinary sets it the
        // same way.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        var myclass = "dit is de test string";

        using (MemoryStream ms = new MemoryStream())
        using (BinaryWriter bw = new BinaryWriter(ms))
        {
            // BinaryWriter.Write(string) writes a length prefix followed by UTF-8 bytes. The bytes
            // are Base64-encoded because PlayerPrefs stores text. LoadBinary reads the same
            // "testSerializeString" key.
            bw.Write(myclass);
            bw.Flush();
            string str = Convert.ToBase64String(ms.ToArray());
            PlayerPrefs.SetString("testSerializeString", str);
        }
    }

    [Category("Money")]
    public void LoadBinary()
    {
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

        string stringValue = PlayerPrefs.GetString("testSerializeString");

        byte[] data = Convert.FromBase64String(stringValue);

        MemoryStream memStream = new MemoryStream();
        memStream.Write(data, 0, data.Length);
        // Writing leaves the position at the end, so the stream is rewound before reading.
        memStream.Seek(0, SeekOrigin.Begin);
        // ReadString reads the length prefix and then the string bytes, which matches the format
        // SaveBinary wrote.
        var obj = new BinaryReader(memStream).ReadString();

        Debug.Log("Saved string = " + obj);
    }

    [Sort(1)]
    [Category("CloundOnce")]
    public void InitiateCloudOnce()
    {
        DalneRix.Instance.saveGameManager.InitiateCloudOnce();
    }

    [Sort(2)]
    [Category("CloundOnce")]
    public void SaveGameToStorageAndCloud()
    {
        // Saves under the resume package key with "Debugger" as the second argument.
        DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Debugger");
    }

    [Sort(3)]
    [Category("CloundOnce")]
    public void CheckCloudGame()
    {
        DalneRix.Instance.saveGameManager.CheckCloudGame();
    }

    [Sort(4)]
    [Category("CloundOnce")]
    public void CheckSaveGameSizeInParts()
    {
        DalneRix.Instance.saveGameManager.CheckSaveGameSizeInParts();
    }

    [Sort(5)]
    [Category("CloundOnce")]
    public void MetaDataToConsole()
    {
        DalneRix.Instance.saveGameManager.MetaDataToConsole();
    }

    [Sort(6)]
    [Category("CloundOnce")]
    public void CloudStorageDeleteAll()
    {
        Cloud.Storage.DeleteAll();
    }

    [Sort(7)]
    [Category("CloundOnce")]
    public void CloudStorageClearUnusedVariablesl()
    {
        Cloud.Storage.ClearUnusedVariables();
    }

    /// <summary>
    /// Inside SROptions, DisplayName resolves to the nested SROptions.DisplayNameAttribute rather
    /// than the System.ComponentModel one, because the nested type is found first.
    /// </summary>
    [Sort(1), DisplayName("Get TotalSecondsPlayed")]
    [Category("Metadata")]
    public void GetTimePlayed()
    {
        // Logged through DoError at Medium priority.
        BRAROZA.Log.DoError(BRAROZA.DebugPriority.Medium, "GlobalGameTime in seconds: " + GameTime.TotalSecondsPlayed);
    }

    [Category("Airports")]
    public void UnlockAllAirports()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        // Passes every airport in worldData to AddAirport, whether or not it is already owned.
        foreach (AirportWO airport in AMCore.Instance.worldData.airports)
        {
            AMCore.Instance.inventoryData.AddAirport(airport);
        }
    }

    [Category("Airports")]
    public void CheckLocation()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        foreach (AirportWO airport in AMCore.Instance.worldData.airports)
        {
            DalneRix.Instance.blueSquareManager.GetCurrentLocation(OnLocationFound);
        }
    }

    [Category("Airports")]
    public void ShowBlueSquareManagerDebugControls()
    {
        DalneRix.Instance.blueSquareManager.DrawDebugControlls = true;
    }

    [Category("Airports")]
    public void HideBlueSquareManagerDebugControls()
    {
        DalneRix.Instance.blueSquareManager.DrawDebugControlls = false;
    }

    /// <summary>
    /// Location callback that only logs the status, location and error message it receives.
    /// </summary>
    private void OnLocationFound(BlueSquareLocationStatus status, GpsLocation location, string errorMessage)
    {
        BRAROZA.Log.Do(BRAROZA.DebugPriority.Medium, "DEBUG - OnLocationFound status " + status + " location " + location + " errorMsg " + errorMessage);
    }

    [Category("Airports")]
    public void RandomizeGlobalWeather()
    {
        AMCore.Instance.inventoryData.IsCheater = true;
        // Passes the whole airport list and its full count, so every airport is included.
        AMCore.Instance.weatherManager.RandomizeAirportWeatherCondition(AMCore.Instance.worldData.airports, AMCore.Instance.worldData.airports.Count);
    }

    [Category("Airports")]
    public void AllAirportsModernConnected()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        // Existing connections are removed before the airports are re-injected. Each step is
        // skipped when its component is not in the scene.
        ConnectionStressTester tester = (ConnectionStressTester)GameObject.FindObjectOfType(typeof(ConnectionStressTester));
        if (tester != null)
		{
            tester.RemoveAllConnections();
        }

        AirportInjector injector = (AirportInjector)GameObject.FindObjectOfType(typeof(AirportInjector));
        if (injector != null)
		{
            // Fixes density at level _5 and the Modern era before InjectAirportDataALL runs.
            injector.airportDensityLevel = AirportDensityLevel._5;
            injector.era = Era.Modern;
            injector.InjectAirportDataALL();
        }
    }

    [Category("Airports")]
    public void UpgradeAllAirportWithEliteTemplate()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        // Every airport is added to the inventory first, so templates are placed on owned
        // airports.
        UnlockAllAirports();

        // Fetch an airport template on index 2: Elite
        AETemplateItem template = AMCore.Instance.store.library.Templates[2];
       
        foreach (AirportWO airport in AMCore.Instance.worldData.airports)
        {
            AMCore.Instance.store.templateHelper.PlaceTemplateEnities(template, airport);
        }
    }

    [Category("Stress Test")]
    public void AddRandomPopularConnections()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        ConnectionStressTester tester = (ConnectionStressTester)GameObject.FindObjectOfType(typeof(ConnectionStressTester));
        if (tester != null)
		{
            tester.AddLotsOfPopularConnections();
        }
    }

    [Category("Stress Test")]
    public void RemoveAllConnections()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        ConnectionStressTester tester = (ConnectionStressTester)GameObject.FindObjectOfType(typeof(ConnectionStressTester));
        if (tester != null)
		{
            tester.RemoveAllConnections();
        }
    }

    [Category("Stress Test")]
    public void AddPlanesToConnections()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        AirplaneStressTester tester = (AirplaneStressTester)GameObject.FindObjectOfType(typeof(AirplaneStressTester));
        if (tester != null)
		{
            tester.AddLotsOfAirplanesToExistingConnections();
        }
    }

    [Category("Stress Test")]
    public void RemoveAllPlanes()
    {
        AMCore.Instance.inventoryData.IsCheater = true;

        AirplaneStressTester tester = (AirplaneStressTester)GameObject.FindObjectOfType(typeof(AirplaneStressTester));
        if (tester != null)
		{
            tester.RemoveAllAirplanes();
        }
    }


    [Category("Other Debugs Views (OnGUI)")]
    public void StateMachineDebugViews()
    {
        // Each view is flipped on its own. Views that start out of step stay out of step.
        AMCore.Instance.views.airplanesDebugView.enabled = !AMCore.Instance.views.airplanesDebugView.enabled;
        AMCore.Instance.views.gameTimeDebugView.enabled = !AMCore.Instance.views.gameTimeDebugView.enabled;
        AMCore.Instance.views.passengersDebugView.enabled = !AMCore.Instance.views.passengersDebugView.enabled;
    }

    [Category("Other Debugs Views (OnGUI)")]
    public void SavegameManagerDebugView()
    {
        DalneRix.Instance.saveGameManager.showDebugControls = !DalneRix.Instance.saveGameManager.showDebugControls;
    }

    [Category("DebugMaster")]
    public bool ShowOnGUI
    {
        // Needs a DebugMaster in the loaded scene; it is searched for again on every get and set.
        get { return GameObject.FindObjectOfType<DebugMaster>().ShowOnGUI; }
        set { GameObject.FindObjectOfType<DebugMaster>().ShowOnGUI = value; }
    }

    [Category("DebugMaster")]
    public bool EnableObjectiveSkipping
    {
        get { return GameObject.FindObjectOfType<DebugMaster>().EnableObjectiveSkipping; }
        set
        {
            // The cheater flag is set on every write, including when the option is switched off.
            AMCore.Instance.inventoryData.IsCheater = true;
            GameObject.FindObjectOfType<DebugMaster>().EnableObjectiveSkipping = value;
        }
    }

    [Category("DebugMaster")]
    public bool AutoPlay
    {
        get
        {
            return GameObject.FindObjectOfType<DebugMaster>().AutoplayerEnabled;
        }
        set
        {
            GameObject.FindObjectOfType<DebugMaster>().AutoplayerEnabled = value;
        }
    }

    [Category("DebugMaster")]
    public bool DebugDictionaryValues
    {
        get
        {
            // Stored in Settings under its key rather than on DebugMaster, so no scene object is
            // needed.
            return Settings.GetValue<bool>(Settings.DebugDictionaryValues);
        }
        set
        {
            Settings.SetData(Settings.DebugDictionaryValues, value);
        }
    }

    [Category("DebugMaster")]
    public bool ShowDictionaryKeys
    {
        get
        {
            return Settings.GetValue<bool>(Settings.ShowDictionaryKeys);
        }
        set
        {
            Settings.SetData(Settings.ShowDictionaryKeys, value);
        }
    }

    [Category("DebugMaster")]
    public bool LocalIAPTesting
    {
        get
        {
            return GameObject.FindObjectOfType<DebugMaster>().LocalIapTesting;
        }
        set
        {
            GameObject.FindObjectOfType<DebugMaster>().LocalIapTesting = value;
        }
    }

    [Category("DebugMaster")]
    public bool ShowTutorialScreensOnce
    {
        get
        {
            return GameObject.FindObjectOfType<DebugMaster>().ShowTutorialScreensOnce;
        }
        set
        {
            GameObject.FindObjectOfType<DebugMaster>().ShowTutorialScreensOnce = value;
        }
    }

    [Category("DebugMaster")]
    public bool LocalGiftTesting
    {
        get
        {
            return GameObject.FindObjectOfType<DebugMaster>().LocalGiftTesting;
        }
        set
        {
            GameObject.FindObjectOfType<DebugMaster>().LocalGiftTesting = value;
            // Reads the value back through the getter. Only when it is true is the backend asked
            // for the transaction count.
            if (LocalGiftTesting)
            {
                DalneRix.Instance.socialNetworkingManager.socialTradingManager.CheckBackendForTransactionsAmount();
            }
        }
    }

    [Category("DebugMaster")]
    public bool LocalVideoAdTesting
    {
        get
        {
            return GameObject.FindObjectOfType<DebugMaster>().LocalVideoAdTesting;
        }
        set
        {
            GameObject.FindObjectOfType<DebugMaster>().LocalVideoAdTesting = value;
        }
    }

    /// <summary>
    /// Returns the instance created when the type is initialized, so every caller shares the same
    /// options and skipToYear.
    /// </summary>
    public static SROptions Current { get { return _current; }}

    #region Support

    #region Range

    /// <summary>
    /// Property-level metadata holding a numeric minimum and maximum; none of the options here use
    /// it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    #endregion

    #region Increment

    /// <summary>
    /// Property-level metadata holding a numeric step size; none of the options here use it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }
    #region Sort

    /// <summary>
    /// Ordering priority for methods and properties; the values used here start at 1 within each
    /// category.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }
    #endregion

    #region Display Name

    /// <summary>
    /// Label for a method or property; GetTimePlayed uses it to replace its shown name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
    #endregion

    #endregion
    #endregion

    public void OnPropertyChanged(string propertyName)
    {
        // The null check makes the call a no-op when nothing has subscribed to PropertyChanged.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }
}
