/*
 * Tracks progress toward a set of achievements, stores it through SavedData and reports changes to
 * ScoresAndAchievementsManager. A single instance, created lazily by the instance property, works
 * on two static collections: a list used for saving and totals, and a dictionary for lookup by id.
 * Both hold the same records and must change together. Load fills them from saved JSON or resets
 * them when the data is missing or unreadable, then Init registers each achievement with its
 * target value and saves. Check reads current figures from Stats and DeckData, updates each
 * percentage, reports and notifies, and saves again.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// One achievement's progress record, stored as an element of the saved JSON array.
/// </summary>
public class LocalAchievement {
	public Achievements achievementId;
	public int valueCurrent;
	public int valueNeeded;
	public float percentageReported;  //to prevent over-reporting
	
	public LocalAchievement() {
	}
	public float CalcPercentage() {
		// Example: 3 of 5 gives 60; the clamp turns anything past the target into 100 and anything
		// negative into 0.
		var p = (float)valueCurrent / (float)valueNeeded * 100f;
		p = Mathf.Clamp(p, 0, 100);
		return p;
	}
}

public class LocalAchievements {
	/// <summary>
	/// Key under which the achievement data is saved, and which Reset deletes from PlayerPrefs.
	/// </summary>
	const string _keyAchievements = "Achievements";

    private static LocalAchievements _instance = null;
    private LocalAchievements () { }

    /// <summary>
    /// Holds the same LocalAchievement objects as the dictionary below; code that adds or clears
    /// one must do the same to the other.
    /// </summary>
    private static List<LocalAchievement> _achievements = new List<LocalAchievement>();
    private static Dictionary<Achievements, LocalAchievement> _achievementsById = new Dictionary<Achievements, LocalAchievement>();

    public void Load() {
        var savedAchievements = SavedData.Load(_keyAchievements);
        if (savedAchievements != null) {
            var data = savedAchievements.decryptedData;
            // Malformed JSON makes Deserialize throw, and a repeated id makes Dictionary.Add
            // throw. The catch logs the error and calls Reset, which also drops any records added
            // before the failure.
            try {
                var achievements = JsonFx.Json.JsonReader.Deserialize<LocalAchievement[]>(data);
                foreach (var a in achievements) {
                    _achievements.Add(a);
                    _achievementsById.Add(a.achievementId, a);
                }
            } catch(Exception e) {
                Debug.Log(e);
                Reset();
            }
        } else {
            Reset();
        }
        // Init runs after loading so target values come from code and achievements missing from
        // the save get records. On the reset paths Init has already run once; running it again
        // adds nothing, because AddAchievement reuses existing records.
        Init();
    }
    /// <summary>
    /// An existing record is kept so its saved valueCurrent and percentageReported survive; only
    /// its id and target are refreshed.
    /// </summary>
    private void AddAchievement(Achievements achievementId, int valueNeeded) {
    	LocalAchievement a = null;
    	if (_achievementsById.ContainsKey(achievementId)) {
    		a = _achievementsById[achievementId];
    	} else {
    		a = new LocalAchievement();
    		_achievements.Add(a);
    		_achievementsById.Add(achievementId, a);
    	}
	    a.achievementId = achievementId;
	    a.valueNeeded = valueNeeded;
    }
    private void Init() {
    	{ //Start: HiLow
	        AddAchievement(Achievements.HiLow_good_start, 5);
	        // These targets come from Medal.rankStatesValues, looked up by rank state, rather than
	        // from literal numbers.
	        AddAchievement(Achievements.HiLow_bronze_start, Medal.rankStatesValues[Rank_States.Once]);
	        AddAchievement(Achievements.HiLow_silver_start, Medal.rankStatesValues[Rank_States.Once]);
	        AddAchievement(Achievements.HiLow_gold_start, Medal.rankStatesValues[Rank_States.Once]);
	        AddAchievement(Achievements.HiLow_diamond_start, Medal.rankStatesValues[Rank_States.Once]);
	    }
	    { //100: HiLow
	    	AddAchievement(Achievements.HiLow_bronze_100, Medal.rankStatesValues[Rank_States.Cleared]);
	    	AddAchievement(Achievements.HiLow_silver_100, Medal.rankStatesValues[Rank_States.Cleared]);
	    	AddAchievement(Achievements.HiLow_gold_100, Medal.rankStatesValues[Rank_States.Cleared]);
	    	AddAchievement(Achievements.HiLow_diamond_100, Medal.rankStatesValues[Rank_States.Cleared]);
	    	AddAchievement(Achievements.HiLow_pro, 250);
	    	AddAchievement(Achievements.HiLow_master, 300);
	    	AddAchievement(Achievements.HiLow_grand, 1000);
	    	AddAchievement(Achievements.HiLow_fever, 1);
	    	AddAchievement(Achievements.HiLow_kilo_fever, 1000);
	    	AddAchievement(Achievements.HiLow_turbo, 25);
	    	AddAchievement(Achievements.HiLow_decks, 15);
	    	AddAchievement(Achievements.HiLow_decked_out, 31);
	    	AddAchievement(Achievements.HiLow_veteran, 1000);
	    	AddAchievement(Achievements.HiLow_match_king, 100000);
	    }
	    // Saves at once so records added for new achievements are stored.
	    _instance.Save();
	}

	public void Save(){
		SavedData.Save(_achievements, _keyAchievements);
    }
	
	/// <summary>
	/// Clears both collections and deletes the saved key before re-registering, so Init saves a
	/// fresh set with zero progress.
	/// </summary>
	public void Reset() {
		_achievements.Clear();
		_achievementsById.Clear();
		PlayerPrefs.DeleteKey(_keyAchievements);
		_instance.Init();
	}

	private void UpdateAchievement (Achievements achievementId, int newValue, bool forceReport) {
        // Ids never registered by Init or Load are skipped silently.
        if (_achievementsById.ContainsKey(achievementId)) {
            var achievement = _achievementsById [achievementId];
			var oldPercentage = achievement.percentageReported;
            achievement.valueCurrent = newValue;
            achievement.percentageReported = achievement.CalcPercentage();
            // Example: with target 250, a scoreRecord moving from 100 to 120 changes 40% to 48%
            // and is reported. forceReport also resends achievements that are already complete
            // even when nothing changed.
            if (oldPercentage != achievement.percentageReported || (forceReport && achievement.percentageReported >= 100)) {
	            // The local unlock message appears only on the first crossing of 100% and only
	            // when the score manager is not connected.
	            if (oldPercentage < 100 && achievement.percentageReported >= 100 && !ScoresAndAchievementsManager.instance.connected) {
	                MessageBar.instance.AddMessageToQueue(
	                	TextManager.GetInstance().GetText("ACHIEVEMENT_UNLOCKED"), 
	                	GetAchievementText(achievementId), 
	                	"Achievement", 
	                	1,
	                	3
	                );
	            }
	            ScoresAndAchievementsManager.instance.ReportAchievement(achievementId, achievement.percentageReported);
        	}
        }
	}
	/// <summary>
	/// Several achievements read the same figure: scoreRecord feeds both the 250 and the 300
	/// targets, and gamesPlayed feeds targets of 5 and 1000.
	/// </summary>
	public void Check(bool forceReport = false) {
		{ //Start: HiLow
			UpdateAchievement(Achievements.HiLow_good_start, Stats.instance.gamesPlayed, forceReport);
			UpdateAchievement(Achievements.HiLow_bronze_start, Stats.instance.medalsCollected[Ranks.Bronze], forceReport);
			UpdateAchievement(Achievements.HiLow_silver_start, Stats.instance.medalsCollected[Ranks.Silver], forceReport);
			UpdateAchievement(Achievements.HiLow_gold_start, Stats.instance.medalsCollected[Ranks.Gold], forceReport);
			UpdateAchievement(Achievements.HiLow_diamond_start, Stats.instance.medalsCollected[Ranks.Diamond], forceReport);
		}
		{ //100: HiLow
			UpdateAchievement(Achievements.HiLow_bronze_100, Stats.instance.medalsCollected[Ranks.Bronze], forceReport);
			UpdateAchievement(Achievements.HiLow_silver_100, Stats.instance.medalsCollected[Ranks.Silver], forceReport);
			UpdateAchievement(Achievements.HiLow_gold_100, Stats.instance.medalsCollected[Ranks.Gold], forceReport);
			UpdateAchievement(Achievements.HiLow_diamond_100, Stats.instance.medalsCollected[Ranks.Diamond], forceReport);
			UpdateAchievement(Achievements.HiLow_pro, Stats.instance.scoreRecord, forceReport);
			UpdateAchievement(Achievements.HiLow_master, Stats.instance.scoreRecord, forceReport);
			UpdateAchievement(Achievements.HiLow_grand, Stats.instance.chipsCollectedTotal, forceReport);
			UpdateAchievement(Achievements.HiLow_fever, Stats.instance.feverModeTotal, forceReport);
			UpdateAchievement(Achievements.HiLow_kilo_fever, Stats.instance.feverModeTotal, forceReport);
			UpdateAchievement(Achievements.HiLow_turbo, Stats.instance.feverMatchStreakRecord, forceReport);
			UpdateAchievement(Achievements.HiLow_decks, DeckData.instance.CountUnlockedDecks(), forceReport);
			UpdateAchievement(Achievements.HiLow_decked_out, DeckData.instance.CountUnlockedDecks(), forceReport);
			UpdateAchievement(Achievements.HiLow_veteran, Stats.instance.gamesPlayed, forceReport);
			UpdateAchievement(Achievements.HiLow_match_king, Stats.instance.matchesMadeTotal, forceReport);
		}
		_instance.Save();
	}
	public float CalcCompletion() {
		// Example: with 19 records the total is 1900; one completed achievement and the rest at
		// zero give 100 / 1900 ≈ 5.3%.
		var totalVal = _achievements.Count * 100f;
		var myVal = 0f;
		foreach (var a in _achievements) {
		    myVal += a.percentageReported;
		}
		
		var percentage = Mathf.Clamp01(myVal / totalVal) * 100;
		return percentage;
	}

	public LocalAchievement GetAchievement(Achievements achievementId) {
		// The dictionary indexer throws KeyNotFoundException for an id that has no record.
		return _achievementsById [achievementId];
	}
	public string GetAchievementText(Achievements achievementId) {
        // Maps each id to its localized text key; an unmatched id logs a warning and returns an
        // empty string.
        switch (achievementId) {
            //Start: HiLow
            case Achievements.HiLow_good_start:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_GOOD_START");
            case Achievements.HiLow_bronze_start:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_BRONZE_START");
            case Achievements.HiLow_silver_start:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_SILVER_START");
            case Achievements.HiLow_gold_start:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_GOLD_START");
            case Achievements.HiLow_diamond_start:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_DIAMOND_START");
            //100: HiLow
            case Achievements.HiLow_bronze_100:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_BRONZE_100");
            case Achievements.HiLow_silver_100:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_SILVER_100");
            case Achievements.HiLow_gold_100:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_GOLD_100");
            case Achievements.HiLow_diamond_100:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_DIAMOND_100");
            case Achievements.HiLow_pro:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_PRO");
            case Achievements.HiLow_master:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_MASTER");
            case Achievements.HiLow_grand:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_GRAND");
            case Achievements.HiLow_fever:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_FEVER");
            case Achievements.HiLow_kilo_fever:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_KILO_FEVER");
            case Achievements.HiLow_turbo:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_TURBO");
            case Achievements.HiLow_decks:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_DECKS");
            case Achievements.HiLow_decked_out:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_DECKED_OUT");
            case Achievements.HiLow_veteran:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_VETERAN");
            case Achievements.HiLow_match_king:
                return TextManager.GetInstance().GetText("ACHIEVEMENT_HILOW_MATCH_KING");
            default:
                Debug.Log("WARNING: Unknown achievement: " + achievementId);
                return string.Empty;
        }
    }

    public static LocalAchievements instance {
        get {
            // Created on first access; Init and Reset go through _instance, so they rely on this
            // having happened.
            if (_instance == null) {
                _instance = new LocalAchievements();
            }
            return _instance;
        }
    }
}
