using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using BRAROZA;

public class Gigya : MonoBehaviour
{
	private const float GIGYA_EVENT_TIMEOUT = 10f;
	private const float GIGYA_WALLPOST_TIMEOUT = 20f;
	private const string USER_PLAYERPREFS_KEY = "gigyaUser";
	public static string INVESTORS_ID = "RALTAVEL_USER";
	public static string SUCCESS_STATUS = "Succesfull", FAILED_STATUS = "Failed", PROVIDERS = "facebook,googleplus,twitter";

	private const uint blueMask = 1 << 0;
	private const uint actiMask = 1 << 1;
	private const uint frieMask = 1 << 2;
	private const uint completedMask = blueMask|actiMask|frieMask;

	private uint loadingStatus = 0;

	public Hashtable user;
	
	[HideInInspector]
	public bool isLoggedIn = false, lockedInput;

	[HideInInspector]
	public loginPlatform loginProvider;

	public List<Hashtable> friends;
	public Texture2D profilePicture;
	private List<GigyaEvent> pendingEvents;
	private List<GigyaCompletedEvent> completedEvents;

	private string testUid = "KAM_1000000000__guid_TestUserPlaceholder=";

	public GigyaGeneralEventHandler generalResponse;
	public GigyaUIDChanged OnNewUid;

	void Awake()
	{
		isLoggedIn = false;
		pendingEvents = new List<GigyaEvent>();
		completedEvents = new List<GigyaCompletedEvent>();
		loginProvider = loginPlatform.None;
		DalneRix.Instance.socialNetworkingManager.login = this.onLogin;
		DalneRix.Instance.socialNetworkingManager.FriendsLoaded = this.onFriendsLoaded;
		DalneRix.Instance.socialNetworkingManager.logout = this.onLogout;
		DalneRix.Instance.socialNetworkingManager.newUidSet = this.onNewUid;
		DalneRix.Instance.socialNetworkingManager.SocialPostSuccess = this.onRequestSuccess;
		DalneRix.Instance.socialNetworkingManager.SocialPostFailed = this.onRequestFailed;
		DalneRix.Instance.socialNetworkingManager.GetFriendsFailed = this.onRequestFailed;
		DalneRix.Instance.socialNetworkingManager.SocialLoginFailed = this.onRequestFailed;
		
		GigyaBinding.init(BuildParameters.GigyaAPIKey, DalneRix.Instance.debugMaster.showGigyaNativeLogs);
	}

	public void Update()
	{
		if (pendingEvents == null)
		{
			return;
		}

		for (int i = pendingEvents.Count - 1; i > -1; i--)
		{
			GigyaEvent currentEvent = pendingEvents[i];
			currentEvent.updateTime(Time.deltaTime);

			if (currentEvent.exceededWaitTime)
			{
				Log.Do (DebugPriority.High, "TIMEOUT GIGYA EVENT: " + GetInstanceID() + ",removed: " + currentEvent.type + " took to long");
				handleFailedEvent(currentEvent);
				pendingEvents.RemoveAt(i);
				checkLockInput();
			}
		}

		if (completedEvents != null && completedEvents.Count > 0)
		{
			lock (completedEvents)
			{
				GigyaCompletedEvent gce = completedEvents[0];
				if (generalResponse != null)
				{
					Log.Do (DebugPriority.High, "Executing event from row: gce._type: " + gce._type + ", gce._status: " + gce._status);
					generalResponse.Invoke(gce._type, gce._status, gce._data);
				} 
				else
				{
					Log.DoWarning ( DebugPriority.Medium, "Executing event ERROR : generalResponse == null");
				}
				completedEvents.RemoveAt(0);
			}
		}
	}

	public bool sendGigyaEvent(GigyaEventTypes eventType, params string[] parameters)
	{
		return sendGigyaEvent(eventType, false, parameters);
	}

