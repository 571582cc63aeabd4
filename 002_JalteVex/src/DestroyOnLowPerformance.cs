/*
 * Destroys its own GameObject on Awake when the platform watchdog exists and reports that a
 * performance fallback is required.
 */
using UnityEngine;

public class DestroyOnLowPerformance : MonoBehaviour
{

  	// Use this for initialization
	void Awake ()
    {
        if (DalneRix.Instance.platformWatchdog != null &&
            DalneRix.Instance.platformWatchdog.performanceIndex == PlatformPerformanceIndex.fallbackRequired)
        {
            Destroy(gameObject);
        }
    }
}
