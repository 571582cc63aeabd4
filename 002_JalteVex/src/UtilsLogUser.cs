/// <summary>
/// Whose messages Utils.Log prints; the name is compared with Utils.CurrentUser.
/// </summary>
public enum UtilsLogUser
{
    all,
    elvibex
}
