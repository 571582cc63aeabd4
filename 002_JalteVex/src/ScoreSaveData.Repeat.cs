/*
 * Serializable save record for scores, login dates, completed action strings, a user ID and four
 * integer buffers. GetIncludedTypes returns the extra types to hand to a serializer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScoreSaveData
{
	public List<ScoreData> scores = new List<ScoreData>();

	public List<DateTime> loginDates = new List<DateTime>();

	public List<string> actionlist = new List<string>();

	public string userID = string.Empty;

	public int passengerBuffer;

	public int moneyBuffer;

	public int hoopsBuffer;

	public int buildingBuffer;

	public static Type[] GetIncludedTypes()
	{
		return new Type[]
		{
			typeof(ScoreData),
			typeof(ScoreDataType),
			typeof(DateTime)
		};
	}
}
