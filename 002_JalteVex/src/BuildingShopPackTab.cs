/*
 * Clones the template once for each building-pack package in the miscellaneous store library,
 * places each clone next to it, then hides the template.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BuildingShopPackTab : MonoBehaviour
{
    [SerializeField]
    private BuildingShopPackItem templateItem;

    void Start()
    {
        List<AEMiscellaneousItem> packages = AMCore.Instance.store.library.Miscellaneous.FindAll(i => i.PackageType == PackageType.BuildingPack);
        foreach(AEMiscellaneousItem item in packages)
        {
            BuildingShopPackItem shopItem = Instantiate(templateItem);
            shopItem.StoreItem = item;
            shopItem.transform.SetParent(templateItem.transform.parent, false);
        }
        // The template is hidden only after cloning, so every clone starts active.
        templateItem.gameObject.SetActive(false);
    }
}