	public bool sendGigyaEvent(GigyaEventTypes eventType, bool lockInput = false, params string[] parameters)
	{
		if (isLoggedIn || eventType == GigyaEventTypes.Login || eventType == GigyaEventTypes.AutoLogin)
		{
			if(InternetReachabilityVerifier.Instance.status != InternetReachabilityVerifier.Status.NetVerified) 
			{
				Log.DoWarning (DebugPriority.Medium, "Gigya: Cannot call: " + eventType + ", because of reachbility");
				lock (completedEvents)
				{
					completedEvents.Add(new GigyaCompletedEvent(GigyaEventTypes.Login, FAILED_STATUS, "No WiFi internet connection available"));
				}
				isLoggedIn = false;
				pendingEvents.Clear();
				return false;
			}
			if (pendingEvents.Find(item => item.type == eventType) == null)
			{
				Log.Do (DebugPriority.High, "GIGYA: " + GetInstanceID() + ", event: " + eventType + " added to pending");	
				float maxWaitTime = GIGYA_EVENT_TIMEOUT;
				
				if (eventType == GigyaEventTypes.PostToWall)
				{
					maxWaitTime = GIGYA_WALLPOST_TIMEOUT;
				}
				GigyaEvent ev = new GigyaEvent(eventType, maxWaitTime, lockInput, parameters);
				pendingEvents.Add(ev);
				handleEvent(ev);
				
				checkLockInput();
				
				return true;
			} else
			{
				Log.DoWarning(DebugPriority.Medium, "Gigya: Event of type: " + eventType + " not called already pending");
			}
		} 
		return false;
	}

	private void onNewUid(String message = "") {
		Log.Do (DebugPriority.High, "On new UID: Message is " + message);
		if ( OnNewUid != null ) {
			OnNewUid(message);
		}
	}

	public string GetUserId()
	{
		return GetUserId(user);
	}

	public string GetUserId(Hashtable userData)
	{
		if (userData != null && userData.Contains("UID"))
		{
			return userData["UID"].ToString();
		} else if (DalneRix.Instance.debugMaster.LocalGiftTesting)
		{
			return testUid;	
		}
		
		return string.Empty;
	}
		

	public string GetNickname()
	{
		return GetNickname(user);
	}
	
	public string GetNickname(Hashtable userData)
	{
		if(userData != null && userData.Contains ("nickname")) {
			return userData["nickname"].ToString();
		}
		return "unknown";
	}

	public string GetFriendByIndex(int index)
	{
		if (friends != null && friends.Count > index && friends[index].Contains("UID"))
		{
			return friends[index]["UID"].ToString();
		} else if (DalneRix.Instance.debugMaster.LocalGiftTesting)
		{
			return testUid;	
		}

		return string.Empty;
	}

	public string GetIdFromName(string friendName)
	{
		string id = string.Empty;
		if (friends != null)
		{
			for (int i = 0; i < friends.Count; i++)
			{
				Hashtable currentFriend = friends[i];
	
				if (currentFriend.Contains("nickname") && currentFriend["nickname"].ToString() == friendName && currentFriend.Contains("UID"))
				{
					id = currentFriend["UID"].ToString();
					break;
				}
			}
		}

		if (DalneRix.Instance.debugMaster.LocalGiftTesting)
		{
			return testUid;	
		}

		return id;
	}

	public string GetFriendNameFromId(string friendID)
	{
		string friendName = "Unknown";

		if (friendID == INVESTORS_ID)
		{
			friendName = DictionaryDeserializer.GetText("Investors", true);
		}

		if (friends != null )
		{
			for (int i = 0; i < friends.Count; i++)
			{
				Hashtable currentFriend = friends[i];

				if (currentFriend.Contains("UID") && currentFriend["UID"].ToString() == friendID && currentFriend.Contains("nickname"))
				{
					friendName = currentFriend["nickname"].ToString();
					break;
				}
			}
		}

		return friendName;
	}

	public string GetFriendPictureUrlFromName(string friendName)
	{
		string url = string.Empty;
		
		if (friends != null)
		{
			for (int i = 0; i < friends.Count; i++)
			{
				Hashtable currentFriend = friends[i];
				
				if (currentFriend.Contains("nickname") && currentFriend["nickname"].ToString() == friendName && currentFriend.Contains("thumbnailURL"))
				{
					url = currentFriend["thumbnailURL"].ToString();
					break;
				}
			}
		}

		
		return url;
	}

	private void checkLockInput()
	{
		foreach (var ev in pendingEvents)
		{
			if (ev.lockInput)
			{
				lockedInput = true;
				return;
			}
		}
		lockedInput = false;
	}

