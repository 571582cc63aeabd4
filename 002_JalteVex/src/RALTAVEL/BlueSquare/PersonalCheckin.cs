using System;
using UnityEngine;

namespace RALTAVEL.BlueSquare
{
	[Serializable]
	public class PersonalCheckin
	{
		/// <summary>
		/// Holds the key of the landmark checked in at.
		/// </summary>
		public string landmarkKey;    // the landmark key

        public GpsLocation personalLocation;    // your actual location; not the landmark!

		/// <summary>
		/// Set from BlueSquareHelper.GetUnixTimeStamp when the check-in is added.
		/// </summary>
		public double timestamp;    // unix timestamp
	}
}
