/*
 * Slides a user-guide panel up from below the screen while fading it in, then slides and fades it
 * back down, with a whoosh sound each way. The settings window beneath is hidden once the slide-in
 * finishes and shown again when hiding starts. Show subscribes to the Android back-button event
 * and Hide unsubscribes, so both the back button and the close button end in Hide. Awake leaves
 * the panel inactive, and it is deactivated again only after the hide tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using BRAROZA;
using DG.Tweening;
using GRP;
using BRAROZA.Callbacks;
using FlurrySDK;
using Facebook.Unity;

public class UserGuideView : BaseView 
{
	//PRIVATE//VARIABLES
	[SerializeField]	
	private Button UserGuideButton;
	[SerializeField]	
	private Button CloseButton; 
	[SerializeField]
	private CanvasGroup ownCanvasGroup;
	private bool isOpen;

	//PUBLIC//
	public bool IsOpen{ get {return isOpen;} }
	//PUBLIC//METHODS
	public override void Show()
	{
		//Should always invoke the base implementation.
		base.Show();
		isOpen = true;
		DalneRix.Instance.simpleAudioManager.Play(channelIDX: AEAudioChannel.sharedLayers, key: "FastWhoosh", targetVolume: 1f, loop: false);
		ownCanvasGroup.alpha = 0;
		// Translate is relative, so this moves the panel one screen height below where it sits,
		// and the DOMoveY to y 0 then slides it up into view.
		transform.Translate(0, -Screen.height, 0);
		ownCanvasGroup.DOFade (1f, 0.15f);
		transform.DOMoveY(0,0.35f).SetEase (Ease.OutQuint).OnComplete (delegate {
			AMCore.Instance.UI.SettingsView.SetActualSettingsWindowVisibility(false);
		} );
		gameObject.SetActive(true);
		AMCore.Instance.UI.OnAndroidBackButtonPressed += OnAndroidButtonPressed;
	}

	//This methods hide the window
	public override void Hide()
	{
		//Should always invoke the base implementation.
		base.Hide();
		AMCore.Instance.UI.OnAndroidBackButtonPressed -= OnAndroidButtonPressed;

		AMCore.Instance.UI.SettingsView.SetActualSettingsWindowVisibility(true);

		isOpen = false;
		DalneRix.Instance.simpleAudioManager.Play(channelIDX: AEAudioChannel.sharedLayers, key: "FastWhoosh", targetVolume: 1f, loop: false);
		ownCanvasGroup.DOFade (0f, 0.35f);
		transform.DOMoveY (-Screen.height, 0.35f).SetEase (Ease.OutQuint).OnComplete (delegate {
			gameObject.SetActive(false);
		});

	}

	void OnAndroidButtonPressed()
	{
		Hide();
	}

	private void Awake()
	{
		gameObject.SetActive(false);
		CloseButton.onClick.AddListener(OnCloseButton);
	}

	private void OnCloseButton()
	{
		DalneRix.Instance.simpleAudioManager.Play(channelIDX: AEAudioChannel.sharedLayers, key: "GenericButton", targetVolume: 1f, loop: false);
		Hide();
	}
}
