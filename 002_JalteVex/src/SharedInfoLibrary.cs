/*
 * Holds the shared definition data for passengers, the airport, slot overwrites, airport entities
 * and airplanes. It adds Inspector context-menu commands for editing that data. One command sorts
 * the entity list, several recalculate or normalize fields on each entry in place, and the rest
 * only build log output. Each runs on its own when chosen from the component menu, and none calls
 * another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BRAROZA;

[ExecuteInEditMode, Serializable]
public class SharedInfoLibrary : MonoBehaviour
{
    public PassengerSharedInfo PassengerSharedInfo;
    public AirportSharedInfo AirportSharedInfo;
    public List<AreaSlotOverwrite> AirportEntitySlotOverwrites;
    public List<AirportEntitySharedInfo> AirportEntitySharedInfo;
    public List<AirplaneSharedInfo> AirplanesSharedInfo;

    /// <summary>
    /// Orders entries by the ascending integer value of EntityType; List.Sort is not stable, so
    /// entries sharing a type may swap places.
    /// </summary>
    [ContextMenu("Sort AirportEntitySharedInfo by enum")]
    private void SortAirportEntitySharedInfo()
    {
        AirportEntitySharedInfo.Sort(AirportEntitySharedInfoSorter);
    }

    /// <summary>
    /// Returns the difference of the two enum integers; for example, 3 and 5 give -2, which places
    /// a first.
    /// </summary>
    private int AirportEntitySharedInfoSorter(AirportEntitySharedInfo a, AirportEntitySharedInfo b)
    {
        return (int) a.EntityType - (int) b.EntityType;
    }

    /// <summary>
    /// Sums, per entity: the era base cost for a main building or side part, the era gate cost when
    /// EntityFunction is not none, one table cost per buff level from GameStatsHelper, 75 per
    /// upgrade building, and 250 if any anti flag is set. Era and buff levels index four-entry
    /// tables, so they must lie in 0 to 3. Example: a main building in era 1 with no function, all
    /// buff levels 0, two upgrades and anti fog costs 600 + 150 + 250 = 1000.
    /// </summary>
    [ContextMenu("Auto-Calculate AirportEntity-Prices based on Stats")]
    private void AutoCalculateAirportEntityPrices()
    {
        Log.Do(DebugPriority.Info, "Start Calculating prices for: " + AirportEntitySharedInfo.Count + " items");
        var baseCostByEra_MainBuilding = new[] {200f, 600f, 1100f, 1500f};
        var baseCostByEra_SidePart = new[] {50f, 200f, 300f, 400f};
        var baseCostByEra_Gate = new[] {50f, 250f, 500f, 750f};
        var costMultiplierForLandingSlot = new[] {0f, 250f, 600f, 1500f};
        var costMultiplierForPopularitySlot = new[] {0f, 1250f, 3500f, 7000f};
        var costMultiplierForHappinessPercentage = new[] {0f, 250f, 700f, 1750f};
        var costMultiplierForMaintenancePercentage = new[] {0f, 300f, 750f, 2000f};
        var costPerUpgrade = 75f;
        var extraCostAntiXXX = 250f;

        var totalCurrentPrice = 0f;
        var totalNewPrice = 0f;

        foreach (var airportEntity in AirportEntitySharedInfo)
        {
            totalCurrentPrice += airportEntity.Price;
            var currentPrice = airportEntity.Price;
            var newPrice = 0f;
            var era = (int) airportEntity.EraClass;
            newPrice += airportEntity.isMainBuilding ? baseCostByEra_MainBuilding[era] : baseCostByEra_SidePart[era];
            if (airportEntity.EntityFunction != AirportEntityFunction.none)
                newPrice += baseCostByEra_Gate[era];

            // Level 0 costs nothing in every buff table, so an entity without that buff adds
            // nothing.
            newPrice += costMultiplierForHappinessPercentage[(int) GameStatsHelper.GetBuff_HappinessIncrement(airportEntity)];
            newPrice += costMultiplierForMaintenancePercentage[(int)GameStatsHelper.GetBuff_MaintenanceIncrement(airportEntity)];
            newPrice += costMultiplierForLandingSlot[(int)GameStatsHelper.GetBuff_LandingSlots(airportEntity)];
            newPrice += costMultiplierForPopularitySlot[(int)GameStatsHelper.GetBuff_PopularitySlots(airportEntity)];

            newPrice += airportEntity.upgradeBuildings.Count*costPerUpgrade;
            if (airportEntity.isAntiFog || airportEntity.isAntiSnow || airportEntity.isAntiStorm)
                newPrice += extraCostAntiXXX;

            Log.Do(DebugPriority.Info, "     " + airportEntity.FullName + ": old price: " + currentPrice + ",new price: " + newPrice);

            airportEntity.Price = newPrice;
            totalNewPrice += newPrice;
        }

        // Match is the new total over the old total in percent; for example, 1800 over 2000 gives
        // 90. With an old total of 0, the float division yields infinity or NaN instead of
        // throwing.
        Log.Do(DebugPriority.Info, "End Calculating prices! Old combined prices: " + totalCurrentPrice + ", total new prices: " + totalNewPrice + ", match: " + ((totalNewPrice/totalCurrentPrice)*100) + "%");
    }
    
    /// <summary>
    /// For each entity with dependencies, writes each dependency followed by whether some entry of
    /// that type lists this entity's type in its upgradeBuildings, giving lines like Name -
    /// A-True,B-False,. Entities with null or empty dependencies are skipped.
    /// </summary>
    [ContextMenu("Print dependencies")]
    private void GetDependencies()
    {
        var s = "Dependencies:\n";
        foreach (var info in AirportEntitySharedInfo)
        {
            if(info.dependencies == null || info.dependencies.Count == 0)
                continue;
            s += info.FullName + " - ";
            for (var i = 0; i < info.dependencies.Count; i++)
            {
                s += info.dependencies[i] + "-";
                var isUpgradableTo = false;
                foreach (var sharedInfo in AirportEntitySharedInfo)
                {
                    if (sharedInfo.EntityType == info.dependencies[i] && sharedInfo.upgradeBuildings.Contains(info.EntityType))
                    {
                        isUpgradableTo = true;
                    }
                }
                s += isUpgradableTo + ",";
            }
            s += "\n";
        }
        Log.Do(DebugPriority.Info, s);
    }

    /// <summary>
    /// MaxHealth is the larger of 200 and (speed class + 1) × (range class + 1) × 20, with half the
    /// capacity added after that floor. Example: speed 2, range 3 and capacity 100 give max(200,
    /// 240) + 50 = 290.
    /// </summary>
    [ContextMenu("Auto calc health")]
    private void AutoCalcMaxHealth()
    {
        foreach (var airplaneSharedInfo in AirplanesSharedInfo)
        {
            airplaneSharedInfo.MaxHealth = Mathf.Max(200, (((int) airplaneSharedInfo.SpeedClassification) + 1)*((int) airplaneSharedInfo.RangeClass + 1)*20) + (airplaneSharedInfo.Capacity/2);
            Log.Do(DebugPriority.Info, airplaneSharedInfo.Key + ": " + airplaneSharedInfo.MaxHealth);
        }
    }
    /// <summary>
    /// Repair cost is eight times capacity with a floor of 25: capacity 2 gives 25, and capacity 50
    /// gives 400.
    /// </summary>
    [ContextMenu("Auto calc repair costs")]
    private void AutoCalcMaxRepair()
    {
        foreach (var airplaneSharedInfo in AirplanesSharedInfo)
        {
            airplaneSharedInfo.MaxRepairCosts = Mathf.Max(25, airplaneSharedInfo.Capacity*8f);
            Log.Do(DebugPriority.Info, airplaneSharedInfo.Key + ": " + airplaneSharedInfo.MaxRepairCosts);
        }
    }

    /// <summary>
    /// Logs one line per airport entity with its EntityType and PopularitySlotsInc.
    /// </summary>
    [ContextMenu("Print Popularity slots increment")]
    private void PrintPopIncrement()
    {
        foreach (var airplaneSharedInfo in AirportEntitySharedInfo)
        {
            Log.Do(DebugPriority.Info, airplaneSharedInfo.EntityType + ": " + airplaneSharedInfo.PopularitySlotsInc);
        }
    }

    [ContextMenu("Print health")]
    private void PrintMaxHealth()
    {
        foreach (var airplaneSharedInfo in AirplanesSharedInfo)
        {
            Log.Do(DebugPriority.Info, airplaneSharedInfo.Key + ": " + airplaneSharedInfo.MaxHealth);
        }
    }

    [ContextMenu("Print all AirportEntity stats")]
    private void PrintAllAirportEntityStats()
    {
        var s = String.Empty;
        foreach (var entity in AirportEntitySharedInfo)
        {
            s += entity.FullName + " [" + entity.EntityType + "]:\n";
            s += "\tPrice:\t\t\t\t\t\t" + entity.Price + "\n";
            s += "\tMainbuilding:\t\t\t\t" + entity.isMainBuilding + "\n";
            s += "\tEra:\t\t\t\t\t\t" + entity.EraClass + "\n";
            s += "\tHappyness % buff:\t\t\t" + entity.HappinessPercentageInc + "\n";
            s += "\tMaintenance % buff:\t\t\t" + entity.MaintenancePercentageInc + "\n";
            s += "\tLanding slots:\t\t\t\t" + entity.LandingSlotsInc + "\n";
            s += "\tPopularity slots:\t\t\t" + entity.PopularitySlotsInc + "\n";
            s += "\tAnti fog:\t\t\t\t\t" + entity.isAntiFog + "\n";
            s += "\tAnti snow:\t\t\t\t\t" + entity.isAntiSnow + "\n";
            s += "\tAnti storm:\t\t\t\t\t" + entity.isAntiStorm + "\n";
            s += "\n";
        }
        Log.Do(DebugPriority.Info, s);
    }

    /// <summary>
    /// Zero stays zero; other values snap to 5, 10 or 15. A value of 5 or less, including
    /// negatives, becomes 5, anything above 10 becomes 15, and the rest become 10. Example: 7
    /// becomes 10 and 12 becomes 15. Rerunning leaves 5, 10 and 15 unchanged.
    /// </summary>
    [ContextMenu("FIX: Normalize Happyness buffs")]
    private void Fix_NormalizeHappyness()
    {
        foreach (var entity in AirportEntitySharedInfo)
        {
            var happy = entity.HappinessPercentageInc;
            if (happy == 0)
                continue;
            if (happy <= 5)
                entity.HappinessPercentageInc = 5;
            else if (happy > 10)
                entity.HappinessPercentageInc = 15;
            else
                entity.HappinessPercentageInc = 10;
        }
    }

    /// <summary>
    /// Same banding with steps of 10, 20 and 30: 10 or less becomes 10, above 20 becomes 30, so 15
    /// becomes 20.
    /// </summary>
    [ContextMenu("FIX: Normalize Maintenance buffs")]
    private void Fix_NormalizeMaintenance()
    {
        foreach (var entity in AirportEntitySharedInfo)
        {
            var maintenance = entity.MaintenancePercentageInc;
            if (maintenance == 0)
                continue;
            if (maintenance <= 10)
                entity.MaintenancePercentageInc = 10;
            else if (maintenance > 20)
                entity.MaintenancePercentageInc = 30;
            else
                entity.MaintenancePercentageInc = 20;
        }
    }

    /// <summary>
    /// Only exact 5, 15 and 25 map to 10, 20 and 30; every other nonzero value, including 10 and
    /// 30, becomes 20. A second run therefore turns an entry first moved from 5 to 10 into 20.
    /// </summary>
    [ContextMenu("FIX: Reduce Landing slots")]
    private void Fix_NormalizeLandingSlots()
    {
        foreach (var entity in AirportEntitySharedInfo)
        {
            var lS = entity.LandingSlotsInc;
            if (lS == 0)
                continue;
            if (lS == 5)
                entity.LandingSlotsInc = 10;
            else if (lS == 15)
                entity.LandingSlotsInc = 20;
            else if (lS == 25)
                entity.LandingSlotsInc = 30;
            else
                entity.LandingSlotsInc = 20;
        }
    }
    /// <summary>
    /// Bands to 2, 4 or 6: 2 or less becomes 2, 3 or 4 become 4, and anything above 4 becomes 6.
    /// </summary>
    [ContextMenu("FIX: Normalize Popularity slots")]
    private void Fix_NormalizePopularitySlots()
    {
        foreach (var entity in AirportEntitySharedInfo)
        {
            var pS = entity.PopularitySlotsInc;
            if (pS == 0)
                continue;
            if (pS <= 2)
                entity.PopularitySlotsInc = 2;
            else if (pS > 4)
                entity.PopularitySlotsInc = 6;
            else
                entity.PopularitySlotsInc = 4;
        }
    }

    /// <summary>
    /// Reports entities whose landing, popularity, happiness and maintenance increments are all
    /// zero.
    /// </summary>
    [ContextMenu("Print: useless entities")]
    private void PrintUselessEntities()
    {
        foreach (var entity in AirportEntitySharedInfo)
        {
            if (entity.PopularitySlotsInc == 0 && entity.LandingSlotsInc == 0 && entity.HappinessPercentageInc == 0 &&
                entity.MaintenancePercentageInc == 0)
            {
                Log.Do(DebugPriority.Info, "Useless entity found: " + entity.EntityType);
            }
        }
    }

    /// <summary>
    /// Produces one semicolon-separated line per airplane,
    /// AirplaneName_&lt;Key&gt;;&lt;FullName&gt;. Each newline in the name is replaced by a
    /// backslash and n, so the entry stays on one line.
    /// </summary>
    [ContextMenu("LANGUAGE >> Print airplanes names")]
    private void PrintAirplaneDescription()
    {
        var s = string.Empty;
        foreach (var info in AirplanesSharedInfo)
        {
            s += "AirplaneName_" + info.Key + ";" + info.FullName.Replace('\n'.ToString(), "\\n") + "\n";
        }
        Log.Do(DebugPriority.Info, s);
    }
 }
