/*
 * One leaderboard entry: the player's rank, score and its display text, name, id and whether it
 * came from the friends or the global list.
 */
public class Score {
	public int rank;
	public long score;
	public string formattedScore;
	public string alias;
	public string playerId;
	public LeaderboardPlayerScopes scope;
}
