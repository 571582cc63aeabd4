/*
 * Defines the fixed catalogue of 21 achievements as one shared static list. The list is built when
 * the class is first used, and every title and both descriptions are looked up through
 * DictionaryDeserializer.GetText at that moment. AchievementManager walks this list in order and
 * marks an entry completed when each of its sub-achievements reports full progress.
 * syncAchievementsWithLoadedData matches saved strings against each LocalIdentifier to restore
 * those flags. The completed flags live on these shared instances. Five entries carry null
 * sub-achievement arrays, so the automatic check never completes them.
 */
using System.Collections.Generic;

/// <summary>
/// Each entry pairs an identifier with objective checks that are handed on as untyped object
/// arrays, so the array shape has to follow the objective type. As used here, hasAirport takes one
/// airport code string and hasAirplanes takes a model string and a count. achievedYear takes one
/// year, and hasBuilding takes an AirportEntityType array and a count. playedBetween and
/// playedOnDate each take two ints, and connectionsWithHappyness takes a HappinessClassification
/// and a count. A new entry should copy the shape its type already uses here, since the compiler
/// cannot check these arrays.
/// </summary>
public static class AchievementContent
{
	/// <summary>
	/// Passed as the image location of every entry, so all 21 achievements share one picture.
	/// Achievement.OnlineImageLocation appends this value to BuildParameters.RALTAVELPicturesUrl
	/// each time it is read. Because this is a const, its value is compiled into each place that
	/// uses it. To give one achievement its own picture, replace the last constructor argument of
	/// that entry rather than this constant, since changing the constant would change every entry
	/// at once.
	/// </summary>
	private const string DefaultImage = "EC20A324-356F-45F9-B88C-4FA7576AD4BC";

