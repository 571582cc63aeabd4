/// <summary>
/// The floors of the store that are unlocked as the player goes on.
/// </summary>
public enum UnlockableFloorType
{
    SpecialShop
}
