using System;

namespace RALTAVEL.BlueSquare
{
	public static class BlueSquareHelper
	{
		/// <summary>
		/// The player's check-ins are kept in this file under the persistent data path, as XML
		/// encrypted by SerializeAndEncryptHelper.
		/// </summary>
		public const string CheckinsFileName = "PersonalLandmarksXML";

		/// <summary>
		/// Seconds since 1970-01-01 UTC.
		/// </summary>
		public static double GetUnixTimeStamp()
		{
			return PersistenceHelper.GetUnixTimeStamp();
		}

		/// <summary>
		/// The saved check-ins, or null when none have been saved yet.
		/// </summary>
		public static PersonalCheckinData LoadCheckins()
		{
			return SerializeAndEncryptHelper.LoadAndDeserializeXML<PersonalCheckinData>(CheckinsFileName, PersonalCheckinData.GetIncludedTypes());
		}

		public static void SaveCheckins(PersonalCheckinData checkins)
		{
			SerializeAndEncryptHelper.SerializeAndSaveXML<PersonalCheckinData>(checkins, CheckinsFileName, PersonalCheckinData.GetIncludedTypes());
		}

		/// <summary>
		/// The landmark closest to location among those with a check-in area that holds location
		/// (null when location is in none of them). isAvailable tells whether the player can still
		/// check in there, i.e. has not done so before.
		/// </summary>
		public static BlueSquareLandmark GetClosestLandmark(GpsLocation location, BlueSquareLandmarkData landmarks, PersonalCheckinData checkins, ref bool isAvailable)
		{
			isAvailable = false;
			if (landmarks == null || landmarks.landmarks == null)
			{
				return null;
			}

			BlueSquareLandmark closest = null;
			double closestDistance = double.MaxValue;
			foreach (BlueSquareLandmark landmark in landmarks.landmarks)
			{
				if (landmark == null || landmark.checkinAreas == null)
				{
					continue;
				}
				foreach (GpsArea area in landmark.checkinAreas)
				{
					double distance = GetDistanceInMeters(location, area.location);
					if (distance <= GetRangeInMeters(area.range) && distance < closestDistance)
					{
						closest = landmark;
						closestDistance = distance;
					}
				}
			}

			if (closest != null)
			{
				isAvailable = checkins == null || !checkins.Contains(closest);
			}
			return closest;
		}

		/// <summary>
		/// Looks for an installed app that can fake the GPS position (the app list comes from the
		/// platform through UnityUrlPlugin; none off Android). An app counts when its name, in
		/// lower case, is not in blackList.ExceptionAppNames and either equals one of
		/// MatchingAppNames or contains one of ContainingAppWordsCS (the lists are lowered by
		/// BlackListData.ToLower). errorMessage names the first such app.
		/// </summary>
		public static bool CheckGPSSpoofed(BlackListData blackList, out string errorMessage)
		{
			errorMessage = string.Empty;
			string[] appNames = UnityUrlPlugin.Instance.GetURL();
			if (appNames == null || blackList == null)
			{
				return false;
			}

			foreach (string appName in appNames)
			{
				string name = appName.Trim().ToLower();
				if (name.Length == 0 || Contains(blackList.ExceptionAppNames, name))
				{
					continue;
				}

				bool spoofer = Contains(blackList.MatchingAppNames, name);
				if (!spoofer && blackList.ContainingAppWordsCS != null)
				{
					foreach (string word in blackList.ContainingAppWordsCS)
					{
						if (!string.IsNullOrEmpty(word) && name.Contains(word))
						{
							spoofer = true;
							break;
						}
					}
				}

				if (spoofer)
				{
					errorMessage = appName.Trim();
					return true;
				}
			}
			return false;
		}

		static bool Contains(string[] names, string name)
		{
			return names != null && Array.IndexOf(names, name) >= 0;
		}

		static double GetRangeInMeters(GpsRange range)
		{
			switch (range)
			{
				case GpsRange.cityLarge: return 50000.0;
			}
			return 0.0;
		}

		/// <summary>
		/// Great-circle distance (haversine) between two locations.
		/// </summary>
		static double GetDistanceInMeters(GpsLocation a, GpsLocation b)
		{
			return GlobeHelper.CalcRealGlobeDistance(a.latitude, a.longitude, b.latitude, b.longitude) * 1000.0;
		}
	}
}
