/*
 * A row for one building. Setting Building finds the store building whose info is that object,
 * caches its localized title and sets the image. Amount is only stored. The SetCopy methods write
 * the button label and the name: plain for requests, and a dynamic title with the amount for
 * gifts. Building and Amount must both be set before SetCopyForGifting reads them. A click looks
 * the store item up again and passes it to GiftButtonClicked.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChooseGiftBuildingListItem : MonoBehaviour
{
    [SerializeField]
    private Text buttonLabel;

    [SerializeField]
    private Text nameText;

    [SerializeField]
    private RawImage image;

    [SerializeField]
    private Button giftButton;

    public Action<AEStoreItem> GiftButtonClicked;

    private AirportEntitySharedInfo building;

    private int amount;

    private string buildingName;


    public AirportEntitySharedInfo Building
    {
        set
        {
            building = value;
            // First throws if no store building's info matches, so only buildings present in the
            // store library can be shown.
            AEStoreItem buildingInStore = AMCore.Instance.store.library.Buildings.First(a => a.info == building);
            buildingName = DictionaryDeserializer.GetText("BuildingTitle_" + buildingInStore.Storeid, true);

            // Uses the same key format as the list's BuildingChosen texture path.
            image.texture = DalneRix.Instance.textureLoader["Graphic_Building_" + buildingInStore.Storeid];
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
        GiftButtonClicked.Invoke(AMCore.Instance.store.library.Buildings.First(a => a.info == building));
    }

    public void SetCopyForRequesting()
    {
        buttonLabel.text = DictionaryDeserializer.GetText("Settings_Gift_RequestType", true);
        // Request copy shows only the name, without the amount.
        nameText.text = buildingName;
    }

    public void SetCopyForGifting()
    {
        buttonLabel.text = DictionaryDeserializer.GetText("Settings_Gift_GiftType", true);
        // The Item and Amount variables fill the placeholders of the gift title text.
        var variables = new DictionaryTextVariable[]
        {
            new DictionaryTextVariable("Item", buildingName),
            new DictionaryTextVariable("Amount", amount)
        };
        nameText.text = DictionaryDeserializer.GetDynamicText("Settings_Gift_GiftTitle", variables);
    }
}
