/*
 * Plays two rounds in one process and checks the saved stats, the reported score and the menu
 * after each. The first round, with three matches, sets the record but shows no 'New record!'
 * label. The second, with thirty matches, must beat it and earn a bronze medal below 100 points or
 * a silver one from 100.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class ResultTests {
	[Fact]
	public void TheResultIsSavedReportedAndShownWithRecordAndMedal() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			int first = Rounds.Play(game, 3);
			Screen screen = game.Dump();

			JToken stats = game.Saved("Stats");
			Assert.Equal(1, (int)stats["gamesPlayed"]);
			Assert.Equal(first, (int)stats["scoreRecord"]);
			Assert.Equal(first, (int)stats["recentScores"][0]);
			Assert.True(game.Logged("report score " + first));
			Assert.Equal(first.ToString(), Rounds.MenuValue(screen, "Score"));
			Assert.Equal(first.ToString(), Rounds.MenuValue(screen, "Best"));
			Assert.Null(screen.Label("New record!"));
			Assert.NotNull(screen.Label("Free gift"));

			int second = Rounds.Play(game, 30, "Level 2");
			screen = game.Dump();
			Assert.True(second >= 50);
			Assert.Equal(second.ToString(), Rounds.MenuValue(screen, "Best"));
			Assert.NotNull(screen.Label("New record!"));
			Assert.NotNull(screen.Sprite(second >= 100 ? "Medal_Silver" : "Medal_Bronze"));
			stats = game.Saved("Stats");
			Assert.Equal(2, (int)stats["gamesPlayed"]);
			// medalsCollected is indexed 0 for bronze and 1 for silver, matching the sprite
			// checked above.
			Assert.Equal(1, (int)stats["medalsCollected"][second >= 100 ? 1 : 0]);
		}
	}
}
