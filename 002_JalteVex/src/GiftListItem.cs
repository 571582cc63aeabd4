/*
 * One row in a list of incoming gifts and requests. Assigning Gift fills the row's texts from the
 * linked store item. The accept and remove buttons play a click sound and pass the stored
 * transaction to OnConfirmTransaction or OnCancelTransaction. The owning list must set both
 * callbacks before any click.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftListItem : MonoBehaviour
{
	// UI elements:
    [SerializeField] private Text typeText;
	[SerializeField] private Text buttonLabel;
    [SerializeField] private Text titleText;
	[SerializeField] private Text friendText;
    [SerializeField] private Button acceptButton;
    [SerializeField] private Button removeButton;
    [SerializeField] private Image labelImage;
    [SerializeField] private Color requestLabelColor;

    public System.Action<TradeTransaction> OnConfirmTransaction;
    public System.Action<TradeTransaction> OnCancelTransaction;

    private TradeTransaction gift;

    /// <summary>
    /// The setter does all the display work, so the row shows nothing until Gift is set.
    /// </summary>
    public TradeTransaction Gift
    {
        get { return gift; }
        set
        {
            gift = value;

            AEStoreItem item = AMCore.Instance.store.library [gift.storeKey];

            // Airplanes and buildings get localized names; any other type shows its raw Storeid.
            string itemName = item.Storeid;
            if (item.Itemtype == AEStoreItemType.Airplanes)
            {
                itemName = DictionaryDeserializer.GetText("AirplaneName_" + item.Storeid, true);
            }
            else if (item.Itemtype == AEStoreItemType.Buildings)
            {
                itemName = DictionaryDeserializer.GetText("BuildingTitle_" + item.Storeid, true);
            }

            // The title template receives the item name and the amount, for example an airplane
            // name and 3.
            DictionaryTextVariable[] variables = { new DictionaryTextVariable("Item", itemName), new DictionaryTextVariable("Amount", gift.amount) };
            titleText.text = DictionaryDeserializer.GetDynamicText("Settings_Gift_GiftTitle", variables);

            variables = new DictionaryTextVariable[] { new DictionaryTextVariable("Name", gift.fromUserName) };
            // Only requests recolor the label image; a gift keeps whatever color the label already
            // has.
            if (gift.isRequest)
            {
                labelImage.color = requestLabelColor;
                friendText.text = DictionaryDeserializer.GetDynamicText("Settings_Gift_RequestName", variables);
                typeText.text = DictionaryDeserializer.GetText("Settings_Gift_RequestType", true);
            }
            else
            {
                friendText.text = DictionaryDeserializer.GetDynamicText("Settings_Gift_GiftName", variables);
                typeText.text = DictionaryDeserializer.GetText("Settings_Gift_GiftType", true);
            }
        }
    }

	void Start ()
    {
        this.acceptButton.onClick.AddListener(OnAcceptTransaction);
        this.removeButton.onClick.AddListener(OnRemoveTransaction);
	}
	
    void OnRemoveTransaction ()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);
        OnCancelTransaction(gift);
    }

    void OnAcceptTransaction ()
    {
        DalneRix.Instance.simpleAudioManager.Play((int)SoundChannel.UI, "GenericButton", 1f, false, 0f, 1f, false);
        OnConfirmTransaction(gift);
    }
}
