/*
 * Drives the passenger-booster panel for one selected gate: picking the gate nearest a screen tap,
 * tracking button presses, pricing three boosters and applying them with a cooldown each.
 * TrySelectGatePassengers finds a gate, SelectGate marks it and stores its platform position, and
 * Deselect or executeDeselect clear it. Each ExecuteBooster method prices the boost, checks soft
 * currency, changes the gate's passengers, spawns particles at the stored platform position,
 * starts that booster's cooldown and then charges the player. Cooldown state lives in
 * replenishTimes, where -1 means ready, so Start must run before any availability or progress
 * query.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PassengerBoosterVisualizer : MonoBehaviour
{
    public Texture2D btnFastForward_Normal;
    public Texture2D btnFastForward_Over;

    public Texture2D btnSleep_Normal;
    public Texture2D btnSleep_Over;

    public Texture2D btnPresent_Normal;
    public Texture2D btnPresent_Over;

    public Texture2D infoBG;

    public Material guiBoosterMaterial;

    public enum PassengerBoosterType
    {
        fastForward,
        sleep,
        present
    }

    public int GUIDepth = -1;

    public float tapGateMaxDist = 200f;
    /// <summary>
    /// Seconds of game time a button keeps its pressed texture after the press ends; GetBtnTexture
    /// uses it so a short tap still shows visible feedback.
    /// </summary>
    private float buttonTapExtraTime = .1f;

    public bool isActive = false;

    private GateWO currentGate;
    /// <summary>
    /// Holds at most one price texture per booster type; CreatePriceTexture destroys the old one
    /// before adding the new one, so Add never meets a duplicate key.
    /// </summary>
    Dictionary<PassengerBoosterType, Texture2D> priceTextures = new Dictionary<PassengerBoosterType, Texture2D>();

    /// <summary>
    /// Platform position of the selected gate, set by SelectGate; booster particles spawn here, and
    /// executeDeselect resets it to zero.
    /// </summary>
    private Vector3 currentGatePos = Vector3.zero;

    bool fadeIn = false;
    bool fadeOut = false;

    private float fadeLerp = 0;
    private float fadeTime = .85f;

    public Rect btnFastForwardRect;
    public Rect btnSleepRect;
    public Rect btnPresentRect;

    //TEXTURES
    private Texture2D txtInfoPassengers;
    private Texture2D txtInfoPopularity;

    public float replenishFastForwardTime = 30;
    public float replenishSleepTime = 10f;
    public float replenishPresentTime = 20;
    /// <summary>
    /// Game time when each booster's cooldown started, or -1 when the booster is ready; Start seeds
    /// every type with -1.
    /// </summary>
    Dictionary<PassengerBoosterType, float> replenishTimes = new Dictionary<PassengerBoosterType, float>();
    /// <summary>
    /// Game time of the last press on each button, or -1 when the button is released; GetBtnTexture
    /// reads and resets these values.
    /// </summary>
    Dictionary<PassengerBoosterType, float> tapTimes = new Dictionary<PassengerBoosterType, float>();

    //Booster Particle FX
    public Texture2D particlesFastForward; Material fastForwardMaterial;
    public Texture2D particlesSleep; Material sleepMaterial;
    public Texture2D particlesPresent; Material presentMaterial;

    void Start()
    {
        // Each booster gets its own copy of the shared material, so changing one copy leaves the
        // others and the source asset unchanged.
        this.fastForwardMaterial = (Material)Object.Instantiate(this.guiBoosterMaterial);
        this.sleepMaterial = (Material)Object.Instantiate(this.guiBoosterMaterial);
        this.presentMaterial = (Material)Object.Instantiate(this.guiBoosterMaterial);

        // Seeding all three types lets CheckBoosterAvailability and GetBoostProgress index the
        // dictionary directly; called before Start, they would throw KeyNotFoundException.
        replenishTimes.Add(PassengerBoosterType.fastForward, -1f);
        replenishTimes.Add(PassengerBoosterType.present, -1f);
        replenishTimes.Add(PassengerBoosterType.sleep, -1f);

        AMCore.Instance.gameLayerManager.OnChangeLayerStart += new GameLayerEvent(OnChangeLayerStart);
    }

    private void OnDestroy()
    {
        // Skips the unsubscribe when the layer manager is already gone; OnDestroy pairs with the
        // subscription made in Start.
        if (AMCore.Instance.gameLayerManager != null)
        {
            AMCore.Instance.gameLayerManager.OnChangeLayerStart -= new GameLayerEvent(OnChangeLayerStart);
        }
    }

    private void OnChangeLayerStart(GameLayerType currentGameLayer)
    {
        if (currentGameLayer == GameLayerType.world)
        {
            // Clears the selection at once with no fade, and passes false so the airport icons
            // stay hidden while entering the world layer.
            this.Deselect(false, true);
        }
    }

    public bool TrySelectGatePassengers(Vector2 fingerPos, out GateWO gateUnderFinger)
    {
        List<PassengerBridge> visibleConnections = AMCore.Instance.visualizers.passengerConnections.GetVisibleBridges();
        Camera cam = Camera.main;
        Vector3 camPos = cam.transform.position;

        float closestGateSqrDist = float.MaxValue;
        GateWO closestGate = null;

        foreach (PassengerBridge bridge in visibleConnections)
        {
            // Keeps only platforms whose position has a positive dot product with the camera
            // position, that is, those on the camera's side of the plane through the world origin.
            if (Vector3.Dot(camPos, bridge.platformPosA) > 0)
            {
                float sqrDist = (((Vector2)cam.WorldToScreenPoint(bridge.platformPosA)) - fingerPos).sqrMagnitude;
                if (sqrDist < closestGateSqrDist)
                {
                    closestGateSqrDist = sqrDist;
                    // A platform at position A belongs to the connection from A to B, so its gate
                    // comes from connectionAB; the B platform below uses connectionBA.
                    closestGate = bridge.connectionAB.Gate;
                }
            }

            if (Vector3.Dot(camPos, bridge.platformPosB) > 0)
            {
                float sqrDist = (((Vector2)cam.WorldToScreenPoint(bridge.platformPosB)) - fingerPos).sqrMagnitude;
                if (sqrDist < closestGateSqrDist)
                {
                    closestGateSqrDist = sqrDist;
                    closestGate = bridge.connectionBA.Gate;
                }
            }
        }

        // Compares squared values to avoid a square root: with the default 200, the nearest
        // platform must lie within 40000 squared pixels of the finger.
        if (closestGate != null && closestGateSqrDist < (tapGateMaxDist * tapGateMaxDist))
        {
            gateUnderFinger = closestGate;
            return true;
        }

        gateUnderFinger = null;
        return false;
    }

    public void OnMouseDownUpdate(Vector2 fingerPos)
    {
        if (!this.isActive || currentGate == null)
        {
            return;
        }

        // Input positions count y from the screen bottom, while GUI rects count it from the top,
        // so y is flipped before the Contains tests.
        fingerPos.y = Screen.height - fingerPos.y;

        // The rects are tested in this order, so if they overlap, fast-forward wins over present,
        // and present wins over sleep.
        if (this.btnFastForwardRect.Contains(fingerPos))
        {
            SetTapTimeStamp(PassengerBoosterType.fastForward);
        }
        else if (this.btnPresentRect.Contains(fingerPos))
        {
            SetTapTimeStamp(PassengerBoosterType.present);

        }
        else if (this.btnSleepRect.Contains(fingerPos))
        {
            SetTapTimeStamp(PassengerBoosterType.sleep);
        }
    }

    public bool OnTapUpdate(Vector2 fingerPos)
    {
        return false;
    }

    public void SelectGate(GateWO currentGate)
    {
        // A second selection is ignored while one is active; the caller must deselect first.
        if (this.isActive || currentGate == null) return;

        this.isActive = true;
        this.fadeIn = true;

        currentGate.isSelectedForBoost = true;

        this.currentGate = currentGate;

        PassengerBridge bridge = AMCore.Instance.visualizers.passengerConnections.GetBridge(currentGate.ParentAirportKey, currentGate.DestinationKey);

        // With no bridge, the gate stays selected, but currentGatePos keeps its old value and the
        // airport icons are not hidden.
        if (bridge == null)
        {
            return;
        }

        // Uses the platform on the side whose airport key matches the gate's parent airport.
        currentGatePos = currentGate.ParentAirportKey == bridge.airportKeyA ? bridge.platformPosA : bridge.platformPosB;

        if (AMCore.Instance.visualizers.airportIconsView != null)
        {
            AMCore.Instance.visualizers.airportIconsView.Hide();
        }
    }

    public void Deselect(bool enableAirportIcons = true, bool instant = false)
    {
        if (!this.isActive) return;

        // Only an instant deselect clears state here; otherwise isActive and currentGate stay set,
        // and only the fadeOut flag is raised.
        if (instant)
        {
            executeDeselect();
        }
        else
        {
            this.fadeOut = true;
        }

        if (enableAirportIcons && AMCore.Instance.visualizers.airportIconsView != null)
        {
            AMCore.Instance.visualizers.airportIconsView.Show();
        }
    }

    private void executeDeselect()
    {
        this.isActive = false;

        if (currentGate != null)
        {
            currentGate.isSelectedForBoost = false;
        }

        currentGate = null;
        currentGatePos = Vector3.zero;
    }

    /// <summary>
    /// Stays true during a fade-out, until executeDeselect clears currentGate.
    /// </summary>
    public bool hasSelection
    {
        get
        {
            return this.currentGate != null;
        }
    }

    void SetTapTimeStamp(PassengerBoosterType type)
    {
        if(!tapTimes.ContainsKey(type))
            this.tapTimes.Add(type, GameTime.GlobalGameTime);
        else
            this.tapTimes[type] = GameTime.GlobalGameTime;
    }

    Texture2D GetBtnTexture(PassengerBoosterType type)
    {
        if (!tapTimes.ContainsKey(type))
        {
            tapTimes.Add(type, -1f);
        }

        // True selects the normal texture and false the pressed texture.
        bool state = true;

        if (tapTimes[type] == -1f)
        {
            state = true;
        }
        else if (Input.GetMouseButton(0))
        {
            tapTimes[type] = GameTime.GlobalGameTime;
            state = false;
        }
        else if (tapTimes[type] != -1f)
        {
            float timeDiff = GameTime.GlobalGameTime - tapTimes[type];
            // Example: released at 50.00, the button shows pressed until the time passes 50.10,
            // then the stamp resets to -1.
            if (timeDiff > this.buttonTapExtraTime)
            {
                tapTimes[type] = -1f;
                state = true;
            }
            else
            {
                state = false;
            }
        }
        else
        {
            state = true;
        }

        if (!state)
        {
            switch (type)
            {
                case PassengerBoosterType.fastForward:
                    return this.btnFastForward_Over;
                case PassengerBoosterType.present:
                    return this.btnPresent_Over;
                case PassengerBoosterType.sleep:
                    return this.btnSleep_Over;
            }
        }
        else
        {
            switch (type)
            {
                case PassengerBoosterType.fastForward:
                    return this.btnFastForward_Normal;
                case PassengerBoosterType.present:
                    return this.btnPresent_Normal;
                case PassengerBoosterType.sleep:
                    return this.btnSleep_Normal;
            }
        }

        return null;
    }

    public int GetPriceOfBoostForGate(GateWO gate, PassengerBoosterType type)
    {
        List<PassengerWO> waitingPassengers = gate.gatePassengers.GetList();
        // Price grows with total waiting units, not with passenger count.
        int unitGroupCalc = waitingPassengers.Sum(p => p.UnitSize);

        float pricePerEra = AMCore.Instance.settings.financial.BoosterPriceMultiplierPerEra;
        // The era enum value is shifted by one, so even the first era applies the multiplier once.
        // Example: multiplier 1.5 and era value 1 give 1.5^2 = 2.25.
        int currentEra = ((int)AMCore.Instance.gameLayerManager.currentEra) + 1;
        float extraMultiplier = Mathf.Pow(pricePerEra, currentEra);

        switch (type)
        {
            case PassengerBoosterType.fastForward:
                // Fast-forward also charges for the extra units it will spawn. Example: 12 waiting
                // units plus 8 extra, price per unit 5, multiplier 2.25: (20 * 11.25) is 225.
                return (int)((unitGroupCalc + CalcSpawnExtraPassengers(gate)) * (AMCore.Instance.settings.financial.BoosterPricePerUnit_FastForward * extraMultiplier));
            case PassengerBoosterType.present:
                return (int)(unitGroupCalc * (AMCore.Instance.settings.financial.BoosterPricePerUnit_Present * extraMultiplier));
            case PassengerBoosterType.sleep:
                return (int)(unitGroupCalc * (AMCore.Instance.settings.financial.BoosterPricePerUnit_Sleep * extraMultiplier));
        }

        return 0;
    }

    /// <summary>
    /// Renders the price as a white texture under its booster type, replacing any earlier one.
    /// </summary>
    private void CreatePriceTexture(int value, PassengerBoosterType type)
    {
        if (priceTextures.ContainsKey(type))
        {
            Texture2D existing = priceTextures[type];
            DalneRix.Instance.textureUtility.TryDestroySafely(ref existing);
            priceTextures.Remove(type);
        }

        priceTextures.Add(type, DalneRix.Instance.textureUtility.TextToTexture2D(value.ToString(), Color.white, LCFontSize._16, LCFont.Verdana));
    }

    private void UpdateGateInfoTextures()
    {
        // Returns without changes when nothing is selected or the gate has no connection, so the
        // old textures stay.
        if (currentGate == null) return;
        if (currentGate.Connection == null) return;

        // Destroys the previous textures before making new ones, so repeated updates do not pile
        // up textures.
        if (this.txtInfoPassengers != null) DalneRix.Instance.textureUtility.TryDestroySafely(ref this.txtInfoPassengers);
        if (this.txtInfoPopularity != null) DalneRix.Instance.textureUtility.TryDestroySafely(ref this.txtInfoPopularity);

        Color textColor = ColorHelper.HexToColor("0x105c83");
        this.txtInfoPassengers = DalneRix.Instance.textureUtility.TextToTexture2D(currentGate.gatePassengers.GetPassengerUnits().ToString(), textColor, LCFontSize._18, LCFont.Verdana);
        // The popularity text reads as connection points over the destination's slot count, for
        // example "7/20".
        this.txtInfoPopularity = DalneRix.Instance.textureUtility.TextToTexture2D(currentGate.Connection.PopularityPoints + "/" + currentGate.Destination.GetPopularitySlots(), textColor, LCFontSize._18, LCFont.Verdana);
    }

    void StartReplenishing(PassengerBoosterType type)
    {
        if (!replenishTimes.ContainsKey(type))
        {
            replenishTimes.Add(type, GameTime.GlobalGameTime);
        }
        else
        {
            replenishTimes[type] = GameTime.GlobalGameTime;
        }
    }

    public bool CheckBoosterAvailability(PassengerBoosterType type)
    {
        // Throws if the type was never seeded in replenishTimes.
        return (this.replenishTimes[type] == -1f);
    }

    public float GetBoostProgress(PassengerBoosterType type)
    {
        if (this.replenishTimes[type] == -1f) return 1;

        // Example: cooldown started at 100 with a 30 s replenish time, now 115, gives 0.5.
        float progress = (GameTime.GlobalGameTime - this.replenishTimes[type]) / this.GetReplenishTime(type);

        if (progress >= 1f)
        {
            // Reaching the full time resets the stamp to -1, so this query is also what makes the
            // booster available again.
            this.replenishTimes[type] = -1f;
            return 1f;
        }

        return progress;
    }

    public float GetBoostTimeLeft(PassengerBoosterType type)
    {
        if (this.replenishTimes[type] == -1f) return 0;
        // Example: started at 100, replenish 30, now 110: |110 - 100 - 30| = 20 game seconds,
        // divided by TimeScale to give real seconds. Because of the Abs, time past expiry also
        // comes out positive until GetBoostProgress resets the stamp.
        return (System.Math.Abs(GameTime.GlobalGameTime - this.replenishTimes[type] - this.GetReplenishTime(type))) / GameTime.TimeScale;
    }

    float GetReplenishTime(PassengerBoosterType type)
    {
        switch (type)
        {
            case PassengerBoosterType.fastForward:
                return this.replenishFastForwardTime;
            case PassengerBoosterType.present:
                return this.replenishPresentTime;
            case PassengerBoosterType.sleep:
                return this.replenishSleepTime;
        }

        // Unreachable for the three declared enum values.
        return 0;
    }

    private void SpawnNotificationParticles(Vector3 pos, PassengerBoosterType type)
    {
        GameObject notificationPS = (GameObject)UnityEngine.Object.Instantiate(AMCore.Instance.libraries.fx.PassengerBooster_NotificationParticles);
        notificationPS.transform.position = pos;
        // Points the effect's up axis outward from the world origin through the spawn point.
        notificationPS.transform.up = pos.normalized;

        ParticleSystem ps = notificationPS.GetComponentInChildren<ParticleSystem>();
        if (ps != null)
        {
            switch (type)
            {
                // Renderer.material creates a material instance for that renderer, so the texture
                // change stays with this effect.
                case PassengerBoosterType.fastForward: ps.GetComponent<Renderer>().material.SetTexture("_MainTex", this.particlesFastForward); break;
                case PassengerBoosterType.sleep: ps.GetComponent<Renderer>().material.SetTexture("_MainTex", this.particlesSleep); break;
                case PassengerBoosterType.present: ps.GetComponent<Renderer>().material.SetTexture("_MainTex", this.particlesPresent); break;
            }
        }
    }

    /*
     * EXECUTE BOOSTERS
     * 
     */

    public void ExecuteBooster_GotoSleep(GateWO gate)
    {
        if (gate == null || gate.gatePassengers == null) return;

        // The price is worked out before any passengers change, because the boost itself changes
        // the gate's passenger list.
        int price = GetPriceOfBoostForGate(gate, PassengerBoosterType.sleep);

        if (gate == null || gate.gatePassengers == null || 
            AMCore.Instance.inventoryData.SoftCurrency < price)
        {
            return;
        }

        List<PassengerWO> waitingPassengers = gate.gatePassengers.GetList();

        // Copies the list to an array, so the coroutine walks a fixed snapshot while passengers
        // change state.
        StartCoroutine(this.LeavePassengersOverTime(waitingPassengers.ToArray()));

        // Example: 9 points times 0.333 gives 2.997, which stays between 2 and the slot count and
        // truncates to 2, giving 11 points.
        gate.Connection.PopularityPoints += (int)Mathf.Clamp(gate.Connection.PopularityPoints * 0.333f, 2, gate.ParentAirport.GetPopularitySlots());

        SpawnNotificationParticles(this.currentGatePos, PassengerBoosterType.sleep);

        // The cooldown starts before the charge; both run only after the currency check has
        // passed.
        StartReplenishing(PassengerBoosterType.sleep);
        AMCore.Instance.inventoryData.ChangeSoftCurrency(-price);

        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "LessPeople", .5f);
    }

    IEnumerator LeavePassengersOverTime(PassengerWO[] waitingPassengers)
    {
        // Goes from last to first and sends one passenger off every 0.1 s, with full happiness.
        for (int i = waitingPassengers.Length - 1; i > -1; i--)
        {
            PassengerWO passenger = waitingPassengers[i];
            passenger.Happiness = 100;
            AMCore.Instance.controllers.passengers.ChangeState(passenger, PassengerState.isLeaving, passenger.CurrentAirport);

            yield return new WaitForSeconds(.1f);
        }
    }

    public void ExecuteBooster_GivePresents(GateWO gate)
    {
        if (gate == null || gate.gatePassengers == null) return;

        int price = GetPriceOfBoostForGate(gate, PassengerBoosterType.present);

        if (gate == null || gate.gatePassengers == null ||
            AMCore.Instance.inventoryData.SoftCurrency < price)
        {
            return;
        }

        List<PassengerWO> waitingPassengers = gate.gatePassengers.GetList();
        for (int i = waitingPassengers.Count - 1; i > -1; i--)
        {
            // Sets every waiting passenger's happiness to 300, whatever it was before.
            waitingPassengers[i].Happiness = 300;
        }

        SpawnNotificationParticles(this.currentGatePos, PassengerBoosterType.present);

        StartReplenishing(PassengerBoosterType.present);
        AMCore.Instance.inventoryData.ChangeSoftCurrency(-price);

        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "HappyPeople", .85f);
    }

    public void ExecuteBooster_FastForward(GateWO gate)
    {
        if (gate == null || gate.gatePassengers == null) return;

        int price = GetPriceOfBoostForGate(gate, PassengerBoosterType.fastForward);

        if (gate == null || gate.gatePassengers == null ||
            AMCore.Instance.inventoryData.SoftCurrency < price)
        {
            return;
        }

        List<PassengerWO> waitingPassengers = gate.gatePassengers.GetList();

        int highestUnitSize = 0;
        for (int i = waitingPassengers.Count - 1; i > -1; i--)
        {
            PassengerWO passenger = waitingPassengers[i];
            highestUnitSize = Mathf.Max(highestUnitSize, passenger.UnitSize);

            // Passengers still at the gate move into the gate queue; all queued passengers get
            // position 1.
            if (passenger.State == PassengerState.atGate)
            {
                AMCore.Instance.controllers.passengers.ChangeState(passenger, PassengerState.inGateQueue, gate);
                passenger.StatePosition = 1;
            }
            else if (passenger.State == PassengerState.inGateQueue)
            {
                passenger.StatePosition = 1;
            }
        }

        // With no waiting passengers, the largest unit size stays 0, so the jet unit size is used
        // and the division below never divides by zero.
        if (highestUnitSize == 0)
            highestUnitSize = AMCore.Instance.settings.waveGenerator.UnitSizeJet;

        // Example: 15 extra units with a largest unit size of 4 gives 3 groups by integer
        // division; the leftover 3 units are not spawned.
        int passengersAmount = CalcSpawnExtraPassengers(gate) / highestUnitSize;
        AMCore.Instance.controllers.passengers.SpawnPassengersAtGate(gate, passengersAmount, 0, false, highestUnitSize);

        SpawnNotificationParticles(this.currentGatePos, PassengerBoosterType.fastForward);

        StartReplenishing(PassengerBoosterType.fastForward);
        AMCore.Instance.inventoryData.ChangeSoftCurrency(-price);

        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.worldLayer, "MorePeople", .5f);
    }

    private int CalcSpawnExtraPassengers(GateWO gate)
    {
        List<AirplaneWO> items = AMCore.Instance.worldData.airplanes;
        // Only airplanes whose destination list includes this gate's destination count toward the
        // extra amount.
        items = items.FindAll(item => item.DestinationKeys.Contains(gate.DestinationKey));

        // The base amount is twice the modern unit size; a plane only raises it when half its
        // capacity is larger. Example: unit size 4 gives 8, and a plane with capacity 30 raises it
        // to 15.
        int extraPassengersAmount = AMCore.Instance.settings.waveGenerator.UnitSizeModern * 2;

        // sometimes modifier when Airplane has Large capacity
        foreach (AirplaneWO plane in items)
        {
            extraPassengersAmount = Mathf.Max(extraPassengersAmount, plane.mySharedInfo.Capacity/2);
        }

        return extraPassengersAmount;
    }

}
