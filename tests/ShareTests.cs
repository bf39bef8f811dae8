/*
 * Checks sharing from the menu. The first tap on share only signs in. Each later tap posts the
 * score with a screenshot saved in the data folder and shows 'Shared!'. A post whose screenshot
 * file is deleted shows 'Sharing failed'.
 */
using System.IO;
using Xunit;

public class ShareTests {
	[Fact]
	public void ShareSignsInThenPostsTheScoreWithAScreenshot() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			int score = Rounds.Play(game, 3);
			Screen.Node share = game.Dump().Sprite("Button_Share");
			game.Tap(share);
			game.Send("wait 1");
			game.Dump();
			Assert.True(game.Logged("twitter: logged in as"));
			Assert.False(game.Logged("tweet:"));

			// Two posts in a row, each adding one more log line with the same score.
			for (int i = 1; i <= 2; i++) {
				game.Tap(share);
				game.Send("wait 2");
				Screen screen = game.Dump();
				Assert.Equal(i, game.CountLogged("tweet: I just scored " + score + " points!"));
				Assert.True(File.Exists(Path.Combine(game.dataPath, "hilow_score.png")));
				Assert.NotNull(screen.Label("Shared!"));
				game.Send("wait 4");
			}

			// After sharing, Play still starts a round.
			game.Tap(game.Dump().Label("Play"));
			game.Send("wait 1.5");
			Assert.Null(game.Dump().Label("Play"));
		}
	}

	[Fact]
	public void APostThatFailsIsReported() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			Screen.Node share = game.Dump().Sprite("Button_Share");
			game.Tap(share);
			game.Send("wait 1");
			game.Tap(share);
			game.Send("wait 1.2");
			game.Dump();
			Assert.True(game.Logged("tweet:"));
			// Deletes the screenshot shortly after the post starts, which makes the post fail.
			File.Delete(Path.Combine(game.dataPath, "hilow_score.png"));

			game.Send("wait 1");
			Assert.NotNull(game.Dump().Label("Sharing failed"));
		}
	}
}
