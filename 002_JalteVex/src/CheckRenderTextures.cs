/*
 * Debug tool that lists every RenderTexture Unity holds in memory. Start launches a coroutine that
 * refreshes the shared renderTextures array at the end of every frame. After one second it binds a
 * new screen-sized target, refreshes the array and logs each texture's name, creation state and
 * size. While the debug GUI flag is on, OnGUI draws the screen-sized textures as tiles.
 */
using UnityEngine;
using System.Collections;
using BRAROZA;

public class CheckRenderTextures : MonoBehaviour
{

	RenderTexture[] renderTextures;

	IEnumerator Start() 
	{
		StartCoroutine(waitForEndOfFrame());
		yield return new WaitForSeconds(1);
		yield return new WaitForEndOfFrame();
		// trying to cause unity to create my shadow depth black texture. Tried rendering a quad, didn't work.
		Graphics.SetRenderTarget(new RenderTexture(Screen.width, Screen.height, 0));
		CollectRenderTextures();


		Log.Do(DebugPriority.Log, "CheckRenderTextures: " + renderTextures.Length);
		foreach (RenderTexture texture in renderTextures)
		{
			Log.Do(DebugPriority.Log, "\t" + texture.name + ", " + texture.IsCreated() + ", w: " + texture.width + ", h: " + texture.height);
		}
	}
	
	IEnumerator waitForEndOfFrame()
	{
		while(true)
		{
			yield return new WaitForEndOfFrame();
			CollectRenderTextures();
		}
	}

	private void CollectRenderTextures()
	{
		renderTextures = (RenderTexture[])Resources.FindObjectsOfTypeAll(typeof(RenderTexture));
	}

	void OnGUI () 
	{
		if (!DalneRix.Instance.debugMaster.ShowOnGUI)
		{
			return;
		}
		if (renderTextures == null)
			return;
		GUI.depth = -1000000;
		int x = 0, y = 0;
		int i = renderTextures.Length;
		// Walks the array from the last entry down to index 0. Textures whose size differs from
		// the screen are skipped.
		while (--i > -1)
		{
			if (renderTextures[i].width != Screen.width || renderTextures[i].height != Screen.height)
			{
			}
			else
			{
				Graphics.DrawTexture (new Rect (x, y, 2 * 64, 2 * 64), renderTextures[i]);
				// The stride of 130 px leaves a 2 px gap. A row wraps only once x passes
				// Screen.width, so the last tile in a row can run past the right edge.
				x += 2 * 65;
				if (x > Screen.width)
				{
					x = 0;
					y += 2 * 65;
				}
			}
		}
	}
}
