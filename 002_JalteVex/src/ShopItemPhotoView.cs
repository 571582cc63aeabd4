/*
 * Shows a full-screen preview of a store item. Open plays a whoosh and fades the panel in. It has
 * the store's render-to-texture viewer render the item, puts the result into the raw image and
 * fills in localized header and description text. Close fades the panel out, and only then
 * disables the viewer and deactivates the panel. Any click on the panel calls Close.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopItemPhotoView : MonoBehaviour, IPointerClickHandler 
{
	[SerializeField] protected CanvasGroup ownCanvasGroup = null;
    [SerializeField] protected Text headerText = null;
    [SerializeField] protected Text descriptionText = null;
    [SerializeField] protected RawImage rawImage = null;
    [SerializeField] protected GameObject listContainer = null;

    public void Open(AEStoreItem item)
    {
        DalneRix.Instance.simpleAudioManager.Play(SoundEventCategory.Interface, AudioSetHandle.FastWhoosh);
        // Alpha is set to 0 before activation so the panel does not show a frame at full opacity
        // before the 0.1 s fade starts.
        ownCanvasGroup.alpha = 0;
        gameObject.SetActive(true);

        ownCanvasGroup.DOFade(1, 0.1f);

        AMCore.Instance.store.renderToTextureViewer.ActivateStoreItem(item.Itemtype, item.VisualIdentifier, false);

        rawImage.texture = AMCore.Instance.store.renderToTextureViewer.GetResult();

        string headerLabel = string.Empty;
        string descriptionLabel = string.Empty;

        // Only airplanes and buildings get a key prefix. For every other type both prefixes stay
        // empty, so the lookups below use the bare Storeid as the key, e.g. Storeid 12 is looked
        // up as "12".
        switch (item.Itemtype)
        {
            case AEStoreItemType.Miscellaneous:
     

                break;
            case AEStoreItemType.Airplanes:

                headerLabel = "AirplaneName_";
                descriptionLabel = "AirplaneDescr_";
                break;
            case AEStoreItemType.Airports:
          

                break;
            case AEStoreItemType.Buildings:

                headerLabel = "BuildingTitle_";
                descriptionLabel = "BuildingDescr_";
                break;
            case AEStoreItemType.Template:
            
         
                break;
            case AEStoreItemType.Gift:
            
          
                break;
        }

        headerText.text = DictionaryDeserializer.GetText(headerLabel + item.Storeid);
        descriptionText.text = DictionaryDeserializer.GetText(descriptionLabel + item.Storeid);

        if (listContainer != null)
        {
            listContainer.gameObject.SetActive(false);
        }
    }

    public void Close()
    {
        DalneRix.Instance.simpleAudioManager.Play(SoundEventCategory.Interface, AudioSetHandle.GenericButton);
        // The viewer is disabled in the completion callback so the rendered item stays visible
        // while the 0.15 s fade-out runs.
        ownCanvasGroup.DOFade(0, 0.15f).OnComplete(()=>
        {
            AMCore.Instance.store.renderToTextureViewer.Disable();
            gameObject.SetActive(false);
        });
    } 

    public void OnPointerClick(PointerEventData eventData)
    {
        Close();
    }
}
