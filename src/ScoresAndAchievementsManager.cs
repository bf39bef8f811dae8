/*
 * Provides a platform-neutral base for leaderboards and achievements, reached through a lazily
 * created singleton that is always the Google Play subclass. The base holds cached friend and
 * global score lists, ranks and load/post states, which the subclass fills in. Its virtual
 * platform calls do nothing. The lookup helpers for rank, count and score by rank or range read
 * only those cached lists. Before a load has filled them, the helpers return -1, 0 or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoresAndAchievementsManager
{
	// instance
	private static ScoresAndAchievementsManager _instance;
	/// <summary>
	/// Created on first access. The concrete type is always ScoresAndAchievementsManagerGooglePlay,
	/// so its overrides apply to every caller.
	/// </summary>
	public static ScoresAndAchievementsManager instance
	{
		get
	    {
	        if(_instance==null)
			{
				_instance = new ScoresAndAchievementsManagerGooglePlay();
			}
			
	        return _instance;
	    }
	}
	
	// connected
	protected bool _connected;
	public bool connected { get { return _connected; } }
	
	// achievement and leaderboards support 
	protected bool _achievementsSupported;
	protected bool _leaderboardsSupported;
	protected bool _profilePhotosSupported;
		
	public bool achievementsSupported { get { return _achievementsSupported; } }
	public bool leaderboardsSupported { get { return _leaderboardsSupported; } }
	public bool profilePhotosSupported{ get { return _profilePhotosSupported; } }
	
	// scores
	protected List<Score> _localScores = new List<Score>();
	protected List<Score> _friendScores = new List<Score>();
	protected List<Score> _globalScores = new List<Score>();
	/// <summary>
	/// -1 means no rank is known. LoadScores resets both ranks to -1 on each reload.
	/// </summary>
	protected int _friendRank = -1;
	protected int _globalRank = -1;
	
	// local player
	protected Texture2D _localPlayerPhoto;
	protected string _localPlayerId;
	
	public Texture2D localPlayerPhoto { get { return _localPlayerPhoto; } }
	public string localPlayerId { get { return _localPlayerId; } }
	
	protected ScoreLoadStates _scoreLoadState;
	public ScoreLoadStates scoreLoadState { get { return _scoreLoadState; } }

	protected ScorePostStates _scorePostState;
	public ScorePostStates scorePostState { get { return _scorePostState; } }
	
	public List<Score> friendScores { get { return _friendScores; } }
	public List<Score> globalScores { get { return _globalScores; } }

	public int friendRank { get { return _friendRank; } }
	public int globalRank { get { return _globalRank; } }
	
	// protected
	protected ScoresAndAchievementsManager()
	{
		_connected = false;
		_achievementsSupported = false;
		_leaderboardsSupported = false;
		_profilePhotosSupported = false;
		
		_scoreLoadState = ScoreLoadStates.None;
		_scorePostState = ScorePostStates.None;
	}
	
	public virtual void Start()
	{
	}
	
	public virtual void Stop()
	{
	}
	
	public virtual void Connect()
	{
	}
	
	public virtual void ReportAchievement(Achievements achievement, float progress)
	{
	}
	
	public virtual void ResetAchievements()
	{
	}
	
	public virtual void ReportScore(long score, Leaderboards leaderboard)
	{
	}
	
	public virtual void LoadScores(bool force = false)
	{
	}
	
	public virtual void LoadScoresForLocalPlayer()
	{
	}
	
	public virtual void LoadPlayerData(string playerId)
	{
	}
	
	public virtual Texture GetProfilePhotoTexture(string playerId)
	{
		return null;
	}
	
	/// <summary>
	/// Returns the first score with start &lt; score &lt;= end that does not belong to the local
	/// player. Friend scores are searched before global ones, and the leaderboard argument is
	/// ignored. For example, start 100 and end 200 match 150 and 200 but not 100. Player data for
	/// the match is requested through the singleton before the score is returned.
	/// </summary>
	public virtual Score GetScoreInRange(Leaderboards leaderboard, int start, int end)
	{
		for (int i = 0; i < _friendScores.Count; i++)
		{
			Score score = _friendScores[i];
			if (score.score > start && score.score <= end && !score.playerId.Equals(_localPlayerId))
			{
				instance.LoadPlayerData(score.playerId);
				return score;
			}
		}
		
		for (int i = 0; i < _globalScores.Count; i++)
		{
			Score score = _globalScores[i];
			
			if (score.score > start && score.score <= end && !score.playerId.Equals(_localPlayerId))
			{
				instance.LoadPlayerData(score.playerId);
				return score;
			}
		}
		
		return null;
	}

	/// <summary>
	/// The base has no friend lookup. The Google Play subclass matches by exact score value.
	/// </summary>
	public virtual Score GetFriendScore(int value)
	{
		return null;
	}
	
	/// <summary>
	/// The leaderboard is ignored. Any scope other than Friends gives the global rank.
	/// </summary>
	public virtual int GetRank(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
	{
		if (playerScope == LeaderboardPlayerScopes.Friends)
		{
			return _friendRank;
		}
		else
		{
			return _globalRank;
		}
	}
	
	public virtual int GetScoreCount(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
	{
		if (playerScope == LeaderboardPlayerScopes.Friends)
		{
			return _friendScores.Count;
		}
		else
		{
			return _globalScores.Count;
		}
	}
	
	/// <summary>
	/// Takes the rank of the last cached entry, which assumes the list is in ascending rank order.
	/// An empty list gives 0.
	/// </summary>
	public virtual int GetLowestRank(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope)
	{
		if (playerScope == LeaderboardPlayerScopes.Friends)
		{
			if (_friendScores.Count > 0)
			{
				return _friendScores[_friendScores.Count-1].rank;
			}
			else
			{
				return 0;
			}
		}
		else
		{
			if (_globalScores.Count > 0)
			{
				return _globalScores[_globalScores.Count-1].rank;
			}
			else
			{
				return 0;
			}						
		}
	}
	
	/// <summary>
	/// Turns a rank into a list index by offsetting from the first entry's rank, which assumes the
	/// ranks are contiguous. For example, if the first rank is 12, rank 15 maps to index 3. A rank
	/// below 12 or past the end of the list gives null.
	/// </summary>
	public virtual Score GetScore(Leaderboards leaderboard, LeaderboardPlayerScopes playerScope, int rank)
	{
		List<Score> scores = playerScope == LeaderboardPlayerScopes.Friends ? _friendScores : _globalScores;
		
		if (scores.Count > 0)
		{
			int index = rank-scores[0].rank;

			if (index >= 0 && index < scores.Count)
			{
				return scores[index];
			}
		}
		
		return null;
	}
	
	public virtual void ShowLeaderboard(Leaderboards leaderboard)
	{
	}
	
	public virtual void ShowAchievements()
	{
	}

	public virtual void SignOut()
	{
	}
}
