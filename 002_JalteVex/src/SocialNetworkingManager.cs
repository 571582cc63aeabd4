/*
 * Connects the game to Gigya social login and the game backend, and loads profile pictures from
 * URLs. SocialNetworkingManager is kept as one persistent object: Awake creates its helpers and
 * subscribes to backend registration results and Gigya responses, and OnDestroy undoes those
 * subscriptions. A successful social login notifies listeners, then either registers a new user
 * with the backend or tries the free login gift. A completed registration sets the site UID and
 * also tries the gift. The other public methods take string results, decode or log them, and pass
 * them to the matching delegate fields, each checked for null first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalriNix;
using TalriNix.Aviation;

public class PictureUrlLoader
{
	/// <summary>
	/// Called with the decoded texture and the URL it came from, so a listener can match the
	/// picture to its request.
	/// </summary>
	public PictureLoadedHandler onPictureLoaded;
	
	/// <summary>
	/// URLs whose download is still running; a repeated LoadPicture for one of them is ignored
	/// until that download finishes.
	/// </summary>
	private List<string> loadingUrls = new List<string>();
	
	public void LoadPicture(string url)
	{
		if (!loadingUrls.Contains(url))
		{
			loadingUrls.Add(url);
			// This class is not a MonoBehaviour, so the coroutine runs on the shared
			// SocialNetworkingManager instance reached through DalneRix.
			DalneRix.Instance.socialNetworkingManager.StartCoroutine(loadProfilePicture(url));
		}
	}
	
	private IEnumerator loadProfilePicture(string url)
	{
		Texture2D thumb = new Texture2D(50, 50);
		
		WWW www = new WWW(url);
		// Checks the request once per frame until it completes.
		while (!www.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// LoadImage resizes the texture to the downloaded image, so the 50x50 size only holds
		// until the bytes are loaded.
		thumb.LoadImage(www.bytes);
		
		// Freeing the URL here lets a later LoadPicture call download it again.
		if (loadingUrls.Contains(url))
		{
			loadingUrls.Remove(url);
		}
		
		if (onPictureLoaded != null)
		{
			onPictureLoaded(thumb, url);
		}
	}
}

public class SocialNetworkingManager : MonoBehaviour
{
	public SocialNetworkingHashtableEventHandler login;
	public SocialNetworkingEventHandler logout;
	public Action autologin;
	
	public SocialNetworkingErrorEventHandler SocialLoginFailed;
	
	public SocialNetworkingStringEventHandler SocialReceivedUsername;
	public SocialNetworkingErrorEventHandler SocialUsernameRequestFailed;
	
	public SocialNetworkingEventHandler SocialPostSuccess;
	public SocialNetworkingErrorEventHandler SocialPostFailed;
	
	public SocialNetworkingObjectEventHandler FriendsLoaded;
	public SocialNetworkingErrorEventHandler GetFriendsFailed;
	public SocialNetworkingEventHandler newUidSet;
	public SocialNetworkingEventHandler startedLogin;

	[HideInInspector]
	public FacebookUrlOpener facebookUrlOpener;
	[HideInInspector]
	public PictureUrlLoader pictureLoader;
	[HideInInspector]
	public SocialTradingManager socialTradingManager;
	
	public PauseEventHandler onAppPause;
	
	Gigya gigya;
	bool isGigyaInitialized;
	
	[HideInInspector]
	public bool LoginGiftReceived;
	
	/// <summary>
	/// Creates the Gigya component on this GameObject on first access. The flag is set at the same
	/// moment, so if the component is later destroyed the getter does not add a new one and just
	/// returns the field.
	/// </summary>
	[HideInInspector]
	public Gigya Gigya
	{
		get
		{
			if (gigya == null && !isGigyaInitialized)
			{
				gigya = gameObject.AddComponent<Gigya>();
				isGigyaInitialized = true;
			}
				
			return gigya;
		}
	}
	
	
	protected virtual void Awake()
	{
		// A second instance of this type means this one is a duplicate. Its GameObject is
		// destroyed and Init is skipped, so only the first instance subscribes to backend and
		// Gigya events.
		if (FindObjectsOfType(GetType()).Length > 1)
		{
			Destroy(gameObject);
			return;
		}
		
		// Keeps the surviving instance alive across scene loads.
		DontDestroyOnLoad(gameObject);
		Init();
	}
	
	private void Init()
	{
		BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, "[SNM] initializing");
		facebookUrlOpener = new FacebookUrlOpener();
		// The trading manager is looked up on this same GameObject and may be null, which
		// OnDestroy checks before disposing it.
		socialTradingManager = gameObject.GetComponent<SocialTradingManager>();
		pictureLoader = new PictureUrlLoader();
		// These listeners are removed again in OnDestroy.
		AMCore.Instance.BackendClient.OnRegisterUserComplete.AddListener(OnRegisterUserComplete);
		AMCore.Instance.BackendClient.OnRegisterUserFailed.AddListener(OnRegisterUserFailed);
		
		// Goes through DalneRix, so the Gigya component is created on first use here if nothing has
		// touched the property yet.
		DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse += handleGigyaResponse;
	}
	
	private void handleGigyaResponse(GigyaEventTypes type, string status, object result)
	{
		// Only failed Login or AutoLogin events are acted on, and the result object is passed to
		// socialLoginFailed as text. Every other event type and status is ignored here.
		if (type == GigyaEventTypes.Login || type == GigyaEventTypes.AutoLogin)
		{
			if (status == "Failed")
			{
				socialLoginFailed(result.ToString());
				return;
			}
		}
	}
	
	/// <summary>
	/// Drops the helpers and disposes the trading manager so it releases its own subscriptions.
	/// Then it removes the listeners Init added.
	/// </summary>
	void OnDestroy()
	{
		facebookUrlOpener = null;
		pictureLoader = null;
		if (socialTradingManager != null)
		{
			socialTradingManager.Dispose();
			socialTradingManager = null;
		}
		AMCore.Instance.BackendClient.OnRegisterUserComplete.RemoveListener(OnRegisterUserComplete);
		AMCore.Instance.BackendClient.OnRegisterUserFailed.RemoveListener(OnRegisterUserFailed);
		
		DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse -= handleGigyaResponse;
	}
	
	void OnApplicationPause(bool pause)
	{
		// Only the move into pause raises onAppPause; resuming does nothing.
		if (pause)
		{
			if (onAppPause != null)
			{
				onAppPause();
			}
		}
	}
	
	
	void OnRegisterUserComplete(RegistrationItem registrationItem)
	{
		// set the uid we got from the backend, so we can do successful requests to the social APIs
		GigyaBinding.setSiteUID(registrationItem.SiteUID);
		gigya.UpdateUserID(registrationItem.SiteUID);
		
		// give a free gift to new user
		FreeLoginGift();

		// newUidSet listeners get the new site UID after the gift attempt has started. That
		// attempt returns without a request when gigya.GetUserId() is empty.
		if (newUidSet != null)
		{
			newUidSet(registrationItem.SiteUID);
		}
		
		// Analytics
		string id = DalneRix.Instance.socialNetworkingManager.gigya.GetUserId();
		string nickname = DalneRix.Instance.socialNetworkingManager.gigya.GetNickname();
		
		// Only Facebook and Twitter logins produce a social-connect analytics event; any other
		// provider is skipped.
		switch (DalneRix.Instance.socialNetworkingManager.gigya.loginProvider)
		{
			case loginPlatform.Facebook:
				Analytics.DoSocialConnectEvent("FACEBOOK", nickname, id);
				break;
			case loginPlatform.Twitter:
				Analytics.DoSocialConnectEvent("TWITTER", nickname, id);
				break;
			default:
				break;
		}
		
		BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, "[SNM] OnRegisterUserComplete - You got a shiny new uid \n" + registrationItem.SiteUID);
	}
	
	void OnRegisterUserFailed(ErrorCode obj)
	{
		BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, "[SNM] OnRegisterUserFailed - ErrorCode: " + obj);
	}
	
	public void socialLoginSuccess(string jsonUserdata)
	{
		BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, "[SNM] socialLoginSuccess");
		// The login payload is decoded into a Hashtable, and login listeners receive it before
		// registration or the gift starts.
		var data = (Hashtable)MiniJSON.JsonDecode(jsonUserdata);
		if (login != null)
		{
			login(data);
		}
		
		// New users are registered with the backend under the payload's UID, and their gift
		// follows from OnRegisterUserComplete once registration succeeds. Known users go straight
		// to FreeLoginGift.
		if (gigya.IsNewUser(data))
		{
			AMCore.Instance.BackendClient.RegisterUser(data["UID"].ToString());
		}
		else
		{
			FreeLoginGift();
		}
	}
	
	public void socialLogoutSuccess(string empty)
	{
		if (logout != null)
		{
			logout(empty);
		}
	}
	
	public void FreeLoginGift()
	{
		// Without a user ID there is no one to send the gift to, so nothing happens.
		if (string.IsNullOrEmpty(DalneRix.Instance.socialNetworkingManager.gigya.GetUserId()))
		{
			return;
		}
		
		BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.MED, "[SNM] FreeLoginGift - LoginGiftReceived = " + LoginGiftReceived);
		
		// LoginGiftReceived becomes true only in OnGiftItemCompleted. After a failed request, or
		// while one is still pending, a later call sends another request.
		if (LoginGiftReceived == false)
		{
			BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.MED, "[SNM] FreeLoginGift - Giving free gift to SITE ID: " + DalneRix.Instance.socialNetworkingManager.gigya.GetUserId());
			
			// AddOnce handlers fire for a single result, so each request brings its own pair.
			AMCore.Instance.BackendClient.OnGiftItemComplete.AddOnce(OnGiftItemCompleted);
			AMCore.Instance.BackendClient.OnGiftItemFailed.AddOnce(OnGiftItemFailed);
			AMCore.Instance.BackendClient.GiftItem(global::Gigya.INVESTORS_ID, DalneRix.Instance.socialNetworkingManager.gigya.GetUserId(), "DH9B", "3", "true");
		}
		else
		{
			BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.MED, "[SNM] FreeLoginGift - Already received free gift");
		}
	}
	
	void OnGiftItemFailed(ErrorCode obj)
	{
		BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.MED, "[SNM] Giving free gift FAILED: " + obj.ToString());
	}
	
	void OnGiftItemCompleted()
	{
		LoginGiftReceived = true;
		BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.MED, "[SNM] FreeLoginGift - OnGiftItemCompleted - LoginGiftReceived set to true");
	}
	
	public void getFriendsSuccess(string friends)
	{
		BRAROZA.Log.Do(BRAROZA.DebugPriority.HIGH, "[SNM] Social networking manager: Friends acquired");
		
		Hashtable returnedObject = (Hashtable)MiniJSON.JsonDecode(friends);
		
		var friendList = new List<Hashtable>();
		
		// A payload without a "friends" key still raises FriendsLoaded, with an empty list. The
		// foreach casts each array element to Hashtable, and an element of any other type throws
		// InvalidCastException.
		if (returnedObject.Contains("friends"))
		{
			var friendArray = (ArrayList)returnedObject["friends"];
			
			foreach (Hashtable myUser in friendArray)
			{
				friendList.Add(myUser);
			}
		}
		
		if (FriendsLoaded != null)
		{
			FriendsLoaded(friendList);
		}
	}
	
	public void getFriendsFailed(string error)
	{
		BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.HIGH, "[SNM] getFriendsFailed: " + error);
		if (GetFriendsFailed != null)
		{
			GetFriendsFailed(error);
		}
	}

	public void wallPostSuccess(string message)
	{
		if (SocialPostSuccess != null)
		{
			// The message argument is not passed on; listeners always receive the fixed string
			// "publishUserAction".
			SocialPostSuccess("publishUserAction");
		}
	}

	public void wallPostFailed(string error)
	{
		BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.HIGH, "wallPostFailed: " + error);
		if (SocialPostFailed != null)
		{
			SocialPostFailed(error);
		}
	}

	public void socialLoginFailed(string error)
	{
		BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.HIGH, "socialLoginFailed: " + error);
		if (SocialLoginFailed != null)
		{
			SocialLoginFailed(error);
		}
	}

    public void httpResponseHandler(string httpResponse)
    {
        // Only a null or empty response has an effect here: it is logged as an error.
        if (string.IsNullOrEmpty(httpResponse))
        {
            BRAROZA.Log.DoError(BRAROZA.DebugPriority.LOW, "[SNM] httpResponseHandler response is null or empty!");
            return;
        }
    }
	
}
