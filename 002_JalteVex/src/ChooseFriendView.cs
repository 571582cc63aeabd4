/*
 * A list view for choosing a friend. Open subscribes to Gigya's generalResponse, hides the
 * settings window, clears old rows and shows the loading text. It then fills the list either from
 * locally generated friends, when local gift testing is on, or by sending a GetFriends request
 * whose response is handled in onGigyaResponse. Choosing a friend closes the view, which
 * unsubscribes and restores the settings window, and then passes the friend's data to the callback
 * given to Open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseFriendView : BaseInventoryListView<ChooseFriendListItem, Hashtable>
{
    private Action<Hashtable> onFriendChosen;

    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Text loadingFriendsText;

    [SerializeField]
    private Text noFriendsFoundText;

    [SerializeField]
    private Text failedText;

    /// <summary>
    /// Stored by Open and passed to each row's Setup to pick its button label.
    /// </summary>
    private bool forRequesting;

    private void Start()
    {
        gameObject.SetActive(false);
        closeButton.onClick.AddListener(OnCloseButtonClicked);
    }

    private void onGigyaResponse(GigyaEventTypes type, string status, object result)
    {
        // The handler gets every Gigya response while the view is open. A success fills the list
        // only for GetFriends. Any failure, whatever its type, replaces the loading text with the
        // failure text.
        if(status == Gigya.SUCCESS_STATUS) {
            if(type == GigyaEventTypes.GetFriends) {
                List<Hashtable> friendsData = (List<Hashtable>)result;
                UpdateList(friendsData);
            }
        } else {
            loadingFriendsText.gameObject.SetActive(false);
            failedText.gameObject.SetActive(true);
            noFriendsFoundText.gameObject.SetActive(false);
        }
    }

    public void Open(bool forRequesting, Action<Hashtable> OnFriendChosenCallback)
    {
        // Close removes this handler again, so Open and Close are meant to be paired.
        DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse += onGigyaResponse;

        AMCore.Instance.UI.SettingsView.SetActualSettingsWindowVisibility(false);

        gameObject.SetActive(true);

        this.forRequesting = forRequesting;

        // Old rows from an earlier opening are cleared before the loading state is shown.
        DestroyOldItems();
        loadingFriendsText.gameObject.SetActive(true);
        failedText.gameObject.SetActive(false);
        noFriendsFoundText.gameObject.SetActive(false);
        onFriendChosen = OnFriendChosenCallback;

        if(DalneRix.Instance.debugMaster.LocalGiftTesting) {
            UpdateList(GenerateLocalFriends());
        } else {
            DalneRix.Instance.socialNetworkingManager.Gigya.sendGigyaEvent(GigyaEventTypes.GetFriends, "true");
        }        
    }

    public void Close()
    {
        DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse -= onGigyaResponse;

        AMCore.Instance.UI.SettingsView.SetActualSettingsWindowVisibility(true);

        gameObject.SetActive(false);
    }

    public override void UpdateList(IEnumerable<Hashtable> items)
    {
        // Rebuilds the list from scratch, wiring each new row's click to OnFriendChooseClicked.
        DestroyOldItems();

        foreach(var item in items) {
            ChooseFriendListItem chooseFriendListItem = GetItem();
            chooseFriendListItem.ChooseButtonClicked += OnFriendChooseClicked;
            chooseFriendListItem.Setup(forRequesting, item);
        }

        loadingFriendsText.gameObject.SetActive(false);
        failedText.gameObject.SetActive(false);
        // The "no friends" text appears only when the list ends up with zero rows.
        noFriendsFoundText.gameObject.SetActive(ItemCount == 0);
    }

    private void OnFriendChooseClicked(Hashtable friendData)
    {
        // The view is closed and the settings window shown again before the callback runs.
        Close();

        if(onFriendChosen != null) {
            onFriendChosen.Invoke(friendData);
        }
    }

    private void OnCloseButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(SampleType.UI_Default, "GenericButton", 1f, false, 0f, 1f, false);
        Close();
    }

    /// <summary>
    /// Ten entries, each with a nickname and an empty thumbnailURL. Having no photoURL, they skip
    /// picture loading in Setup and need no UID.
    /// </summary>
    private List<Hashtable> GenerateLocalFriends()
    {
        string[] fakeNames = { "Mallory", "Riva", "Gerri", "Almeta", "Shaina", "Harry", "Fidel", "Evette", "Napoleon", "Latoyia" };

        var result = new List<Hashtable>();
        for(int ii = 0; ii < 10; ii++) 
        {
            result.Add(new Hashtable() { { "nickname", fakeNames[ii] }, { "thumbnailURL", string.Empty } });
        }
        return result;
    }
}
