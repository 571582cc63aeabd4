/*
 * Debug overlay listing passenger world objects: either all passengers in the world or those held
 * by one selected airplane, airport or airport entity. The public Show methods, called for example
 * from the airplanes view, set exactly one selection and clear the others, and DrawGUI picks what
 * to draw from whichever is set. Queues are grouped by passenger state into collapsible lists that
 * share one open key. drawPassengersList skips rows outside the scroll view, using row tops
 * remembered from an earlier repaint.
 */
using UnityEngine;
using System.Collections.Generic;
using BRAROZA;

public class PassengersDebugView : MonoBehaviour
{
    public bool Expanded = false;
    public Rect size = new Rect(0f, 100f, 425f, 500f);
    private AirplaneWO selectedAirplane = null;
    private AirportWO selectedAirport = null;
    private AirportEntityWO selectedAirportEntity = null;
    private Vector2 scrollPos = Vector2.zero;
    /// <summary>
    /// Key of the one list group that is open; null shows only the unlabeled all-passengers list.
    /// Matching is by text, so the same state in airport, terminal and gate queues opens in all of
    /// them at once.
    /// </summary>
    private string visableKey = null;
    /// <summary>
    /// Content-space top of each open list, indexed by listIndex in drawing order and filled during
    /// Repaint for later passes.
    /// </summary>
    private List<float> listTops = new List<float>();
    /// <summary>
    /// Advanced once per open list, so the slots line up as long as the same lists open in the same
    /// order.
    /// </summary>
    private int listIndex = 0;

    //-----------------------------------------------

    public void ShowAirplanePassengers(AirplaneWO airplane)
    {
        selectedAirplane = airplane;
        selectedAirport = null;
        selectedAirportEntity = null;
    }
    
    public void ShowAirportPassengers(AirportWO airport)
    {
        selectedAirplane = null;
        selectedAirport = airport;
        selectedAirportEntity = null;
    }

    public void ShowAirportEntityPassengers(AirportEntityWO airportEntity)
    {
        Log.DoWarning(DebugPriority.Low, "ShowAirportEntityPassengers");

        selectedAirplane = null;
        selectedAirport = null;
        selectedAirportEntity = airportEntity;
    }
    //---------------------------------------------------------------------------------------------

    private void OnGUI()
    {
        if (!DalneRix.Instance.debugMaster.ShowOnGUI) { return; }

        DrawGUI();
    }

