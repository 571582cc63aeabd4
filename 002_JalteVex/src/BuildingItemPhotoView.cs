/*
 * Shows a building info pop-up: it plays a sound, fades the panel in, displays a rendered model of
 * the store item and fills the title, description and list texts the caller passes in.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using AE.Platform;
using BRAROZA;

public class BuildingItemPhotoView : ShopItemPhotoView
{
    [SerializeField]
    private Text listText;

    public void Open(AEStoreItem item, string title, string description, string list)
    {
        // Play opening sound.
        DalneRix.Instance.simpleAudioManager.Play(SoundType.EFFECT, "FastWhoosh");

        // Activate CanvasGroup.
        ownCanvasGroup.alpha = 0f;
        gameObject.SetActive(true);

        // Fade in.
        ownCanvasGroup.DOFade(1f, 0.1f);
        
        // Set item model.
        AMCore.Instance.store.renderToTextureViewer.ActivateStoreItem(item.Itemtype, item.VisualIdentifier, false);
        rawImage.texture = AMCore.Instance.store.renderToTextureViewer.GetResult();

        // Set texts
        headerText.text = title;
        descriptionText.text = description;
        listText.text = list;

        // The list container is optional; when it is not assigned, only the list text is filled.
        if (listContainer != null) listContainer.SetActive(true);
    }
}
