/*
 * Drives whole games through the same buttons, gestures and timed frames a player would use, then
 * checks objectives and their rewards, achievements and game-service sign-in, the score file, and
 * the tutorial's steps. Each test boots a TestGame in a using block and reaches everything through
 * the AMCore.Instance and DalneRix.Instance singletons of that game. The static helpers at the end
 * wrap the player's taps: NewGame starts a game, DismissTutorial clears any advisor step,
 * BuyAirplane goes through inventory and shop, and ContinueInObjectiveOverlay finishes the current
 * year. Game time only moves inside TestGame.Frames, so each helper runs frames after its taps
 * before the caller asserts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CloudOnce;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// Objectives, rewards, achievements, score and the tutorial, through the game's own handlers as the start joins them.
public class ObjectiveJobsTests
{
    // --- the jobs ------------------------------------------------------------------------------------------------

    [Fact]
    public void MeetingAnObjectivesConditionCompletesItAndPaysItsReward()
    {
        // The using block disposes the booted game when the test ends, even when an assertion
        // throws, so the next test starts from a new TestGame.
        using (new TestGame())
        {
            // NewGame(false) starts a story game, not investor mode; after it the current
            // objective is expected to be the 1920 one.
            NewGame(false);
            ObjectiveManager objectives = AMCore.Instance.objectiveManager;
            Objective buyAnAirplane = objectives.getCurrentObjective();
            Assert.Equal(1920, buyAnAirplane.year);

            // The periodic check finds the condition unmet: the year stays open.
            TestGame.Frames(8, 1f);
            Assert.False(buyAnAirplane.done);
            // The same Objective object still being current shows the manager did not move on
            // while the condition was unmet.
            Assert.Same(buyAnAirplane, objectives.getCurrentObjective());

            // Buying the plane through the shop's buttons meets the condition, but done only flips
            // once the periodic check runs again, hence another eight seconds of frames.
            BuyAirplane("DH9B");
            TestGame.Frames(8, 1f);
            Assert.True(buyAnAirplane.done);

            // The balance is read after completion but before the overlay's continue, so the
            // difference is exactly what that button pays.
            int money = AMCore.Instance.inventoryData.SoftCurrency;
            ContinueInObjectiveOverlay();
            // 2000 credits land with the reward's animation; the ad bonus (100) stays locked without its ad.
            Assert.Equal(money + 2000, AMCore.Instance.inventoryData.SoftCurrency);
            // One continue moves the current objective to the next ID, deactivates the old one and
            // updates the HUD's year text.
            Assert.Equal(19210, objectives.getCurrentObjective().ID);
            Assert.False(buyAnAirplane.active);
            Assert.Equal("1921", Field<Text>(AMCore.Instance.UI.HudView.ObjectiveView, "currentYearText").text);
        }
    }

    [Fact]
    public void ReachingAnAchievementsGoalUnlocksItAndShowsItsBadge()
    {
        using (new TestGame())
        {
            // The finally clears CloudStandIn.PlayerName, a static, so this test's sign-in does
            // not carry into later tests.
            try
            {
                NewGame(false);
                // DismissTutorial only taps while a step is shown and then asserts none is left,
                // so calling it again after the settings close is harmless.
                DismissTutorial();
                // Signed in to the game service through the menu's profile tab.
                CloudStandIn.PlayerName = "player";
                Field<Button>(AMCore.Instance.UI.HudView.CurrencyView, "menuButton").onClick.Invoke();
                // FindObjectsOfTypeAll also finds components on inactive objects; Single throws
                // unless exactly one GameServicesSignin exists.
                Field<Button>(Resources.FindObjectsOfTypeAll<GameServicesSignin>().Single(), "SigninButton").onClick.Invoke();
                // Two frames let the sign-in finish before IsSignedIn is read.
                TestGame.Frames(2);
                Assert.True(Cloud.IsSignedIn);
                Field<Button>(AMCore.Instance.UI.SettingsView, "CloseButton").onClick.Invoke();
                DismissTutorial();

                // Reaching 1937 is the goal of the first era achievement; the periodic check unlocks it.
                DalneRix.Instance.debugMaster.EnableObjectiveSkipping = true;
                // With skipping enabled each call completes the current year unmet and moves on,
                // so the loop stops at the first objective of 1937 or later.
                while (AMCore.Instance.objectiveManager.getCurrentObjective().year < 1937)
                    ContinueInObjectiveOverlay();
                Achievement eras = AchievementContent.achievements.Single(a => a.LocalIdentifier == "eras_unlocked1");
                // Until the periodic check runs, the achievement is not unlocked and its
                // description is still the Locked text.
                Assert.DoesNotContain("eras_unlocked1", CloudStandIn.UnlockedAchievements);
                Assert.Equal(DictionaryDeserializer.GetText("Achievement_eras_unlockedLocked1", true), eras.Description);
                TestGame.Frames(12, 1f);
                Assert.Contains("eras_unlocked1", CloudStandIn.UnlockedAchievements);
                Assert.True(eras.completed);
                Assert.Equal(DictionaryDeserializer.GetText("Achievement_eras_unlockedHave1", true), eras.Description);
                // The unlock also raises the badge high score, expected at 60 after it.
                Assert.Equal(60, ScoreManager.Instance.getHighscoreByType(ScoreContent.SCORES_BADGE));

                // The badge shows; a tap on it offers to share it.
                AchievementView badge = AMCore.Instance.UI.AchievementView;
                Button badgeButton = Field<Button>(badge, "itemButton");
                Assert.True(badgeButton.gameObject.activeSelf);
                badgeButton.onClick.Invoke();
                // Assert.IsType demands exactly ShareAchievementPopup, not a subclass, in the
                // view's popup field.
                Assert.IsType<ShareAchievementPopup>(Field<BasePopup>(badge, "popup"));
            }
            finally
            {
                CloudStandIn.PlayerName = null;
            }
        }
    }

    [Fact]
    public void TheGameServiceButtonsSignInFirstAndWaitAgainAfterAFailedSignIn()
    {
        using (new TestGame())
        {
            try
            {
                Field<Button>(AMCore.Instance.UI.HudView.CurrencyView, "menuButton").onClick.Invoke();
                GameServicesButtons buttons = Resources.FindObjectsOfTypeAll<GameServicesButtons>().Single();
                Button leaderboard = Field<Button>(buttons, "LeaderboardButton");

                // No account on the device: the sign-in fails and the button can be tapped again.
                leaderboard.onClick.Invoke();
                // The button turns non-interactable as soon as it is tapped and interactable again
                // two frames later, once the sign-in without a player name has failed.
                Assert.False(leaderboard.interactable);
                TestGame.Frames(2);
                Assert.True(leaderboard.interactable);
                Assert.False(Cloud.IsSignedIn);

                // With a player name set, another service button's tap signs in first, and the
                // leaderboard button is left interactable.
                CloudStandIn.PlayerName = "player";
                Field<Button>(buttons, "AchievementButton").onClick.Invoke();
                TestGame.Frames(2);
                Assert.True(Cloud.IsSignedIn);
                Assert.True(leaderboard.interactable);
            }
            finally
            {
                CloudStandIn.PlayerName = null;
            }
        }
    }

    [Fact]
    public void TheScoreCountsTheGamesActionsIsSubmittedAndComesBackFromItsFile()
    {
        using (TestGame game = new TestGame())
        {
            NewGame(false);
            // The count is taken after NewGame, so only the purchase's submissions are measured:
            // exactly one, the overall_score entry with the new total.
            int submitted = CloudStandIn.SubmittedScores.Count;
            BuyAirplane("DH9B");
            Assert.Equal(1, ScoreManager.Instance.getHighscoreByType("airplanes_bought"));
            // One bought airplane makes the airplanes_bought score 1, and with nothing else scored
            // the total is 1 too.
            int total = ScoreManager.Instance.getTotalHighScore();
            Assert.Equal(1, total);
            Assert.Equal(new KeyValuePair<string, long>("overall_score", total), CloudStandIn.SubmittedScores.Last());
            Assert.Equal(submitted + 1, CloudStandIn.SubmittedScores.Count);

            // The game's save writes the score file too; the next start loads it in the main menu.
            DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", false);
            Assert.True(File.Exists(Path.Combine(game.Folder, ScoreManager.SavePackageKey_Score)));
            game.Boot();
            Assert.Equal(1, ScoreManager.Instance.getHighscoreByType("airplanes_bought"));
            Assert.Equal(total, ScoreManager.Instance.getTotalHighScore());
        }
    }

    [Fact]
    public void AnUnreadableScoreFileStartsTheScoreAfresh()
    {
        using (TestGame game = new TestGame())
        {
            NewGame(false);
            BuyAirplane("DH9B");
            DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", false);
            // Only the score file is overwritten after the save, so the resume save still loads
            // with its one airplane while the score restarts at zero.
            File.WriteAllText(Path.Combine(game.Folder, ScoreManager.SavePackageKey_Score), "not a score");
            game.Boot();
            Assert.Equal(0, ScoreManager.Instance.getTotalHighScore());
            Assert.Equal(1, AMCore.Instance.inventoryData.Airplanes.Count);
        }
    }

    [Fact]
    public void TheIntroductionTutorialWalksThroughItsThirteenStepsAsThePlayerActs()
    {
        using (new TestGame())
        {
            TutorialManager tutorial = AMCore.Instance.tutorialManager;
            WorldInputManager input = AMCore.Instance.worldInputManager;
            // The world is populated: the first era's screen comes first; a tap once it is over starts the steps.
            TestGame.Frames(20, 0.5f);
            // No tutorial step is current before the era screen's continue button is tapped.
            Assert.False(tutorial.IsInTutorial());
            Field<Button>(AMCore.Instance.UI.UnlockEraView, "continueButton").onClick.Invoke();

            Step<IntroStep>();
            TapAdvisor();
            Step<SwipeStep>();
            // The drag handlers are private, so Call reaches them by reflection; start, one
            // 50-pixel move right and end make a single swipe.
            Call(input, "FingerGestures_OnDragStart", new Vector2(600, 300));
            Call(input, "FingerGestures_OnDragMove", new Vector2(650, 300), new Vector2(50, 0));
            Call(input, "FingerGestures_OnDragEnd", new Vector2(650, 300));
            Step<ZoomStep>();
            // Pinch(100) spreads two fingers that start 100 pixels apart until they are 200 apart.
            Pinch(100);
            Step<CurrencyGivenStep>();
            TapAdvisor();
            // The currency step's balloon tap grants the credits; the balance is expected to be
            // exactly 5000 afterwards.
            Assert.Equal(5000, AMCore.Instance.inventoryData.SoftCurrency);
            Step<SelectLondonStep>();
            SelectAirport("LON");
            Step<BuyLondonStep>();
            // BuyButton has its own OnClick, unlike a Unity Button's onClick, hence the different
            // call.
            AMCore.Instance.UI.AirportInspectorView.BuyButton.OnClick.Invoke();
            Step<OpenInventoryStep>();
            Field<Button>(AMCore.Instance.UI.HudView, "airplaneInventoryButton").onClick.Invoke();
            Step<OpenAirplaneShopStep>();
            Field<Button>(AMCore.Instance.UI.InventoryView, "shopButton").onClick.Invoke();
            Step<BuyAirplaneStep>();
            // The shop's cards sit in a private items list; First takes the DH9B card and throws
            // if there is none.
            AirplaneShopItem item = Field<List<AirplaneShopItem>>(AMCore.Instance.UI.AirplaneShopView, "items").First(i => i.StoreItem.Storeid == "DH9B");
            Field<BuyButton>(item, "buyButton").OnClick.Invoke();
            Step<CloseAirplaneShopStep>();
            Field<Button>(AMCore.Instance.UI.AirplaneShopView, "CloseButton").onClick.Invoke();
            Step<UseAirplaneStep>();
            IdleAirplaneInventoryListView idle = Field<IdleAirplaneInventoryListView>(AMCore.Instance.UI.InventoryView, "idleList");
            // Inactive entries of the idle list are skipped, so the click lands on a shown
            // airplane's use button.
            Field<Button>(idle.Items.First(i => i.gameObject.activeInHierarchy), "useButton").onClick.Invoke();
            Step<UseRouteWizardStep>();
            // Amsterdam then London, in that order, gives the route's two ends before the wizard
            // is confirmed.
            TapOnGlobe("AMS");
            TapOnGlobe("LON");
            Field<Button>(AMCore.Instance.UI.RouteWizardView, "confirmButton").onClick.Invoke();
            Step<CompletedBasicsStep>();
            // The tutorial counts as finished on its last step, before that step's balloon is
            // tapped.
            Assert.True(AMCore.Instance.inventoryData.HasFinishedTutorial);
            TapAdvisor();

            Assert.False(tutorial.IsInTutorial());
            // CompletionPercentage is a float, and 1f here means every step has been counted.
            Assert.Equal(1f, tutorial.CompletionPercentage());
        }
    }

    // --- tutorial: the rules ---------------------------------------------------------------------------------------

    [Fact]
    public void SkippingTheTutorialEndsOnItsLastStepAndFinishesTheFirstYear()
    {
        using (new TestGame())
        {
            TutorialManager tutorial = AMCore.Instance.tutorialManager;
            Objective firstYear = AMCore.Instance.objectiveManager.getCurrentObjective();
            // On a fresh TestGame, before any NewGame, the first objective is the 1919 one.
            Assert.Equal(1919, firstYear.year);
            TestGame.Frames(20, 0.5f);
            // The first year follows the tutorial's progress: nothing is done before it has begun.
            Assert.False(firstYear.done);
            Field<Button>(AMCore.Instance.UI.UnlockEraView, "continueButton").onClick.Invoke();
            Step<IntroStep>();

            // SkipTutorial does not end the tutorial: it jumps to CompletedBasicsStep, which the
            // player still has to tap away.
            tutorial.SkipTutorial();
            Assert.IsType<CompletedBasicsStep>(tutorial.CurrentStep);
            Assert.True(AMCore.Instance.inventoryData.HasFinishedTutorial);
            TapAdvisor();
            // Eight one-second frames let the periodic check see the finished tutorial and
            // complete 1919.
            TestGame.Frames(8, 1f);
            Assert.False(tutorial.IsInTutorial());
            Assert.True(firstYear.done);
        }
    }

    [Fact]
    public void AViewsTutorialIsShownOnceAndItsHelpButtonShowsItAgain()
    {
        using (new TestGame())
        {
            NewGame(false);
            DismissTutorial();
            TutorialManager tutorial = AMCore.Instance.tutorialManager;

            // The first look at an owned airport explains the inspector, and it is remembered.
            SelectAirport("AMS");
            // The inspector's tutorial is two steps, controls then stats, each ended by a balloon
            // tap.
            Step<AirportInspectorControlsStep>();
            TapAdvisor();
            Step<AirportInspectorStatsStep>();
            TapAdvisor();
            TestGame.Frames(2, 0.5f);
            Assert.False(tutorial.IsInTutorial());
            // ShownTutorials records the controls step's type name, and that record keeps the
            // steps from showing again.
            Assert.Contains("AirportInspectorControlsStep", AMCore.Instance.inventoryData.ShownTutorials);

            // A tap off the globe closes the inspector; the next look at the airport explains nothing.
            AMCore.Instance.worldInputManager.FingerGestures_OnTap(new Vector2(5, 5));
            TestGame.Frames(2, 0.5f);
            Assert.False(AMCore.Instance.UI.AirportInspectorView.IsShowing);
            SelectAirport("AMS");
            TestGame.Frames(2, 0.5f);
            Assert.False(tutorial.IsInTutorial());

            // The help button replays the tutorial even though ShownTutorials already records it.
            Field<Button>(AMCore.Instance.UI.AirportInspectorView, "helpButton").onClick.Invoke();
            Step<AirportInspectorControlsStep>();
        }
    }

    // --- objectives: the rules -----------------------------------------------------------------------------------

    [Fact]
    public void InvestorModeCompletesAYearOnceItsPriceIsSpentAndScalesTheNextReward()
    {
        using (new TestGame())
        {
            NewGame(true);
            ObjectiveManager objectives = AMCore.Instance.objectiveManager;
            // NewGame(true) is what sets freeToPlay, so the objective is paid for in credits
            // rather than met.
            Assert.True(objectives.freeToPlay);
            Objective first = objectives.getCurrentObjective();
            Assert.Equal(1919, first.year);
            Assert.Equal(1000, first.priceForThisObjective);
            int hard = AMCore.Instance.inventoryData.HardCurrency;

            // The tutorial's conditions are never met here; only the money spent counts.
            BuyAirplane("DH9B");
            // The DH9B's 1000 credits match priceForThisObjective, so the year is fully paid by
            // this one purchase.
            Assert.Equal(1000, first.CreditsSpend);
            TestGame.Frames(8, 1f);
            Assert.True(first.done);

            int money = AMCore.Instance.inventoryData.SoftCurrency;
            ContinueInObjectiveOverlay();
            // Continue pays 950 credits and 5 diamonds; both balances were read before it, so the
            // deltas are exact.
            Assert.Equal(money + 950, AMCore.Instance.inventoryData.SoftCurrency);
            Assert.Equal(hard + 5, AMCore.Instance.inventoryData.HardCurrency);
            Objective next = objectives.getCurrentObjective();
            Assert.Equal(19200, next.ID);
            // The next year's credits are its price scaled down by era, in hundreds: 1000 * 0.99 -> 900.
            Assert.Equal("900", next.rewardData.rewards.First(r => r.type == RewardType.softCurrency).identifier);
        }
    }

    [Fact]
    public void HasAirportIsMetOnlyOnceTheAirportIsOwned()
    {
        using (new TestGame())
        {
            object[] paris = { "PAR" };
            // objectiveAchieved takes its arguments in an object array and returns a float, 0
            // while unmet and 1 once met.
            Assert.Equal(0f, ObjectiveInterpreter.objectiveAchieved(PlayerObjectiveType.hasAirport, paris));
            // 5000 credits are added first so the buy button can afford Paris.
            AMCore.Instance.inventoryData.ChangeSoftCurrency(5000, false);
            SelectAirport("PAR");
            AMCore.Instance.UI.AirportInspectorView.BuyButton.OnClick.Invoke();
            Assert.True(AMCore.Instance.worldData.airports.Find(a => a.Key == "PAR").Owned);
            Assert.Equal(1f, ObjectiveInterpreter.objectiveAchieved(PlayerObjectiveType.hasAirport, paris));
        }
    }

    [Fact]
    public void RunningOutOfMoneyGoesBankruptUntilTheMoneyIsBack()
    {
        using (new TestGame())
        {
            NewGame(false);
            DismissTutorial();
            BuyAirplane("DH9B");
            InventoryData inventory = AMCore.Instance.inventoryData;

            // A debt within a quarter of the airplanes' resale value is no bankruptcy yet.
            float resale = PriceHelper.GetSellPrice(AEStoreItemType.Airplanes, 1000, 1);
            inventory.ChangeSoftCurrency(-inventory.SoftCurrency - (int)(resale / 4) + 1, false);
            Assert.False(PlayerPrefs.HasKey("Bankrupt"));

            inventory.ChangeSoftCurrency(-(int)resale, false);
            Assert.True(PlayerPrefs.HasKey("Bankrupt"));
            // Going bankrupt also starts BankruptStep, which must be dismissed before the money
            // changes again.
            Assert.IsType<BankruptStep>(AMCore.Instance.tutorialManager.CurrentStep);

            DismissTutorial();
            // Bringing the balance back to exactly 1 credit is enough to clear the Bankrupt key.
            inventory.ChangeSoftCurrency(-inventory.SoftCurrency + 1, false);
            Assert.False(PlayerPrefs.HasKey("Bankrupt"));
        }
    }

    [Fact]
    public void AnEraRewardUnlocksTheNewEraAndShowsItsScreen()
    {
        using (new TestGame())
        {
            NewGame(false);
            DismissTutorial();
            // The developer option lets each year be continued unmet, up to 1936, whose reward is the global era.
            DalneRix.Instance.debugMaster.EnableObjectiveSkipping = true;
            while (AMCore.Instance.objectiveManager.getCurrentObjective().year < 1936)
                ContinueInObjectiveOverlay();
            // Up to the last skipped year the era is still Pioneers; continuing the 1936 objective
            // is what switches it.
            Assert.Equal(Era.Pioneers, AMCore.Instance.gameLayerManager.CurrentEra);
            ContinueInObjectiveOverlay();

            Assert.Equal(Era.Global, AMCore.Instance.gameLayerManager.CurrentEra);
            UnlockEraView eraView = AMCore.Instance.UI.UnlockEraView;
            Assert.True(eraView.IsShowing);
            // The era screen shows the year after the rewarding objective, 1937.
            Assert.Equal("1937", Field<Text>(eraView, "yearText").text);
            // A tap closes it once its animation is over.
            TestGame.Frames(20, 0.5f);
            Field<Button>(eraView, "continueButton").onClick.Invoke();
            Assert.False(eraView.IsShowing);
        }
    }

    // --- helpers: the taps a player makes ------------------------------------------------------------------------

    // A new game as the options' story/investor buttons start it, once their warning is confirmed.
    static void NewGame(bool investorMode)
    {
        // Five frames let the scene transition start before RunToGameScene takes the game on into
        // the game scene.
        DalneRix.Instance.sceneTransitionManager.StartNewGame(investorMode);
        TestGame.Frames(5);
        TestGame.RunToGameScene();
    }

    // Taps the advisor's balloon until no tutorial step is shown.
    static void DismissTutorial()
    {
        // The loop is capped at 20 taps so a step that never ends fails the assertion below
        // instead of hanging; two half-second frames after each tap let the next step appear.
        for (int i = 0; i < 20 && AMCore.Instance.tutorialManager.IsInTutorial(); i++)
        {
            TapAdvisor();
            TestGame.Frames(2, 0.5f);
        }
        Assert.False(AMCore.Instance.tutorialManager.IsInTutorial());
    }

    // Inventory button, the inventory's shop button, then the airplane's buy button.
    static void BuyAirplane(string key)
    {
        Field<Button>(AMCore.Instance.UI.HudView, "airplaneInventoryButton").onClick.Invoke();
        Field<Button>(AMCore.Instance.UI.InventoryView, "shopButton").onClick.Invoke();
        // Two frames pass between opening the shop and reading its items list.
        TestGame.Frames(2);
        AirplaneShopItem item = Field<List<AirplaneShopItem>>(AMCore.Instance.UI.AirplaneShopView, "items").First(i => i.StoreItem.Storeid == key);
        Field<BuyButton>(item, "buyButton").OnClick.Invoke();
        Field<Button>(AMCore.Instance.UI.AirplaneShopView, "CloseButton").onClick.Invoke();
        // Fifteen frames after closing the shop let the purchase's effects run before the caller
        // asserts.
        TestGame.Frames(15);
    }

    // A tap on the airport's spot of the globe, once the camera looks at it.
    static void TapOnGlobe(string key)
    {
        // Find returns null for an unknown key, which makes the next line throw.
        AirportWO airport = AMCore.Instance.worldData.airports.Find(a => a.Key == key);
        AMCore.Instance.controllers.worldCamera.MoveTo(airport.WorldPosition);
        TestGame.Frames(3, 0.5f);
        // The tap goes where Camera.main shows the airport after the move, so the three
        // half-second frames must let the camera arrive first.
        AMCore.Instance.worldInputManager.FingerGestures_OnTap(Camera.main.WorldToScreenPoint(airport.WorldPosition));
        TestGame.Frames(2);
    }

    static void SelectAirport(string key)
    {
        TapOnGlobe(key);
        // isSelected confirms the tap hit the airport rather than empty globe.
        Assert.True(AMCore.Instance.worldData.airports.Find(a => a.Key == key).myComponent.isSelected);
    }

    // Two fingers spread apart on the screen.
    static void Pinch(float pixels)
    {
        // Both fingers begin 100 pixels apart at y 300, finger 0 on the left.
        InputFeed.SetTouches(new Touch { fingerId = 0, position = new Vector2(600, 300), phase = TouchPhase.Began },
            new Touch { fingerId = 1, position = new Vector2(700, 300), phase = TouchPhase.Began });
        TestGame.Frames(1);
        for (int i = 1; i <= 10; i++)
        {
            // d is each finger's move per frame: for pixels 100, d is 5, and ten frames push each
            // finger 50 pixels outward, widening the gap by 100.
            float d = pixels / 20f;
            InputFeed.SetTouches(new Touch { fingerId = 0, position = new Vector2(600 - d * i, 300), phase = TouchPhase.Moved, deltaPosition = new Vector2(-d, 0) },
                new Touch { fingerId = 1, position = new Vector2(700 + d * i, 300), phase = TouchPhase.Moved, deltaPosition = new Vector2(d, 0) });
            TestGame.Frames(1);
        }
        // The Ended touches sit at 600 - pixels/2 and 700 + pixels/2, the same spread as the last
        // Moved frame.
        InputFeed.SetTouches(new Touch { fingerId = 0, position = new Vector2(600 - pixels / 2, 300), phase = TouchPhase.Ended },
            new Touch { fingerId = 1, position = new Vector2(700 + pixels / 2, 300), phase = TouchPhase.Ended });
        TestGame.Frames(1);
    }

    // The advisor's balloon: continues a step that waits only to be read.
    static void TapAdvisor()
    {
        // No frames run here, so callers follow the tap with Step or Frames before asserting.
        Field<Button>(AMCore.Instance.UI.TutorialView, "backgroundButton").onClick.Invoke();
    }

    // The tutorial goes on to the next step (after its short pause) and then waits there.
    static void Step<T>() where T : ITutorialStep
    {
        // Three half-second frames cover the pause before the next step; the assertion then
        // demands that exact step type.
        TestGame.Frames(3, 0.5f);
        Assert.IsType<T>(AMCore.Instance.tutorialManager.CurrentStep);
    }

    // The objective bar's info button, then the overlay's continue (or unlock-era) button once its bar is full;
    // the rewards fly to their counters.
    static void ContinueInObjectiveOverlay()
    {
        AMCore.Instance.UI.HudView.ObjectiveView.objectiveInfoButton.onClick.Invoke();
        ObjectiveOverlayRewardPanel panel = Field<ObjectiveOverlayRewardPanel>(AMCore.Instance.UI.ObjectiveOverlayView, "rewardPanel");
        // Four half-second frames let the panel's bar fill; a continue button that is still not
        // interactable fails the assertion.
        TestGame.Frames(4, 0.5f);
        Button next = Field<Button>(panel, "activeContinueButton");
        Assert.True(next.interactable);
        next.onClick.Invoke();
        // Four more frames let the rewards reach their counters, so callers can compare balances
        // straight after.
        TestGame.Frames(4, 0.5f);
    }

    static object Call(object target, string name, params object[] args)
    {
        // GetMethod returns null when no instance method has that name and throws
        // AmbiguousMatchException when several overloads share it; either way the call fails.
        return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
    }
}