	private void handleEvent(GigyaEvent currentEvent)
	{
		Log.Do (DebugPriority.High, "handleEvent");
		switch(currentEvent.type)
		{
		case GigyaEventTypes.Login:
			GigyaBinding.login(currentEvent.parameters[0], currentEvent.parameters[1]);
			break;
		case GigyaEventTypes.AutoLogin:
			GigyaBinding.AutoLogin();
			
			if ( DalneRix.Instance.socialNetworkingManager.autologin != null ) {
				DalneRix.Instance.socialNetworkingManager.autologin() ;
			} else {
				Log.DoWarning (DebugPriority.High, "DalneRix.Instance.socialNetworkingManager.autologin == null");
			}
			break;
		case GigyaEventTypes.Logout:
			isLoggedIn =  false;
			GigyaBinding.logout();
			break;
		case GigyaEventTypes.GetFriends:
			bool friends = false;
			if (currentEvent.parameters[0] == "true")
			{
				friends = true;
			}
			GigyaBinding.getFriends(friends);
			break;
		}
	}

	public bool IsActiveCall(GigyaEventTypes eventType)
	{
		if( pendingEvents.Find(item => item.type == eventType) != null) {
			return true;
		}
		if (completedEvents.Find(item => item._type == eventType) != null) {
			return true;
		}
		return false;
	}
	
	private void handleFailedEvent(GigyaEvent currentEvent)
	{
		Log.DoWarning(DebugPriority.Medium, "[GIGYA] handleFailedEvent: " + currentEvent.type);
		lock (completedEvents)
		{
			Log.DoWarning(DebugPriority.Medium, "[GIGYA] Gigya event TIMED OUT");
			completedEvents.Add(new GigyaCompletedEvent(currentEvent.type, FAILED_STATUS, "0|server time out"));
			if (currentEvent.type == GigyaEventTypes.Logout)
			{
				isLoggedIn = true;
			}
			if (currentEvent.type == GigyaEventTypes.GetFriends)
			{
				Log.DoWarning (DebugPriority.Medium, "[GIGYA] Failed event " + currentEvent.type);
			}
		}
	}

	private void handleSuccessfullEvent(GigyaEventTypes type, object data)
	{
		GigyaEvent pend = pendingEvents.Find(item => item.type == type);

		if (pend != null)
		{
			pendingEvents.Remove(pend);

			checkLockInput();

			lock (completedEvents)
			{
				completedEvents.Add(new GigyaCompletedEvent(type, SUCCESS_STATUS, data));
			}
		} else
		{
			string states = string.Empty;
			foreach (var ev in pendingEvents)
			{
				states += "\n" + ev.type;
			}
			Log.DoWarning(DebugPriority.Medium, "GIGYA: " + GetInstanceID() + ",Event type not found : " + type + ", count: " + pendingEvents.Count + "\n" + states);
		}
	}

	private void onFriendsLoaded(object friend)
	{
		Log.Do (DebugPriority.High, "On friends loaded. Status is " + loadingStatus);
		this.friends = (List<Hashtable>)friend;
		handleSuccessfullEvent(GigyaEventTypes.GetFriends, friend);
	}
	
	public void UpdateUserID(string UID)
	{
		if(user != null) user["UID"] = UID; 
	}

	
	private void onLogin(Hashtable user)
	{
		isLoggedIn = true;
		this.user = user;

		Log.Do(DebugPriority.High,  "onLogin user");
		foreach(DictionaryEntry kvp in this.user)
		{
			Log.Do(DebugPriority.High, string.Format("{0}, {1}", kvp.Key, kvp.Value));
		}
		if (user.Contains("loginProvider")) {

			Log.Do(DebugPriority.High,  "onLogin @ Gigya @ " + user["loginProvider"].ToString() + " with UID: " + GetUserId());

			switch (user["loginProvider"].ToString()) {
			case "facebook":
				this.loginProvider = loginPlatform.Facebook;
				break;
			case "googleplus":
				this.loginProvider = loginPlatform.GooglePlus;
				break;
			case "twitter":
				this.loginProvider = loginPlatform.Twitter;
				break;
			}
		}
		
		handleSuccessfullEvent(GigyaEventTypes.Login, user);
		handleSuccessfullEvent(GigyaEventTypes.AutoLogin, user);
		sendGigyaEvent(GigyaEventTypes.GetFriends, "true");
	}
	
	private void onLogout(string message)
	{
		isLoggedIn = false;
		user = null;
		profilePicture = null;
		handleSuccessfullEvent(GigyaEventTypes.Logout, null);
		pendingEvents.Clear();
	}

	private void onRequestFailed(string reason)
	{
		handleRequests(false, reason);
	}
	
