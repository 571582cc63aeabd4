/*
 * Defines tutorial steps that the tutorial manager drives through ITutorialStep. DictionaryKey
 * names the text, BalloonPosition places the bubble, and Initialize runs when the step becomes
 * current. IsCompleted is polled every frame, IsSkippable lets a background tap advance, and
 * OnComplete runs when the step is left. Most steps here complete as soon as a given view or
 * settings tab is no longer showing, so they end when the player closes what the step explains.
 * ZoomStep instead measures camera zoom from its start, and HelpStep never completes by itself.
 */
using UnityEngine;

public class ConnectionInspectorManageStep : ITutorialStep {
    public ConnectionInspectorManageStep() { }

    public string DictionaryKey { get { return "ConnectionInspectorManage"; } }

    public void Initialize() {
    }
    public TutorialBalloonPosition BalloonPosition() {
        return TutorialBalloonPosition.Middle;
    }
    public bool IsCompleted() {
        // Completes once the connection inspector closes. If the inspector is already closed when
        // the step starts, it completes on the next polled frame.
        return !AMCore.Instance.UI.ConnectionInspectorView.IsShowing;
    }
    public bool IsSkippable() {
        return true;
    }
    public void OnComplete() {
    }
}

public class ConnectionInspectorTicketPricesStep : ITutorialStep {
    public ConnectionInspectorTicketPricesStep() { }

    public string DictionaryKey { get { return "ConnectionInspectorTicketPrices"; } }

    public void Initialize() {
    }
    public TutorialBalloonPosition BalloonPosition() {
        return TutorialBalloonPosition.Middle;
    }
    public bool IsCompleted() {
        return !AMCore.Instance.UI.ConnectionInspectorView.IsShowing;
    }
    public bool IsSkippable() {
        return true;
    }
    public void OnComplete() {
    }
}

public class GiftingTabViewStep : ITutorialStep {
    public GiftingTabViewStep() { }

    public string DictionaryKey { get { return "FirstGift"; } }

    public void Initialize() {
    }
    public TutorialBalloonPosition BalloonPosition() {
        return TutorialBalloonPosition.Middle;
    }
    public bool IsCompleted() {
        // Having no open tab counts as leaving the gift tab.
        if(AMCore.Instance.UI.SettingsView.currentTab == null) {
            return true;
        }

        // Any other tab also completes the step; only an open GiftSettingsTab keeps it running.
        if(!(AMCore.Instance.UI.SettingsView.currentTab is GiftSettingsTab)) {
            return true;
        }

        return false;
    }
    public bool IsSkippable() {
        return true;
    }
    public void OnComplete() {
    }
}

public class HardCurrencyShopStep : ITutorialStep {
    public HardCurrencyShopStep() { }

    public string DictionaryKey { get { return "DiamondShopNoReminder"; } }

    public void Initialize() {
    }

    public TutorialBalloonPosition BalloonPosition() {
        return TutorialBalloonPosition.Bottom;
    }

    public bool IsCompleted() {
        if (!AMCore.Instance.UI.SpecialShopView.IsShowing) {
            return true;
        }

        return false;
    }

    public bool IsSkippable() {
        return true;
    }

    public void OnComplete() {
        // Asks for notification permissions once this step ends, but only when a
        // LocalNotificationHelper exists in the loaded scene.
        LocalNotificationHelper notificationHelper = Object.FindObjectOfType<LocalNotificationHelper>();
        if(notificationHelper != null) {
            notificationHelper.AskAllPermissions();
        }
    }
}
public class HelpStep : ITutorialStep {
    public HelpStep() { }

    public string DictionaryKey { get { return "Help"; } }

    public void Initialize() {
    }
    public TutorialBalloonPosition BalloonPosition() {
        return TutorialBalloonPosition.Bottom;
    }
    public bool IsCompleted() {
        // Never completes through polling, so the step ends only when it is skipped, which
        // IsSkippable allows.
        return false;
    }
    public bool IsSkippable() {
        return true;
    }
    public void OnComplete() {
    }
}

public class ProfileTabViewStep : ITutorialStep {
    public ProfileTabViewStep() { }

    public string DictionaryKey { get { return "Profile"; } }

    public void Initialize() {
    }
    public TutorialBalloonPosition BalloonPosition() {
        return TutorialBalloonPosition.Bottom;
    }
    public bool IsCompleted() {
        if(AMCore.Instance.UI.SettingsView.currentTab == null) {
            return true;
        }

        // Only an open ProfileSettingsTab keeps the step running; any other tab, or none,
        // completes it.
        if(!(AMCore.Instance.UI.SettingsView.currentTab is ProfileSettingsTab)) {
            return true;
        }

        return false;
    }
    public bool IsSkippable() {
        return true;
    }
    public void OnComplete() {
    }
}

public class StatisticsViewStep : ITutorialStep {
    public StatisticsViewStep() { }

    public string DictionaryKey { get { return "StatsView"; } }

    public void Initialize() {
    }

    public TutorialBalloonPosition BalloonPosition() {
        return TutorialBalloonPosition.Bottom;
    }

    public bool IsCompleted() {
        // Completes once the statistics view is closed.
        return !AMCore.Instance.UI.StatisticsView.IsShowing;
    }

    public bool IsSkippable() {
        return true;
    }

    public void OnComplete() {
    }
}

public class ZoomStep : ITutorialStep {
    public ZoomStep() { }

    public string DictionaryKey { get { return "Zoom"; } }

    /// <summary>
    /// Captured in Initialize so that progress is measured from where the camera was when the step
    /// began.
    /// </summary>
    private float InitZoomDistance; 
    private float RequiredZoomDistance = 20f;

    public void Initialize() {
        InitZoomDistance = AMCore.Instance.controllers.worldCamera.zoomDistance;
    }

    public TutorialBalloonPosition BalloonPosition() {
        return TutorialBalloonPosition.Bottom;
    }

    public bool IsCompleted() {
        // Zooming in or out both count: starting at 50, going above 70 or below 30 completes the
        // step, while exactly 70 does not.
        return Mathf.Abs(AMCore.Instance.controllers.worldCamera.zoomDistance - InitZoomDistance) > RequiredZoomDistance;
    }

    public bool IsSkippable() {
        // Not skippable, so a background tap does nothing and the player must actually zoom.
        return false;
    }

    public void OnComplete() {
    }
}
