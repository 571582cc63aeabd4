/*
 * Wraps one settings tab button: its label, its click listener, its notification badge and a swap
 * between two color sets supplied by Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SettingsTabButton : MonoBehaviour
{
    [SerializeField]
    Text notificationAmountLabel;
    [SerializeField]
    GameObject notificationContainer;
    [SerializeField]
    Text label;

    ColorBlock normalColors;
    ColorBlock selectedColors;

    [SerializeField]
    Button buttonComponent;

    /// <summary>
    /// Call this before SetSelected or SetNormal, which copy these stored blocks onto the button.
    /// </summary>
    public void Init(ColorBlock normalColors, ColorBlock selectedColors)
    {
        this.normalColors = normalColors;
        this.selectedColors = selectedColors;
    }

    public void SetLabel(string label)
    {
        this.label.text = label;
    }

    public void SetSelected()
    {
        buttonComponent.colors = selectedColors;
    }

    public void SetNormal()
    {
        buttonComponent.colors = normalColors;
    }

    public void SetNotificationAmount(int amount)
    {
        // Zero hides the badge; any other value, negative included, shows it with the number.
        notificationContainer.SetActive(amount != 0);
        notificationAmountLabel.text = amount.ToString();
    }

    public void AddListener(UnityAction action)
    {
        buttonComponent.onClick.AddListener(action);
    }
}