	private void onRequestSuccess(string method)
	{
		handleRequests(true, method);
	}
	
	private void handleRequests(bool successfull, String data)
	{
		string[] dataArray = data.Split(',');

		GigyaEventTypes type;
		GigyaEvent gigyaEvent = null;
		switch (dataArray[0])
		{
		case "logout":
			gigyaEvent = pendingEvents.Find(item => item.type == GigyaEventTypes.Logout);
			break;
		case "login":
			gigyaEvent = pendingEvents.Find(item => item.type == GigyaEventTypes.Login);
			
			break;
		case "autoLogin":
			gigyaEvent = pendingEvents.Find(item => item.type == GigyaEventTypes.AutoLogin);
			break;
		case "getFriendsInfo":
			gigyaEvent = pendingEvents.Find(item => item.type == GigyaEventTypes.GetFriends);
			break;
		case "publishUserAction":
			gigyaEvent = pendingEvents.Find(item => item.type == GigyaEventTypes.PostToWall);
			Analytics.DoSocialShareEvent(this.loginProvider, GetUserId()) ;
			break;
		}
		
		
		if (gigyaEvent != null)
		{
			type = gigyaEvent.type;
			pendingEvents.Remove(gigyaEvent);
			checkLockInput();
			
			lock (completedEvents)
			{
				if (successfull)
				{
					Log.Do(DebugPriority.High,  "Added [SUCCESS] " + type + " to completedEvents");
					completedEvents.Add(new GigyaCompletedEvent(type, SUCCESS_STATUS, null));
				}
				else
				{
					Log.Do(DebugPriority.High,  "Added [FAILED] " + type + " to completedEvents");
					string errorCode = string.Empty;
					if (dataArray.Length > 1)
					{
						errorCode +=  dataArray[1];
					}
					
					if (dataArray.Length > 2)
					{
						errorCode += "|" + dataArray[2];
					}
					completedEvents.Add(new GigyaCompletedEvent(type, FAILED_STATUS, errorCode));
				}
			}
		}
	}

	public string getStringForObect(System.Object resultData, string key)
	{
		var resultDic = (Hashtable)MiniJSON.JsonDecode(resultData.ToString());
		if (resultDic.Contains(key)) {
			return resultDic[key].ToString();
		}
		return null;
	}

	public void makeWallPost(string title, string usermessage, string description, string subtitle, string linkback, string actionLink, string mediaSource, string mediaRef, string mediaType) {
		Log.Do(DebugPriority.High, "Gigya.cs - makeWallPost - title = " + title + "  isNullOrEmpty=" + string.IsNullOrEmpty(title) +
				"\nuserMessage = " + usermessage + "  isNullOrEmpty=" + string.IsNullOrEmpty(usermessage) +
				"\ndescription = " + description + "  isNullOrEmpty=" + string.IsNullOrEmpty(description) +
				"\nsubtitle = " + subtitle + "  isNullOrEmpty=" + string.IsNullOrEmpty(subtitle) + 
				"\nlinkback = " + linkback + "  isNullOrEmpty=" + string.IsNullOrEmpty(linkback) +
				"\nactionLink = " + actionLink + "  isNullOrEmpty=" + string.IsNullOrEmpty(actionLink) +
				"\nmediaSource = " + mediaSource + "  isNullOrEmpty=" + string.IsNullOrEmpty(mediaSource) +
				"\nmediaRef = " + mediaRef + "  isNullOrEmpty=" + string.IsNullOrEmpty(mediaRef) +
				"\nmediaType = " + mediaType + "  isNullOrEmpty=" + string.IsNullOrEmpty(mediaType)
				);
		GigyaEvent wallPostPendingEvent = pendingEvents.Find(item => item.type == GigyaEventTypes.PostToWall);
		if (wallPostPendingEvent == null)
		{
			sendGigyaEvent(GigyaEventTypes.PostToWall);
			GigyaBinding.postToWall(title, description, usermessage, subtitle, linkback, actionLink, mediaSource, mediaRef, mediaType);
		}
	}

