// Stand-in for the AppsFlyer attribution SDK (class AppsFlyer): the settings calls are logged, nothing is sent.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("[AppsFlyer stand-in] setAppsFlyerKey");
    }

    public static void setIsDebug(bool shouldEnable)
    {
        Debug.Log("[AppsFlyer stand-in] setIsDebug " + shouldEnable);
    }

    public static void setAppID(string appleAppId)
    {
        Debug.Log("[AppsFlyer stand-in] setAppID " + appleAppId);
    }
}
