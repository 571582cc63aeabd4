/*
 * Collects the world and airport controller and camera/audio components into one object for
 * AMCore. Each field is filled once by GameObjectHelper.FindHiddenObjectOfType during construction
 * and is not updated afterwards.
 */
using UnityEngine;

namespace JalteVex.RALTAVEL.AMCore
{
	public class ControllersGroup
    {
        public AirportsController airports;
        public AirportEntityController airportEntities;
        public AirplanesController airplanes;
        public PassengersController passengers;
		public WorldCameraController worldCamera;
		public AirportCameraController airportCamera;
        public WorldAudioController worldAudio;
        public AirportAudioController airportAudio;

        /// <summary>
        /// AMCore.Init builds a new group on each run, so after SetDirty these lookups are repeated
        /// and the new group replaces the old one.
        /// </summary>
        public ControllersGroup()
        {
            this.airports = GameObjectHelper.FindHiddenObjectOfType<AirportsController>();
            this.airportEntities = GameObjectHelper.FindHiddenObjectOfType<AirportEntityController>();
            this.airplanes = GameObjectHelper.FindHiddenObjectOfType<AirplanesController>();
            this.passengers = GameObjectHelper.FindHiddenObjectOfType<PassengersController>();
			this.worldCamera = GameObjectHelper.FindHiddenObjectOfType<WorldCameraController>();
			this.airportCamera = GameObjectHelper.FindHiddenObjectOfType<AirportCameraController>();
            this.worldAudio = GameObjectHelper.FindHiddenObjectOfType<WorldAudioController>();
            this.airportAudio = GameObjectHelper.FindHiddenObjectOfType<AirportAudioController>();
        }
    }
}
