/*
 * Hands out RewardData sets one at a time through a lazily created singleton. giveReward makes a
 * set current or, if one is already current, queues it together with its attached objective ID in
 * two parallel lists. Sets that are not visible are unlocked at once and closed; closing finishes
 * the attached objective and takes the oldest queued set, while visible sets stay current.
 * unlockCurrentRewards sends currency, airport and airplane-unlock rewards to a RewardView for
 * display and unlocks other types directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardManager
{
    public string REWARD_BUTTON_NAME = "BtnReward_";

    public RewardData rewardData;
    private static RewardManager _instance;

    public bool clickAnywhereToContinue = true;
    public bool playerCanRethinkChoice = true;

    /// <summary>
    /// Objective ID that is finished when the current set closes; -1 means none.
    /// </summary>
    private int attachedObjective = -1;

    /// <summary>
    /// Kept in step with attachedObjectiveQueue: entries are added and removed at the same index,
    /// so index 0 of both lists forms the next pair.
    /// </summary>
    private List<RewardData> rewardQueue = new List<RewardData>();
    private List<int> attachedObjectiveQueue = new List<int>();
    
    /// <summary>
    /// Created and initialised on first access; no scene object backs it.
    /// </summary>
    public static RewardManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new RewardManager();
                _instance.init();
            }
            return _instance;
        }
    }

    private void init()
    { 
	}
 
    public void giveReward(RewardData rewardData, int attachedObjective=-1)
    {
        if (this.rewardData == null)
        {
            this.rewardData = rewardData;
            this.attachedObjective = attachedObjective;

            // More than one reward is accepted only for visible or giveAll sets; otherwise an
            // error is logged, nothing is unlocked and the set stays current.
            if (rewardData.rewards.Length > 1 && !rewardData.isVisible && !rewardData.giveAll)
            {
                Utils.LogError("Amount of REWARDS can't be more than 1 when set to INVISIBLE and GIVEALL is FALSE", UtilsLogUser.elvibex);
            }
            else
            {
                if (!rewardData.isVisible)
                {
                    unlockCurrentRewards();
                    OnRewardsClose("autoClose", -1);
                }
            }
        }
        else
        {
            Utils.Log("Reward is put in queue: " + attachedObjective, UtilsLogUser.all);

            rewardQueue.Add(rewardData);
            attachedObjectiveQueue.Add(attachedObjective);
        }
    }

    private void OnRewardsClose(string action, int ID)
    {
        // Each closing set finishes its own attached objective while rewardData is still set,
        // so any reward given from there waits in the queue; getObjectiveByID may return null.
        if (attachedObjective > -1)
        {
            int closedObjective = attachedObjective;
            attachedObjective = -1;
            AMCore.Instance.objectiveManager.getObjectiveByID(closedObjective).setObjectiveDone();
        }

        // Cleared so the giveReward call below takes the non-queue path.
        rewardData = null;

        if (rewardQueue.Count != 0)
        {
            RewardData newRewardData = rewardQueue[0];
            int newAttachedObjective = attachedObjectiveQueue[0];

            rewardQueue.RemoveAt(0);
            attachedObjectiveQueue.RemoveAt(0);

            giveReward(newRewardData, newAttachedObjective);
        }
    }

    /// <summary>
    /// Takes the oldest queued pair, or clears the current set when the queue is empty.
    /// </summary>
    private void checkRewardRow()
    {
        if (rewardQueue.Count != 0)
        {
            RewardData newRewardData = rewardQueue[0];
            int newAttachedObjective = attachedObjectiveQueue[0];

            rewardQueue.RemoveAt(0);
            attachedObjectiveQueue.RemoveAt(0);

            giveReward(newRewardData, newAttachedObjective);
        }
        else
        {
            rewardData = null;
        }
    }

    /// <summary>
    /// With no argument the current set is used, so callers outside the queue, such as
    /// completeAndGotoNext, can pass their own set.
    /// </summary>
    public void unlockCurrentRewards(RewardData rd = null)
    {
        if (rd == null)
        {
            rd = rewardData;
        }

        RewardView rewardView = GameObject.FindObjectOfType<RewardView>();
        for (int i = 0; i < rd.rewards.Length; i++)
        {   
            if ((rd.rewards[i].type == RewardType.airplaneUnlock) || (rd.rewards[i].type == RewardType.airport) || (rd.rewards[i].type == RewardType.hardCurrency) || (rd.rewards[i].type == RewardType.softCurrency))
            {
                // Delays grow with the index so that the rewards appear staggered: the third
                // reward (i = 2) uses 0.1 and 0.2.
                rewardView.Show(rd.rewards[i], i * 0.05f, i * 0.1f);
            }
            else if (rd.rewards[i].type == RewardType.softCurrencyAdReward && AMCore.Instance.inventoryData.HasUnlockedBonusObjectiveReward)
            {
                // The ad bonus is paid only once its ad was watched, once per unlock of the flag.
                AMCore.Instance.inventoryData.HasUnlockedBonusObjectiveReward = false;
                rewardView.Show(rd.rewards[i], i * 0.05f, i * 0.1f);
            }
            else if (rd.rewards[i].type != RewardType.softCurrencyAdReward)
            {
                rd.rewards[i].unlock();
            }
        }
    }
}
