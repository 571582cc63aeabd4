/*
 * Loads and shows a full-screen splash image when displaySplashImage is called, then moves to the
 * main menu after splashScreenDelay seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SplashScreen : MonoBehaviour {

	private string imagePath;
	private bool showSplash;
	private float splashScreenDelay = 1.5f;

	private Texture2D splashSc;

	void Start () {
        showSplash = false;
        imagePath = "Textures/GUI/Splash/splash_image" + DictionaryDeserializer.GetImageSuffix();
	}

	void OnGUI()
	{
        if (!DalneRix.Instance.debugMaster.ShowOnGUI)
        {
            return;
        }

        if (showSplash && splashSc != null)
		{
            // ScaleToFit keeps the image's aspect ratio, so it may leave bars on screens of a
            // different shape.
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), splashSc, ScaleMode.ScaleToFit);
        }
	}
	
	/// <summary>
	/// Needs Start to have set imagePath first. A missing image is only logged, and the main menu
	/// still loads after the delay.
	/// </summary>
	public void displaySplashImage()
	{
		splashSc = Resources.Load(imagePath, typeof(Texture2D)) as Texture2D;

		if (splashSc == null)
		{
			BRAROZA.Log.DoError(BRAROZA.DebugPriority.Critical, "Splash image not found! Image path is " + imagePath);
		}

        showSplash = true;
        StartCoroutine(LoadMainMenu());

	}
    
    private IEnumerator LoadMainMenu()
    {
        yield return new WaitForSeconds(splashScreenDelay);
        DalneRix.Instance.sceneTransitionManager.GotoMainMenu(false);
	}
    
}
