/*
 * Drives one floating notification balloon anchored to a world position. Initialize picks the
 * icon, text color and a random localized text for the type and resets tweens and flags, so it
 * must run before Show. Show pops the balloon in and schedules its fade-out. UpdateElement moves
 * it to the projected screen point on each call and hides it past a 45-degree angle. A tap reveals
 * the text and either grants a reward or opens the prize video view, and IsDone turns true when a
 * fade-out completes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using BRAROZA;
using DG.Tweening;

public class WorldActivityNotification : MonoBehaviour, IPointerDownHandler
{
	public enum Type
	{
		Airports,
		HappyPassengers,
		AngryPassengers,
		Airplanes,
		Videos

	}

	[SerializeField]
	private RectTransform videoAdTransform;
	[SerializeField]
	private float labelOffset = 60.0f;
	[SerializeField]
	private Color negativeBackground;
	[SerializeField]
	private Color positiveBackground;
	[SerializeField]
	private Color videoBackground;

	[SerializeField]
	private Sprite positiveAirplaneIcon, negativeAirplaneIcon, positiveAirportIcon, negativeAirportIcon, happyPassengerIcon, angryPassengerIcon, videoNotificationicon;
	[SerializeField]
	private Image icon;
	[SerializeField]
	private Text text;
	[SerializeField]
	private GameObject textContainer;
	[SerializeField]
	private Image warningIcon;
	//Label size
	private float currentLabelOffset;
	//Represents the worldObject that is llinked to the object. This should be created as soon as the worldobject is spawned and linked
	public WorldObject worldObject;
	//world position used if there is no world object related
	public Vector3 worldPosition;
	//determines wether the notification has ended and can be destroyed
	public bool IsDone;
	//If false, the notification was not started yet
	private bool visible = false;
	//Animation pieces
	[SerializeField]
	private RectTransform balloonRectTransform;
	[SerializeField]
	private CanvasGroup balloonCanvasGroup;
	/// <summary>
	/// Show fits both of these into its total duration: with a duration of 3, the 0.5 s fade is
	/// delayed by 3 - (0.2 + 0.5) = 2.3 s, so it ends at 3 s.
	/// </summary>
	private float inDuration = 0.2f;
	private float outDuration = 0.5f;
	//Type of notification
	private Type myType;
	//Positive notifications give a prize
	private bool positive;
	/// <summary>
	/// Becomes true only when Show's scale-in completes, so taps during the pop-in are ignored.
	/// </summary>
	private bool tappable;

	public void Initialize(Type type, bool positive, params string[] keys)
	{
		// Runs first, so tweens and flags left from an earlier use of this object don't carry
		// over.
		Reset();
		myType = type;
		this.positive = positive;
		switch (type)
		{
		case Type.Airports:
			if(positive)
			{
				icon.sprite = positiveAirportIcon;
			}
			else
			{
				icon.sprite = negativeAirportIcon;
			}
			break;
		case Type.HappyPassengers:
			icon.sprite = happyPassengerIcon;
			break;
		case Type.Airplanes:
			if(positive){
				icon.sprite = positiveAirplaneIcon;
			}
			else
			{
				icon.sprite = negativeAirplaneIcon;
			}
			break;
		case Type.AngryPassengers:
			icon.sprite = angryPassengerIcon;
			break;
		case Type.Videos:
			icon.sprite = videoNotificationicon;
			break;
		}
		// Video notifications show the video-ad transform in place of the balloon. Other types
		// color the text by sign and show the warning icon only for negative ones.
		if(type != Type.Videos)
		{
			balloonRectTransform.gameObject.SetActive(true);
			videoAdTransform.gameObject.SetActive(false);
			if(positive)
			{
				text.color = positiveBackground;
				warningIcon.gameObject.SetActive(false);
			}
		
			else
			{
				text.color = negativeBackground;
				warningIcon.gameObject.SetActive(true);
			}

		}
		else
		{
			balloonRectTransform.gameObject.SetActive(false);
			videoAdTransform.gameObject.SetActive(true);
		}
		// With no keys the text keeps what it already held. Otherwise one key is picked uniformly,
		// because the integer Random.Range excludes its maximum.
		if(keys != null && keys.Length > 0)
		{
			//Set a random key text from the notifications' list
			text.text = DictionaryDeserializer.GetText(keys[UnityEngine.Random.Range(0, keys.Length)], true);
		}
		// The text stays hidden until a tap reveals it.
		textContainer.SetActive (false);
	}

	public void Show(float duration)
	{
		// Repeated calls while visible are ignored, so running tweens are not restarted.
		if (visible)
		{
			return;
		}
		visible = true;
		if (balloonRectTransform != null)
		{
			videoAdTransform.DOKill();
			videoAdTransform.localScale = Vector3.zero;
			videoAdTransform.DOScale(1.0f, inDuration).SetEase(Ease.OutBack);
			balloonRectTransform.DOKill();
			balloonRectTransform.localScale = Vector3.zero;
			balloonRectTransform.DOScale(1.0f, inDuration).SetEase(Ease.OutBack).OnComplete(() =>
				{
					tappable = true;
				});
			balloonCanvasGroup.DOKill();
			balloonCanvasGroup.DOFade(0, outDuration).SetDelay(duration - (inDuration + outDuration))
				.OnComplete(() =>
					{
						IsDone = true;
					});

		}
		else
		{
			Log.Do(DebugPriority.Low, "WorldActivityNotification - Called Show() before Initialize!");
		}
	}

	public void Hide()
	{
		// Hide does nothing while already hidden. Clearing tappable blocks taps during the
		// fade-out.
		if (!visible)
		{
			return;
		}
		visible = false;
		balloonRectTransform.DOKill();
		tappable = false;
		balloonCanvasGroup.DOKill();
		balloonCanvasGroup.DOFade(0, outDuration)
			.OnComplete(() =>
				{
					IsDone = true;
				});
		videoAdTransform.DOScale(Vector3.zero, 0.3f);
		balloonCanvasGroup.DOFade(0, 0.3f)
			.OnComplete(() =>
				{
					IsDone = true;
				});
	}

	public void UpdateElement()
	{
		if(worldObject != null && worldObject.GetMyComponent() != null)
		{
			worldPosition = worldObject.GetMyComponent().GetTransform().position;
		}

		//This enables culling
		float angle = Vector3.Angle(worldPosition, Camera.main.transform.position);
		if(angle > 45)
		{
			Hide();
		}
		
		//return transform position so that an update cycle is not skipped
		transform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, worldPosition);
	}

	private void Reset()
	{
		balloonCanvasGroup.DOKill();
		balloonCanvasGroup.alpha = 1;

		balloonRectTransform.DOKill();
		// Scale is left at zero so that Show's scale-in starts from nothing, and alpha is restored
		// in case an earlier fade left it at 0.
		balloonRectTransform.localScale = Vector3.zero;

		IsDone = false;
		visible = false;
		tappable = false;
		positive = false;
	}

	public void OnPointerDown (PointerEventData eventData) {
		// A tap counts only after the pop-in, and only once, because visible is cleared just
		// below.
		if(!tappable || !visible) return;
		// Moving it to last among its siblings draws it in front of the other notifications.
		transform.SetAsLastSibling();
		visible = false;
		DalneRix.Instance.simpleAudioManager.Play(channelIDX: AEAudioChannel.sharedLayers, key: "GenericButton", targetVolume: 1f, loop: false);
		warningIcon.gameObject.SetActive(false);
		balloonCanvasGroup.alpha = 1;
		balloonCanvasGroup.DOKill();
		balloonRectTransform.DOKill();
		balloonRectTransform.DOPunchScale(-Vector3.one * 0.2f, 0.2f, 10, 1);
		// The current text is saved so DOText can type it again from empty over 0.3 s while its
		// alpha fades from 0 to 1.
		string prizeString = text.text;
		text.DOKill();
		text.text = string.Empty;
		textContainer.gameObject.SetActive(true);
		text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
		text.DOText(prizeString, 0.3f, true, ScrambleMode.None, null).SetEase(Ease.OutBack);
		text.DOFade(1, 0.3f);
		// The revealed text stays up for 2.5 s, then the balloon shrinks and fades, and the fade's
		// completion sets IsDone.
		balloonRectTransform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InExpo).SetDelay(2.5f);
		balloonCanvasGroup.DOFade(0, 0.3f)
			.SetDelay(2.5f)
			.OnComplete(() =>
				{
					IsDone = true;
				});
		videoAdTransform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack);
		if(videoAdTransform.gameObject.activeSelf)
		{
			balloonCanvasGroup.DOFade(0, 0.3f)
				.OnComplete(() =>
					{
						IsDone = true;
					});
		}
		//MOOD REWARD
		if(myType != Type.Videos)
		{
		if (positive)
		{
			Reward reward = new Reward (type: RewardType.softCurrency, identifier: "10");
			AMCore.Instance.UI.RewardView.Show (reward, 0f, 0);
			DalneRix.Instance.simpleAudioManager.Play(channelIDX: AEAudioChannel.sharedLayers, key: "CrowdHappySurprised", targetVolume: 0.5f, loop: false);
		} 
		else
		{
			DalneRix.Instance.simpleAudioManager.Play(channelIDX: AEAudioChannel.sharedLayers, key: "CrowdDissapointedSurprise", targetVolume: 0.5f, loop: false);
		}
	}
		else
		{
			AMCore.Instance.UI.PrizeVideoView.Show();
		}
	}
}
