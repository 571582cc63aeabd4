/*
 * Runs the settings screen. Awake finds the tabs, gives each one a button through Buttons, hooks
 * the trading and world events, then hides the view. Show pauses game time, hides the HUD and the
 * airport inspector, opens the profile tab and listens for the Android back button; Hide undoes
 * each of these. Tab switching goes through ShowTab, which picks tabs by exact runtime type. The
 * gift tab's badge follows the count of trading transactions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BRAROZA;

public class SettingsView : BaseView
{
    [SerializeField]
    Button CloseButton;
    [SerializeField]
    SettingsButtonsView Buttons;

    BaseSettingsTab[] allTabs;

    void Start()
    {
    }

    [SerializeField]
    GameObject settingsWindowContainer;

    /// <inheritdoc cref="IView.Show"/>
    public override void Show()
    {
        base.Show();
        // Returning when the view is already active keeps GameTime.Pause and the back-button
        // subscription from happening twice.
        if (gameObject.activeSelf) return;
        gameObject.SetActive(true);

        GameTime.Pause();

        // Deactivate the UI
        AMCore.Instance.UI.HudView.gameObject.SetActive(false);
        AMCore.Instance.UI.AirportInspectorView.gameObject.SetActive(false);

        ShowTab(typeof(ProfileSettingsTab));

        AMCore.Instance.UI.OnAndroidBackButtonPressed += OnAndroidBackButtonPressed;
    }

    /// <summary>
    /// Updates the notification badge with the amount of tasks that need attention.
    /// </summary>
    public void UpdateNotifications(int amount)
    {
        SetNotifications(typeof(GiftSettingsTab), amount);
        AMCore.Instance.UI.HudView.CurrencyView.SetNotifyIconVisibility(amount);
    }

    public void UpdateNotifications()
    {
        // Recounts the trading transactions and forwards the count to both the gift tab badge and
        // the HUD icon.
        int notifAmount = DalneRix.Instance.socialNetworkingManager.socialTradingManager.Transactions().Count;

        UpdateNotifications(notifAmount);
    }

    public void SetActualSettingsWindowVisibility(bool visible)
    {
        settingsWindowContainer.SetActive(visible);
    }

    /// <inheritdoc cref="IView.Hide"/>
    public override void Hide()
    {
        base.Hide();
        // An already hidden view has nothing to undo, so time is not resumed and the handler is
        // not removed again.
        if (!gameObject.activeSelf) return;

        // reactivate the UI
        AMCore.Instance.UI.HudView.gameObject.SetActive(true);
        AMCore.Instance.UI.AirportInspectorView.gameObject.SetActive(true);

        gameObject.SetActive(false);
        GameTime.Resume();
        AMCore.Instance.UI.OnAndroidBackButtonPressed -= OnAndroidBackButtonPressed;
    }

    void Awake()
    {
        Log.Do(DebugPriority.LOW, "SettingsView Awake");

        // Gather all the tabs we have, and deactivate them.
        allTabs = gameObject.GetComponentsInChildren<BaseSettingsTab>();
        foreach (BaseSettingsTab tab in allTabs)
        {
            tab.gameObject.SetActive(false);
            AddButtonForTab(tab);
            tab.Button.SetNormal();
        }

        // Each event binds whichever UpdateNotifications overload matches its delegate signature.
        DalneRix.Instance.socialNetworkingManager.socialTradingManager.OnTransactionsUpdated += UpdateNotifications;
        DalneRix.Instance.socialNetworkingManager.socialTradingManager.OnTransactionsAmountUpdated += UpdateNotifications;
        AMCore.Instance.worldPopulator.OnWorldPopulated += OnWorldPopulated;

        CloseButton.onClick.AddListener(OnCloseButtonClicked);

        // Awake runs on an active object, so this Hide passes its check, turns the HUD back on and
        // deactivates the view until Show is called.
        Hide();
    }

    void OnWorldPopulated(object sender)
    {
        // Unsubscribing first makes the handler act on the first populated world only.
        AMCore.Instance.worldPopulator.OnWorldPopulated -= OnWorldPopulated;

        Log.Do(DebugPriority.LOW, "[SettingsView] OnWorldPopulated - Send AutoLogin event.");

        // Send Gigya Autologin event.
        if (!Application.isEditor)
        {
            DalneRix.Instance.socialNetworkingManager.Gigya.sendGigyaEvent(GigyaEventTypes.AutoLogin);
        }
        else
        {
            Log.DoWarning(DebugPriority.LOW, "[SettingsView] Will not autologin in EDITOR.");
        }
    }

    void OnDestroy()
    {
        // OnWorldPopulated unsubscribes itself, so only the trading handlers are removed here.
        if (DalneRix.Instance.socialNetworkingManager != null)
        {
            DalneRix.Instance.socialNetworkingManager.socialTradingManager.OnTransactionsUpdated -= UpdateNotifications;
            DalneRix.Instance.socialNetworkingManager.socialTradingManager.OnTransactionsAmountUpdated -= UpdateNotifications;
        }
    }

    void AddButtonForTab(BaseSettingsTab tab)
    {
        SettingsTabButton button = Buttons.NewButton();
        button.SetLabel(tab.DisplayName);
        // The lambda captures this tab, so each button opens its own tab's type.
        button.AddListener(() => ShowTab(tab.GetType()));
        button.SetNotificationAmount(0);
        tab.Button = button;
    }

    void OnAndroidBackButtonPressed()
    {
        // Check if all the views are allowed to close
        var canClose = true;

        // Closes only when every open view is this one or the airport inspector and no popup is
        // showing; any other view or popup blocks the back button.
        foreach (var view in AMCore.Instance.UI.OpenedViews)
        {
            if (view.GetType() != typeof(SettingsView) && view.GetType() != typeof(AirportInspectorView))
            {
                canClose = false;
            }
        }

        if (AMCore.Instance.UI.PopupContainerView.ArePopupsOpen)
        {
            canClose = false;
        }

        if (canClose)
        {
            Hide();
        }
    }

    void OnCloseButtonClicked()
    {
        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
        Hide();
    }

    public BaseSettingsTab currentTab;
    /// <summary>
    /// Opens every tab of exactly this type, even one already open, and closes any other open tab.
    /// An unmatched type closes them all and leaves currentTab as it was.
    /// </summary>
    void ShowTab(Type type)
    {
        foreach (BaseSettingsTab tab in allTabs)
        {
            if (tab.GetType() == type)
            {
                tab.Open();
                currentTab = tab;
            }
            else if (tab.IsOpen)
            {
                tab.Close();
            }
        }

        DalneRix.Instance.simpleAudioManager.Play(AEAudioChannel.sharedLayers, "GenericButton");
    }

    /// <summary>
    /// Matches the exact runtime type, so a subclass of the given tab type gets no badge.
    /// </summary>
    void SetNotifications(Type type, int amount)
    {
        foreach (BaseSettingsTab tab in allTabs)
        {
            if (tab.GetType() == type)
            {
                tab.Button.SetNotificationAmount(amount);
            }
        }
    }
}
