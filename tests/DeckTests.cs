/*
 * Drives the decks dialog through the screen. The first test seeds 150 chips, backs out of one
 * unlock, then pays 100 for a second and finds a third refused. The second test toggles random
 * decks, picks decks by tapping, scrolls the list and checks that the picked deck is dealt in
 * play.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class DeckTests {
	private static Screen OpenDecks(GameProcess game) {
		game.Tap(game.Dump().Sprite("Button_Decks"));
		game.Send("wait 1");
		return game.Dump();
	}

	[Fact]
	public void ChipsUnlockADeckUntilTheyRunShort() {
		string data = Rounds.Installed();
		// Writes chipBalance into the save before the game starts, so the dialog opens with 150
		// chips.
		Rounds.Seed(data, "Stats", stats => stats["chipBalance"] = 150);
		using (GameProcess game = new GameProcess(data)) {
			game.Send("wait 2");
			Screen screen = OpenDecks(game);
			Assert.NotNull(screen.Label("Unlocked 1/31"));

			game.Tap(screen.Label("Unlock deck"));
			game.Send("wait 1");
			Screen gift = game.Dump();
			Assert.Equal(3, gift.Shown("CardGift").Count());
			// Closes the gift before any card is picked, which must cost no chips.
			game.Tap(gift.Button("Close"));
			game.Send("wait 1");
			Assert.DoesNotContain(game.Dump().Shown("CardGift"), card => card.y < 400);
			Assert.Equal(150, (int)game.Saved("Stats")["chipBalance"]);

			game.Tap(screen.Label("Unlock deck"));
			game.Send("wait 1");
			Assert.Equal(3, game.Dump().Shown("CardGift").Count(card => card.y < 400));
			// After a tap at 0 0 and the wait, the unlock has been paid: 150 − 100 leaves the 50
			// checked below.
			game.Send("tap 0 0", "wait 4");
			screen = game.Dump();

			Assert.Equal(50, (int)game.Saved("Stats")["chipBalance"]);
			string deck = (string)game.Saved("Settings")["activeDeck"];
			JToken saved = game.Saved("Decks").Children().First(d => (string)d["deckId"] == deck);
			Assert.True((bool)saved["unlocked"]);
			// The deck drawn can be Default, which is already unlocked, so both the label and the
			// unlocked count depend on the saved activeDeck.
			Assert.NotNull(screen.Label(deck == "Default" ? "Too bad, you had it!" : "New deck!"));

			game.Send("tap 0 0", "wait 2");
			screen = game.Dump();
			Assert.DoesNotContain(screen.Shown("CardGift"), card => card.y < 400);
			Assert.NotNull(screen.Label(deck == "Default" ? "Unlocked 1/31" : "Unlocked 2/31"));

			// A drag from y 300 to y -300 scrolls the dialog before the unlock label is tapped
			// again.
			game.Send("down 220 300", "down 220 -300", "up", "wait 1");
			game.Tap(game.Dump().Label("Unlock deck"));
			game.Send("wait 1");
			screen = game.Dump();
			// With 50 chips left the unlock is refused, and the balance stays at 50.
			Assert.NotNull(screen.Label("Not enough chips"));
			game.Tap(screen.Label("OK"));
			game.Send("wait 1");
			Assert.Null(game.Dump().Label("Not enough chips"));
			Assert.Equal(50, (int)game.Saved("Stats")["chipBalance"]);
		}
	}

	[Fact]
	public void TheDecksDialogPicksDecksAndScrolls() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			Screen screen = OpenDecks(game);
			Assert.Equal(31, screen.Shown("DeckView").Count());
			// Thirty visible locks: on a fresh install only one of the 31 decks is unlocked.
			Assert.Equal(30, screen.nodes.Count(n => n.element == "Lock" && n.shown && n.alpha > 0));

			game.Tap(screen.Sprite("Checkbox_Off"));
			game.Send("wait 0.5");
			Assert.NotNull(game.Dump().Sprite("Checkbox_On"));
			Assert.True((bool)game.Saved("Settings")["randomizeDeck"]);
			// Turns random decks back off before decks are picked by hand.
			game.Tap(game.Dump().Sprite("Checkbox_On"));

			// Tapping CALMERO opens a link, unlocks that deck (count 2/31) and makes it the active
			// deck.
			game.Tap(screen.Label("CALMERO"));
			game.Send("wait 1");
			screen = game.Dump();
			Assert.True(game.Logged("open url: http://links.example/HiLow/facebook"));
			Assert.NotNull(screen.Label("Unlocked 2/31"));
			Assert.Equal("Calmero_games", (string)game.Saved("Settings")["activeDeck"]);

			Screen.Node defaultDeck = screen.Shown("DeckView").First(v => v.children.Any(c => c.element == "Decks/Default"));
			game.Tap(defaultDeck);
			game.Send("wait 0.5");
			Assert.Equal("Default", (string)game.Saved("Settings")["activeDeck"]);
			// Picks CALMERO again, so it is the deck dealt at the end.
			game.Tap(game.Dump().Label("CALMERO"));

			float top = screen.Label("Unlocked 2/31").y;
			// Drags from y -200 to y 100; the label must follow by more than 200.
			game.Send("down 0 -200", "down 0 -100", "down 0 100", "up", "wait 1");
			screen = game.Dump();
			Assert.True(screen.Label("Unlocked 2/31").y > top + 200);

			game.Send("back", "wait 1");
			screen = game.Dump();
			Assert.Empty(screen.Shown("DeckView"));
			game.Tap(screen.Label("Play"));
			game.Send("wait 1.5");
			// Each dealt card's second child names the chosen deck's sprite.
			Assert.All(game.Dump().Shown("CardSprite"), card => Assert.Equal("Decks/Calmero_games", card.children[1].element));
		}
	}
}
