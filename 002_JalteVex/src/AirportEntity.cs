/*
 * Controls one placed airport building. It holds the building's world-object data and tracks an
 * interaction mode, and from that it drives the shared entity view UI, the material highlight and
 * the floating text particles. Every mode change goes through SetEntityMode, which updates the
 * view and material, restores the child asset's pose and only then stores the new mode. Selecting
 * the building offers delete and upgrade buttons, and the delete button leads to a DELETION
 * confirmation wired to OnConfirmSell or OnCancelDeletion. Place and Remove show the drop
 * animation and the stat particles. Awake must run before SetEntityMode because it caches the
 * asset and the view, and Init supplies the data most methods dereference.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BRAROZA;
using UnityEngine.Events;
using SimpleJSON;

public class AirportEntity : MonoBehaviour, IResettableGameObject
{
    public AirportEntityWO airportEntityWO;
    public AirportEntityMode airportEntityMode;
    public Transform mySlot;
    public Transform entityAsset;
    /// <summary>
    /// Overwritten in Awake with the first child's pose; ResetEntityAsset puts the asset back to
    /// these values.
    /// </summary>
    private Vector3 entityAssetOriginalLocalPosition = Vector3.one;
    private Vector3 entityAssetOriginalLocalEuler = Vector3.one;
    /// <summary>
    /// Seconds added between successive text particles so they appear one after another. For
    /// example, placing a gate that costs money shows the gate text at 0.3 and the price at 0.8,
    /// and the next shown stat appears at 1.3.
    /// </summary>
    private float particleDelayInc = 0.5f;

    /// <summary>
    /// Shared view taken from the UI singleton, not one per entity; SetEntityMode points it at this
    /// transform each time it applies a mode.
    /// </summary>
    private AirportEntityView airportEntityView;

    private List<AirportEntityType> upgradeBuildings = new List<AirportEntityType>();

    private void Awake()
    {
        // Requires at least one child; the first child is treated as the visual asset that
        // highlights and pose resets act on.
        entityAsset = transform.GetChild(0);
        entityAssetOriginalLocalPosition = entityAsset.localPosition;
        entityAssetOriginalLocalEuler = entityAsset.localEulerAngles;
        airportEntityView = AMCore.Instance.UI.AirportEntityView;
    }

    /// <summary>
    /// Runway lights are switched on before the data is stored; TurnOnRunwayLights only searches
    /// child transforms, so it does not need airportEntityWO.
    /// </summary>
    public void Init(AirportEntityWO aed)
    {
        if (aed.mySharedInfo.EntityFunction == AirportEntityFunction.runway)
        {
            TurnOnRunwayLights();
        }
        this.airportEntityWO = aed;
    }


    public void ResetGameObject() {
        
        // Forced, so the view is hidden and normal materials are restored even when the mode is
        // already DEFAULT or still GETTING_PLACED.
        SetEntityMode(AirportEntityMode.DEFAULT, true);
    }


    /// <summary>
    /// Dispatches a per-frame handler by mode; DEFAULT and GETTING_PLACED have no handler.
    /// </summary>
    private void Update()
    {
        switch (airportEntityMode)
        {
            case AirportEntityMode.DEFAULT:
                break;

            case AirportEntityMode.BUILD_MODE:
                HandleBuildMode();
                break;

            case AirportEntityMode.DELETION:
                HandleDeleteMode();
                break;

            case AirportEntityMode.SELECTED:
                HandleSelectedMode();
                break;

            case AirportEntityMode.SUB_DELETION:
                HandleSubDeleteMode();
                break;
        }
    }

    public void OnConfirmDeletion()
    {
        if (this.airportEntityWO == null)
            return;

        // The removal price for the entity plus its upgrades is subtracted from soft currency, so
        // a positive value costs the player.
        int priceDelta = AirportHelper.GetEntityPlusUpgradesRemovePrice(airportEntityWO);

        AMCore.Instance.inventoryData.ChangeSoftCurrency(-priceDelta, false, ChangeSoftCurrencyType.generic, 2014);

        // The building and its upgrades go back to the inventory, which is what separates this
        // path from OnConfirmSell.
        AirportHelper.AddBuildingAndUpgradesToInventory(airportEntityWO);

        Analytics.DoItemDeletedEvent(airportEntityWO.myData.airportEntityType.ToString(), AEStoreItemType.Buildings.ToString(), priceDelta);

        // Searches the scene on every call; if no Airport exists the cast yields null and
        // DeleteEntity throws.
        Airport airport = (Airport)FindObjectOfType(typeof(Airport));

        //delete current entity
        airport.DeleteEntity(this.gameObject);

        TechtreeManager.Instance.updateBuildingWrapperList();

        // Locks camera gestures for 0.3 seconds before the mode is reset.
        AMCore.Instance.controllers.airportCamera.LockGestures(0.3f);

        SetEntityMode(AirportEntityMode.DEFAULT, true);
    }

    /// <summary>
    /// The handler the DELETION confirmation button calls: it credits the sell price instead of
    /// charging a removal price and adds nothing to the inventory.
    /// </summary>
    public void OnConfirmSell()
    {
        if (this.airportEntityWO == null)
            return;

        int price = AirportHelper.GetEntityPlusUpgradesSellPrice(airportEntityWO);

        AMCore.Instance.inventoryData.ChangeSoftCurrency(price, false, ChangeSoftCurrencyType.generic, 2014);

        Analytics.DoItemDeletedEvent(airportEntityWO.myData.airportEntityType.ToString(), AEStoreItemType.Buildings.ToString(), price);

        Airport airport = (Airport)FindObjectOfType(typeof(Airport));

        //delete current entity
        airport.DeleteEntity(this.gameObject);

        TechtreeManager.Instance.updateBuildingWrapperList();

        AMCore.Instance.controllers.airportCamera.LockGestures(0.3f);

        SetEntityMode(AirportEntityMode.DEFAULT, true);
    }

    /// <summary>
    /// Only asks the helper to unselect; this entity's own mode is not changed here.
    /// </summary>
    public void OnCancelDeletion()
    {
        AirportHelper.UnselectEntity();
        AMCore.Instance.controllers.airportCamera.LockGestures(0.3f);
    }

    /// <summary>
    /// The helper decides whether deletion may start. On success the entity first drops to DEFAULT
    /// without overwrite, which hides the view when coming from SELECTED and does nothing when
    /// already DEFAULT, and then DELETION shows the sell prompt.
    /// </summary>
    public void OnDeleteEntity()
    {
        if (AirportHelper.EntitySetDeletion(this.gameObject))
        {
            SetEntityMode(AirportEntityMode.DEFAULT, false);
            SetEntityMode(AirportEntityMode.DELETION);
            AMCore.Instance.controllers.airportCamera.LockGestures(0.3f);
        }
    }

    /// <summary>
    /// Opens the shop with this building's shared info selected, then drops to DEFAULT, which hides
    /// the entity view.
    /// </summary>
    public void OnUpgradeEntity()
    {
        AMCore.Instance.UI.BuildingShopView.Show();
        AMCore.Instance.UI.BuildingShopView.SelectBuilding(airportEntityWO.mySharedInfo, true, true);

        SetEntityMode(AirportEntityMode.DEFAULT, false);
        AMCore.Instance.controllers.airportCamera.LockGestures(0.3f);
    }

    /// <summary>
    /// Returns early when the mode is unchanged and overwrite is false, or when entityAsset is
    /// null. While GETTING_PLACED, only overwrite calls take effect, so the placement coroutine's
    /// closing forced call is what leaves that mode. The mode is stored only after the view, the
    /// material and the asset pose have been updated.
    /// </summary>
    public void SetEntityMode(AirportEntityMode entityMode, bool overwriteMode = false)
    {
        if (!overwriteMode && this.airportEntityMode == entityMode)
            return;

        if (entityAsset == null)
            return;

        if (this.airportEntityMode != AirportEntityMode.GETTING_PLACED || overwriteMode)
        {
            airportEntityView.SetSelectedTransform(this.transform);

            switch (entityMode)
            {
                case AirportEntityMode.SELECTED:

                    // Title key is "BuildingTitle_" followed by the entity type.
                    string title = DictionaryDeserializer.GetText("BuildingTitle_" + this.airportEntityWO.mySharedInfo.EntityType);
                    airportEntityView.ShowBuildingName(title);

                    bool showUpgradeButton = false;

                    // The upgrade button is offered only for a main building with at least one
                    // configured upgrade.
                    if (this.airportEntityWO.mySharedInfo.isMainBuilding && (this.airportEntityWO.mySharedInfo.upgradeBuildings.Count > 0) && this.airportEntityWO.mySharedInfo != null)
                    {
                        showUpgradeButton = true;
                    }

                    // Without an upgrade, null is passed in place of the upgrade callback.
                    if (showUpgradeButton)
                    {
                        airportEntityView.ShowEditBuildingButtons(OnDeleteEntity, OnUpgradeEntity);
                    }
                    else
                    {
                        airportEntityView.ShowEditBuildingButtons(OnDeleteEntity, null);
                    }

                    MaterialManager.EntitySetEffect(entityAsset, AirportMaterialEffect.highlight);
                    MaterialManager.EntitySetColor(entityAsset, Color.white);
                    break;

                case AirportEntityMode.DELETION:

                    // The sell price covers the entity plus its upgrades and comes from the same
                    // helper whose int result OnConfirmSell credits, so the shown amount and the
                    // paid amount agree.
                    float price = AirportHelper.GetEntityPlusUpgradesSellPrice(airportEntityWO);
                    string name = DictionaryDeserializer.GetText("BuildingTitle_" + this.airportEntityWO.mySharedInfo.EntityType.ToString());
                    string sellingText = DictionaryDeserializer.GetDynamicText("SellConfirmBuilding", new DictionaryTextVariable("name", name));
                    airportEntityView.ShowSellInfo((int)price, sellingText);
                    // Confirm goes to OnConfirmSell, not OnConfirmDeletion.
                    airportEntityView.ShowConfirmationButtons(OnConfirmSell, OnCancelDeletion);

                    MaterialManager.EntitySetEffect(entityAsset, AirportMaterialEffect.highlight);
                    MaterialManager.EntitySetColor(entityAsset, Color.red);

                    break;

                // Only tints the asset red; no UI is shown for SUB_DELETION.
                case AirportEntityMode.SUB_DELETION:
                    MaterialManager.EntitySetEffect(entityAsset, AirportMaterialEffect.highlight);
                    MaterialManager.EntitySetColor(entityAsset, Color.red);
                    break;

                // DEFAULT is the only case that hides the shared view.
                case AirportEntityMode.DEFAULT:
                    airportEntityView.HideAll();
                    MaterialManager.EntitySetEffect(entityAsset, AirportMaterialEffect.normal);
                    MaterialManager.EntitySetColor(entityAsset, Color.white);
                    break;

                case AirportEntityMode.GETTING_PLACED:
                    MaterialManager.EntitySetEffect(entityAsset, AirportMaterialEffect.normal);
                    MaterialManager.EntitySetColor(entityAsset, Color.white);
                    break;

                case AirportEntityMode.BUILD_MODE:
                    MaterialManager.EntitySetEffect(entityAsset, AirportMaterialEffect.normal);
                    MaterialManager.EntitySetColor(entityAsset, Color.white);
                    break;
            }

            // Undoes any offset applied to the child asset, whichever mode is being entered.
            ResetEntityAsset();

            this.airportEntityMode = entityMode;
        }
    }

    private void HandleSelectedMode()
    {
    }

    private void HandleBuildMode()
    {
    }

    private void HandleDeleteMode()
    {
    }

    private void HandleSubDeleteMode()
    {
    }

    private void ResetEntityAsset()
    {
        entityAsset.localPosition = entityAssetOriginalLocalPosition;
        entityAsset.localRotation = Quaternion.Euler(entityAssetOriginalLocalEuler);
    }

    /// <summary>
    /// The vertical offset is abs(sin(t*8))*8, which bounces between 0 and 8 units; at t≈0.196,
    /// sin(1.57)≈1 gives 8. X and Z tilt get random offsets within ±30 degrees and Y is kept. The
    /// slerp step is at most 0.06*0.7=0.042 per call because of the clamp.
    /// </summary>
    private void Shake()
    {
        float dt = Mathf.Clamp(Time.deltaTime, 0, 0.06f);
        var offsetY = Mathf.Abs(Mathf.Sin(Time.realtimeSinceStartup * 8f)) * 8f;
        entityAsset.localPosition = new Vector3(entityAssetOriginalLocalPosition.x, entityAssetOriginalLocalPosition.y + offsetY, entityAssetOriginalLocalPosition.z);
        float amplitude = 30f;

        Vector3 eulerOffset = new Vector3(
            UnityEngine.Random.Range(-amplitude, amplitude),
            UnityEngine.Random.Range(-amplitude, amplitude),
            UnityEngine.Random.Range(-amplitude, amplitude));

        entityAsset.localRotation = Quaternion.Slerp(entityAsset.localRotation, Quaternion.Euler(
            new Vector3(entityAssetOriginalLocalEuler.x + eulerOffset.x,
                        entityAssetOriginalLocalEuler.y,
                        entityAssetOriginalLocalEuler.z + eulerOffset.z)), dt * 0.7f);
    }

    public void Place(Transform destinationTransform, bool placeImmediate)
    {
        // The slot is stored before either path runs.
        this.mySlot = destinationTransform;

        float duration = 0.3f;

        if (!placeImmediate)
        {
            StartCoroutine(PlacementCoroutine(destinationTransform, duration));

            // The coroutine is already started, so the drop animation runs even if the null check
            // below skips the particles.
            AirportEntitySharedInfo info = this.airportEntityWO.mySharedInfo;

            if (info == null)
            {
                BRAROZA.Log.DoError(DebugPriority.HIGH, "AirportEntity PlacementCoroutine ERROR: Info is NULL!");
                return;
            }

            // The first particle waits 0.3 seconds, the same as the drop duration.
            float delayFactor = duration;

            if (this.airportEntityWO is GateWO)
            {
                TextParticleManager.AddTextParticle(destinationTransform, DictionaryDeserializer.GetText("TextParticlePossibleConnection"), delayFactor);
                delayFactor += particleDelayInc;
            }

            // The price is negated to show the purchase as a cost; a Price of 500 gives "$ -500",
            // flagged as negative. The buy sound plays only when the price is nonzero.
            if (ShowInfoTextParticles(destinationTransform, -this.airportEntityWO.mySharedInfo.Price, delayFactor, null, "$ "))
            {
                DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.airportLayer, "BuySound");
                delayFactor += particleDelayInc;
            }

            // Each stat particle appears only when its value is nonzero and advances the delay
            // only then, so zero stats leave no gap in the sequence.
            if (ShowInfoTextParticles(destinationTransform, info.LandingSlotsInc, delayFactor, DictionaryDeserializer.GetText("TextParticleLandingSlots")))
                delayFactor += particleDelayInc;

            if (ShowInfoTextParticles(destinationTransform, info.PopularitySlotsInc, delayFactor, DictionaryDeserializer.GetText("TextParticlePopularity")))
                delayFactor += particleDelayInc;

            if (ShowInfoTextParticles(destinationTransform, info.HappinessPercentageInc, delayFactor, DictionaryDeserializer.GetText("TextParticleHappiness")))
                delayFactor += particleDelayInc;

            if (ShowInfoTextParticles(destinationTransform, info.PopularitySlotsInc, delayFactor, DictionaryDeserializer.GetText("TextParticleMaintenance")))
                delayFactor += particleDelayInc;

            if (info.EntityFunction == AirportEntityFunction.runway)
            {
                TurnOnRunwayLights();
            }
        }

        else
        {
            // The immediate path moves the parent, so the entity must have a parent transform.
            base.transform.parent.position = destinationTransform.position;
            base.transform.parent.rotation = destinationTransform.rotation;
        }
    }

    /// <summary>
    /// Paths are relative to this transform; any of the three that is missing is skipped, so a
    /// runway with any subset of them works.
    /// </summary>
    private void TurnOnRunwayLights()
    {
        Transform transformEast = base.transform.Find("runwayEast/RunwayLights");
        Transform transformNorth = base.transform.Find("runwayNorth/RunwayLights");
        Transform transformWest = base.transform.Find("runwayWest/RunwayLights");

        if (transformEast != null)
            transformEast.gameObject.SetActive(true);

        if (transformNorth != null)
            transformNorth.gameObject.SetActive(true);

        if (transformWest != null)
            transformWest.gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts 250 units above the slot and lerps the parent down over dur seconds. GETTING_PLACED
    /// is set first so non-overwriting mode changes are ignored during the fall, and the forced
    /// DEFAULT at the end releases it.
    /// </summary>
    private System.Collections.IEnumerator PlacementCoroutine(Transform destinationTransform, float dur)
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.airportLayer, "ConfirmOrCreateBuildingOrUpgradeSound");
        SetEntityMode(AirportEntityMode.GETTING_PLACED);

        Vector3 startPosition = destinationTransform.position + new Vector3(0, 250, 0);
        Vector3 destinationPosition = destinationTransform.position;
        Vector3 startRotation = destinationTransform.eulerAngles;
        Vector3 destinationRotation = destinationTransform.eulerAngles;
        float duration = dur;
        float time = 0.0f;
        float percentage = 0.0f;

        while (time < duration)
        {
            // Time advances by the frame delta and is capped at 1; the loop ends once it reaches
            // the duration.
            time = Mathf.Min(1, time + Time.deltaTime);
            // This eased fraction drives both the position and the rotation lerp.
            percentage = MathHelper.EaseInQ(time, 0, 1, duration);

            base.transform.parent.position = Vector3.Lerp(startPosition, destinationPosition, percentage);
            base.transform.parent.eulerAngles = Vector3.Lerp(startRotation, destinationRotation, percentage);
            yield return null;
        }
        SetEntityMode(AirportEntityMode.DEFAULT, true);
    }

    /// <summary>
    /// Sets DEFAULT without overwrite, so the call is ignored while the entity is GETTING_PLACED.
    /// Returns the accumulated spacing, not including startParticlesDelay, so a caller can chain
    /// further particles. For example, a gate with a nonzero price and landing slots returns 1.5.
    /// </summary>
    public float Remove(bool removeImmediate, float startParticlesDelay)
    {     
        float delayFactor = 0f;
        SetEntityMode(AirportEntityMode.DEFAULT);
        if (!removeImmediate)
        {
            AirportEntitySharedInfo info = this.airportEntityWO.mySharedInfo;

            if (info == null)
            {
                BRAROZA.Log.DoError(DebugPriority.HIGH, "AirportEntity PlacementCoroutine ERROR: Info is NULL!");
                return delayFactor;
            }

            if (this.airportEntityWO is GateWO)
            {
                GateWO gateWO = this.airportEntityWO as GateWO;
                DictionaryTextVariable[] textVariables = new DictionaryTextVariable[] { new DictionaryTextVariable("Airport", gateWO.DestinationKey) };
                // A non-empty destination key gives a message built with that key; otherwise a
                // generic lost-connection text is shown.
                string gateText = (gateWO.DestinationKey != null && gateWO.DestinationKey != string.Empty)
                    ? DictionaryDeserializer.GetDynamicText("ConnectionRemoved", textVariables)
                    : DictionaryDeserializer.GetText("TextParticleLessConnection");
                TextParticleManager.AddTextParticle(this.transform, gateText, delayFactor);
                delayFactor += particleDelayInc;
            }

            // The refund shown is the base Price times AirportPopulator.sellPercentage, displayed
            // as a positive amount with the gain sound.
            if (ShowInfoTextParticles(this.transform, this.airportEntityWO.mySharedInfo.Price * AirportPopulator.sellPercentage, startParticlesDelay + delayFactor, null, "$ "))
            {
                DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.airportLayer, "GainMoneySound", 0.9f);
                delayFactor += particleDelayInc;
            }

            // The stats are negated so each one shows as lost.
            if (ShowInfoTextParticles(this.transform, -info.LandingSlotsInc, startParticlesDelay + delayFactor, DictionaryDeserializer.GetText("TextParticleLandingSlots")))
                delayFactor += particleDelayInc;

            if (ShowInfoTextParticles(this.transform, -info.PopularitySlotsInc, startParticlesDelay + delayFactor, DictionaryDeserializer.GetText("TextParticlePopularity")))
                delayFactor += particleDelayInc;

            if (ShowInfoTextParticles(this.transform, -info.HappinessPercentageInc, startParticlesDelay + delayFactor, DictionaryDeserializer.GetText("TextParticleHappiness")))
                delayFactor += particleDelayInc;

            if (ShowInfoTextParticles(this.transform, -info.PopularitySlotsInc, startParticlesDelay + delayFactor, DictionaryDeserializer.GetText("TextParticleMaintenance")))
                delayFactor += particleDelayInc;
        }

        return delayFactor;
    }

    /// <summary>
    /// Returns whether a particle was added, and callers advance their delay only on true. The text
    /// is prefix, then "+ " for positive values, then the value, then the suffix; a value of 3 with
    /// no prefix and suffix "X" gives "+ 3X". The last argument marks negative values.
    /// </summary>
    private bool ShowInfoTextParticles(Transform refTransform, float value, float delay, string suffix, string prefix = null)
    {
        if (value != 0)
        {
            TextParticleManager.AddTextParticle(refTransform, (prefix == null ? string.Empty : prefix) + (value > 0 ? "+ " : string.Empty) + value + (suffix == null ? string.Empty : suffix), delay, value < 0);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns an empty list for non-main buildings. Otherwise it takes the upgrade types from the
    /// library entry matching this entity's type and keeps those the techtree reports as unlocked.
    /// </summary>
    public List<AirportEntityType> getListOfUpgrades()
    {
        List<AirportEntityType> listOfUpgrades = new List<AirportEntityType>();

        if (airportEntityWO.mySharedInfo != null && airportEntityWO.mySharedInfo.isMainBuilding)
        {
            // List.Find returns null when no entry matches, and reading upgradeBuildings from null
            // throws.
            List<AirportEntityType> AirportEntityTypeSharedInfo = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo.Find(item => item.EntityType == this.airportEntityWO.myData.airportEntityType).upgradeBuildings;

            if (AirportEntityTypeSharedInfo == null || AirportEntityTypeSharedInfo.Count == 0)
                return listOfUpgrades;

            foreach (AirportEntityType buildingType in AirportEntityTypeSharedInfo)
            {
                if (!TechtreeManager.Instance.isAirportEntityLocked(buildingType))
                {
                    listOfUpgrades.Add(buildingType);
                }
            }
        }
        return listOfUpgrades;
    }
}
