/*
 * Keeps at most one error alert on screen. Each Show fades out the previous alert and clones a
 * fresh one from the hidden template, and the start of a game layer change removes the current
 * alert.
 */
using UnityEngine;

//This class handles the error alert, the red box with infomation
public class ErrorAlertView : MonoBehaviour
{
    [SerializeField]
    private ErrorAlertItem templateErrorAlert;

    /// <summary>
    /// Seconds the alert stays fully shown before its fade-out begins.
    /// </summary>
    public const float ERROR_DISPLAY_DURATION = 4;

    private ErrorAlertItem currentAlert;

    //Shows the error alert
    public void Show(string message)
    {
        if (currentAlert != null)
        {
            currentAlert.RemoveImmediately();
        }

        ErrorAlertItem alert = Instantiate(templateErrorAlert);

        alert.transform.SetParent(templateErrorAlert.transform.parent, false);
        alert.transform.localScale = Vector3.one;

        alert.Show(message, ERROR_DISPLAY_DURATION);

        currentAlert = alert;
    }

    private void Awake()
    {
        // The template stays hidden; each clone is activated by ErrorAlertItem.Show.
        templateErrorAlert.gameObject.SetActive(false);

        AMCore.Instance.gameLayerManager.OnChangeLayerStart += OnGameLayerChangeStart;
    }

    private void OnDestroy()
    {
        AMCore.Instance.gameLayerManager.OnChangeLayerStart -= OnGameLayerChangeStart;
    }

    private void OnGameLayerChangeStart(GameLayerType currentGameLayer)
    {
        if (currentAlert != null)
        {
            currentAlert.RemoveImmediately();
        }
    }
}
