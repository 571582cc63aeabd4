// Stand-in for Prime31's Google Play in-app billing plugin (namespace Prime31): GoogleIAB, GoogleIABManager and the
// GooglePurchase / GoogleSkuInfo records. Billing here is UNPAID: init reports billing supported, an inventory query
// returns the asked-for skus (title = sku, no price known, price 0) plus any purchase made and not yet consumed, and
// every purchase fails - unless a test has called GoogleIABTestHooks.SucceedNextPurchase(), which lets exactly one
// purchase succeed. Every answer comes through GoogleIABManager's events on the next frame of the player loop, as the
// real billing callbacks do, never inside the call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    /// <summary>Test control of the stand-in (not part of Prime31); no start option or setting reaches it.</summary>
    public static class GoogleIABTestHooks
    {
        internal static int purchasesToSucceed;

        /// <summary>The next purchaseProduct call succeeds (once).</summary>
        public static void SucceedNextPurchase()
        {
            purchasesToSucceed++;
        }
    }

    public class GooglePurchase
    {
        public string packageName;
        public string orderId;
        public string productId;
        public string developerPayload;
        public long purchaseTime;
        public string purchaseToken;
        public string signature;
        public string originalJson;

        public override string ToString()
        {
            return string.Format("<GooglePurchase> packageName: {0}, orderId: {1}, productId: {2}, developerPayload: {3}, purchaseToken: {4}, purchaseTime: {5}",
                packageName, orderId, productId, developerPayload, purchaseToken, purchaseTime);
        }
    }

    public class GoogleSkuInfo
    {
        public string title;
        public string price;
        public string type;
        public string description;
        public string productId;
        public string priceCurrencyCode;
        public long priceAmountMicros;
    }

    public static class GoogleIABManager
    {
        // The listeners of a game that the host has forgotten (Host.Reset) are dropped.
        static GoogleIABManager()
        {
            UnityEngine.StandIn.Host.Resetting += () =>
            {
                billingSupportedEvent = null;
                billingNotSupportedEvent = null;
                queryInventorySucceededEvent = null;
                queryInventoryFailedEvent = null;
                purchaseCompleteAwaitingVerificationEvent = null;
                purchaseSucceededEvent = null;
                purchaseFailedEvent = null;
                consumePurchaseFailedEvent = null;
            };
        }

        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        /// <summary>
        /// Nothing in this stub raises this event, unlike Prime31's plugin, which raises it when a
        /// purchase completes.
        /// </summary>
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
        internal static void InventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
        internal static void PurchaseSucceeded(GooglePurchase p) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(p); }
        internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
        internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
    }

    public static class GoogleIAB
    {
        /// <summary>Google's BILLING_RESPONSE_RESULT_USER_CANCELED: no payment was made.</summary>
        private const int ResponseNotPaid = 1;

        private static bool logging;
        private static int orderNumber;
        private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

        /// <summary>
        /// The publicKey is ignored here and billing is always reported as supported; Prime31's
        /// plugin uses the key to check purchase signatures, and it can report that billing is not
        /// supported.
        /// </summary>
        public static void init(string publicKey)
        {
            Log("init");
            NextFrame.Run(GoogleIABManager.BillingSupported);
        }

        public static void enableLogging(bool shouldEnable)
        {
            logging = shouldEnable;
        }

        public static void queryInventory(string[] skus)
        {
            Log("queryInventory " + string.Join(",", skus));
            var skuInfos = new List<GoogleSkuInfo>();
            foreach (var sku in skus)
            {
                skuInfos.Add(new GoogleSkuInfo { productId = sku, title = sku, description = "", type = "inapp", price = "", priceCurrencyCode = "", priceAmountMicros = 0 });
            }
            var purchases = owned.FindAll(p => Array.IndexOf(skus, p.productId) >= 0);
            NextFrame.Run(() => GoogleIABManager.InventorySucceeded(purchases, skuInfos));
        }

        public static void purchaseProduct(string sku, string developerPayload = "")
        {
            bool succeed = GoogleIABTestHooks.purchasesToSucceed > 0;
            if (succeed) GoogleIABTestHooks.purchasesToSucceed--;
            Debug.Log("[Prime31 billing stand-in] purchaseProduct " + sku + (succeed ? ": succeeds (test hook)" : ": unpaid, fails"));
            NextFrame.Run(() =>
            {
                if (!succeed)
                {
                    GoogleIABManager.PurchaseFailed("Purchase of " + sku + " failed: billing stand-in takes no payment", ResponseNotPaid);
                    return;
                }
                orderNumber++;
                // This purchase has no packageName and an empty signature, while a purchase from
                // Google Play names the app's package and comes signed.
                var purchase = new GooglePurchase
                {
                    orderId = "STANDIN." + orderNumber,
                    productId = sku,
                    developerPayload = developerPayload,
                    purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    purchaseToken = "standin-token-" + orderNumber,
                    signature = "",
                };
                purchase.originalJson = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + sku + "\",\"purchaseToken\":\"" + purchase.purchaseToken + "\"}";
                owned.Add(purchase);
                GoogleIABManager.PurchaseSucceeded(purchase);
            });
        }

        /// <summary>
        /// A successful consume raises no event in this stub, whereas Prime31's plugin reports a
        /// finished consume back through GoogleIABManager.
        /// </summary>
        public static void consumeProduct(string sku)
        {
            Log("consumeProduct " + sku);
            int index = owned.FindIndex(p => p.productId == sku);
            if (index >= 0) owned.RemoveAt(index);
            else NextFrame.Run(() => GoogleIABManager.ConsumeFailed("Item not owned: " + sku));
        }

        public static void consumeProducts(string[] skus)
        {
            foreach (var sku in skus) consumeProduct(sku);
        }

        private static void Log(string message)
        {
            if (logging) Debug.Log("[Prime31 billing stand-in] " + message);
        }
    }
}
