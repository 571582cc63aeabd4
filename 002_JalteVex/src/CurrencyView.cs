/*
 * Shows the player's soft and hard currency balances in the top bar, animates each change, and
 * wires up the menu button, the hard-currency shop button and a badge counter. Start subscribes to
 * the inventory's change events. Hard-currency changes start a label tween at once. Soft-currency
 * changes other than initial and reward are gathered per change type in changeCreditsStacks, and
 * Update flushes each stack once its timing limits run out. Both labels are driven by DOTween
 * tweens whose setters round and store the shown value, so each new tween starts from what is on
 * screen.
 */
using BRAROZA;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// This class contains controllers for the TOP HUD: Settings, Money, Diamonds, Diamond Shop
public class CurrencyView : MonoBehaviour
{
    [SerializeField]
    private Button menuButton;

    [SerializeField]
    private Button hardCurrencyShop;

    [SerializeField]
    private Image softCurrencyIcon;

    [SerializeField]
    private Text softCurrencyText;

    [SerializeField]
    private Image hardCurrencyIcon;

    [SerializeField]
    private Text hardCurrencyText;

    [SerializeField]
    private GameObject notifyContainer;

    [SerializeField]
    private Text notifyAmount;

    /// <summary>
    /// Kept so UpdateSoftCurrencyValue can kill it before starting another, which stops two tweens
    /// from writing the label at once.
    /// </summary>
    private Tweener softCurrencyTween;
    /// <summary>
    /// The last rounded value written to the label; the next tween starts from it.
    /// </summary>
    private int softCurrencyValue;
    private Tweener hardCurrencyTween;
    private int hardCurrencyValue;

    [SerializeField] private CanvasGroup ownCanvasGroup;

    //Soft Currency stacking

    private readonly Dictionary<ChangeSoftCurrencyType, ChangeCreditsStack> changeCreditsStacks = new Dictionary<ChangeSoftCurrencyType, ChangeCreditsStack>();
    /// <summary>
    /// A stack that has seen only its first change flushes after 1.25 s with no further changes.
    /// Once a second change of the same type arrives, the quiet time needed grows to 5 s, and any
    /// stack older than 7 s flushes regardless. For example, changes at 0 s and 1 s flush just
    /// after 6 s, while a change every 2 s from 0 s flushes just after 7 s.
    /// </summary>
    private float waitForStartStacking = 1.25f; //start stack if no changes after x seconds
    private float waitWhileStacking = 5f; //restart if changes comming in the next x seconds
    private float maxStackLifetime = 7f; //start stack if first change was x seconds ago and changes are still comming in
    [SerializeField] private Color positiveSoftCurrencyColor = Color.white;
    [SerializeField] private Color negativeSoftCurrencyColor = Color.red;

    //Show and Hide the notify icon
    public void SetNotifyIconVisibility(int amount, bool instant = false)
    {
        // When no badge container is assigned, the whole method does nothing.
        if (notifyContainer != null)
        {
            // Cancels any running scale tween so an earlier show or hide cannot finish after this
            // call and override it.
            notifyContainer.transform.DOKill();

            // Update badge count
            notifyAmount.text = amount.ToString();

            // Any nonzero count, negative included, shows the badge; zero shrinks it to scale 0.
            bool shouldBadgeShow = amount != 0;

            // Calculate scale
            float badgeScale = !shouldBadgeShow ? 0f : 1f;
            Ease badgeScaleAnimationType = !shouldBadgeShow ? Ease.InBack : Ease.OutBounce;

            // Instant sets the final scale with no tween, as Start does to hide the badge on load.
            if (instant)
            {
                notifyContainer.transform.localScale = Vector3.one * badgeScale;
            }
            else
            {
                notifyContainer.transform.DOKill();
                notifyContainer.transform.DOScale(badgeScale, 0.5f).SetEase(badgeScaleAnimationType);
            }
        }
    }

    public void EnableProfileIcon()
    {
        menuButton.interactable = true;
    }
    public void DisableProfileIcon()
    {
        menuButton.interactable = false;
    }

    private void Start()
    {
        // Subscribing before the populated check means change events that arrive while the view
        // waits for the world still reach the handlers.
        AMCore.Instance.inventoryData.OnSoftCurrencyChanged += OnSoftCurrencyChanged;
        AMCore.Instance.inventoryData.OnHardCurrencyChanged += OnHardCurrencyChanged;

        // If the world is already built, the labels are set directly with no tween; otherwise
        // OnWorldPopulated fills them later.
        if (AMCore.Instance.worldPopulator.IsComplete)
        {
            SetSoftCurrencyText(AMCore.Instance.inventoryData.SoftCurrency);
            SetHardCurrencText(AMCore.Instance.inventoryData.HardCurrency);
        }
        else
        {
            AMCore.Instance.worldPopulator.OnWorldPopulated += OnWorldPopulated;
        }

        //listeners
        if (menuButton != null)
        {
            menuButton.onClick.AddListener(OnMenuButtonTapped);
        }

        if (hardCurrencyShop != null)
        {
            hardCurrencyShop.onClick.AddListener(OnHardCurrencyShopButtonTapped);
        }

        SetNotifyIconVisibility(0, true);
    }

