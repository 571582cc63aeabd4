/*
 * Debug overlay with buttons that start, stop, pause and resume game time, and a slider for its
 * time scale. Two hotkeys are also handled in OnGUI: F6 cycles the current era and F7 adds each
 * airplane type that has art available to the inventory. All of it runs only while the debug flag
 * is on.
 */
using UnityEngine;
using System;
using BRAROZA;


public class GameTimeDebugView : MonoBehaviour 
{
    public bool Expanded = false;
    public Rect size = new Rect(0f, 100f , 425f, 100f);
    //---------------------------------------------------------------------------------------------

    private void OnGUI() 
    {
        if (!DalneRix.Instance.debugMaster.ShowOnGUI) { return; }

        //---------------------------------
        if (Expanded) { GUI.Box(size, string.Empty); }
        GUILayout.BeginArea(size);
        GUILayout.BeginVertical();
        GUI.color = Color.cyan;
        //---------------------------------
    
        if (GUILayout.Button("Game Time Options (" 
            + (!Expanded ? "Expand" : "Collapse")
            + ")"))
        { Expanded = !Expanded; }
        GUI.color = Color.white;    
        if (Expanded) { DrawGameTimeOptions(); }

        // Keys are handled even while the panel is collapsed; checking for a KeyDown event first
        // limits Input.GetKeyDown to the key events that OnGUI receives.
        if (Event.current.type == EventType.KeyDown)
        {
            if (Input.GetKeyDown(KeyCode.F6))
            {
                // Wraps past the last era. With three era values and current 2, i becomes 3, which
                // is not below the count, so it returns to 0. This treats Era values as numbered 0
                // to count-1.
                int i = (int)AMCore.Instance.gameLayerManager.CurrentEra;
                i++;
                if (i >= Enum.GetValues(typeof(Era)).Length)
                    i = 0;

                AMCore.Instance.gameLayerManager.CurrentEra = (Era)i;

                Log.Do(DebugPriority.High, "Era Switched to " + AMCore.Instance.gameLayerManager.CurrentEra);
            }
            if (Input.GetKeyDown(KeyCode.F7))
            {
                foreach (AirplaneSharedInfo planeInfo in AMCore.Instance.libraries.sharedInfo.AirplanesSharedInfo)
                {
                    // Types without art are skipped.
                    if (planeInfo.ArtAvailable)
                    {
                        AMCore.Instance.inventoryData.AddAirplane(planeInfo.Key);
                    }
                }

                Log.Do(DebugPriority.High, "All planes added");
            }
        }
        
        GUILayout.EndVertical();    
        GUILayout.EndArea();
    }
    //---------------------------------------------------------------------------------------------
        
    private void DrawGameTimeOptions()
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Start Time"))                     { GameTime.Start(); }
        if (GUILayout.Button("Stop Time"))                      { GameTime.Stop(); }
        if (GUILayout.Button("Pause Time"))                     { GameTime.Pause(); }
        if (GUILayout.Button("Resume Time"))                    { GameTime.Resume(); }  
        GUILayout.EndHorizontal();


        GUILayout.Space(10f);

        GUILayout.BeginHorizontal();
        GUILayout.Label("GameTime.TimeScale: " + GameTime.TimeScale, GUILayout.Width(200f));
        // The slider range is 1 to 100, so the scale is never set below 1 from here. The value is
        // rounded with precision 1 and applied on every GUI event, even when it has not changed.
        GameTime.SetTimeScale(
            MathHelper.RoundWithPrecision(GUILayout.HorizontalSlider(GameTime.TimeScale, 1f, 100f), 1));
        GUILayout.EndHorizontal();
    }
    //---------------------------------------------------------------------------------------------
}
