/// <summary>
/// Where a purchase was made; Local is a purchase handled inside the game.
/// </summary>
public enum StoreProvider
{
    Apple,
    Google,
    Local
}