    //Handle change when the player has earned/used hard currency
    private void OnHardCurrencyChanged(int amount)
    {
        // Only gains punch the icon; spending just tweens the label.
        if (amount > 0)
        {
            PunchCurrencyIcon(hardCurrencyIcon.rectTransform);
        }

        // Passing false selects the hard-currency branch, which plays a sound only for gains.
        PlayCurrencySound(amount, false);

        UpdateHardCurrencyValue();
    }

    //Show the CurrencyView
    public void Show()
    {
        gameObject.SetActive(true);

        // Killing the fade cancels a pending Hide, so its completion callback cannot deactivate
        // the view after it has been shown again.
        ownCanvasGroup.DOKill();
        ownCanvasGroup.DOFade(1, 0.3f);
    }

    //Hide the CurrencyView
    public void Hide()
    {
        ownCanvasGroup.DOKill();
        ownCanvasGroup.DOFade(0, 0.3f).OnComplete(()=>
        {
            gameObject.SetActive(false);
        });
    }

    //Called when the base building is completed
    private void OnWorldPopulated(object sender)
    {
        SetSoftCurrencyText(AMCore.Instance.inventoryData.SoftCurrency);
        SetHardCurrencText(AMCore.Instance.inventoryData.HardCurrency);
    }

    //Controller for the menu button
    private void OnMenuButtonTapped()
    {
        AMCore.Instance.UI.SettingsView.Show();
    }

    //Play the sound connected to earning/using hard and soft currency
    private void PlayCurrencySound(int amount, bool isSoftCurrency = true)
    {
        if (isSoftCurrency)
        {
            // For soft currency, a positive amount plays the gain sound. A zero or negative amount
            // plays the empty-wallet sound only when the balance is now zero or below, and
            // otherwise plays nothing.
            if (amount > 0)
            {
                DalneRix.Instance.simpleAudioManager.Play(SoundType.UI, "MoneyAdded", 0.3f);
            }
            else
            {
                //player has no money
                if (AMCore.Instance.inventoryData.SoftCurrency <= 0)
                {
                    DalneRix.Instance.simpleAudioManager.Play(SoundType.UI, "NoMoney", 0.3f);
                }
            }
        }
        else
        {
            if (amount > 0)
            {
                DalneRix.Instance.simpleAudioManager.Play(SoundType.UI, "DiamondAdded", 0.3f);
            }
        }
    }

    //Controller for the hard currency shop button
    private void OnHardCurrencyShopButtonTapped()
    {
        AMCore.Instance.UI.SpecialShopView.Show();
    }

    private void OnDestroy()
    {
        // Unsubscribes only while the inventory data still exists.
        if (AMCore.Instance.inventoryData != null)
        {
            AMCore.Instance.inventoryData.OnSoftCurrencyChanged -= OnSoftCurrencyChanged;
            AMCore.Instance.inventoryData.OnHardCurrencyChanged -= OnHardCurrencyChanged;
        }
    }

    private void Update()
    {
        UpdateCreditsIndicators();
    }

    private void OnSoftCurrencyChanged(InventoryData sender, int amount, ChangeSoftCurrencyType type)
    {
        if (amount == 0)
            return; //do nothing, soft currency did not actually change (player has 0 and wants to add/subtract 0 money)

        // Initial and reward changes skip stacking and tween the label at once; rewards also punch
        // the icon.
        if (type == ChangeSoftCurrencyType.initial || type == ChangeSoftCurrencyType.reward)
        {
            if (type == ChangeSoftCurrencyType.reward)
            {
                PunchCurrencyIcon(softCurrencyIcon.rectTransform);
            }
            UpdateSoftCurrencyValue();
        }
        else if (!changeCreditsStacks.ContainsKey(type)) //new stack
        {
            // First change of this type: both timestamps are set to now and isStack is false, so
            // the stack flushes after 1.25 s unless another change arrives.
            changeCreditsStacks.Add(type, new ChangeCreditsStack(Time.realtimeSinceStartup, amount));
        }
        else //edit stack
        {
            // ChangeCreditsStack is a class, so edits made through this reference change the entry
            // stored in the dictionary.
            var stack = changeCreditsStacks[type];
            // Marking the stack and moving the session timestamp makes it wait 5 s from this
            // change.
            stack.isStack = true;
            stack.sessionTimeStamp = Time.realtimeSinceStartup;
            // Two operands of the same sign whose sum flips sign show that the int total has
            // wrapped. For example, a stack of 2,147,483,000 plus 1,000 wraps to a negative
            // number, so the amount is logged and dropped instead of being added.
            if (stack.value > 0 && amount > 0 && stack.value + amount <= 0)
            {
                Log.DoWarning(DebugPriority.High, "Overflowon stack (stack: " + stack.value + ", amount: " + amount + ", total: " + (amount + stack.value) + ") Not adding " + amount);
            }
            else if (stack.value < 0 && amount < 0 && stack.value + amount >= 0)
            {
                Log.DoWarning(DebugPriority.High, "Underflow on stack (stack: " + stack.value + ", amount: " + amount + ", total: " + (amount + stack.value) + ") Not adding " + amount);
            }
            else
            {
                stack.value += amount;
            }
        }
    }

