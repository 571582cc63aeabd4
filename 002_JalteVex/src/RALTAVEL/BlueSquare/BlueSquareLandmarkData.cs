/*
 * Serializable landmark data: each landmark has a key, a name, a description and several GPS
 * check-in areas. Each area pairs a location with a range. A versioned array holds all the
 * landmarks.
 */
using System;
using UnityEngine;

namespace RALTAVEL.BlueSquare
{
    [Serializable]
    public class GpsArea
    {
        public GpsLocation location;
        public GpsRange range;
    }

    [Serializable]
    public class BlueSquareLandmarkData
	{
		public int version = 0;

		/// <summary>
		/// This array has no default, so it stays null until it is deserialized or assigned.
		/// </summary>
		public BlueSquareLandmark[] landmarks;
	}

	[Serializable]
	public class BlueSquareLandmark
	{
		public string landmarkKey;

		public string name;

		public string description;

		public GpsArea[] checkinAreas;

        //
        // Run time
        //

        public override string ToString()
        {
            return "BlueSquareLandmark [" + landmarkKey + " - " + name + " ]";
        }
	}
}
