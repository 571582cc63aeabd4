using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

//This class handles the debug console
public class DebugView : UniqueMonoBehaviour, IDragHandler
{
    //public so we can hide the debug console from the settings panel
    public bool Visible;

    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private CanvasGroup popup;

    [SerializeField]
    private Button closeButton;

    private float distanceDown; //gesture to open console
    private float distanceToOpen = -100f;

    public void OnDrag(PointerEventData eventData)
    {
        // Dragging moves the console by the pointer delta, so it can be pushed out of the way.
        rectTransform.anchoredPosition += eventData.delta;
    }

    //shows the console
    public void Show()
    {
        Visible = true;

        popup.DOKill();
        popup.DOFade(1, 0.2f);
    }

    //hides the console
    public void Hide()
    {
        Visible = false;

        popup.DOKill();
        popup.DOFade(0, 0.2f);
    }

    protected override void Init()
    {
        base.Init();

        closeButton.onClick.AddListener(Hide);

        popup.alpha = 0;
    }

    private void Update()
    {
        if (Visible)
        {
            return; //return if visible already - don't show it again
        }

        if (Input.GetKeyDown(KeyCode.D)) //keyboard gesture to show console ("debug")
        {
            Show();
        }

        // Only the first touch's vertical movement is summed; down is negative y, so a drag of
        // more than 100 pixels down opens the console.
        if (Input.touchCount == 3) //mobile gesture to show console (swipe down with three fingers)
        {
            Touch primaryTouch = Input.GetTouch(0);
            distanceDown += primaryTouch.deltaPosition.y;
            if (distanceDown < distanceToOpen)
            {
                distanceDown = 0;
                Show();
            }
        }
        else
        {
            // Lifting any finger resets the gesture, so the three-finger drag has to be unbroken.
            distanceDown = 0;
        }
    }
}
