/*
 * Slide-in alert badge for a connection row. Show slides it in from the left by its own width
 * while fading it to full opacity. Hide slides and fades it back before deactivating it, or
 * deactivates it at once when instant is true. The showing and hiding flags block repeat calls
 * during a tween. Clicking toggles an expanded flag, which Expand and Collapse set and clear with
 * no other effect.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AirportInspectorConnectionItemAlert : MonoBehaviour, IEventSystemHandler, IPointerClickHandler
{
    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text alertText;

    [SerializeField]
    private Image closeImage;

    private bool expanded;
    private bool hiding;
    private bool showing;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (expanded)
        {
            Collapse();
        }
        else
        {
            Expand();
        }
    }

    public void Set(string alert)
    {
        alertText.text = alert;
    }

    public void Show()
    {
        // If the badge is already active or in the middle of showing, there is nothing to do; a
        // Show during a hide tween also returns here, because the object is still active.
        if (gameObject.activeSelf || showing)
        {
            return;
        }

        showing = true;
        // Starts one full width to the left, so the 0.5 s slide ends at x = 0; for example, a
        // 300-wide alert begins at -300.
        rectTransform.anchoredPosition = new Vector2(-rectTransform.sizeDelta.x, 0f);

        gameObject.SetActive(true);
        canvasGroup.DOFade(1.0f, 0.4f).SetEase(Ease.OutCirc);
        rectTransform.DOAnchorPosX(0.0f, 0.5f, false).SetEase(Ease.OutCirc).OnComplete(() =>
        {
            showing = false;
        });
    }

    public void Hide(bool instant)
    {
        if (!gameObject.activeSelf || hiding)
        {
            return;
        }

        hiding = true;
        if (instant)
        {
            gameObject.SetActive(false);
            hiding = false;
        }
        else
        {
            canvasGroup.DOFade(0.0f, 0.4f).SetEase(Ease.OutCirc);
            rectTransform.DOAnchorPosX(-rectTransform.sizeDelta.x, 0.5f, false).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                // hiding must be cleared before Hide(true), or that call would return at the guard
                // and leave the object active.
                hiding = false;
                Hide(true);
            });
        }
    }

    public void Collapse()
    {
        if (!expanded)
        {
            return;
        }

        expanded = false;
    }

    public void Expand()
    {
        if (expanded)
        {
            return;
        }

        expanded = true;
    }
}
