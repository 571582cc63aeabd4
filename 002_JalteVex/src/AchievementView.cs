/*
 * Shows an unlocked achievement with an animated badge that flies in, then runs a chain of sharing
 * popups when the badge is clicked. Show looks up the achievement and plays the entrance; a click
 * opens the share popup, and sharing then branches on the social login state to a follow-up popup,
 * a wall post, a result popup and possibly a retry. The popup field always holds the popup
 * currently on screen, and each step closes it before replacing it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class AchievementView : MonoBehaviour {
	[SerializeField] private Button itemButton;
	[SerializeField] private Image flashImage;
	[SerializeField] private CanvasGroup canvasGroup;
	[SerializeField] private RectTransform item;
	[SerializeField] private Transform image;

	/// <summary>
	/// Timing for Show, in seconds: the flash fades in at 0.5, reaches full at 0.6 and is gone by
	/// 1.1, while the item flies in from 0.5 to 1.75.
	/// </summary>
	private float initialDelay = 0.5f;

	private float flashInDuration = 0.1f;
	private float flashOutDuration = 0.5f;
	private float moveDuration = 1.25f;

	private Achievement achievementData;

	private BasePopup popup;
	private BasePopup warningPopup;
	private ConfirmActionPopup tryAgainPopup;

	/// <summary>
	/// Filled by SetShareData just before the follow-up popup opens, and read again by
	/// OnFollowUpShareButtonClicked when posting.
	/// </summary>
	private string shareTitle = System.String.Empty;
	private string shareAchievementDescription = System.String.Empty;

	void Start() {
		item.gameObject.SetActive(false);
		// Endless pulse between scale 1 and 1.3, one second each way.
		image.transform.DOScale(Vector3.one * 1.3f, 1f).SetLoops(-1, LoopType.Yoyo);

		itemButton.onClick.AddListener(OnClicked);
	}

	private void OnClicked() {
		item.gameObject.SetActive(false);

		popup = ShareAchievementPopup.Create(achievementData.Title, achievementData.Description, OnContinueClicked, OnShareClicked);
		Popup.Show(popup);
	}

	/// <summary>
	/// Twitter gets a single formatted title; every other platform keeps the plain title and gets
	/// one of three texts picked at random, since the integer Random.Range excludes its upper
	/// bound, giving index 0, 1 or 2.
	/// </summary>
	private void SetShareData(loginPlatform platform) {
		if (platform == loginPlatform.Twitter) {
			shareTitle = DictionaryDeserializer.GetDynamicText("SharingPopup_ShareAchievementTwitter", new DictionaryTextVariable("Title", achievementData.Title));
			shareAchievementDescription = "this is not displayed in a tweet.";
		} else {
			shareTitle = achievementData.Title;
			DictionaryTextVariable variable = new DictionaryTextVariable("Achievement", achievementData.Title);
			string[] shareTexts = new string[] { DictionaryDeserializer.GetDynamicText("SharingPopup_ShareAchievement1", variable), DictionaryDeserializer.GetDynamicText("SharingPopup_ShareAchievement2", variable), DictionaryDeserializer.GetDynamicText("SharingPopup_ShareAchievement3", variable) };
			shareAchievementDescription = shareTexts[Random.Range(0,shareTexts.Length)];
		}
	}

	private void OnShareClicked() {
		Gigya gigya = DalneRix.Instance.socialNetworkingManager.Gigya;

		// Three outcomes: logged in with a supported provider opens the follow-up share popup,
		// Google Plus gets an unsupported-platform notice, and not logged in offers a login.
		if (gigya.isLoggedIn) {
			if (gigya.loginProvider != loginPlatform.GooglePlus) {
				popup.Close(true);
				// Must run before the follow-up popup is created, because that popup is given
				// shareAchievementDescription.
				SetShareData(gigya.loginProvider);
				popup = ShareAchievementFollowupPopup.Create(achievementData.Title, shareAchievementDescription, gigya.loginProvider, OnContinueClicked, OnFollowUpShareButtonClicked);
				Popup.Show(popup);
			} else {
				popup.Close(true);

				warningPopup = ConfirmActionPopup.Create(DictionaryDeserializer.GetText("SharingPopup_SupportedPlatforms"), DictionaryDeserializer.GetText("Ok"), () => {
					warningPopup.Close(true);
				}, () => {
					warningPopup.Close(true);
				});
				Popup.Show(warningPopup);
			}
		} else {
			popup.Close(true);

			warningPopup = ConfirmActionPopup.Create(DictionaryDeserializer.GetText("SharingPopup_NotLoggedIn"), DictionaryDeserializer.GetText("LoginButton"), () => {
				warningPopup.Close(true);
				gigya.sendGigyaEvent(GigyaEventTypes.Login, Gigya.PROVIDERS, DictionaryDeserializer.GetText("SocialLoginTitle"));
			}, () => {
				warningPopup.Close(true);
			});
			Popup.Show(warningPopup);
		}
	}

	private void OnContinueClicked() {
		popup.Close(true);
	}

	private void OnFollowUpShareButtonClicked(string userMessage) {
		DalneRix.Instance.socialSharingManager.makeWallPost(shareTitle, userMessage, shareAchievementDescription, DictionaryDeserializer.GetText("SharingPopup_AchievementSubtitle"), null, null, achievementData.OnlineImageLocation, null, "image");
		popup.Close(true);

		// The result popup is given OnShareFailed, which lets the user repeat the post with the
		// same message.
		popup = ShareResultPopup.Create(OnShareFailed, userMessage, () => {
			popup.Close(true);
		});
		Popup.Show(popup);
	}

	private void OnShareFailed(string userMessage) {
		popup.Close(true);

		tryAgainPopup = ConfirmActionPopup.Create(DictionaryDeserializer.GetText("OopsSomethingWentWrong"), DictionaryDeserializer.GetText("TryAgain"), () => {
			tryAgainPopup.Close(true);

			// Retries the whole post with the message the user typed the first time.
			OnFollowUpShareButtonClicked(userMessage);
		}, () => {
			tryAgainPopup.Close(true);
		});
		Popup.Show(tryAgainPopup);
	}

	private void OnTryAgainPopupClosed() {

	}

	public void Show(string badgeID) {
		// FirstOrDefault leaves achievementData null when no achievement has this identifier.
		achievementData = AchievementContent.achievements.FirstOrDefault(a => a.LocalIdentifier == badgeID);

		itemButton.gameObject.SetActive(true);
		itemButton.transform.localScale = Vector3.zero;
		itemButton.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
		// Starts at the top-right corner of the screen in pixels, then moves to (40, 40).
		item.anchoredPosition = new Vector2(Screen.width, Screen.height);
		flashImage.DOFade(1, flashInDuration).SetDelay(initialDelay).OnComplete(() => {
			canvasGroup.alpha = 1;
			DalneRix.Instance.simpleAudioManager.Play(SimpleAudioManager.AudioTypes.SoundEffect, "Whoosh");
		});
		flashImage.DOFade(0, flashOutDuration).SetDelay(initialDelay + flashInDuration);

		// X and Y use different eases (InSine and InBack), so the item follows a curved path, with
		// Y overshooting before it settles.
		item.DOAnchorPosX(40, moveDuration, false).SetDelay(initialDelay).SetEase(Ease.InSine);
		item.DOAnchorPosY(40, moveDuration, false).SetDelay(initialDelay).SetEase(Ease.InBack).OnComplete(() => {
			DalneRix.Instance.simpleAudioManager.Play(SimpleAudioManager.AudioTypes.SoundEffect, "FilledBarInstantly");
		});
	}
}
