/*
 * Debug overlay that survives scene loads and, when the debug GUI is on, draws a centred box
 * labelled with its size.
 */
using UnityEngine;
using BRAROZA;

public class TestScreenRes : MonoBehaviour
{
    public int width = 960;
    public int height = 540;

	void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	void Update()
	{
	}

	void OnGUI()
	{
		if (!DalneRix.Instance.debugMaster.ShowOnGUI)
		{
			return;
		}
		GUI.depth = -100000;
		// Example: 960 by 540 on a 1920 by 1080 screen starts at (480, 270).
		GUI.Box (new Rect (Screen.width / 2f - width / 2f, Screen.height / 2f - height / 2f, width, height), width + " * " + height);
	}
}
