/*
 * Collects the globe and airport visualizer components, each looked up once through
 * GameObjectHelper.FindHiddenObjectOfType when the group is built and exposed as a public field.
 */
using UnityEngine;

namespace JalteVex.RALTAVEL.AMCore {
    public class VisualizersGroup
    {
        public AirportIconsView airportIconsView;
        public PassengerConnectionVisualizer passengerConnections;
        public PassengerBoosterVisualizer passengerBooster;
        public GlobeVisualStateHandler globeStateHandler;
        public AirportHighlighter airportHighlighter;
        /// <summary>
        /// GameLayerManager reads worldActivityNotifier from AMCore.Instance.visualizers behind a
        /// null check, so this lookup may come back empty without breaking layer switches.
        /// </summary>
        public WorldActivityNotifier worldActivityNotifier;

        public VisualizersGroup() {
            airportIconsView = GameObjectHelper.FindHiddenObjectOfType<AirportIconsView>();
            passengerConnections = GameObjectHelper.FindHiddenObjectOfType<PassengerConnectionVisualizer>();
            passengerBooster = GameObjectHelper.FindHiddenObjectOfType<PassengerBoosterVisualizer>();
            airportHighlighter = GameObjectHelper.FindHiddenObjectOfType<AirportHighlighter>();
            globeStateHandler = GameObjectHelper.FindHiddenObjectOfType<GlobeVisualStateHandler>();       
            worldActivityNotifier = GameObjectHelper.FindHiddenObjectOfType<WorldActivityNotifier>();      
        }
    }
}
