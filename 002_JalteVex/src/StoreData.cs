using System;
using BitStrap;
using GameplayLayers;
using Story;
using UnityEngine.Serialization;
/// <summary>
/// Copies an item as a Gift while keeping its former type in originalType. HardCurrencyPrice and
/// OnlyAvailableAsIAP are not copied.
/// </summary>
public class AEGiftItem : AEStoreItem
{
	public TradeTransaction transaction;
	public AEStoreItemType originalType;

	public AEGiftItem(AEStoreItem origin)
	{
		Storeid = origin.Storeid;
		originalType = origin.Itemtype;
		Itemtype = AEStoreItemType.Gift;
		// This reads the SoftCurrencyPrice getter, so copying while the source is on sale stores
		// the sale price as the gift's default price.
		SoftCurrencyPrice = origin.SoftCurrencyPrice;
		Amount = origin.Amount;
		YearUnlocked = origin.YearUnlocked;
		IAPAmount = origin.IAPAmount;
		Title = origin.Title;
		Description = origin.Description;
		VisualIdentifier = origin.VisualIdentifier;
		VisualType = origin.VisualType;
		OnlyAvailableForHardCurrency = origin.OnlyAvailableForHardCurrency;
        info = origin.info;
	}
}

[Serializable]
public class AEMiscellaneousItem : AEStoreItem
{
	public PackageType PackageType;
	public int SoftCurrencyAmount = 0;
	public int HardCurrencyAmount = 0;
	public EntityTemplateWrapper[] BuildingPack_List;
}
[Serializable]
public class AETemplateItem : AEStoreItem
{
	public EntityTemplateWrapper[] AirportEntities;
}
[Serializable]
public class EntityTemplateWrapper
{
	public AirportEntityType type;
	public int amount;

	[UnityEngine.HideInInspector]
	public AirportEntitySharedInfo info;
}

/// <summary>
/// A shop asset item
/// Used in the AE Store
/// </summary>
[Serializable]
public class AEStoreItem
{
	/// <summary>
	/// A unique Identifier to distinguish the items from each other
	/// Used to Sell and destroy items :)
	/// </summary>
	public string Storeid;

	/// <summary>
	/// An item type which defines its behaviour and what to with it
	/// </summary>
	public AEStoreItemType Itemtype;

	/// <summary>
	/// Defines the items price in the store
	/// </summary>
	[FormerlySerializedAs("Price")]
	[FormerlySerializedAs("SoftCurrencyPrice")]
	public int DefaultSoftCurrencyPrice;

	/// <summary>
	/// This price is not covered by the sale logic.
	/// </summary>
	public int HardCurrencyPrice;

	/// <summary>
	/// Defines the BuyAmount or Alucard
	/// </summary>
	public int Amount;

	/// <summary>
	/// Defines in which year the item get unlocked
	/// </summary>
	public int YearUnlocked;

	/// <summary>
	/// How much items you get from an IAP
	/// </summary>
	public int IAPAmount;

	/// <summary>
	/// Shop title
	/// </summary>
	public string Title;

	/// <summary>
	/// Shop description
	/// </summary>
	public string Description;

	/// <summary>
	/// Visual ID to instantiate the shop item
	/// is zB an entity index a building key or a loaction name 
	/// </summary>
	public string VisualIdentifier;

	/// <summary>
	/// Defines how to instantiate the visual item
	/// </summary>
	public AEStoreVisualType VisualType;

	public bool OnlyAvailableForHardCurrency;
	public bool OnlyAvailableAsIAP;

	[UnityEngine.HideInInspector]
	public WOSharedInfo info;

	public AEStoreItem() {}
	/// <summary>
	/// The price argument is never assigned, so DefaultSoftCurrencyPrice stays 0 unless set later.
	/// </summary>
	public AEStoreItem(string id, AEStoreItemType type, int price,
	                   int buyAmount = 1, int iapAmount = 1, int unlocksInYear = 0,
	                   string visualId = "", AEStoreVisualType visualtype = AEStoreVisualType.None,
	                   string title = "", string description = "")
	{
		Storeid = id;
		Itemtype = type;
		Amount = buyAmount;
		IAPAmount = iapAmount;
		YearUnlocked = unlocksInYear;
		VisualIdentifier = visualId;
		VisualType = visualtype;
		Title = title;
		Description = description;
	}

	/// <summary>
	/// Returns the sale price only when this exact instance is the item on sale; the setter always
	/// writes the default price.
	/// </summary>
	public int SoftCurrencyPrice
	{
		get 
		{
			if(AMCore.Instance.store.airplaneSaleManager.GetItemOnSale() == this)
			{
				return SoftCurrencySalePrice;
			}
			else
			{
				return DefaultSoftCurrencyPrice;
			}
		}
		set { DefaultSoftCurrencyPrice = value; }
	}

	public int SoftCurrencySalePrice
	{
		// The sale price is 60% rounded toward zero, for example 1999 becomes 1199.
		get {return (int)(DefaultSoftCurrencyPrice * GameParameters.AIRPLANE_SALE_PERCENTAGE);}
	}
}

/// <summary>
/// Store item analytics pricing.
/// holds the localPrice (string) of the iap-shop-item and the tier to which the price belonges (int) 
/// </summary>
[Serializable]
public class StoreItemAnalyticsPricing
{
	public string localId;
	public int priceTier;
}
