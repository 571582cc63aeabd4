// Stand-in for Fabric's Answers and Crashlytics kits (namespaces Fabric.Answers, Fabric.Crashlytics): the calls are
// logged, nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null,
            string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
            Debug.Log("[Fabric Answers stand-in] LogPurchase " + price + " " + currency);
        }
    }
}

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void SetDebugMode(bool debugMode)
        {
            Debug.Log("[Fabric Crashlytics stand-in] SetDebugMode " + debugMode);
        }
    }
}
