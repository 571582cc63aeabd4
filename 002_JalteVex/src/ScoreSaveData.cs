/*
 * Declares the XML-serialized score save record, a table of count thresholds for each action key,
 * and a lookup table of score content entries with their localized labels. ScoreSaveData is mapped
 * to XML through XmlSerializer attributes. ScoreContent resolves a score identifier to its
 * ScoreContentData and returns null for unknown keys. Both static tables are built when their
 * class is first used, so the GetText labels are fetched once at that point.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using RALTAVEL.BlueSquare;

[Serializable]
[XmlRoot("ScoreSaveData")]
public class ScoreSaveData{
	/// <summary>
	/// In the XML, the scores list becomes a msgArray element holding one ingredient element per
	/// ScoreData, so changing these names stops older XML from filling the list.
	/// </summary>
	[XmlArray("msgArray")]
	[XmlArrayItem("ingredient")]
	public List<ScoreData> scores;
	
	public string userID;

	public int moneyBuffer;
	public int buildingBuffer;
	public int passengerBuffer;
	public int hoopsBuffer;

	public List<DateTime> loginDates;

	/// <summary>
	/// XmlSerializer needs this public parameterless constructor. Both lists start empty rather
	/// than null, while userID stays null until it is set.
	/// </summary>
	public ScoreSaveData(){
		scores = new List<ScoreData> ();

		loginDates = new List<DateTime> ();
	}

	public static Type[] GetIncludedTypes(){
		List<Type> includedTypes = new List<Type>();
		includedTypes.AddRange(	   new	Type[]{	typeof(ScoreSaveData),
												typeof(ScoreData)
											
		});

		return includedTypes.ToArray();
	}
}

public class SyncScoreConversion {

	/// <summary>
	/// Each action key maps to thresholds that rise by factors of ten from 1, with two to five
	/// steps; for example, airports bought uses 1, 10, 100 and 1000.
	/// </summary>
	public static Dictionary<string, int[]> Table = new Dictionary<string, int[]>
	{
		{"action_airports_bought", new int[]{1, 10, 100, 1000}},
		{"action_airplanes_bought", new int[]{1, 10, 100, 1000}},
		{"action_years_unlocked", new int[]{1, 10}},
		{"action_buildings_bought", new int[]{1, 10, 100, 1000}},
		{"action_connections_made", new int[]{1, 10, 100}},
		{"action_passengers_flown", new int[]{1, 10, 100, 1000, 10000}},
	};
}

public class ScoreContent {

	public static string		SCORES_CHECKIN 	=	"bleu_square_checkin";
	public static string		SCORES_BADGE 	=	"badges_received";

	/// <summary>
	/// Every key equals the identifier passed to its entry, and four entries carry null label text.
	/// </summary>
	public static Dictionary <string, ScoreContentData> scoresDataTable =  new Dictionary<string, ScoreContentData> () { 

		{ "airplanes_bought", 			new ScoreContentData(ScoreDataType.action,							"airplanes_bought",			1,		DictionaryDeserializer.GetText("AirplanesBought", true)	)		},
		{ "airports_bought", 			new ScoreContentData(ScoreDataType.action,							"airports_bought",			1,		DictionaryDeserializer.GetText("AirportsBought", true)		)		},
		{ SCORES_BADGE,					new ScoreContentData(ScoreDataType.badge,							SCORES_BADGE,				60,		DictionaryDeserializer.GetText("BadgesReceived", true)		)		},
		{ SCORES_CHECKIN,				new ScoreContentData(ScoreDataType.checkin,							SCORES_CHECKIN,				60,		DictionaryDeserializer.GetText("Checkins", true)		)		},
		{ "buildings_bought",			new ScoreContentData(ScoreDataType.action,							"buildings_bought",			1,		DictionaryDeserializer.GetText("BuildingsBought", true)	)		},
		{ "connections_made", 			new ScoreContentData(ScoreDataType.action,							"connections_made",			1,		DictionaryDeserializer.GetText("ConnectionsMade", true)	)		},
		{ "credits_earned", 			new ScoreContentData(ScoreDataType.action,							"credits_earned",			1,		null																		)    	},
		{ "eras_unlocked", 	 			new ScoreContentData(ScoreDataType.action,							"eras_unlocked",			60,		DictionaryDeserializer.GetText("ErasUnlocked", true)			)		},
		{ "friends_playing", 			new ScoreContentData(ScoreDataType.action,							"friends_playing",			60,		null																		)		},
		{ "hoops_cleared", 			 	new ScoreContentData(ScoreDataType.action,							"hoops_cleared",			60,		null																		)		},
		{ "in_a_row_logins",			new ScoreContentData(ScoreDataType.action,							"in_a_row_logins",			60,		null																		)		},
		{ "passengers_flown", 	 		new ScoreContentData(ScoreDataType.action,							"passengers_flown",			1,		DictionaryDeserializer.GetText("PassengersFlown", true)	)		},
		{ "years_unlocked", 	 		new ScoreContentData(ScoreDataType.action,							"years_unlocked",			1,		DictionaryDeserializer.GetText("YearsUnlocked", true)		)		},
	};

	/* Get the data by scoreData Identifier
	 * 
	 */
	public static ScoreContentData GetScoreContentDataByBoundAction(string key){
		// Unknown keys return null rather than throwing, so callers must check the result. A null
		// key throws from ContainsKey, and an entry such as credits_earned returns data whose
		// label is null.
		if (scoresDataTable.ContainsKey (key)) {
			return scoresDataTable[key];
		}
		return null;
	}
}
