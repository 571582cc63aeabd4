// The game names these Unity namespaces in `using` lines only (SocialPlatforms, Analytics, Purchasing). A namespace
// exists in an assembly only through a type in it, so each gets one small internal placeholder type.
namespace UnityEngine.SocialPlatforms { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Analytics { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Purchasing { internal static class NamespacePlaceholder { } }
