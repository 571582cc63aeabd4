/*
 * One slot in a route list. A slot is locked and empty until Unlock gives it an airport, which
 * shows the airport's localized full name with its key. The remove button reports the stored
 * airport through OnRemoveButtonClicked. Start registers the button and locks the slot.
 */
using UnityEngine.UI;

public class RouteWizardItem : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private Text airportText;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject inUseGameObject;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject connector;
    [UnityEngine.SerializeField]
    private Button removeButton;
    [UnityEngine.SerializeField]
    private Text emptySlotText;
    [UnityEngine.SerializeField]
    private Text selectionDestinationText;

    public bool IsLocked { get; private set; }
    public System.Action<AirportWO> OnRemoveButtonClicked;
    /// <summary>
    /// Left unchanged by Lock, so a removal after locking still reports the last airport set.
    /// </summary>
    private AirportWO airport;

    private void Start()
    {
        removeButton.onClick.AddListener(OnRemoveButton);
        Lock();
    }

    public void Unlock(AirportWO airport)
    {
        IsLocked = false;
        this.airport = airport;
        // Shows the localized full name followed by the key in parentheses.
        airportText.text = DictionaryDeserializer.GetText("AirportFullName_" + airport.Key) + " (" + airport.Key + ")";
        inUseGameObject.SetActive(true);
    }

    public void SetConnectorVisibility(bool visible)
    {
        connector.gameObject.SetActive(visible);
    }

    public void Lock()
    {
        IsLocked = true;
        inUseGameObject.SetActive(false);
        // Locking also hides the connector, which SetConnectorVisibility may have shown.
        connector.gameObject.SetActive(false);
    }

    private void OnRemoveButton()
    {
        OnRemoveButtonClicked(airport);
    }

    public void EnableRemoveButton()
    {
        removeButton.gameObject.SetActive(true);
    }

    public void DisableRemoveButton()
    {
        removeButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Write-only: true shows the destination-selection prompt and false shows the empty-slot text.
    /// </summary>
    public bool IsFirstInLine
    {
        set
        {
            emptySlotText.gameObject.SetActive(!value);
            selectionDestinationText.gameObject.SetActive(value);
        }
    }
}
