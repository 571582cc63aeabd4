using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Contains methods that can be used to set the state of an airport to the state of an AirportEntityTemplate.
/// </summary>
public class StoreTemplateHelper : MonoBehaviour {
    /// <summary>
    /// Set only while the coroutine runs; a new upgrade request stops a running one before starting
    /// again.
    /// </summary>
    public bool isBusy;
    AirportEntityWO[] entitiesToDispose;

    float delay = 2f;
    AirportWO airport;

    void Start() {
        AMCore.Instance.gameLayerManager.OnExitGameLayer += OnExitGameLayer;
    }

    void OnDestroy() {
        AMCore.Instance.gameLayerManager.OnExitGameLayer -= OnExitGameLayer;
    }

    /// <summary>
    /// Leaving the airport layer cancels the rebuild, so no steps run against a scene that is no
    /// longer shown.
    /// </summary>
    void OnExitGameLayer(GameLayerType currentGameLayer) {
        if (currentGameLayer == GameLayerType.airport) {
            // StopCoroutine by name only stops coroutines that were started by the same string
            // name, which is why StartCoroutine below uses the string form.
            StopCoroutine("DoUpgradeAirportByTemplate");
            if (isBusy) {
                // Runs the end steps the stopped coroutine skipped, so input is restored; the UI fades
                // in again when the world layer is entered.
                AMCore.Instance.airportPopulator.populateAirportOnInit = true;
                AMCore.Instance.worldInputManager.EnableInput();
                AirportCameraController.allowTap = true;
                isBusy = false;
            }
        }
    }

    /// <summary>
    /// The data side is finished synchronously and saved before the visual rebuild starts, so the
    /// save already holds the template state even if the coroutine is stopped.
    /// </summary>
    public void UpgradeAirportByTemplate(AETemplateItem template, AirportWO airport, float delay = 2f) {
        if (isBusy) {
            StopCoroutine("DoUpgradeAirportByTemplate");
        }

        // Screen fade, world input and camera taps stay off until the coroutine ends, so the
        // player cannot act on a half-rebuilt airport.
        AMCore.Instance.UI.Fade(UI.FadeDirection.Out);
        AMCore.Instance.worldInputManager.DisableInput();
        AirportCameraController.allowTap = false;

        this.airport = airport;
        this.delay = delay;
        AMCore.Instance.worldData.CheckWorldObjectIntegrity(true);

        // Placement works on data only; scene objects are swapped later in
        // DoUpgradeAirportByTemplate.
        PlaceTemplateEnities(template, airport);
        DalneRix.Instance.saveGameManager.SaveGameToStorage(SaveGameManager.SavePackageKey_Resume, "Auto", true);
        StartCoroutine("DoUpgradeAirportByTemplate");
    }

