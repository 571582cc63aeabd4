/*
 * Opens a Facebook page by first trying the Facebook app URL and, if no application pause arrives
 * within a second, falling back to the web address. The work runs as a coroutine hosted on the
 * social networking manager, and that manager's pause event cancels the fallback.
 */
using BRAROZA;
using UnityEngine;
using System;
using System.Collections;

public class FacebookUrlOpener {

    //====================================================================================================================//

    private bool alreadyOpening = false;
    private string UnableToConnectMessage = DictionaryDeserializer.GetText("URLUnableConnectFacebook");

    //====================================================================================================================//

    public void openUrl(string facebookUrl) {
        string newUrl = facebookUrl.Replace("https://www.facebook.com", "fb://profile");
        if (!alreadyOpening) DalneRix.Instance.socialNetworkingManager.StartCoroutine(OpenFacebookPage(newUrl, facebookUrl));
    }

    //====================================================================================================================//

    public IEnumerator OpenFacebookPage(string facebookApp, string facebookAddress) {
        alreadyOpening = true;
        if (DalneRix.Instance.socialNetworkingManager != null) DalneRix.Instance.socialNetworkingManager.onAppPause += OnApplicationPause;
        try {
            Application.OpenURL(facebookApp);
        } catch {}

        yield return new WaitForSeconds(1.0f);

        try {
            // The flag is still set only if no pause handler ran in the meantime, and in that case
            // the browser address is opened as the fallback.
            if (alreadyOpening) Application.OpenURL(facebookAddress);
        } catch {}
        yield return new WaitForSeconds(1.0f);
        if (alreadyOpening) alreadyOpening = false;
        yield return null;
    }

    //====================================================================================================================//

    void OnApplicationPause() {
        DalneRix.Instance.socialNetworkingManager.StopCoroutine("OpenFacebookPage");
        DalneRix.Instance.socialNetworkingManager.onAppPause -= OnApplicationPause;
        // Clearing the flag makes the running coroutine skip the web fallback and lets openUrl
        // start a new attempt.
        alreadyOpening = false;
        Log.Do(DebugPriority.Low, "OnApplicationPause @ Facebook URL Opener", null);
    }
}
