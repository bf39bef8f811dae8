/*
 * Keeps the player's game statistics in one shared Stats object, stored as JSON (written with
 * JsonFx) through SavedData under a fixed key. Load replaces the shared object with the saved
 * data, or with a fresh one if nothing is saved or parsing fails. It then clears the daily and
 * session records when due. During play the per-game counters are filled in. UpdateRecords folds
 * the last score into totals, records, the recent-score list and medal streaks, and
 * ResetForNewGame clears the per-game counters and saves. Load, Save, Reset and the reset helpers
 * act on _instance rather than on this, so they are meant to be called through instance.
 */
using UnityEngine;
using System;

public class Stats {
	
	// private vars
	
	private const string _key = "Stats";
	/// <summary>
	/// Load and Reset swap in a new object here, so any reference to an earlier Stats stops seeing
	/// later updates.
	/// </summary>
	private static Stats _instance;
		
	// public vars
	
	public int gamesPlayed; // persists
	
	public DateTime lastPlayedDate; // persists
	
	public bool skipNextSessionReset; // persists
	
	public int nextIncentivizedAdCount; // persists
	public int nextInterstitialAdCount = 1; // persists
	
	// score
	
	public int scoreGame;
	public int scoreGamePerfectRecord;
	
	public int scoreLast; // persists
	public int scorePrevious; // persists
	
	public int scoreRecord; // persists
	public int scoreSessionRecord; // persists
	public int scoreSessionRecordPrevious; // persists
	public int scoreDailyRecord; // persists
	public int scoreDailyRecordPrevious; // persists
	public double scoreAverage; // persists
	public int scoreAverageCount; // persists
	public int scoreTotal; // persists
	
	public int scoreFailedToReport; // persists
	
	// matches
	public int matchesMadeGame;
	public int matchesMadeRecord; // persists
	public int matchesMadeTotal; // persists
	
	public int feverModeGame;
	public int feverModeRecord; // persists
	public int feverModeTotal; // persists
	
	public int feverMatchStreak;
	public int feverMatchStreakRecord;
	
	// chips
	
	public int chipBalance;
	public int chipsCollectedGame;
	public int chipsCollectedRecord; // persists
	public int chipsCollectedTotal; // persists
	
	public int doubleDeckUnlockStreak;
	
	public int freeGiftsClaimed;
	
	public int incenticizedAdsWatched;
	
	// buttons
	
	public bool facebookButtonNeeded;
	public bool rateButtonNeeded;
	public bool unlockButtonNeeded;
	
	public int lastToGoDisplayedAt;
		
	// recent scores
	public int[] recentScores = new int[12]; // persists
	/// <summary>
	/// Counts filled slots in recentScores. Once it reaches the array length it stops growing and
	/// UpdateRecords shifts the array instead.
	/// </summary>
	public int recentScoreIdx; // persists
	
	// medals
	
	public int[] medalsCollected = new int[Ranks.NrOfRanks]; // persists array
	
	public int medalStreak;
	public int medalStreakRecord;
	public int[] medalStreaks = new int[Ranks.NrOfRanks];
	public int[] medalStreaksRecords = new int[Ranks.NrOfRanks];
	
	public int previousRank = -1;
	public int increasingRankStreak;
	public int increasingRankStreakRecord;
	
	// other
	
	public int lastReportedGlobalRank = -1; // persists
	public int lastReportedFriendRank = -1; // persists
	
	public Stats() {}

	//---------------------------------------------------------
	// SINGLETON
	//---------------------------------------------------------
	public static Stats instance {
		get {
			if(_instance == null) {
				_instance = new Stats();
			}
			return _instance;
		}
	}
	
	// load
	public void Load() {
		SavedData savedData = SavedData.Load(_key);
		if(savedData != null) {
			try {
				// load previous save
				JsonFx.Json.JsonReaderSettings settings = new JsonFx.Json.JsonReaderSettings();
				settings.AddTypeConverter(new DateTimeConverter());
				JsonFx.Json.JsonReader reader = new JsonFx.Json.JsonReader(savedData.decryptedData, settings);
				// Replaces the shared object; the object Load was called on keeps its old values.
				_instance = reader.Deserialize<Stats>();
			} catch(Exception) {
				// start from scratch
				_instance = new Stats();
			}
		} else {
			// start from scratch
			_instance = new Stats();
		}
		
		// Both helpers work on _instance, so they must run after it has been set above.
		CheckDailyRecord();
		
		ResetSessionRecord();
	}
	
	// save
	public void Save() {
		// save json string
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		JsonFx.Json.JsonWriterSettings settings = new JsonFx.Json.JsonWriterSettings();
		settings.AddTypeConverter(new DateTimeConverter());
		JsonFx.Json.JsonWriter writer = new JsonFx.Json.JsonWriter(sb, settings);	
		// Serializes the shared object, not necessarily this.
		writer.Write(_instance);
		SavedData.Save(sb.ToString(), _key);
	}
	
	// reset
	public void Reset() {
		// Drops every counter and record, persisted ones included, and writes the empty state at
		// once.
		_instance = new Stats();
		Save();
	}
	
	// reset for new game
	
