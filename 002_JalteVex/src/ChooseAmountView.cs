/*
 * A panel for choosing how many of one store item to gift to or request from one friend. Open
 * fills the texts for the chosen mode, resets the amount to 1 and stores the cap. The increase and
 * decrease buttons keep the amount within 1..maxAmount. Continue packs the item's store id, the
 * friend's name and ID and the amount into a StoreGiftInfo and hands it to AmountChosenCallback
 * without closing the panel. Cancel only hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChooseAmountView : MonoBehaviour
{
    [SerializeField]
    private RawImage giftImage;

    [SerializeField]
    private Text giftText;

    [SerializeField]
    private Text buttonLabel;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text friendText;

    [SerializeField]
    private Text amountText;

    [SerializeField]
    private Button increaseButton;

    [SerializeField]
    private Button decreaseButton;

    [SerializeField]
    private Text maxAmountText;

    [SerializeField]
    private Button continueButton;

    [SerializeField]
    private Button cancelButton;

    /// <summary>
    /// Invoked by continue without a null check, so a listener must be attached before the panel is
    /// used.
    /// </summary>
    public Action<StoreGiftInfo> AmountChosenCallback;

    private AEStoreItem item;

    private string friendName;

    private string friendID;

    /// <summary>
    /// Kept between 1 and maxAmount by the two buttons, and reset to 1 by every Open.
    /// </summary>
    private int amount = 1;

    /// <summary>
    /// int.MaxValue means no cap until Open stores the caller's limit.
    /// </summary>
    private int maxAmount = int.MaxValue;



    private void Start()
    {
        // Hides the panel so it only shows once Open activates it.
        Close();

        increaseButton.onClick.AddListener(OnIncreaseClicked);
        decreaseButton.onClick.AddListener(OnDecreaseClicked);
        continueButton.onClick.AddListener(OnContinueClicked);
        cancelButton.onClick.AddListener(OnCancelClicked);
    }

    private void OnCancelClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(SampleType.UI_Default, "GenericButton", 1f, false, 0f, 1f, false);
        Close();
    }

    private void OnContinueClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(SampleType.UI_Default, "GenericButton", 1f, false, 0f, 1f, false);
        StoreGiftInfo giftInfo = new StoreGiftInfo();
        giftInfo.itemKey = item.Storeid;
        giftInfo.friendName = friendName;
        giftInfo.friendID = friendID;
        giftInfo.amount = amount;

        // The panel stays open after this call; closing it is left to whoever receives the
        // callback.
        AmountChosenCallback.Invoke(giftInfo);
    }

    private void OnDecreaseClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(SampleType.UI_Default, "GenericButton", 1f, false, 0f, 1f, false);
        // Lower bound of 1: pressing decrease while amount is 1 changes nothing, and the label is
        // rewritten only when the value changes.
        if (amount > 1)
        {
            amount--;
            amountText.text = amount.ToString();
        }
    }

    private void OnIncreaseClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(SampleType.UI_Default, "GenericButton", 1f, false, 0f, 1f, false);
        // Upper bound: with maxAmount 3, a press at 3 does nothing. If maxAmount is 1 or less, the
        // amount stays at 1.
        if (amount < maxAmount)
        {
            amount++;
            amountText.text = amount.ToString();
        }
    }

    public void Open(bool forRequesting, AEStoreItem item, string friendID, string texturePath, int maxAmount)
    {
        Debug.Log("Open ChooseAmout for friendID: " + friendID);

        this.item = item;
        // The display name comes from Gigya's friend lookup, while the raw ID is kept for the
        // StoreGiftInfo.
        friendName = DalneRix.Instance.socialNetworkingManager.Gigya.GetFriendNameFromId(friendID);
        this.friendID = friendID;

        gameObject.SetActive(true);

        giftText.text = item.Title;
        // texturePath is a key into the shared texture loader, such as the ones built by the gift
        // lists.
        giftImage.texture = DalneRix.Instance.textureLoader[texturePath];
        amount = 1;
        amountText.text = amount.ToString();
        this.maxAmount = maxAmount;

        // Request mode and gift mode use parallel text keys. The friend text is formatted with the
        // friend's name and the max text with maxAmount.
        if (forRequesting)
        {
            friendText.text = string.Format(DictionaryDeserializer.GetText("Settings_Gift_RequestFromFriend", true), friendName);
            maxAmountText.text = string.Format(DictionaryDeserializer.GetText("Settings_Gift_RequestMaxAmount", true), maxAmount);
            buttonLabel.text = DictionaryDeserializer.GetText("Settings_Gift_RequestConfirmation", true);
            titleText.text = DictionaryDeserializer.GetText("Settings_Gift_RequestAreYouSure", true);
        }
        else
        {
            friendText.text = string.Format(DictionaryDeserializer.GetText("Settings_Gift_GiftForFriend", true), friendName);
            maxAmountText.text = string.Format(DictionaryDeserializer.GetText("Settings_Gift_GiftMaxAmount", true), maxAmount);
            buttonLabel.text = DictionaryDeserializer.GetText("Settings_Gift_GiftConfirmation", true);
            titleText.text = DictionaryDeserializer.GetText("Settings_Gift_GiftAreYouSure", true);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

}
