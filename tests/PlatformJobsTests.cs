/*
 * Boots the game in a test host and checks its platform-facing parts as a player reaches them:
 * analytics events and their opt-out, audio layers and volume levels, the free-diamond
 * notification, the rating prompt, shop banners and error alerts, the debug panel and developer
 * testers, device classification and screen sizing, and rendering helpers. Small static helpers
 * drive the UI by tapping buttons found by field name, advance game time through TestGame.Frames
 * and capture log lines from Host.LogMessage. Host state such as the device, the build parameters
 * and ad availability is process-wide, so tests that change it put it back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DeltaDNA;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// Analytics, audio, local notifications and rate this app, the message views, the debug options, and the
// platform adaptation and rendering helpers, from the start into GameScene.
public class PlatformJobsTests
{
    /// <summary>
    /// Both properties re-read AMCore.Instance and Singleton&lt;DDNA&gt;.Instance on each access,
    /// so they never hold an instance from before a Boot.
    /// </summary>
    static InventoryData Inventory { get { return AMCore.Instance.inventoryData; } }
    static DDNA DeltaDNA { get { return Singleton<DDNA>.Instance; } }

    // Opens the settings with the HUD's menu button and shows the tab of type T with its tab button.
    static T OpenSettings<T>() where T : BaseSettingsTab
    {
        SettingsView settings = AMCore.Instance.UI.SettingsView;
        // The menu button is tapped only while the settings are closed and the tab button only
        // while another tab is current, so a call with the wanted tab already open taps nothing.
        if (!settings.gameObject.activeSelf) Tap(Field<Button>(AMCore.Instance.UI.HudView.CurrencyView, "menuButton"));
        // Passing true includes inactive tabs; Single throws unless exactly one tab of type T
        // exists.
        T tab = settings.GetComponentsInChildren<T>(true).Single();
        if (settings.currentTab != tab) Tap(Field<Button>(tab.Button, "buttonComponent"));
        TestGame.Frames(1);
        return tab;
    }

    // Opens the airplane shop (HUD, inventory, shop) on the range tab of the plane and returns the plane's card.
    static AirplaneShopItem ShopCard(string plane)
    {
        Tap(Field<Button>(AMCore.Instance.UI.HudView, "airplaneInventoryButton"));
        Tap(Field<Button>(AMCore.Instance.UI.InventoryView, "shopButton"));
        AirplaneShopView shop = AMCore.Instance.UI.AirplaneShopView;
        // Single, not First: the shop must hold exactly one card with that store id.
        AirplaneShopItem card = Field<List<AirplaneShopItem>>(shop, "items").Single(i => i.StoreItem.Storeid == plane);
        // The card's Range cast to int picks the tab button, 0 short, 1 medium, 2 long; a value
        // outside 0 to 2 would throw IndexOutOfRangeException.
        Tap(Field<Button>(shop, new[] { "ShortRangeButton", "MediumRangeButton", "LongRangeButton" }[(int)card.Range]));
        TestGame.Frames(1);
        return card;
    }

    static void BuyInShop(string plane)
    {
        AirplaneShopItem card = ShopCard(plane);
        Field<BuyButton>(card, "buyButton").OnClick.Invoke();
        // One frame lets the purchase's handlers run before the caller asserts.
        TestGame.Frames(1);
    }

    // The lines the game and the stand-ins log while action runs.
    static List<string> Logged(Action action)
    {
        var lines = new List<string>();
        // Only the text is kept; the level is dropped.
        Action<string, string> log = (level, text) => lines.Add(text);
        Host.LogMessage += log;
        try { action(); }
        finally { Host.LogMessage -= log; }
        return lines;
    }

    // --- 1. analytics ----------------------------------------------------------------------------------------

    [Fact]
    public void Analytics_TheStartStartsTheSdks_TheGamesEventsReachDeltaDNA_UntilTheSettingsToggleStopsThem()
    {
        using (var game = new TestGame(false))
        {
            // Boot runs inside Logged so the lines the start writes while setting up the SDKs are
            // captured.
            List<string> log = Logged(game.Boot);
            Assert.True(DeltaDNA.HasStarted);
            Assert.Equal("1.0.1", DeltaDNA.ClientVersion);
            Assert.True(FB.IsInitialized);
            Assert.Contains("[Facebook stand-in] ActivateApp", log);
            Assert.Contains("[Fabric Crashlytics stand-in] SetDebugMode False", log);
            Assert.Contains("[AppsFlyer stand-in] setAppID " + BuildParameters.AndroidBundleIdentifier, log);

            // The credits and 3 diamonds make the purchase affordable and the diamond balance in
            // the event known.
            Inventory.ChangeSoftCurrency(5000, false);
            Inventory.AddHardCurrency(3, false);
            // money is the balance before the purchase, and the event's coinBalance is expected to
            // equal it, not the balance after.
            int money = Inventory.SoftCurrency;
            AEStoreItem plane = AMCore.Instance.store.library.GetAssetByStoreId("FF18");
            BuyInShop("FF18");
            Assert.Equal(money - plane.SoftCurrencyPrice, Inventory.SoftCurrency);
            // Last is taken as the purchase's transaction event, so nothing else may be recorded
            // between the buy and this read.
            GameEvent buy = DeltaDNA.RecordedEvents.Last();
            Assert.Equal("transaction", buy.Name);
            Dictionary<string, object> p = buy.Parameters;
            // The default parameters, as the game stood when the purchase was made.
            Assert.Equal(new object[] { money, 3, false, AMCore.Instance.objectiveManager.getCurrentObjective().year, false },
                new[] { p["coinBalance"], p["diamondsBalance"], p["isTutorial"], p["currentYear"], p["isInvestorMode"] });
            Assert.Equal(new object[] { "SOFT CURRENCY PURCHASE - " + plane.Title, "FF18", "PURCHASE" },
                new[] { p["transactionName"], p["productID"], p["transactionType"] });
            // productsReceived is a Product whose items parameter holds one dictionary per item
            // received; Assert.Single also checks there is exactly one.
            var received = Assert.Single((List<Dictionary<string, object>>)((Product)p["productsReceived"]).Parameters["items"]);
            Assert.Equal(new object[] { plane.Title, "Airplanes", 1 }, new[] { received["itemName"], received["itemType"], received["itemAmount"] });
            var spent = Assert.Single((List<Dictionary<string, object>>)((Product)p["productsSpent"]).Parameters["virtualCurrencies"]);
            Assert.Equal(new object[] { "Credits", "GRIND", plane.SoftCurrencyPrice }, new[] { spent["virtualCurrencyName"], spent["virtualCurrencyType"], spent["virtualCurrencyAmount"] });

            // The settings' usage statistics toggle, tapped off.
            OptionsSettingsTab options = OpenSettings<OptionsSettingsTab>();
            // TouchDownButton acts on pointer down, so OnPointerDown(null) stands for the tap; one
            // press turns the setting off and stops the SDK at once.
            Field<TouchDownButton>(options, "UsageStatsButton").OnPointerDown(null);
            Assert.False(Settings.GetValue<bool>(Settings.AnalyticsKey));
            Assert.False(DeltaDNA.HasStarted);
            Tap(Field<Button>(AMCore.Instance.UI.SettingsView, "CloseButton"));

            // The count is taken after the settings close, so the DH9B purchase adding nothing
            // shows recording has stopped while purchases still go through.
            int events = DeltaDNA.RecordedEvents.Count;
            BuyInShop("DH9B");
            // Airplanes holds store ids in purchase order.
            Assert.Equal(new[] { "FF18", "DH9B" }, Inventory.Airplanes);
            Assert.Equal(events, DeltaDNA.RecordedEvents.Count);
        }
    }

    [Fact]
    public void Analytics_OffInTheSettingsAtTheStart_OrForACheater_NothingStartsOrIsRecorded()
    {
        using (var game = new TestGame())
        {
            // A cheater's events are dropped though the SDK runs.
            Inventory.IsCheater = true;
            Inventory.ChangeSoftCurrency(5000, false);
            // The purchase itself goes through normally; only its events are dropped.
            BuyInShop("DH9B");
            Assert.True(DeltaDNA.HasStarted);
            Assert.Empty(DeltaDNA.RecordedEvents);

            // Turned off, then on again: the SDK stays stopped until the next start.
            Inventory.IsCheater = false;
            OptionsSettingsTab options = OpenSettings<OptionsSettingsTab>();
            TouchDownButton toggle = Field<TouchDownButton>(options, "UsageStatsButton");
            // Off then on: the setting reads true again, but the SDK stopped by the first press is
            // not restarted within this session.
            toggle.OnPointerDown(null);
            toggle.OnPointerDown(null);
            Assert.True(Settings.GetValue<bool>(Settings.AnalyticsKey));
            Assert.False(DeltaDNA.HasStarted);
            // A third press leaves analytics off for the save and restart that follow.
            toggle.OnPointerDown(null);
            Assert.False(Settings.GetValue<bool>(Settings.AnalyticsKey));
            DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Manual");
            TestGame.Frames(3);

            // The next start, with analytics off: no SDK is started and the game runs on.
            game.Boot();
            // With the setting off at the start, no SDK initialises and no session-start
            // parameters are kept, yet the purchase below works and records nothing.
            Assert.False(DeltaDNA.HasStarted);
            Assert.False(FB.IsInitialized);
            Assert.Null(Analytics.SessionStartResultParameters);
            BuyInShop("FF18");
            Assert.Equal(new[] { "DH9B", "FF18" }, Inventory.Airplanes);
            Assert.Empty(DeltaDNA.RecordedEvents);
        }
    }

    // --- 2. audio --------------------------------------------------------------------------------------------

    static SimpleAudioManager Audio { get { return DalneRix.Instance.simpleAudioManager; } }
    static GameLayerManager Layers { get { return AMCore.Instance.gameLayerManager; } }

    // Runs frames of 0.1 s until done, at most 60 s.
    static void RunUntil(Func<bool> done)
    {
        // At most 600 frames of 0.1 s, 60 s of game time; done is checked before each frame, so a
        // condition already true runs none, and it is checked again for the assertion.
        for (int i = 0; i < 600 && !done(); i++) TestGame.Frames(1, 0.1f);
        Assert.True(done(), "timed out");
    }

    /// <summary>
    /// A layer counts as reached only when it is current and no transition is busy.
    /// </summary>
    static bool Idle(GameLayerType layer) { return Layers.currentGameLayer == layer && !Layers.transitionBusy; }

    [Fact]
    public void Audio_TheAmbienceFollowsTheLayer_AtTheSoundLevelOfTheSettings()
    {
        using (new TestGame())
        {
            // On the globe the world's ambience loops on its channel, at the settings' level (medium: half).
            SimpleAudioClipData space = Audio.GetActiveClipByKey("SpaceAmbience");
            // One object-array assertion checks loop, channel and playing state together.
            Assert.Equal(new object[] { true, AEAudioChannel.worldLayer, true }, new object[] { space.loop, space.audioChannelIdx, space.source.isPlaying });
            TestGame.Frames(30);
            Assert.True(space.currentVolume > 0f);
            // At the medium level the source plays at the clip's own volume times 0.5, compared to
            // four decimal places.
            Assert.Equal(space.currentVolume * 0.5f, space.source.volume, 4);

            // Into Amsterdam: the world's channel is silenced, the airport's weather ambience loops on the airport's.
            AMCore.Instance.worldInputManager.SelectAirport(AMCore.Instance.worldData.GetAirportByKey("AMS"), true);
            // The inspector's zoom button enters the airport layer; RunUntil waits for the
            // transition and 30 more frames let the volumes settle.
            AMCore.Instance.UI.AirportInspectorView.ZoomButton.onClick.Invoke();
            RunUntil(() => Idle(GameLayerType.airport));
            TestGame.Frames(30);
            Assert.Equal(0f, space.source.volume);
            SimpleAudioClipData weather = Audio.GetActiveClipByKey("goodAmbience");
            Assert.Equal(new object[] { true, AEAudioChannel.airportLayer }, new object[] { weather.loop, weather.audioChannelIdx });
            // The weather clip's own volume is 0.75, so at medium its source sits at 0.375.
            Assert.Equal(0.75f * 0.5f, weather.source.volume, 4);

            // The settings' sound slider to high: after the level's one-second fade, full volume.
            Slider slider = Field<Slider>(OpenSettings<OptionsSettingsTab>(), "SoundLevelSlider");
            Assert.Equal((int)Settings.SoundLevel.MEDIUM, slider.value);
            // Assigning slider.value fires its change handler, which stores the setting; the
            // slider's position is the SoundLevel enum's int value.
            slider.value = (int)Settings.SoundLevel.HIGH;
            Assert.Equal(Settings.SoundLevel.HIGH, Settings.GetValue<Settings.SoundLevel>(Settings.SoundKey));
            // Thirty-five frames cover the one-second fade, after which the source plays at the
            // clip's full 0.75.
            TestGame.Frames(35);
            Assert.Equal(0.75f, weather.source.volume, 4);
            Tap(Field<Button>(AMCore.Instance.UI.SettingsView, "CloseButton"));

            // Back to the globe: the airport's ambience fades out and ends, the world's is heard again.
            AMCore.Instance.UI.AirportInspectorView.BackButton.onClick.Invoke();
            RunUntil(() => Idle(GameLayerType.world));
            TestGame.Frames(1);
            // One frame after the return the world clip's source is back at its own currentVolume,
            // unscaled at the high level.
            Assert.Equal(space.currentVolume, space.source.volume, 4);
            // The airport clip is disposed only after its fade; its destroyed AudioSource then
            // tests false through Unity's Object comparison.
            RunUntil(() => weather.isDisposed);
            Assert.Null(Audio.GetActiveClipByKey("goodAmbience"));
            Assert.False(weather.source);
        }
    }

    [Fact]
    public void Audio_AKeyReplaysItsClip_AOneShotEndsAfterItsLength_MuteSilencesAllButTheExempt_AndChannelsAreKilled()
    {
        using (new TestGame())
        {
            // Playing a key that is still running returns the same SimpleAudioClipData and keeps a
            // single AudioSource, restarting the clip instead of stacking another.
            SimpleAudioClipData click = Audio.Play(AEAudioChannel.sharedLayers, "GenericButton");
            TestGame.Frames(15);
            Assert.Same(click, Audio.Play(AEAudioChannel.sharedLayers, "GenericButton"));
            Assert.Single(Audio.GetComponentsInChildren<AudioSource>(), a => a.name == "audio: GenericButton");
            TestGame.Frames(25);
            Assert.False(click.isDisposed); // a clip plays for its length, at least a second, from its last start
            TestGame.Frames(10);
            // Fifty frames after the replay the clip is disposed and its source destroyed.
            Assert.True(click.isDisposed);
            Assert.False(click.source);
            // An unknown key gives null rather than throwing.
            Assert.Null(Audio.Play(AEAudioChannel.sharedLayers, "NoSuchSound"));

            // A one-shot that fades in is heard as it rises, and its pitch set back to normal reaches its source.
            SimpleAudioClipData rising = Audio.Play(AEAudioChannel.sharedLayers, "GenericButton", 1f, false, 2f, 2f);
            TestGame.Frames(2);
            Audio.SetPitch("GenericButton", 1f);
            TestGame.Frames(1);
            // Two frames into its fade-in the source is already above zero, and the pitch set by
            // key has reached it.
            Assert.True(rising.source.volume > 0f);
            Assert.Equal(1f, rising.source.pitch);

            // The user guide, opened from the settings, slides in with its sound at normal pitch.
            OptionsSettingsTab options = OpenSettings<OptionsSettingsTab>();
            Tap(Field<Button>(options, "UserGuideButton"));
            SimpleAudioClipData whoosh = Audio.GetActiveClipByKey("FastWhoosh");
            // Both the clip data's pitch and its AudioSource's pitch are checked, since either
            // could lag the other.
            Assert.Equal(new[] { 1f, 1f }, new[] { whoosh.pitch, whoosh.source.pitch });

            // The settings' slider at mute: the loops go silent; a clip that ignores mute is heard at the low level.
            SimpleAudioClipData space = Audio.GetActiveClipByKey("SpaceAmbience");
            // At MUTE the looping world clip's source drops to zero within two frames.
            Field<Slider>(options, "SoundLevelSlider").value = (int)Settings.SoundLevel.MUTE;
            TestGame.Frames(2);
            Assert.Equal(0f, space.source.volume);
            // The last true marks the clip exempt from mute; it is then heard at the volume
            // GetSoundLevel gives for LOW.
            SimpleAudioClipData exempt = Audio.Play(AEAudioChannel.sharedLayers, "Notification", 1f, true, 0f, 1f, true);
            TestGame.Frames(2);
            Assert.Equal(Audio.GetSoundLevel(Settings.SoundLevel.LOW), exempt.source.volume, 4);

            // A channel killed at once, and one faded out.
            Audio.KillSoundChannel(AEAudioChannel.worldLayer);
            // Without a fade, killing the world channel disposes its clips at once, so SeaAmbience
            // is no longer active either.
            Assert.True(space.isDisposed);
            Assert.Null(Audio.GetActiveClipByKey("SeaAmbience"));
            // With a 0.5 fade the exempt clip on the shared channel is still alive 15 frames on,
            // part way down, and disposed 46 frames after that.
            Audio.KillSoundChannel(AEAudioChannel.sharedLayers, 0.5f);
            TestGame.Frames(15);
            Assert.False(exempt.isDisposed);
            Assert.Equal(0.75f, exempt.currentVolume, 2); // half a second at 0.5 a second
            TestGame.Frames(46);
            Assert.True(exempt.isDisposed);
        }
    }

    // --- 3. notifications, rate this app, messages -----------------------------------------------------------

    const int DiamondNotification = 1337;

    [Fact]
    public void Notifications_TakingTheFreeDiamondsSetsTheDiamondNotification_ANewClaimCancelsIt()
    {
        using (new TestGame())
        {
            HardCurrencySaleManager offer = AMCore.Instance.store.hardCurrencySaleManager;
            // The HUD's hard currency button opens the special shop, whose free diamond button
            // claims the offer.
            Tap(Field<Button>(AMCore.Instance.UI.HudView.CurrencyView, "hardCurrencyShop"));
            Button free = Field<Button>(AMCore.Instance.UI.SpecialShopView, "freeDiamondButton");
            Tap(free);
            TestGame.Frames(3);
            // now is read after the claim and its frames, so both bounds allow five seconds of
            // slack.
            DateTime now = DateTime.Now;
            LocalNotificationAndroid.ScheduledNotification note = LocalNotificationAndroid.Scheduled.Single(n => n.Id == DiamondNotification);
            Assert.Equal(DictionaryDeserializer.GetText("DefaultSharingTitle", true), note.Title);
            Assert.Equal("Your free diamonds are waiting for you!", note.Message);
            // Not before the next free diamonds, and at most one interval on.
            Assert.InRange(note.FireTime, now + offer.GetSaleTimeLeft() - TimeSpan.FromSeconds(5),
                now + AMCore.Instance.settings.advertisement.GetIntervalTimeSpan(AdvertisementSettings.SmartAdType.smartAd_FreeHardCurrency) + TimeSpan.FromSeconds(5));

            // The next window's claim cancels the notification first; with no ad to watch none is set again.
            Inventory.LatestHardCurrencySaleTimestamp = 0;
            // Ads are switched off only for the second claim and back on in finally, since the
            // setting is process-wide.
            DeltaDNAAds.SmartAdsTestHooks.SetAdsAvailable(false);
            try
            {
                Tap(free);
                TestGame.Frames(3);
            }
            finally
            {
                DeltaDNAAds.SmartAdsTestHooks.SetAdsAvailable(true);
            }
            Assert.DoesNotContain(LocalNotificationAndroid.Scheduled, n => n.Id == DiamondNotification);
        }
    }

    /// <summary>
    /// FindObjectOfType runs on each access, so after a Boot the new RateThisApp is found.
    /// </summary>
    static RateThisApp RateThisApp { get { return UnityEngine.Object.FindObjectOfType<RateThisApp>(); } }

    static T Top<T>() where T : BasePopup
    {
        // The last entry of openPopups is the topmost popup; IsAssignableFrom both checks its type
        // and returns it cast.
        return Assert.IsAssignableFrom<T>(Field<List<BasePopup>>(AMCore.Instance.UI.PopupContainerView, "openPopups").Last());
    }

    static bool PopupsOpen { get { return AMCore.Instance.UI.PopupContainerView.ArePopupsOpen; } }

    // The developer options' skip to the given year's objective.
    static void SkipTo(int year)
    {
        // SkipToYearValue must be set before SkipToYear, which reads it.
        SROptions.Current.SkipToYearValue = year;
        SROptions.Current.SkipToYear();
    }

    [Fact]
    public void RateThisApp_AnUnlockFrom1930AsksForARating_FiveStarsOpenTheStorePage_AndItAsksNoMore()
    {
        using (new TestGame())
        {
            // The 1932 objective, completed with its continue button, unlocks its airplane.
            SkipTo(1932);
            // Skipping lets the continue button complete 1932 though its condition is unmet;
            // twenty half-second frames play out its rewards.
            DalneRix.Instance.debugMaster.EnableObjectiveSkipping = true;
            Tap(Field<Button>(AMCore.Instance.UI.HudView.ObjectiveView, "objectiveInfoButton"));
            Tap(Field<Button>(Field<ObjectiveOverlayRewardPanel>(AMCore.Instance.UI.ObjectiveOverlayView, "rewardPanel"), "continueButton"));
            TestGame.Frames(20, 0.5f);
            Assert.Equal(1933, AMCore.Instance.objectiveManager.getCurrentObjective().year);

            RateAppPopup rate = Top<RateAppPopup>();
            // Five stars close the rating popup, which then tests false as destroyed, and open a
            // thank-you whose button asks for a rating.
            Tap(Field<Button>(rate, "star5Button"));
            TestGame.Frames(1);
            Assert.False(rate);
            ConfirmActionPopup thanks = Top<ConfirmActionPopup>();
            Assert.Equal(new[] { "Thank you for rating the game!", "Rate us" }, new[] { Field<Text>(thanks, "textField").text, Field<Text>(thanks, "buttonLabel").text });
            // The rate button's store page is caught as an Application.OpenURL log line.
            List<string> log = Logged(() => Tap(Field<Button>(thanks, "button")));
            Assert.Contains("Application.OpenURL: market://details?id=" + BuildParameters.AndroidBundleIdentifier, log);
            TestGame.Frames(1);
            Assert.False(PopupsOpen);
            // The RateThisApp key records the answer, and with it set a further unlock opens
            // nothing.
            Assert.True(PlayerPrefs.HasKey("RateThisApp"));

            RateThisApp.UnlockedReward(RewardType.airport);
            Assert.False(PopupsOpen);
        }
    }

    [Fact]
    public void RateThisApp_AsksOncePerSession_ForUnlocksFrom1930Only_WaitsSixSessions_AndALowRatingEndsIt()
    {
        using (var game = new TestGame())
        {
            // Before 1930, and for currency, era or inventory rewards: no question.
            RateThisApp.UnlockedReward(RewardType.airport);
            SkipTo(1930);
            foreach (RewardType type in new[] { RewardType.softCurrency, RewardType.softCurrencyAdReward, RewardType.hardCurrency, RewardType.era, RewardType.airplaneInventory })
                RateThisApp.UnlockedReward(type);
            Assert.False(PopupsOpen);

            // Asked once; closed without a rating, it waits six sessions before it asks again.
            RateThisApp.UnlockedReward(RewardType.airplaneUnlock);
            // Closing without a rating sets SessionsBeforeShow to 6, and a further unlock in the
            // same session asks nothing.
            Top<RateAppPopup>().OnBackgroundTap();
            TestGame.Frames(1);
            Assert.False(PopupsOpen);
            RateThisApp.UnlockedReward(RewardType.airport);
            Assert.False(PopupsOpen);
            Assert.Equal(6, PlayerPrefs.GetInt("SessionsBeforeShow"));

            // Each start counts a session down: the sixth start on still waits, the seventh asks.
            game.Boot();
            Assert.Equal(5, PlayerPrefs.GetInt("SessionsBeforeShow"));
            // Counting down from 1, the loop's first start, session 6, must not ask and its
            // second, session 7, must; SkipTo(1930) follows each Boot so the unlock qualifies.
            PlayerPrefs.SetInt("SessionsBeforeShow", 1); // five sessions later
            for (int session = 6; session <= 7; session++)
            {
                game.Boot();
                SkipTo(1930);
                RateThisApp.UnlockedReward(RewardType.airport);
                Assert.Equal(session == 7, PopupsOpen);
            }

            // Two stars: thanks, and never again.
            Tap(Field<Button>(Top<RateAppPopup>(), "star2Button"));
            ConfirmActionPopup thanks = Top<ConfirmActionPopup>();
            Assert.Equal("Continue", Field<Text>(thanks, "buttonLabel").text);
            List<string> log = Logged(() => Tap(Field<Button>(thanks, "button")));
            Assert.DoesNotContain(log, l => l.StartsWith("Application.OpenURL"));
            Assert.True(PlayerPrefs.HasKey("RateThisApp"));
            // SessionsBeforeShow is forced to 0 so that only the RateThisApp key can keep the
            // prompt away after the next start.
            PlayerPrefs.SetInt("SessionsBeforeShow", 0);
            game.Boot();
            SkipTo(1930);
            RateThisApp.UnlockedReward(RewardType.airport);
            Assert.False(PopupsOpen);
        }
    }

    /// <summary>
    /// Frames of 0.05 s, rounded up: 0.5 s gives 10 frames, 3.5 s gives 70.
    /// </summary>
    static void RunFor(float seconds) { TestGame.Frames((int)Math.Ceiling(seconds / 0.05f), 0.05f); }

    [Fact]
    public void MessageViews_TheShopsBannerAndTheErrorAlertShowTheirMessage_OneAtATime_ThenLeave()
    {
        using (new TestGame())
        {
            // The view's template ShopNotification is also a child, so it is filtered out and only
            // shown banners count.
            Func<ShopNotification[]> banners = () => AMCore.Instance.UI.ShopNotificationView.GetComponentsInChildren<ShopNotification>()
                .Where(n => n != Field<ShopNotification>(AMCore.Instance.UI.ShopNotificationView, "shopNotificationTemplate")).ToArray();
            Inventory.ChangeSoftCurrency(5000, false);
            BuyInShop("FF18");
            ShopNotification banner = Assert.Single(banners());
            Assert.Equal("You bought the airplane " + DictionaryDeserializer.GetText("AirplaneName_FF18") + ".", Field<Text>(banner, "notificationLabel").text);
            Assert.True(Field<GameObject>(banner, "airplaneIcon").activeSelf);
            BuyInShop("DH9B");
            // Half a second after the second purchase a single banner remains and it names the
            // DH9B, so banners do not stack.
            RunFor(0.5f);
            banner = Assert.Single(banners());
            Assert.Contains(DictionaryDeserializer.GetText("AirplaneName_DH9B"), Field<Text>(banner, "notificationLabel").text);
            RunFor(3.5f);
            Assert.Empty(banners());

            // Paris, bought and entered, has no buildings: an upgrade and a gate are refused with an alert each.
            AirportWO paris = AMCore.Instance.worldData.GetAirportByKey("PAR");
            // Exactly Paris's price is added, so the purchase is affordable whatever the balance
            // was.
            Inventory.ChangeSoftCurrency(AMCore.Instance.store.library.GetAssetByStoreId("PAR").SoftCurrencyPrice, false);
            AMCore.Instance.worldInputManager.SelectAirport(paris, true);
            AMCore.Instance.UI.AirportInspectorView.BuyButton.OnClick.Invoke();
            AMCore.Instance.UI.AirportInspectorView.ZoomButton.onClick.Invoke();
            RunUntil(() => Idle(GameLayerType.airport));
            Func<ErrorAlertItem[]> alerts = () => AMCore.Instance.UI.ErrorAlertView.GetComponentsInChildren<ErrorAlertItem>();
            AMCore.Instance.airportManager.RequestBuildingPlacement(AirportEntityType.hangarOldRepairStation);
            // Two refused requests in a row leave one alert, and it names the second request's
            // terminal.
            AMCore.Instance.airportManager.RequestBuildingPlacement(AirportEntityType.terminalGateOld);
            RunFor(0.5f);
            ErrorAlertItem alert = Assert.Single(alerts());
            Assert.Contains(DictionaryDeserializer.GetText("BuildingTitle_terminalOld"), Field<Text>(alert, "textLabel").text);
            // ErrorAlertItem reacts on pointer down, so OnPointerDown(null) stands for the tap.
            alert.OnPointerDown(null); // a tap takes it away
            RunFor(0.5f);
            Assert.Empty(alerts());

            AMCore.Instance.airportManager.RequestBuildingPlacement(AirportEntityType.terminalGateOld);
            RunFor(0.5f);
            Assert.Single(alerts());
            RunFor(4.5f); // shown for four seconds
            Assert.Empty(alerts());
            // Back to the globe: when the layer starts to change (after the airport's two-second fade) it is cleared.
            AMCore.Instance.airportManager.RequestBuildingPlacement(AirportEntityType.terminalGateOld);
            bool changing = false;
            // The handler only raises a flag, letting RunUntil stop the moment the layer change
            // begins; the alert is still shown then and gone half a second later.
            Layers.OnChangeLayerStart += layer => changing = true;
            AMCore.Instance.UI.AirportInspectorView.BackButton.onClick.Invoke();
            RunUntil(() => changing);
            Assert.Single(alerts());
            RunFor(0.5f);
            Assert.Empty(alerts());
        }
    }

    // --- 4. debug options ------------------------------------------------------------------------------------

    // Three fingers on the screen swipe down by 20 pixels.
    static void SwipeThreeFingersDown()
    {
        // Finger i sits 30 pixels left of the one before, from x 1200, at y 600 plus dy; the Moved
        // frame puts all three at y 580 with a delta of -20, the Ended frame back at 600.
        Func<TouchPhase, float, Touch[]> fingers = (phase, dy) => Enumerable.Range(0, 3).Select(i => new Touch
            { fingerId = i, position = new Vector2(1200 - 30 * i, 600 + dy), phase = phase, deltaPosition = new Vector2(0, dy), tapCount = 1 }).ToArray();
        InputFeed.SetTouches(fingers(TouchPhase.Began, 0));
        TestGame.Frames(1);
        InputFeed.SetTouches(fingers(TouchPhase.Moved, -20));
        TestGame.Frames(1);
        InputFeed.SetTouches(fingers(TouchPhase.Ended, 0));
        TestGame.Frames(1);
    }

    static void SetBuild(BaseBuildParameters build)
    {
        // BuildParameters keeps its parameters in a private static field; reflection writes a
        // build into it, and null is what the tests write back.
        typeof(BuildParameters).GetField("parameters", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, build);
    }

    static void Press(string option) { SRDebugger.StandIn.DebugPanel.Press(option); }

    [Fact]
    public void Debug_TheGestureOpensThePanelInADevelopmentBuildOnly_ItsOptionsActOnTheGame()
    {
        using (var game = new TestGame())
        {
            SwipeThreeFingersDown();
            Assert.False(SRDebug.Instance.IsDebugPanelVisible); // the production build has no debug panel
            SetBuild(new DevelopmentBuildParameters());
            // The development build holds only for this swipe; finally restores null even if the
            // swipe throws.
            try { SwipeThreeFingersDown(); }
            finally { SetBuild(null); }
            Assert.True(SRDebug.Instance.IsDebugPanelVisible);

            int money = Inventory.SoftCurrency;
            // The new game's diamonds start at 0, so giving 25 gives exactly 25 and removing 25
            // leaves 0; using the money options marks the player as a cheater.
            Press("GiveMoney1000");
            Press("GiveHardCurrency25");
            Assert.Equal(new[] { money + 1000, 25 }, new[] { Inventory.SoftCurrency, Inventory.HardCurrency });
            Assert.True(Inventory.IsCheater);
            Press("RemoveHardCurrency25");
            Assert.Equal(0, Inventory.HardCurrency);

            // Everything unlocked: the shop's planes of later years can be bought.
            AirplaneShopItem dc3 = ShopCard("DC3");
            Assert.True(Field<RectTransform>(dc3, "lockedImage").gameObject.activeSelf);
            Press("UnlockEverything");
            // UpdateBuyButtonState is called by hand so the already open card reflects the unlock.
            dc3.UpdateBuyButtonState();
            Assert.False(Field<RectTransform>(dc3, "lockedImage").gameObject.activeSelf);

            SRDebugger.StandIn.DebugPanel.Set("SkipToYearValue", 1938);
            Press("SkipToYear");
            Assert.Equal(1938, AMCore.Instance.objectiveManager.getCurrentObjective().year);
            // After the skip exactly one objective in the content is active.
            Assert.Single(AMCore.Instance.objectiveManager.objectiveContent.objectives, o => o.active);

            // A world event on demand (the draw is random, so until one comes); its solution's effects are announced.
            Inventory.AddAirplane("DH9B");
            // Each press draws a random event that may show no popup, so up to 50 presses are
            // made, stopping once the popup shows.
            for (int i = 0; i < 50 && !AMCore.Instance.UI.EventPopupView.IsShowing; i++) Press("SpawnWorldEvent");
            EventPopupView popup = AMCore.Instance.UI.EventPopupView;
            Assert.True(popup.IsShowing);
            // The first result's inner Button named button is clicked, after which the first
            // EffectNotification clone must carry some text.
            popup.GetComponentsInChildren<EventResultButton>()[0].GetComponentsInChildren<Button>(true).First(b => b.name == "button").onClick.Invoke();
            EffectNotification note = AMCore.Instance.UI.EffectNotificationView.GetComponentsInChildren<EffectNotification>(true).First(n => n.name.EndsWith("(Clone)"));
            Assert.NotEqual("", Field<Text>(note, "textLabel").text);

            // The ad tests show an ad of each kind.
            int ads = DeltaDNAAds.SmartAdsTestHooks.ShownAds.Count;
            Press("ShowRewardAdd");
            Press("ShowInterstitialAdd");
            TestGame.Frames(3);
            // Skip(ads) drops ads shown earlier, so only these two presses count, in that order.
            Assert.Equal(new[] { "rewarded", "interstitial" }, DeltaDNAAds.SmartAdsTestHooks.ShownAds.Skip(ads));

            // The save tests: a save made on demand, a string through the prefs and back, and a save grown and cleared.
            Press("SaveGameToStorageAndCloud");
            TestGame.Frames(3);
            // The resume package's metadata holds the balance current at the save.
            Assert.Equal(Inventory.SoftCurrency, DalneRix.Instance.saveGameManager.GetSaveGameMetaData(SaveGameManager.SavePackageKey_Resume).SoftCurrency);
            Press("SaveBinary");
            Assert.Contains("Saved string = dit is de test string", Logged(() => Press("LoadBinary")));
            Press("IncreaseSaveFileSize");
            // IncreaseSaveFileSize grows BigSaveFile to 8000 entries; ClearSaveFileSize empties
            // it.
            Assert.Equal(8000, Inventory.BigSaveFile.Count);
            Press("ClearSaveFileSize");
            Assert.Empty(Inventory.BigSaveFile);

            // Reset the save: the menu again, and a new game.
            Press("ResetSaveFile");
            // The reset deletes the resume file at once; the game then passes through MainMenu
            // into a new game, and RunUntil waits for GameScene, a complete world and an idle
            // transition.
            Assert.False(System.IO.File.Exists(System.IO.Path.Combine(game.Folder, SaveGameManager.SavePackageKey_Resume)));
            TestGame.Frames(2);
            Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene" && AMCore.Instance.worldPopulator.IsComplete
                && !DalneRix.Instance.sceneTransitionManager.isBusy);
            // The new game's balance equals money, read before any option was pressed, with no
            // cheater flag and the 1919 objective.
            Assert.Equal(money, Inventory.SoftCurrency);
            Assert.False(Inventory.IsCheater);
            Assert.Equal(1919, AMCore.Instance.objectiveManager.getCurrentObjective().year);
        }
    }

    [Fact]
    public void Debug_TheOverlaysAndTheStressTestersRunFromTheirOwnButtons()
    {
        using (new TestGame())
        {
            SRDebug.Instance.ShowDebugPanel();
            JalteVex.RALTAVEL.AMCore.ViewsGroup views = AMCore.Instance.views;
            Assert.False(views.gameTimeDebugView.enabled || views.airplanesDebugView.enabled || views.passengersDebugView.enabled);
            Press("StateMachineDebugViews");
            // StateMachineDebugViews enables all three overlay views together.
            Assert.True(views.gameTimeDebugView.enabled && views.airplanesDebugView.enabled && views.passengersDebugView.enabled);

            // The game time overlay's buttons.
            InputFeed.ClickGUIButton("Game Time Options (Expand)");
            TestGame.Frames(1);
            InputFeed.ClickGUIButton("Pause Time");
            TestGame.Frames(1);
            Assert.True(GameTime.IsPaused);
            InputFeed.ClickGUIButton("Resume Time");
            TestGame.Frames(1);
            Assert.False(GameTime.IsPaused);
            // Its hotkey: F6 switches to the next era.
            Era era = AMCore.Instance.gameLayerManager.CurrentEra;
            InputFeed.PressKey(KeyCode.F6);
            TestGame.Frames(1);
            InputFeed.ReleaseKey(KeyCode.F6);
            Assert.Equal(era + 1, AMCore.Instance.gameLayerManager.CurrentEra);
            // The era is put back so the rest of the test runs in the original era.
            AMCore.Instance.gameLayerManager.CurrentEra = era;

            // The stress testers: every airport owned, popular connections between those with a free gate (Amsterdam
            // and London), an airplane on each, passengers for each.
            WorldData world = AMCore.Instance.worldData;
            // Each airport tries a few random destinations and may find none: the tester is pressed again then.
            for (int i = 0; i < 10 && world.airports.All(a => a.Connections.Count == 0); i++) Press("AddRandomPopularConnections");
            Assert.All(world.airports, a => Assert.True(a.Owned));
            // Only Amsterdam and London are expected to be connected, one connection each way,
            // listed in airport order.
            Assert.Equal(new[] { "AMS>LON", "LON>AMS" }, world.airports.SelectMany(a => a.Connections.Select(c => c.StartKey + ">" + c.DestinationKey)));
            int connections = 2;
            Press("AddPlanesToConnections");
            // AddPlanesToConnections is expected to put one airplane on each of the two
            // connections.
            Assert.Equal(connections, world.airplanes.Count);
            PassengerStressTester passengers = UnityEngine.Object.FindObjectOfType<PassengerStressTester>();
            passengers.AddLotsOfPassengersToExistingConnections();
            Assert.NotEmpty(world.passengers);

            // The airplanes overlay: the first airplane's passengers shown in the passengers overlay, then it is removed.
            AirplaneWO first = world.airplanes[0];
            InputFeed.ClickGUIButton("Airplanes in the World (Expand)");
            TestGame.Frames(1);
            // The PU's: button of the first listed airplane selects it for the passengers overlay,
            // and X removes that airplane from the world.
            InputFeed.ClickGUIButton("PU's: ");
            TestGame.Frames(1);
            Assert.Same(first, Field<AirplaneWO>(views.passengersDebugView, "selectedAirplane"));
            InputFeed.ClickGUIButton("X");
            TestGame.Frames(1);
            Assert.DoesNotContain(first, world.airplanes);
            Assert.Equal(connections - 1, world.airplanes.Count);

            // With the debug drawing off the overlays take no clicks.
            SRDebugger.StandIn.DebugPanel.Set("ShowOnGUI", false);
            InputFeed.ClickGUIButton("Game Time Options (Collapse)");
            TestGame.Frames(1);
            // With ShowOnGUI off the collapse click is ignored, so the overlay stays expanded.
            Assert.True(views.gameTimeDebugView.Expanded);

            // Planes and passengers are removed before the connections, leaving the world with
            // none of any.
            Press("RemoveAllPlanes");
            passengers.RemoveAllPassengers();
            Press("RemoveAllConnections");
            Assert.Empty(world.airplanes);
            Assert.Empty(world.passengers);
            Assert.All(world.airports, a => Assert.Empty(a.Connections));

            // The debug console opens with its key and closes with its button.
            DebugView console = UnityEngine.Object.FindObjectOfType<DebugView>();
            // D opens the console; its close button hides it again.
            InputFeed.PressKey(KeyCode.D);
            TestGame.Frames(1);
            InputFeed.ReleaseKey(KeyCode.D);
            Assert.True(console.Visible);
            Tap(Field<Button>(console, "closeButton"));
            Assert.False(console.Visible);
        }
    }

    // A key pressed for a frame and let go.
    static void Key(KeyCode key)
    {
        // The key is down for one frame and up for the next, two frames in all.
        InputFeed.PressKey(key);
        TestGame.Frames(1);
        InputFeed.ReleaseKey(key);
        TestGame.Frames(1);
    }

    [Fact]
    public void Debug_TheDevelopersTestersRunFromTheirKeys()
    {
        using (new TestGame())
        {
            // Both testers are made in code with their components; one frame lets them start
            // before any key is sent.
            GameObject previewTester = new GameObject("RenderToTextureTester", typeof(RenderToTextureTester));
            new GameObject("PopulateByTemplateTester", typeof(PopulateByTemplateTester));
            TestGame.Frames(1);
            RenderToTextureViewer viewer = AMCore.Instance.store.renderToTextureViewer;
            List<AEStoreItem> planes = AMCore.Instance.store.library.Airplanes;
            // The last active item is the one shown most recently, or null when the list is empty.
            Func<VisualizedStoreItem> shown = () => Field<List<VisualizedStoreItem>>(viewer, "activeItems").LastOrDefault();

            // The store preview tester: space shows the store's next airplane and shoots it two seconds on, return
            // buys the one shown, escape ends the preview.
            List<string> log = Logged(() =>
            {
                // The first space shows the store's first airplane and the second shows the next;
                // ten 0.1 s frames then span the two seconds before a shot.
                Key(KeyCode.Space);
                Assert.True(viewer.isEnabled);
                Assert.Equal(planes[0].VisualIdentifier, shown().itemKey);
                Key(KeyCode.Space);
                Assert.Equal(planes[1].VisualIdentifier, shown().itemKey);
                TestGame.Frames(10, 0.1f);
                Key(KeyCode.Return);
                // Return sets the first active item into the buyItem state.
                Assert.Equal(VisualizedStoreItem.VisualizeState.buyItem, Field<List<VisualizedStoreItem>>(viewer, "activeItems")[0].state);
                Key(KeyCode.Escape);
                Assert.False(viewer.isEnabled);
                // The remaining frames run inside Logged so both screenshot lines are captured.
                TestGame.Frames(12, 0.1f);
            });
            Assert.Contains("Application.CaptureScreenshot: C:/TestScreenshots/" + planes[0].Title + ".png (nothing is drawn)", log);
            Assert.Contains("Application.CaptureScreenshot: C:/TestScreenshots/" + planes[1].Title + ".png (nothing is drawn)", log);
            // The preview tester is destroyed so it no longer reacts to the space key sent below.
            UnityEngine.Object.Destroy(previewTester);

            // The template tester: shift and space rebuild an airport with terminals (Amsterdam) by a store template.
            AETemplateItem template = Assert.Single(AMCore.Instance.store.library.Templates);
            // Shift is held across the space key's press and release.
            InputFeed.PressKey(KeyCode.LeftShift);
            Key(KeyCode.Space);
            InputFeed.ReleaseKey(KeyCode.LeftShift);
            Assert.True(AMCore.Instance.store.templateHelper.isBusy);
            // The template helper is busy right after the key, and RunUntil waits until it is done
            // building.
            RunUntil(() => !AMCore.Instance.store.templateHelper.isBusy);
            string[] built = AMCore.Instance.worldData.GetAirportByKey("AMS").GetAllAirportEntities(true).Select(e => e.myData.airportEntityType + "@" + e.myData.areaName).ToArray();
            Assert.Contains("terminalOld@area_terminal_2", built); // the template's terminal, in the free terminal area
            // Every entity type in the template must be found among Amsterdam's built entities.
            Assert.Superset(new HashSet<string>(template.AirportEntities.Select(e => e.type.ToString())), new HashSet<string>(built.Select(e => e.Split('@')[0])));
        }
    }

    // --- 5. platform adaptation and rendering helpers --------------------------------------------------------

    // The device the stand-in answers for, as the test sets it; put back to the default phone after.
    static void Device(RuntimePlatform platform, int width, int height, int memory, int graphicsMemory, int processors)
    {
        // These go to the host's static state and last past the test, which is why the tests call
        // DefaultDevice in finally.
        Host.Platform = platform;
        InputFeed.SetScreen(width, height);
        Host.SystemMemorySize = memory;
        Host.GraphicsMemorySize = graphicsMemory;
        Host.ProcessorCount = processors;
    }

    static void DefaultDevice() { Device(RuntimePlatform.Android, 1280, 720, 3072, 512, 4); }

    [Fact]
    public void Platform_ALowMemoryAndroidWithALargeScreen_GetsTheTargetResolutionAndTheFallback()
    {
        using (var game = new TestGame(false))
        {
            // Set before Boot, so the start classifies this device: 512 MB system and 256 MB
            // graphics memory on a 1920x1080 screen give fallbackRequired and a 1280x720 screen.
            Device(RuntimePlatform.Android, 1920, 1080, 512, 256, 4);
            try
            {
                game.Boot();
                Assert.Equal(PlatformPerformanceIndex.fallbackRequired, DalneRix.Instance.platformWatchdog.performanceIndex);
                Assert.Equal(new[] { 1280, 720 }, new[] { Screen.width, Screen.height });
                Assert.True(UnityEngine.Object.FindObjectOfType<ResolutionChanger>().isResized);

                // Objects made with the fallback reactors (as the art's scene objects and prefabs hold them).
                GameObject clouds = new GameObject("clouds", typeof(DestroyOnLowPerformance));
                // The model stays inactive until its fallback material is set, because Unity runs
                // a component's Awake only once its object is active.
                GameObject model = new GameObject("model");
                model.SetActive(false);
                MeshRenderer body = new GameObject("body", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
                body.transform.SetParent(model.transform, false);
                body.sharedMaterial = new Material(Shader.Find("Standard")) { name = "detailed" };
                PlatformSpecificMaterialReplace replace = model.AddComponent<PlatformSpecificMaterialReplace>();
                Texture2D texture = new Texture2D(4, 4) { filterMode = FilterMode.Point };
                replace.FallbackMaterial = new Material(Shader.Find("Mobile/Diffuse")) { name = "simple" };
                replace.FallbackMaterial.SetTexture("_MainTex", texture);
                model.SetActive(true);
                TestGame.Frames(1);
                // One frame on, the clouds object is destroyed, the body wears the fallback
                // material, and the texture's Point filter has become Bilinear.
                Assert.False(clouds);
                Assert.Equal("simple", body.sharedMaterial.name);
                Assert.Equal(FilterMode.Bilinear, texture.filterMode);

                // A new connection's bridge takes the fallback materials; the connection mode leaves the land's look alone.
                AMCore.Instance.controllers.airports.CreateConnections("AMS", "LON", 10);
                TestGame.Frames(2);
                PassengerConnectionVisualizer connections = AMCore.Instance.visualizers.passengerConnections;
                PassengerBridge bridge = Field<Dictionary<string, PassengerBridge>>(connections, "realBridges").Values.Single();
                Assert.True(bridge.hasFallbackMaterials);
                Assert.Same(connections.BridgePlatformMaterialFallback, bridge.platformMaterial);
                AMCore.Instance.visualizers.globeStateHandler.FadeIn();
                TestGame.Frames(60);
                // Each object's shader float _ConnectionMode is read after the fade: 0 on land, 1
                // on water.
                Func<string, float> connectionMode = name => GameObject.Find(name).GetComponent<Renderer>().sharedMaterial.GetFloat("_ConnectionMode");
                Assert.Equal(new[] { 0f, 1f }, new[] { connectionMode("land"), connectionMode("water") });

                // Text is rendered in one pass: a 16-point label comes at twice its size, not scaled down.
                Assert.Equal(32, DalneRix.Instance.textureUtility.TextToTexture2D("12", Color.white, LCFontSize._16, LCFont.Verdana).width);
            }
            finally
            {
                DefaultDevice();
            }
        }
    }

    [Fact]
    public void Platform_TheWatchdogClassifiesTheDevice_AndTheResolutionChangerSizesTheScreen_ByTheGamesSpecs()
    {
        using (new TestGame())
        {
            PlatformPerformanceWatchdog watchdog = DalneRix.Instance.platformWatchdog;
            // ValidatePlatformSupport is private, so it is invoked by reflection after each device
            // is set.
            MethodInfo validate = typeof(PlatformPerformanceWatchdog).GetMethod("ValidatePlatformSupport", BindingFlags.Instance | BindingFlags.NonPublic);
            try
            {
                // The table pins these rules: the screen must be at least 800x480 either way round
                // (480x800 passes, 799x480 and 800x479 fail), and a screen failure is reported
                // even with failing hardware; one CPU fails hardware; at 500 MB, 75 MB graphics
                // fails and 76 needs the fallback; at 800 MB, 95 needs it and 96 is optimal; a -1
                // for either memory gives optimal even with one CPU; the low-spec iPhone case is
                // optimal.
                var cases = new[]
                {
                    new { Platform = RuntimePlatform.Android, W = 1280, H = 720, Memory = 3072, Graphics = 512, Cpus = 4, Index = PlatformPerformanceIndex.optimal },
                    new { Platform = RuntimePlatform.Android, W = 480, H = 800, Memory = 3072, Graphics = 512, Cpus = 4, Index = PlatformPerformanceIndex.optimal },
                    new { Platform = RuntimePlatform.Android, W = 799, H = 480, Memory = 3072, Graphics = 512, Cpus = 4, Index = PlatformPerformanceIndex.insufficientScreenRes },
                    new { Platform = RuntimePlatform.Android, W = 800, H = 479, Memory = 256, Graphics = 64, Cpus = 1, Index = PlatformPerformanceIndex.insufficientScreenRes },
                    new { Platform = RuntimePlatform.Android, W = 800, H = 480, Memory = 3072, Graphics = 512, Cpus = 1, Index = PlatformPerformanceIndex.insufficientHardware },
                    new { Platform = RuntimePlatform.Android, W = 800, H = 480, Memory = 500, Graphics = 75, Cpus = 2, Index = PlatformPerformanceIndex.insufficientHardware },
                    new { Platform = RuntimePlatform.Android, W = 800, H = 480, Memory = 500, Graphics = 76, Cpus = 2, Index = PlatformPerformanceIndex.fallbackRequired },
                    new { Platform = RuntimePlatform.Android, W = 800, H = 480, Memory = 800, Graphics = 95, Cpus = 2, Index = PlatformPerformanceIndex.fallbackRequired },
                    new { Platform = RuntimePlatform.Android, W = 800, H = 480, Memory = 800, Graphics = 96, Cpus = 2, Index = PlatformPerformanceIndex.optimal },
                    new { Platform = RuntimePlatform.Android, W = 800, H = 480, Memory = -1, Graphics = 96, Cpus = 1, Index = PlatformPerformanceIndex.optimal },
                    new { Platform = RuntimePlatform.Android, W = 800, H = 480, Memory = 256, Graphics = -1, Cpus = 1, Index = PlatformPerformanceIndex.optimal },
                    new { Platform = RuntimePlatform.IPhonePlayer, W = 640, H = 480, Memory = 256, Graphics = 64, Cpus = 1, Index = PlatformPerformanceIndex.optimal },
                };
                foreach (var c in cases)
                {
                    Device(c.Platform, c.W, c.H, c.Memory, c.Graphics, c.Cpus);
                    validate.Invoke(watchdog, null);
                    // The same device description is built on both sides, so a failing case shows
                    // which device it was.
                    Assert.Equal(c.Platform + " " + c.W + "x" + c.H + " " + c.Memory + "+" + c.Graphics + " MB " + c.Cpus + " cpu: " + c.Index,
                        c.Platform + " " + c.W + "x" + c.H + " " + c.Memory + "+" + c.Graphics + " MB " + c.Cpus + " cpu: " + watchdog.performanceIndex);
                }

                // The screen is brought within 960x540 .. 1280x720 on Android, keeping its shape; too small a screen is left.
                ResolutionChanger changer = UnityEngine.Object.FindObjectOfType<ResolutionChanger>();
                MethodInfo change = typeof(ResolutionChanger).GetMethod("ChangeScreenResolution", BindingFlags.Instance | BindingFlags.NonPublic);
                // Worked: 2560x1440 comes down to height 720, 1280x720; 1280x800 to height 720
                // keeps its shape, 1152x720; 854x480 goes up to height 540, 960x540; 1024x600 is
                // within bounds and 640x360 too small, both left; the iPhone screen is left.
                var screens = new[]
                {
                    new { Platform = RuntimePlatform.Android, W = 2560, H = 1440, Resized = true, ToW = 1280, ToH = 720 },
                    new { Platform = RuntimePlatform.Android, W = 1280, H = 800, Resized = true, ToW = 1152, ToH = 720 },
                    new { Platform = RuntimePlatform.Android, W = 854, H = 480, Resized = true, ToW = 960, ToH = 540 },
                    new { Platform = RuntimePlatform.Android, W = 1024, H = 600, Resized = false, ToW = 1024, ToH = 600 },
                    new { Platform = RuntimePlatform.Android, W = 640, H = 360, Resized = false, ToW = 640, ToH = 360 },
                    new { Platform = RuntimePlatform.IPhonePlayer, W = 2048, H = 1536, Resized = false, ToW = 2048, ToH = 1536 },
                };
                foreach (var c in screens)
                {
                    Device(c.Platform, c.W, c.H, 3072, 512, 4);
                    // isResized is cleared before each case so the returned flag reflects only
                    // this call.
                    changer.isResized = false;
                    Assert.Equal(c.Resized, (bool)change.Invoke(changer, null));
                    Assert.Equal(c.W + "x" + c.H + " -> " + c.ToW + "x" + c.ToH, c.W + "x" + c.H + " -> " + Screen.width + "x" + Screen.height);
                }
            }
            finally
            {
                DefaultDevice();
            }
        }
    }

    [Fact]
    public void Rendering_TheShopsPhotoViewShowsTheStorePreview_LabelsAreFlattened_BitmapFontsMeasure_AndAScreenshotIsTaken()
    {
        using (var game = new TestGame())
        {
            // The airplane card's viewer button: the photo view shows the viewer's render of the plane's model.
            AirplaneShopItem card = ShopCard("FF18");
            Tap(Field<Button>(card, "airplaneViewerButton"));
            ShopItemPhotoView photo = Field<ShopItemPhotoView>(AMCore.Instance.UI.AirplaneShopView, "itemViewer");
            RenderToTextureViewer viewer = AMCore.Instance.store.renderToTextureViewer;
            Assert.True(viewer.isEnabled);
            RenderTexture preview = viewer.GetResult();
            Assert.Same(preview, Field<RawImage>(photo, "rawImage").texture);
            Assert.Equal(new[] { Screen.width, Screen.height }, new[] { preview.width, preview.height });
            Assert.Equal(DictionaryDeserializer.GetText("AirplaneName_FF18"), Field<Text>(photo, "headerText").text);
            VisualizedStoreItem plane = Assert.Single(Field<List<VisualizedStoreItem>>(viewer, "activeItems"));
            Assert.Equal("FF18", plane.itemKey);
            // Six seconds of 0.1 s frames bring the model to its idle state.
            TestGame.Frames(60, 0.1f);
            Assert.Equal(VisualizedStoreItem.VisualizeState.idle, plane.state);
            Assert.True(plane.gameObject.activeSelf);

            // A tap on the photo closes it: the viewer stops and the model goes.
            photo.OnPointerClick(null);
            TestGame.Frames(10, 0.1f);
            Assert.False(viewer.isEnabled);
            Assert.Null(plane.gameObject);
            Assert.Empty(Field<List<VisualizedStoreItem>>(viewer, "activeItems"));

            // An airport's preview carries its code, rendered as text and flattened onto a label texture.
            viewer.ActivateStoreItem(AEStoreItemType.Airports, "PAR", false);
            // An airport previewed directly gets a 128x64 custom label texture, named after its
            // code with the letters spaced out.
            Texture2D label = Field<Texture2D>(Field<List<VisualizedStoreItem>>(viewer, "activeItems").Last(), "customTexture");
            Assert.Equal(new object[] { 128, 64, "flattendTexture__P A R" }, new object[] { label.width, label.height, label.name });
            viewer.Disable();

            // The bitmap font map (its XML and atlas from Resources) measures a label.
            Assert.Equal(new Vector2(44, 16), DalneRix.Instance.textureUtility.CalcLabelSize(new FlattenTextureData(0, 0, "AB 12", Color.white)));
            Assert.Equal(new Vector2(21, 32), DalneRix.Instance.textureUtility.CalcLabelSize(new FlattenTextureData(0, 0, "AB\n12", Color.white)));

            // A screenshot object takes its shot at its start.
            List<string> log = Logged(() => { new GameObject("screenshot", typeof(CaptureScreenShot)); TestGame.Frames(1); });
            Assert.Contains(log, l => l.StartsWith("Application.CaptureScreenshot: " + game.Folder + "/ScreenShot.PNG"));
        }
    }
}