	IEnumerator handleResponses()
	{
		while(true)
		{
			if (completedEvents != null && completedEvents.Count > 0)
			{
				lock (completedEvents)
				{
					GigyaCompletedEvent gce = completedEvents[0];
					if (generalResponse != null)
					{
						Log.Do(DebugPriority.High,  "General response for type: " + gce._type + ", status: " + gce._status);
						generalResponse.Invoke(gce._type, gce._status, gce._data);
					}
					completedEvents.RemoveAt(0);
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	public void LoadProfilePicture(string url, GigyaThumbnailLoaded callBack, string userId = "")
	{
		if (url.EndsWith(".gif"))
		{
			if (callBack != null)
			{
				callBack(DalneRix.Instance.textureLoader["Ava_inlog"], userId);
			}
			return;
		}

		if (userId == string.Empty || userId == user["UID"].ToString())
		{
			if(profilePicture == null)
			{
				DalneRix.Instance.socialNetworkingManager.StartCoroutine(LoadPicture(url, callBack, userId));
			} 
			else
			{
				if (callBack != null)
				{
					callBack(profilePicture, userId);
				}
			}
		} else
		{
			DalneRix.Instance.socialNetworkingManager.StartCoroutine(LoadPicture(url, callBack, userId));
		}
	}
	
	private IEnumerator LoadPicture(string url, GigyaThumbnailLoaded callBack, string userId = "")
	{
		Texture2D thumb = new Texture2D(50, 50);
		
		var www = new WWW(url);
		yield return www;
		
		thumb.LoadImage(www.bytes);
		
		if (thumb.isBogus())
		{
			thumb = DalneRix.Instance.mainMenuGuiLib.facebookDefaultPicture;
		}
		
		if (userId == string.Empty || userId == user["UID"].ToString())
		{
			profilePicture = thumb;
		}
		
		if (callBack != null)
		{
			callBack(thumb, userId);
		}
	}

	public void LogUserData()
	{
		Log.Do(DebugPriority.High,  "User data contains:");
		foreach(DictionaryEntry kvp in user)
		{
			Log.Do(DebugPriority.High,  string.Format("{0}, {1}", kvp.Key, kvp.Value));
		}
	}
	
	public bool IsNewUser(Hashtable userData = null)
	{
		if (userData == null)
		{
			userData = DalneRix.Instance.socialNetworkingManager.Gigya.user;
		}

		var isFirst = false;
		if (userData.ContainsKey("isSiteUID"))
		{
			if (userData["isSiteUID"].GetType() == typeof(bool)) {
				isFirst = !(bool)userData["isSiteUID"];
			} else if (userData["isSiteUID"].GetType() == typeof(string)) {
				var temp = false;
				bool.TryParse((String)userData["isSiteUID"], out temp);
				isFirst = !temp;
			} else if (userData["isSiteUID"].GetType() == typeof(int)) {
				isFirst = (int)userData["isSiteUID"] == 0;
			} else if (userData["isSiteUID"].GetType() == typeof(double))
			{
				isFirst = (double)userData["isSiteUID"] == 0f;
			}
			Log.DoWarning(DebugPriority.High, "isFirst (login)? -> "+ isFirst);
		}
		if ( !isFirst ) {
			if (userData.ContainsKey("UID") && userData["UID"].GetType() == typeof(string)) {
				var temp = userData["UID"].ToString();
				var test = temp.Substring(0, 5);
				if ( test == "_guid" ) {
					Log.DoWarning(DebugPriority.High, "isSiteUID is true, but UID looks to be not formatted that way.");
					isFirst = true;
				}
			}
		}
		return isFirst;
	}
}

public class GigyaCompletedEvent
{
	public GigyaEventTypes _type;
	public string _status;
	public object _data;

	public GigyaCompletedEvent(GigyaEventTypes type, string status, object data)
	{
		_type = type;
		_status = status;
		_data = data;
	}
}

public class GigyaEvent
{
	private GigyaEventTypes _type;
	private string[] _parameters;
	private float _maxWaitingTime;
	private bool _lockInput;
	private float _currentWaitingTime;
	public bool exceededWaitTime;

	public GigyaEvent(GigyaEventTypes eventType, float waitingTime, bool lockedInput, params string[] data)
	{
		_type = eventType;
		_parameters = data;
		_maxWaitingTime = waitingTime;
		_lockInput = lockedInput;
		_currentWaitingTime = 0;
		exceededWaitTime = false;
	}

	public void updateTime(float deltaTime)
	{
		_currentWaitingTime += deltaTime;

		if (_currentWaitingTime >= _maxWaitingTime)
		{
			exceededWaitTime = true;
		}
	}

	public void resetEvent()
	{
		_currentWaitingTime = 0;
		exceededWaitTime = false;
	}

	public string[] parameters
	{
		get
		{
			return _parameters;
		}
	}

	public GigyaEventTypes type
	{
		get
		{
			return _type;
		}
	}

	public bool lockInput
	{
		get
		{
			return _lockInput;
		}
	}

	public float currentWaitingTime
	{
		get
		{
			return _currentWaitingTime;
		}
	}

	public float maxWaitingTime
	{
		get
		{
			return _maxWaitingTime;
		}
	}
}


public static class GigyaBinding {

	public static void init(string gigyaKey, bool doLogs)
	{
		try
		{
		#if UNITY_EDITOR
			
		#elif UNITY_ANDROID
			AndroidBinding._gigyaInit(gigyaKey, doLogs);
		#elif UNITY_IPHONE
			iOSBinding._gigyaInit(gigyaKey, doLogs);
		#else
		#endif
		} catch (Exception e)
		{
			Log.DoError (DebugPriority.Critical, e.Message + e.StackTrace);
		}
	}

	public static void login(String loginProvider, String loginTitle)
	{
		try
		{
		#if UNITY_EDITOR
			
		#elif UNITY_ANDROID
			AndroidBinding._gigyaLogin(loginProvider, loginTitle);
		#elif UNITY_IPHONE
			iOSBinding._gigyaLogin(loginProvider);
		#else
		#endif
		} catch (Exception e)
		{
			Log.DoError (DebugPriority.Critical, e.Message + e.StackTrace);
		}
	}

	public static void logout()
	{
		try
		{
		#if UNITY_EDITOR
			
		#elif UNITY_ANDROID
			AndroidBinding._gigyaLogout();
		#elif UNITY_IPHONE
			iOSBinding._gigyaLogout();
		#else
		#endif
		} catch (Exception e)
		{
			Log.DoError (DebugPriority.Critical, e.Message + e.StackTrace);
		}
	}

	public static void AutoLogin()
	{
		try
		{
			#if UNITY_EDITOR
			
			#elif UNITY_ANDROID
			AndroidBinding._gigyaAutoLogin();
			#elif UNITY_IPHONE
			iOSBinding._gigyaAutoLogin();
			#else
			#endif
		} catch (Exception e)
		{
			Log.DoError (DebugPriority.Critical, e.Message + e.StackTrace);
		}
	}

	public static void setOptIn(Boolean optin = true)
	{
		try
		{
		#if UNITY_EDITOR
			
		#elif UNITY_ANDROID
			AndroidBinding._gigyaSetOptIn(optin);
		#elif UNITY_IPHONE
			iOSBinding._gigyaSetOptIn(optin);
		#else
		#endif
		} catch (Exception e)
		{
			Log.DoError (DebugPriority.Critical, e.Message + e.StackTrace);
		}
	}

	public static void getFriends(Boolean isSiteUser = false)
	{
		try
		{
		#if UNITY_EDITOR
			
		#elif UNITY_ANDROID
			AndroidBinding._gigyaGetFriends(isSiteUser);
		#elif UNITY_IPHONE
			iOSBinding._gigyaGetFriends(isSiteUser);
		#else
		#endif
		} catch (Exception e)
		{
			Log.DoError (DebugPriority.Critical, e.Message + e.StackTrace);
		}
	}

	public static void postToWall(string title, String description, String usermessage, String subtitle, String linkback, String actionLink, String mediaSource, String mediaRef, String mediaType)
	{
		try
		{
		#if UNITY_EDITOR
			
		#elif UNITY_ANDROID
			AndroidBinding._gigyaWallPost(title, description, usermessage, subtitle, linkback, actionLink, mediaSource, mediaRef, mediaType);
		#elif UNITY_IPHONE
			iOSBinding._gigyaWallPost(title, description, usermessage, subtitle, linkback, actionLink, mediaSource, mediaRef, mediaType);
		#else
		#endif
		} catch (Exception e)
		{
			Log.DoError (DebugPriority.Critical, e.Message + e.StackTrace);
		}
	}

	public static void setSiteUID(String uid)
	{
		try
		{
		#if UNITY_EDITOR
			
		#elif UNITY_ANDROID
			AndroidBinding._gigyaSetUid(uid);
		#elif UNITY_IPHONE
			iOSBinding._gigyaSetUid(uid);
		#else
		#endif
		} catch (Exception e)
		{
			Log.DoError (DebugPriority.Critical, e.Message + e.StackTrace);
		}
	}
}
