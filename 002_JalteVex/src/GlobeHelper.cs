using UnityEngine;

/// <summary>
/// Positions and distances on the globe. The game globe is a sphere of radius GlobeRadius
/// (100 units, as AirplaneComponent and PassengerBridge assume) centred on the world origin,
/// with +Y through the north pole and longitude 0 on +Z (longitude = atan2(x, z), as the
/// spherical UV mapping in MaterialHelper). Real distances are in kilometres on the earth.
/// </summary>
public static class GlobeHelper
{
	public const float GlobeRadius = 100f;

	public const float EarthRadiusKm = 6371f;

	// Haul classes by great-circle distance: up to 1500 km short haul, up to 4000 km medium haul,
	// beyond that long haul.
	public const float ShortHaulMaxKm = 1500f;
	public const float MediumHaulMaxKm = 4000f;

	/// <summary>
	/// The airport's point on the surface of the game globe, from its game latitude and longitude
	/// (degrees).
	/// </summary>
	public static Vector3 GetAirportWorldposByLongLat(AirportWO airport)
	{
		float lat = airport.GameLatitude * Mathf.Deg2Rad;
		float lon = airport.GameLongitude * Mathf.Deg2Rad;
		float cosLat = Mathf.Cos(lat);
		return new Vector3(cosLat * Mathf.Sin(lon), Mathf.Sin(lat), cosLat * Mathf.Cos(lon)) * GlobeRadius;
	}

	/// <summary>
	/// The great-circle distance in kilometres between the airports' real coordinates.
	/// </summary>
	public static float CalcRealGlobeDistance(AirportWO from, AirportWO to)
	{
		return CalcRealGlobeDistance(from.RealLatitude, from.RealLongitude, to.RealLatitude, to.RealLongitude);
	}

	/// <summary>
	/// The great-circle distance in kilometres between two real coordinates (degrees).
	/// </summary>
	public static float CalcRealGlobeDistance(float fromLatitude, float fromLongitude, float toLatitude, float toLongitude)
	{
		float lat1 = fromLatitude * Mathf.Deg2Rad;
		float lat2 = toLatitude * Mathf.Deg2Rad;
		float dLat = lat2 - lat1;
		float dLon = (toLongitude - fromLongitude) * Mathf.Deg2Rad;

		// Haversine formula.
		float a = Mathf.Sin(dLat / 2f) * Mathf.Sin(dLat / 2f) + Mathf.Cos(lat1) * Mathf.Cos(lat2) * Mathf.Sin(dLon / 2f) * Mathf.Sin(dLon / 2f);
		a = Mathf.Clamp01(a);
		return EarthRadiusKm * 2f * Mathf.Atan2(Mathf.Sqrt(a), Mathf.Sqrt(1f - a));
	}

	/// <summary>
	/// The distance in world units along the surface of the game globe between the airports.
	/// </summary>
	public static float CalcGameGlobeDistance(AirportWO from, AirportWO to)
	{
		return CalcGameGlobeDistance(from.WorldPosition, to.WorldPosition);
	}

	/// <summary>
	/// The distance in world units along the surface of the game globe between the points
	/// right below the two world positions.
	/// </summary>
	public static float CalcGameGlobeDistance(Vector3 from, Vector3 to)
	{
		return Vector3.Angle(from, to) * Mathf.Deg2Rad * GlobeRadius;
	}

	public static DistanceClassification CalcDistanceClassification(AirportWO from, AirportWO to)
	{
		float distance = CalcRealGlobeDistance(from, to);
		if (distance <= ShortHaulMaxKm)
		{
			return DistanceClassification.shortHaul;
		}
		if (distance <= MediumHaulMaxKm)
		{
			return DistanceClassification.mediumHaul;
		}
		return DistanceClassification.longHaul;
	}
}
