/*
 * Displays one route wizard message and records which error or okay type it shows, so the pool can
 * find and reuse it. InUse marks it as taken; Reset frees and hides it.
 */
using UnityEngine.UI;

public class RouteWizardNotifcation : UnityEngine.MonoBehaviour
{
    public RouteWizard.ErrorType errorType;
    public RouteWizard.OkayType okayType;

    [UnityEngine.SerializeField]
    private Text notificationText;

    public bool InUse { get; private set; }
    public bool OnScreen { get; private set; }

    public void Show(RouteWizard.ErrorType error)
    {
        errorType = error;
        // The text key is "RouteWizard_" followed by the enum member name.
        Show(DictionaryDeserializer.GetText("RouteWizard_" + errorType.ToString()));
    }

    public void Show(RouteWizard.OkayType okay)
    {
        okayType = okay;
        Show(DictionaryDeserializer.GetText("RouteWizard_" + okayType.ToString()));
    }

    public void Show(string message)
    {
        InUse = true;
        OnScreen = true;
        notificationText.text = message;
        gameObject.SetActive(true);
        // Moving it to the last sibling draws it above the other notifications.
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// OnScreen is not cleared here and stays true once any Show has run. Clearing errorType to
    /// none keeps the entry from matching a real error in the pool search.
    /// </summary>
    public void Reset()
    {
        InUse = false;
        gameObject.SetActive(false);
        // Only X is reset to 0; Y and Z keep their current values.
        transform.position = new UnityEngine.Vector3(0f, transform.position.y, transform.position.z);
        errorType = RouteWizard.ErrorType.none;
        okayType = RouteWizard.OkayType.none;
    }
}
