/*
 * Holds the tutorial text and an optional continue prompt, and forwards any pointer press on the
 * container to BackgroundClicked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class TutorialViewContainer : MonoBehaviour, IPointerDownHandler
{
    public Action BackgroundClicked;
    [SerializeField] private Text tutorialText;
    [SerializeField] private Text continueText;

    private RectTransform rectTransform;

    public RectTransform RectTransform {
        get {
            if (rectTransform == null)
            {
                //This should only happen once. This turns a component lookup into a field lookup.
                rectTransform = GetComponent<RectTransform>();
            }
            return rectTransform;
        }
    }

    /// <summary>
    /// Reset to false in Awake; nothing here sets it to true.
    /// </summary>
    public bool Showing;

    void Awake() {
        Showing = false;
    }

    public void Setup(string text, string confirmText, bool showContinueText) {
        tutorialText.text = text;
        // The continue text is assigned even when hidden, so it is current if it is shown later.
        continueText.gameObject.SetActive(showContinueText);
        continueText.text = confirmText;
    }

    public void OnPointerDown(PointerEventData eventData) {
        // Null when no listener is attached.
        if (BackgroundClicked != null) {
            BackgroundClicked();
        }
    }
}
