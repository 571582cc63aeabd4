using System.Collections.Generic;
using RALTAVEL.BlueSquare;
using UnityEngine;

/// <summary>
/// Turns BlueSquare landmark check-ins into game rewards. Every landmark the player has checked in
/// at whose key names a world airport earns that city; the reward counts as claimed once the airport
/// is marked UnlockedByCheckin, which is saved with the world. Persists like BlueSquareManager.
/// </summary>
public class BlueSquareAEManager : UniqueMonoBehaviour
{
    /// <summary>
    /// City rewards for the checked-in landmarks that are not claimed yet.
    /// </summary>
    public CheckinReward[] GetUnclaimedRewards()
    {
        List<CheckinReward> rewards = new List<CheckinReward>();

        foreach (PersonalCheckin checkin in DalneRix.Instance.blueSquareManager.GetCheckins())
        {
            AirportWO airport = FindAirport(checkin.landmarkKey);
            if (airport == null || airport.UnlockedByCheckin) continue;

            CheckinReward reward = new CheckinReward();
            reward.landmarkKey = checkin.landmarkKey;
            reward.rewardType = CheckinRewardType.city;
            reward.rewardKey = airport.Key;
            reward.amount = 1;
            rewards.Add(reward);
        }

        return rewards.ToArray();
    }

    /// <summary>
    /// Marks the landmark's airport as unlocked by check-in and gives it to the player. amountClaimed
    /// is the number of cities added: 0 when the airport was already owned (it only turns gold).
    /// Returns false when no airport has that key or its reward was claimed before.
    /// </summary>
    public bool ClaimReward_City(string landmarkKey, out int amountClaimed)
    {
        amountClaimed = 0;

        AirportWO airport = FindAirport(landmarkKey);
        if (airport == null || airport.UnlockedByCheckin)
        {
            BRAROZA.Log.DoWarning(BRAROZA.DebugPriority.Medium, "BlueSquareAEManager - ClaimReward_City - nothing to claim for " + landmarkKey);
            return false;
        }

        airport.UnlockedByCheckin = true;
        // The check-in that earns it is kept in the player's encrypted landmarks file.
        DalneRix.Instance.blueSquareManager.Save();

        if (!airport.Owned)
        {
            AMCore.Instance.inventoryData.AddAirport(airport);
            amountClaimed = 1;
        }

        return true;
    }

    private AirportWO FindAirport(string landmarkKey)
    {
        return AMCore.Instance.worldData.airports.Find((AirportWO a) => a.Key == landmarkKey);
    }
}
