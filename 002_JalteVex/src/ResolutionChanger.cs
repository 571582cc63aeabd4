/*
 * Sets the frame rate and keeps the screen awake on load. On Android it then rescales the
 * resolution into the AESystemSpecs target range and shows the splash screen. A resize delays the
 * splash by waitFrames frames, while no resize shows it at once. Resolution details are kept in
 * fields for the debug overlay.
 */
using UnityEngine;
using System.Collections;

public class ResolutionChanger : MonoBehaviour
{
	int originalWidth;
	int originalHeight;
	float highestRatio;
	string scaling = "No scaling";


	public bool isResized = false;

	public int waitFrames = 15;
	
	public bool drawDebug = true; 

	void Awake()
	{
		Application.targetFrameRate = AESystemSpecs.targetFrameRate;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

	}
	
	/// <summary>
	/// Waiting two end-of-frames lets the scene's Start methods, including SplashScreen's, run
	/// before displaySplashImage uses the path they set.
	/// </summary>
	IEnumerator Start()
	{
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
       
		if (ChangeScreenResolution())
		{
            // Screen.SetResolution takes effect later rather than at once, so the splash waits
            // waitFrames frames.
            StartCoroutine(DisplaySplashScreenAfter(waitFrames));
                 
        }
        else
        {
            GameObject.Find("SplashScreen").GetComponent<SplashScreen>().displaySplashImage();
        }
		
		// With drawDebug set, the object survives scene loads so the overlay stays visible.
		if (drawDebug)
		{
			DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Only Android is changed, and a screen below the minimum supported size is left alone. Above
    /// the maximum target, the smaller ratio is used so both sides fit: 2560x1440 against a
    /// 1920x1080 maximum gives min(0.75, 0.75) = 0.75. Below the minimum target, the larger ratio
    /// is used so both sides reach it.
    /// </summary>
    bool ChangeScreenResolution()
    {
		Resolution currentResolution = Screen.currentResolution;
		originalHeight = currentResolution.height;
		originalWidth = currentResolution.width;

        if (Application.platform == RuntimePlatform.Android)
        {
			if(currentResolution.width < AESystemSpecs.minSupportWidth || currentResolution.height < AESystemSpecs.minSupportHeight)
			{
                isResized = false;
			}
			else if(currentResolution.width > AESystemSpecs.maxTargetWidth || currentResolution.height > AESystemSpecs.maxTargetHeight)
            {
                highestRatio = Mathf.Min((float)AESystemSpecs.maxTargetWidth / (float)currentResolution.width, (float)AESystemSpecs.maxTargetHeight / (float)currentResolution.height);
               
                ResizeToRatio(highestRatio);
            }
			else if(currentResolution.width < AESystemSpecs.minTargetWidth || currentResolution.height < AESystemSpecs.minTargetHeight)
            {
                highestRatio = Mathf.Max((float)AESystemSpecs.minTargetWidth/(float)currentResolution.width, (float)AESystemSpecs.minTargetHeight/(float)currentResolution.height);

				ResizeToRatio(highestRatio);
            }
        }
        return isResized;
    }

	/// <summary>
	/// Scales by the highestRatio field, which ChangeScreenResolution sets just before each call.
	/// The int cast truncates, so 1000 x 0.75 gives 750, and 1001 x 0.75 also gives 750.
	/// </summary>
	void ResizeToRatio(float ratio)
	{
		Resolution currentResolution = Screen.currentResolution;
		
		int scaledWidth = (int)(currentResolution.width * highestRatio);
		int scaledHeight = (int)(currentResolution.height * highestRatio);

		scaling = "scaling to: " + scaledWidth + " - " + scaledHeight;
        
        Screen.SetResolution(scaledWidth , scaledHeight, true);

		isResized = true;
	}

	
    void OnGUI()
    {
        if (!DalneRix.Instance.debugMaster.ShowOnGUI)
        {
            return;
        }

        if (drawDebug && isResized)
        {
            GUI.depth = -100000;
            GUI.Label(new Rect(Screen.width / 2, 50, 200, 200), "Origional res: " + originalWidth + " - " + originalHeight);
            GUI.Label(new Rect(Screen.width / 2, 100, 200, 200), "Current screen size: " + Screen.width + " - " + Screen.height);

            GUI.Label(new Rect(Screen.width / 2, 150, 200, 200), "Ratio: " + highestRatio + " scaling mode: " + scaling);
        }
    }

	private IEnumerator LoadMainMenuAfter(int waitFrames)
	{
		// The pre-decrement makes the loop yield exactly waitFrames times: 15 yields 15 times, and
		// 0 does not yield at all.
		while (--waitFrames > -1)
		{
			yield return new WaitForEndOfFrame();
		}
		
		DalneRix.Instance.sceneTransitionManager.GotoMainMenu(false);
	}

    private IEnumerator DisplaySplashScreenAfter(int waitFrames)
    {
        while (--waitFrames > -1)
        {
            yield return new WaitForEndOfFrame();
        }
        GameObject.Find("SplashScreen").GetComponent<SplashScreen>().displaySplashImage();
    }
}
