/*
 * Wraps static calls into a Java-side binding class through Unity's JNI bridge, so game code can
 * drive login, logout, opt-in, friend lookup, wall posts, user id and auto-login. _gigyaInit must
 * run first, because it creates the shared gigyaBinding handle that every other wrapper calls
 * through, and it does nothing in the editor. Each wrapper forwards its arguments under the same
 * Java method name, passes booleans as strings via boolConverter, and turns any exception into a
 * logged message instead of letting it reach the caller.
 */
using BRAROZA;
using UnityEngine;

public class AndroidBinding {

    //====================================================================================================================//

    private static AndroidJavaClass gigyaBinding;
    private static AndroidJavaClass QRDownloadBinging;

    //====================================================================================================================//

    public static void _gigyaInit(string applicationId, bool doLogs) {
        // The editor has no Java runtime, so the method returns early and gigyaBinding stays null.
        // Later wrapper calls then throw on the null handle and end up in their catch blocks as
        // warnings.
        if(Application.isEditor) {
            return;
        }

        try {
            using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using(AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                    // Logging is switched before the init call so the Java side's initialisation
                    // already runs with the requested log setting.
                    gigyaBinding = new AndroidJavaClass("nl.jaltevex.binding.GigyaBinding");
                    gigyaBinding.CallStatic("_gigyaSetLogs", boolConverter(doLogs));
                    gigyaBinding.CallStatic("_gigyaInit", applicationId);
                }
            }
        } catch(System.Exception e) {
            // Init failure is logged at high priority with message and stack trace, unlike the
            // medium-priority warnings of the other wrappers. Depending on which call threw,
            // gigyaBinding may be null or may be set without a finished init.
            Log.DoError(DebugPriority.High, e.Message + e.StackTrace, null);
        }
    }

    //====================================================================================================================//

    public static void _gigyaLogin(string loginProvider, string loginTitle) {
        try {
            // Both strings are forwarded unchanged. If _gigyaInit has not set gigyaBinding, the
            // null access throws and is caught below.
            gigyaBinding.CallStatic("_gigyaLogin", loginProvider, loginTitle);
        } catch(System.Exception e) {
            Log.DoWarning(DebugPriority.Medium, "[GIGYABINDING] Could not LOGIN (reason: " + e.Message + ")", null);
        }
    }

    //====================================================================================================================//

    public static void _gigyaLogout() {
        try {
            gigyaBinding.CallStatic("_gigyaLogout");
        } catch(System.Exception e) {
            Log.DoWarning(DebugPriority.Medium, "[GIGYABINDING] Could not LOGOUT (reason: " + e.Message + ")", null);
        }
    }

    //====================================================================================================================//

    public static void _gigyaSetOptIn(bool optin) {
        try {
            // The flag crosses as a string, e.g. false becomes "false", the same form
            // _gigyaSetLogs receives.
            gigyaBinding.CallStatic("_gigyaSetOptIn", boolConverter(optin));
        } catch(System.Exception e) {
            Log.DoWarning(DebugPriority.Medium, "[GIGYABINDING] Could not SET OPT-IN (reason: " + e.Message + ")", null);
        }
    }

    //====================================================================================================================//

    public static void _gigyaGetFriends(bool isSiteUser) {
        try {
            gigyaBinding.CallStatic("_gigyaGetFriends", boolConverter(isSiteUser));
        } catch(System.Exception e) {
            Log.DoWarning(DebugPriority.Medium, "[GIGYABINDING] Could GET FRIENDS (reason: " + e.Message + ")", null);
        }
    }

    //====================================================================================================================//

    public static void _gigyaWallPost(string title, string description, string userMessage, string subtitle, string linkback, string actionLink, string mediaSrc, string mediaHref, string mediaType) {
        try {
            // All nine strings are passed positionally, so their order here must match the Java
            // method's parameter order.
            gigyaBinding.CallStatic("_gigyaWallPost", title, description, userMessage, subtitle, linkback, actionLink, mediaSrc, mediaHref, mediaType);
        } catch(System.Exception e) {
            Log.DoWarning(DebugPriority.Medium, "[GIGYABINDING] Could not WALLPOST (reason: " + e.Message + ")", null);
        }
    }

    //====================================================================================================================//

    public static void _gigyaSetUid(string uid) {

        try {
            gigyaBinding.CallStatic("_gigyaSetUid", uid);
        } catch(System.Exception e) {
            Log.DoWarning(DebugPriority.Medium, "[GIGYABINDING] Could not SET ID (reason: " + e.Message + ")", null);
        }
    }

    //====================================================================================================================//

    public static void _gigyaAutoLogin() {
        try {
            gigyaBinding.CallStatic("_gigyaAutoLogin");
        } catch(System.Exception e) {
            Log.DoWarning(DebugPriority.Medium, "[GIGYABINDING] Could not AUTOLOGIN (reason: " + e.Message + ")", null);
        }
    }

    //====================================================================================================================//

    private static string boolConverter(bool inBool) {
        // Returns the literal strings "true" or "false", so the Java side receives a string
        // argument rather than a boolean.
        return inBool ? "true" : "false";
    }
}
