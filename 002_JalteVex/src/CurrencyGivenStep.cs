/*
 * Skippable step that opens the reward view with a soft-currency reward, then shows the HUD
 * currency view with its profile icon disabled; it never reports completion itself.
 */
using UnityEngine;

public class CurrencyGivenStep : ITutorialStep 
{
  	public string DictionaryKey
    {
        get { return "GiveCurrency"; }  
    }

    public void Initialize()
    {
			// FindObjectOfType returns null when no active RewardView is in the scene, so the Show
			// call needs one to be present.
			RewardView rewardView = Object.FindObjectOfType<RewardView>();
			// The reward amount is passed as the string "5000".
			Reward currencyReward= new Reward(RewardType.softCurrency, "5000");
			rewardView.Show(currencyReward);
            AMCore.Instance.UI.HudView.CurrencyView.Show();
            AMCore.Instance.UI.HudView.CurrencyView.DisableProfileIcon();
    }

    public TutorialBalloonPosition BalloonPosition()
    {
        return TutorialBalloonPosition.Middle;
    }

    public bool IsCompleted()
    {
        return false;
    }

    public bool IsSkippable()
    {
        return true;
    }

    public void OnComplete()
    {
    }
}
