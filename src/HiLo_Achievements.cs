/*
 * Holds the string constants for one leaderboard and nineteen achievements, plus two enums that
 * name the leaderboard and the achievements as plain values. Nothing in this file links an enum
 * member to a constant, and the names on the two sides differ in places, such as first_bronze
 * against HiLow_bronze_start.
 */
using UnityEngine;

#region GOOGLEPLAY

/// <summary>
/// Because these are const fields, each value is copied into every place that reads it when that
/// code compiles, so changing one means rebuilding its readers.
/// </summary>
public static class GooglePlayConstants
{
	public const string leaderboard_best_scores = "YOUR_LEADERBOARD_ID_BEST_SCORES";

	public const string achievement_gold_100 = "YOUR_ACHIEVEMENT_ID_GOLD_100";
	public const string achievement_first_bronze = "YOUR_ACHIEVEMENT_ID_FIRST_BRONZE";
	public const string achievement_kilo_fever = "YOUR_ACHIEVEMENT_ID_KILO_FEVER";
	public const string achievement_decked_out = "YOUR_ACHIEVEMENT_ID_DECKED_OUT";
	public const string achievement_good_start = "YOUR_ACHIEVEMENT_ID_GOOD_START";
	public const string achievement_pro = "YOUR_ACHIEVEMENT_ID_PRO";
	public const string achievement_fever = "YOUR_ACHIEVEMENT_ID_FEVER";
	public const string achievement_diamond_100 = "YOUR_ACHIEVEMENT_ID_DIAMOND_100";
	public const string achievement_first_silver = "YOUR_ACHIEVEMENT_ID_FIRST_SILVER";
	public const string achievement_match_king = "YOUR_ACHIEVEMENT_ID_MATCH_KING";
	public const string achievement_bronze_100 = "YOUR_ACHIEVEMENT_ID_BRONZE_100";
	public const string achievement_master = "YOUR_ACHIEVEMENT_ID_MASTER";
	public const string achievement_first_diamond = "YOUR_ACHIEVEMENT_ID_FIRST_DIAMOND";
	public const string achievement_silver_100 = "YOUR_ACHIEVEMENT_ID_SILVER_100";
	public const string achievement_veteran = "YOUR_ACHIEVEMENT_ID_VETERAN";
	public const string achievement_grand = "YOUR_ACHIEVEMENT_ID_GRAND";
	public const string achievement_decks = "YOUR_ACHIEVEMENT_ID_DECKS";
	public const string achievement_turbo = "YOUR_ACHIEVEMENT_ID_TURBO";
	public const string achievement_first_gold = "YOUR_ACHIEVEMENT_ID_FIRST_GOLD";

}

#endregion

// Lists all Leaderboards
public enum Leaderboards
{
	/// <summary>
	/// This is the only member, so it is 0 and is also the default of any Leaderboards field.
	/// </summary>
	Best_Score
}

// Lists all Achievements
public enum Achievements 	
{
	/// <summary>
	/// Members number from 0 in the order listed, so HiLow_good_start is 0 and HiLow_match_king is
	/// 18; inserting or reordering lines shifts those numbers.
	/// </summary>
	HiLow_good_start,
	HiLow_bronze_start,
	HiLow_silver_start,
	HiLow_gold_start,
	HiLow_diamond_start,
	HiLow_bronze_100,
	HiLow_silver_100,
	HiLow_gold_100,
	HiLow_diamond_100,
	HiLow_pro,
	HiLow_master,
	HiLow_grand,
	HiLow_fever,
	HiLow_kilo_fever,
	HiLow_turbo,
	HiLow_decks,
	HiLow_decked_out,
	HiLow_veteran,
	HiLow_match_king
}
