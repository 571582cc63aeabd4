/*
 * A slide-up banner that announces a purchase or a reward. Awake parks it below its anchor and
 * hides all four icons. Show(string) sets the label, slides the banner up, holds it, slides it
 * back down and then destroys the object, so each instance is shown only once. The item overload
 * builds a localized sentence and picks an icon from the item type, and the icon overload turns
 * the given icon on first. Hide cuts the sequence short.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopNotification : MonoBehaviour
{
    [SerializeField] private Text notificationLabel;
    private RectTransform rectTr;

    [SerializeField] private GameObject airportIcon;
    [SerializeField] private GameObject buildingIcon;
    [SerializeField] private GameObject airplaneIcon;
    [SerializeField] private GameObject diamondIcon;
    public enum Icon
    {
        Building,
        Diamond,
    }

	private void Awake()
	{
        rectTr = gameObject.GetComponent<RectTransform>();
        // An anchored Y of minus the height puts the banner fully below its anchor. For example, a
        // height of 120 gives y = -120, which Show tweens back to 0.
        rectTr.anchoredPosition = new Vector3(0, -rectTr.sizeDelta.y);
        buildingIcon.SetActive(false);
        airplaneIcon.SetActive(false);
        airportIcon.SetActive(false);
        diamondIcon.SetActive(false);
	}

    public void Show(AEStoreItem item)
    {
        string itemName = string.Empty;
        string itemType = string.Empty;

        // Name and type are localized per item type. Types without a case leave both strings empty
        // and turn on no icon.
        switch (item.Itemtype)
        {
            case AEStoreItemType.Miscellaneous:   

                break;
            case AEStoreItemType.Airplanes:
                
                itemName = DictionaryDeserializer.GetText("AirplaneName_" + item.Storeid);
                itemType = DictionaryDeserializer.GetText("Airplane");
                airplaneIcon.SetActive(true);
                break;
            case AEStoreItemType.Airports:
             
                itemName = DictionaryDeserializer.GetText("AirportCityName_" + item.Storeid);
                itemType = DictionaryDeserializer.GetText("Airport");
                airportIcon.SetActive(true);
                break;
            case AEStoreItemType.Buildings:
                
                itemName = DictionaryDeserializer.GetText("BuildingTitle_" + item.Storeid);
                itemType = DictionaryDeserializer.GetText("Building");
                buildingIcon.SetActive(true);
                break;
            case AEStoreItemType.Template:
           
           
                break;
            case AEStoreItemType.Gift:
            
             
                break;
        }

        string shopNotificationText = string.Empty;

        // Airports use their own template key. Both templates receive the name and the lowercased
        // type word.
        if (item.Itemtype == AEStoreItemType.Airports)
        {
            shopNotificationText = DictionaryDeserializer.GetDynamicText(
                "ShopNotificationAirportText",
                new DictionaryTextVariable("name", itemName),
                new DictionaryTextVariable("type", itemType.ToLower())
            );
        }
        else
        {
            shopNotificationText = DictionaryDeserializer.GetDynamicText(
                "ShopNotificationText",
                new DictionaryTextVariable("name", itemName),
                new DictionaryTextVariable("type", itemType.ToLower())
            );
        }

        Show(shopNotificationText);
        // This runs after Show(string), which does not touch the icons, and only hides the diamond
        // icon. The icon chosen in the switch stays on.
        diamondIcon.SetActive(false);
    }

    public void Show(string text)
    {
        notificationLabel.text = text;

        rectTr.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutCirc);
        // This tween is created at once but waits 3 s, so it starts after the 0.5 s slide-in has
        // ended. The banner is gone at about 3.25 s and is then destroyed.
        rectTr.DOAnchorPosY(-rectTr.sizeDelta.y, 0.25f).SetEase(Ease.Linear).SetDelay(3).OnComplete(()=>
        {
            Destroy(gameObject); 
        }
        );
    }

    public void Show(string text, Icon icon)
    {
        EnableIcon(icon);
        Show(text);
    }

    public void Hide()
    {
        // Killing the running tweens stops the delayed slide-out, and its Destroy callback, from
        // running on top of this one.
        rectTr.DOKill();
        rectTr.DOAnchorPosY(-rectTr.sizeDelta.y, 0.25f).SetEase(Ease.Linear).OnComplete(()=>
        {
            Destroy(gameObject); 
        }
        );
    }

    private void EnableIcon(Icon icon)
    {
        switch (icon)
        {
            case Icon.Building:
                
                buildingIcon.SetActive(true);
                break;
            case Icon.Diamond:
                diamondIcon.SetActive(true);
                break;
        }
    }
}
