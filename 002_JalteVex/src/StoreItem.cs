/*
 * Serializable description of one purchasable product: its local and per-store ids, pricing data,
 * display text and consumable flag.
 */
using UnityEngine;

[System.Serializable]
public class StoreItem  {
	public string localId;
	public string googleId;
	public string appleId;

	public string googleLocale;
	
	

	public string displayName;
	[TextArea(3, 10)]
	public string description;

	public bool consumable;

	public int applePriceTier;
    public string appleScreenshot;

	public string googlePrice;
}
