/// <summary>
/// Static access point for build settings, which resolves one parameter object lazily and caches
/// it. The first read of Parameters creates a ProductionBuildParameters and stores it in the
/// private field. Later reads return that same instance, so in this code the values always come
/// from ProductionBuildParameters. Each static property forwards to the matching member of that
/// instance, so callers never construct or pick a parameter class themselves.
/// UseDevelopmentGameServices forwards to the member spelled UseDevelopentGameServices.
/// BUILD_NUMBER and BUNDLE_VERSION are compile-time constants and do not depend on the parameter
/// instance.
/// </summary>
public static class BuildParameters
{
    public const int BUILD_NUMBER = 164;
    public const string BUNDLE_VERSION = "1.0.1";

    #region Fetching

    private static BaseBuildParameters parameters;

    public static BaseBuildParameters Parameters
    {
        get
        {
            if (parameters == null)
            {
                parameters = new ProductionBuildParameters();
            }
            return parameters;
        }
    }
    #endregion

    //read from the production build parameter file
    public static string BuildParametersName
    {
        get { return Parameters.BuildParametersName; }
    }

    public static bool DebugBuild
    {
        get { return Parameters.DebugBuild; }
    }

    public static bool EnableSRDebugger
    {
        get { return Parameters.EnableSRDebugger; }
    }

    public static string AndroidIAPIdentifierPrefix
    {
        get { return Parameters.AndroidIAPIdentifierPrefix; }
    }

    public static string IOSIAPIdentifierPrefix
    {
        get { return Parameters.IOSIAPIdentifierPrefix; }
    }

    public static string AndroidBundleIdentifier
    {
        get { return Parameters.AndroidBundleIdentifier; }
    }

    public static string IOSBundleIdentifier
    {
        get { return Parameters.IOSBundleIdentifier; }
    }

    public static string IOSTeamId
    {
        get { return Parameters.IOSTeamId; }
    }

    public static string IOSCodeSignIdentity
    {
        get { return Parameters.IOSCodeSignIdentity; }
    }

    public static string FacebookId
    {
        get { return Parameters.FacebookId; }
    }

    public static string FacebookDisplayName
    {
        get { return Parameters.FacebookDisplayName; }
    }

    public static string FacebookLink
    {
        get { return Parameters.FacebookLink; }
    }

    public static string RALTAVELPicturesUrl
    {
        get { return Parameters.RALTAVELPicturesUrl; }
    }

    public static string GigyaAPIKey
    {
        get { return Parameters.GigyaAPIKey; }
    }

    public static string AppsFlyerKey
    {
        get { return Parameters.AppsFlyerKey; }
    }

    public static string BackendURL
    {
        get { return Parameters.BackendURL; }
    }

    public static string GooglePlayPublicKey
    {
        get { return Parameters.GooglePlayPublicKey; }
    }

    public static string IOSAppStoreId
    {
        get { return Parameters.IOSAppStoreId; }
    }

    public static bool UseDevelopmentGameServices
    {
        get { return Parameters.UseDevelopentGameServices; }
    }

    public static string GPGSAppID
    {
        get { return Parameters.GPGSAppID; }
    }

    public static bool UseDeltaDNADevEnvironment
    {
        get { return Parameters.UseDeltaDNADevEnvironment; }
    }
}
