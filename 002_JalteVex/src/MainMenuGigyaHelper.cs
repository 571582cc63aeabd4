/*
 * Connects the main menu to Gigya social login through a lazily created singleton. Start attaches
 * handlers to the Gigya manager's response and new-UID events and Stop detaches them, so the two
 * calls must be paired. The login and logout methods send events whose results come back through
 * handleGigyaResponse. Successful logins pass the returned Hashtable to onLogin, and failures go
 * to clearListeners, except a login failure whose code is "0".
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PlaneMetaData
{
	public String planeKey;
	public int numberOfPlanes;
	public String planeName;
	public int numberOfSeats;
	public DistanceClassification range;
	public SpeedClassification speed;
}

public class MainMenuGigyaHelper
{
	private static MainMenuGigyaHelper _instance;

	private string MetaSaveString;

	public Texture2D defaultFacebook;

	public SaveGameMetaData metaDataServer;

	public int currentRank;

	/// <summary>
	/// Created lazily on first access. The constructor reads DalneRix, so DalneRix must exist before
	/// the first call.
	/// </summary>
	public static MainMenuGigyaHelper Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MainMenuGigyaHelper();
			}
			return _instance;
		}
	}

	private string metaKeyString = "userMetaDataAndroid";

	private string saveKeyString = "userSaveGameAndroid";

	private List<Texture2D> achieveThumbList = new List<Texture2D>();

	public MainMenuGigyaHelper()
	{
		currentRank = 0;
		defaultFacebook = DalneRix.Instance.mainMenuGuiLib.facebookDefaultPicture;
	}

	public void Start()
	{
		// Delegates stack, so calling Start twice without Stop makes each response reach
		// handleGigyaResponse twice.
		DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse += handleGigyaResponse;
		DalneRix.Instance.socialNetworkingManager.Gigya.OnNewUid += onUid;
	}

	public void Stop()
	{
		DalneRix.Instance.socialNetworkingManager.Gigya.generalResponse -= handleGigyaResponse;
		DalneRix.Instance.socialNetworkingManager.Gigya.OnNewUid -= onUid;
	}

	private void onUid(string newUid)
	{
	}

	public void loginToGigya()
	{
		DalneRix.Instance.socialNetworkingManager.Gigya.sendGigyaEvent(GigyaEventTypes.Login, new string[2]
		{
			Gigya.PROVIDERS,
			DictionaryDeserializer.GetText("SocialLoginTitle")
		});
	}

	public void logoutFromGigya()
	{
		DalneRix.Instance.socialNetworkingManager.Gigya.sendGigyaEvent(GigyaEventTypes.Logout, false);
	}

	private void handleGigyaResponse(GigyaEventTypes type, string statusText, object data)
	{
		// On success, data must be a Hashtable for the login cases or the cast throws
		// InvalidCastException, and successful events of other types are ignored.
		if (statusText == Gigya.SUCCESS_STATUS)
		{
			switch (type)
			{
			case GigyaEventTypes.Login:
			case GigyaEventTypes.AutoLogin:
                    BRAROZA.Log.Do(BRAROZA.DebugPriority.Debug, "Autologin!");
				onLogin((Hashtable)data);
				break;
			case GigyaEventTypes.Logout:
				onLogout();
				break;
			}
		}
		else
		{
			// On failure, data must be non-null, and its text is split on '|' with the first piece
			// taken as the error code. Split always returns at least one element, so "7|message"
			// gives "7" and text without '|' gives the whole string.
			string[] parts = data.ToString().Split('|');
			string errorCode = string.Empty;
			if (parts.Length > 0)
			{
				errorCode = parts[0];
			}
			switch (type)
			{
			case GigyaEventTypes.Login:
				// A login failure with code "0" leaves the listeners as they are, and any other
				// code clears them.
				if (errorCode != "0")
				{
					clearListeners();
				}
				break;
			case GigyaEventTypes.Logout:
				clearListeners();
				break;
			}
		}
	}

	private void loginChoice(int choice)
	{
		if (choice == 1)
		{
			DalneRix.Instance.socialNetworkingManager.Gigya.sendGigyaEvent(GigyaEventTypes.Login, new string[2]
			{
				Gigya.PROVIDERS,
				DictionaryDeserializer.GetText("SocialLoginTitle")
			});
		}
	}

	private void clearListeners()
	{
	}

	private void logoutChoice(int choice)
	{
		if (choice == 1)
		{
			DalneRix.Instance.socialNetworkingManager.Gigya.sendGigyaEvent(GigyaEventTypes.Logout, false);
		}
	}

	private void getFriendsChoice(int choice)
	{
		if (choice == 1)
		{
			DalneRix.Instance.socialNetworkingManager.Gigya.sendGigyaEvent(GigyaEventTypes.GetFriends, false);
		}
	}

	private void onLogin(Hashtable userData)
	{
		bool isProviderLogin = false;
		string photoUrl = string.Empty;

		if (userData.ContainsKey("photoURL"))
		{
			photoUrl = userData["photoURL"].ToString();
		}
		// isSiteUID may arrive as a bool or as a string. A bool true gives isProviderLogin false
		// and a bool false gives true. For a string, "True" parses with isSiteUid true and sets
		// isProviderLogin to !parsed, which is false, while "false" or text that does not parse
		// leaves it false.
		if (userData.ContainsKey("isSiteUID"))
		{
			if (userData["isSiteUID"].GetType() == typeof(bool))
			{
				isProviderLogin = !(bool)userData["isSiteUID"];
			}
			else if (userData["isSiteUID"].GetType() == typeof(string))
			{
				bool isSiteUid = false;
				bool parsed = bool.TryParse((string)userData["isSiteUID"], out isSiteUid);
				if (isSiteUid)
				{
					isProviderLogin = !parsed;
				}
			}
		}
	}

	public void onLogout()
	{
		clearListeners();
	}
}
