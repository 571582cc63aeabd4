using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the open popups of the game UI. A shown popup is parented here and gets this view as its
/// close handler; the background button (and the Android back button, via UI) goes to the popup on
/// top.
/// </summary>
public class PopupContainerView : MonoBehaviour
{
    [SerializeField]
    private Button backgroundButton;

    private List<BasePopup> openPopups = new List<BasePopup>();

    public bool ArePopupsOpen
    {
        get { return openPopups.Count > 0; }
    }

    void Start()
    {
        backgroundButton.onClick.AddListener(OnBackgroundTapped);
        backgroundButton.gameObject.SetActive(ArePopupsOpen);
    }

    /// <summary>
    /// The newest popup is the one on top: it is parented last, so it draws above the others.
    /// </summary>
    public void Show(BasePopup popup)
    {
        popup.OnCloseHandler = OnPopupClosed;
        popup.transform.SetParent(transform, false);
        popup.gameObject.SetActive(true);

        if (!openPopups.Contains(popup))
        {
            openPopups.Add(popup);
        }

        backgroundButton.gameObject.SetActive(true);
        popup.OnShown();
    }

    public void OnAndroidBackButtonPressed()
    {
        OnBackgroundTapped();
    }

    void OnBackgroundTapped()
    {
        if (openPopups.Count > 0)
        {
            openPopups[openPopups.Count - 1].OnBackgroundTap();
        }
    }

    void OnPopupClosed(BasePopup popup, bool destroyPopup)
    {
        openPopups.Remove(popup);

        if (destroyPopup)
        {
            Destroy(popup.gameObject);
        }
        else
        {
            popup.gameObject.SetActive(false);
        }

        backgroundButton.gameObject.SetActive(ArePopupsOpen);
    }
}
