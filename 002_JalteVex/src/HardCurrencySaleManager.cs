/*
 * Runs a timed free hard-currency sale. The sale stays open in the current time window until used;
 * using it records the window start and schedules a notification.
 */
using System;

/// <summary>
/// HardCurrencyManager that takes care of the HardCurrencySale feature
/// </summary>
public class HardCurrencySaleManager : BaseSaleManager<AEStoreItem> {
    public void Start() {
        saleTimeSpan = AMCore.Instance.settings.advertisement.GetIntervalTimeSpan(AdvertisementSettings.SmartAdType.smartAd_FreeHardCurrency);
    }

    public override void OnSaleUsed() {
        AMCore.Instance.inventoryData.LatestHardCurrencySaleTimestamp = GetSaleStartTimestamp();
        // set new notification when sale over
        LocalNotificationHelper localNotificationHelper = UnityEngine.Object.FindObjectOfType<LocalNotificationHelper>();

        // The notification fires one full interval after the local current time.
        if (localNotificationHelper != null)
            localNotificationHelper.SetDiamondNotification(DateTime.Now.Add(saleTimeSpan));
    }

    public override bool IsSaleAvailable() {
        return AMCore.Instance.inventoryData.LatestHardCurrencySaleTimestamp < GetSaleStartTimestamp();
    }
}
