/*
 * Runs a location check-in against the nearest landmark. Start shows the in-progress panel and
 * asks the landmark manager to find landmarks, and OnLandmarkFound then switches to a success or
 * failure panel. Check-in subscribes to the manager's completion event before starting. On
 * completion it unsubscribes, claims every unclaimed reward, and calls the caller's callback. The
 * landmark and location saved by OnLandmarkFound are what the check-in sends, so they must be
 * found before check-in is pressed. Destroying the popup stops the landmark manager.
 */
using System;
using RALTAVEL.BlueSquare;
using UnityEngine;
using UnityEngine.UI;

public class CheckinPopup : BasePopup
{
	private const string PREFAB_PATH = "Prefabs/Popups/CheckinPopup";

	[SerializeField]
	private Button checkinButton;

	[SerializeField]
	private Button cancelButton;

	[SerializeField]
	private Button backButton;

	[SerializeField]
	private Text successfulText;

	[SerializeField]
	private GameObject succesfulGameObject;

	[SerializeField]
	private GameObject inProgressGameObject;

	[SerializeField]
	private GameObject failedGameObject;

	[SerializeField]
	private Text failedText;

	[SerializeField]
	private Image loadingImage;

	private Action cancelButtonClickedCallback;

	private Action checkinButtonClickedCallback;

	private BlueSquareLandmark landmark;

	private GpsLocation gpsLocation;

	private static string popupText_Congratulations_Normal = DictionaryDeserializer.GetText("BSRewardCongratsNormal");

	private static string popupText_Congratulations_Fallback = DictionaryDeserializer.GetText("BSRewardCongratsDefault");

	public static CheckinPopup Create(Action checkinButtonClickedCallback, Action cancelButtonClickedCallback)
	{
		CheckinPopup checkinPopup = UnityEngine.Object.Instantiate(Resources.Load<CheckinPopup>("Prefabs/Popups/CheckinPopup"));
		checkinPopup.checkinButtonClickedCallback = checkinButtonClickedCallback;
		checkinPopup.cancelButtonClickedCallback = cancelButtonClickedCallback;
		return checkinPopup;
	}

	/// <summary>
	/// A background tap behaves exactly like cancel: it plays the sound and runs the cancel
	/// callback.
	/// </summary>
	public override void OnBackgroundTap()
	{
		OnCancelButtonClicked();
	}

	/// <summary>
	/// Handles three outcomes. If the search is incomplete or finds no landmark, a generic failure
	/// is shown. If the matching airport was already unlocked by check-in, a failure naming that
	/// airport is shown. Otherwise a success text is shown, worded differently for owned and
	/// not-owned airports.
	/// </summary>
	private void OnLandmarkFound(BlueSquareLocationStatus status, GpsLocation location, BlueSquareLandmark closestLandmark, bool isAvailable, string errorMessage)
	{
		if (status == BlueSquareLocationStatus.complete && closestLandmark != null)
		{
			// Stored for OnCheckinButtonClicked, which passes both values to the check-in call.
			landmark = closestLandmark;
			gpsLocation = location;
			// The airport is matched by comparing its Key with the landmark key.
			AirportWO airportWO = AMCore.Instance.worldData.airports.Find((AirportWO a) => a.Key == closestLandmark.landmarkKey);
			if (airportWO.UnlockedByCheckin)
			{
				inProgressGameObject.gameObject.SetActive(value: false);
				succesfulGameObject.gameObject.SetActive(value: false);
				failedGameObject.gameObject.SetActive(value: true);
				failedText.text = string.Format(DictionaryDeserializer.GetText("Settings_Checkin_AlreadyCheckedIn"), DictionaryDeserializer.GetText("AirportFullName_" + airportWO.Key));
			}
			else
			{
				if (airportWO.Owned)
				{
					successfulText.text = string.Format(DictionaryDeserializer.GetText("Settings_Checkin_AlreadyOwned"), closestLandmark.name);
				}
				else
				{
					successfulText.text = string.Format(DictionaryDeserializer.GetText("Settings_Checkin_Located"), closestLandmark.name);
				}
				inProgressGameObject.gameObject.SetActive(value: false);
				succesfulGameObject.gameObject.SetActive(value: true);
				failedGameObject.gameObject.SetActive(value: false);
			}
		}
		else
		{
			inProgressGameObject.gameObject.SetActive(value: false);
			succesfulGameObject.gameObject.SetActive(value: false);
			failedGameObject.gameObject.SetActive(value: true);
			failedText.text = DictionaryDeserializer.GetText("Settings_Checkin_Failed");
		}
	}

	private void Start()
	{
		checkinButton.onClick.AddListener(OnCheckinButtonClicked);
		cancelButton.onClick.AddListener(OnCancelButtonClicked);
		backButton.onClick.AddListener(OnCancelButtonClicked);
		// Only the in-progress panel, which holds the spinning loader, is visible until the
		// landmark search reports back.
		inProgressGameObject.gameObject.SetActive(value: true);
		succesfulGameObject.gameObject.SetActive(value: false);
		failedGameObject.gameObject.SetActive(value: false);
		DalneRix.Instance.blueSquareManager.FindLandmarks(OnLandmarkFound);
	}

	private void OnDestroy()
	{
		DalneRix.Instance.blueSquareManager.Stop();
	}

	private void OnCheckinButtonClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		// Subscribes before calling Checkin so that a completion raised during the call is still
		// received; OnCheckinCompleted removes the handler again so that repeated check-ins do not
		// stack subscriptions.
		DalneRix.Instance.blueSquareManager.OnCheckinComplete += OnCheckinCompleted;
		DalneRix.Instance.blueSquareManager.Checkin(landmark, gpsLocation);
	}

	private void OnCheckinCompleted(BlueSquareLandmark landmark, GpsLocation location)
	{
		DalneRix.Instance.blueSquareManager.OnCheckinComplete -= OnCheckinCompleted;
		CheckinReward[] unclaimedRewards = DalneRix.Instance.blueSquareRewardManager.GetUnclaimedRewards();
		// All unclaimed rewards are claimed, not only the one for this landmark.
		foreach (CheckinReward reward in unclaimedRewards)
		{
			UnlockReward(reward);
		}
		checkinButtonClickedCallback();
	}

	private void OnCancelButtonClicked()
	{
		DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
		cancelButtonClickedCallback();
	}

	private void Update()
	{
		if (loadingImage.isActiveAndEnabled)
		{
			// The loader spins 360 degrees per second around z; the negative axis makes it turn
			// clockwise. Using deltaTime keeps the speed independent of frame rate.
			loadingImage.transform.Rotate(new Vector3(0f, 0f, -1f) * 360f * Time.deltaTime);
		}
	}

	/// <summary>
	/// Claims the city reward for the landmark and marks its airport gold. The camera moves to the
	/// airport only while the world layer is active. Returns the claim result, which the caller
	/// ignores.
	/// </summary>
	private bool UnlockReward(CheckinReward reward)
	{
		int amountClaimed;
		bool result = DalneRix.Instance.blueSquareRewardManager.ClaimReward_City(reward.landmarkKey, out amountClaimed);
		AirportWO airportWO = AMCore.Instance.worldData.airports.Find((AirportWO item) => item.Key == reward.landmarkKey);
		airportWO.myComponent.SetColorGold();
		if (AMCore.Instance.gameLayerManager.currentGameLayer == GameLayerType.world)
		{
			AMCore.Instance.controllers.worldCamera.MoveTo(airportWO.WorldPosition);
		}
		return result;
	}
}
