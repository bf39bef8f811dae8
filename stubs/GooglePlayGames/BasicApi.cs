// Stand-in for the Google Play Games plug-in's leaderboard request options (GooglePlayGames.BasicApi):
// a plain replacement so the game runs outside the device; only the options the game asks for.
namespace GooglePlayGames.BasicApi
{
	public enum LeaderboardStart
	{
		PlayerCentered
	}

	public enum LeaderboardCollection
	{
		Social
	}

	public enum LeaderboardTimeSpan
	{
		AllTime
	}
}
