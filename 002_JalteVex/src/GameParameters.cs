/*
 * Compile-time tuning constants grouped by game mode and era, plus one lazily built table that
 * maps each Era to an airplane count. Const values are copied into the calling code when it
 * compiles, so changing one needs a rebuild of its users.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameParameters
{
	public const int CHECK_GIFTS_INTERVAL = 120;

	#region Encryption
	public const string ENCRYPTION_KEY = "REPLACE_WITH_32_CHAR_SECRET_KEY!";
	public const string ENCRYPTION_IV = "REPLACE_WITH_32_CHAR_SECRET_IV!!";
	#endregion

	#region Era
	public const int YEAR_START = 1919;
	public const int YEAR_END = 2017;
	#endregion

	#region StoryMode
	public const int STORY_MODE_START_CAPITAL = 5000;
	public const int STORY_MODE_START_CAPITAL_SPECIAL = 5;
	public const int OBJECTIVE_AD_REWARD_START_AMOUNT = 80;

	public const double OBJECTIVE_AD_REWARD_POWER = 1.12;

	public const float AIRPLANE_SALE_PERCENTAGE = 0.6f;
	#endregion

	#region InvestorMode
	public const int INVESTOR_MODE_AWARD = 5000;
	public const int INVESTOR_MODE_AWARD_SPECIAL = 5;

	public const float INVESTOR_MODE_INVESTMENT_AT_START = 1000;
	public const float INVESTOR_MODE_INVESTMENT_AT_END = 800000;
	public const float INVESTOR_MODE_REWARD_INVESTMENT_RATIO_START = 1;
	public const float INVESTOR_MODE_REWARD_INVESTMENT_RATIO_END = 0.2f;
	#endregion

	#region Era
	/// <summary>
	/// ERA_START_PIONEER equals YEAR_START, and the four start years rise in order, so each era
	/// runs until the next one begins; the last runs to YEAR_END.
	/// </summary>
	public const int ERA_START_PIONEER = 1919;
	public const int ERA_START_GLOBAL = 1937;
	public const int ERA_START_JET = 1962;
	public const int ERA_START_MODERN = 1973;
	#endregion

	#region Books
	/// <summary>
	/// The table is built on the first get, and that same mutable instance is returned afterwards,
	/// so any change a caller makes is seen by every later reader.
	/// </summary>
	public static Dictionary<Era, int> MAX_AIRPLANES_FOR_ERA
	{
		get
		{
			if (s_MaxAirplanesForEra == null)
			{
				s_MaxAirplanesForEra = new Dictionary<Era, int>();
				s_MaxAirplanesForEra[Era.Pioneers] = 50;
				s_MaxAirplanesForEra[Era.Global] = 125;
				s_MaxAirplanesForEra[Era.Jet] = 225;
				s_MaxAirplanesForEra[Era.Modern] = 350;
			}
			return s_MaxAirplanesForEra;
		}
	}
	private static Dictionary<Era, int> s_MaxAirplanesForEra;
	#endregion
}
