/*
 * Holds inspector toggles for debug features and, each frame, opens the SRDebugger panel when a
 * three-finger downward swipe is seen, but only while BuildParameters.EnableSRDebugger is on. The
 * swipe is tracked by adding the first touch's vertical movement to distanceDown, which resets
 * whenever the gesture breaks off. When detectingLeaks is set, OnGUI draws resource-inspection
 * buttons on top of the screen, and DebugResources logs how many loaded objects of each type
 * exist.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;
using BRAROZA;


public class DebugMaster : UniqueMonoBehaviour
{
    public bool ShowOnGUI = true;
    public bool LocalIapTesting = true;
    public bool LocalGiftTesting = true;
    public bool ShowTutorialScreensOnce = true;
    public bool showGigyaNativeLogs = false;
    public bool BluesquareEnableSpoofDetection = true;
    public bool AutoplayerEnabled = true;
    public bool EnableObjectiveSkipping;
    public bool UnlockEverything;
    public bool LocalVideoAdTesting;
    public SystemLanguage EditorLanguage = SystemLanguage.Dutch;
    public bool BluesquaremanagerDebugPanel;

    /// <summary>
    /// Threshold in screen pixels. Unity's screen y grows upward, so a downward drag gives negative
    /// deltas: frame deltas of -4, -4 and -3 sum to -11, which passes -10 on the third frame.
    /// </summary>
    float distanceToOpen = -10f;


    private void Update()
	{
        // With the flag off, the gesture is never checked and distanceDown keeps its last value.
        if (!BuildParameters.EnableSRDebugger)
        {
            return;
        }

	    if (DetectThreeFingerSwipeDown())
	    {
	        SRDebug.Instance.ShowDebugPanel();
        }
	}

	/// <summary>
	/// Method detects a three-finger-swipe-down gesture and returns true.
	/// </summary>
	/// <returns>true, if detected, false otherwise</returns>
	private bool DetectThreeFingerSwipeDown()
	{
	    if (Input.touchCount == 3 && !SRDebug.Instance.IsDebugPanelVisible)
        {
            // Only the first touch's movement is summed; the other two fingers only need to be
            // touching.
            Touch t = Input.GetTouch(0);
	        distanceDown += t.deltaPosition.y;

	        if (distanceDown < distanceToOpen)
	        {
	            // Resetting here means a second open needs a new swipe of the full distance.
	            distanceDown = 0;
	            return true;
	        }
	    }
	    else
	    {
	        // Any frame with other than three touches, or with the panel already open, restarts
	        // the sum, so the swipe must be one unbroken gesture.
	        distanceDown = 0;
        }

	    return false;
	}
    
    bool detectingLeaks;
    float distanceDown;

    private void OnGUI() {
        // The flag is read through DalneRix.Instance.debugMaster rather than this instance, so
        // that object's setting decides.
        if(!DalneRix.Instance.debugMaster.ShowOnGUI) { return; }

        if(detectingLeaks) {
            // A lower GUI.depth draws later, so these buttons appear above other OnGUI content.
            GUI.depth = -10000000;
		 
            // Each button is 250x20 with its top-left corner at the screen centre, and the
            // following buttons sit 20 and 40 pixels lower.
            if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 2, 250, 20), "Debug resources")) {
                DebugResources();
            }
            if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 2 + 20, 250, 20), "Get garbage")) {
                System.GC.Collect(System.GC.MaxGeneration, GCCollectionMode.Forced);
            }
            if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 2 + 40, 250, 20), "Do otherCleanup")) {
                Resources.UnloadUnusedAssets();
            }
        }
    }

    private void DebugResources() {
        string info = "Resources loaded: \n";
        // The "All" line counts every UnityEngine.Object, so it already includes the per-type
        // counts below, and the lines overlap rather than add up.
        info += "All " + FindObjectsOfType(typeof(UnityEngine.Object)).Length + "\n";
        info += "Textures " + FindObjectsOfType(typeof(Texture)).Length + "\n";
        info += "AudioClips " + FindObjectsOfType(typeof(AudioClip)).Length + "\n";
        info += "Meshes " + FindObjectsOfType(typeof(Mesh)).Length + "\n";
        info += "Materials " + FindObjectsOfType(typeof(Material)).Length + "\n";
        info += "GameObjects " + FindObjectsOfType(typeof(GameObject)).Length + "\n";
        info += "Components " + FindObjectsOfType(typeof(Component)).Length + "\n";

		BRAROZA.Log.DoError(BRAROZA.DebugPriority.High, info);
    }

    public float averageRenderText;
}
