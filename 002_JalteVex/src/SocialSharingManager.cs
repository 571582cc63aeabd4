/*
 * Sharing helpers built on the Gigya session held by DalneRix's social networking manager.
 * ShareData only carries the fields of one post. SocialSharingManager counts the characters left
 * for a tweet and builds tweet text from a localized template. Before forwarding a wall post to
 * Gigya, it fills missing fields with localized defaults or BuildParameters.FacebookLink. It can
 * also request the logged-in user's profile picture.
 */
using System.Collections;
using Facebook.MiniJSON;
using UnityEngine;

public class ShareData
{
    public string title;
    public string subtitle;
    public string description;
    public string pictureUrl;
    public string userInput;
    public string localPathPicture;

    /// <summary>
    /// The shareUrl argument is stored in pictureUrl.
    /// </summary>
    public ShareData(string title1, string subtitle1, string description1, string shareUrl, string userInput1, string localPathPicture1)
    {
        title = title1;
        subtitle = subtitle1;
        description = description1;
        pictureUrl = shareUrl;
        userInput = userInput1;
        localPathPicture = localPathPicture1;
    }
}

public class SocialSharingManager : UniqueMonoBehaviour
{
    public delegate void SimpleHandler();
    public int MaxCharactersFacebook = 255;
    public int MaxCharactersTwitter = 140;

	protected override void Init ()
	{
		base.Init();
	}

    // Get the remaining characters for user input
    public string RemainingCharacters(string text)
    {
        // For now we check against character limit of twitter.
        int remaining = MaxCharactersTwitter - text.Length;

        // Example: a 150-character text with a limit of 140 gives "-10/140", so the count can go
        // negative; text must not be null.
        return string.Format("{0}/{1}", remaining, MaxCharactersTwitter);
    }
	
	// Format a tweet
    public string GigyaTweetFormatting(string title, string userMessage)
    {
        bool userMessageHasText = userMessage != null && userMessage.Length > 0;
        if (userMessageHasText)
        {
            // Appends a period unless the message already ends in punctuation, so "Great" becomes
            // "Great." while "Wow!" stays unchanged.
            bool isPunctiation = char.IsPunctuation(userMessage[userMessage.Length - 1]);
            if (!isPunctiation)
                userMessage += ".";
        }
		
		string tweetMessage = DictionaryDeserializer.GetDynamicText("SharingPopup_ShareAchievementTwitter", new DictionaryTextVariable("Title", title));
		// Example: userMessage "Great" gives "Great. ", then the localized text, then a colon and
		// the fixed share link. An empty or null message drops both the message and the separating
		// space.
		return string.Format("{0}{1}{2}: {3}" , userMessage, (userMessageHasText ? " " : string.Empty), tweetMessage , "short.example/share");
    }

    // Request profile picture
    private void GetProfilePicture()
    {
        if (!DalneRix.Instance.socialNetworkingManager.Gigya.isLoggedIn)
        {
            return;
        }

        string photoURl = string.Empty;
        Hashtable userHash = DalneRix.Instance.socialNetworkingManager.Gigya.user;
        // The request is sent only when the user data has a photoURL entry, and the loaded texture
        // is handed to OnLoadProfilePicture.
        if (userHash.ContainsKey("photoURL"))
        {
            photoURl = userHash["photoURL"].ToString();
            DalneRix.Instance.socialNetworkingManager.Gigya.LoadProfilePicture(photoURl, this.OnLoadProfilePicture);
        }
    }

    private void OnLoadProfilePicture(Texture2D texture, string uid)
    {
        if (texture == null)
        {
            return;
        }
    }

    // Posdt data to Gigya
    public void makeWallPost(string title, string usermessage, string description = null, 
	                         string subtitle = null, string linkback = null, string actionLink = null, 
	                         string mediaSource = null, string mediaRef = null, string mediaType = null)
    {
        // Apply default values if no parameters given
        if (string.IsNullOrEmpty(title))
        {
            title = DictionaryDeserializer.GetText("DefaultSharingTitle");
        }

        if (string.IsNullOrEmpty(description))
        {
            description = DictionaryDeserializer.GetText("DefaultSharingDescr");
        }

        if (string.IsNullOrEmpty(subtitle))
        {subtitle = DictionaryDeserializer.GetText("DefaultSharingSubtitle");
        }
        // Linkback, actionLink and mediaRef all fall back to the same
        // BuildParameters.FacebookLink. The user message, mediaSource and mediaType pass through
        // unchanged and may be null.
        if (string.IsNullOrEmpty(linkback))
        {
            linkback = BuildParameters.FacebookLink;
        }

        if (string.IsNullOrEmpty(actionLink))
        {
            actionLink = BuildParameters.FacebookLink;
        }

        if (string.IsNullOrEmpty(mediaRef))
        {
            mediaRef = BuildParameters.FacebookLink;
        }

		DalneRix.Instance.socialNetworkingManager.Gigya.makeWallPost(title, usermessage, description, subtitle, linkback, actionLink, mediaSource, mediaRef, mediaType);
    }
}
