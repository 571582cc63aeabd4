using System;
using UnityEngine;

namespace RALTAVEL.BlueSquare
{
	/// <summary>
	/// A point on the earth in degrees (latitude north positive, longitude east positive), as the
	/// location service reports it.
	/// </summary>
	[Serializable]
	public struct GpsLocation
	{
		public float latitude;

		public float longitude;

		public static readonly GpsLocation zero = new GpsLocation(0f, 0f);

		public GpsLocation(float latitude, float longitude)
		{
			this.latitude = latitude;
			this.longitude = longitude;
		}

		public static bool operator ==(GpsLocation a, GpsLocation b)
		{
			return a.latitude == b.latitude && a.longitude == b.longitude;
		}

		public static bool operator !=(GpsLocation a, GpsLocation b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return obj is GpsLocation && this == (GpsLocation)obj;
		}

		public override int GetHashCode()
		{
			return latitude.GetHashCode() ^ (longitude.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return "(" + latitude + ", " + longitude + ")";
		}
	}

	/// <summary>
	/// How far from a check-in area's centre a check-in counts; BlueSquareHelper gives the
	/// distance for each value.
	/// </summary>
	public enum GpsRange
	{
		cityLarge
	}
}
