/*
 * Debug view that draws the loader's textures for testKeys in rows across the screen. It starts a
 * new row once the running width reaches the screen width, moving down by the tallest texture of
 * the finished row.
 */
using UnityEngine;
using BRAROZA;

public class JitLoadingTester : MonoBehaviour 
{
	public string[] testKeys;
	
	private JITResourceLoader resourceLoader;
	
	void Start () 
	{
		resourceLoader= GetComponentInChildren<JITResourceLoader>();
	}
	
	void Update () {
	
	}

	void OnGUI()
	{
		if(!DalneRix.Instance.debugMaster.ShowOnGUI)
		{
			return;
		}

		if(resourceLoader==null || testKeys == null)	
		{
			return;
		}
	
		int xOffset=0;
		int yOffset=0;
		int yMax= 0;
	
		// Calling GetAssetByKey on every GUI pass refreshes each timestamp, so these textures are
		// not auto-disposed while they are shown.
		foreach(string key in testKeys)
		{
			//just log resource errors	
			Texture2D tex= (Texture2D)resourceLoader.GetAssetByKey(key);

			if(tex==null)
			{
				continue;
			}
	
			Rect scrRect= new Rect(xOffset,yOffset, tex.width,tex.height);
			
			yMax= Mathf.Max(yMax,tex.height);
	
			GUI.DrawTexture(scrRect,tex);
	
			xOffset+= tex.width;
	
			if(xOffset>= Screen.width)
			{
				yOffset+= yMax;
				yMax= 0;
				xOffset=0;
			}
		}
	}
}
