/*
 * Debug overlay, shown only while the shared debug flag is on, that lists every airplane in the
 * world data and lets a tester spawn, advance, inspect, remove or shelve them. OnGUI draws a
 * collapsible header showing the airplane controller's update time and, when expanded, calls
 * DrawAirplanes. DrawAirplanes rebuilds two drop-down label arrays from the current airports and
 * airplane types on each pass. It keeps the picked airport and type in fields across frames and
 * offers the add button only once both are set. Each airplane row links to the passengers debug
 * view and to the airplane controller.
 */
using UnityEngine;

public class AirplanesDebugView : MonoBehaviour 
{
    /// <summary>
    /// Toggled by the header button; while true a backing box is drawn and the airplane panel is
    /// laid out.
    /// </summary>
    public bool Expanded = false;
    private GuiDropDownRenderer aiportDropDown;
    private GuiDropDownRenderer airplaneDropDown;
    private AirportWO targetAirport;
    private AirplaneSharedInfo targetAirplaneInfo;
    public Rect size = new Rect(0f, 100f, 425f, 500f);
    public int maxDropDownItems = 10;
    private Vector2 scrollPosition = Vector2.zero;
    //---------------------------------------------------------------------------------------------

    private void OnGUI()
    {
        if (!DalneRix.Instance.debugMaster.ShowOnGUI) { return; }

        //---------------------------------
        if (Expanded) { GUI.Box(size, string.Empty); }
        GUILayout.BeginArea(size);
        GUILayout.BeginVertical();
        // Cyan applies to the header only and is reset to white right after, so the panel body
        // keeps normal colors.
        GUI.color = Color.cyan;
        //---------------------------------
    
        if (GUILayout.Button("Airplanes in the World ("
            + (!Expanded ? "Expand" : "Collapse")
            + ") (" + AMCore.Instance.controllers.airplanes.StateUpdateMS
            + " ms!)"))
        { Expanded = !Expanded; }
        GUI.color = Color.white;    
        if (Expanded) { DrawAirplanes(); }

        GUILayout.EndVertical();    
        GUILayout.EndArea();    
    }
    //---------------------------------------------------------------------------------------------
        
