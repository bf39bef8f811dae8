/*
 * After one three-match round, checks the stats dialog. All four medal sprites show, along with a
 * graph of recent scores; every score line equals that round and games played is 1. Then it opens
 * the achievement list and scrolls it, goes back, shares and closes.
 */
using System.Linq;
using Xunit;

public class StatsTests {
	[Fact]
	public void TheStatsDialogShowsMedalsScoresAndOpensTheAchievements() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			int score = Rounds.Play(game, 3);
			game.Tap(game.Dump().Sprite("Button_Stats"));
			game.Send("wait 1");
			Screen screen = game.Dump();

			foreach (string medal in new string[] { "Medal_Bronze", "Medal_Silver", "Medal_Gold", "Medal_Diamond" }) {
				Assert.NotNull(screen.Sprite(medal));
			}
			Screen.Node graph = screen.Shown("ScoresGraph").Single();
			Assert.Equal(1 + 12, graph.children.Count);
			Assert.NotNull(screen.Label("Recent scores"));
			Assert.EndsWith("%", Rounds.MenuValue(screen, "Game completion"));
			foreach (string line in new string[] { "Best score", "Today's best", "Session best", "Total score" }) {
				Assert.Equal(score.ToString(), Rounds.MenuValue(screen, line));
			}
			Assert.Equal("1", Rounds.MenuValue(screen, "Games played"));

			game.Tap(screen.Sprite("Button_Info"));
			game.Send("wait 1");
			screen = game.Dump();
			Assert.Equal(19, screen.Shown("AchievementView").Count());
			Assert.NotNull(screen.Label("Play 5 games"));
			// One game of five counts toward the 'Play 5 games' achievement.
			Assert.NotNull(screen.Label("1/5"));

			float top = screen.Label("Play 5 games").y;
			// Dragging from y -200 to -100 and releasing scrolls the list. The label must end more
			// than 100 higher, so the scroll goes on past the drag itself.
			game.Send("down 0 -200", "down 0 -150", "down 0 -100", "up", "wait 1");
			Assert.True(game.Dump().Label("Play 5 games").y > top + 100);

			// back closes the achievements but leaves the stats dialog open for its Share label.
			game.Send("back", "wait 1");
			screen = game.Dump();
			Assert.Empty(screen.Shown("AchievementView"));
			game.Tap(screen.Label("Share"));
			game.Send("wait 2.5");
			screen = game.Dump();
			Assert.True(game.Logged("tweet: Check out my card game stats!"));
			Assert.True(game.Logged("hilow_stats.png"));

			game.Tap(screen.Button("Close"));
			game.Send("wait 1");
			screen = game.Dump();
			Assert.Empty(screen.Shown("DialogStats"));
			game.Tap(screen.Label("Play"));
			game.Send("wait 1.5");
			Assert.Null(game.Dump().Label("Play"));
		}
	}
}
