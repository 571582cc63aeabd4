/*
 * Saves a screenshot named by fileName under persistentDataPath when the component starts.
 */
using UnityEngine;

public class CaptureScreenShot : MonoBehaviour
{
	public string fileName = "ScreenShot.PNG";
	void Start() 
	{ 
		Application.CaptureScreenshot (Application.persistentDataPath+"/"+fileName);
	}
}
