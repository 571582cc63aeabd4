/*
 * Holds an expandable panel of building cards. Toggle, Show and Hide flip the Expanded flag and
 * switch the object and each direct child on or off together, and Place moves the panel vertically
 * and its pointer horizontally.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BRAROZA;

public class BuildingShopItemExpanded : MonoBehaviour
{
    public bool Expanded;
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private RectTransform pointer;

    public void Toggle()
    {
        if(this.Expanded)
            this.Hide();
        else 
            this.Show();
    }

    public void Show()
    {
        // The guard makes a repeated Show a no-op, so the children are only reactivated when the
        // state actually changes.
        if(this.Expanded)
            return;
        this.Expanded = true;
        gameObject.SetActive(true);
        foreach (Transform childTransform in gameObject.transform)
        {
            childTransform.gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        if(!this.Expanded)
            return;
        this.Expanded = false;
        gameObject.SetActive(false);
        foreach (Transform childTransform in gameObject.transform)
        {
            childTransform.gameObject.SetActive(false);
        }
    }

    public void AddItem(BuildingShopItem item)
    {
        // Uses the default SetParent, which keeps the card's world position until a layout moves
        // it.
        item.transform.SetParent(transform);
    }

    public void Place(float yPos, float xPosPointer)
    {
        // x is fixed at 0. For example, Place(-200, 50) puts the panel 200 units below its anchor
        // and the pointer 50 units right of its own anchor.
        rectTransform.anchoredPosition = new Vector2(0, yPos);
        pointer.anchoredPosition = new Vector2(xPosPointer, 0);
    }
}
