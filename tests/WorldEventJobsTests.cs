/*
 * Acceptance tests for world events, weather, the day and night cycle, activity hints and the
 * airshow scene, each run inside a fresh game. The shared helpers push the game clock past the
 * next event time, raise the year through the developer options, set the player's money to an
 * exact value, click a named solution in the event popup and read labels by the name of their
 * child Text object. The first group of tests follows what a player sees and does; the second
 * checks the rules beneath it through direct calls on the event, solution and weather classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// World events, weather, day and night, activity notifications.
public class WorldEventJobsTests
{
    // --- helpers -----------------------------------------------------------------------------------------------------

    static AirportWO Airport(string key)
    {
        // Find returns null when no airport has the key, so a mistyped key surfaces later as a
        // null reference, not here.
        return AMCore.Instance.worldData.airports.Find(a => a.Key == key);
    }

    // The solution buttons of the open event popup (the template stays hidden).
    static EventResultButton[] SolutionButtons()
    {
        // Only active children are returned, so the hidden template is left out and the result
        // holds just the buttons of the popup now shown.
        return AMCore.Instance.UI.EventPopupView.GetComponentsInChildren<EventResultButton>();
    }

    static string Label(Component c, string name)
    {
        // Inactive Text objects are searched as well, and First throws when no child carries the
        // name, so a renamed label fails the test at once.
        return c.GetComponentsInChildren<Text>(true).First(t => t.name == name).text;
    }

    // The game time passes the time of the next event (as it does after some 10 to 20 minutes of play).
    static void PassNextEventTime()
    {
        // Adding one more than the maximum wait puts the clock strictly past the current time plus
        // that maximum; the single frame after it gives the manager its chance to react.
        GameTime.SetGlobalGameTime(GameTime.GlobalGameTime + WorldEventManager.MAX_EVENT_WAITTIME + 1);
        TestGame.Frames(1);
    }

    // What the airshow event needs: the objectives past 1929 (the developer options' skip) and an airplane in the
    // inventory (as the shop grants it).
    static void ReadyForAnAirshow()
    {
        // 1938 is past the year the airshow objectives need.
        SROptions.Current.SkipToYearValue = 1938;
        SROptions.Current.SkipToYear();
        AMCore.Instance.inventoryData.AddAirplane("DH9B");
    }

    static void SetMoney(int amount)
    {
        // The balance is moved by the difference, so the result is exact whatever it held: from
        // 1000, SetMoney(150) calls ChangeSoftCurrency(-850).
        AMCore.Instance.inventoryData.ChangeSoftCurrency(amount - AMCore.Instance.inventoryData.SoftCurrency);
    }

    static void SkipToYear(int year)
    {
        SROptions.Current.SkipToYearValue = year;
        SROptions.Current.SkipToYear();
    }

    static List<WorldActivityNotification> ActiveHints()
    {
        // Hints that have finished but are still in the hierarchy are dropped through IsDone, so a
        // count or a lookup sees only live hints.
        return AMCore.Instance.visualizers.worldActivityNotifier.GetComponentsInChildren<WorldActivityNotification>()
            .Where(n => !n.IsDone).ToList();
    }

    static List<string> Exceptions(Action act)
    {
        List<string> errors = new List<string>();
        // Only messages logged at the "Exception" level are kept; warnings and errors pass
        // through.
        Action<string, string> log = (level, text) => { if (level == "Exception") errors.Add(text); };
        Host.LogMessage += log;
        try { act(); }
        finally { Host.LogMessage -= log; }
        return errors;
    }

    // --- the jobs ----------------------------------------------------------------------------------------------------

    [Fact]
    public void WorldEventComesAtItsTimeAndTheChosenSolutionApplies()
    {
        using (new TestGame())
        {
            ReadyForAnAirshow();
            // Money is read after the airplane is added, so the later check measures only the
            // sale.
            int money = AMCore.Instance.inventoryData.SoftCurrency;

            PassNextEventTime();

            EventPopupView popup = AMCore.Instance.UI.EventPopupView;
            Assert.True(popup.IsShowing);
            Assert.Equal("Airshow", Label(popup, "eventTitleLabel"));
            Assert.Equal("Amsterdam holds an airshow and would like to buy your De Havilland DH.9B for it.", Label(popup, "eventDescriptionLabel"));
            EventResultButton sell = SolutionButtons().Single(b => Label(b, "eventSolutionDescriptionLabel") == "Sell the airplane");
            // Exactly two solutions are offered; the sell button alone is found by its
            // description.
            Assert.Equal(2, SolutionButtons().Length);

            sell.GetComponentsInChildren<Button>(true).First(b => b.name == "button").onClick.Invoke();

            // The airplane is sold for 120% of its price (1000), and both effects are announced over the airport.
            Assert.Equal(money + 1200, AMCore.Instance.inventoryData.SoftCurrency);
            Assert.DoesNotContain("DH9B", AMCore.Instance.inventoryData.Airplanes);
            EffectNotification[] notes = AMCore.Instance.UI.EffectNotificationView.GetComponentsInChildren<EffectNotification>(true)
                .Where(n => n.name.EndsWith("(Clone)")).ToArray();
            // Both lists are sorted before comparing because the order in which the notifications
            // are cloned is not part of the rule.
            Assert.Equal(new[] { "+1200 money", "Airplane sold" }.OrderBy(s => s), notes.Select(n => Label(n, "textLabel")).OrderBy(s => s));

            // Sixty frames of 0.1 s give the popup and the notifications six seconds of game time
            // to play out and close.
            TestGame.Frames(60, 0.1f);
            Assert.False(popup.IsShowing);
            Assert.False(popup.gameObject.activeSelf);
            // Only clones are counted; the template notification remains as a child.
            Assert.Empty(AMCore.Instance.UI.EffectNotificationView.GetComponentsInChildren<EffectNotification>(true)
                .Where(n => n.name.EndsWith("(Clone)")));
        }
    }

    [Fact]
    public void WeatherChangesOverTimeAndTheAirportInspectorShowsIt()
    {
        using (new TestGame())
        {
            AirportWO ams = Airport("AMS");
            // A new game starts with every airport in good weather.
            Assert.All(AMCore.Instance.worldData.airports, a => Assert.Equal(WeatherCondition.good, a.weatherCondition));
            AMCore.Instance.worldInputManager.SelectAirport(ams);
            AirportInspectorStatsView stats = AMCore.Instance.UI.AirportInspectorView.GetComponentInChildren<AirportInspectorStatsView>(true);
            Assert.Equal("Good weather", Label(stats, "weatherLabel"));

            // Each frame of 40 s refreshes the weather; early in the year it is winter in the north, where Amsterdam
            // gets bad weather one time in five.
            for (int i = 0; i < 60 && ams.weatherCondition == WeatherCondition.good; i++)
                Host.Frame(40f);

            Assert.NotEqual(WeatherCondition.good, ams.weatherCondition);
            // The map holds only the three bad conditions, so any other value left in the airport
            // would fail the test through a missing key.
            Assert.Equal(new Dictionary<WeatherCondition, string> { { WeatherCondition.rain, "Rain" }, { WeatherCondition.snow, "Snow" },
                { WeatherCondition.fog, "Fog" } }[ams.weatherCondition], Label(stats, "weatherLabel"));
        }
    }

    [Fact]
    public void SunAndMoonTurnWithTimeAndTheVisualManagersFollowTheGlobe()
    {
        using (new TestGame())
        {
            DayNightManager dayNight = DayNightManager.Instance;
            float start = dayNight.CurrentTime;

            // Any exception logged during the 30 frames is collected here, so a failure inside the
            // cycle shows up even when the game goes on running.
            List<string> errors = Exceptions(() => TestGame.Frames(30));

            Assert.Empty(errors);
            // Thirty frames advance the time of day by 1 / simulationDayInSeconds, compared to
            // three decimals.
            Assert.Equal(start + 1f / dayNight.simulationDayInSeconds, dayNight.CurrentTime, 3);
            // The sun turns a full 360 degrees about the up axis per unit of CurrentTime; building
            // the expected rotation as a quaternion normalizes its angle the same way the
            // transform does, so values above 360 still match.
            Assert.Equal(Quaternion.AngleAxis(dayNight.CurrentTime * 360f, Vector3.up).eulerAngles.y, dayNight.sun.localRotation.eulerAngles.y, 2);
            // The moon turns the other way at a 29th of the sun's rate: at CurrentTime 0.5 the sun
            // is at 180 degrees and the moon at -6.2, read back as about 353.8.
            Assert.Equal(Quaternion.AngleAxis(-dayNight.CurrentTime * 360f / 29f, Vector3.up).eulerAngles.y, dayNight.moon.localRotation.eulerAngles.y, 2);
            // On the globe the airport camera is off: no fog, short shadows, the globe's light on.
            Assert.False(RenderSettings.fog);
            // 100 is the shadow distance used on the globe.
            Assert.Equal(100f, QualitySettings.shadowDistance);
            Assert.True(GameObject.Find("Directional Light").GetComponent<Light>().enabled);
        }
    }

    [Fact]
    public void EventAtAnAirportOfARouteChangesItsPassengersHappinessAndTheMoney()
    {
        using (AirplaneJobsTests.NewGame())
        {
            // A route between two owned airports in 1938, with too little money for a hurricane (over 200) or a big
            // event (over 500): the stranded passengers come.
            AirplaneJobsTests.FlyRoute("DH9B", "AMS", "LON");
            SkipToYear(1938);
            // 150 lies above the stranded event's need and below the 200 a hurricane needs, so
            // only the stranded passengers can come.
            SetMoney(150);
            // Travellers entering both airports, as the wave generator brings them.
            AMCore.Instance.controllers.passengers.SpawnPassengersAtAirport(2, "LON", Airport("AMS"), 0f, false, 10);
            AMCore.Instance.controllers.passengers.SpawnPassengersAtAirport(2, "AMS", Airport("LON"), 0f, false, 10);

            // The player closes what the year's skip opened; an event that does not fire is tried again later.
            foreach (BaseView view in AMCore.Instance.UI.OpenedViews.ToArray()) view.Hide();
            EventPopupView popup = AMCore.Instance.UI.EventPopupView;
            // Each pass gives the manager one more chance to fire; twenty passes bound the wait so
            // a test that never sees the popup fails.
            for (int i = 0; i < 20 && !popup.IsShowing; i++) PassNextEventTime();
            Assert.True(popup.IsShowing);
            Assert.Equal("Stranded passengers", Label(popup, "eventTitleLabel"));
            string description = Label(popup, "eventDescriptionLabel");
            // The event may fall on either end of the route, so the airport is chosen from the
            // description.
            AirportWO airport = Airport(description.Contains("Amsterdam") ? "AMS" : "LON");
            Assert.Equal("Passengers are stranded in " + (airport.Key == "AMS" ? "Amsterdam" : "London") + " after a strike at another airline.", description);
            // Every passenger's happiness is recorded before the click so that unchanged
            // passengers can be checked as well as the waiting ones.
            Dictionary<PassengerWO, float> before = AMCore.Instance.worldData.passengers.ToDictionary(p => p, p => p.Happiness);
            List<PassengerWO> waiting = airport.GetPassengersQueue().GetList().ToList();
            // Both travellers spawned at the chosen airport are still in its queue.
            Assert.Equal(2, waiting.Count);

            SolutionButtons().Single(b => Label(b, "eventSolutionDescriptionLabel") == "Fly in extra airplanes")
                .GetComponentsInChildren<Button>(true).First(b => b.name == "button").onClick.Invoke();

            // The travellers waiting in that airport get 100 happier, nobody else; the extra airplanes cost 100.
            Assert.All(before, p => Assert.Equal(p.Value + (waiting.Contains(p.Key) ? 100f : 0f), p.Key.Happiness));
            // 150 minus the 100 the extra airplanes cost leaves 50.
            Assert.Equal(50, AMCore.Instance.inventoryData.SoftCurrency);
            EffectNotification[] notes = AMCore.Instance.UI.EffectNotificationView.GetComponentsInChildren<EffectNotification>(true)
                .Where(n => n.name.EndsWith("(Clone)")).ToArray();
            Assert.Equal(new[] { "+100 happiness", "-100 money" }.OrderBy(s => s), notes.Select(n => Label(n, "textLabel")).OrderBy(s => s));
        }
    }

    [Fact]
    public void PassengerHintsRiseOverTheRoutesPlatformsWhenZoomedIn()
    {
        using (AirplaneJobsTests.NewGame())
        {
            AirplaneJobsTests.FlyRoute("DH9B", "AMS", "LON");
            WorldCameraController camera = AMCore.Instance.controllers.worldCamera;
            // The camera must be over Amsterdam for the route's bridge there to be visible.
            camera.MoveTo(Airport("AMS").WorldPosition);
            // The player spreads two fingers: zoomed in, the route's passengers show on their platforms.
            camera.StartPinch();
            camera.Pinching(400f);
            camera.StopPinch();
            // Single fails if zoom shows no bridge or more than one, so the test depends on the
            // route being the only one on screen.
            PassengerBridge bridge = AMCore.Instance.visualizers.passengerConnections.GetVisibleBridges().Single();
            // A hint counts when it sits at either platform of the bridge.
            Func<WorldActivityNotification> hint = () => ActiveHints().FirstOrDefault(n => n.worldPosition == bridge.platformPosA || n.worldPosition == bridge.platformPosB);

            // Up to sixty one-second frames are given for a hint to appear.
            for (int i = 0; i < 60 && hint() == null; i++)
                TestGame.Frames(1, 1f);

            Assert.NotNull(hint());
            Assert.NotEmpty(hint().GetComponentInChildren<Text>(true).text);
        }
    }

    [Fact]
    public void ActivityHintRisesOverAnAirportInFog()
    {
        using (new TestGame())
        {
            // Every airport gets forced fog, so whichever airport the notifier picks has the
            // weather the hint describes.
            foreach (AirportWO airport in AMCore.Instance.worldData.airports)
                AMCore.Instance.weatherManager.airportSetWeatherCondition(airport, WeatherCondition.fog, false);
            // The player looks at the home airport.
            AMCore.Instance.controllers.worldCamera.MoveTo(Airport("AMS").WorldPosition);

            // All is true on an empty list too, so the loop also keeps waiting while no hint is
            // shown.
            for (int i = 0; i < 40 && ActiveHints().All(n => n.GetComponentInChildren<Text>(true).text.StartsWith("Watch")); i++)
                TestGame.Frames(1, 1f);

            WorldActivityNotification hint = ActiveHints().First(n => !n.GetComponentInChildren<Text>(true).text.StartsWith("Watch"));
            Assert.Contains(hint.GetComponentInChildren<Text>(true).text, new[] { "Fog! Fewer airplanes can land.", "The pilots can hardly see the runway." });
            // The hint must rise over the airport the camera looks at.
            Assert.Equal(Airport("AMS").WorldPosition, hint.worldPosition);
        }
    }

    [Fact]
    public void AirshowSceneShowsItsAirplaneAndAnyKeyReturnsToTheMainMenu()
    {
        using (new TestGame())
        {
            SceneManager.LoadScene(Scenes.SceneName_Airshow);
            // Three frames let the scene load and its start-up run.
            TestGame.Frames(3);

            Assert.Equal(Scenes.SceneName_Airshow, SceneManager.GetActiveScene().name);
            Assert.True(UnityEngine.Object.FindObjectOfType<AirshowManager>().GetComponent<AudioSource>().isPlaying);
            // The airplane flew its path (it has no clip here, so at once) and is gone; its trail stays.
            Assert.Null(GameObject.Find("Airplane(Clone)"));
            Assert.NotNull(GameObject.Find("Particles(Clone)"));

            InputFeed.PressKey(KeyCode.Space);
            // The key is held across two frames so the scene sees it down before it is released.
            TestGame.Frames(2);
            InputFeed.ReleaseKey(KeyCode.Space);

            Assert.Equal(SceneTransitionManager.SceneName_MainMenu, SceneManager.GetActiveScene().name);
        }
    }

    // --- the rules they rest on ---------------------------------------------------------------------------------------

    [Fact]
    public void EventWaitsForItsConditionsAndWhileAViewIsOpen()
    {
        using (new TestGame())
        {
            EventPopupView popup = AMCore.Instance.UI.EventPopupView;
            // A new game in 1919 with no airplane meets no event's conditions: the time passes without an event.
            PassNextEventTime();
            Assert.False(popup.IsShowing);

            ReadyForAnAirshow();
            // Selecting an airport opens its inspector, which counts as an open view.
            AMCore.Instance.worldInputManager.SelectAirport(Airport("PAR"));
            Assert.True(AMCore.Instance.UI.AreViewsOpen);
            // The clock is set one second before the value stored under "eTimer", so the frames
            // that follow pass that point while the view is still open.
            GameTime.SetGlobalGameTime(PlayerPrefs.GetFloat("eTimer") - 1);
            TestGame.Frames(150);
            // 150 frames with the inspector open bring no popup.
            Assert.False(popup.IsShowing);

            AMCore.Instance.worldInputManager.DeselectAirport();
            Assert.False(AMCore.Instance.UI.AreViewsOpen);
            // Once the view closes, the waiting event shows within 300 frames.
            TestGame.Frames(300);
            Assert.True(popup.IsShowing);
        }
    }

    [Fact]
    public void RouteEventsNeedARouteAYearPast1935AndMoneyByEra()
    {
        using (AirplaneJobsTests.NewGame())
        {
            IWorldEvent[] events = { new HurricaneEvent(), new StrandedEvent(), new BigEventEvent() };
            // The names come back in array order, Hurricane, Stranded, BigEvent, so the expected
            // strings follow that order.
            Func<string> met = () => string.Join(",", events.Where(e => e.AreConditionsMet()).Select(e => e.Type));
            SkipToYear(1938);
            // Owned airports and money, but no route yet.
            Assert.Equal("", met());

            AirplaneJobsTests.FlyRoute("DH9B", "AMS", "LON");
            SetMoney(600);
            // 600 is over the big event's 500 and the hurricane's 200, so all three qualify.
            Assert.Equal("Hurricane,Stranded,BigEvent", met());
            SetMoney(300);
            // 300 is over 200 but not over 500, so the big event drops out.
            Assert.Equal("Hurricane,Stranded", met());
            SetMoney(150);
            // 150 is under 200, so only the stranded event remains.
            Assert.Equal("Stranded", met());
            // A hurricane needs more money in later eras (over 2500 in the jet era).
            AMCore.Instance.gameLayerManager.CurrentEra = Era.Jet;
            SetMoney(2000);
            // 2000 is under the jet era's 2500 for a hurricane but over the big event's 500.
            Assert.Equal("Stranded,BigEvent", met());
            SkipToYear(1919);
            // Back in 1919 the year is before 1935, so nothing qualifies even with a route.
            Assert.Equal("", met());
        }
    }

    [Fact]
    public void OneEventAtATimeAndNeverTheSameTwiceInARow()
    {
        using (new TestGame())
        {
            ReadyForAnAirshow();
            // A second airplane is added so that one remains after the airshow's event, keeping
            // its conditions met.
            AMCore.Instance.inventoryData.AddAirplane("DH9B");
            WorldEventManager events = AMCore.Instance.worldEvents.manager;

            Assert.True(events.SpawnNewEvent());
            // A second spawn is refused while the first event's popup is open.
            Assert.False(events.SpawnNewEvent());

            SolutionButtons().Single(b => Label(b, "eventSolutionDescriptionLabel") == "Keep the airplane")
                .GetComponentsInChildren<Button>(true).First(b => b.name == "button").onClick.Invoke();
            // Forty frames of 0.1 s let the popup close before the next try.
            TestGame.Frames(40, 0.1f);

            // Still ready for an airshow (an airplane left), but the last event was one.
            Assert.Equal(2, AMCore.Instance.inventoryData.Airplanes.Count);
            // The conditions still hold, so the refusal comes from the last event having been an
            // airshow.
            Assert.False(events.SpawnNewEvent());
            Assert.False(AMCore.Instance.UI.EventPopupView.IsShowing);
        }
    }

    [Fact]
    public void SolutionCostsFollowTheEraAndTheRoute()
    {
        using (new TestGame())
        {
            AirportWO ams = Airport("AMS");
            // The large balance keeps every cost in this test well within what the player holds.
            AMCore.Instance.inventoryData.ChangeSoftCurrency(100000, false);
            // The cost is the change in money around Resolve: negative for spending, positive for
            // income.
            Func<BaseEventSolution, int> cost = solution =>
            {
                int before = AMCore.Instance.inventoryData.SoftCurrency;
                solution.Resolve();
                return AMCore.Instance.inventoryData.SoftCurrency - before;
            };

            AMCore.Instance.gameLayerManager.CurrentEra = Era.Pioneers;
            Assert.Equal(-1500, cost(new BigEventSolutionMorePersonnel(ams)));
            // Giving the FF18 away at an airshow earns 3600.
            Assert.Equal(3600, cost(new AirshowSolutionGive(ams, "FF18")));
            AMCore.Instance.gameLayerManager.CurrentEra = Era.Jet;
            Assert.Equal(-4500, cost(new StrandedSolutionExtra(ams)));
            // Rerouting pays for every route of the airport: three in the modern era.
            AMCore.Instance.gameLayerManager.CurrentEra = Era.Modern;
            // A bare airport with three connections isolates the per-route rule from the world's
            // real data.
            AirportWO hub = new AirportWO();
            hub.Connections.AddRange(new[] { new ConnectionData("AMS", "LON"), new ConnectionData("AMS", "PAR"), new ConnectionData("AMS", "BER") });
            // Three routes at 12500 each in the modern era make -37500.
            Assert.Equal(-37500, new HurricaneSolutionReroute(hub).CalculateCost(hub));
        }
    }

    [Fact]
    public void WeatherCutsLandingSlotsByEra()
    {
        using (new TestGame())
        {
            WeatherManager weather = AMCore.Instance.weatherManager;
            AirportWO ams = Airport("AMS");
            // A new airport's weather is good (before the first refresh too): no cut.
            Assert.Equal(1f, weather.getWeatherEffectMultiplier(ams));
            ams.GetLandingSlots();

            weather.airportSetWeatherCondition(ams, WeatherCondition.rain, false);
            // Rain leaves 40 percent of the slots, compared to four decimals.
            Assert.Equal(0.4f, weather.getWeatherEffectMultiplier(ams), 4);
            // In the global era rain needs no building to be countered; fog still does.
            AMCore.Instance.gameLayerManager.CurrentEra = Era.Global;
            Assert.Equal(1f, weather.getWeatherEffectMultiplier(ams));
            AMCore.Instance.gameLayerManager.CurrentEra = Era.Jet;
            weather.airportSetWeatherCondition(ams, WeatherCondition.fog, false);
            // Fog in the jet era leaves 15 percent.
            Assert.Equal(0.15f, weather.getWeatherEffectMultiplier(ams), 4);
        }
    }

    [Fact]
    public void WeatherDamagesAndIcesLandingAirplanesByEra()
    {
        using (new TestGame())
        {
            WeatherManager weather = AMCore.Instance.weatherManager;
            AirplaneWO plane = AMCore.Instance.controllers.airplanes.CreateNewAirplaneWO("DH9B");
            // A new DH9B starts at health 200.
            Assert.Equal(200f, plane.Health);

            weather.ApplyEffectOfWeatherOnAirplanes(WeatherCondition.good, plane);
            weather.ApplyEffectOfWeatherOnAirplanes(WeatherCondition.fog, plane);
            // Good weather and fog leave health unchanged.
            Assert.Equal(200f, plane.Health);

            // Snow: 20 damage, times 1.5 for a plane of health 200; no ice before the jet era.
            weather.ApplyEffectOfWeatherOnAirplanes(WeatherCondition.snow, plane);
            // 20 damage times 1.5 is 30, so 200 drops to 170.
            Assert.Equal(170f, plane.Health, 3);
            Assert.Equal(0f, plane.AmountOfIce);
            Assert.False(AirplanesStateHelper.CheckNeedsDeicing(plane));

            // In the jet era snow brings hail: 1.7 times the damage, and ice that needs de-icing.
            AMCore.Instance.gameLayerManager.CurrentEra = Era.Jet;
            weather.ApplyEffectOfWeatherOnAirplanes(WeatherCondition.snow, plane);
            // Hail multiplies the 30 by 1.7, a further 51, so 170 drops to 119.
            Assert.Equal(119f, plane.Health, 3);
            Assert.Equal(0.6375f, plane.AmountOfIce, 4);
            Assert.True(AirplanesStateHelper.CheckNeedsDeicing(plane));
        }
    }

    [Fact]
    public void RandomWeatherKeepsSnowOffSandAndBadWeatherOffTheEquator()
    {
        using (new TestGame())
        {
            WeatherManager weather = AMCore.Instance.weatherManager;
            // A latitude of 0.5 counts as the equator here.
            AirportWO equator = new AirportWO { GameLatitude = 0.5f, RealLatitude = 0.5f };
            AirportWO desert = new AirportWO { GameLatitude = 60f, RealLatitude = 60f, EnvironmentType = EnvironmentType.sand };
            AirportWO north = new AirportWO { GameLatitude = 60f, RealLatitude = 60f };
            HashSet<WeatherCondition> atEquator = new HashSet<WeatherCondition>(), inDesert = new HashSet<WeatherCondition>(), upNorth = new HashSet<WeatherCondition>();
            // Four hundred draws make it all but certain that each possible outcome appears at
            // least once; the tests that need one to appear rest on that.
            for (int i = 0; i < 400; i++)
            {
                // The season alternates, so the equator and the desert are tried in both northern
                // winter and northern summer.
                bool northWinter = i % 2 == 0;
                atEquator.Add(weather.randomWeather(equator, northWinter, false));
                // The desert gets the opposite flag as the third argument, so each call passes
                // exactly one of the two as true.
                inDesert.Add(weather.randomWeather(desert, northWinter, !northWinter));
                // The northern airport is tried only in its winter, where snow must turn up.
                upNorth.Add(weather.randomWeather(north, true, false));
            }

            // Both the equator's draws and its single distinct value must be good weather.
            Assert.Equal(WeatherCondition.good, Assert.Single(atEquator));
            Assert.DoesNotContain(WeatherCondition.snow, inDesert);
            Assert.Contains(WeatherCondition.rain, inDesert);
            Assert.Contains(WeatherCondition.snow, upNorth);
        }
    }

    [Fact]
    public void ForcedWeatherOutlastsTheRefreshUntilReleased()
    {
        using (new TestGame())
        {
            WeatherManager weather = AMCore.Instance.weatherManager;
            AirportWO ams = Airport("AMS");
            // As an objective forces weather on its cities, and gives them back to the climate when it ends.
            weather.airportSetWeatherCondition(ams, WeatherCondition.snow, false);
            for (int i = 0; i < 50; i++) weather.Refresh();
            Assert.Equal(WeatherCondition.snow, ams.weatherCondition);

            // Passing true releases the airport to its climate again.
            weather.airportSetWeatherCondition(ams, WeatherCondition.good, true);
            HashSet<WeatherCondition> seen = new HashSet<WeatherCondition>();
            for (int i = 0; i < 50; i++) { weather.Refresh(); seen.Add(ams.weatherCondition); }
            // More than one condition over 50 refreshes shows the climate drives it again.
            Assert.True(seen.Count > 1);
        }
    }

    [Fact]
    public void HintsWaitWhileHiddenAndTheSameMoodIsNotRepeated()
    {
        using (new TestGame())
        {
            AirportWO ams = Airport("AMS");
            AMCore.Instance.weatherManager.airportSetWeatherCondition(ams, WeatherCondition.fog, false);
            AMCore.Instance.controllers.worldCamera.MoveTo(ams.WorldPosition);
            string[] fog = { "Fog! Fewer airplanes can land.", "The pilots can hardly see the runway." };
            Func<WorldActivityNotification> hint = () => ActiveHints().FirstOrDefault(n => n.worldPosition == ams.WorldPosition);

            // Hidden (as while the route wizard is open): no hint.
            AMCore.Instance.visualizers.worldActivityNotifier.HideNotifications();
            TestGame.Frames(40, 1f);
            Assert.Null(hint());

            AMCore.Instance.visualizers.worldActivityNotifier.ShowNotifications();
            // After showing again, up to forty one-second frames are given for a fog hint to
            // appear.
            for (int i = 0; i < 40 && hint() == null; i++) TestGame.Frames(1, 1f);
            Assert.Contains(hint().GetComponentInChildren<Text>(true).text, fog);

            // When it has gone, the next hint over the airport tells of something else.
            for (int i = 0; i < 40 && hint() != null; i++) TestGame.Frames(1, 1f);
            for (int i = 0; i < 40 && hint() == null; i++) TestGame.Frames(1, 1f);
            // The next hint over the same airport must not repeat either fog line.
            Assert.DoesNotContain(hint().GetComponentInChildren<Text>(true).text, fog);
        }
    }
}
