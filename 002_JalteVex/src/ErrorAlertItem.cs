using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//This class handles the error alert item, a red box with information about what has hapened
public class ErrorAlertItem : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text textLabel;

    //Show the item, duration = how long it should be visibile
    public void Show(string message, float duration)
    {
        textLabel.text = message;

        canvasGroup.alpha = 0;
        gameObject.SetActive(true);

        canvasGroup.DOFade(1, 0.25f);
        transform.DOPunchScale(Vector3.one * 0.1f, 0.3f);


        // The fade-out is queued at once with a delay, so the alert goes after the fade-in plus
        // duration unless it is tapped first.
        canvasGroup.DOFade(0, 0.25f).SetDelay(duration).OnComplete(()=>
        {
            Destroy(gameObject);
        });
    }

    //Controller called when pointer touch it
    public void OnPointerDown(PointerEventData eventData)
    {
        RemoveImmediately();
    }

    public void RemoveImmediately()
    {
        // Killing the pending delayed fade keeps Destroy from being scheduled twice.
        canvasGroup.DOKill();
        canvasGroup.DOFade(0, 0.25f).OnComplete(()=>
        {
            Destroy(gameObject);
        });
    }
}
