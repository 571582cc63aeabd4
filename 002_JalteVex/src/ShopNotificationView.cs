/*
 * Spawns notification banners under this transform and keeps the newest as current. Any previous
 * banner is told to slide out and destroy itself. Then a purchase sound plays, and a fresh copy of
 * the template is shown with either store-item data or a text and icon.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShopNotificationView : MonoBehaviour 
{
    [SerializeField] private ShopNotification shopNotificationTemplate;
    private ShopNotification currentShopNotification;

    public void ShowNotification(AEStoreItem data)
    {     
        if (currentShopNotification != null)
        {
            currentShopNotification.Hide();
        }

        DalneRix.Instance.simpleAudioManager.Play(SoundEventCategory.Interface, AudioSetHandle.BuySound);
        currentShopNotification = Instantiate(shopNotificationTemplate);
        // Passing false for worldPositionStays keeps the template's local layout values under the
        // new parent.
        currentShopNotification.transform.SetParent(transform, false);
        currentShopNotification.Show(data);
    }

    public void ShowNotification(string text, ShopNotification.Icon icon)
    {       
        if (currentShopNotification != null)
        {
            currentShopNotification.Hide();
        }

        DalneRix.Instance.simpleAudioManager.Play(SoundEventCategory.Interface, AudioSetHandle.BuySound);
        currentShopNotification = Instantiate(shopNotificationTemplate);
        currentShopNotification.transform.SetParent(transform, false);
        currentShopNotification.Show(text, icon);
    }
}
