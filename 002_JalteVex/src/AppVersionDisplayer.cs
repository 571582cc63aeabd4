/*
 * Draws the label text in a fixed-size rectangle anchored to the screen's bottom-right corner, but
 * only while the debug flag is on.
 */
using UnityEngine;

public class AppVersionDisplayer : UniqueMonoBehaviour 
{
    public string label = string.Empty;
    public Vector2 bottomRightOfset = new Vector2(35f, 35f);
    public Vector2 rectSize = new Vector2(400f, 20f);
    //---------------------------------------------------------------------------------------------

    private void OnGUI()
    {
        if (!DalneRix.Instance.debugMaster.ShowOnGUI) { return; }

        // Offsets from the corner: at 1920x1080 with the defaults this gives x 1485 and y 1025.
        Rect r = new Rect(Screen.width - rectSize.x - bottomRightOfset.x, Screen.height - rectSize.y - bottomRightOfset.y, rectSize.x, rectSize.y);
        GUI.Label(r, label);
    }   
    //---------------------------------------------------------------------------------------------
}
