/*
 * Keeps an interval in minutes for three smart-ad types. Awake fills it from the hard-coded
 * defaults, then from values cached in PlayerPrefs, then from the Analytics session-start
 * parameters, so the last source that has a key wins. GetIntervalTimeSpan turns the stored minutes
 * into a TimeSpan. OnDestroy writes the map back to PlayerPrefs, so the next launch starts from
 * the latest remote or debug values. smartAd_BonusReward never gets an entry and always resolves
 * through the fallback switch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdvertisementSettings : MonoBehaviour
{
    public enum SmartAdType
    {
        smartAd_WorldNotifications, smartAd_AirplaneSale, smartAd_FreeHardCurrency, smartAd_BonusReward
    }

    /// <summary>
    /// Keyed by the enum name string, which is also the PlayerPrefs key; the values are minutes.
    /// </summary>
    private Dictionary<string, int> intervalSettings;

    private int videoNotificationsInterval = 60;

    private int airplaneSaleInterval = 360;

    private int freeHardCurrencyInterval = 360;
    
    private void Awake()
    {
        intervalSettings = new Dictionary<string, int>
        {
            {SmartAdType.smartAd_WorldNotifications.ToString(), videoNotificationsInterval},
            {SmartAdType.smartAd_AirplaneSale.ToString(), airplaneSaleInterval},
            {SmartAdType.smartAd_FreeHardCurrency.ToString(), freeHardCurrencyInterval},
        };

        LoadCachedIntervalSettings();
        LoadDDNAParameters();
    }

    private void OnDestroy()
    {
        CacheIntervalSettings();
    }

    /// <summary>
    /// Each key is read with its current value as the default, so a missing pref leaves it
    /// unchanged. Changes are gathered first and applied afterwards because assigning to a
    /// Dictionary while enumerating it throws.
    /// </summary>
    private void LoadCachedIntervalSettings()
    {
        Dictionary<string, int> cacheValues = new Dictionary<string, int>();
        foreach (KeyValuePair<string, int> pair in intervalSettings)
        {
            int cachedValue = PlayerPrefs.GetInt(pair.Key, pair.Value);
            if (cachedValue != pair.Value)
            {
                cacheValues.Add(pair.Key, cachedValue);
            }
        }

        foreach (KeyValuePair<string, int> pair in cacheValues)
        {
            intervalSettings[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// Only keys already in the map are taken, so other parameters are ignored; a value that
    /// Convert.ToInt32 cannot convert throws here.
    /// </summary>
    private void LoadDDNAParameters()
    {
        if (Analytics.SessionStartResultParameters != null)
        {
            foreach(KeyValuePair<string, System.Object> pair in Analytics.SessionStartResultParameters)
            {
                if (intervalSettings.ContainsKey(pair.Key))
                {
                    int ddnaValue = Convert.ToInt32(pair.Value);
                    intervalSettings[pair.Key] = ddnaValue;
                }
            }
        }
    }

    private void CacheIntervalSettings()
    {
        foreach (KeyValuePair<string, int> pair in intervalSettings)
        {
            PlayerPrefs.SetInt(pair.Key, pair.Value);
        }
    }

    /// <summary>
    /// For example, the default airplane sale value of 360 becomes a six-hour TimeSpan.
    /// </summary>
    public TimeSpan GetIntervalTimeSpan(SmartAdType type)
    {
        if (intervalSettings != null && intervalSettings.ContainsKey(type.ToString()))
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Verbose, "AdvertisementSettings - GetIntervalTimeSpan for type = " + type + " returning " + intervalSettings[type.ToString()]);
            return TimeSpan.FromMinutes(intervalSettings[type.ToString()]);
        }

        BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Verbose, "AdvertisementSettings - Could not find setting for type = " + type + " returning default value.");
       
        // Reached when Awake has not run yet or the type has no entry, as with
        // smartAd_BonusReward, which gets 60 minutes.
        switch (type)
        {
            case SmartAdType.smartAd_WorldNotifications:
                return TimeSpan.FromMinutes(videoNotificationsInterval);
            case SmartAdType.smartAd_AirplaneSale:
                return TimeSpan.FromMinutes(airplaneSaleInterval);
            case SmartAdType.smartAd_FreeHardCurrency:
                return TimeSpan.FromMinutes(freeHardCurrencyInterval);
            default:
                return TimeSpan.FromMinutes(60);
        }
    }

    /// <summary>
    /// These 5-minute values are cached to PlayerPrefs in OnDestroy and reload next session unless
    /// session-start parameters override them.
    /// </summary>
    public void DebugSetAllTo5Minute()
    {
        intervalSettings[SmartAdType.smartAd_WorldNotifications.ToString()] = 5;
        intervalSettings[SmartAdType.smartAd_AirplaneSale.ToString()] = 5;
        intervalSettings[SmartAdType.smartAd_FreeHardCurrency.ToString()] = 5;

        FindObjectOfType<AirplaneSaleManager>().Start();
        FindObjectOfType<HardCurrencySaleManager>().Start();
    }
}
