/*
 * Drives a TestGame from GameScene through the buttons the player taps and reads the views'
 * private state through Field to check the statistics screen, the history behind it, the settings,
 * the saved game and the dictionary texts. The helpers Place, Fly and BuildGate build planes,
 * routes, gates and flight history straight through the game's controllers and history manager, so
 * a test can set these up before opening the statistics screen. The OpenTab overloads tap a tab
 * and then wait until it shows, so the assertions read a filled list. Each using block runs its
 * own game. A test that changes a Host hook, such as the log listener or the system language,
 * restores it in a finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// Statistics and history, settings, texts: each from the start in GameScene, through the handlers the game's buttons call.
public class StatsSettingsJobsTests
{
    // ---- statistics and history ----------------------------------------------------------------------------------

    [Fact]
    public void StatsButtonListsTheFleetAsFlownSortsOnAHeaderAndGoesToTheChosenAirplane()
    {
        using (new TestGame())
        {
            // Place creates the AMS-LON and LON-AMS connections if they are missing, and then
            // flies nothing yet: each plane only sits on its route.
            AirplaneWO small = Place("DH9B", "AMS", "LON"), big = Place("FF18", "LON", "AMS");
            // Worked numbers for the first assertion: the small plane's flights are 100 and 300
            // against 40 fuel each, so they average +200 income, -40 cost and +160 profit. The big
            // plane's single flight gives +900, -100 and +800.
            Fly(small, 100, 40); Fly(small, 300, 40); Fly(big, 900, 100);

            Click(AMCore.Instance.UI.HudView, "statsButton");
            // Looks up the list the statistics view made active and waits up to a hundred frames
            // for its loading text to go away.
            StatisticsList tab = OpenTab("AirplaneButton");
            Assert.Equal(StatsTab.fleet, tab.tab);
            // Sorted on the type's name; income and costs are the averages of the plane's flights, profit what is left.
            Assert.Equal(new[] {
                new[] { "De Havilland DH.9B", "AMS - LON", "0%", "+200", "-40", "0", "0", "+160" },
                new[] { "Fokker F.XVIII", "LON - AMS", "0%", "+900", "-100", "0", "0", "+800" } }, Rows(tab));

            // The first tap on Profit sorts rising (160 before 800) and the second tap on the same
            // header turns the order round.
            TapHeader(tab, "Profit");
            Assert.Equal(new[] { "De Havilland DH.9B", "Fokker F.XVIII" }, Rows(tab).Select(r => r[0]));
            TapHeader(tab, "Profit");
            Assert.Equal(new[] { "Fokker F.XVIII", "De Havilland DH.9B" }, Rows(tab).Select(r => r[0]));

            // After the falling sort, row 0 is the Fokker. Selecting a row selects that plane
            // alone and closes the statistics screen.
            Field<Button>(tab.list[0], "selectButton").onClick.Invoke();
            Assert.True(big.myComponent.isSelected);
            Assert.False(small.myComponent.isSelected);
            Assert.False(AMCore.Instance.UI.StatisticsView.IsShowing);
        }
    }

    [Fact]
    public void AirportTabListsTheOwnedAirportsAndGoesToTheChosenOne()
    {
        using (new TestGame())
        {
            Click(AMCore.Instance.UI.HudView, "statsButton");
            StatisticsList tab = OpenTab("AirportButton");
            // The expected rows come from the owned airports in key order, each labelled with its
            // dictionary full name followed by the key in brackets.
            AirportWO[] owned = AMCore.Instance.worldData.airports.Where(a => a.Owned).OrderBy(a => a.Key).ToArray();
            Assert.Equal(owned.Select(a => DictionaryDeserializer.GetText("AirportFullName_" + a.Key) + " (" + a.Key + ")"), Rows(tab).Select(r => r[0]));

            // The last row is taken to be owned.Last(), so this relies on the tab listing the
            // airports in the same key order. Selecting it also becomes the input manager's
            // previously selected airport.
            Field<Button>(tab.list[owned.Length - 1], "selectButton").onClick.Invoke();
            Assert.Same(owned.Last(), AMCore.Instance.worldInputManager.OldSelectedAirport);
            Assert.True(owned.Last().myComponent.isSelected);
            Assert.False(AMCore.Instance.UI.StatisticsView.IsShowing);
        }
    }

    [Fact]
    public void RouteTabAveragesTheNewestFlightsSortsOnTheConnectionAndGoesToIt()
    {
        using (new TestGame())
        {
            // Five planes from London to Amsterdam: an old, dear flight each, then the five flights under way.
            AirplaneWO[] planes = Enumerable.Range(0, 5).Select(i => Place("DH9B", "LON", "AMS")).ToArray();
            // The first round gives each of the five LON-AMS planes a flight of 1000.
            foreach (AirplaneWO plane in planes) Fly(plane, 1000, 0);
            // The second round gives each of them a flight of 100. The newest five flights on the
            // route are these, so the mean is 100 and not the 550 of all ten.
            foreach (AirplaneWO plane in planes) Fly(plane, 100, 0);
            // A terminal and a gate at Berlin, built before the LON-BER plane is placed on its
            // route.
            BuildGate("BER");
            Place("DH9B", "LON", "BER");

            Click(AMCore.Instance.UI.HudView, "statsButton");
            StatisticsList tab = OpenTab("ConnectionButton");
            // The income is the mean of the newest five flights; the Connection header sorts by the first airport.
            Assert.Equal(new[] { "LON - AMS", "5", "0%", "+100", "0", "0", "0", "0", "+100" }, Rows(tab).Single(r => r[0] == "LON - AMS"));
            // Only the first three letters of each connection are compared, so the two London rows
            // can stand in either order.
            Assert.Equal(new[] { "AMS", "BER", "LON", "LON" }, Rows(tab).Select(r => r[0].Substring(0, 3)));
            TapHeader(tab, "Connection");
            Assert.Equal(new[] { "LON", "LON", "BER", "AMS" }, Rows(tab).Select(r => r[0].Substring(0, 3)));

            // After the Connection sort, row 2 is the Berlin one. The bridge keys are sorted
            // before comparing because the check does not fix which end is A and which is B.
            Field<Button>(tab.list[2], "selectButton").onClick.Invoke();
            PassengerBridge bridge = AMCore.Instance.visualizers.passengerConnections.selectedBridge;
            Assert.Equal(new[] { "BER", "LON" }, new[] { bridge.airportKeyA, bridge.airportKeyB }.OrderBy(k => k));
            Assert.False(AMCore.Instance.UI.StatisticsView.IsShowing);
        }
    }

    [Fact]
    public void AnEmptyTabSaysSoAndItsHeadersDoNotSort()
    {
        using (new TestGame())
        {
            Click(AMCore.Instance.UI.HudView, "statsButton");
            StatisticsList tab = OpenTab("AirplaneButton");
            // With no planes there is no data, and the no-data text shows in place of the loading
            // text.
            Assert.False(tab.DataLoaded);
            Assert.True(tab.NoDataText.gameObject.activeSelf);
            Assert.False(tab.LoadingDataText.gameObject.activeSelf);
            // Tapping a header on the empty list must leave the airplanes' sort tag at its
            // starting value, "Type".
            TapHeader(tab, "Income");
            Assert.Equal("Type", Field<string>(Field<StatisticsListView>(AMCore.Instance.UI.StatisticsView, "statisticsList"), "airplanesSortTag"));
        }
    }

    [Fact]
    public void PassengersWhoLeaveAConnectionAreChargedOnceToTheNextFlightClosedOnIt()
    {
        using (new TestGame())
        {
            HistoryManager history = AMCore.Instance.historyManager;
            AirplaneWO plane = Place("DH9B", "AMS", "LON");
            Fly(plane, 100, 10);
            // Two leaving charges on AMS-LON, costing 30 and 20, while the first flight is still
            // open.
            history.PassengerLeaving("AMS", "LON", 30, 2);
            history.PassengerLeaving("AMS", "LON", 20, 1);
            // Opening this flight closes the first one and puts it into historyFlights, and the
            // next Fly closes this one in turn.
            Fly(plane, 200, 10);
            Fly(plane, 300, 10);

            // The closed flights carry 50 and then 0, so both charges (30 + 20) fall on the flight
            // closed just after them, and the next one gets none.
            Assert.Equal(new[] { 50, 0 }, history.historyData.historyFlights.Select(f => f.leavingPassengersCost));

            // Not kept when the scene says so.
            history.keepHistory = false;
            // With keepHistory off, this flight of 400 is not recorded: the open flight is still
            // the one of 300.
            Fly(plane, 400, 10);
            Assert.Equal(300, history.historyData.currentFlights.Single().income);
        }
    }

    // ---- settings ------------------------------------------------------------------------------------------------

    [Fact]
    public void MenuButtonOpensTheSettingsWhoseOptionsAndSaveTheNextStartReadsBack()
    {
        using (var game = new TestGame())
        {
            // The menu opens the settings on the profile tab and pauses game time until the close
            // button is tapped.
            Click(AMCore.Instance.UI.HudView.CurrencyView, "menuButton");
            SettingsView settings = AMCore.Instance.UI.SettingsView;
            Assert.IsType<ProfileSettingsTab>(settings.currentTab);
            Assert.Equal(GameTimeStatus.pause, GameTime.CurrentTimeStatus);

            OptionsSettingsTab options = OpenTab<OptionsSettingsTab>();
            Field<Slider>(options, "SoundLevelSlider").value = (int)Settings.SoundLevel.LOW;
            // OnPointerDown with no event data stands for a tap, and each tap turns a toggle off
            // (read back below as toggleState false).
            Field<TouchDownButton>(options, "AutoSaveButton").OnPointerDown(null);
            Field<TouchDownButton>(options, "UsageStatsButton").OnPointerDown(null);
            TestGame.Frames(40); // the sound level fades over a second
            // The volume is compared to three decimals, after the fade has had its forty frames.
            Assert.Equal(0.1f, DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton").source.volume, 3);
            // With usage stats switched off, the analytics singleton must not have started.
            Assert.False(DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.HasStarted);

            // Changes the money so the value read back after Boot can only have come from this
            // save.
            AMCore.Instance.inventoryData.ChangeSoftCurrency(777, false);
            int money = AMCore.Instance.inventoryData.SoftCurrency;
            Click(options, "SaveButton");
            TestGame.Frames(3);
            Click(settings, "CloseButton");
            Assert.Equal(GameTimeStatus.play, GameTime.CurrentTimeStatus);

            // Boot starts the game again, so the following asserts read what the save and the
            // settings left behind.
            game.Boot();
            Assert.Equal(money, AMCore.Instance.inventoryData.SoftCurrency);
            Assert.False(DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance.HasStarted);
            Click(AMCore.Instance.UI.HudView.CurrencyView, "menuButton");
            options = OpenTab<OptionsSettingsTab>();
            // The slider holds a float, so the enum value is cast to float to compare.
            Assert.Equal((float)Settings.SoundLevel.LOW, Field<Slider>(options, "SoundLevelSlider").value);
            Assert.False(Field<bool>(Field<TouchDownButton>(options, "AutoSaveButton"), "toggleState"));
            Assert.False(Field<bool>(Field<TouchDownButton>(options, "UsageStatsButton"), "toggleState"));
            TestGame.Frames(40);
            Assert.Equal(0.1f, DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton").source.volume, 3);
        }
    }

    [Fact]
    public void InvestorOrStoryModeAfterConfirmingReplacesTheWorldAndCancellingKeepsIt()
    {
        using (new TestGame())
        {
            WorldData world = AMCore.Instance.worldData;
            // Changes the money to a known amount so a mode switch that starts a new world is seen
            // to reset it.
            AMCore.Instance.inventoryData.ChangeSoftCurrency(4321, false);
            int money = AMCore.Instance.inventoryData.SoftCurrency;
            Click(AMCore.Instance.UI.HudView.CurrencyView, "menuButton");
            OptionsSettingsTab options = OpenTab<OptionsSettingsTab>();
            // In story mode only the investor mode button shows. After the switch below, it is the
            // other way round.
            Assert.True(Field<GameObject>(options, "investorModeGameObject").activeSelf);
            Assert.False(Field<GameObject>(options, "storyModeGameObject").activeSelf);

            // Cancelling in the warning popup keeps the very same world object and the money.
            Confirm(options, "investorModeButton", "cancelButton");
            Assert.Same(world, AMCore.Instance.worldData);
            Assert.Equal(money, AMCore.Instance.inventoryData.SoftCurrency);

            // Confirming loads a new scene: RunToGameScene waits for it, and after it the world
            // object is a new one, free to play.
            Confirm(options, "investorModeButton", "button");
            TestGame.RunToGameScene();
            Assert.NotSame(world, AMCore.Instance.worldData);
            Assert.True(AMCore.Instance.objectiveManager.freeToPlay);
            Assert.NotEqual(money, AMCore.Instance.inventoryData.SoftCurrency);

            world = AMCore.Instance.worldData;
            Click(AMCore.Instance.UI.HudView.CurrencyView, "menuButton");
            options = OpenTab<OptionsSettingsTab>();
            Assert.True(Field<GameObject>(options, "storyModeGameObject").activeSelf);
            Assert.False(Field<GameObject>(options, "investorModeGameObject").activeSelf);
            Confirm(options, "storyModeButton", "button");
            TestGame.RunToGameScene();
            Assert.NotSame(world, AMCore.Instance.worldData);
            Assert.False(AMCore.Instance.objectiveManager.freeToPlay);
            // A player who knows the game skips the tutorial: the story starts in 1920.
            Assert.Equal(1920, AMCore.Instance.objectiveManager.getCurrentObjective().year);
        }
    }

    [Fact]
    public void PageLinkOpensThePageAppThenTheBrowserUnlessTheAppTookOver()
    {
        // Catches the OpenURL log lines. 21 is the length of the "Application.OpenURL: " prefix,
        // so only the URL itself is kept.
        List<string> urls = new List<string>();
        Action<string, string> log = (level, text) => { if (text.StartsWith("Application.OpenURL: ")) urls.Add(text.Substring(21)); };
        // Taken off again in finally so later tests do not add to this list.
        Host.LogMessage += log;
        try
        {
            using (new TestGame())
            {
                Click(AMCore.Instance.UI.HudView.CurrencyView, "menuButton");
                OptionsSettingsTab options = OpenTab<OptionsSettingsTab>();
                Click(options, "OpenFacebookButton");
                TestGame.Frames(90);
                // With no pause, the app link is opened first and, ninety frames later, the web
                // page as well.
                Assert.Equal(new[] { "fb://profile/aviation.empire", "https://www.facebook.com/aviation.empire" }, urls);

                urls.Clear();
                Click(options, "OpenFacebookButton");
                // A pause and resume, as when another app comes to the front, stops the web page
                // from being opened after the app link.
                Host.Pause(true);
                Host.Pause(false);
                TestGame.Frames(90);
                Assert.Equal(new[] { "fb://profile/aviation.empire" }, urls);
            }
        }
        finally { Host.LogMessage -= log; }
    }

    [Fact]
    public void ProfileTabShowsThePlayersFiguresWithTheTimePlayedInOneUnit()
    {
        using (new TestGame())
        {
            SettingsView settings = AMCore.Instance.UI.SettingsView;
            SettingsProfileStatsView stats = null;
            // Opens the settings with the time played set, reads the profile tab's time label and
            // closes again. It also keeps the stats view for the checks further down.
            Func<double, string> timePlayed = hours =>
            {
                GameTime.TotalSecondsPlayed = (float)(hours * 3600);
                Click(AMCore.Instance.UI.HudView.CurrencyView, "menuButton");
                stats = Field<SettingsProfileStatsView>(settings.currentTab, "profileStats");
                string text = Field<Text>(stats, "timePlayedLabel").text;
                Click(settings, "CloseButton");
                return text;
            };
            // Worked units: 1.5 hours shows as 90 minutes, 26 hours stays in hours, and 50 hours
            // (about 2.08 days) shows as 2 days.
            Assert.Equal("90 minutes", timePlayed(1.5));
            Assert.Equal("26 hours", timePlayed(26));
            Assert.Equal("2 days", timePlayed(50));

            InventoryData inventory = AMCore.Instance.inventoryData;
            Assert.Equal(AMCore.Instance.objectiveManager.getCurrentObjective().year.ToString(), Field<Text>(stats, "yearLabel").text);
            Assert.Equal(inventory.SoftCurrency.ToString("#,##0"), Field<Text>(stats, "softCurrencyLabel").text);
            Assert.Equal(inventory.HardCurrency.ToString("#,##0"), Field<Text>(stats, "hardCurrencyLabel").text);
            Assert.Equal(AMCore.Instance.worldData.airports.Count(a => a.Owned).ToString(), Field<Text>(stats, "airportLabel").text);
            // The airplane figure counts the planes in the inventory together with those placed in
            // the world.
            Assert.Equal((inventory.Airplanes.Count + AMCore.Instance.worldData.airplanes.Count).ToString(), Field<Text>(stats, "airplaneLabel").text);
        }
    }

    [Fact]
    public void ScoreAboutAndNewsTabsAndTheUserGuideOpenFromTheirButtons()
    {
        List<string> urls = new List<string>();
        Action<string, string> log = (level, text) => { if (text.StartsWith("Application.OpenURL: ")) urls.Add(text.Substring(21)); };
        Host.LogMessage += log;
        try
        {
            using (new TestGame())
            {
                Click(AMCore.Instance.UI.HudView.CurrencyView, "menuButton");
                GameServicesSettingsTab score = OpenTab<GameServicesSettingsTab>();
                // Reads each score row's label and value from its r_Label and r_Value children.
                string[][] rows = Field<List<GameObject>>(score, "listItems")
                    .Select(r => new[] { r.transform.Find("r_Label").GetComponent<Text>().text, r.transform.Find("r_Value").GetComponent<Text>().text }).ToArray();
                Assert.Equal(new[] { "Airplanes bought", "Airports bought" }, rows.Take(2).Select(r => r[0]));
                // The last row is the total: the sum of all the rows above it, with the thousands
                // commas removed before parsing and put back by #,##0.
                Assert.Equal(new[] { "Total score", rows.Take(rows.Length - 1).Sum(r => int.Parse(r[1].Replace(",", ""))).ToString("#,##0") }, rows.Last());

                AboutSettingsTab about = OpenTab<AboutSettingsTab>();
                // Opening a tab hides the one shown before it.
                Assert.False(score.gameObject.activeSelf);
                TestGame.Frames(1);
                Click(about, "termsButton");
                // The terms button opens exactly one URL, caught through the log listener.
                Assert.Equal(new[] { "http://www.publisher.example/games/game-terms-and-conditions" }, urls);
                OpenTab<NewsSettingsTab>();
                Assert.False(about.gameObject.activeSelf);

                OptionsSettingsTab options = OpenTab<OptionsSettingsTab>();
                UserGuideView guide = AMCore.Instance.UI.UserGuideView;
                Click(options, "UserGuideButton");
                TestGame.Frames(15);
                Assert.True(guide.IsOpen);
                // While the user guide is open, the settings window container is hidden, and
                // closing the guide shows it again.
                Assert.False(Field<GameObject>(AMCore.Instance.UI.SettingsView, "settingsWindowContainer").activeSelf);
                Click(guide, "CloseButton");
                TestGame.Frames(15);
                Assert.False(guide.gameObject.activeSelf);
                Assert.True(Field<GameObject>(AMCore.Instance.UI.SettingsView, "settingsWindowContainer").activeSelf);
            }
        }
        finally { Host.LogMessage -= log; }
    }

    // ---- texts ---------------------------------------------------------------------------------------------------

    [Fact]
    public void LabelsTakeTheirTextByKeyFromTheLanguageDictionaryAndAMissingKeyItsMarker()
    {
        using (new TestGame())
        {
            Transform view = AMCore.Instance.UI.HudView.transform;
            // One label whose key the dictionary knows and one whose key it does not, both made
            // under the HUD.
            Text known = Label(view, "Settings_OptionsLabel"), unknown = Label(view, "NoSuchKey");
            Assert.Equal("Options", known.text);
            // A missing key shows as the key between "*" and "?*".
            Assert.Equal("*NoSuchKey?*", unknown.text);
            // The dynamic text puts the variable time, 3, into the TimePlayedHours text.
            Assert.Equal("3 hours", DictionaryDeserializer.GetDynamicText("TimePlayedHours", new DictionaryTextVariable("time", 3)));

            // The dictionary debug settings mark each text, or show the keys instead.
            Settings.SetData(Settings.DebugDictionaryValues, true);
            // Refresh reads the text again under the debug setting, which puts "*" before the
            // text.
            known.GetComponent<DictionaryLabel>().Refresh();
            Assert.Equal("*Options", known.text);
            // With ShowDictionaryKeys also on, the key is shown in place of the text.
            Settings.SetData(Settings.ShowDictionaryKeys, true);
            known.GetComponent<DictionaryLabel>().Refresh();
            Assert.Equal("Settings_OptionsLabel", known.text);
        }
    }

    [Fact]
    public void ADeviceLanguageWithoutItsDictionaryFallsBackToEnglish()
    {
        // No French dictionary is loaded, so the game falls back to English. The finally sets the
        // language back for the other tests.
        Host.SystemLanguage = SystemLanguage.French;
        try
        {
            using (new TestGame())
            {
                Assert.Equal(SystemLanguage.English, DictionaryDeserializer.language);
                Assert.Equal("Options", DictionaryDeserializer.GetText("Settings_OptionsLabel"));
                // The English fallback has an empty image suffix.
                Assert.Equal("", DictionaryDeserializer.GetImageSuffix());

                bool fallback;
                // LoadFromResources reports through its out argument whether it fell back.
                StringDataDictionary dictionary = DictionaryHelper.LoadFromResources(SystemLanguage.French, out fallback);
                Assert.True(fallback);
                Assert.Equal("English", dictionary.Language);
                Assert.Equal("Options", DictionaryHelper.GetText(dictionary, "Settings_OptionsLabel"));
                // With false as the third argument, a missing key gives an empty string and not
                // the marker the labels show.
                Assert.Equal("", DictionaryHelper.GetText(dictionary, "NoSuchKey", false));
            }
        }
        finally { Host.SystemLanguage = SystemLanguage.English; }
    }

    // ---- helpers -------------------------------------------------------------------------------------------------

    // Taps a button of the options tab, then the popup's confirm ("button") or cancel button.
    static void Confirm(OptionsSettingsTab options, string button, string answer)
    {
        Click(options, button);
        WarningConfirmActionPopup popup = Field<WarningConfirmActionPopup>(options, "popup");
        TestGame.Frames(1); // its buttons listen from its Start
        Click(popup, answer);
        TestGame.Frames(1);
        // The popup is gone once it has been answered, and a destroyed Unity object tests false.
        Assert.False(popup);
    }

    // A text of a view with its dictionary label, as the scene loads it.
    static Text Label(Transform view, string key)
    {
        // The object stays inactive until the label's key is set, so the label first runs, on
        // SetActive(true), with its key already in place.
        GameObject go = new GameObject(key, typeof(RectTransform), typeof(Text));
        go.SetActive(false);
        go.transform.SetParent(view, false);
        go.AddComponent<DictionaryLabel>().key = key;
        go.SetActive(true);
        return go.GetComponent<Text>();
    }

    // Taps the settings tab's own button.
    static T OpenTab<T>() where T : BaseSettingsTab
    {
        // Takes the one tab of type T from the settings view's allTabs.
        T tab = Field<BaseSettingsTab[]>(AMCore.Instance.UI.SettingsView, "allTabs").OfType<T>().Single();
        Click(tab.Button, "buttonComponent");
        // The tap must have shown the tab, or the caller would read a hidden one.
        Assert.True(tab.gameObject.activeSelf);
        return tab;
    }

    // A plane on a route, as the route wizard places it.
    static AirplaneWO Place(string type, params string[] route)
    {
        // For each pair of neighbouring airports on the route, a connection is created only if the
        // first one does not yet lead to the second.
        for (int i = 1; i < route.Length; i++)
            if (!AMCore.Instance.worldData.airports.Find(a => a.Key == route[i - 1]).GetDestinationKeys().Contains(route[i]))
                AMCore.Instance.controllers.airports.CreateConnections(route[i - 1], route[i]);
        AirplaneWO plane = AMCore.Instance.controllers.airplanes.CreateNewAirplaneWO(type);
        // The plane starts at the route's first airport, and that airport is also added as
        // DestinationKeys[0]. This is what Fly relies on when it takes index 1.
        plane.CurrentAirportKey = route[0];
        foreach (string key in route) AirplanesStateHelper.AddAirplaneDestination(plane, key);
        // The plane only becomes part of the world when its component is attached, after its route
        // is set.
        AMCore.Instance.controllers.airplanes.AttachAirplaneComponent(plane);
        return plane;
    }

    // A terminal with a gate at the airport, as the building shop places them.
    static void BuildGate(string airportKey)
    {
        // The airport must exist in the world data, because Find returns null for an unknown key.
        AirportWO airport = AMCore.Instance.worldData.airports.Find(a => a.Key == airportKey);
        AirportEntityController entities = AMCore.Instance.controllers.airportEntities;
        // The terminal is made before the gate, and both go into the same area: the terminal in
        // the main slot and the gate in the first gate slot.
        entities.CreateWOFromEntityData(new AirportEntityData { airportEntityType = AirportEntityType.terminalOld, areaName = "area_terminal_1", slotName = "slot_main" }, airport);
        entities.CreateWOFromEntityData(new AirportEntityData { airportEntityType = AirportEntityType.terminalGateOld, areaName = "area_terminal_1", slotName = "slot_gate_1" }, airport);
    }

    // One flight of the plane's first leg, with its ticket income and fuel, as the airplanes controller records it.
    static void Fly(AirplaneWO plane, int income, int fuel)
    {
        // Index 1 is the second airport on the route, because Place stores the start at index 0.
        plane.CurrentDestinationKey = plane.DestinationKeys[1];
        HistoryManager history = AMCore.Instance.historyManager;
        // The new flight is opened first, so the income and fuel recorded after it by plane ID go
        // onto this flight.
        history.CreateNewFlight(plane);
        history.ReceivedIncome(plane.ID, income);
        history.PaidFuel(plane.ID, fuel);
    }

    // Taps a tab of the statistics screen and runs frames until its list is filled.
    static StatisticsList OpenTab(string tabButton)
    {
        StatisticsView view = AMCore.Instance.UI.StatisticsView;
        Click(view, tabButton);
        // activeTab is read after the click, so it is the list of the tab just tapped.
        StatisticsList tab = Field<StatisticsList>(Field<StatisticsListView>(view, "statisticsList"), "activeTab");
        // At most a hundred frames, and the assert below fails the test if the list is still
        // loading after them.
        for (int i = 0; i < 100 && tab.LoadingDataText.gameObject.activeSelf; i++) TestGame.Frames(1);
        Assert.False(tab.LoadingDataText.gameObject.activeSelf);
        return tab;
    }

    static string[][] Rows(StatisticsList tab)
    {
        // Only active rows count, so the rows of the list that are hidden are left out. Each row
        // becomes the texts of its fields, in order.
        return tab.list.Where(r => r.gameObject.activeSelf)
            .Select(r => Field<List<StatisticsListField>>(r, "fields").Select(f => f.Text).ToArray()).ToArray();
    }

    static void TapHeader(StatisticsList tab, string sortTag)
    {
        // The header is found by its sort tag, and OnPointerDown with no event data stands for the
        // tap that sorts or reverses.
        Field<List<StatisticsListHeaderItem>>(tab.header, "headers").Single(h => h.SortTag == sortTag).OnPointerDown(null);
    }
}
