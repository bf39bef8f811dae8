/*
 * Implements the score and achievement manager on Google Play Games through Unity's Social API.
 * Start activates the platform and authenticates. On success the manager is marked connected,
 * local achievements are rechecked and a score load is forced. Reporting and loading are skipped
 * while disconnected. A load fetches up to 25 player-centred social scores for the best-score
 * leaderboard into the friend list, and display names are fetched asynchronously into an alias
 * cache that GetFriendScore reads later. A score that fails to post is kept in Stats and sent
 * again on the next report if it is higher.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class ScoresAndAchievementsManagerGooglePlay : ScoresAndAchievementsManager
{	
	/// <summary>
	/// Starting at -1000 lets the first unforced load pass the 180-second throttle, because
	/// Time.time starts near 0.
	/// </summary>
	private float _lastScoreLoadTime = -1000f;	
	/// <summary>
	/// Display names keyed by user id. LoadUsers callbacks fill it and nothing clears it, so names
	/// survive reloads.
	/// </summary>
	private Dictionary<string, string> _playerAliasesByUserId = new Dictionary<string, string>();
	
	public ScoresAndAchievementsManagerGooglePlay()
	{
		_achievementsSupported = true;
		_leaderboardsSupported = true;
		_profilePhotosSupported =  false;
	}
	
	public override void Start()
	{
		// Activate must run before Connect so that Social.localUser and Social.Active refer to the
		// Play Games platform.
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		Connect();
	}
		
	public override void Connect()
	{
		// The callback runs later. Until it does, _connected stays false, so ReportScore,
		// ReportAchievement and LoadScores return without doing anything.
		Social.localUser.Authenticate((bool success) =>
		{
			if(success)
			{
				_connected = true;
				LocalAchievements.instance.Check(true);
				LoadScores(true);
			}
			else
			{
				_connected = false;
			}
		});
	}
	

	// LEADERBOARDS AND ACHIEVEMENTS

	#region GAMEID
	
	// Leaderboards

#region Leaderboards
	private string GetLeaderboardId(Leaderboards leaderboard)
	{
		// An unmapped leaderboard gives null, and every caller treats null as "do nothing".
		switch (leaderboard)
		{
			case Leaderboards.Best_Score:
				return "LEADERBOARD_ID_BEST_SCORE";
			default:
				return null;
		}
	}

	private Leaderboards GetLeaderboard(string leaderboard)
	{
		// Any unrecognised id is logged and then falls back to Best_Score.
		if (leaderboard.Equals("LEADERBOARD_ID_BEST_SCORE"))
		{
			return Leaderboards.Best_Score;
		}
		else
		{
			Debug.Log("Unknown leaderboard!!!");
			return Leaderboards.Best_Score;
		}
		
	}
#endregion
	
	// Achievements
	private string GetAchievementId(Achievements achievement)
	{
		// An unmapped achievement gives null, which makes ReportAchievement send nothing.
		switch (achievement)
		{
			case Achievements.HiLow_good_start: return "ACHIEVEMENT_ID_GOOD_START";
			case Achievements.HiLow_bronze_start: return "ACHIEVEMENT_ID_BRONZE_START";
			case Achievements.HiLow_silver_start: return "ACHIEVEMENT_ID_SILVER_START";
			case Achievements.HiLow_gold_start: return "ACHIEVEMENT_ID_GOLD_START";
			case Achievements.HiLow_diamond_start: return "ACHIEVEMENT_ID_DIAMOND_START";
			case Achievements.HiLow_bronze_100: return "ACHIEVEMENT_ID_BRONZE_100";
			case Achievements.HiLow_silver_100: return "ACHIEVEMENT_ID_SILVER_100";
			case Achievements.HiLow_gold_100: return "ACHIEVEMENT_ID_GOLD_100";
			case Achievements.HiLow_diamond_100: return "ACHIEVEMENT_ID_DIAMOND_100";
			case Achievements.HiLow_pro: return "ACHIEVEMENT_ID_PRO";
			case Achievements.HiLow_master: return "ACHIEVEMENT_ID_MASTER";
			case Achievements.HiLow_grand: return "ACHIEVEMENT_ID_GRAND";
			case Achievements.HiLow_fever: return "ACHIEVEMENT_ID_FEVER";
			case Achievements.HiLow_kilo_fever: return "ACHIEVEMENT_ID_KILO_FEVER";
			case Achievements.HiLow_turbo: return "ACHIEVEMENT_ID_TURBO";
			case Achievements.HiLow_decks: return "ACHIEVEMENT_ID_DECKS";
			case Achievements.HiLow_decked_out: return "ACHIEVEMENT_ID_DECKED_OUT";
			case Achievements.HiLow_veteran: return "ACHIEVEMENT_ID_VETERAN";
			case Achievements.HiLow_match_king: return "ACHIEVEMENT_ID_MATCH_KING";
			default: return null;
		}
	}
	
	#endregion
	
	public override void ReportAchievement(Achievements achievement, float progress)
	{
		string achievementId = GetAchievementId(achievement);		

		if (achievementId != null && _connected)
		{
			// Only completed achievements, with progress of at least 100, are sent; partial
			// progress is dropped. The clamp here can only lower values above 100 down to 100.
			if (progress >= 100)
			{
				progress = Mathf.Clamp(progress, 0f, 100f);
				
				Social.ReportProgress(achievementId, progress, (bool success) =>
				{

				});
			}			
		}

	}

	
	#region POST SCORE
	
	public override void ReportScore(long score, Leaderboards leaderboard)
	{
		string leaderboardId = GetLeaderboardId(leaderboard);		

		if (leaderboardId != null && _connected)
		{
			// A previously failed score that is higher than the new one is sent instead. For
			// example, with a failed 900 and a new 700, 900 is posted.
			if(Stats.instance.scoreFailedToReport > score)
			{
				score = Stats.instance.scoreFailedToReport;
			}

			_scorePostState = ScorePostStates.Posting;
			
			Social.ReportScore(score, leaderboardId, (bool success) =>
			{
				if(success)
				{
					// Success clears the pending score and saves Stats.
					Stats.instance.scoreFailedToReport = 0;
					Stats.instance.Save();
					_scorePostState = ScorePostStates.Done;
				}
				else
				{
					// On failure the posted score is kept in Stats for the next report.
					Stats.instance.scoreFailedToReport = (int)score;
					Stats.instance.Save();
					_scorePostState = ScorePostStates.Error;
				}
			});
		}
	}
	
	#endregion
	
	#region LOAD SCORES
	public override void LoadScores(bool force = false)
	{
		
		// A load already in progress blocks a new one, even a forced one. LoadScoresForLocalPlayer
		// ends the load by setting Done or Error.
		if (_scoreLoadState == ScoreLoadStates.LocalScore ||
		    _scoreLoadState == ScoreLoadStates.FriendsScores ||
		    _scoreLoadState == ScoreLoadStates.GlobalScores)
		{
			return;
		}
		
		if (!_connected)
		{
			return;
		}

		if (!force)
		{
			// Unforced loads are throttled to one per 180 seconds of game time.
			if (Time.time - _lastScoreLoadTime < 180f && !force)
			{				
				return;
			}
		}		
				
		_friendScores.Clear();
		_globalScores.Clear();
		
		_friendRank = -1;
		_globalRank = -1;
		
		// The load is marked in progress before the asynchronous request starts, so repeat calls
		// return at the check above.
		_scoreLoadState = ScoreLoadStates.FriendsScores;
		_lastScoreLoadTime = Time.time;
		
		LoadScoresForLocalPlayer();
	}
	
	public override void LoadScoresForLocalPlayer()
	{
		// _localScores is cleared but not refilled here; only friend entries are built.
		_localScores.Clear();
		_friendScores.Clear();
		
		// Asks for 25 scores centred on the player from the social collection, over all time. The
		// callback sets the load state to Done, or to Error when no data comes back.
		PlayGamesPlatform.Instance.LoadScores(GetLeaderboardId(Leaderboards.Best_Score), LeaderboardStart.PlayerCentered, 25, LeaderboardCollection.Social, LeaderboardTimeSpan.AllTime, (data) => 
			{
				if (data != null)
				{
					foreach (GooglePlayGames.PlayGamesScore playGamesScore in data.Scores)
					{
						// creata scores
						
						List<string> aliasesToLoad = new List<string>();
						
						// friends
						if (!playGamesScore.userID.Equals(data.PlayerScore.userID))
						{
							Score score = new Score();

							score.rank = playGamesScore.rank;
							score.score = playGamesScore.value;
							score.formattedScore = playGamesScore.formattedValue;

							// A cached name is used at once. An unknown id is fetched below, and
							// its name reaches the score only through a later GetFriendScore call.
							if (_playerAliasesByUserId.ContainsKey(playGamesScore.userID))
							{
								score.alias = _playerAliasesByUserId[playGamesScore.userID];
							}
							else
							{
								aliasesToLoad.Add(playGamesScore.userID);
							}
							
							score.playerId = playGamesScore.userID;
							score.scope = LeaderboardPlayerScopes.Friends;
							
							_friendScores.Add(score);
						}

						
						// fetch user names
						if (aliasesToLoad.Count > 0)
						{
							Social.LoadUsers(aliasesToLoad.ToArray(), (users) =>
								{
									if (users != null)
									{
										foreach(UnityEngine.SocialPlatforms.IUserProfile user in users)
										{
											_playerAliasesByUserId[user.id] = user.userName;
										}
									}
									
								});							
						}
					}
					
					// Set as soon as the scores are built, without waiting for the name lookups to
					// finish.
					_scoreLoadState = ScoreLoadStates.Done;			
				}
				
				else
				{
					_scoreLoadState = ScoreLoadStates.Error;	
					
				}
			});		
	}


	#endregion
	
	#region SHOW UI
	public override void ShowAchievements()
	{
		Social.ShowAchievementsUI();
	}
	
	public override void ShowLeaderboard(Leaderboards leaderboard)
	{
		string leaderboardId = GetLeaderboardId(leaderboard);
		
		// The cast relies on Start having activated PlayGamesPlatform as Social.Active.
		if (leaderboardId != null)
		{
			((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboardId);
		}
	}
	
	#endregion

	#region GOOGLE PLAY
	public override Score GetFriendScore(int value)
	{
		for (int i = 0; i < _friendScores.Count; i++)
		{
			Score score = _friendScores[i];
			
			// Returns the first friend whose score equals value exactly and whose name is cached,
			// copying the cached name onto the score. Friends without a cached name are skipped.
			if (score.score == value && _playerAliasesByUserId.ContainsKey(score.playerId))
			{
				score.alias = _playerAliasesByUserId[score.playerId];

				return score;

				
			}
		}
		
		return null;
	}
	#endregion
}
