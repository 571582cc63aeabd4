/*
 * Scans every AirportEntitySharedInfo entry from the shared library once in Start. It keeps the
 * largest landing, popularity, happiness and maintenance increment found, then logs all four.
 */
using UnityEngine;
using BRAROZA;

public class GameStatsSettings : MonoBehaviour
{
    [HideInInspector]
    public int MaxUpgrade_LandingSlots;
    [HideInInspector]
    public int MaxUpgrade_PopularitySlots;
    [HideInInspector]
    public float MaxUpgrade_HappinessPercentage;
    [HideInInspector]
    public float MaxUpgrade_MaintenancePercentage;

    public float GetLandingSlotMultiplier = 1f;

    /// <summary>
    /// Start runs after every Awake, so the library must be filled by then. The maxima start at 0,
    /// so they stay 0 for an empty list, and negative increments never lower them.
    /// </summary>
    void Start()
    {
        var infos = AMCore.Instance.libraries.sharedInfo.AirportEntitySharedInfo;
        foreach (var info in infos)
        {
            MaxUpgrade_LandingSlots = Mathf.Max(MaxUpgrade_LandingSlots, info.LandingSlotsInc);
            MaxUpgrade_PopularitySlots = Mathf.Max(MaxUpgrade_PopularitySlots, info.PopularitySlotsInc);
            MaxUpgrade_HappinessPercentage = Mathf.Max(MaxUpgrade_HappinessPercentage, info.HappinessPercentageInc);
            MaxUpgrade_MaintenancePercentage = Mathf.Max(MaxUpgrade_MaintenancePercentage, info.MaintenancePercentageInc);
        }
        Log.Do(DebugPriority.Info, "MaxUpgrade_LandingSlots: " + MaxUpgrade_LandingSlots + 
                                                 "\nMaxUpgrade_PopularitySlots: " + MaxUpgrade_PopularitySlots +
                                                 "\nMaxUpgrade_HappinessPercentage: " + MaxUpgrade_HappinessPercentage +
                                                 "\nMaxUpgrade_MaintenancePercentage: " + MaxUpgrade_MaintenancePercentage);
    }
}