    //Updates the soft currency stacks
    private void UpdateCreditsIndicators()
    {
        float currentRealtime = Time.realtimeSinceStartup;

        // Keys are collected here and removed after the loop because a Dictionary cannot be
        // changed while it is being enumerated.
        List<ChangeSoftCurrencyType> itemsToRemove = new List<ChangeSoftCurrencyType>();

        foreach (var entry in changeCreditsStacks)
        {
            var stack = entry.Value;

            if (currentRealtime - stack.startTimeStamp > maxStackLifetime || currentRealtime - stack.sessionTimeStamp > (stack.isStack ? waitWhileStacking : waitForStartStacking))
            {
                // The tween targets the inventory's current total, so the label also takes in
                // changes from other pending stacks; the sound uses only this stack's net value.
                UpdateSoftCurrencyValue();
                PlayCurrencySound(stack.value);
                itemsToRemove.Add(entry.Key);
            }
        }

        foreach (var key in itemsToRemove)
        {
            changeCreditsStacks.Remove(key);
        }
    }
    private void UpdateSoftCurrencyValue()
    {
        if (softCurrencyTween != null)
        {
            softCurrencyTween.Kill();
        }

        // Tweens from the displayed value to the balance over one second. The setter rounds each
        // step, so a tween cut short leaves a whole number on screen for the next tween to start
        // from.
        softCurrencyTween = DOTween.To(SetSoftCurrencyText, softCurrencyValue, AMCore.Instance.inventoryData.SoftCurrency, 1f).SetEase(Ease.OutSine);
    }
    private void UpdateHardCurrencyValue()
    {
        if (hardCurrencyTween != null)
        {
            hardCurrencyTween.Kill();
        }

        hardCurrencyTween = DOTween.To(SetHardCurrencText, hardCurrencyValue, AMCore.Instance.inventoryData.HardCurrency, 1f).SetEase(Ease.OutSine);
    }

    //Set the text according to number and color
    private void SetSoftCurrencyText(float value)
    {
        softCurrencyValue = Mathf.RoundToInt(value);

        // Groups thousands and shows no decimals; for example, 1234567 becomes 1,234,567 under a
        // culture that groups with commas. A negative balance switches the label to the negative
        // colour.
        softCurrencyText.text = string.Format("{0:#,##0}", softCurrencyValue);
        softCurrencyText.color = softCurrencyValue < 0 ? negativeSoftCurrencyColor : positiveSoftCurrencyColor;
    }
    private void SetHardCurrencText(float value)
    {
        hardCurrencyValue = Mathf.RoundToInt(value);

        hardCurrencyText.text = string.Format("{0:#,##0}", hardCurrencyValue);
    }

    //Adds a punch to the currency icon
    private void PunchCurrencyIcon(RectTransform rectTr)
    {
        // Kills any running punch and resets the scale first, so repeated punches do not build on
        // an already enlarged icon.
        rectTr.transform.DOKill();

        rectTr.transform.localScale = Vector3.one;
        rectTr.transform.DOPunchScale(Vector3.one * .5f, .5f);
    }

    /// <summary>
    /// The pending net soft-currency change for one change type, with the time it began and the
    /// time of its latest change.
    /// </summary>
    private class ChangeCreditsStack
    {
        public float startTimeStamp;
        public float sessionTimeStamp;
        public bool isStack = false;
        public int value;

        public ChangeCreditsStack(float startTimeStamp, int startValue)
        {
            // Both timestamps start equal, so a new stack's quiet time and its lifetime are both
            // measured from its first change.
            this.startTimeStamp = sessionTimeStamp = startTimeStamp;
            this.value = startValue;
        }
    }
}
