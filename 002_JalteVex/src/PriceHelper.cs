/*
 * Computes the refund for selling a store item by scaling its purchase price by a sell percentage
 * from the financial settings, rounded to the nearest int.
 */
using UnityEngine;
public static class PriceHelper
{
    public static int GetSellPrice(AEStoreItemType type, float purchasePrice, int amount)
    {
        switch (type)
        {
            case AEStoreItemType.Airplanes:
                // Example: price 1000, amount 3 and percentage 0.5 give 1500.
                return Mathf.RoundToInt(purchasePrice * amount * AMCore.Instance.settings.financial.AirplaneSellPercentage);

            case AEStoreItemType.Airports:
                // Airports ignore amount.
                return Mathf.RoundToInt(purchasePrice * AMCore.Instance.settings.financial.AirportSellPercentage);

            case AEStoreItemType.Buildings:
                return Mathf.RoundToInt(purchasePrice * amount * AMCore.Instance.settings.financial.BuildingSellPercentage);

            default:
                BRAROZA.Log.Do(BRAROZA.DebugPriority.Warning, "PriceHelper.GetSellPrice not implemented for " + type + ". Returning purchase price.");
                // The amount is ignored here too.
                return Mathf.RoundToInt(purchasePrice);
        }
    }
}
