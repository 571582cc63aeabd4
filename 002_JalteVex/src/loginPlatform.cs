/// <summary>
/// The social network a Gigya login went through; None until a login.
/// </summary>
public enum loginPlatform
{
    None,
    Facebook,
    GooglePlus,
    Twitter
}