	public void ResetForNewGame() {
		scoreGame = 0;
		chipsCollectedGame = 0;
		matchesMadeGame = 0;
		feverModeGame = 0;
		feverMatchStreak = 0;
		
		// A zero score leaves scorePrevious holding the last positive score.
		if(scoreLast > 0) {
			scorePrevious = scoreLast;
		}
		
		CheckDailyRecord();
		
		instance.Save();
	}
	
	public void ResetSessionRecord() {
		// The flag lets one Load keep the session record. It is cleared either way, so it only
		// applies once.
		if(!_instance.skipNextSessionReset) {
			_instance.scoreSessionRecord = 0;
			_instance.scoreSessionRecordPrevious = 0;
		}
		_instance.skipNextSessionReset = false;
	}
	
	public void CheckDailyRecord() {
		DateTime date = System.DateTime.Today;
		// On any day other than the stored one, the daily records are zeroed. lastPlayedDate is
		// then set to today on every call.
		if(date.Date != _instance.lastPlayedDate) {
			_instance.scoreDailyRecord = 0;
			_instance.scoreDailyRecordPrevious = 0;
			
		}
		_instance.lastPlayedDate = date;
	}
	
	public int DetermineRankFromScore(int score) {
		// Scans from the highest rank down and returns the first threshold met, which assumes
		// thresholds rise with rank. For thresholds 100, 200 and 300, a score of 250 gives 1, and
		// 50 gives -1.
		for(int rank = Medal.scoreForRank.Length - 1; rank >= 0; rank--) {
			if(score >= Medal.scoreForRank[rank]) {
				return rank;
			}
		}
		return -1;
	}
	
	public int DetermineRankState(int rank) {
		int collected = medalsCollected[rank];
		// Same top-down search, over how many medals of this rank were collected.
		for(int i = Medal.rankStatesValues.Length - 1; i >= 0; i--) {
			if(collected >= Medal.rankStatesValues[i]) {
				return i;
			}
		}
		return Rank_States.None;
	}
	
	public void UpdateAverage() {
		scoreAverageCount++;
		// Running mean: with an average of 10 over one game and scoreLast 20, the count becomes 2
		// and the average 10 + (20 - 10) / 2 = 15. The subtraction is done in double, so nothing
		// is truncated.
		scoreAverage = scoreAverage + ((scoreLast - scoreAverage) /  scoreAverageCount);
	}
	
	public void UpdateRecords() {
		// Expects scoreLast and the per-game counters to already hold the finished game.
		scoreTotal += scoreLast;
		if(scoreLast > scoreRecord) {
			scoreRecord = scoreLast;
		}
		if(scoreLast > scoreDailyRecord) {
			scoreDailyRecordPrevious = scoreDailyRecord;
			scoreDailyRecord = scoreLast;
		}
		if(scoreLast > scoreSessionRecord) {
			scoreSessionRecordPrevious = scoreSessionRecord;
			scoreSessionRecord = scoreLast;
		}
	
		if(chipsCollectedGame > chipsCollectedRecord) {
			chipsCollectedRecord = chipsCollectedGame;
		}
		if(matchesMadeGame > matchesMadeRecord) {
			matchesMadeRecord = matchesMadeGame;
		}
		if(feverModeGame > feverModeRecord) {
			feverModeRecord = feverModeGame;
		}
		
		// After twelve games, the oldest score is shifted out and the newest goes in the last
		// slot.
		if(recentScoreIdx >= recentScores.Length) {
			for(int i = 0; i < recentScores.Length - 1; i++) {
				recentScores[i] = recentScores[i+1];
			}
			recentScores[recentScores.Length-1] = scoreLast;
		} else {
			recentScores[recentScoreIdx++] = scoreLast;
		}

		int rank = DetermineRankFromScore(scoreLast);
		if(rank >= 0) {
			medalsCollected[rank]++;
			medalStreaks[rank]++;
			
			medalStreak++;
			if(medalStreak > medalStreakRecord) {
				medalStreakRecord = medalStreak;
			}
			if(medalStreaks[rank] > medalStreaksRecords[rank]) {
				medalStreaksRecords[rank] = medalStreaks[rank];
			}

			
			// heres the tricky one...
			if((rank - 1) == previousRank) {
				// A rank one above the previous one extends the streak. With previousRank at -1,
				// rank 0 also lands here. Rank 0 after any other rank restarts at 1. Any other
				// rank leaves the streak unchanged but still becomes previousRank.
				increasingRankStreak++;
			} else if(rank == 0) {
				increasingRankStreak = 1;
			}
			previousRank = rank;
			
			if(increasingRankStreak > increasingRankStreakRecord) {
				increasingRankStreakRecord = increasingRankStreak;
			}

			
		} else {
			// A game with no medal ends every streak; the streak records are kept.
			medalStreak = 0;
			previousRank = -1;
			increasingRankStreak = 0;
			
			for(int i = 0; i < Ranks.NrOfRanks; i++) {
				medalStreaks[i] = 0;
			}
			
		}	

	}
	
	public int CountTotalMedals() {
		int total = 0;
		for(int i = 0; i < Ranks.NrOfRanks; i++) {
			total += medalsCollected[i];
		}
		return total;
	}
	
}
