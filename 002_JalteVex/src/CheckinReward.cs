/*
 * Serializable record of one landmark's check-in reward (its type, key, amount and text), plus a
 * claimed flag used only at runtime.
 */
using System;

[Serializable]
public class CheckinReward
{
    public string landmarkKey;
	public CheckinRewardType rewardType;
	public string rewardKey;
	public int amount;
	public string rewardText;

    //
    // RUNTIME ONLY
    //

    public bool claimed;

    //
    // Included types
    //

    public static Type[] GetIncludedTypes()
    {
        return new Type[]
        {
            typeof(CheckinRewardType),
        };
    }
}
