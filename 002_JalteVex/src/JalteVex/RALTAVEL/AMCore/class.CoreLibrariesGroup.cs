/*
 * Gathers the game's content libraries and prefab pools into two plain holder classes whose
 * constructors fill every field once. LibrariesGroup builds a PrefabPoolsGroup, looks up five
 * library components through GameObjectHelper.FindHiddenObjectOfType and creates its own
 * InterfaceGUILibrary. PrefabPoolsGroup picks its pools out of all PrefabPool components by object
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalteVex.RALTAVEL.AMCore {
    public class LibrariesGroup {

        public PrefabPoolsGroup  prefabs;
        public SharedInfoLibrary sharedInfo;
        public FXLibrary fx;
        public WorldEventLibrary worldEvents;
        public AirportGUILibrary airportGUI;
        public AEStoreLibrary storeLibrary;
        public InterfaceGUILibrary interfaceGUI;

        public LibrariesGroup() {
            prefabs     = new PrefabPoolsGroup();
            sharedInfo  = GameObjectHelper.FindHiddenObjectOfType<SharedInfoLibrary>();
            fx          = GameObjectHelper.FindHiddenObjectOfType<FXLibrary>();
            worldEvents = GameObjectHelper.FindHiddenObjectOfType<WorldEventLibrary>();
            airportGUI  = GameObjectHelper.FindHiddenObjectOfType<AirportGUILibrary>();
            storeLibrary = GameObjectHelper.FindHiddenObjectOfType<AEStoreLibrary>();
            // Unlike the other fields, this one is a new instance rather than a scene lookup.
            interfaceGUI = new InterfaceGUILibrary();
        }
    }

    public class PrefabPoolsGroup {
        public PrefabPool worldAirplanePool;
        public PrefabPool airportAirplanePool;
        public PrefabPool airportVehiclePool;
        public PrefabPool airportEntitiePool;
        public PrefabPool storeAirplanePool;
        public PrefabPool storeMiscPool;

        public PrefabPoolsGroup() {
            // All pools are fetched once and matched by exact name. List.Find yields null for a
            // name with no match, and the first match in list order when several pools share a
            // name.
            var poolList = new List<PrefabPool>(GameObjectHelper.FindHiddenObjectsOfType<PrefabPool>());
            worldAirplanePool = poolList.Find(item => item.name == "WorldAirplanePool");
            airportAirplanePool = poolList.Find(item => item.name == "AirportAirplanePool");
            airportVehiclePool = poolList.Find(item => item.name == "AirportVehiclePool");
            airportEntitiePool = poolList.Find(item => item.name == "AirportEntitiePool");
            storeAirplanePool = poolList.Find(item => item.name == "StoreAirplanePool");
            storeMiscPool = poolList.Find(item => item.name == "StoreMiscPool");
        }
    }
}
