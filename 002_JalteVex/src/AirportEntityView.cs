/*
 * Holds the floating UI over a selected airport building: a confirm/cancel pair, a sell/upgrade
 * pair, a sell-price window and a name window, each shown and hidden on its own. Callers pass the
 * button callbacks in when they show a group, and they set the transform to follow. Update then
 * moves the shared container to that transform's screen position every frame. Awake and the
 * Android back button both route to HideAll, which closes all four.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AirportEntityView : MonoBehaviour
{
    [SerializeField]
    private RectTransform container;

    [SerializeField]
    private RectTransform confirmCancelButtons;

    [SerializeField]
    private RectTransform sellUpgradeButtons;

    [SerializeField]
    private RectTransform sellInfoWindow;

    [SerializeField]
    private RectTransform buildingNameWindow;

    [SerializeField]
    private Text sellPriceLabel;

    [SerializeField]
    private Text sellInfoLabel;

    [SerializeField]
    private Text buildingNameLabel;

    [SerializeField]
    private Button confirmButton;

    [SerializeField]
    private Button cancelButton;

    [SerializeField]
    private Button sellButton;

    [SerializeField]
    private Button upgradeButton;

    /// <summary>
    /// World transform that the container tracks. When it is null the tracking stops and the
    /// container stays where it last was.
    /// </summary>
    private Transform selectedObject;

    public bool IsOpen
    {
        get
        {
            // The building name window is not part of this check, so a panel showing only the name
            // counts as closed.
            return confirmCancelButtons.gameObject.activeSelf ||
                    sellUpgradeButtons.gameObject.activeSelf ||
                    sellInfoWindow.gameObject.activeSelf;
        }
    }

    public void SetSelectedTransform(Transform tr)
    {
        selectedObject = tr;
    }

    public void ShowConfirmationButtons(UnityAction confirmCallback, UnityAction cancelCallback)
    {
        // Listeners are cleared before the new one is added, so callbacks from an earlier
        // selection do not also fire on the next click.
        confirmButton.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener(confirmCallback);

        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener(cancelCallback);

        confirmCancelButtons.gameObject.SetActive(true);
    }

    public void ShowEditBuildingButtons(UnityAction sellCallback, UnityAction upgradeCallback = null)
    {
        sellButton.onClick.RemoveAllListeners();
        sellButton.onClick.AddListener(sellCallback);

        // With no upgrade callback the upgrade button is hidden, so it is not left wired to the
        // previous building's handler.
        if (null != upgradeCallback)
        {
            upgradeButton.gameObject.SetActive(true);
            upgradeButton.onClick.RemoveAllListeners();
            upgradeButton.onClick.AddListener(upgradeCallback);
        }
        else
        {
            upgradeButton.gameObject.SetActive(false);
        }

        sellUpgradeButtons.gameObject.SetActive(true);
    }

    public void ShowSellInfo(int cost, string info)
    {
        sellInfoLabel.text = info;
        // Formats the cost with group separators and no decimals; for example, 12500 becomes
        // 12,500 under a culture that uses commas.
        sellPriceLabel.text = string.Format("{0:#,##0}", cost);
        sellInfoWindow.gameObject.SetActive(true);
    }

    public void ShowBuildingName(string name)
    {
        buildingNameWindow.gameObject.SetActive(true);
        buildingNameLabel.text = name;
    }

    public void HideConfirmationButtons()
    {
        confirmCancelButtons.gameObject.SetActive(false);
    }

    public void HideEditBuildingButtons()
    {
        sellUpgradeButtons.gameObject.SetActive(false);
    }

    public void HideSellInfoWindow()
    {
        sellInfoWindow.gameObject.SetActive(false);
    }

    public void HideBuildingNameWindow()
    {
        buildingNameWindow.gameObject.SetActive(false);
    }

    void Awake()
    {
        HideAll();
        // The handler is added here and removed in OnDestroy, so a destroyed view is not left on
        // the UI's back-button event.
        AMCore.Instance.UI.OnAndroidBackButtonPressed += HideAll;
    }

    private void OnDestroy()
    {
        AMCore.Instance.UI.OnAndroidBackButtonPressed -= HideAll;
    }

    public void HideAll()
    {
        HideConfirmationButtons();
        HideEditBuildingButtons();
        HideBuildingNameWindow();
        HideSellInfoWindow();
    }

    private void Update()
    {
        if (selectedObject == null)
        {
            return;
        }

        // Converts the world position to screen pixels through the main camera and assigns the
        // result straight to the container, which keeps the panel over the building as the camera
        // moves.
        Vector3 screenpos = UnityEngine.RectTransformUtility.WorldToScreenPoint(Camera.main, selectedObject.position);
        container.position = screenpos;
    }
}