    private void DrawGUI()
    {
        // Must restart at 0 on each pass so each open list reads the same listTops slot as before.
        listIndex = 0;
        if (Expanded)
        {
            GUI.Box(size, string.Empty);
        }
        GUILayout.BeginArea(size);

        GUILayout.BeginVertical();


        WorldData wd = AMCore.Instance.worldData;

        // The title follows the selection; because the Show methods set only one at a time, at
        // most one of these branches applies.
        string passengersVisableKey = "All world passengers";
        if (selectedAirplane != null)
        { passengersVisableKey = "Airplane \"" + selectedAirplane.mySharedInfo.Key.ToString() + " (" + selectedAirplane.ID + ")" + "\" passengers"; }
        if (selectedAirport != null)
        { passengersVisableKey = "Airport \"" +   selectedAirport.FullName + " (" + selectedAirport.ID +")" + "\" passengers"; }
        if (selectedAirportEntity != null)
        { passengersVisableKey = "Airport Entity \"" + selectedAirportEntity.ID + "\" passengers"; }

        GUI.color = Color.cyan;
        int gatePassengerSpawnDests = AMCore.Instance.controllers.passengers.spawnDebug_Destinations;
        int gatePassengerNormals = AMCore.Instance.controllers.passengers.spawnDebug_PassengersNormal;
        int gatePassengerTransfer = AMCore.Instance.controllers.passengers.spawnDebug_PassengersTransfer;
        int totalPP = AMCore.Instance.controllers.passengers.spawnDebug_PP;
        float ms = MathHelper.RoundWithPrecision(AMCore.Instance.controllers.passengers.StateUpdateMS, 2);
        if (GUILayout.Button(passengersVisableKey
            + " (" + (!Expanded ? "Expand" : "Collapse")
            + ") ( gates: " + gatePassengerSpawnDests
            + ", new Normal: " + gatePassengerNormals
            + ", new Transfer: " + gatePassengerTransfer
            + ", total pp: " + totalPP
            + ", WO's: " + wd.passengers.Count + " in " + ms + " ms!)"))
        { Expanded = !Expanded; }
        GUI.color = Color.white; 
        if (Expanded)
        {
            // Reset Filter Button
            if (selectedAirplane != null || selectedAirport != null || selectedAirportEntity != null)
            {
                if (GUILayout.Button("Show all Passenger Units"))
                {
                    selectedAirplane = null;
                    selectedAirport = null;
                    selectedAirportEntity = null;
                    // Clearing visableKey makes the all-passengers list visible again, since that
                    // list is drawn with a null key.
                    visableKey = null;
                }
            }

            if (selectedAirplane != null)
            {
                scrollPos = GUILayout.BeginScrollView(scrollPos);
                DrawPassengersQueue(selectedAirplane.airplanePassengers);
                GUILayout.EndScrollView();
            }
            else if (selectedAirport != null)
            {
                scrollPos = GUILayout.BeginScrollView(scrollPos);
                DrawPassengersQueue(selectedAirport.airportPassengers);
                // The airport view nests terminal and gate queues below the airport's own queue,
                // indenting each level by 20 px.
                foreach (TerminalWO terminal in selectedAirport.Terminals)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Space(20);
                    GUILayout.BeginVertical();
                    GUILayout.Box("Terminal " + terminal.ID);
                    DrawPassengersQueue(terminal.terminalPassengers);
                    foreach (GateWO gate in terminal.Gates)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Space(20);
                        GUILayout.BeginVertical();
                        GUILayout.Box("Gate " + gate.ID);
                        DrawPassengersQueue(gate.gatePassengers);
                        GUILayout.EndVertical();
                        GUILayout.EndHorizontal();
                    }
                    GUILayout.EndVertical();
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndScrollView();
            }
            else if (selectedAirportEntity as IPassengersQueueWO is IPassengersQueueWO)
            {
                scrollPos = GUILayout.BeginScrollView(scrollPos);
                DrawPassengersQueue((selectedAirportEntity as IPassengersQueueWO).GetPassengersQueue());
                GUILayout.EndScrollView();
            }
            else
            {
                scrollPos = GUILayout.BeginScrollView(scrollPos);
                DrawAllPassengers();
                GUILayout.EndScrollView();
            }


        }

