/*
 * Creates tab buttons by cloning a hidden template. Each clone gets the shared normal and selected
 * colors, is parented under this object in creation order and is kept in a list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SettingsButtonsView : MonoBehaviour
{
    [SerializeField]
    SettingsTabButton templateButton;

    [SerializeField]
    [Header("Normal Color")]
    ColorBlock NormalColor;
    [SerializeField]
    [Header("Selected Color")]
    ColorBlock SelectedColor;

    List<SettingsTabButton> allButtons = new List<SettingsTabButton>();

    public SettingsTabButton NewButton()
    {
        SettingsTabButton newButton = Instantiate(templateButton);
        newButton.Init(NormalColor, SelectedColor);
        newButton.transform.SetParent(transform, false);
        newButton.transform.localScale = Vector3.one;
        newButton.gameObject.SetActive(true);

        allButtons.Add(newButton);

        return newButton;
    }

    void Awake()
    {
        // Hiding the template means only the clones show; NewButton activates each clone itself.
        templateButton.gameObject.SetActive(false);
    }
}
