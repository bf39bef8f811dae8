/*
 * Checks the two menu offers of chips in a live game process. A watched video adds a fixed number
 * of chips to the saved balance. A free gift shows three cards, adds the picked card's chips to
 * the balance and then counts down to the next gift. Each test plays rounds with Rounds.Play to
 * get back to the menu and reads saved stats through GameProcess.Saved.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class OfferTests {
	[Fact]
	public void WatchingAVideoGivesChips() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			Rounds.Play(game, 0);
			Screen screen = game.Dump();
			// After a round with no match, the menu offers no free gift.
			Assert.Null(screen.Label("Free gift"));

			game.Tap(screen.Label("Free chips"));
			game.Send("wait 3");
			screen = game.Dump();
			Assert.True(game.Logged("video ad finished"));
			Assert.Equal("ButtonExtra", screen.Label("+" + Defines.CHIPS_PER_VIDEO).parent.type);
			Assert.NotNull(screen.Label("x" + Defines.CHIPS_PER_VIDEO));
			Assert.Equal(Defines.CHIPS_PER_VIDEO, (int)game.Saved("Stats")["chipBalance"]);
		}
	}

	[Fact]
	public void AFreeGiftAddsTheChipsOfTheCardPickedAndTellsTheTimeToTheNext() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			Rounds.Play(game, 2);
			game.Tap(game.Dump().Label("Free gift"));
			game.Send("wait 1");
			Screen screen = game.Dump();
			Assert.Equal(3, screen.Shown("CardGift").Count());
			Assert.All(screen.Shown("CardGift"), card => Assert.Equal("Decks/Default", card.descendants.First(n => n.shown && n.element != null).element));

			// Two taps at the centre: after the first, the picked card's chips and the next-gift
			// text show; after the second, the gift cards are gone.
			game.Send("tap 0 0", "wait 5");
			screen = game.Dump();
			int chips = (int)game.Saved("Stats")["chipBalance"];
			Assert.NotNull(screen.Label("+" + chips));
			Assert.Matches(new Regex(@"^Next free gift in [56]:\d\d:\d\d$"), screen.Shown("FLabel").Select(n => n.text).First(t => t.StartsWith("Next free gift")));

			game.Send("tap 0 0", "wait 2");
			screen = game.Dump();
			Assert.Empty(screen.Shown("CardGift"));
			Assert.NotNull(screen.Label("x" + chips));

			// The countdown may not be on the menu right away. Up to six zero-match rounds are
			// played until a label reading a time that starts with 5 or 6 sits inside a
			// ButtonExtra.
			bool timeShown = false;
			for (int round = 0; round < 6 && !timeShown; round++) {
				Rounds.Play(game, 0);
				timeShown = game.Dump().Shown("FLabel").Any(n => Regex.IsMatch(n.text, @"^[56]:\d\d:\d\d$") && n.parent.type == "ButtonExtra");
			}
			Assert.True(timeShown);
		}
	}
}