    private void DrawAirplanes()
    {
        GUILayout.BeginVertical();
        // Drop-downs are created lazily on the first expanded draw and kept, so their selection
        // and caption persist between frames.
        if (aiportDropDown == null)
        {
            aiportDropDown = new GuiDropDownRenderer();
            aiportDropDown.buttonContent = new GUIContent("Target Airport");
        }
        WorldData wd = AMCore.Instance.worldData;
        SharedInfoLibrary sil = AMCore.Instance.libraries.sharedInfo;

        // Labels are rebuilt on every GUI event so they track airports added or removed at
        // runtime; index i of the label array matches index i of wd.airports.
        int currentCount = wd.airports.Count;
        string[] airportlabels = new string[currentCount];

        for (int i = 0; i < currentCount; i++)
        {
            airportlabels[i] = wd.airports[i].FullName;
        }   
        // Draw takes an absolute Rect, not a layout slot: the left half, ending 5 px short of the
        // middle. A true result is treated as a new pick, and its listIndex selects both the
        // caption and the airport.
        if (aiportDropDown.Draw(new Rect(0f, 20f, size.width / 2f - 5, 20), airportlabels, maxDropDownItems))
        {
            aiportDropDown.buttonContent = new GUIContent(airportlabels[aiportDropDown.listIndex]);
            targetAirport = wd.airports[aiportDropDown.listIndex];
        }
        
        if (airplaneDropDown == null)
        {
            airplaneDropDown = new GuiDropDownRenderer();
            airplaneDropDown.buttonContent = new GUIContent("Target Airplane-type");
        }
        currentCount = sil.AirplanesSharedInfo.Count;
        string[] labels = new string[currentCount];
        for (int i = 0; i < currentCount; i++)
        {
            labels[i] = sil.AirplanesSharedInfo[i].Key;
        }   
        // Right half, starting 5 px past the middle; a width of 425 gives x 217.5 and width 207.5.
        if (airplaneDropDown.Draw(new Rect(size.width / 2f + 5, 20f, size.width / 2f -5, 20), labels, maxDropDownItems))
        {
            airplaneDropDown.buttonContent = new GUIContent(labels[airplaneDropDown.listIndex]);
            targetAirplaneInfo = sil.AirplanesSharedInfo[airplaneDropDown.listIndex];
        }
        // Reserves the vertical room taken by the absolutely placed drop-downs, so the next layout
        // element is not drawn under them.
        GUILayout.Space(20f);
        if (targetAirport != null && targetAirplaneInfo != null)
        {
            if (GUILayout.Button("Add " + targetAirplaneInfo.FullName + " @ " + targetAirport.FullName))
            {           
                // The new airplane is placed at the chosen airport by key. Its scene component is
                // attached only in play mode, so outside play mode only the world object exists.
                AirplaneWO newAirplane = AMCore.Instance.controllers.airplanes.CreateNewAirplaneWO(targetAirplaneInfo.Key, -1);
                newAirplane.CurrentAirportKey = targetAirport.Key;
                if (Application.isPlaying)
                {
                    AMCore.Instance.controllers.airplanes.AttachAirplaneComponent(newAirplane, null);
                }
            }
        }       
        else
        {
            GUILayout.Label("Select an Airport and Airplane-type first...");
        }
        GUILayout.EndVertical();
        GUILayout.Space(15);
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        GUILayout.BeginVertical();
        foreach (AirplaneWO airplane in wd.airplanes)
        {
            GUILayout.BeginVertical();
            GUILayout.BeginHorizontal();
            // Changes the shared skin's button alignment, which affects every button drawn
            // afterwards.
            GUI.skin.button.alignment = TextAnchor.MiddleCenter;
            GUI.color = airplane.AirplanesNeedsDropoff ? Color.red : Color.white;
            if (GUILayout.Button(airplane.State.ToString(), GUILayout.Width(75)))
            {
                // Pushes the state progress to its end value of 1.
                airplane.StatePosition = 1f;
            }
            
            if (GUILayout.Button("PU's: " + airplane.airplanePassengers.GetPassengerUnits(), GUILayout.Width(75)))
            {
                AMCore.Instance.views.passengersDebugView.ShowAirplanePassengers(airplane);
            }

            // The disabled slider shows StatePosition as read-only progress between 0 and 1.
            GUI.enabled = false;
            GUILayout.HorizontalSlider(airplane.StatePosition, 0f, 1f);
            GUI.enabled = true;
            GUI.color = Color.red;
            if (GUILayout.Button("X", GUILayout.Width(50)))
            {
                // The component is detached before the world object is removed. Color is reset to
                // white, then the early return ends this pass right after the list has changed.
                AMCore.Instance.controllers.airplanes.DetachAirplaneComponent(airplane);
                AMCore.Instance.controllers.airplanes.RemoveAirplaneWO(airplane);
                GUI.color = Color.white;
                return;
            }
            GUI.color = new Color(1f, 0.5f, 0f);
            if (GUILayout.Button("INV", GUILayout.Width(50)))
            {
                // Same early return, after the airplane is sent to inventory.
                AMCore.Instance.controllers.airplanes.SendAirplaneToInventory(airplane, false, true);
                GUI.color = Color.white;
                return;
            }
            GUI.color = Color.white;
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Space(50);
            // Summary line: type key, ID, health rounded with precision 2, current airport, the
            // destination only when set, and a marker while flying a return trip.
            GUILayout.Label(
                airplane.mySharedInfo.Key
                + " (ID: " + airplane.ID
                + " - Health: " + MathHelper.RoundWithPrecision(airplane.Health, 2)
                + " - @" + airplane.CurrentAirportKey
                + (airplane.CurrentDestinationKey == null ? string.Empty : " -> " + airplane.CurrentDestinationKey)
                + (airplane.isFlyingRetour ? " -isRetour- " : string.Empty)
                + ")"
                );
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();
            GUILayout.Space(15);
        }
        GUILayout.EndVertical();
        GUILayout.EndScrollView();          
    }
    //---------------------------------------------------------------------------------------------
}
