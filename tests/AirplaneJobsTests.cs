/*
 * Drives the airplane flow end to end through the game's own handlers and reads results back from
 * the AMCore.Instance singleton. Helpers build on each other: ShopCard opens the shop, BuyInShop
 * buys and closes it, HangarCard opens the inventory, UseFromHangar starts the route wizard, Tap
 * feeds it airports, and FlyRoute chains all of these and confirms. Each test opens a game with
 * NewGame inside a using block, so every helper call must happen inside that block, where
 * AMCore.Instance belongs to the current game. Time moves only through TestGame.Frames, and the
 * long simulations loop frame by frame up to a fixed cap, stopping early once their condition
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

// The airplane jobs: buy an airplane, manage the fleet, create a route, fly it for money, tune a connection.
// Each test boots the game from the start into GameScene and acts through the handlers that the game's buttons and
// taps call.
public class AirplaneJobsTests
{
    /// <summary>
    /// These properties are evaluated on every use rather than cached, so they always follow
    /// whatever AMCore.Instance the running game has.
    /// </summary>
    static UI Ui { get { return AMCore.Instance.UI; } }
    static InventoryData Inv { get { return AMCore.Instance.inventoryData; } }
    static RouteWizard Wizard { get { return AMCore.Instance.routeWizard; } }

    /// <summary>
    /// LINQ First throws InvalidOperationException when no airport in the world data has the key,
    /// so a mistyped key fails the test at once.
    /// </summary>
    static AirportWO Airport(string key) { return AMCore.Instance.worldData.airports.First(a => a.Key == key); }

    /// <summary>
    /// Tests assert on this list with Single(), which throws when no popup or more than one popup
    /// is open, so it checks both the popup's type and that it is the only one.
    /// </summary>
    static List<BasePopup> OpenPopups { get { return Field<List<BasePopup>>(Ui.PopupContainerView, "openPopups"); } }

    // The shop's card of an airplane, with the shop open on the card's range tab.
    static AirplaneShopItem ShopCard(string key)
    {
        Ui.AirplaneShopView.Show();
        TestGame.Frames(1);
        // Passing true includes inactive children, so the card is found even when its range tab is
        // not the one showing.
        AirplaneShopItem card = Ui.AirplaneShopView.GetComponentsInChildren<AirplaneShopItem>(true).First(c => c.StoreItem != null && c.StoreItem.Storeid == key);
        // The tab follows the card's range: shortHaul clicks ShortRangeButton, mediumHaul clicks
        // MediumRangeButton, and any other range clicks LongRangeButton.
        Click(Ui.AirplaneShopView, card.Range == DistanceClassification.shortHaul ? "ShortRangeButton"
            : card.Range == DistanceClassification.mediumHaul ? "MediumRangeButton" : "LongRangeButton");
        return card;
    }

    static void CloseShop()
    {
        Click(Ui.AirplaneShopView, "CloseButton");
        TestGame.Frames(15);
    }

    static void BuyInShop(string key)
    {
        // The card is used while the shop is still open, and OnClick is invoked directly, as a
        // press of the card's buy button would do.
        Field<BuyButton>(ShopCard(key), "buyButton").OnClick.Invoke();
        CloseShop();
    }

    // The hangar's card of an airplane type, with the inventory opened by the HUD button on its hangar tab.
    static IdleAirplaneInventoryListItem HangarCard(string key)
    {
        Click(Ui.HudView, "airplaneInventoryButton");
        Click(Ui.InventoryView, "idleTabButton");
        TestGame.Frames(1);
        // FirstOrDefault returns null when no active card holds an airplane with that key, so
        // clicking the result would then fail rather than pick another type.
        return Ui.InventoryView.GetComponentsInChildren<IdleAirplaneInventoryListItem>(true)
            .FirstOrDefault(c => c.gameObject.activeSelf && c.Airplane != null && c.Airplane.Key == key);
    }

    // The hangar card's Use button: the route wizard opens and the globe fades into the connection view.
    static void UseFromHangar(string key)
    {
        // Ten frames are run after the click before any taps are given to the wizard.
        Click(HangarCard(key), "useButton");
        TestGame.Frames(10, 0.2f);
    }

    // Taps on airports, as WorldInputManager hands them to the wizard.
    static void Tap(params string[] keys)
    {
        // Taps are handed over in the given order, each with a zero screen position; the wizard's
        // checks run on each tap in turn.
        foreach (string key in keys) Wizard.TapAirport(Airport(key), Vector2.zero);
    }

    // Buys an airplane, puts it on a route from the hangar, and returns it flying.
    internal static AirplaneWO FlyRoute(string plane, params string[] airports)
    {
        BuyInShop(plane);
        UseFromHangar(plane);
        Tap(airports);
        Click(Ui.RouteWizardView, "confirmButton");
        TestGame.Frames(10, 0.2f);
        // The airplane just placed is taken to be the last entry of the world's airplane list; the
        // tests that use this start with no airplanes, so it is the only one.
        return AMCore.Instance.worldData.airplanes.Last();
    }

    // Landing rights, bought as the airport inspector's buy button does.
    static void BuyAirport(string key)
    {
        // The completion callback does nothing; callers check the inventory and airports
        // afterwards instead.
        AMCore.Instance.store.manager.BuyOrShowPopup(AMCore.Instance.store.library[key], delegate { });
    }

    // A new game with the tutorial's start money and London bought (the tutorial's first steps).
    internal static TestGame NewGame(int money = 5000)
    {
        TestGame game = new TestGame();
        // The extra 1,000 is spent on London, which leaves the asked amount: NewGame(500) credits
        // 1,500, and the tests then find exactly 500 left.
        Inv.ChangeSoftCurrency(money + 1000);
        BuyAirport("LON");
        return game;
    }

    // ---- 1. Buy an airplane -------------------------------------------------------------------------------------

    [Fact]
    public void BuyingAnAirplaneInTheShopPaysItsPriceAndPutsItInTheHangar()
    {
        using (NewGame())
        {
            // FF18 costs 3,000 here: the money falls by that amount, the airplane lands in the
            // inventory, the card's counter reads 1x, the objective counts one plane bought, and a
            // shop notification appears.
            int money = Inv.SoftCurrency;
            AirplaneShopItem card = ShopCard("FF18");
            Field<BuyButton>(card, "buyButton").OnClick.Invoke();

            Assert.Equal(money - 3000, Inv.SoftCurrency);
            Assert.Equal(new[] { "FF18" }, Inv.Airplanes);
            Assert.Equal("1x", Field<Text>(card, "amountLabel").text);
            Assert.Equal(1, AMCore.Instance.objectiveManager.getCurrentObjective().planesBought);
            Assert.NotNull(Ui.ShopNotificationView.GetComponentInChildren<ShopNotification>());
            CloseShop();
            // After the shop is closed, the hangar card for FF18 holds an amount of one.
            Assert.Equal(1, Field<int>(HangarCard("FF18"), "amount"));
        }
    }

    [Fact]
    public void TooLittleMoneyOffersTheRestockThenTheShopAndBuysNothing()
    {
        using (NewGame(500))
        {
            // With 500 against FF18's 3,000, the buy opens a restock popup instead: 2,500 short,
            // which at 1,000 a diamond rounds up to 3 diamonds.
            Field<BuyButton>(ShopCard("FF18"), "buyButton").OnClick.Invoke();
            RestockPopup restock = Assert.IsType<RestockPopup>(OpenPopups.Single());
            Assert.Equal("2,500", Field<Text>(restock, "softCurrencyText").text);
            Assert.Equal("3", Field<Text>(restock, "hardCurrencyText").text);

            // No diamonds to exchange: the restock gives way to the shop popup.
            Click(restock, "buyButton");
            // The restock popup has been replaced, so Single() sees only the shop popup.
            GoToShopPopup goToShop = Assert.IsType<GoToShopPopup>(OpenPopups.Single());
            Click(goToShop, "cancelButton");
            TestGame.Frames(1);
            // Cancelling leaves no popup, the 500 untouched, and nothing bought.
            Assert.Empty(OpenPopups);
            Assert.Equal(500, Inv.SoftCurrency);
            Assert.Empty(Inv.Airplanes);
        }
    }

    [Fact]
    public void TheRestockExchangesDiamondsForTheShortfallAndBuys()
    {
        using (NewGame(500))
        {
            // Five diamonds cover the three the restock asks for.
            Inv.AddHardCurrency(5, false);
            Field<BuyButton>(ShopCard("FF18"), "buyButton").OnClick.Invoke();
            Click(OpenPopups.Single(), "buyButton");

            // 2,500 short at 1,000 a diamond: three diamonds, and the shortfall is credited before the price is paid.
            Assert.Equal(2, Inv.HardCurrency);
            // Traced: 500 + 2,500 credited − 3,000 price = 0 soft currency, and 5 − 3 = 2
            // diamonds.
            Assert.Equal(0, Inv.SoftCurrency);
            Assert.Equal(new[] { "FF18" }, Inv.Airplanes);
            Assert.Empty(OpenPopups);
        }
    }

    [Fact]
    public void TheSaleItemIsBoughtAtItsSalePriceAfterTheAdAndOnlyOnce()
    {
        using (NewGame())
        {
            // A game saved before this sale window (a new game waits for the next one).
            Inv.LatestAirplaneSaleTimestamp = 0;
            // The sale item is read before the purchase so its key and sale price can be compared
            // afterwards.
            AEStoreItem sale = AMCore.Instance.store.airplaneSaleManager.GetItemOnSale();
            Assert.NotNull(sale);
            int money = Inv.SoftCurrency;
            AirplaneShopItem card = ShopCard(sale.Storeid);
            BuyButton saleButton = Field<BuyButton>(card, "saleButton");
            Assert.True(saleButton.gameObject.activeSelf);
            // The sale button shows the item's sale price, not its normal price.
            Assert.Equal(sale.SoftCurrencySalePrice, (int)saleButton.SoftCurrencyPrice);

            saleButton.OnClick.Invoke();
            // The sale button opens the ad popup first; the purchase happens only after its watch
            // button is clicked and four frames have passed.
            AdSalePopup popup = Assert.IsType<AdSalePopup>(OpenPopups.Single());
            TestGame.Frames(1);
            Click(popup, "watchButton");
            TestGame.Frames(4);

            Assert.Equal(money - sale.SoftCurrencySalePrice, Inv.SoftCurrency);
            Assert.Equal(new[] { sale.Storeid }, Inv.Airplanes);
            // After one purchase there is no item on sale and the sale button is hidden, so the
            // sale cannot be bought twice.
            Assert.Null(AMCore.Instance.store.airplaneSaleManager.GetItemOnSale());
            Assert.False(saleButton.gameObject.activeSelf);
        }
    }

    // ---- 2. Manage the fleet ------------------------------------------------------------------------------------

    [Fact]
    public void SellingFromTheHangarPaysTheSellShareOfTheChosenAmount()
    {
        using (NewGame())
        {
            // Three buys of DH9B give one hangar card that shows 3x.
            BuyInShop("DH9B");
            BuyInShop("DH9B");
            BuyInShop("DH9B");
            int money = Inv.SoftCurrency;
            IdleAirplaneInventoryListItem card = HangarCard("DH9B");
            Assert.Equal("3x", Field<Text>(card, "amountText").text);

            Click(card, "sellButton");
            SellAmountPopup popup = Assert.IsType<SellAmountPopup>(OpenPopups.Single());
            // The amount starts at one; one plus click makes it two, priced at 2 × 1,000 × 0.75 =
            // 1,500.
            Click(popup, "plusButton");
            Assert.Equal("1,500", Field<Text>(popup, "priceText").text);
            Click(popup, "sellButton");
            TestGame.Frames(1);

            // Two of three at 75% of 1,000.
            Assert.Equal(money + 1500, Inv.SoftCurrency);
            Assert.Equal(new[] { "DH9B" }, Inv.Airplanes);
            // One of the three is left in the hangar, shown as 1x.
            Assert.Equal("1x", Field<Text>(HangarCard("DH9B"), "amountText").text);
            Assert.Empty(OpenPopups);
        }
    }

    [Fact]
    public void TheSellAmountStaysBetweenOneAndTheOwnedCount()
    {
        using (NewGame())
        {
            BuyInShop("DH9B");
            Click(HangarCard("DH9B"), "sellButton");
            SellAmountPopup popup = (SellAmountPopup)OpenPopups.Single();
            // With one airplane owned, the plus click keeps the amount at 1, and the two minus
            // clicks cannot take it below 1.
            Click(popup, "plusButton");
            Click(popup, "minusButton");
            Click(popup, "minusButton");
            Assert.Equal("1x", Field<Text>(popup, "amountText").text);
            // The plus button is disabled once the amount equals the number owned.
            Assert.False(Field<Button>(popup, "plusButton").interactable);
            Click(popup, "cancelButton");
            // Cancelling sells nothing, so the airplane stays in the inventory.
            Assert.Equal(new[] { "DH9B" }, Inv.Airplanes);
        }
    }

    [Fact]
    public void TheInventoryListsFlyingAirplanesAndTheInspectorControlsTheSelectedOne()
    {
        using (NewGame())
        {
            AirplaneWO plane = FlyRoute("DH9B", "AMS", "LON");
            Click(Ui.HudView, "airplaneInventoryButton");
            Click(Ui.InventoryView, "airplaneTabButton");
            TestGame.Frames(1);
            // Only active rows count; exactly one must be shown, and it must hold the airplane
            // that is flying.
            AirplaneInventoryListItem row = Ui.InventoryView.GetComponentsInChildren<AirplaneInventoryListItem>(true).Single(r => r.gameObject.activeSelf);
            Assert.Same(plane, row.Airplane);

            AMCore.Instance.worldInputManager.SelectAirplane(plane);
            TestGame.Frames(1);
            AirplaneInspectorView inspector = Ui.AirplaneInspectorView;
            Assert.Same(plane, inspector.AirplaneWO);
            // Selecting the airplane opens its inspector and closes the inventory.
            Assert.False(Ui.InventoryView.IsOpen);
            // A DH9B on a new route starts with no passengers on board and room for four.
            Assert.Equal("0/4", Field<Text>(Field<AirplaneInspectorStatsView>(inspector, "statsView"), "passengerText").text);
            // Two destination entries, one for each airport of the AMS–LON route.
            Assert.Equal(2, Field<List<AirplaneInspectorDestinationItem>>(Field<AirplaneInspectorDestinationView>(inspector, "destinationView"), "items").Count);

            // The boarding toggle: wait for a full plane.
            AirplaneInspectorControlsView controls = Field<AirplaneInspectorControlsView>(inspector, "controlsView");
            // The toggle reacts on pointer down; a null event is passed because the handler is
            // called directly here.
            Field<TouchDownButton>(controls, "ToggleAirplaneBehaviourButton").OnPointerDown(null);
            Assert.Equal(AirplaneBordingPriority.maxCapacity, plane.BordingPriority);

            // Back to the hangar, after the confirmation.
            Click(controls, "RemovePlaneButton");
            // The removal waits for the confirmation popup's button.
            Click(Assert.IsType<ConfirmActionPopup>(OpenPopups.Single()), "button");
            Assert.Empty(AMCore.Instance.worldData.airplanes);
            Assert.Equal(new[] { "DH9B" }, Inv.Airplanes);
            // Removing the only airplane on the route also removes the connection from Amsterdam.
            Assert.Empty(Airport("AMS").Connections);
        }
    }

    // ---- 3. Create a route --------------------------------------------------------------------------------------

    [Fact]
    public void TheRouteWizardPutsTheAirplaneOnANewConnectionBothWays()
    {
        using (NewGame())
        {
            BuyInShop("DH9B");
            UseFromHangar("DH9B");
            Assert.True(Wizard.isEnabled);
            // The game clock is paused while the wizard is open.
            Assert.True(GameTime.IsPaused);
            ConnectionData created = null;
            // The handler receives both directions; only the first is kept, and it must be the AMS
            // to LON connection.
            AMCore.Instance.controllers.airports.OnConnectionsCreated += (ab, ba) => created = ab;

            Tap("AMS", "LON");
            Assert.Equal(new[] { "AMS", "LON" }, Wizard.routeAirports.Select(a => a.Key));
            Click(Ui.RouteWizardView, "confirmButton");
            TestGame.Frames(10, 0.2f);

            AirplaneWO plane = AMCore.Instance.worldData.airplanes.Single();
            Assert.Equal("DH9B", plane.mySharedInfo.Key);
            Assert.Equal(new[] { "AMS", "LON" }, plane.DestinationKeys);
            // The airplane starts at the first airport tapped.
            Assert.Equal("AMS", plane.CurrentAirportKey);
            Assert.Empty(Inv.Airplanes);
            Assert.Equal("LON", Airport("AMS").Connections.Single().DestinationKey);
            Assert.Equal("AMS", Airport("LON").Connections.Single().DestinationKey);
            Assert.Same(Airport("AMS").Connections.Single(), created);
            Assert.Equal("LON", Airport("AMS").Connections.Single().Gate.DestinationKey);
            // Each way starts as popular as its destination allows.
            Assert.Equal(Airport("LON").GetPopularitySlots(), Airport("AMS").Connections.Single().PopularityPoints);
            Assert.Equal(Airport("AMS").GetPopularitySlots(), Airport("LON").Connections.Single().PopularityPoints);
            // Confirming closes the wizard and resumes the clock.
            Assert.False(GameTime.IsPaused);
            Assert.False(Wizard.isEnabled);
        }
    }

    [Fact]
    public void TheWizardRefusesAnAirportOutOfRangeOrWithoutATerminal()
    {
        // The extra money pays for New York's and Paris's landing rights as well as London's.
        using (NewGame(10000))
        {
            BuyAirport("NYC");
            BuyAirport("PAR");
            BuyInShop("DH9B");
            UseFromHangar("DH9B");
            List<RouteWizard.ErrorType> errors = null;
            // The errors kept are those of the most recent tap, so each assertion below checks
            // only the last airport tapped.
            Wizard.OnAirportTapped += a => errors = a.negativeFeedback;

            Tap("AMS", "NYC");
            Assert.Contains(RouteWizard.ErrorType.outOfrange, errors);
            // Paris is in range but has no terminal, so only that error is reported for it.
            Tap("PAR");
            Assert.Contains(RouteWizard.ErrorType.noTerminals, errors);
            Assert.DoesNotContain(RouteWizard.ErrorType.outOfrange, errors);
            Tap("LON");
            Assert.Empty(errors);
            // The refused airports are not added, so the route is Amsterdam then London.
            Assert.Equal(new[] { "AMS", "LON" }, Wizard.routeAirports.Select(a => a.Key));
        }
    }

    [Fact]
    public void CancellingTheWizardLeavesTheAirplaneInTheHangar()
    {
        using (NewGame())
        {
            BuyInShop("DH9B");
            UseFromHangar("DH9B");
            Tap("AMS", "LON");
            Click(Ui.RouteWizardView, "cancelButton");
            TestGame.Frames(10, 0.2f);

            // Nothing is placed: no airplane flies, no connection exists, and the airplane remains
            // in the hangar.
            Assert.Empty(AMCore.Instance.worldData.airplanes);
            Assert.Empty(Airport("AMS").Connections);
            Assert.Equal(new[] { "DH9B" }, Inv.Airplanes);
            Assert.False(Wizard.isEnabled);
            Assert.False(GameTime.IsPaused);
            // Cancelling returns to the inventory that the Use button came from, with the clock
            // running again.
            Assert.True(Ui.InventoryView.IsOpen);
        }
    }

    // ---- 4. Flights, passengers and money -----------------------------------------------------------------------

    [Fact]
    public void FlightsCarryPassengersAndMoneyChangesByTicketsFuelAndPenalties()
    {
        using (NewGame())
        {
            AirplaneWO plane = FlyRoute("DH9B", "AMS", "LON");
            Dictionary<ChangeSoftCurrencyType, int> booked = new Dictionary<ChangeSoftCurrencyType, int>();
            // Every soft currency change is summed by its type, so tickets, fuel and penalties can
            // each be compared with the flight history.
            Inv.OnSoftCurrencyChanged += (i, amount, type) => booked[type] = (booked.ContainsKey(type) ? booked[type] : 0) + amount;
            int money = Inv.SoftCurrency;
            HashSet<AirplaneState> states = new HashSet<AirplaneState>();
            GameTime.SetFastForward();
            List<FlightData> flights = null;
            // At most 4,000 frames; the loop stops once two flights are recorded and the airplane
            // is idle again, which takes it through a round trip.
            for (int i = 0; i < 4000; i++)
            {
                TestGame.Frames(1);
                states.Add(plane.State);
                flights = AMCore.Instance.historyManager.GetHistoryByPlaneId(plane.ID, 100);
                if (flights.Count >= 2 && plane.State == AirplaneState.idle) break;
            }

            Assert.True(flights.Count >= 2, "flights: " + flights.Count);
            // xUnit's Subset checks that every listed state is in the set of states seen, so each
            // phase of a flight must have occurred at least once.
            Assert.Subset(states, new HashSet<AirplaneState> { AirplaneState.atGate, AirplaneState.taxiToRunway, AirplaneState.isDeparting,
                AirplaneState.isFlying, AirplaneState.isLanding, AirplaneState.atDropOff });
            Assert.True(flights.Sum(f => f.amountOfPassengers) > 0);
            // The return leg London to Amsterdam must be among the flights.
            Assert.Contains(flights, f => f.startAirport == "LON" && f.destinationAirport == "AMS");
            Assert.Equal(flights.Sum(f => f.income), booked[ChangeSoftCurrencyType.tickets]);
            Assert.Equal(-flights.Sum(f => f.fuelCost), booked[ChangeSoftCurrencyType.fuel]);
            // A fuel penalty may never be booked, so a missing entry counts as zero.
            Assert.Equal(-flights.Sum(f => f.penaltyCost), booked.ContainsKey(ChangeSoftCurrencyType.fuelPenalty) ? booked[ChangeSoftCurrencyType.fuelPenalty] : 0);
            Assert.True(flights.Sum(f => f.income) > 0 && flights.Sum(f => f.fuelCost) > 0);
            // The start money plus every booked change equals the money now, so no change happened
            // outside the handler.
            Assert.Equal(money + booked.Values.Sum(), Inv.SoftCurrency);
        }
    }

    [Fact]
    public void AWornAirplaneIsRepairedAtAHangarAndPaysForIt()
    {
        using (NewGame())
        {
            AirplaneWO plane = FlyRoute("DH9B", "AMS", "LON");
            int maintenance = 0;
            Inv.OnSoftCurrencyChanged += (i, amount, type) => { if (type == ChangeSoftCurrencyType.maintenance) maintenance += amount; };
            // Setting health to 60 wears the airplane; the loop then runs until it has been seen
            // at maintenance and is idle again, or 3,000 frames pass.
            plane.Health = 60f;
            GameTime.SetFastForward();
            bool repaired = false;
            float landing = 0f;
            for (int i = 0; i < 3000 && !(repaired && plane.State == AirplaneState.idle); i++)
            {
                TestGame.Frames(1);
                repaired |= plane.State == AirplaneState.atMaintenance;
                // The last non-zero landing duration is kept; it is what the worn airplane's
                // landing took.
                if (plane.State == AirplaneState.isLanding && plane.StateDuration > 0f) landing = plane.StateDuration;
            }

            Assert.True(repaired);
            // Worn, it lands slower.
            AirplaneStateSettings settings = AMCore.Instance.settings.airplaneState;
            // The landing lasts the normal landing duration times the damaged multiplier from the
            // airplane state settings.
            Assert.Equal(settings.stateProgressions[AirplaneState.isLanding].duration * settings.cruisingDurationDamagedMultiplier, landing);
            Assert.Equal(plane.mySharedInfo.MaxHealth, plane.Health);
            FlightData flight = AMCore.Instance.historyManager.GetHistoryByPlaneId(plane.ID, 1).Single();
            Assert.True(flight.maintenanceCost > 0);
            // The flight's maintenance cost is booked as one negative change of the same size.
            Assert.Equal(-flight.maintenanceCost, maintenance);
        }
    }

    // Flies AMS-LON in the jet era, with snow in London until the airplane has ice, until done; the states it went through.
    static AirplaneState[] FlyIntoLondonSnow(AirplaneWO plane, Func<bool> done)
    {
        AMCore.Instance.gameLayerManager.CurrentEra = Era.Jet;
        List<AirplaneState> states = new List<AirplaneState>();
        GameTime.SetFastForward();
        for (int i = 0; i < 4000 && !done(); i++)
        {
            // Snow is set again on every frame until the airplane has ice, so it cannot clear
            // before the airplane lands.
            if (plane.AmountOfIce == 0f) AMCore.Instance.weatherManager.airportSetWeatherCondition(Airport("LON"), WeatherCondition.snow, false);
            TestGame.Frames(1);
            // Only changes of state are recorded, so each phase appears once in a row.
            if (states.Count == 0 || states.Last() != plane.State) states.Add(plane.State);
        }
        // The result starts at the last landing; if no landing occurred, LastIndexOf gives −1,
        // Skip of a negative count skips nothing, and the whole list is returned.
        return states.Skip(states.LastIndexOf(AirplaneState.isLanding)).ToArray();
    }

    [Fact]
    public void AnAirplaneIcedByJetEraSnowIsDeicedAtAStationForFree()
    {
        using (NewGame())
        {
            // In London's airport layer the classic hangar is sold for a modern one with a de-icing station.
            GameLayerManager layers = AMCore.Instance.gameLayerManager;
            Airport layer = AMCore.Instance.airportManager;
            AMCore.Instance.worldInputManager.SelectAirport(Airport("LON"), true);
            Ui.AirportInspectorView.ZoomButton.onClick.Invoke();
            // Up to 600 frames, until the airport layer is current and no transition is running.
            for (int i = 0; i < 600 && (layers.currentGameLayer != GameLayerType.airport || layers.transitionBusy); i++) TestGame.Frames(1, 0.1f);
            // London's old hangar is deleted, and the deletion is confirmed in the entity view.
            layer.entities.Single(e => e.airportEntityWO.myData.airportEntityType == AirportEntityType.hangarOld).OnDeleteEntity();
            Click(Ui.AirportEntityView, "confirmButton");
            foreach (AirportEntityType type in new[] { AirportEntityType.hangarModern, AirportEntityType.hangarModernDeicingStation })
            {
                // Each placement request must return null before its confirm is clicked; the
                // modern hangar is placed before the de-icing station.
                Assert.Null(layer.RequestBuildingPlacement(type));
                Click(Ui.AirportEntityView, "confirmButton");
            }
            Click(Ui.AirportInspectorView, "BackButton");
            for (int i = 0; i < 600 && (layers.currentGameLayer != GameLayerType.world || layers.transitionBusy); i++) TestGame.Frames(1, 0.1f);

            AirplaneWO plane = FlyRoute("DH9B", "AMS", "LON");
            List<ChangeSoftCurrencyType> booked = new List<ChangeSoftCurrencyType>();
            // Only changes booked while the airplane is at de-icing are kept, so an empty list
            // shows the de-icing cost nothing.
            Inv.OnSoftCurrencyChanged += (i, amount, type) => { if (plane.State == AirplaneState.atDeicing) booked.Add(type); };
            float ice = 0f;
            // The run ends once ice has been seen, the ice is gone again, and the airplane is
            // idle; ice keeps the most ice seen.
            AirplaneState[] states = FlyIntoLondonSnow(plane, () => (ice = Mathf.Max(ice, plane.AmountOfIce)) > 0f && plane.AmountOfIce == 0f && plane.State == AirplaneState.idle);

            Assert.True(ice >= AMCore.Instance.settings.airplaneState.deicingAmountThreshold, "ice: " + ice);
            // After drop off the airplane taxis to the station and is de-iced before it goes idle
            // in London.
            Assert.Equal(new[] { AirplaneState.isLanding, AirplaneState.taxiToDropOff, AirplaneState.atDropOff, AirplaneState.taxiToDeicing,
                AirplaneState.atDeicing, AirplaneState.idle }, states);
            Assert.Equal("LON", plane.CurrentAirportKey);
            Assert.Empty(booked);
        }
    }

    [Fact]
    public void WithoutAStationAnIcedAirplaneGoesIdleIcedAndItsAirportAsksForOne()
    {
        using (NewGame())
        {
            AirplaneWO plane = FlyRoute("DH9B", "AMS", "LON");
            AirplaneState[] states = FlyIntoLondonSnow(plane, () => plane.AmountOfIce > 0f && plane.State == AirplaneState.idle);

            // With no station the airplane goes straight from drop off to idle and keeps its ice.
            Assert.Equal(new[] { AirplaneState.isLanding, AirplaneState.taxiToDropOff, AirplaneState.atDropOff, AirplaneState.idle }, states);
            Assert.True(AirplanesStateHelper.CheckNeedsDeicing(plane));
            Assert.True(GameStatsHelper.DoesAirportRequireDeicingBuilding(Airport("LON")));
            // Only London, where the iced airplane stands, asks for a de-icing building.
            Assert.False(GameStatsHelper.DoesAirportRequireDeicingBuilding(Airport("AMS")));
        }
    }

    // ---- 5. Tune a connection -----------------------------------------------------------------------------------

    // The route AMS-LON flown by a DH9B, selected: the connection inspector's gate view of AMS -> LON.
    static ConnectionInspectorGateView InspectRoute()
    {
        FlyRoute("DH9B", "AMS", "LON");
        // Selecting the route opens the connection inspector; two frames pass before its left gate
        // view is read.
        AMCore.Instance.worldInputManager.SelectAndGotoRoute("AMS", "LON");
        TestGame.Frames(2);
        Assert.True(Ui.ConnectionInspectorView.gameObject.activeSelf);
        return Field<ConnectionInspectorGateView>(Ui.ConnectionInspectorView, "leftGateView");
    }

    [Fact]
    public void TheConnectionInspectorSetsTheTicketPriceAndBuysABoost()
    {
        using (NewGame())
        {
            ConnectionInspectorGateView view = InspectRoute();
            ConnectionData connection = Airport("AMS").Connections.Single();
            // The slider value is the price indicator's enum value, and setting it changes the
            // connection's price straight away.
            Field<Slider>(view, "ticketPriceSlider").value = (float)TicketPriceIndicator.vip;
            Assert.Equal(TicketPriceIndicator.vip, connection.priceIndicator);

            // Free drinks: every waiting passenger is made happy, at 30 a passenger unit times 2.5 for the first era.
            PassengerBoosterVisualizer boosters = AMCore.Instance.visualizers.passengerBooster;
            GateWO gate = connection.Gate;
            // Passengers are counted by unit size, so the price below is per unit, not per
            // passenger.
            int units = gate.gatePassengers.GetList().Sum(p => p.UnitSize);
            Assert.True(units > 0);
            int money = Inv.SoftCurrency;
            Field<BuyButton>(view, "increaseHappinessButton").OnClick.Invoke();
            // 30 × 2.5 = 75 per unit; four units, for example, cost 300, truncated to an int.
            Assert.Equal(money - (int)(units * 75f), Inv.SoftCurrency);
            Assert.All(gate.gatePassengers.GetList(), p => Assert.Equal(300f, p.Happiness));
            Assert.False(boosters.CheckBoosterAvailability(PassengerBoosterVisualizer.PassengerBoosterType.present));

            // The gate management shows the boost replenishing (20 game seconds), then ready again.
            BuyButton boost = Field<BuyButton>(view, "increaseHappinessButton");
            Text timer = Field<Text>(boost.GetComponentInChildren<ConnectionInspectorGateManagementView>(), "timerText");
            TestGame.Frames(1);
            Assert.True(timer.gameObject.activeSelf);
            // While the boost replenishes its timer shows and the button cannot be pressed.
            Assert.False(boost.Button.interactable);
            GameTime.SetFastForward();
            // A hundred fast-forwarded frames are enough for the replenish time to pass, hiding
            // the timer again.
            TestGame.Frames(100);
            Assert.False(timer.gameObject.activeSelf);
            Assert.True(boosters.CheckBoosterAvailability(PassengerBoosterVisualizer.PassengerBoosterType.present));
        }
    }

    [Fact]
    public void AnUnaffordableBoostOffersTheRestockAndChangesNothing()
    {
        using (NewGame())
        {
            ConnectionInspectorGateView view = InspectRoute();
            GateWO gate = Airport("AMS").Connections.Single().Gate;
            // Subtracting the current balance leaves exactly zero money.
            Inv.ChangeSoftCurrency(-Inv.SoftCurrency);
            int units = gate.gatePassengers.GetPassengerUnits();

            Field<BuyButton>(view, "decreaseOccupancyButton").OnClick.Invoke();
            // With no money the occupancy boost opens the restock popup instead of acting.
            Assert.IsType<RestockPopup>(OpenPopups.Single());
            TestGame.Frames(3);
            Assert.Equal(units, gate.gatePassengers.GetPassengerUnits());
            Assert.Equal(0, Inv.SoftCurrency);
            // Three frames later the gate keeps its passenger units, the money stays at zero and
            // the sleep boost is still available.
            Assert.True(AMCore.Instance.visualizers.passengerBooster.CheckBoosterAvailability(PassengerBoosterVisualizer.PassengerBoosterType.sleep));
        }
    }

    [Fact]
    public void CheaperTicketsDrawMorePassengersAndDearerOnesFewer()
    {
        using (NewGame())
        {
            ConnectionInspectorGateView view = InspectRoute();
            // The clock is paused so that only the direct UpdateGameTime calls below move
            // passengers.
            GameTime.Pause();
            PassengersController passengers = AMCore.Instance.controllers.passengers;
            // An empty gate, so that the wave generator isn't held back by a crowd.
            foreach (PassengerWO p in Airport("AMS").Connections.Single().Gate.gatePassengers.GetList().ToArray()) passengers.RemovePassengerWO(p);

            // The passengers the wave generator draws from Amsterdam in ten seconds at a ticket price.
            Func<TicketPriceIndicator, float> drawn = price =>
            {
                Field<Slider>(view, "ticketPriceSlider").value = (float)price;
                // CurrentFrame is set to UpdateInterval before each call, and the test relies on
                // that so the call runs the wave generator.
                passengers.CurrentFrame = passengers.UpdateInterval;
                // A call with zero seconds first sets the price's effect, so the count before is
                // taken at the new price.
                passengers.UpdateGameTime(GameTime.GlobalGameTime, 0f);
                float before = Airport("AMS").waveData.normalFloatCount;
                passengers.CurrentFrame = passengers.UpdateInterval;
                passengers.UpdateGameTime(GameTime.GlobalGameTime, 10f);
                // The rise in Amsterdam's normal wave count over the ten seconds is the amount
                // drawn.
                return Airport("AMS").waveData.normalFloatCount - before;
            };
            float normal = drawn(TicketPriceIndicator.normal);
            float cheap = drawn(TicketPriceIndicator.cheap);
            float vip = drawn(TicketPriceIndicator.vip);

            Assert.True(normal > 0);
            // Cheap tickets draw 1.4 times the normal amount and VIP tickets 0.6 times, checked to
            // three decimals; normal 5 gives cheap 7 and VIP 3.
            Assert.Equal(1.4f, cheap / normal, 3);
            Assert.Equal(0.6f, vip / normal, 3);
        }
    }

    [Fact]
    public void TheTicketPriceScalesTheIncomeOfAFlight()
    {
        using (NewGame())
        {
            AirplaneWO plane = FlyRoute("DH9B", "AMS", "LON");
            GameTime.SetFastForward();
            // Up to 2,000 frames, until the airplane stands at a gate with passengers on board, so
            // a trip can be priced.
            for (int i = 0; i < 2000 && !(plane.State == AirplaneState.atGate && plane.airplanePassengers.Count > 0); i++) TestGame.Frames(1);
            ConnectionData connection = plane.CurrentConnection;
            Assert.NotNull(connection);

            // Income and fuel for the current passengers are worked out at the normal price first.
            AirplanesStateHelper.CalcPassengerTicketsAndFuel(plane);
            int normal = plane.CurrentTripIncome, fuel = plane.CurrentTripExpense;
            connection.priceIndicator = TicketPriceIndicator.cheap;
            AirplanesStateHelper.CalcPassengerTicketsAndFuel(plane);
            // Cheap tickets earn 0.6 of the normal income, ±1 for rounding: 250 gives 150,
            // accepted from 149 to 151.
            Assert.InRange(plane.CurrentTripIncome, Mathf.RoundToInt(normal * 0.6f) - 1, Mathf.RoundToInt(normal * 0.6f) + 1);
            // The ticket price does not change the fuel cost of the trip.
            Assert.Equal(fuel, plane.CurrentTripExpense);
        }
    }
}
