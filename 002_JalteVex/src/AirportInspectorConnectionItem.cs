/*
 * Shows one row in the airport inspector's connection list: the destination's localized name, the
 * number of airplanes on the connection and the gate's average passenger happiness. Setting Data
 * fills the fixed labels. A coroutine started in Start refreshes happiness and the angry-gate
 * warning once per second until StopUpdatingValuesAndHideAlerts clears its flag. Clicking the row
 * leaves the airport and jumps to the route.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AirportInspectorConnectionItem : MonoBehaviour
{
    [SerializeField]
    private Text destinationText;

    [SerializeField]
    private Text amountText;

    [SerializeField]
    private Text happinessText;

    [SerializeField]
    private Image happinessWarningImage;

    [SerializeField]
    private Button backgroundButton;

    [SerializeField]
    private AirportInspectorConnectionItemAlert alert;

    private ConnectionData data;
    public ConnectionData Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
            destinationText.text = DictionaryDeserializer.GetText("AirportFullName_" + data.DestinationAirport.Key, true);
            // The airplane count is the length of the connection's dependency array.
            amountText.text = GameStatsHelper.GetCurrent_ConnectionAirplaneDependencies(data).Length.ToString();
        }
    }

    private bool shouldUpdateValues = true;

    void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        alert.Hide(true);
        StartCoroutine(UpdateValues());

        backgroundButton.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // Deselects the airport before selecting the route between the two keys.
        AMCore.Instance.worldInputManager.DeselectAirport();
        AMCore.Instance.worldInputManager.SelectAndGotoRoute(data.StartKey, data.DestinationKey);
    }

    public void StopUpdatingValuesAndHideAlerts()
    {
        // The loop only sees this flag after its current one-second wait ends.
        shouldUpdateValues = false;
        alert.Hide(false);
    }

    private IEnumerator UpdateValues()
    {
        while (shouldUpdateValues)
        {
            // Waits frame by frame until data and its gate exist and the row is active, so a row
            // created before Data is set waits instead of reading null.
            while (data == null || data.Gate == null || !this.gameObject.activeInHierarchy)
            {
                yield return null;
            }

            // The cast truncates, so 72.8 shows as 72%; a result of -1 is shown as a dash.
            int happiness = (int)data.Gate.gatePassengers.GetAverageHappiness(true);

            happinessText.text = happiness == -1 ? "-" : happiness + "%";
            ShowAlertIfNeeded();

            yield return new WaitForSeconds(1);
        }
    }

    public void ShowAlertIfNeeded()
    {
        var happiness = GameStatsHelper.GetCurrent_GateHappiness(data.Gate);
        happinessWarningImage.enabled = (happiness == GateHappinessClassification.angry);
    }

}
