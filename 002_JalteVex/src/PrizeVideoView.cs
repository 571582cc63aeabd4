/*
 * Runs the watch-a-video prize screen. Show hides other HUD parts, shuffles and flashes the
 * pre-prize images, and slides the advisor in. The watch button starts a video ad. On success,
 * SetNewRewards fills the buttons built in Start with one plane prize and coin prizes, and the
 * buttons are enabled. A pick disables every button and reveals them all. The close button, a
 * cancelled ad or a finished reveal calls Hide, which restores the HUD and deactivates the object
 * once the advisor has slid off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class PrizeVideoView : BaseView
{
    #region Serialized Properties
    [SerializeField]
    private RectTransform advisorContainer;
    [SerializeField]
    private RectTransform advisorText;
    [SerializeField]
    private RectTransform prePrizeContainer;
    [SerializeField]
    private Image[] prePrizeFlashes;
    [SerializeField]
    private CanvasGroup preWatchVideoRewardsContainer;
    [SerializeField]
    private CanvasGroup postWatchVideoRewardsContainer;
    [SerializeField]
    private CanvasGroup background;

    [SerializeField]
    private Button watchButton;
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private PrizeVideoButton prizeButtonTemplate;
    #endregion

    #region Private Properties
    /// <summary>
    /// Filled once in Start with amountOfOptions buttons. SetNewRewards indexes it in step with its
    /// prize array, so both must keep the same length.
    /// </summary>
    private List<PrizeVideoButton> prizeButtons = new List<PrizeVideoButton>();
    /// <summary>
    /// Sets both the number of buttons CreatePrizeButtons makes and the number of prizes
    /// SetNewRewards rolls.
    /// </summary>
    private int amountOfOptions = 3;
    #endregion

    #region Base
    public override void Show()
    {
        // The IsShowing guard stops a second Show from re-hiding the HUD and restarting the
        // flashes and the advisor tween.
        if (IsShowing) { return; }
        base.Show();
        gameObject.SetActive(true);

        AMCore.Instance.UI.InventoryView.Hide();
        AMCore.Instance.UI.HudView.ObjectiveView.Hide(false);
        AMCore.Instance.UI.HudView.HideAirplaneInventoryButton();
        AMCore.Instance.UI.HudView.HideStatsButton();
        AMCore.Instance.UI.HudView.CurrencyView.Hide();
        AMCore.Instance.visualizers.worldActivityNotifier.HideNotifications();
        ShufflePrePrizes();
        FlashPrePrizes();
        SetCanvasgroupVisible(preWatchVideoRewardsContainer, true, true);
        SetCanvasgroupVisible(background, true, true);

        // Kills any running advisor tween, such as Hide's slide-off, so its OnComplete cannot
        // deactivate the object after this slide-in starts.
        advisorContainer.DOKill();
        advisorText.localScale = Vector3.zero;
        advisorContainer.DOLocalMoveX(0, .7f).SetEase(Ease.OutExpo);
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "ObjectiveSemiCompleted");
    }

    /// <summary>
    /// Walks the children in their current order and moves each one to the front with a 50% chance,
    /// giving a cheap random reordering.
    /// </summary>
    public void ShufflePrePrizes()
    {
        foreach(Transform prePrize in prePrizeContainer.transform)
        {
            if (UnityEngine.Random.value > .5f)
            {
                prePrize.SetAsFirstSibling();
            }
        }
    }

    /// <summary>
    /// Staggers the flashes 0.5 s apart. The first image fades to 0.6 alpha over 0.25 s after 0.5
    /// s, then out over 0.5 s from 0.75 s. The second does the same starting at 1.0 s, and so on.
    /// </summary>
    public void FlashPrePrizes()
    {
        float flashDelay = .5f;
        foreach(Image flashImage in prePrizeFlashes)
        {
            flashImage.DOKill();
            // A zero-length fade resets alpha at once, so a flash cut short by DOKill does not
            // stay half visible.
            flashImage.DOFade(0, 0f);
            flashImage.DOFade(.6f, .25f).SetDelay(flashDelay);
            flashImage.DOFade(0f, .5f).SetDelay(flashDelay + .25f);

            flashDelay += .5f;
        }
    }

    public override void Hide()
    {
        if (!IsShowing) { return; }
        base.Hide();

        AMCore.Instance.UI.HudView.ObjectiveView.Show(false);
        AMCore.Instance.UI.HudView.ShowAirplaneInventoryButton();
        AMCore.Instance.UI.HudView.ShowStatsButton();
        AMCore.Instance.UI.HudView.CurrencyView.Show();
        AMCore.Instance.visualizers.worldActivityNotifier.ShowNotifications();
        SetCanvasgroupVisible(background, false, true);
        // Slides the advisor 1.5 screen widths to the left. Only after the slide finishes is the
        // object deactivated, so the animation stays visible.
        advisorContainer.DOLocalMoveX(-Screen.width * 1.5f, .7f).OnComplete(() => {
            advisorText.localScale = Vector3.zero;
            gameObject.SetActive(false);
        });
    }
    #endregion

    #region CustomMethods
    private void OnWatchButtonClicked()
    {
        // Hides the pre-watch choices instantly, without a fade, so they cannot be pressed again
        // while the ad is loading.
        SetCanvasgroupVisible(preWatchVideoRewardsContainer, false, false);
        AMCore.Instance.visualizers.worldActivityNotifier.AddVideoNotificationCount();
        // The outcome arrives only through these callbacks: a watched ad reveals the prize choice,
        // and a cancelled one closes the view.
        VideoAdHelper.ShowAd(OnWatchedVideo, OnCanceledVideo);
    }

    private void OnClosePrizeVideoView()
    {
        SetCanvasgroupVisible(preWatchVideoRewardsContainer, false, true);
        Hide();
    }

    private void OnWatchedVideo()
    {
        Analytics.DoAdWatchedEvent(AdvertisementSettings.SmartAdType.smartAd_WorldNotifications);
        SetNewRewards();
        EnablePrizeButtons();
        // The post-watch container appears only after the advisor text has finished scaling in.
        advisorText.DOScale(1, .25f).SetEase(Ease.OutExpo)
                                    .OnComplete(() => {
                                        SetCanvasgroupVisible(postWatchVideoRewardsContainer, true, true);
                                    });
    }

    private void OnCanceledVideo()
    {
        Hide();
    }

    /// <summary>
    /// Puts the view into its hidden start state: containers invisible, advisor off screen and
    /// scaled to zero, object inactive. The template stays inactive and serves only as the source
    /// for cloned buttons.
    /// </summary>
    void Start()
    {
        SetCanvasgroupVisible(preWatchVideoRewardsContainer, false);
        SetCanvasgroupVisible(postWatchVideoRewardsContainer, false);
        SetCanvasgroupVisible(background, false);
        prizeButtonTemplate.gameObject.SetActive(false);

        watchButton.onClick.AddListener(OnWatchButtonClicked);
        closeButton.onClick.AddListener(OnClosePrizeVideoView);

        CreatePrizeButtons();

        advisorContainer.DOLocalMoveX(-Screen.width * 1.5f, 0);
        advisorText.localScale = Vector3.zero;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Kills earlier tweens first, so an unfinished fade cannot override the new alpha.
    /// Interactable and blocksRaycasts change at once even when the alpha fades, so a group that is
    /// fading out stops taking clicks immediately.
    /// </summary>
    private void SetCanvasgroupVisible(CanvasGroup canvasGroup, bool visible, bool fade = false)
    {
        canvasGroup.DOKill();
        float alpha = visible ? 1f : 0f;
        if (fade)
        {
            canvasGroup.DOFade(alpha, .25f);
        }
        else
        {
            canvasGroup.alpha = alpha;
        }
        canvasGroup.interactable = canvasGroup.blocksRaycasts = visible;
    }

    /// <param name="winningIndex">0 - (amountOfOptions - 1)</param>
    public void OnPrizePicked(int winningIndex)
    {
        // Buttons are disabled before the reveal so a second pick cannot run while the prizes are
        // being revealed.
        DisablePrizeButtons();
        for(int i = 0; i < prizeButtons.Count; i++)
        {
            bool givePrize = winningIndex == i;
            // Every button is revealed, but only the one whose index matches winningIndex gets
            // givePrize true. Each receives CloseView as its callback.
            prizeButtons[i].RevealPrize(givePrize, CloseView);
        }
    }

    private void CloseView()
    {
        SetCanvasgroupVisible(postWatchVideoRewardsContainer, false, true);
        Hide();
    }

    private void SetNewRewards()
    {
        Reward[] prizes = new Reward[amountOfOptions];
        // Random.Range with int arguments excludes the upper bound, so with 3 options the plane
        // lands at index 0, 1 or 2.
        int correctPrizeIndex = UnityEngine.Random.Range(0, amountOfOptions);
        AEStoreItem prizePlaneItem = GetPlaneStoreItemForPrize();
        for(int i = 0; i < prizes.Length; i++)
        {
            if(i == correctPrizeIndex)
            {
                prizes[i] = new Reward(RewardType.airplaneInventory, prizePlaneItem.Storeid);
            }
            else
            {
                // Each non-plane slot is sized from the plane's soft price. With a ratio of 100,
                // an 800 coin roll has a 25% chance of turning into 8 hard currency; 100 coins
                // never converts because it is not above the ratio.
                int coinAmount = GetPrizeCoinAmountBasedOnStoreItem(prizePlaneItem);
                if(coinAmount > AMCore.Instance.settings.financial.SoftForHardCurrencyRatio && UnityEngine.Random.value < .25f)
                {
                    coinAmount = (int)Mathf.FloorToInt(coinAmount / AMCore.Instance.settings.financial.SoftForHardCurrencyRatio);
                    prizes[i] = new Reward(RewardType.hardCurrency, coinAmount.ToString());
                }
                else
                {
                    prizes[i] = new Reward(RewardType.softCurrency, coinAmount.ToString());
                }
            }
        }

        for(int i = 0; i < prizes.Length; i++)
        {
            RewardViewItem item = AMCore.Instance.UI.RewardView.GetItem(prizes[i]);

            // UI rewards in RewardView are in another UI space and rely on the transform parent method
            // This method has to be called in this way because the rewards are 
            // spawned as local coordinates not as a child of the button
            Vector3 globalPos = transform.TransformPoint(prizeButtons[i].transform.position);
            // Places the reward item over the button with the same index and stores the pair on
            // that button for its reveal.
            item.transform.position = item.transform.parent.InverseTransformVector(globalPos);

            prizeButtons[i].myReward = prizes[i];
            prizeButtons[i].rewardViewItem = item;
        }
    }

    private AEStoreItem GetPlaneStoreItemForPrize()
    {
        // Only planes whose unlock year is at or before the current objective year are candidates.
        List<AEStoreItem> items = AMCore.Instance.libraries.storeLibrary.GetStoreItems(AEStoreItemType.Airplanes).FindAll(a => a.YearUnlocked <= AMCore.Instance.objectiveManager.CurrentYear);
        if(items == null || items.Count == 0)
        {
            BRAROZA.Log.Do(BRAROZA.DebugPriority.bugFound, "PrizeVideoView - No planes available?!");
            return null;
        }
        // Planes unlocked earlier are more likely to come up
        items.Sort(new System.Comparison<AEStoreItem>(PrizeVideoView.SortByYearUnlocked));

        // pick a random plane
        int planeIndex = items.Count - 1;
        float randomValue = UnityEngine.Random.value;
        // Scans from the latest-unlocked plane down and returns the first index whose threshold
        // exceeds the roll. With 4 planes the thresholds for indices 3, 2, 1, 0 are 0.25, 0.5,
        // 0.75 and 1, so a roll of 0.6 returns index 1.
        for(; planeIndex > -1; planeIndex--)
        {
            // The 0.1 floor only affects indices above 90% of the count, for example the last two
            // of 20 planes.
            float chance = Mathf.Max(.1f, 1 - (float)planeIndex / (float)items.Count);
            if(randomValue < chance)
            {
                return items[planeIndex];
            }
        }
        // Reached when Random.value returns exactly 1, since no threshold is greater than that.
        return items[0];
    }

    private int GetPrizeCoinAmountBasedOnStoreItem(AEStoreItem item)
    {
        // Rolls between 100 and half the plane's soft price, then floors to a hundred. For a price
        // of 1000 a roll of 437 becomes 400.
        int amount = (int)UnityEngine.Random.Range(100f, item.SoftCurrencyPrice * .5f);
        return (int)(Mathf.Floor(amount / 100f) * 100f); //Round off to the multiple of a hundred
    }

    /// <summary>
    /// Comparison for List.Sort that orders planes by ascending unlock year.
    /// </summary>
    public static int SortByYearUnlocked(AEStoreItem a, AEStoreItem b)
    {
        return a.YearUnlocked.CompareTo(b.YearUnlocked);
    }

    private void CreatePrizeButtons()
    {
        for(int i = 0; i < amountOfOptions; i++)
        {
            PrizeVideoButton newbutton = CreatePrizeButton();
            // The loop variable is copied so that each click handler keeps its own index instead
            // of sharing the final value of i.
            int prizeButtonIndex = i;
            newbutton.OnClick += () => OnPrizePicked(prizeButtonIndex);
            prizeButtons.Add(newbutton);
        }
    }

    private PrizeVideoButton CreatePrizeButton()
    {
        PrizeVideoButton button = Instantiate(prizeButtonTemplate);
        // Cloned buttons join the template's parent so they appear in the same layout.
        button.transform.SetParent(prizeButtonTemplate.transform.parent);
        button.transform.localScale = Vector3.one;
        button.gameObject.SetActive(true);
        return button;
    }

    private void EnablePrizeButtons()
    {
        foreach(PrizeVideoButton button in prizeButtons)
        {
            button.Interactable = true;
        }
    }

    private void DisablePrizeButtons()
    {
        foreach(PrizeVideoButton button in prizeButtons)
        {
            if(button.Interactable)
                button.Interactable = false;
        }
    }
    #endregion
}
