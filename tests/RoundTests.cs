/*
 * Starts rounds from the menu and checks scoring and speed. Matches raise the score and a wrong
 * card ends the round. Once a match reaches level 2, the rows fall more slowly for a short while.
 */
using System.Linq;
using Xunit;

public class RoundTests {
	/// <summary>
	/// The running score is the second child of the first shown shadow label left of centre, with
	/// commas removed, so '1,234' reads as 1234.
	/// </summary>
	private static int Score(Screen screen) {
		return int.Parse(screen.Shown("FLabelShadow").First(n => n.x < 0).children[1].text.Replace(",", ""));
	}

	[Fact]
	public void MatchingCardsScoreAndTheOtherCardEndsTheRound() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			game.Tap(game.Dump().Label("Play"));
			game.Send("wait 1.5");
			Assert.True(game.Dump().Cards().Count >= 8);

			CardPlayer.Match(game, 6);
			game.Send("wait 1");
			Screen screen = game.Dump();
			Assert.True(Score(screen) >= 6, string.Join("\n", game.log));
			Assert.Null(screen.Label("Play"));

			int score = Score(screen);
			CardPlayer.Miss(game);
			game.Send("wait 8");
			screen = game.Dump();
			// The miss plays the error sound and returns to the menu, whose Score shows the score
			// from before the miss.
			Assert.True(game.Logged("sound Error"));
			Assert.NotNull(screen.Label("Play"));
			Assert.Equal(score.ToString(), screen.Label("Score").parent.children[1].text);
		}
	}

	[Fact]
	public void ANewDeckSlowsTheRowsDownForAWhile() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			game.Tap(game.Dump().Label("Play"));
			game.Send("wait 1.5");
			int matches = 0;
			// Matches one at a time until a match's output contains 'Level 2', failing after 40.
			while (!CardPlayer.Match(game, 1).Contains("Level 2")) {
				Assert.True(++matches < 40);
			}

			// Speed is the drop in y of the card to match over two half-second windows: one right
			// after the new deck, and one three seconds later. The first drop must be under three
			// quarters of the second.
			float start = CardPlayer.MatchCard(game.Dump()).y;
			game.Send("wait 0.5");
			float slowed = start - CardPlayer.MatchCard(game.Dump()).y;
			game.Send("wait 2.5");
			float later = CardPlayer.MatchCard(game.Dump()).y;
			game.Send("wait 0.5");
			float normal = later - CardPlayer.MatchCard(game.Dump()).y;
			Assert.True(slowed < normal * 0.75f, slowed + " against " + normal);
		}
	}
}
