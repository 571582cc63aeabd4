/*
 * These xUnit tests start the game through TestGame and drive it by invoking the same button
 * handlers and manager calls that taps would. They then check the world data, the airport layer,
 * the inventory and the currencies. The static helpers reach the game's singletons through
 * AMCore.Instance, so every test works on the game started in its own using block. Press and Buy
 * first run one frame so that work deferred by the previous step can finish. RunUntil advances
 * game time until layer transitions and template rebuilds settle. Several expectations rest on the
 * starting data, in which Amsterdam already has buildings and Paris has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Airports, the airport layer, buildings and the tech tree, from the start into GameScene and through the
// handlers that the game's buttons and taps call.
public class AirportJobsTests
{
    /// <summary>
    /// These properties read AMCore.Instance again on every access, so they also see the game that
    /// game.Boot() restarts in the resume test.
    /// </summary>
    static UI Ui { get { return AMCore.Instance.UI; } }
    static GameLayerManager Layers { get { return AMCore.Instance.gameLayerManager; } }
    static InventoryData Inventory { get { return AMCore.Instance.inventoryData; } }
    static Airport AirportLayer { get { return AMCore.Instance.airportManager; } }
    static AirportWO World(string key) { return AMCore.Instance.worldData.GetAirportByKey(key); }

    // A tap on a button of a view (its placeholder child is named after the view's field), a frame after the last one.
    static void Press(Component view, string button)
    {
        // transform.Find returns null when no child has that name, so a misnamed button fails here
        // with a null reference rather than being skipped.
        TestGame.Frames(1);
        view.transform.Find(button).GetComponent<Button>().onClick.Invoke();
    }

    // A tap on the buy button of a card.
    static void Buy(Component card)
    {
        TestGame.Frames(1);
        // The true argument includes inactive children, so the buy button is found even when its
        // object is hidden.
        card.GetComponentInChildren<BuyButton>(true).OnClick.Invoke();
    }

    /// <summary>
    /// Last throws InvalidOperationException when no object of the type exists, so a popup that
    /// failed to open fails the test at this call.
    /// </summary>
    static T Open<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>().Last(); }

    // Runs frames of 0.1 s (game time moves) until done, at most 60 s.
    static void RunUntil(Func<bool> done)
    {
        // 600 frames of 0.1 s make the 60 s limit. The condition is checked before each frame, so
        // an already true condition costs no frames. The assert checks it once more after the
        // loop.
        for (int i = 0; i < 600 && !done(); i++) TestGame.Frames(1, 0.1f);
        Assert.True(done(), "timed out");
    }

    /// <summary>
    /// Requiring transitionBusy to be false stops waits only after the switch to that layer has
    /// fully finished.
    /// </summary>
    static bool Idle(GameLayerType layer) { return Layers.currentGameLayer == layer && !Layers.transitionBusy; }

    // A tap on the airport's pin, then the inspector's zoom button.
    static void ZoomInto(string key)
    {
        // Selecting the airport opens its inspector, and the zoom button's handler is then invoked
        // directly, without waiting a frame.
        AMCore.Instance.worldInputManager.SelectAirport(World(key), true);
        Ui.AirportInspectorView.ZoomButton.onClick.Invoke();
        RunUntil(() => Idle(GameLayerType.airport));
    }

    // Paris, bought from its inspector: an airport with no buildings yet.
    static void BuyParisAndZoomIn()
    {
        // Exactly the store price is added, so the purchase goes through without the restock
        // popup.
        Inventory.ChangeSoftCurrency(Price("PAR"));
        AMCore.Instance.worldInputManager.SelectAirport(World("PAR"), true);
        Ui.AirportInspectorView.BuyButton.OnClick.Invoke();
        ZoomInto("PAR");
    }

    // The shop's price and the shared info of an item, as the data of the start gives them.
    static int Price(string storeId) { return AMCore.Instance.store.library.GetAssetByStoreId(storeId).SoftCurrencyPrice; }
    static int HardPrice(string storeId) { return AMCore.Instance.store.library.GetAssetByStoreId(storeId).HardCurrencyPrice; }
    /// <summary>
    /// Find returns the first shared info of that type, or null when none matches.
    /// </summary>
    static AirportEntitySharedInfo Info(AirportEntityType type) { return AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find(i => i.EntityType == type); }

    static string[] Entities(string key)
    {
        // Each entity becomes a string such as "terminalOld@area_terminal_2/slot_main", so tests
        // can compare placements as plain string arrays.
        return World(key).GetAllAirportEntities(true).Select(e => e.myData.airportEntityType + "@" + e.myData.areaName + "/" + e.myData.slotName).ToArray();
    }

    /// <summary>
    /// This reads the first Text component, including inactive ones, under the most recently found
    /// error alert.
    /// </summary>
    static string Alert() { return Open<ErrorAlertItem>().GetComponentInChildren<Text>(true).text; }

    [Fact]
    public void ZoomingIntoAnAirportBuildsItsLayerItsNextButtonGoesOnAndItsBackButtonReturns()
    {
        using (new TestGame())
        {
            // Paris is bought first so two airports are owned and the Next button has another
            // airport to move to.
            Inventory.ChangeSoftCurrency(Price("PAR"));
            AMCore.Instance.worldInputManager.SelectAirport(World("PAR"), true);
            Ui.AirportInspectorView.BuyButton.OnClick.Invoke();
            ZoomInto("AMS");
            Assert.Same(World("AMS"), Layers.currentAirportWorldObject);
            // The areas come back in this order, so AirportLayer.areas[0] is the first terminal
            // area and areas[1] the second.
            Assert.Equal(new[] { "area_terminal_1", "area_terminal_2", "area_runway_1", "area_atc_1", "area_maintenance_hangar_1" },
                AirportLayer.areas.Select(a => a.name).ToArray());
            Area terminal = AirportLayer.areas[0];
            // The first terminal area holds one main slot, two gate slots and one upgrade slot,
            // and its main slot accepts only terminalOld.
            Assert.Equal(new[] { SlotType.main, SlotType.gate, SlotType.gate, SlotType.upgrade }, terminal.slots.Select(s => s.slotType).ToArray());
            Assert.Equal(new[] { AirportEntityType.terminalOld }, terminal.GetMainSlot().compatibleBuildings.ToArray());
            // Every stored entity gets exactly one component, and each one sits on the transform
            // of the slot named in its own data.
            Assert.Equal(Entities("AMS").Length, AirportLayer.entities.Count);
            Assert.All(AirportLayer.entities, e => Assert.Same(e.mySlot, AirportLayer.areas.Single(a => a.name == e.airportEntityWO.myData.areaName)
                .slots.Single(x => x.name == e.airportEntityWO.myData.slotName).transform));

            // The owned airports by longitude: Paris comes after Amsterdam, round the end.
            Press(Ui.AirportInspectorView, "NextButton");
            RunUntil(() => Layers.currentAirportWorldObject == World("PAR") && !Layers.transitionBusy);
            Assert.Equal(GameLayerType.airport, Layers.currentGameLayer);
            // Paris has no buildings, so an empty entity list shows the layer was rebuilt for the
            // new airport.
            Assert.Empty(AirportLayer.entities);

            Press(Ui.AirportInspectorView, "BackButton");
            RunUntil(() => Idle(GameLayerType.world));
            // The true argument includes inactive objects, so every slot renderer, hidden or not,
            // must be disabled once the world layer is back.
            Assert.All(AirportLayer.airportSlotsGO.GetComponentsInChildren<Renderer>(true), r => Assert.False(r.enabled));
        }
    }

    [Fact]
    public void AResumedWorldGivesItsAirportsAndAirplanesTheirComponents()
    {
        using (TestGame game = new TestGame())
        {
            // The airplane is parked at AMS and saved under the resume key, so the next Boot loads
            // it from storage.
            AirplaneWO plane = AMCore.Instance.controllers.airplanes.CreateNewAirplaneWO("DH9B");
            AMCore.Instance.controllers.airplanes.ResetAirplaneState(plane, "AMS");
            DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", false);

            List<string> errors = new List<string>();
            Action<string, string> log = (level, text) => { if (level == "Exception") errors.Add(text); };
            // Only messages logged at the "Exception" level during the boot are collected. The
            // finally block removes the handler even when Boot throws.
            UnityEngine.StandIn.Host.LogMessage += log;
            try { game.Boot(); }
            finally { UnityEngine.StandIn.Host.LogMessage -= log; }
            Assert.True(AMCore.Instance.worldPopulator.IsComplete);
            Assert.DoesNotContain(errors, e => e.Contains("AirplaneComponent") || e.Contains("AirportComponent"));
            // Assert.Single returns the one resumed airplane. Its component must point back to it
            // and must have its "body" child built.
            AirplaneWO resumed = Assert.Single(AMCore.Instance.worldData.airplanes);
            AirplaneComponent component = Assert.IsType<AirplaneComponent>(resumed.myComponent);
            Assert.Same(resumed, component.myAirplaneWO);
            Assert.NotNull(component.transform.Find("body"));
            Assert.All(AMCore.Instance.worldData.airports, a => Assert.Same(a, a.myComponent.myAirportWO));
        }
    }

    [Fact]
    public void APlaneThatLandsAndTaxisToAGateGetsAWalkablePathToIt()
    {
        using (new TestGame())
        {
            // The airport layer must be showing, because the path search uses the entities of the
            // current airport layer.
            Assert.True(Layers.GotoAirportLayer("AMS"));
            RunUntil(() => Idle(GameLayerType.airport));

            // The simulation's steps of a plane from London landing at Amsterdam.
            AirplanesController planes = AMCore.Instance.controllers.airplanes;
            AirplaneWO plane = planes.CreateNewAirplaneWO("DH9B");
            planes.ResetAirplaneState(plane, "LON");
            plane.CurrentDestinationKey = "AMS";
            planes.ChangeState(plane, AirplaneState.isLanding);
            AStarManager paths = AMCore.Instance.airportPopulator.aStarManager;
            // Entering isLanding registers exactly one L2Airplane with the path manager. Its
            // runway start is the runway's landing dummy.
            L2Airplane l2 = Assert.Single(paths.airplanes);
            Assert.Same(plane, l2.myAirplaneWO);
            AirportEntity runway = AirportLayer.entities.Single(e => e.airportEntityWO.mySharedInfo.EntityFunction == AirportEntityFunction.runway);
            Assert.Same(runway.transform.Find("dummy_runway_start_land"), l2.currentRunwayStart);

            plane.CurrentAirportKey = "AMS";
            planes.ChangeState(plane, AirplaneState.taxiToGate);
            // The destination chosen by taxiToGate is the dummy_grid child of one gate's slot, and
            // this finds which gate that is.
            AirportEntity gate = AirportLayer.entities.Single(e => e.airportEntityWO is GateWO && e.mySlot.Find("dummy_grid") == l2.destinationEntity);
            // The path must run from the runway start's grid point to the gate's grid point.
            Assert.Equal(paths.getTransformGridPoint(l2.currentRunwayStart), new Vector2(l2.path[0].x, l2.path[0].y));
            Assert.Equal(paths.getAirportEntityGridPoint(gate), new Vector2(l2.path.Last().x, l2.path.Last().y));
            Assert.All(l2.path, n => Assert.True(n.walkable));
            // Neighbouring nodes differ by at most one in both x and y, so the path moves in
            // single straight or diagonal grid steps.
            for (int i = 1; i < l2.path.Count; i++)
                Assert.True(Math.Abs(l2.path[i].x - l2.path[i - 1].x) <= 1 && Math.Abs(l2.path[i].y - l2.path[i - 1].y) <= 1);
        }
    }

    [Fact]
    public void BuyingAnAirportFromTheInspectorOwnsItAndSellingItPaysHalfBack()
    {
        using (new TestGame())
        {
            Inventory.ChangeSoftCurrency(5000);
            int price = Price("PAR");
            AMCore.Instance.worldInputManager.SelectAirport(World("PAR"), true);
            AirportInspectorView inspector = Ui.AirportInspectorView;
            // The inspector's buy button shows the store price that the purchase then takes.
            Assert.Equal(price, inspector.BuyButton.SoftCurrencyPrice);

            inspector.BuyButton.OnClick.Invoke();
            Assert.True(World("PAR").Owned);
            Assert.Equal(5000 - price, Inventory.SoftCurrency);
            Assert.True(inspector.SellButton.gameObject.activeSelf);

            inspector.SellButton.onClick.Invoke();
            Press(Open<SellConfirmPopup>(), "sellButton");
            Assert.False(World("PAR").Owned);
            // The refund is half of the airport's own Price, using integer division; for example,
            // a Price of 3001 pays back 1500.
            Assert.Equal(5000 - price + World("PAR").Price / 2, Inventory.SoftCurrency);
        }
    }

    [Fact]
    public void TooLittleMoneyOpensTheRestockPopupThatTradesDiamondsOrSendsToTheShop()
    {
        using (new TestGame())
        {
            // Money is 500 short of the price, so the purchase opens the restock popup instead of
            // buying.
            Inventory.ChangeSoftCurrency(Price("PAR") - 500);
            AMCore.Instance.worldInputManager.SelectAirport(World("PAR"), true);
            Ui.AirportInspectorView.BuyButton.OnClick.Invoke();
            Assert.False(World("PAR").Owned);
            Assert.True(Ui.PopupContainerView.ArePopupsOpen);
            Press(Open<RestockPopup>(), "buyButton");   // 500 short needs 1 diamond; there is none
            Assert.NotNull(Open<GoToShopPopup>());
            Assert.False(World("PAR").Owned);
            // Neither the refused trade nor the shop popup changes the soft currency.
            Assert.Equal(Price("PAR") - 500, Inventory.SoftCurrency);

            Inventory.AddHardCurrency(1, false);
            Ui.AirportInspectorView.BuyButton.OnClick.Invoke();
            Press(Open<RestockPopup>(), "buyButton");
            Assert.True(World("PAR").Owned);
            // With one diamond, the trade and the purchase both go through, and both currencies
            // end at zero.
            Assert.Equal(0, Inventory.SoftCurrency);
            Assert.Equal(0, Inventory.HardCurrency);
        }
    }

    [Fact]
    public void ABuildingBoughtInTheShopIsPlacedOnItsSlotCountsInTheStatsAndIsSold()
    {
        using (new TestGame())
        {
            Inventory.ChangeSoftCurrency(5000);
            ZoomInto("AMS");
            Press(Ui.HudView, "buildingInventoryButton");
            Press(Ui.BuildingInventoryView, "shopButton");
            // The shop card is chosen by its store id, which is also the id the inventory stores.
            BuildingShopItem terminal = Ui.BuildingShopView.GetComponentsInChildren<BuildingShopItem>().Single(i => i.StoreDataObject.Storeid == "terminalOld");
            Buy(terminal);
            Assert.Equal(new[] { "terminalOld" }, Inventory.Buildings);
            Assert.Equal(5000 - Price("terminalOld"), Inventory.SoftCurrency);
            Press(Ui.BuildingShopView, "CloseButton");

            BuildingInventoryListItem item = Ui.BuildingInventoryView.GetComponentsInChildren<BuildingInventoryListItem>()
                .Single(i => i.Building != null && i.Building.EntityType == AirportEntityType.terminalOld);
            // The use button starts placement, which switches the airport camera to placement
            // mode.
            Press(item, "useButton");
            Assert.Equal(CameraMode.PLACEMENT, AMCore.Instance.controllers.airportCamera.cameraMode);
            // The ten frames after confirming give the placement time to finish before the counts
            // are read.
            Press(Ui.AirportEntityView, "confirmButton");   // snapped to the free terminal slot
            TestGame.Frames(10);
            Assert.Empty(Inventory.Buildings);
            // Placing the terminal also places a terminalGateOld on each of its two gate slots.
            Assert.Equal(new[] { "terminalOld@area_terminal_2/slot_main", "terminalGateOld@area_terminal_2/slot_gate_1",
                "terminalGateOld@area_terminal_2/slot_gate_2" }, Entities("AMS").Where(e => e.Contains("area_terminal_2")).ToArray());
            // Six entities stand at the start, and the placed terminal adds three.
            Assert.Equal(6 + 3, AirportLayer.entities.Count);
            Assert.True(AirportLayer.areas[1].GetMainSlot().occupied);
            // The expected value is the base plus twice the terminal's increment; for example, a
            // base of 4 and an increment of 2 give 8.
            int popularity = World("AMS").BasePopularitySlots + 2 * Info(AirportEntityType.terminalOld).PopularitySlotsInc;
            Assert.Equal(popularity, World("AMS").GetPopularitySlots());

            AirportEntity placed = AirportLayer.entities.Single(e => e.airportEntityWO is TerminalWO && e.airportEntityWO.myData.areaName == "area_terminal_2");
            // Starting the SelectEntity coroutine does what a tap on the building would do,
            // selecting it so the entity view's sell button applies to it.
            AMCore.Instance.controllers.airportCamera.StartCoroutine(AirportHelper.SelectEntity(placed));   // a tap on it
            Press(Ui.AirportEntityView, "sellButton");
            Press(Ui.AirportEntityView, "confirmButton");
            float sold = Info(AirportEntityType.terminalOld).Price + 2 * Info(AirportEntityType.terminalGateOld).Price;
            // The sale pays 75% of the terminal's price plus both gate prices, truncated by the
            // int cast; for example, 1000 + 2 × 200 = 1400 pays 1050.
            Assert.Equal(5000 - Price("terminalOld") + (int)(sold * 0.75f), Inventory.SoftCurrency);
            Assert.DoesNotContain(Entities("AMS"), e => e.Contains("area_terminal_2"));
            Assert.Equal(6, AirportLayer.entities.Count);
            Assert.False(AirportLayer.areas[1].GetMainSlot().occupied);
            Assert.Equal(popularity - Info(AirportEntityType.terminalOld).PopularitySlotsInc, World("AMS").GetPopularitySlots());
        }
    }

    [Fact]
    public void PlacementOffersOnlyAFreeSlotOfTheBuildingsKind()
    {
        using (new TestGame())
        {
            BuyParisAndZoomIn();
            AirportCameraController camera = AMCore.Instance.controllers.airportCamera;

            // An upgrade before its main building stands: refused, and the main building is named.
            Assert.Equal("hangarOld", AirportLayer.RequestBuildingPlacement(AirportEntityType.hangarOldRepairStation));
            Assert.Null(AirportHelper.placementObject);
            Assert.Equal(CameraMode.DEFAULT, camera.cameraMode);
            Assert.Contains(DictionaryDeserializer.GetText("BuildingTitle_hangarOld"), Alert());

            Assert.Null(AirportLayer.RequestBuildingPlacement(AirportEntityType.hangarOld));
            // The hangar snaps to the only hangar area of the empty airport.
            Assert.Equal("area_maintenance_hangar_1", AirportHelper.placementObject.GetComponent<DraggableObject>().myAirportEntityData.areaName);
            Press(Ui.AirportEntityView, "confirmButton");

            // The only hangar area is taken now.
            Assert.Null(AirportLayer.RequestBuildingPlacement(AirportEntityType.hangarOld));
            Assert.Null(AirportHelper.placementObject);
            Assert.Equal(DictionaryDeserializer.GetText("MainBuildingOccupiedError"), Alert());

            // An upgrade fits the upgrade slot of its main building's area only, not the terminals' upgrade slots.
            Assert.Contains(AirportEntityType.hangarOldRepairStation, AirportLayer.areas[0].slots.Single(s => s.slotType == SlotType.upgrade).compatibleBuildings);
            Assert.Null(AirportLayer.RequestBuildingPlacement(AirportEntityType.hangarOldRepairStation));
            AirportEntityData snapped = AirportHelper.placementObject.GetComponent<DraggableObject>().myAirportEntityData;
            Assert.Equal("area_maintenance_hangar_1/slot_upgrade_1", snapped.areaName + "/" + snapped.slotName);
            Press(Ui.AirportEntityView, "confirmButton");
            Assert.Equal(new[] { "hangarOld@area_maintenance_hangar_1/slot_main", "hangarOldRepairStation@area_maintenance_hangar_1/slot_upgrade_1" },
                Entities("PAR"));
            // Once its one matching slot is filled, no compatible slot remains for another repair
            // station.
            Assert.Empty(AirportLayer.GetCompatibleSlots(AirportEntityType.hangarOldRepairStation));
        }
    }

    [Fact]
    public void LayerSwitchesThatCannotRunAreRefused()
    {
        using (new TestGame())
        {
            // An unknown airport key is refused, and so is a switch to the world layer while it is
            // already showing.
            Assert.False(Layers.GotoAirportLayer("XYZ"));
            Assert.False(Layers.GotoWorldLayer());
            // Asking for the next airport from the world layer must not leave a transition
            // running.
            Layers.GotoNextAirport(World("LON"), 1, null);
            Assert.False(Layers.transitionBusy);

            Assert.True(Layers.GotoAirportLayer("AMS"));
            // While the switch to Amsterdam runs, further switches are refused, and the first
            // switch still completes.
            Assert.False(Layers.GotoAirportLayer("LON"));
            Assert.False(Layers.GotoWorldLayer());
            RunUntil(() => Idle(GameLayerType.airport));
            Assert.Same(World("AMS"), Layers.currentAirportWorldObject);
        }
    }

    [Fact]
    public void AnUpgradeFromTheShopsExpandedCardAndAPackGoToTheInventory()
    {
        using (new TestGame())
        {
            Inventory.ChangeSoftCurrency(5000);
            Inventory.AddHardCurrency(5, false);
            ZoomInto("AMS");
            // The shop view is shown directly here, not through the inventory's shop button.
            Ui.BuildingShopView.Show();
            BuildingShopItem hangar = Ui.BuildingShopView.GetComponentsInChildren<BuildingShopItem>().Single(i => i.StoreDataObject.Storeid == "hangarOld");
            // Expanding the hangar card opens an upgrade popup whose only card is the repair
            // station.
            Press(hangar, "expandItemButton");
            BuildingShopItem repair = Open<BuildingUpgradePopupView>().GetComponentsInChildren<BuildingShopItem>().Single();
            Assert.Equal("hangarOldRepairStation", repair.StoreDataObject.Storeid);
            Buy(repair);
            Assert.Equal(5000 - Price("hangarOldRepairStation"), Inventory.SoftCurrency);

            Press(Ui.BuildingShopView, "PacksButton");
            TestGame.Frames(2);
            // Pack items without a store item are left out, and exactly one filled pack is
            // expected.
            BuildingShopPackItem pack = Ui.BuildingShopView.GetComponentsInChildren<BuildingShopPackItem>().Single(i => i.StoreItem != null);
            Buy(pack);
            Assert.Equal(5 - HardPrice("buildingPackPioneer"), Inventory.HardCurrency);
            // The upgrade comes first, followed by the pack's three buildings in this order.
            Assert.Equal(new[] { "hangarOldRepairStation", "terminalOld", "runwaySand" }, Inventory.Buildings);
        }
    }

    [Fact]
    public void ABuildingSoldFromTheInventoryPaysItsSellPrice()
    {
        using (new TestGame())
        {
            // Two buildings of one kind share one list item, so the sell popup's plus button is
            // needed to sell both.
            Inventory.AddBuilding("runwaySand");
            Inventory.AddBuilding("runwaySand");
            ZoomInto("AMS");
            Press(Ui.HudView, "buildingInventoryButton");
            BuildingInventoryListItem item = Ui.BuildingInventoryView.GetComponentsInChildren<BuildingInventoryListItem>()
                .Single(i => i.Building != null && i.Building.EntityType == AirportEntityType.runwaySand);
            Press(item, "sellButton");
            SellAmountPopup popup = Open<SellAmountPopup>();
            Press(popup, "plusButton");
            Press(popup, "sellButton");
            Assert.Empty(Inventory.Buildings);
            // This amount is rounded with RoundToInt; for example, a price of 150 gives 2 × 150 ×
            // 0.75 = 225.
            Assert.Equal(Mathf.RoundToInt(2 * Price("runwaySand") * 0.75f), Inventory.SoftCurrency);
        }
    }

    [Fact]
    public void ATemplateBoughtOnTheGlobeRebuildsTheAirportAndReturnsTheBuildingsItDisplaces()
    {
        using (new TestGame())
        {
            // The template is paid in diamonds, and the spare tower is already in the inventory to
            // show that it stays there.
            Inventory.AddHardCurrency(25, false);
            Inventory.AddBuilding("controlTowerOld");
            AMCore.Instance.worldInputManager.SelectAirport(World("AMS"), true);   // a terminal with its gates, a runway, a tower and a hangar
            Ui.AirportInspectorView.WorldLayerUpgradeButton.onClick.Invoke();
            Buy(Ui.AirportTemplateShopView.GetComponentsInChildren<AirportTemplatePopupItem>().Single());
            Assert.Equal(25 - HardPrice("pioneerAirport_withoutConnections"), Inventory.HardCurrency);

            // The terminal goes to the free terminal area; the runway, the tower and the hangar take the only places of
            // theirs, so the ones standing there go to the inventory, beside the tower it held.
            string[] inventory = { "controlTowerOld", "runwaySand", "controlTowerOld", "hangarOld" };
            Assert.Equal(inventory, Inventory.Buildings);
            Assert.Equal(new[] { "terminalOld@area_terminal_2/slot_main", "terminalGateOld@area_terminal_2/slot_gate_1",
                "terminalGateOld@area_terminal_2/slot_gate_2" }, Entities("AMS").Where(e => e.Contains("area_terminal_2")).ToArray());
            // Two terminals with two gates each make 2 × 3, plus the new runway, tower and hangar.
            Assert.Equal(2 * 3 + 3, Entities("AMS").Length);

            // Buying from the globe ends with Amsterdam's airport layer open, so the test waits
            // for both the template helper and the layer switch.
            RunUntil(() => !AMCore.Instance.store.templateHelper.isBusy && Idle(GameLayerType.airport));
            Assert.Same(World("AMS"), Layers.currentAirportWorldObject);
            Assert.Equal(Entities("AMS").Length, AirportLayer.entities.Count);
            // Finishing the rebuild does not change the inventory that the purchase already
            // filled.
            Assert.Equal(inventory, Inventory.Buildings);
        }
    }

    // The template shop opened inside Amsterdam's airport layer, its one template bought.
    static void BuyTheTemplateInsideAmsterdam()
    {
        // 40 diamonds are given here, against the 25 given in the globe purchase test.
        Inventory.AddHardCurrency(40, false);
        ZoomInto("AMS");
        // The upgrade button is found by its child name under the inspector view.
        Press(Ui.AirportInspectorView, "AirportLayerUpgradeButton");
        Buy(Ui.AirportTemplateShopView.GetComponentsInChildren<AirportTemplatePopupItem>().Single());
    }

    [Fact]
    public void ATemplateBoughtInsideItsAirportRebuildsTheLayerWhereThePlanesFindTheirWay()
    {
        using (new TestGame())
        {
            BuyTheTemplateInsideAmsterdam();
            RunUntil(() => !AMCore.Instance.store.templateHelper.isBusy);
            // Taps on the airport must be allowed again once the rebuild has finished.
            Assert.True(AirportCameraController.allowTap);
            Assert.Equal(2 * 3 + 3, Entities("AMS").Length);
            Assert.Equal(Entities("AMS").Length, AirportLayer.entities.Count);

            // A plane that lands now still finds its way to a gate.
            AirplanesController planes = AMCore.Instance.controllers.airplanes;
            AirplaneWO plane = planes.CreateNewAirplaneWO("DH9B");
            planes.ResetAirplaneState(plane, "LON");
            plane.CurrentDestinationKey = "AMS";
            planes.ChangeState(plane, AirplaneState.isLanding);
            plane.CurrentAirportKey = "AMS";
            planes.ChangeState(plane, AirplaneState.taxiToGate);
            // Assert.Single returns the only pathing plane, and its path must not be empty after
            // the rebuild.
            Assert.NotEmpty(Assert.Single(AMCore.Instance.airportPopulator.aStarManager.airplanes).path);
        }
    }

    [Fact]
    public void LeavingTheAirportWhileATemplateRebuildsItGivesTheTapsAndTheInputBack()
    {
        using (new TestGame())
        {
            BuyTheTemplateInsideAmsterdam();
            // After two frames the rebuild is still running, so the layer switch interrupts it.
            TestGame.Frames(2);
            Assert.True(AMCore.Instance.store.templateHelper.isBusy);
            // Leaving for the world layer is allowed even while a template rebuild is busy.
            Assert.True(Layers.GotoWorldLayer());
            RunUntil(() => Idle(GameLayerType.world));
            Assert.False(AMCore.Instance.store.templateHelper.isBusy);
            Assert.True(AirportCameraController.allowTap);
            // TestGame.Field reads the private inputEnabled field by name, so renaming that field
            // breaks this check.
            Assert.True(TestGame.Field<bool>(AMCore.Instance.worldInputManager, "inputEnabled"));
            Assert.True(Ui.CanvasGroup.blocksRaycasts);
        }
    }

    [Fact]
    public void TheTechTreeLocksAnUpgradeUntilItsMainBuildingStandsAtTheAirport()
    {
        using (new TestGame())
        {
            TechtreeManager tree = TechtreeManager.Instance;
            BuyParisAndZoomIn();
            // A repair station stays locked while Paris has no hangar, and the wrapper's reason
            // text names the missing building.
            Assert.True(tree.isAirportEntityLocked(AirportEntityType.hangarOldRepairStation, true));
            Assert.Equal("Missing buildings: hangarOld.", tree.getBuildingWrapper(AirportEntityType.hangarOldRepairStation).reasonWhyLocked);
            Assert.False(tree.isAirportEntityLocked(AirportEntityType.hangarOld));

            AirportLayer.RequestBuildingPlacement(AirportEntityType.hangarOld);
            Press(Ui.AirportEntityView, "confirmButton");
            Assert.False(tree.isAirportEntityLocked(AirportEntityType.hangarOldRepairStation));
            // Once the hangar stands, its list of upgrades holds only the repair station.
            Assert.Equal(new List<AirportEntityType> { AirportEntityType.hangarOldRepairStation }, AirportLayer.entities.Single().getListOfUpgrades());

            // A tutorial lock allows only the listed buildings, until it is lifted.
            tree.lockAllBuildingsExcept(new[] { AirportEntityType.terminalOld });
            Assert.True(tree.isAirportEntityLocked(AirportEntityType.hangarOldRepairStation));
            Assert.False(tree.isAirportEntityLocked(AirportEntityType.terminalOld));
            tree.removeLock();
            Assert.False(tree.isAirportEntityLocked(AirportEntityType.hangarOldRepairStation));
        }
    }
}
