/*
 * Collects the three debug view components, each looked up once through
 * GameObjectHelper.FindHiddenObjectOfType when the group is constructed and exposed as a public
 * field.
 */
using UnityEngine;

namespace JalteVex.RALTAVEL.AMCore {
    public class ViewsGroup {

        public GameTimeDebugView gameTimeDebugView;
        public AirplanesDebugView airplanesDebugView;
        public PassengersDebugView passengersDebugView;

        public ViewsGroup() {
            gameTimeDebugView = GameObjectHelper.FindHiddenObjectOfType<GameTimeDebugView>();
            airplanesDebugView = GameObjectHelper.FindHiddenObjectOfType<AirplanesDebugView>();
            passengersDebugView = GameObjectHelper.FindHiddenObjectOfType<PassengersDebugView>();
        }
    }

}
