/*
 * Holds the WorldEventManager, looked up once through GameObjectHelper.FindHiddenObjectOfType at
 * construction.
 */
using UnityEngine;

namespace JalteVex.RALTAVEL.AMCore {
    public class WorldEventsGroup {
        public WorldEventManager manager; 

        public WorldEventsGroup()
        {
            manager = GameObjectHelper.FindHiddenObjectOfType<WorldEventManager>();
        }
    }
}
