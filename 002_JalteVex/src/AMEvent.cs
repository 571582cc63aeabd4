/*
 * Declares an event delegate that passes only its sender, and a static class of string constants
 * for achievement actions, so callers use compile-time constants instead of typing the IDs.
 */
using UnityEngine;

public delegate void AMEvent(object sender);

/// <summary>
/// Class holding all achievements actions that are used inside the game.
/// Used mainly to avoid typing Strings
/// </summary>
public static class AchievementActionNames
{
	public const string BEACHPARTY = "beachParty";
	public const string BIRDWATCHER = "birdWatcher";
	public const string FLYBOYCONST = "flyboyConst";
	public const string FLYBOY747 = "flyboy747";
	public const string LOCOMOTIVE = "locomotive";
	public const string TOURJOUR = "tourjour";
	public const string BURGER = "burger";
	public const string FUTURE = "future";
	public const string RADAR = "radarLove";
	public const string NIGHTOWL = "nightOwl";
	/// <summary>
	/// The constant names and their values differ here and in the era entries below, for example
	/// PIONEER_COMPLETE is "eras_unlocked1", so match on the string value, not the name.
	/// </summary>
	public const string KLMBIRTHDAY = "raltavelBirthday";
	public const string CRUSHER = "crusher";
	public const string REDEYE = "redEye";
	public const string PLEASER = "pleaser";
	public const string PIONEER_COMPLETE = "eras_unlocked1";
	public const string GLOBAL_COMPLETE = "eras_unlocked2";
	public const string JET_COMPLETE = "eras_unlocked3";
	public const string MODERN_COMPLETE = "eras_unlocked4";
	/// <summary>
	/// Each numbered suffix is a separate action string, and nothing here links them beyond the
	/// shared prefix.
	/// </summary>
	public const string HOOPS_CLEARED1 = "hoops_cleared1";
	public const string HOOPS_CLEARED2 = "hoops_cleared2";
	public const string HOOPS_CLEARED3 = "hoops_cleared3";
	public const string IN_A_ROW_LOGINS1 = "in_a_row_logins1";
	public const string IN_A_ROW_LOGINS2 = "in_a_row_logins2";
	public const string IN_A_ROW_LOGINS3 = "in_a_row_logins3";
	public const string FRIENDS_PLAYING = "friends_playing";
}
