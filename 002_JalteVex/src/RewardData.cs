using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Display text plus rewards for one completed objective; the flags decide whether the player
/// confirms, sees, or skips the reward screen.
/// </summary>
public class RewardData
{
    public string title = DictionaryDeserializer.GetText("RewardDataTitle");    // the description below it
    public Reward[] rewards;                    // optionally multiple rewards are unlocked
    public string body;                         // the box with text
    public string subtitle;                     // the second bigger title

    public bool isVisible;                      // reward has to be confirmed
    public bool isSecret;                       // rewards will be unclickable and kept secret
    public bool giveAll;                        // rewards will be unlocked without any user input

    public RewardData(Reward[] rewards, bool isVisible = false, bool isSecret=false, bool giveAll=false, string title=null, string body=null, string subtitle=null)
    {
        this.rewards = rewards; // at least one reward

        if (title != null) this.title = title;
        if (body != null) this.body = body;
        if (subtitle != null) this.subtitle = subtitle;

        this.isVisible = isVisible;
        this.isSecret = isSecret;

        this.giveAll = giveAll;
    }

    public void AddReward(Reward reward)
    {
        Reward[] newRewards = new Reward[rewards.Length + 1];
        // Copies existing rewards to index 1 onward so the new reward comes first. Throws if
        // rewards is null.
        rewards.CopyTo(newRewards, 1);
        newRewards[0] = reward;
        rewards = newRewards;
    }
}
