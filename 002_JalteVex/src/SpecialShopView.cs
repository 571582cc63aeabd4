/*
 * Drives the hard-currency shop panel. It hides itself on Start and wires its buttons. Show slides
 * the panel in from the right, shows a tutorial once and fills the item slots the first time,
 * while Hide slides it out and deactivates it when the tween ends. A free-diamond button plays a
 * video ad and, on success, marks the sale used and grants 5 hard currency. Every frame, Update
 * switches between the free-diamond display and the countdown display.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class SpecialShopView : BaseView
{
	[SerializeField] private Button closeButton;
	[SerializeField] private CanvasGroup ownCanvasGroup;

    [SerializeField] private Button freeDiamondButton;
    [SerializeField] private GameObject freeDiamondButtonLabel;
    [SerializeField] private GameObject freeDiamondButtonLoader;

	[SerializeField] private List<HardCurrencyShopItem> itemList;

    [SerializeField] private Text freeDiamondsHoursText;
    [SerializeField] private Text freeDiamondsMinutesText;
    [SerializeField] private Text freeDiamondsSecondsText;
    [SerializeField] GameObject freeDiamondAvailableGameObject;
    [SerializeField] GameObject freeDiamondUnavailableGameObject;

    bool initialized;

	void Start()
	{
		gameObject.SetActive(false);
		closeButton.onClick.AddListener(OnCloseButton);
        freeDiamondButton.onClick.AddListener(OnFreeDiamondButtonClicked);
	}

    private void OnFreeDiamondButtonClicked()
    {
        // The button stays disabled, with the loader showing, until one of the two ad callbacks
        // re-enables it. This keeps it from being pressed again while an ad is pending.
        SetFreeDiamondButtonInteractive(false);
        VideoAdHelper.ShowAd(OnVideoShown, OnVideoFailed);

        LocalNotificationHelper notificationHelper = FindObjectOfType<LocalNotificationHelper>();
        if (notificationHelper != null)
            notificationHelper.CancelDiamondNotification();
    }

    private void OnVideoShown()
    {
        SetFreeDiamondButtonInteractive(true);

        Analytics.DoAdWatchedEvent(AdvertisementSettings.SmartAdType.smartAd_FreeHardCurrency);
        // Update reads this same sale manager every frame to choose between the available display
        // and the countdown display.
        AMCore.Instance.store.hardCurrencySaleManager.OnSaleUsed();

        Reward reward = new Reward(RewardType.hardCurrency, "5");
        AMCore.Instance.UI.RewardView.Show(reward);
    }

    private void OnVideoFailed()
    {
        SetFreeDiamondButtonInteractive(true);
    }

    private void SetFreeDiamondButtonInteractive(bool interactable)
    {
        freeDiamondButtonLabel.SetActive(interactable);
        freeDiamondButtonLoader.SetActive(!interactable);
        freeDiamondButton.interactable = interactable;
    }

	public override void Show()
	{
        base.Show();

         SetFreeDiamondButtonInteractive(true);

        TutorialManager tutorials = AMCore.Instance.tutorialManager;
        tutorials.ShowTutorialOnce(new List<ITutorialStep>() { new HardCurrencyShopStep() });

		DalneRix.Instance.simpleAudioManager.Play(SoundEventCategory.Interface, AudioSetHandle.FastWhoosh);

        if(!initialized)
        {
            PopulateShop();
        }

        // Stop any running close animation so it cannot fight the opening one or deactivate the shop.
        ownCanvasGroup.DOKill();
        transform.DOKill();
        ownCanvasGroup.alpha = 0;
        // Translating by Screen.width from the current position puts the panel one screen width to
        // the right. It then slides back to x = 0 over 0.35 s.
        transform.Translate(Screen.width, 0, 0);

        ownCanvasGroup.DOFade(1, 0.15f);
        transform.DOMoveX(0.0f, 0.35f).SetEase(Ease.OutExpo);

        gameObject.SetActive(true);

        // This is paired with the removal in Hide, so the Android back button closes this shop
        // while it is shown.
        AMCore.Instance.UI.OnAndroidBackButtonPressed += Hide;
	}

	public override void Hide()
	{
        base.Hide();

		DalneRix.Instance.simpleAudioManager.Play(SoundEventCategory.Interface, AudioSetHandle.FastWhoosh);

        ownCanvasGroup.DOFade(0, 0.35f);
        // Deactivation is deferred to OnHideComplete so the slide-out can be seen.
        transform.DOMoveX(Screen.width, 0.35f).SetEase(Ease.OutExpo).OnComplete(OnHideComplete);

        AMCore.Instance.UI.OnAndroidBackButtonPressed -= Hide;
	}

	private void PopulateShop()
	{
        initialized = true;

        // Slots are matched by index to hard-currency packages in library order. The library must
        // hold at least as many such packages as itemList has slots, or hardCurrencyList[i]
        // throws. Any extra packages are left out.
        List<AEMiscellaneousItem> hardCurrencyList = AMCore.Instance.store.library.Miscellaneous.FindAll((item) => item.PackageType == PackageType.HardCurrency);

        for(int i = 0; i < itemList.Count; i++)
        {
            HardCurrencyShopItem useSlot = itemList[i];
            useSlot.StoreItem = hardCurrencyList[i];         
        }
    }

	private void Update()
	{
        if(AMCore.Instance.store.hardCurrencySaleManager.IsSaleAvailable())
        {
            freeDiamondAvailableGameObject.gameObject.SetActive(true);
            freeDiamondUnavailableGameObject.gameObject.SetActive(false);
        }
        else
        {
            freeDiamondAvailableGameObject.gameObject.SetActive(false);
            freeDiamondUnavailableGameObject.gameObject.SetActive(true);

            TimeSpan time = AMCore.Instance.store.hardCurrencySaleManager.GetSaleTimeLeft();
            // TimeSpan.Hours is only the hours component, from 0 to 23, so 1 day 2 h 5 min shows
            // as 02:05 and the day is dropped. The "00" format pads single digits.
            freeDiamondsHoursText.text = time.Hours.ToString("00");
            freeDiamondsMinutesText.text = time.Minutes.ToString("00");
            freeDiamondsSecondsText.text = time.Seconds.ToString("00");
        }
	}

	public void EnableBuyButtons()
	{
		foreach(HardCurrencyShopItem item in itemList)
		{
			item.EnableBuyButton();
		}
	}

	public void DisableBuyButtons()
	{
		foreach(HardCurrencyShopItem item in itemList)
		{
			item.DisableBuyButton();
		}
	}

	private void OnCloseButton()
	{     
		DalneRix.Instance.simpleAudioManager.Play(SoundEventCategory.Interface, AudioSetHandle.GenericButton);
        Hide();
	}

    //Anim complete
    private void OnHideComplete()
    {
        gameObject.SetActive(false);
    }
}
