// Stand-in for the InternetReachabilityVerifier plugin (MonoBehaviour with Instance and status). It checks no
// captive portal: the status is NetVerified while Application.internetReachability says the network is reachable,
// else Offline. Instance is the one in the scene, or one made on first use when the scene has none.
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status
    {
        Offline,
        PendingVerification,
        Error,
        Mismatch,
        NetVerified
    }

    private static InternetReachabilityVerifier instance;

    public static InternetReachabilityVerifier Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("InternetReachabilityVerifier");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<InternetReachabilityVerifier>();
            }
            return instance;
        }
    }

    public Status status
    {
        get
        {
            return Application.internetReachability == NetworkReachability.NotReachable ? Status.Offline : Status.NetVerified;
        }
    }

    private void Awake()
    {
        if (instance == null) instance = this;
    }
}