    /// <summary>
    /// Places the template enities in the corrent areas and removes the overlapping enities in the airport.
    /// Leftover entities are added to inventory.
    /// </summary>
    /// <param name="template">Airport entity template.</param>
    /// <param name="airport">Airport WO.</param>
    public void PlaceTemplateEnities(AETemplateItem template, AirportWO airport) {
        // Sum of prices for the buildings actually placed; it is only logged, nothing is charged
        // here.
        int cost = 0;

        // Final layout of the airport as entity data: the current buildings first, then template
        // buildings added as slots get overwritten.
        List<AirportEntityData> resultList = new List<AirportEntityData>();
        List<AirportEntityData> resultListMain = new List<AirportEntityData>();
        List<AirportEntityData> resultListUpgrade = new List<AirportEntityData>();

        List<EntityTemplateWrapper> mainBuildings = new List<EntityTemplateWrapper>();
        List<EntityTemplateWrapper> upgradeBuildings = new List<EntityTemplateWrapper>();

        // Walks the template backwards; the main and upgrade lists therefore hold the entries in
        // reverse template order.
        int i = template.AirportEntities.Length;
        while (--i > -1) {
            EntityTemplateWrapper wrapper = template.AirportEntities[i];

            if (wrapper.info.isMainBuilding) {
                mainBuildings.Add(wrapper);
            } else {
                upgradeBuildings.Add(wrapper);
            }
        }

        // Areas given a main building by this template, mapped to that building's info so upgrades
        // can check which buildings they may attach to.
        Dictionary<Area, AirportEntitySharedInfo> newOccupiedAreas = new Dictionary<Area, AirportEntitySharedInfo>();
        List<Slot> occupiedSlots = new List<Slot>();

        Airport airportManager = AMCore.Instance.airportManager;

        // In this case it's better to create slots again because they could already be occupied by
        // wrong buildings. The airport template can have enities that are different than the current
        // airport state and we need to know where the old buildings are. Later on we overwrite it
        // by the new template entities.
        airportManager.CreateAirportSlots(false);

        List<Area> areas = airportManager.areas;

        List<AirportEntityWO> allEntities = airport.GetAllAirportEntities();
        i = allEntities.Count;
        while (--i > -1) {
            AirportEntityWO entity = allEntities[i];

            // Entities whose area or slot name no longer matches are only logged and left out of
            // the result list.
            Area area = areas.Find(item => item.name == entity.myData.areaName);

            if (area != null) {
                Slot slot = area.slots.Find(item => item.name == entity.myData.slotName);

                if (slot != null) {
                    // Marks slots that already hold a building, so RemoveOverlappingBuilding knows
                    // which old entry to send back to the inventory.
                    slot.occupied = true;
                    slot.currentEntityWO = entity;

                    if (entity.mySharedInfo.isMainBuilding) {
                        resultListMain.Add(entity.myData.Clone());
                    } else {
                        resultListUpgrade.Add(entity.myData.Clone());
                    }
                } else {
                    BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Slot: " + entity.myData.slotName + " could not be found!");
                }
            } else {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Area: " + entity.myData.areaName + " could not be found!");
            }
        }

        // Main buildings come before upgrades in the list, so they are created first in the loop
        // at the end.
        resultList.AddRange(resultListMain);
        resultList.AddRange(resultListUpgrade);

        AirportEntityController airportEntities = AMCore.Instance.controllers.airportEntities;

        // Start with the main buildings
        i = mainBuildings.Count;
        while (--i > -1) {
            EntityTemplateWrapper mainBuilding = mainBuildings[i];

            // Only areas not yet claimed by an earlier main building and whose name contains the
            // required area type qualify.
            List<Area> mainAreas = areas.FindAll(item => {
                return !newOccupiedAreas.ContainsKey(item) && item.name.Contains(mainBuilding.info.requiredAreaType);
            });
            List<Slot> mainSlots = new List<Slot>();

            foreach (Area area in mainAreas) {
                Slot slot = area.slots.Find(item => item.slotType == SlotType.main);
                if (slot != null) {
                    mainSlots.Add(slot);
                }
            }

            // false sorts before true, so free slots are filled first and existing buildings are
            // displaced only when no free slot is left.
            mainSlots.Sort((a, b) => a.occupied.CompareTo(b.occupied));
            // Copies that do not fit go to the inventory; e.g. amount 3 with 2 matching slots
            // places 2 and returns 1.
            int amount = Mathf.Min(mainBuilding.amount, mainSlots.Count);

            if (amount != mainBuilding.amount) {
                AddBuildingsToInventory(mainBuilding.type, mainBuilding.amount - amount);
            }

            // Calculate the upgrade cost for just the buildings that we place
            cost += (int)mainBuilding.info.Price * amount;

            for (int j = 0; j < amount; j++) {
                Slot mainSlot = mainSlots[j];

                RemoveOverlappingBuilding(mainSlot, resultList);

                AirportEntityData data = new AirportEntityData();
                data.airportEntityType = mainBuilding.type;
                data.areaName = mainSlot.parentArea.name;
                // Main buildings always use the slot named "slot_main", whatever the name of the
                // main-type slot found above.
                data.slotName = "slot_main";
                resultList.Add(data);

                // Add throws on a duplicate key; each area can only be chosen once because the
                // FindAll above excludes claimed areas.
                newOccupiedAreas.Add(mainSlot.parentArea, mainBuilding.info);
            }
        }

        // Check all the small upgrade buildings
        i = upgradeBuildings.Count;
        while (--i > -1) {
            EntityTemplateWrapper upgrageBuilding = upgradeBuildings[i];

            // Gates go into slots named with "slot_gate"; all other upgrades go into
            // "slot_upgrade" slots.
            string slotName = upgrageBuilding.info.EntityFunction != AirportEntityFunction.gate ? "slot_upgrade" : "slot_gate";
            int amount = 0;
            // Upgrades are placed only in areas that received a template main building in this
            // call; areas kept from the old layout are never used.
            foreach (KeyValuePair<Area, AirportEntitySharedInfo> keyPair in newOccupiedAreas) {
                if (amount >= upgrageBuilding.amount) {
                    break;
                }
                // Check if this upgrade building needs the area/LV building
                if (keyPair.Value.upgradeBuildings.Contains(upgrageBuilding.type)) {
                    if (amount >= upgrageBuilding.amount) {
                        break;
                    }

                    foreach (Slot slot in keyPair.Key.slots) {
                        // Check if we didn't already use this slot and if it contains the right slotName
                        if (!occupiedSlots.Contains(slot) && slot.name.Contains(slotName)) {
                            RemoveOverlappingBuilding(slot, resultList);

                            AirportEntityData data = new AirportEntityData();
                            data.airportEntityType = upgrageBuilding.type;
                            data.areaName = keyPair.Key.name;
                            data.slotName = slot.name;
                            resultList.Add(data);

                            // Keep the slot in memory and add the cost:
                            occupiedSlots.Add(slot);
                            cost += (int)upgrageBuilding.info.Price;

                            amount++;
                            if (amount >= upgrageBuilding.amount) {
                                break;
                            }
                        }
                    }
                }
            }

            // Add the non-placed buildings to the inventory
            if (amount < upgrageBuilding.amount) {
                AddBuildingsToInventory(upgrageBuilding.type, upgrageBuilding.amount - amount);
            }
        }

        // Remove all the buildings that are not overwritten:
        entitiesToDispose = AMCore.Instance.controllers.airports.RemoveAllBuildingsWithoutDisposing(airport);

        // Place all new buildings in the airport:
        foreach (AirportEntityData data in resultList) {
            // Gate entries are skipped here; terminals below create their own two gates, so
            // copying them as well would place them twice.
            if (data.airportEntityType == AirportEntityType.terminalGateModern ||
               data.airportEntityType == AirportEntityType.terminalGateOld) {
                continue;
            }

            airportEntities.CreateWOFromEntityData(data, airport);

            if (data.airportEntityType == AirportEntityType.terminalOld ||
                data.airportEntityType == AirportEntityType.terminalModern) {
                // Each terminal gets exactly two gates of the matching era, in "slot_gate_1" and
                // "slot_gate_2".
                for (int j = 0; j < 2; j++) {
                    AirportEntityData gateData = new AirportEntityData();
                    gateData.airportEntityType = (data.airportEntityType == AirportEntityType.terminalOld) ? AirportEntityType.terminalGateOld : AirportEntityType.terminalGateModern;
                    gateData.areaName = data.areaName;
                    gateData.slotName = "slot_gate_" + ((j + 1) + "");
                    airportEntities.CreateWOFromEntityData(gateData, airport);
                }
            }
        }

        // Slots were rebuilt and marked occupied for this calculation, so they are reset before
        // normal placement uses them.
        airportManager.ResetSlots();

        BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "Upgrade cost: " + cost);
    }

    /// <summary>
    /// Adds the buildings to inventory so they can be used again. Typically because the airport does not have
    /// a spot aviable for this type of building.
    /// </summary>
    /// <param name="airportEntityType">Airport entity type.</param>
    /// <param name="amount">Amount of buildings that should be returned.</param>
    void AddBuildingsToInventory(AirportEntityType airportEntityType, int amount) {
        BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "AddBuildingsToInventory: " + airportEntityType + ", amount: " + amount);

        // Adds one inventory entry per building; nothing is added when amount is zero or below, or
        // when there is no inventoryData.
        while (--amount > -1) {
            // Add to inventory
            if (AMCore.Instance.inventoryData != null) {
                AMCore.Instance.inventoryData.AddBuilding(airportEntityType + "");
            }
        }
    }

    /// <summary>
    /// Only acts on slots that held a building when the slots were rebuilt; the old entry for that
    /// area and slot is moved to the inventory so it is not lost or placed twice.
    /// </summary>
    void RemoveOverlappingBuilding(Slot slot, List<AirportEntityData> resultList) {
        if (slot.occupied) {
            int overlapIndex = resultList.FindIndex(item => item.areaName == slot.parentArea.name && item.slotName == slot.name);

            if (overlapIndex != -1) {
                BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "RemoveOverlappingBuilding: " + resultList[overlapIndex].airportEntityType);
                // Add to inventory
                if (AMCore.Instance.inventoryData != null) {
                    AMCore.Instance.inventoryData.AddBuilding(resultList[overlapIndex].airportEntityType + "");
                }
                // Remove from list
                resultList.RemoveAt(overlapIndex);
            } else {
                BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, "Location of building was NOT found.");
            }
        }
    }

    public IEnumerator DoUpgradeAirportByTemplate() {
        if (airport != null) {
            isBusy = true;

            Airport airportManager = AMCore.Instance.airportManager;

            // Gives the fade started by UpgradeAirportByTemplate time to finish before the camera
            // moves.
            yield return new WaitForSeconds(delay);

            AMCore.Instance.UI.Fade(UI.FadeDirection.Out);
            AMCore.Instance.worldInputManager.DisableInput();
            AirportCameraController.allowTap = false;

            // An airport that is already shown keeps its old buildings standing until they are
            // removed below.
            bool alreadyShown = AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport && AMCore.Instance.gameLayerManager.currentAirportWorldObject == airport;

            // Turned off while moving to the airport so the old layout is not populated, and back
            // on after the move.
            AMCore.Instance.airportPopulator.populateAirportOnInit = false;
            if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.airport) {
                // Moves to the target airport only if another airport is open; the loop waits for
                // the layer transition to finish.
                if (AMCore.Instance.gameLayerManager.currentAirportWorldObject != airport) {
                    AMCore.Instance.gameLayerManager.GotoNextAirport(airport, 1, null);
                    while (AMCore.Instance.gameLayerManager.transitionBusy) {
                        yield return new WaitForEndOfFrame();
                    }
                }
            } else {
                AMCore.Instance.worldInputManager.SelectAndGotoAirport(airport, "Store (bought template)", false);
                // Coming from the world map, waits for both the camera move and the switch to the
                // airport layer.
                while (AMCore.Instance.controllers.worldCamera.moveToBusy ||
                       AMCore.Instance.gameLayerManager.currentGameLayer != GameLayerType.airport) {
                    yield return new WaitForEndOfFrame();
                }
            }

            AMCore.Instance.airportPopulator.populateAirportOnInit = true;

            // Fade and input lock are set again after each transition, which may have changed
            // them.
            AMCore.Instance.UI.Fade(UI.FadeDirection.Out);
            AMCore.Instance.worldInputManager.DisableInput();
            AirportCameraController.allowTap = false;

            // Remove unused buildings that are connected to the airport's bank
            if (entitiesToDispose != null && !alreadyShown) {
                BRAROZA.Log.Do(BRAROZA.DebugPriority.Low, "entitiesToDispose: " + entitiesToDispose.Length);
                // PlaceEntity with true puts the displaced buildings in the scene so they are
                // removed visually; the objects are disposed only at the end.
                for (int i = entitiesToDispose.Length; --i > -1;) {
                    // Dispose in BG
                    airportManager.PlaceEntity(entitiesToDispose[i], true, true);
                }
            }

            while (AMCore.Instance.gameLayerManager.transitionBusy) {
                yield return new WaitForEndOfFrame();
            }

            AMCore.Instance.UI.Fade(UI.FadeDirection.Out);
            AMCore.Instance.worldInputManager.DisableInput();
            AirportCameraController.allowTap = false;

            // A short wait so the scene has settled before the current entities are read.
            yield return new WaitForSeconds(1f);

            // Get the entities after the upgrade starts:
            List<AirportEntity> oldEntities = airportManager.entities;

            if (oldEntities != null) {
                List<AirportEntity> oldMainBuildings = oldEntities.FindAll(item => item.airportEntityWO.mySharedInfo.isMainBuilding);
                List<AirportEntity> oldUpgradeBuildings = oldEntities.FindAll(item => !item.airportEntityWO.mySharedInfo.isMainBuilding);

                // Remove the buildings that we don't want to destroy
                for (int i = oldUpgradeBuildings.Count; --i > -1;) {
                    if (oldUpgradeBuildings[i].gameObject != null) {
                        airportManager.DeleteEntity(oldUpgradeBuildings[i].gameObject, false, 0f);
                        // The short waits per building make removal and placement play one by one
                        // instead of all at once.
                        yield return new WaitForSeconds(0.04f);
                    }
                }
                for (int i = oldMainBuildings.Count; --i > -1;) {
                    if (oldMainBuildings[i].gameObject != null) {
                        airportManager.DeleteEntity(oldMainBuildings[i].gameObject, false, 0f);
                        yield return new WaitForSeconds(0.04f);
                    }
                }
            } else {
                BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "Upgrade Airport by template: entities null!");
            }

            if (AMCore.Instance.airportPopulator != null && AMCore.Instance.airportPopulator.aStarManager != null) {
                // Old path data is cleared since the building layout has changed.
                AMCore.Instance.airportPopulator.aStarManager.Dispose(true);
            }

            // Add all new buildings:
            List<AirportEntityWO> allNewEntities = airport.GetAllAirportEntities(true);

            List<AirportEntityWO> newMainBuildings = allNewEntities.FindAll(item => item.mySharedInfo.isMainBuilding);
            List<AirportEntityWO> newUpgradeBuildings = allNewEntities.FindAll(item => !item.mySharedInfo.isMainBuilding);

            foreach (AirportEntityWO entity in newMainBuildings) {
                airportManager.PlaceEntity(entity, false, true);
                yield return new WaitForSeconds(0.04f);
            }

            foreach (AirportEntityWO entity in newUpgradeBuildings) {
                airportManager.PlaceEntity(entity, false, true);
                yield return new WaitForSeconds(0.04f);
            }

            // The paths are found again on the new layout.
            AMCore.Instance.airportPopulator.aStarManager.Initialize(true);

            // Remove all unused buildings from the new list
            if (entitiesToDispose != null) {
                // Disposed only after the new layout is placed, because the loop near the start
                // still used these objects.
                for (int i = entitiesToDispose.Length; --i > -1;) {
                    entitiesToDispose[i].Dispose();
                }
            }
        } else {
            BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, "AREAS UNKNOWN!");
            // UNABLE TO PLACE AIRPORT!
        }

        // The end steps run even without an airport, so input and fade are always restored and
        // isBusy is cleared.
        yield return new WaitForSeconds(0.5f);

        AMCore.Instance.UI.Fade(UI.FadeDirection.In);
        AMCore.Instance.worldInputManager.EnableInput();
        AirportCameraController.allowTap = true;

        AMCore.Instance.UI.AirportInspectorView.UpdateValues();

        isBusy = false;
    }
}
