/*
 * Loses the first round after two matches, then checks the Continue offer. Taking it logs a
 * finished video ad and lets the round go on; the next miss ends the round with no second offer.
 * Closing the offer, or waiting out its count, ends the round with no ad.
 */
using System.Linq;
using Xunit;

public class ContinueTests {
	private static GameProcess LoseFirstRound() {
		GameProcess game = new GameProcess();
		game.Send("wait 2");
		game.Tap(game.Dump().Label("Play"));
		game.Send("wait 1.5");
		CardPlayer.Match(game, 2);
		CardPlayer.Miss(game);
		game.Send("wait 1");
		return game;
	}

	[Fact]
	public void ContinueShowsAVideoAndTheRoundGoesOn() {
		using (GameProcess game = LoseFirstRound()) {
			Screen screen = game.Dump();
			Assert.NotNull(screen.Label("Continue?"));
			// Either digit is accepted because the count may have ticked by the time of the dump.
			Assert.Contains(screen.Shown("FLabel"), n => n.text == "3" || n.text == "2");

			game.Tap(screen.Label("Continue"));
			game.Send("wait 3");
			screen = game.Dump();
			Assert.True(game.Logged("video ad finished"));
			Assert.Null(screen.Label("Continue?"));
			Assert.Null(screen.Label("Play"));

			CardPlayer.Match(game, 2);
			game.Dump();
			// Four Score sounds: the two matches before the miss and the two after continuing.
			Assert.Equal(4, game.CountLogged("sound Score"));

			CardPlayer.Miss(game);
			game.Send("wait 3");
			screen = game.Dump();
			Assert.Null(screen.Label("Continue?"));
			Assert.NotNull(screen.Label("Play"));
		}
	}

	[Fact]
	public void CloseOrTheEndOfTheCountEndsTheRound() {
		using (GameProcess game = LoseFirstRound()) {
			game.Tap(game.Dump().Button("Close"));
			game.Send("wait 3");
			Assert.NotNull(game.Dump().Label("Play"));
			Assert.False(game.Logged("video ad shown"));
		}
		using (GameProcess game = LoseFirstRound()) {
			game.Send("wait 6");
			Assert.NotNull(game.Dump().Label("Play"));
			Assert.False(game.Logged("video ad shown"));
		}
	}
}
