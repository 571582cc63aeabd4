/*
 * Keeps the user's own check-ins in a versioned array, along with the last known time stamp and
 * location. Add appends a check-in stamped with the current Unix time. The Contains overloads
 * report whether any stored check-in has a given landmark key.
 */
using System;
using UnityEngine;

namespace RALTAVEL.BlueSquare
{
	[Serializable]
	public class PersonalCheckinData
	{
		public int version = 0;

		public double lastKnownTimeStamp = 0.0;

		public GpsLocation lastKnownLocation = GpsLocation.zero;

		public PersonalCheckin[] checkins = new PersonalCheckin[0];

		public void Add(string landmarkKey, GpsLocation personalLocation)
		{
			var checkin = new PersonalCheckin();
			checkin.landmarkKey = landmarkKey;
			checkin.personalLocation = personalLocation;
			checkin.timestamp = BlueSquareHelper.GetUnixTimeStamp();

			// A null array is replaced by an empty one. Each Add then copies into an array one
			// longer, so 3 entries become 4.
			if (checkins == null) checkins = new PersonalCheckin[0];
			Array.Resize(ref checkins, checkins.Length + 1);
			checkins[checkins.Length - 1] = checkin;
		}

		public bool Contains(string landmarkKey)
		{
			if (checkins == null) return false;
			return Array.Find(checkins, item => item.landmarkKey == landmarkKey) != null;
		}

		public bool Contains(BlueSquareLandmark landmark)
		{
			if (checkins == null) return false;
			// The predicate reads landmark.landmarkKey, so a null landmark throws once at least
			// one check-in exists.
			return Array.Find(checkins, item => item.landmarkKey == landmark.landmarkKey) != null;
		}

        //
        // Included Types
        //

        internal static Type[] GetIncludedTypes()
        {
            return new Type[]
            {
                typeof(GpsLocation),
                typeof(PersonalCheckin),
                typeof(PersonalCheckin[]),
            };
        }
    }
}
