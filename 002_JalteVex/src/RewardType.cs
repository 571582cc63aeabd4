/// <summary>
/// What a Reward gives; the meaning of its identifier depends on this type.
/// </summary>
public enum RewardType
{
    none,
    airplaneUnlock,
    airplaneInventory,
    airport,
    era,
    softCurrency,
    hardCurrency,
    softCurrencyAdReward
}
