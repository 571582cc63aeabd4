/*
 * One row of the friend list. Setup keeps the friend's Hashtable, shows its nickname and sets the
 * button label for request or gift mode. When the data has a photoURL, it asks Gigya to load the
 * picture, which OnPictureLoaded turns into a sprite. Clicking the button passes the stored
 * Hashtable to ChooseButtonClicked.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChooseFriendListItem : MonoBehaviour
{
    public Text NameText;
    public Image ProfileImage;

    public Action<Hashtable> ChooseButtonClicked;

    [SerializeField]
    private Button chooseButton;

    [SerializeField]
    private Text buttonLabel;

    private Hashtable friendData;

    private void Start()
    {
        chooseButton.onClick.AddListener(OnChooseButtonClicked);
    }

    private void OnChooseButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(SampleType.UI_Default, "GenericButton", 1f, false, 0f, 1f, false);
        ChooseButtonClicked.Invoke(friendData);
    }

    public void Setup(bool forRequesting, Hashtable friendData)
    {
        this.friendData = friendData;
        // The cast requires a "nickname" entry holding a string.
        NameText.text = (string)friendData["nickname"];

        if (friendData.ContainsKey("photoURL"))
        {
            // When photoURL is present, the data must also carry a "UID" entry, which is passed
            // along with the loaded texture.
            DalneRix.Instance.socialNetworkingManager.Gigya.LoadProfilePicture(friendData["photoURL"].ToString(),
                                                                                new GigyaThumbnailLoaded(OnPictureLoaded),
                                                                                friendData["UID"].ToString());
        }

        if (forRequesting)
        {
            buttonLabel.text = DictionaryDeserializer.GetText("Settings_Gift_RequestButtonLabel", true);
        }
        else
        {
            buttonLabel.text = DictionaryDeserializer.GetText("Settings_Gift_GiftButtonLabel", true);
        }
    }
    
    private void OnPictureLoaded(Texture2D texture, string uid)
    {   
        // The sprite covers the whole texture and is pivoted at its centre.
        ProfileImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }   
}