	/// <summary>
	/// An entry completes only when every sub-achievement reaches 1 or more. For birdWatcher, if
	/// the DC8 check returns 1 and the 1961 check returns 0.5, the manager's loop stops at the
	/// second check and the entry stays open. The text arguments follow the constructor order of
	/// title, unlocked description, then locked description, so each Have key comes before its
	/// Locked key. Identifiers should stay unique and must match the strings kept in saved data,
	/// because the sync method sets completed on every entry whose LocalIdentifier equals a saved
	/// string.
	/// </summary>
	public static List<Achievement> achievements = new List<Achievement>
	{
		new Achievement("beachParty", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.hasAirport, new object[] { "AUA" }),
			new SubAchievement(PlayerObjectiveType.hasAirport, new object[] { "CUR" }),
			new SubAchievement(PlayerObjectiveType.hasAirport, new object[] { "LIS" }),
			new SubAchievement(PlayerObjectiveType.hasAirport, new object[] { "RIO" }),
			new SubAchievement(PlayerObjectiveType.achievedYear, new object[] { 1986 })
		}, DictionaryDeserializer.GetText("Achievement_beachPartyTitle1", true), DictionaryDeserializer.GetText("Achievement_beachPartyHave1", true), DictionaryDeserializer.GetText("Achievement_beachPartyLocked1", true), DefaultImage),

		new Achievement("birdWatcher", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.hasAirplanes, new object[] { "DC8", 5 }),
			new SubAchievement(PlayerObjectiveType.achievedYear, new object[] { 1961 })
		}, DictionaryDeserializer.GetText("Achievement_birdWatcherTitle1", true), DictionaryDeserializer.GetText("Achievement_birdWatcherHave1", true), DictionaryDeserializer.GetText("Achievement_birdWatcherLocked1", true), DefaultImage),

		new Achievement("flyboyConst", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.hasAirplanes, new object[] { "L1049", 1 })
		}, DictionaryDeserializer.GetText("Achievement_flyboyConstTitle1", true), DictionaryDeserializer.GetText("Achievement_flyboyConstHave1", true), DictionaryDeserializer.GetText("Achievement_flyboyConstLocked1", true), DefaultImage),

		new Achievement("flyboy747", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.hasAirplanes, new object[] { "B747", 1 }),
			new SubAchievement(PlayerObjectiveType.achievedYear, new object[] { 1961 })
		}, DictionaryDeserializer.GetText("Achievement_flyboy747Title1", true), DictionaryDeserializer.GetText("Achievement_flyboy747Have1", true), DictionaryDeserializer.GetText("Achievement_flyboy747Locked1", true), DefaultImage),

		new Achievement("locomotive", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.hasNumberOfPlanesOnAConnection, new object[] { 5 })
		}, DictionaryDeserializer.GetText("Achievement_locomotiveTitle1", true), DictionaryDeserializer.GetText("Achievement_locomotiveHave1", true), DictionaryDeserializer.GetText("Achievement_locomotiveLocked1", true), DefaultImage),

		new Achievement("tourjour", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.hasAirport, new object[] { "PAR" }),
			new SubAchievement(PlayerObjectiveType.hasAirport, new object[] { "ROM" }),
			new SubAchievement(PlayerObjectiveType.hasAirport, new object[] { "VIE" })
		}, DictionaryDeserializer.GetText("Achievement_tourjourTitle1", true), DictionaryDeserializer.GetText("Achievement_tourjourHave1", true), DictionaryDeserializer.GetText("Achievement_tourjourLocked1", true), DefaultImage),

		new Achievement("burger", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[] { AirportEntityType.restaurant }, 5 })
		}, DictionaryDeserializer.GetText("Achievement_burgerTitle1", true), DictionaryDeserializer.GetText("Achievement_burgerHave1", true), DictionaryDeserializer.GetText("Achievement_burgerLocked1", true), DefaultImage),

		new Achievement("crusher", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.achievedYear, new object[] { 1995 })
		}, DictionaryDeserializer.GetText("Achievement_crusherTitle1", true), DictionaryDeserializer.GetText("Achievement_crusherHave1", true), DictionaryDeserializer.GetText("Achievement_crusherLocked1", true), DefaultImage),

		new Achievement("radarLove", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.achievedYear, new object[] { 1955 }),
			new SubAchievement(PlayerObjectiveType.hasBuilding, new object[] { new AirportEntityType[] { AirportEntityType.controlTowerRadarExpansion }, 5 })
		}, DictionaryDeserializer.GetText("Achievement_radarLoveTitle1", true), DictionaryDeserializer.GetText("Achievement_radarLoveHave1", true), DictionaryDeserializer.GetText("Achievement_radarLoveLocked1", true), DefaultImage),

		new Achievement("nightOwl", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.playedBetween, new object[] { 2, 5 })
		}, DictionaryDeserializer.GetText("Achievement_nightOwlTitle1", true), DictionaryDeserializer.GetText("Achievement_nightOwlHave1", true), DictionaryDeserializer.GetText("Achievement_nightOwlLocked1", true), DefaultImage),

		new Achievement("raltavelBirthday", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.playedOnDate, new object[] { 7, 10 })
		}, DictionaryDeserializer.GetText("Achievement_raltavelBirthdayTitle1", true), DictionaryDeserializer.GetText("Achievement_raltavelBirthdayHave1", true), DictionaryDeserializer.GetText("Achievement_raltavelBirthdayLocked1", true), DefaultImage),

		new Achievement("redEye", null, DictionaryDeserializer.GetText("Achievement_redEyeTitle1", true), DictionaryDeserializer.GetText("Achievement_redEyeHave1", true), DictionaryDeserializer.GetText("Achievement_redEyeLocked1", true), DefaultImage),

		new Achievement("pleaser", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.connectionsWithHappyness, new object[] { HappinessClassification.happy, 10 })
		}, DictionaryDeserializer.GetText("Achievement_pleaserTitle1", true), DictionaryDeserializer.GetText("Achievement_pleaserHave1", true), DictionaryDeserializer.GetText("Achievement_pleaserLocked1", true), DefaultImage),

		new Achievement("eras_unlocked1", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.achievedYear, new object[] { 1937 })
		}, DictionaryDeserializer.GetText("Achievement_eras_unlockedTitle1", true), DictionaryDeserializer.GetText("Achievement_eras_unlockedHave1", true), DictionaryDeserializer.GetText("Achievement_eras_unlockedLocked1", true), DefaultImage),

		new Achievement("eras_unlocked2", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.achievedYear, new object[] { 1962 })
		}, DictionaryDeserializer.GetText("Achievement_eras_unlockedTitle2", true), DictionaryDeserializer.GetText("Achievement_eras_unlockedHave2", true), DictionaryDeserializer.GetText("Achievement_eras_unlockedLocked2", true), DefaultImage),

		new Achievement("eras_unlocked3", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.achievedYear, new object[] { 1973 })
		}, DictionaryDeserializer.GetText("Achievement_eras_unlockedTitle3", true), DictionaryDeserializer.GetText("Achievement_eras_unlockedHave3", true), DictionaryDeserializer.GetText("Achievement_eras_unlockedLocked3", true), DefaultImage),

		new Achievement("eras_unlocked4", new SubAchievement[]
		{
			new SubAchievement(PlayerObjectiveType.achievedYear, new object[] { 2017 })
		}, DictionaryDeserializer.GetText("Achievement_eras_unlockedTitle4", true), DictionaryDeserializer.GetText("Achievement_eras_unlockedHave4", true), DictionaryDeserializer.GetText("Achievement_eras_unlockedLocked4", true), DefaultImage),

		new Achievement("friends_playing", null, DictionaryDeserializer.GetText("Achievement_friends_playingTitle1", true), DictionaryDeserializer.GetText("Achievement_friends_playingHave1", true), DictionaryDeserializer.GetText("Achievement_friends_playingLocked1", true), DefaultImage),

		new Achievement("in_a_row_logins1", null, DictionaryDeserializer.GetText("Achievement_in_a_row_loginsTitle1", true), DictionaryDeserializer.GetText("Achievement_in_a_row_loginsHave1", true), DictionaryDeserializer.GetText("Achievement_in_a_row_loginsLocked1", true), DefaultImage),

		new Achievement("in_a_row_logins2", null, DictionaryDeserializer.GetText("Achievement_in_a_row_loginsTitle2", true), DictionaryDeserializer.GetText("Achievement_in_a_row_loginsHave2", true), DictionaryDeserializer.GetText("Achievement_in_a_row_loginsLocked2", true), DefaultImage),

		new Achievement("in_a_row_logins3", null, DictionaryDeserializer.GetText("Achievement_in_a_row_loginsTitle3", true), DictionaryDeserializer.GetText("Achievement_in_a_row_loginsHave3", true), DictionaryDeserializer.GetText("Achievement_in_a_row_loginsLocked3", true), DefaultImage)
	};
}
