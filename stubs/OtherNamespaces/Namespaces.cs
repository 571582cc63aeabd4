// Stand-ins for outside namespaces that the game only names in `using` lines and uses no type of: BitStrap,
// SimpleJSON, FlurrySDK, Facebook.MiniJSON, GameAnalyticsSDK.Net.MiniJSON. A namespace exists in an assembly only
// through a type, so each holds one empty placeholder type (not part of the real packages).

namespace BitStrap
{
    public static class BitStrapNamespacePlaceholder { }
}

namespace SimpleJSON
{
    public static class SimpleJSONNamespacePlaceholder { }
}

namespace FlurrySDK
{
    public static class FlurrySDKNamespacePlaceholder { }
}

namespace Facebook.MiniJSON
{
    public static class FacebookMiniJSONNamespacePlaceholder { }
}

namespace GameAnalyticsSDK.Net.MiniJSON
{
    public static class GameAnalyticsMiniJSONNamespacePlaceholder { }
}
