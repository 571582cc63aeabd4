/*
 * Shows a label with an icon and a tinted background that is pinned to a world point. It pops in,
 * follows the point on screen each frame and fades out, then sets IsDone so its owner can destroy
 * it. Set supplies the content and position, and Show starts the timed in/out animation.
 * UpdateElement repositions the label and hides it early when the point turns away from the
 * camera.
 */
using BRAROZA;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

//This class handles the notification that shows when something is happening to the happiness/money/planes
public class EffectNotification : MonoBehaviour
{
    public bool IsDone;

    [SerializeField]
    private Text textLabel;

    [SerializeField]
    private Image image;

    [SerializeField]
    private Image background;
    [SerializeField]
    private Image arrow;

    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private CanvasGroup canvasGroup;

    private bool visible = false;
    private Vector3 worldPosition;

    private float inDuration = 0.3f;
    private float outDuration = 0.3f;

    [SerializeField]
    private float labelOffset = 60;
    private float currentLabelOffset;

    public void Set(Vector3 worldPosition, string text, string color, Sprite sprite)
    {
        textLabel.text = text;
        image.sprite = sprite;

        Color newColor = ColorHelper.HexToColor(color);
        // Keeps the background's own alpha, so the hex colour changes only the RGB channels.
        newColor.a = background.color.a;

        background.color = newColor;
        arrow.color = newColor;

        this.worldPosition = worldPosition;
    }

    //Shows the happiness/money/remove plane notification
    public void Show(float duration)
    {
        // Calls made while the notification is already visible are ignored.
        if (visible)
            return;

        visible = true;

        if (rectTransform != null)
        {
            rectTransform.DOKill();
            rectTransform.localScale = Vector3.zero;
            rectTransform.DOScale(1, inDuration).SetEase(Ease.OutBack);

            canvasGroup.DOKill();
            // The delay is the duration minus the in and out times. With a duration of 3 s, the
            // fade starts at 2.4 s and ends at 2.7 s, which is when IsDone is set.
            canvasGroup.DOFade(0, outDuration).SetDelay(duration - (inDuration + outDuration)).OnComplete(() =>
            {
                IsDone = true;
            });
        }
        else
        {
            Log.Do(DebugPriority.High, "WorldActivityNotification - Called Show() before Initialize!");
        }
    }

    //Updates the happiness/money/remove plane notification
    public void UpdateElement()
    {
        // Measures the angle between the point's position and the camera's position as vectors
        // from the world origin; above 45 degrees the notification is hidden.
        float worldPosAngle = Vector3.Angle(worldPosition, Camera.main.transform.position);
        if (worldPosAngle > 45) //facing away
        {
            Hide();
        }

        if (AMCore.Instance.controllers.worldCamera != null)
        {
            // The offset shrinks as zoomDistanceLerp rises: at 0 the label sits 60 units above the
            // point with the default value, and at 1 it sits on the point.
            currentLabelOffset = labelOffset * (1 - AMCore.Instance.controllers.worldCamera.zoomDistanceLerp);
        }

        if (rectTransform != null)
        {
            rectTransform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition) + new Vector2(0, currentLabelOffset);
        }
    }

    //Hides the happiness/money/remove plane notification
    public void Hide()
    {
        // This guard stops the fade-out from restarting every frame while UpdateElement keeps
        // calling Hide.
        if (!visible)
            return;

        visible = false;

        rectTransform.DOKill();
        rectTransform.DOScale(0, inDuration).SetEase(Ease.OutCirc);

        canvasGroup.DOKill();
        canvasGroup.DOFade(0, outDuration).OnComplete(() =>
        {
            IsDone = true;
        });
    }
}
