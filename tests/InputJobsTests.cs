using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Touch input, the globe and airport cameras, and the fly-the-airplane mini game, from the start into
// GameScene: touches, pinches and tilt are fed to the stand-in's Input and reach the game through its own
// recognizers, FingerInput and WorldInputManager.
public class InputJobsTests
{
    static WorldCameraController Globe { get { return AMCore.Instance.controllers.worldCamera; } }
    static WorldInputManager WorldInput { get { return AMCore.Instance.worldInputManager; } }
    static UI Ui { get { return AMCore.Instance.UI; } }
    static AirportWO World(string key) { return AMCore.Instance.worldData.GetAirportByKey(key); }
    static Vector2 OnScreen(Vector3 world) { Vector3 p = Camera.main.WorldToScreenPoint(world); return new Vector2(p.x, p.y); }

    // --- fed input -----------------------------------------------------------------------------------------------

    static void Touch(Vector2 p, TouchPhase phase, Vector2 delta)
    {
        InputFeed.SetTouch(0, p, phase, delta);
        TestGame.Frames(1);
    }

    // One finger down, moved in steps (a frame each), held still for some frames, then lifted.
    static void Drag(Vector2 from, Vector2 to, int steps = 5, int hold = 0)
    {
        Touch(from, TouchPhase.Began, Vector2.zero);
        Vector2 last = from;
        for (int i = 1; i <= steps; i++)
        {
            Vector2 p = Vector2.Lerp(from, to, i / (float)steps);
            Touch(p, TouchPhase.Moved, p - last);
            last = p;
        }
        for (int i = 0; i < hold; i++) Touch(to, TouchPhase.Stationary, Vector2.zero);
        Touch(to, TouchPhase.Ended, Vector2.zero);
    }

    static void Tap(Vector2 p)
    {
        Touch(p, TouchPhase.Began, Vector2.zero);
        Touch(p, TouchPhase.Ended, Vector2.zero);
    }

    // Two fingers side by side around centre, their gap changed in steps, then both lifted.
    static void Pinch(Vector2 centre, float gapFrom, float gapTo, int steps = 5)
    {
        for (int i = 0; i <= steps; i++)
        {
            float gap = gapFrom + (gapTo - gapFrom) * i / steps;
            TwoFingers(centre, gap, i == 0 ? TouchPhase.Began : TouchPhase.Moved);
        }
        TwoFingers(centre, gapTo, TouchPhase.Ended);
    }

    static void TwoFingers(Vector2 centre, float gap, TouchPhase phase)
    {
        InputFeed.SetTouches(new Touch { fingerId = 0, position = centre - new Vector2(gap / 2f, 0f), phase = phase },
                             new Touch { fingerId = 1, position = centre + new Vector2(gap / 2f, 0f), phase = phase });
        TestGame.Frames(1);
    }

    // --- game states ---------------------------------------------------------------------------------------------

    // A player who has finished the tutorial, back in the saved game (the intro tutorial holds back taps).
    static TestGame ReturningPlayer()
    {
        TestGame game = new TestGame();
        AMCore.Instance.inventoryData.HasFinishedTutorial = true;
        DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", false);
        game.Boot();
        return game;
    }

    // The globe camera glides over the point (as the inspector's next button moves it) and settles.
    static void LookAt(Vector3 world)
    {
        Globe.MoveTo(world);
        RunUntil(() => !Globe.moveToBusy);
    }

