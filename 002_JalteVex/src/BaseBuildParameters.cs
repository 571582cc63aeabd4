/// <summary>
/// One subclass per build configuration. BuildParameters exposes the chosen subclass to the rest of
/// the game.
/// </summary>
public abstract class BaseBuildParameters
{
    /// <summary>
    ///     This is the name to identify your build.
    /// </summary>
    public abstract string BuildParametersName { get; }
    /// <summary>
    ///     This tells if the build will be a debug build or a release build.
    /// </summary>
    public abstract bool DebugBuild { get; }
    /// <summary>
    ///     Enables the DEBUG window on screen when the application builds
    /// </summary>
    public abstract bool EnableSRDebugger { get; }
    /// <summary>
    ///     Determines which secrets in GPG should be used for sign in. When true, the development secrets will be used and
    ///     only those that have access to the Development ID. Otherwise you're logged in as a production user and achievements
    ///     will be rewarded.
    /// </summary>
    public abstract bool UseDevelopentGameServices { get; }
    /// <summary>
    ///     The Game Play Server app identifier (this should match with whatever you created in the Developer Console)
    /// </summary>
    public abstract string GPGSAppID { get; }
    /// <summary>
    ///     Identifier prefix for the in-app-payment. This is different than the android bundle identifier
    /// </summary>
    public abstract string AndroidIAPIdentifierPrefix { get; }
    /// <summary>
    ///     Identifier prefix for the in-app-payment. This is different than the ios bundle identifier
    /// </summary>
    public abstract string IOSIAPIdentifierPrefix { get; }
    /// <summary>
    ///     Bundle idenfitier for the Andriod target.
    /// </summary>
    public abstract string AndroidBundleIdentifier { get; }
    /// <summary>
    ///     Bundle idenfitier for the iOs target.
    /// </summary>
    public abstract string IOSBundleIdentifier { get; }
    /// <summary>
    ///     Team identifier required to codesign and provision the ios application.
    /// </summary>
    public abstract string IOSTeamId { get; }
    /// <summary>
    ///     The name of the code sign identity (usually the name of the developer, but you can find it in the xcode organizer)
    /// </summary>
    public abstract string IOSCodeSignIdentity { get; }
    /// <summary>
    ///     The facebook application identifier.
    /// </summary>
    public abstract string FacebookId { get; }
    /// <summary>
    ///     The display name for facebook, used when prompting facebook login.
    /// </summary>
    public abstract string FacebookDisplayName { get; }
    /// <summary>
    ///     Facebook link
    /// </summary>
    public abstract string FacebookLink { get; }
    /// <summary>
    ///     the RALTAVEL picture app URL
    /// </summary>
    public abstract string RALTAVELPicturesUrl { get; }
    /// <summary>
    ///     Gigya API key for social communication (do not put secret here!).
    /// </summary>
    public abstract string GigyaAPIKey { get; }
    /// <summary>
    ///     The AppsFlyer key for attribution/promotion
    /// </summary>
    public abstract string AppsFlyerKey { get; }
    /// <summary>
    ///     Backend URL for social network communication.
    /// </summary>
    public abstract string BackendURL { get; }
    /// <summary>
    ///     Public key for IAP verification
    /// </summary>
    public abstract string GooglePlayPublicKey { get; }
    /// <summary>
    ///     iOS App Store Id
    /// </summary>
    public abstract string IOSAppStoreId { get; }
    /// <summary>
    ///     Determine which deltaDNA environment to use: DEV or Production
    /// </summary>
    public abstract bool UseDeltaDNADevEnvironment { get; }
}