        GUILayout.EndVertical();    
        GUILayout.EndArea();    
    }
    //---------------------------------------------------------------------------------------------
    
    private void DrawPassengersQueue(PassengersQueue queue)
    {
        if (queue == null) { return; }

        // Groups the queue by PassengerState; each group becomes one collapsible list titled with
        // its state.
        Dictionary<PassengerState, List<PassengerWO>> sorted = WorldObjectHelper.GetSortedList(queue.GetList(), true);
        foreach (var pair in sorted)
        {
            this.drawPassengersList("State: " + pair.Key.ToString(), pair.Value);                       
        }
    }
    //---------------------------------------------------------------------------------------------

    private void DrawAllPassengers()
    {
        // With a null key no header button is drawn, and the list shows only while visableKey is
        // null.
        this.drawPassengersList(null, AMCore.Instance.worldData.passengers);
    }
    #region DRAW FUNCTIONS

    private void drawPassengersList(string Key, List<PassengerWO> List)
    {      
        float xWidth = 100f;

        GUILayout.BeginVertical();

        // The header count sums UnitSize, so passengers of sizes 1, 2 and 2 show as 5.
        if (Key != null && Key != string.Empty)
        {
            int count = 0;
            foreach (PassengerWO passenger in List)
            { count += passenger.UnitSize; }

        
            if (GUILayout.Button(Key + " (" + count + ")", GUILayout.Height(20f)))
            {   
                // Clicking the open group closes it; clicking another group opens that one
                // instead.
                visableKey = visableKey == Key ? null : Key;                
            }
        }

        if (Key == visableKey)
        {
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            // This 30 px space is the last rect read below; its yMax in the scroll content marks
            // where the rows start.
            GUILayout.Space(30);
            // Grows the cache on first use of a slot, starting at 0 until a Repaint records the
            // real top.
            if (listTops.Count <= listIndex) { listTops.Add(0f); }
            float listTop = listTops[listIndex];
            // Layout rects are final only during Repaint, so the top is stored then and read on
            // later passes.
            if (Event.current.type == EventType.Repaint)
            { listTops[listIndex] = GUILayoutUtility.GetLastRect().yMax; }
            listIndex++;
            GUI.skin.label.alignment = TextAnchor.MiddleLeft;
            for (int i = 0; i < List.Count; i++)
            {
                PassengerWO passenger = List[i];
                // Rows are taken as 20 px tall. A row is skipped when its top lies above the
                // scroll position or its bottom lies more than size.height+50 below it. With
                // listTop 100 and scrollPos.y 300, row 5 spans -100 to -80 and is skipped, while
                // row 10 spans 0 to 20 and is drawn.
                if ((listTop + i * 20) - scrollPos.y < 0 || (listTop + (i + 1) * 20) - scrollPos.y > size.height+50)
                {
                    // Empty space of the same height keeps the scroll content size unchanged for
                    // skipped rows.
                    GUILayout.Space(20);
                    continue;
                }
                GUILayout.BeginHorizontal(GUILayout.Height(20f));
                // Clones are cyan if transfer and blue otherwise; other passengers are green if
                // transfer and white otherwise.
                if (passenger.isClone)
                {
                    GUI.color = passenger.IsTransfer ? Color.cyan : Color.blue;
                }
                else
                {
                    GUI.color = passenger.IsTransfer ? Color.green : Color.white;
                }

                GUILayout.Label("(" + passenger.ID + "->" + passenger.DestinationKey + ") @" + GetParentInfo(passenger) + " PU: " + passenger.UnitSize, GUILayout.Width(260));
                GUILayout.Box(string.Empty, GUILayout.Width(10));
                GUILayout.Space(4);
                GUILayout.Label(passenger.State.ToString(), GUILayout.Width(xWidth));
                GUI.enabled = false;
                GUILayout.HorizontalSlider(passenger.StatePosition, 0f, 1f);                
                GUI.enabled = true;
                GUILayout.Label(" :-) " + MathHelper.RoundWithPrecision(passenger.Happiness, 2) + "% lt: " + MathHelper.RoundWithPrecision(passenger.LifeTime, 2), GUILayout.Width(75));
                GUILayout.EndHorizontal();
                // Transfer passengers get a second line listing their visited airport keys in
                // order.
                if (passenger.IsTransfer)
                {
                    GUILayout.BeginHorizontal(GUILayout.Height(20f));
                    GUILayout.Space(100);
                    string airports = string.Empty;
                    foreach (string key in passenger.VisitedAirports)
                    { airports += " - " + key; }
                    GUILayout.Label("Visited Airports: " + airports);
                    GUILayout.EndHorizontal();
          
                }
                GUI.color = Color.white;
            }           
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();
    
    }
    //---------------------------------------------------------------------------------------------
    #endregion DRAW FUNCTIONS

    private string GetParentInfo(PassengerWO passenger)
    {
        // Returns empty when the passenger has no parent or the parent's type matches none of the
        // branches. The branches are tested in order, so a parent matching more than one type gets
        // the first label.
        string result = string.Empty;
        WorldObject parentWO = passenger.Parent;
        if (parentWO != null)
        {
            if (parentWO is AirportWO)
            {
                result = result + string.Empty + (parentWO as AirportWO).Key;
            }
            else if (parentWO is AirplaneWO)
            {           

                result = result + "plane( " + (parentWO as AirplaneWO).Key.ToString() + ") @ " + (parentWO as AirplaneWO).CurrentAirportKey + " ->"+ (parentWO as AirplaneWO).CurrentDestinationKey;
            }
            else if (parentWO is GateWO)
            {
                result = result + "gate(" + parentWO.ID + ") @ " + (parentWO as GateWO).ParentAirportKey;
            }
            else if (parentWO is TerminalWO)
            {
                result = result + "term(" + parentWO.ID + ") @ " + (parentWO as TerminalWO).ParentAirportKey;
            }
            else if (parentWO is AirportEntityWO)
            {
                result = result + "entity(" + parentWO.ID + ") @ " + (parentWO as AirportEntityWO).ParentAirportKey;
            }
        }

        return result;
    }

}
