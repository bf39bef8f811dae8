// Stand-in for the Google Play Games plug-in (PlayGamesPlatform, a Unity social platform): a plain
// replacement so the game runs outside the device; no server is reached. The local player signs in
// after about half a second of frames, unless HILOW_NO_PLAY_ACCOUNT=1 says the device has no
// account; the best reported score per leaderboard and the achievement progress are kept while the
// program runs, and the leaderboard and achievements screens are printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static bool DebugLogEnabled;

		private static PlayGamesPlatform _instance;
		public static PlayGamesPlatform Instance {
			get {
				if (_instance == null) {
					_instance = new PlayGamesPlatform();
				}
				return _instance;
			}
		}

		public static void Activate() {
			Social.Active = Instance;
		}

		private PlayGamesLocalUser _localUser;
		private Dictionary<string, long> _scores = new Dictionary<string, long>();
		private Dictionary<string, double> _achievements = new Dictionary<string, double>();

		private PlayGamesPlatform() {
			_localUser = new GameObject("PlayGamesLocalUser").AddComponent<PlayGamesLocalUser>();
		}

		public ILocalUser localUser { get { return _localUser; } }

		/// <summary>
		/// The callback runs at once, inside this call, and the progress is only kept in memory;
		/// the real plug-in sends it to Google's servers and calls back once they answer.
		/// </summary>
		public void ReportProgress(string achievementId, double progress, Action<bool> callback) {
			Log("report progress " + achievementId + ": " + progress);
			double old;
			if (_localUser.authenticated && (!_achievements.TryGetValue(achievementId, out old) || progress > old)) {
				_achievements[achievementId] = progress;
			}
			callback(_localUser.authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback) {
			Log("report score " + score + " to " + board);
			long old;
			if (_localUser.authenticated && (!_scores.TryGetValue(board, out old) || score > old)) {
				_scores[board] = score;
			}
			callback(_localUser.authenticated);
		}

		/// <summary>
		/// Only the local player's own best score can come back, always at rank 1, and no other
		/// player ever appears; the real plug-in loads the requested rows from Google's servers.
		/// </summary>
		public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback) {
			Log("load scores of " + leaderboardId);
			if (!_localUser.authenticated) {
				callback(null);
				return;
			}
			LeaderboardScoreData data = new LeaderboardScoreData();
			data.PlayerScore = GetPlayerScore(leaderboardId);
			data.Scores = data.PlayerScore != null && rowCount > 0 ? new PlayGamesScore[] { data.PlayerScore } : new PlayGamesScore[0];
			callback(data);
		}

		public void LoadUsers(string[] userIds, Action<IUserProfile[]> callback) {
			List<IUserProfile> users = new List<IUserProfile>();
			if (_localUser.authenticated && Array.IndexOf(userIds, _localUser.id) >= 0) {
				users.Add(_localUser);
			}
			callback(users.ToArray());
		}

		/// <summary>
		/// This prints the board to standard output; the real plug-in opens Google Play Games' own
		/// leaderboard screen instead.
		/// </summary>
		public void ShowLeaderboardUI(string leaderboardId) {
			if (!_localUser.authenticated) {
				Console.WriteLine("leaderboard " + leaderboardId + ": not signed in to Google Play");
				return;
			}
			Console.WriteLine("leaderboard " + leaderboardId + ":");
			PlayGamesScore score = GetPlayerScore(leaderboardId);
			Console.WriteLine(score == null ? "  no scores yet" : "  " + score.rank + ". " + _localUser.userName + "  " + score.formattedValue);
		}

		public void ShowAchievementsUI() {
			if (!_localUser.authenticated) {
				Console.WriteLine("achievements: not signed in to Google Play");
				return;
			}
			Console.WriteLine("achievements:" + (_achievements.Count == 0 ? " none reported yet" : ""));
			foreach (KeyValuePair<string, double> achievement in _achievements) {
				Console.WriteLine("  " + achievement.Key + "  " + achievement.Value.ToString("0.#", CultureInfo.InvariantCulture) + "%");
			}
		}

		private PlayGamesScore GetPlayerScore(string leaderboardId) {
			long best;
			if (!_scores.TryGetValue(leaderboardId, out best)) {
				return null;
			}
			return new PlayGamesScore(_localUser.id, 1, best);
		}

		internal static void Log(string text) {
			if (DebugLogEnabled) {
				Debug.Log("[Play Games] " + text);
			}
		}
	}

	public class PlayGamesLocalUser : MonoBehaviour, ILocalUser
	{
		private const float SIGN_IN_TIME = 0.5f;

		private bool _authenticated;
		private Action<bool> _signInCallback;
		private float _signInEndTime;

		public bool authenticated { get { return _authenticated; } }
		public string id { get { return _authenticated ? "local:" + Environment.UserName : ""; } }
		public string userName { get { return _authenticated ? Environment.UserName : ""; } }

		public void Authenticate(Action<bool> callback) {
			_signInCallback = callback;
			_signInEndTime = Time.time + SIGN_IN_TIME;
		}

		private void Update() {
			if (_signInCallback != null && Time.time >= _signInEndTime) {
				Action<bool> callback = _signInCallback;
				_signInCallback = null;
				_authenticated = Environment.GetEnvironmentVariable("HILOW_NO_PLAY_ACCOUNT") != "1";
				Console.WriteLine(_authenticated ? "Google Play: signed in as " + userName : "Google Play: sign-in failed, no account on this device");
				callback(_authenticated);
			}
		}
	}

	public class PlayGamesScore
	{
		public string userID;
		public int rank;
		public long value;
		public string formattedValue;

		public PlayGamesScore(string userID, int rank, long value) {
			this.userID = userID;
			this.rank = rank;
			this.value = value;
			formattedValue = value.ToString("#,##0");
		}
	}

	public class LeaderboardScoreData
	{
		public PlayGamesScore[] Scores;
		public PlayGamesScore PlayerScore;
	}
}
