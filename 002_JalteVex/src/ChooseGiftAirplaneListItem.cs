/*
 * A row for one airplane. Setting Airplane finds the store airplane whose info is that object,
 * caches its localized name and sets the image. Amount is only stored. The SetCopy methods write
 * the button label and the name: plain for requests, and a dynamic title that includes the amount
 * for gifts. Both Airplane and Amount must be set before SetCopyForGifting, which reads the cached
 * name and amount. A click looks the store item up again and passes it to GiftButtonClicked.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChooseGiftAirplaneListItem : MonoBehaviour
{
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text buttonLabel;

    [SerializeField]
    private RawImage image;

    [SerializeField]
    private Button giftButton;

    public Action<AEStoreItem> GiftButtonClicked;

    private AirplaneSharedInfo airplane;

    private int amount;

    private string airplaneName;


    public AirplaneSharedInfo Airplane
    {
        set
        {
            airplane = value;
            // First throws if no store airplane's info matches, so only airplanes present in the
            // store library can be shown.
            AEStoreItem airplaneInStore = AMCore.Instance.store.library.Airplanes.First(a => a.info == airplane);
            airplaneName = DictionaryDeserializer.GetText("AirplaneName_" + airplaneInStore.Storeid, true);

            // Uses the same key format as the list's AirplaneChosen texture path.
            image.texture = DalneRix.Instance.textureLoader["Graphic_AirplaneState_" + airplaneInStore.Storeid + "_Unlock"];
        }
    }

    public int Amount
    {
        get { return amount; }
        set
        {
            amount = value;
        }
    }

    private void Start()
    {
        giftButton.onClick.AddListener(OnGiftButtonClicked);
    }

    private void OnGiftButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(SampleType.UI_Default, "GenericButton", 1f, false, 0f, 1f, false);
        // The store item is found again from the stored info. The list subscribes to this event
        // when it creates the row.
        GiftButtonClicked.Invoke(AMCore.Instance.store.library.Airplanes.First(a => a.info == airplane));
    }

    public void SetCopyForRequesting()
    {
        buttonLabel.text = DictionaryDeserializer.GetText("Settings_Gift_RequestType", true);
        // Request copy shows only the name, without the amount.
        nameText.text = airplaneName;
    }

    public void SetCopyForGifting()
    {
        buttonLabel.text = DictionaryDeserializer.GetText("Settings_Gift_GiftType", true);
        // The Item and Amount variables fill the placeholders of the gift title text, e.g. name
        // plus 2 for two owned copies.
        var variables = new DictionaryTextVariable[]
        {
            new DictionaryTextVariable("Item", airplaneName),
            new DictionaryTextVariable("Amount", amount)
        };
        nameText.text = DictionaryDeserializer.GetDynamicText("Settings_Gift_GiftTitle", variables);
    }
}
