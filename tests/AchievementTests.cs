/*
 * Plays eight rounds in a fresh game twice and checks where the completed achievements go. The
 * first game must log a fever progress report of 100 and show no unlock label. The game built with
 * (null, false) must log no report, show the unlock in the Transition stage and save
 * percentageReported as 100.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class AchievementTests {
	/// <summary>
	/// Picks the saved record whose achievementId equals the enum's value; First throws if the save
	/// holds none.
	/// </summary>
	private static JToken Saved(GameProcess game, Achievements id) {
		return game.Saved("Achievements").Children().First(a => (int)a["achievementId"] == (int)id);
	}

	[Fact]
	public void SignedInCompletedAchievementsAreReportedToGooglePlay() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			Rounds.Play(game, 8);
			Screen screen = game.Dump();
			Assert.True(game.Logged("report progress ACHIEVEMENT_ID_FEVER: 100"));
			Assert.Null(screen.Label("Achievement unlocked!"));
			Assert.Equal(1, (int)Saved(game, Achievements.HiLow_good_start)["valueCurrent"]);
			Assert.True((int)Saved(game, Achievements.HiLow_fever)["valueCurrent"] >= 1);
		}
	}

	[Fact]
	public void SignedOutANewlyCompletedAchievementShowsInTheMessageBar() {
		using (GameProcess game = new GameProcess(null, false)) {
			game.Send("wait 2");
			Rounds.Play(game, 8);
			Screen screen = game.Dump();
			Assert.False(game.Logged("report progress ACHIEVEMENT_ID_FEVER"));
			Assert.Equal("Transition", screen.Label("Achievement unlocked!").stage);
			Assert.NotNull(screen.Label("Reach fever mode"));
			Assert.Equal(100, (float)Saved(game, Achievements.HiLow_fever)["percentageReported"]);
		}
	}
}
