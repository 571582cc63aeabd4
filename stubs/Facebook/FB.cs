// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB.Init, IsInitialized, ActivateApp and
// LogPurchase. Nothing is sent: Init completes on the next frame and the calls are logged; a host reset makes the
// SDK uninitialized again, as in a new process.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        static FB()
        {
            UnityEngine.StandIn.Host.Resetting += () => IsInitialized = false;
        }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Debug.Log("[Facebook stand-in] Init");
            NextFrame.Run(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook stand-in] ActivateApp");
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[Facebook stand-in] LogPurchase " + logPurchase + " " + currency);
        }
    }
}
