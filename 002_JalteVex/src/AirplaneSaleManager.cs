using System;

/// <summary>
/// Manages the Airplane sale piece
/// </summary>
public class AirplaneSaleManager : BaseSaleManager<AEStoreItem> {
    private AEStoreItem cachedItemOnSale;
    private long cachedTimestamp;

    public void Start() {
        saleTimeSpan = AMCore.Instance.settings.advertisement.GetIntervalTimeSpan(AdvertisementSettings.SmartAdType.smartAd_AirplaneSale);
    }

    /// <summary>
    /// Caches the store item per sale, so the airplane on sale will not change during the timeframe.
    /// </summary>
    /// <returns>The airplane sale item.</returns>
    public AEStoreItem GetItemOnSale() {
        if (!IsSaleAvailable())
            return null;

        if (cachedItemOnSale == null || AMCore.Instance.inventoryData.LatestAirplaneSaleTimestamp != cachedTimestamp) {
            // Eligible airplanes are the ones that can be bought with soft currency and unlock no
            // later than the current objective's year.
            var airplanesList = AMCore.Instance.libraries.storeLibrary.GetStoreItems(AEStoreItemType.Airplanes).FindAll(a => !a.OnlyAvailableForHardCurrency && !(a.YearUnlocked > (AMCore.Instance.objectiveManager.getCurrentObjective().year))); // year restricted in sale
            // The seed comes from the sale start date, so every call within the same sale window
            // picks the same airplane.
            var rnd = new Random(GetSaleSeed());

            // An empty eligible list has no airplane to put on sale.
            if (airplanesList.Count == 0)
                return null;
            cachedItemOnSale = airplanesList[rnd.Next(0, airplanesList.Count)];
            cachedTimestamp = AMCore.Instance.inventoryData.LatestAirplaneSaleTimestamp;
        }

        // A pick the player cannot afford is hidden but stays unset, so the next call picks again
        // with the same seed and gets the same result.
        if (cachedItemOnSale != null && !AMCore.Instance.store.manager.HasEnoughCoinsForSale(cachedItemOnSale))
            cachedItemOnSale = null;
        return cachedItemOnSale;
    }

    public override void OnSaleUsed() {
        // Records the current window's start, which makes IsSaleAvailable false until the next
        // window begins.
        AMCore.Instance.inventoryData.LatestAirplaneSaleTimestamp = GetSaleStartTimestamp();
    }

    public override bool IsSaleAvailable() {
        // Needs both an unused window and a video ad that is ready.
        return AMCore.Instance.inventoryData.LatestAirplaneSaleTimestamp < GetSaleStartTimestamp() && VideoAdHelper.IsAdAvailable();
    }
}
