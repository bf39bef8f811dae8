/*
 * Checks what survives a restart by running two processes on one data folder. The first test sets
 * a score, chips, the share sign-in, sound off and a chosen deck. It ends with Quit so the game
 * closes normally, then checks each of these in a second process. The second test edits the saved
 * file between runs and expects data marked as version 8 to be reset when the game starts.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class SavedDataTests {
	[Fact]
	public void ARestartCarriesOnWhereThePlayerLeftOff() {
		string data;
		int score;
		int chips;
		using (GameProcess game = new GameProcess()) {
			data = game.dataPath;
			game.Send("wait 2");
			score = Rounds.Play(game, 3);
			Screen.Node share = game.Dump().Sprite("Button_Share");
			// The first share tap signs in and the second posts, as the share tests show.
			game.Tap(share);
			game.Send("wait 1");
			game.Tap(share);
			game.Send("wait 6");
			game.Tap(game.Dump().Label("Free gift"));
			// Opens the free gift, then taps twice to pick a card and close it, so the gift's
			// chips and the next gift time are saved.
			game.Send("wait 1", "tap 0 0", "wait 5", "tap 0 0", "wait 2");
			chips = (int)game.Saved("Stats")["chipBalance"];

			game.Tap(game.Dump().Sprite("Button_Settings"));
			game.Send("wait 1");
			// Turns sound effects off; the second process must log button sounds at volume 0 and
			// never at volume 1.
			game.Tap(game.Dump().Sprite("Checkbox_On"));
			game.Tap(game.Dump().Button("Close"));
			game.Send("wait 1");
			game.Tap(game.Dump().Sprite("Button_Decks"));
			game.Send("wait 1");
			game.Tap(game.Dump().Label("CALMERO"));
			// back leaves the deck list after a deck is picked. Quit closes input so the game
			// saves and exits before the folder is reused.
			game.Send("back", "wait 1");
			game.Quit();
		}

		using (GameProcess game = new GameProcess(data)) {
			game.Send("wait 2");
			Screen screen = game.Dump();
			Assert.Equal(score.ToString(), Rounds.MenuValue(screen, "Best"));
			Assert.NotNull(screen.Label("x" + chips));

			game.Tap(screen.Sprite("Button_Stats"));
			game.Send("wait 1");
			screen = game.Dump();
			Assert.Equal("1", Rounds.MenuValue(screen, "Games played"));
			Assert.Equal(score.ToString(), Rounds.MenuValue(screen, "Session best"));
			Assert.True(game.Logged("sound Button, volume 0"));
			Assert.False(game.Logged("sound Button, volume 1"));
			game.Tap(screen.Button("Close"));
			game.Send("wait 1");

			game.Tap(game.Dump().Sprite("Button_Settings"));
			game.Send("wait 1");
			screen = game.Dump();
			Assert.NotNull(screen.Sprite("Checkbox_Off"));
			game.Tap(screen.Button("Close"));
			game.Send("wait 1");

			game.Tap(game.Dump().Label("Play"));
			game.Send("wait 1.5");
			// Every card shows the deck picked before the restart.
			Assert.All(game.Dump().Shown("CardSprite"), card => Assert.Equal("Decks/Calmero_games", card.children[1].element));
			CardPlayer.Miss(game);
			game.Send("wait 1");
			game.Tap(game.Dump().Button("Close"));
			game.Send("wait 3");
			// The gift opened in the first run is still waiting after the restart, so none is
			// offered.
			Assert.Null(game.Dump().Label("Free gift"));
		}
	}

	[Fact]
	public void DataFromBeforeVersion9StartsClean() {
		string data = Rounds.Installed();
		Rounds.Seed(data, "Stats", stats => {
			stats["gamesPlayed"] = 5;
			stats["scoreRecord"] = 40;
		});
		string file = Path.Combine(data, "PlayerPrefs.json");
		JObject prefs = JObject.Parse(File.ReadAllText(file));
		// With 8 as the last version played, the start resets the seeded stats to 0 and writes 9
		// back.
		prefs["Last_version_played"] = 8;
		File.WriteAllText(file, prefs.ToString());

		using (GameProcess game = new GameProcess(data)) {
			game.Send("wait 2");
			Assert.Equal("0", Rounds.MenuValue(game.Dump(), "Best"));
			Assert.Equal(0, (int)game.Saved("Stats")["gamesPlayed"]);
			Assert.Equal(9, (int)JObject.Parse(File.ReadAllText(file))["Last_version_played"]);
		}
	}
}