    static void RunUntil(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++) TestGame.Frames(1);
        Assert.True(done(), "timed out");
    }

    // A terminal with a gate at the airport, as the building shop places them.
    static void BuildGate(string airportKey)
    {
        AirportEntityController entities = AMCore.Instance.controllers.airportEntities;
        entities.CreateWOFromEntityData(new AirportEntityData { airportEntityType = AirportEntityType.terminalOld, areaName = "area_terminal_1", slotName = "slot_main" }, World(airportKey));
        entities.CreateWOFromEntityData(new AirportEntityData { airportEntityType = AirportEntityType.terminalGateOld, areaName = "area_terminal_1", slotName = "slot_gate_1" }, World(airportKey));
    }

    // A plane of the type on the route from..to, as the route wizard places it, taken off from the first airport.
    static AirplaneWO FlyingPlane(string type, string from, string to)
    {
        AirplanesController airplanes = AMCore.Instance.controllers.airplanes;
        AirplaneWO plane = airplanes.CreateNewAirplaneWO(type);
        plane.CurrentAirportKey = from;
        AirplanesStateHelper.AddAirplaneDestination(plane, from);
        AirplanesStateHelper.AddAirplaneDestination(plane, to);
        airplanes.AttachAirplaneComponent(plane);
        plane.CurrentDestinationKey = to;
        plane.CurrentAirport.airportAirplanes.Remove(plane);
        airplanes.ChangeState(plane, AirplaneState.isFlying);
        AirplanesStateHelper.CalcAirplaneStateDuration(plane);
        plane.StatePosition = 0.5f;
        TestGame.Frames(2);
        return plane;
    }

    static AirportFXBeam Beam(string key)
    {
        return UnityEngine.Object.FindObjectsOfType<AirportFXBeam>().SingleOrDefault(b => b.name == key);
    }

    // =============================================================================================================
    // Job 1: navigate the globe.

    [Fact]
    public void DragTurnsTheGlobeUnderTheFingerPinchZoomsATapSelectsAnAirportAndATapOnNothingClosesIt()
    {
        using (ReturningPlayer())
        {
            LookAt(World("AMS").WorldPosition);
            Vector2 ams = OnScreen(World("AMS").WorldPosition);

            // The ground follows the finger: a drag to the right takes Amsterdam to the right with it, a drag down down.
            Drag(ams, ams + new Vector2(100f, 0f), 5, 1);
            Assert.InRange(OnScreen(World("AMS").WorldPosition).x, ams.x + 95f, ams.x + 105f);
            Assert.Equal(new Vector2(100f, 0f), Globe.dragDelta);
            LookAt(World("AMS").WorldPosition);
            Drag(ams, ams + new Vector2(0f, -100f), 5, 1);
            Assert.Equal(ams.x, OnScreen(World("AMS").WorldPosition).x, 1);
            Assert.InRange(OnScreen(World("AMS").WorldPosition).y, ams.y - 105f, ams.y - 95f);

            // Spreading two fingers zooms in by half a unit a pixel (the first step of 20 pixels only starts the pinch);
            // the camera eases there.
            LookAt(World("AMS").WorldPosition);
            float zoom = Globe.zoomDistance;
            Pinch(new Vector2(640f, 360f), 100f, 300f, 10);
            Assert.Equal(zoom - 90f, Globe.zoomDistance);
            TestGame.Frames(30);
            Assert.InRange(Camera.main.transform.position.magnitude, zoom - 91f, zoom - 89f);

            // Close enough, the airports facing the camera show their icons where they are on the screen.
            AirportIcon icon = UnityEngine.Object.FindObjectsOfType<AirportIcon>().Single(i => i.Airport == World("AMS"));
            Assert.False(icon.IsHidden);
            Assert.Equal(OnScreen(World("AMS").WorldPosition), (Vector2)icon.transform.position);

            // A tap on Amsterdam selects it: its card opens, its beam lights up, the other icons fade.
            Tap(OnScreen(World("AMS").WorldPosition));
            Assert.True(World("AMS").myComponent.isSelected);
            Assert.True(Ui.AirportInspectorView.IsShowing);
            Assert.Same(World("AMS"), Ui.AirportInspectorView.AirportWO);
            Assert.True(Beam("AMS").gameObject.activeSelf);
            TestGame.Frames(40);
            AirportIcon paris = UnityEngine.Object.FindObjectsOfType<AirportIcon>().Single(i => i.Airport == World("PAR"));
            Assert.Equal(1f, icon.OwnCanvasGroup.alpha);
            Assert.Equal(0.35f, paris.OwnCanvasGroup.alpha);

            // A tap on the empty sky closes it again.
            Tap(new Vector2(40f, 40f));
            Assert.False(World("AMS").myComponent.isSelected);
            Assert.False(Ui.AirportInspectorView.IsShowing);
            TestGame.Frames(5);
            Assert.Equal(1f, paris.OwnCanvasGroup.alpha);
        }
    }

    // =============================================================================================================
    // Job 2: the airport camera, and a building being placed.

    static AirportCameraController AirportCamera { get { return AMCore.Instance.controllers.airportCamera; } }

    // A tap on the airport, then its card's zoom button, into the airport layer.
    static void EnterAirport(string key)
    {
        LookAt(World(key).WorldPosition);
        Tap(OnScreen(World(key).WorldPosition));
        Ui.AirportInspectorView.ZoomButton.onClick.Invoke();
        RunUntil(() => AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport && !AMCore.Instance.gameLayerManager.transitionBusy
            && AirportCamera.cameraMode == CameraMode.DEFAULT);
    }

    [Fact]
    public void InAnAirportADragPansAPinchZoomsAndABuildingBeingPlacedFollowsTheFingerToItsSlot()
    {
        using (ReturningPlayer())
        {
            EnterAirport("AMS");

            // The ground under the finger stays under it, and the globe is left alone.
            Vector2 start = new Vector2(640f, 360f), end = new Vector2(840f, 460f);
            Vector3 ground = AirportCamera.getScreenToWorldCoordinates(start);
            Drag(start, end, 5, 3);
            TestGame.Frames(30);
            Assert.InRange((OnScreen(ground) - end).magnitude, 0f, 10f);
            Assert.Equal(Vector2.zero, Globe.dragDelta);

            // Spreading two fingers moves the camera in by 4 units a pixel (after the 20 that start the pinch).
            Pinch(new Vector2(640f, 360f), 100f, 140f, 2);
            Assert.Equal(AirportCamera.initialDistance - 80f, AirportCamera.distance);

            // A terminal being placed starts on the free terminal slot; dragged off it, it follows the finger ...
            Airport airport = AMCore.Instance.airportManager;
            Assert.Null(airport.RequestBuildingPlacement(AirportEntityType.terminalOld));
            DraggableObject building = AirportHelper.placementObject.GetComponent<DraggableObject>();
            Slot slot = airport.GetCompatibleSlots(AirportEntityType.terminalOld).Single();
            Assert.True(building.snapped);
            Assert.Equal(slot.transform.position, building.transform.position);
            TestGame.Frames(30);
            Vector2 from = OnScreen(building.transform.position), to = from + new Vector2(250f, 0f);
            Touch(from, TouchPhase.Began, Vector2.zero);
            for (int i = 1; i <= 5; i++) Touch(Vector2.Lerp(from, to, i / 5f), TouchPhase.Moved, (to - from) / 5f);
            Vector3 under = AirportCamera.getScreenToWorldCoordinates(to);
            Touch(to + new Vector2(1f, 0f), TouchPhase.Moved, new Vector2(1f, 0f));
            TestGame.Frames(40);
            Assert.False(building.snapped);
            Assert.InRange((building.transform.position - under).magnitude, 0f, 2f);

            // ... and back near the slot it snaps onto it; the confirm button builds it there.
            Vector2 back = OnScreen(slot.transform.position) + new Vector2(10f, 0f);
            Touch(back, TouchPhase.Moved, back - to);
            TestGame.Frames(2);
            Touch(back, TouchPhase.Ended, Vector2.zero);
            Assert.True(building.snapped);
            Assert.Equal(slot.transform.position, building.transform.position);
            Ui.AirportEntityView.transform.Find("confirmButton").GetComponent<Button>().onClick.Invoke();
            Assert.Contains(World("AMS").GetAllAirportEntities(true), e => e.myData.airportEntityType == AirportEntityType.terminalOld
                && e.myData.areaName == slot.parentArea.name && e.myData.slotName == slot.name);
        }
    }

    [Fact]
    public void TheAirportCameraZoomsAndPansOnlyWithinItsBounds()
    {
        using (ReturningPlayer())
        {
            EnterAirport("AMS");
            Pinch(new Vector2(640f, 360f), 100f, 600f, 10);
            Assert.Equal(AirportCamera.minDistance, AirportCamera.distance);
            Pinch(new Vector2(640f, 360f), 600f, 100f, 10);
            Assert.Equal(AirportCamera.maxDistance, AirportCamera.distance);
            Assert.True(AirportCamera.maxZoomReached);

            // Dragged far beyond the airport, the camera stops at the edge of its area.
            for (int i = 0; i < 4; i++) Drag(new Vector2(1200f, 360f), new Vector2(80f, 360f), 5, 1);
            TestGame.Frames(30);
            Assert.InRange((AirportCamera.panOffset - AirportCamera.areaCenter).magnitude, AirportCamera.areaRadius - 1f, AirportCamera.areaRadius + 1f);
        }
    }

    // =============================================================================================================
    // Job 1: the rules the globe's input rests on.

    [Fact]
    public void ATapOnAFlyingAirplaneOpensItsCardAndTheCameraFollowsItUntilATapOnNothing()
    {
        using (ReturningPlayer())
        {
            BuildGate("NYC");
            Assert.True(AMCore.Instance.controllers.airports.CreateConnections("AMS", "NYC"));
            AirplaneWO plane = FlyingPlane("DC3", "AMS", "NYC");
            LookAt(plane.myComponent.transform.position);
            Tap(OnScreen(plane.myComponent.transform.position));
            Assert.True(plane.myComponent.isSelected);
            Assert.True(Ui.AirplaneInspectorView.IsShowing);
            Assert.Same(plane, Ui.AirplaneInspectorView.AirplaneWO);
            RunUntil(() => Globe.camState == WorldCameraController.CameraState.followTransform && !Globe.transitionBusy);
            TestGame.Frames(10);
            Assert.InRange(Vector3.Angle(Camera.main.transform.position, plane.myComponent.transform.position), 0f, 0.5f);

            Tap(new Vector2(40f, 40f));
            Assert.False(plane.myComponent.isSelected);
            Assert.False(Ui.AirplaneInspectorView.IsShowing);
            Assert.Equal(WorldCameraController.CameraState.manualDrag, Globe.camState);
        }
    }

    [Fact]
    public void ATapOnARouteOpensTheConnectionInspectorAndTheNextTapClosesIt()
    {
        using (ReturningPlayer())
        {
            BuildGate("NYC");
            Assert.True(AMCore.Instance.controllers.airports.CreateConnections("AMS", "NYC"));
            TestGame.Frames(2);
            PassengerConnectionVisualizer routes = AMCore.Instance.visualizers.passengerConnections;
            PassengerBridge bridge = routes.GetBridge("AMS", "NYC", false, false);
            Vector3 middle = bridge.linePoints[bridge.linePoints.Length / 2];
            LookAt(middle);

            // The tap is cast onto the globe's surface and matched to the route's line.
            Tap(OnScreen(middle));
            Assert.Same(bridge, routes.selectedBridge);
            Assert.True(Ui.ConnectionInspectorView.IsShowing);
            Assert.Same(bridge, Ui.ConnectionInspectorView.Bridge);

            RunUntil(() => !Globe.moveToBusy);
            Tap(OnScreen(middle));
            Assert.Null(routes.selectedBridge);
            Assert.False(Ui.ConnectionInspectorView.IsShowing);
        }
    }

    [Fact]
    public void PinchesAndDragsKeepTheGlobeCameraWithinItsLimits()
    {
        using (ReturningPlayer())
        {
            LookAt(World("AMS").WorldPosition);
            Vector2 centre = new Vector2(640f, 360f);
            Pinch(centre, 100f, 700f, 10);
            Assert.Equal(Globe.zoomDistanceMin, Globe.zoomDistance);
            Pinch(centre, 700f, 100f, 10);
            Assert.Equal(Globe.zoomDistanceMax, Globe.zoomDistance);

            // Dragged down and down, the camera stops short of the pole.
            for (int i = 0; i < 3; i++) Drag(centre + new Vector2(0f, 300f), centre - new Vector2(0f, 300f), 5, 1);
            TestGame.Frames(30);
            Vector3 camera = Camera.main.transform.position;
            Assert.InRange(Mathf.Asin(camera.y / camera.magnitude) * Mathf.Rad2Deg, Globe.maxLatitude - 0.01f, Globe.maxLatitude + 0.01f);
        }
    }

    [Fact]
    public void AFingerLiftedWhileMovingLetsTheGlobeGlideOnButOneHeldStillFirstDoesNot()
    {
        using (ReturningPlayer())
        {
            Vector2 centre = new Vector2(640f, 360f);
            LookAt(World("AMS").WorldPosition);
            Drag(centre, centre + new Vector2(100f, 0f));
            float lifted = OnScreen(World("AMS").WorldPosition).x;
            TestGame.Frames(30);
            Assert.True(OnScreen(World("AMS").WorldPosition).x > lifted + 20f);

            LookAt(World("AMS").WorldPosition);
            Drag(centre, centre + new Vector2(100f, 0f), 5, 3);
            lifted = OnScreen(World("AMS").WorldPosition).x;
            TestGame.Frames(30);
            Assert.Equal(lifted, OnScreen(World("AMS").WorldPosition).x, 1);
        }
    }

    [Fact]
    public void APressOnTheInterfaceOrOneThatBecomesAPinchSelectsNothing()
    {
        using (ReturningPlayer())
        {
            LookAt(World("AMS").WorldPosition);
            Vector2 ams = OnScreen(World("AMS").WorldPosition);
            UIFeed.PointerOverObject = Ui.HudView.gameObject;
            try { Tap(ams); }
            finally { UIFeed.PointerOverObject = null; }
            Assert.False(World("AMS").myComponent.isSelected);

            // A second finger joins the first on Amsterdam: a pinch, and no tap when both lift.
            Touch(ams, TouchPhase.Began, Vector2.zero);
            TwoFingers(ams, 10f, TouchPhase.Began);
            TwoFingers(ams, 60f, TouchPhase.Moved);
            TwoFingers(ams, 60f, TouchPhase.Ended);
            Assert.False(World("AMS").myComponent.isSelected);
            Tap(ams);
            Assert.True(World("AMS").myComponent.isSelected);
        }
    }

    // =============================================================================================================
    // Job 3: fly the airplane.

    static InventoryData Inventory { get { return AMCore.Instance.inventoryData; } }

    // Tilts the device toward the next ring to fly through (the first one left, in flight order): sideways to turn,
    // more or less upright than the usual 0.7 to climb or dive.
    static void Steer()
    {
        GameObject plane = GameObject.Find("worldAirplane");
        FlyAirplaneRing next = UnityEngine.Object.FindObjectsOfType<FlyAirplaneRing>().Where(r => !r.collected)
            .OrderBy(r => r.originalIndexNumber).FirstOrDefault();
        if (plane == null || next == null)
        {
            InputFeed.SetAcceleration(new Vector3(0f, 0.7f, -0.7f));
            return;
        }
        Vector3 up = plane.transform.position.normalized;
        Vector3 forward = (plane.transform.forward - up * Vector3.Dot(plane.transform.forward, up)).normalized;
        Vector3 to = (next.transform.position - plane.transform.position).normalized;
        float side = Mathf.Clamp(Vector3.Dot(to, Vector3.Cross(up, forward)) * 3f, -1f, 1f);
        float climb = Mathf.Clamp((next.transform.position.magnitude - plane.transform.position.magnitude) * 0.05f, -0.3f, 0.3f);
        InputFeed.SetAcceleration(new Vector3(side, 0.7f + climb, -0.7f));
    }

    // Frames of 0.05 s (the mini game's longest step) until done.
    static void Fly(Func<bool> done, int frames, bool steer)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            if (steer) Steer();
            TestGame.Frames(1, 0.05f);
        }
        Assert.True(done(), "timed out");
    }

    [Fact]
    public void TheDebugPanelsFlightGameIsSteeredByTiltThroughItsRingsPaysForThemAndEndsBackOnTheGlobe()
    {
        using (new TestGame())
        {
            UnityEngine.Random.seed = 14;
            int money = Inventory.SoftCurrency;
            int hoops = ScoreManager.Instance.scoreSaveData.hoopsBuffer;
            SROptions.Current.StartFlightGame();
            Assert.True(FlyAirplane.minigameEnabled);
            Assert.False(Globe.gameObject.activeSelf);
            Assert.True(GameTime.IsPaused);

            // After the countdown the course is laid out: the DC3's fifteen rings.
            Fly(() => UnityEngine.Object.FindObjectsOfType<FlyAirplaneRing>().Length > 0, 200, false);
            Assert.Equal(15, UnityEngine.Object.FindObjectsOfType<FlyAirplaneRing>().Length);
            Fly(() => !FlyAirplane.minigameEnabled, 2000, true);

            // 50 a ring, the streak bonuses at 5 and 10, and the bonus for all of them in a row.
            Assert.Equal(money + 15 * 50 + 250 + 1000 + 5000, Inventory.SoftCurrency);
            Assert.Equal(hoops + 15, ScoreManager.Instance.scoreSaveData.hoopsBuffer);
            Assert.True(Globe.gameObject.activeSelf);
            Assert.False(GameTime.IsPaused);
            Assert.Null(GameObject.Find("worldAirplane"));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<FlyAirplaneRing>());
        }
    }

    // The flight game of the FF18, started from the game's own entry; the airplane once the course is laid out.
    static Transform StartFF18(FlyAirplane game)
    {
        game.StartFlightGame(AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo.Find(a => a.Key == "FF18"));
        Fly(() => UnityEngine.Object.FindObjectsOfType<FlyAirplaneRing>().Length > 0, 200, false);
        return GameObject.Find("worldAirplane").transform;
    }

    [Fact]
    public void TiltingTurnsThePlaneAndHoldingTheDeviceFlatOrUprightDivesOrClimbsWithinItsAltitudeBand()
    {
        using (new TestGame())
        {
            FlyAirplane game = UnityEngine.Object.FindObjectOfType<FlyAirplane>();
            Transform plane = StartFF18(game);

            // Tilted to the right, the plane's heading swings to the right.
            InputFeed.SetAcceleration(new Vector3(0.6f, 0.7f, -0.7f));
            Vector3 up = plane.position.normalized, heading = plane.forward;
            TestGame.Frames(20, 0.05f);
            Assert.True(Vector3.Dot(plane.forward, Vector3.Cross(up, heading)) > 0.1f);

            // Held flat it dives to the floor of its band and bounces; held upright it climbs to the ceiling.
            float lowest = float.MaxValue, highest = 0f;
            InputFeed.SetAcceleration(new Vector3(0f, 0f, -1f));
            for (int i = 0; i < 100; i++) { TestGame.Frames(1, 0.05f); lowest = Mathf.Min(lowest, plane.position.magnitude); }
            InputFeed.SetAcceleration(new Vector3(0f, 1f, 0f));
            for (int i = 0; i < 150; i++) { TestGame.Frames(1, 0.05f); highest = Mathf.Max(highest, plane.position.magnitude); }
            Assert.InRange(lowest, game.minAltitude - 3f, game.minAltitude + 2f);
            Assert.InRange(highest, game.maxAltitude - 2f, game.maxAltitude + 3f);
        }
    }

    [Fact]
    public void AFingerHeldOnTheTouchPadTurnsThePlaneAndOneBesideItDoesNot()
    {
        using (new TestGame())
        {
            Transform plane = StartFF18(UnityEngine.Object.FindObjectOfType<FlyAirplane>());
            InputFeed.SetAcceleration(new Vector3(0f, 0.7f, -0.7f));

            // The pad is drawn 35 px in from the lower right corner; the finger goes 60 px left of its middle, or
            // a pad's width left of it.
            Texture2D pad = AMCore.Instance.libraries.airportGUI.FlyGameFingerArea;
            Vector2 middle = new Vector2(Screen.width - 35f - pad.width / 2f, 35f + pad.height / 2f);
            foreach (bool onPad in new[] { false, true })
            {
                Vector3 up = plane.position.normalized, heading = plane.forward;
                Vector2 finger = middle - new Vector2(onPad ? 60f : pad.width, 0f);
                InputFeed.SetMouse(finger, true);
                TestGame.Frames(20, 0.05f);
                InputFeed.SetMouse(finger, false);
                TestGame.Frames(1, 0.05f);
                float turn = Mathf.Abs(Vector3.Dot(plane.forward, Vector3.Cross(up, heading)));
                if (onPad) Assert.True(turn > 0.1f, "turned " + turn);
                else Assert.True(turn < 0.02f, "turned " + turn);
            }
        }
    }
}
