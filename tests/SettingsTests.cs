/*
 * Drives the settings dialog in a live process. The sound checkbox flips and is saved, and the
 * dialog opens credits, leaderboards, achievements and a link. Holding the settings button long
 * enough reveals an extra entry. A second test starts without a play account and expects the
 * game's own achievement list.
 */
using System.Linq;
using Xunit;

public class SettingsTests {
	private static Screen OpenSettings(GameProcess game) {
		game.Tap(game.Dump().Sprite("Button_Settings"));
		game.Send("wait 1");
		return game.Dump();
	}

	[Fact]
	public void TheSettingsDialogSwitchesSoundAndOpensItsPages() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			Screen screen = OpenSettings(game);
			Assert.NotNull(screen.Label("Sound effects"));
			// This entry is not listed until the long press further down.
			Assert.Null(screen.Label("Heyzap"));

			game.Tap(screen.Sprite("Checkbox_On"));
			game.Send("wait 0.5");
			Assert.NotNull(game.Dump().Sprite("Checkbox_Off"));
			Assert.False((bool)game.Saved("Settings")["soundFxOn"]);

			// Uses the dump taken before the checkbox tap for the position of the label.
			game.Tap(screen.Label("Credits"));
			game.Send("wait 1");
			screen = game.Dump();
			Assert.True(game.Logged("sound Button, volume 0"));
			Assert.NotNull(screen.Label("Developed by"));
			game.Tap(screen.Button("Close"));
			game.Send("wait 1");
			Assert.Null(game.Dump().Label("Developed by"));

			// Three taps with no wait between them: each logs its call, and none leaves an
			// achievements dialog on screen.
			game.Tap(screen.Label("Leaderboards"));
			game.Tap(screen.Label("Achievements"));
			game.Tap(screen.Label("JALNEREN"));
			game.Send("wait 0.5");
			screen = game.Dump();
			Assert.True(game.Logged("leaderboard LEADERBOARD_ID_BEST_SCORE:"));
			Assert.True(game.Logged("achievements:"));
			Assert.True(game.Logged("open url: http://links.example/JalneRen/facebook"));
			Assert.Empty(screen.Shown("DialogAchievements"));
			Assert.NotNull(screen.Sprite("Checkbox_Off"));

			game.Tap(screen.Button("Close"));
			game.Send("wait 1");
			Screen.Node settings = game.Dump().Sprite("Button_Settings");
			// Pressing without releasing scales the button to 0.9. Held 14 more seconds before
			// release, it brings up the extra entry.
			game.Send(string.Format(System.Globalization.CultureInfo.InvariantCulture, "down {0} {1}", settings.x, settings.y), "wait 1");
			Assert.Equal(0.9f, game.Dump().Sprite("Button_Settings").scale);
			game.Send("wait 14", "up", "wait 1");
			screen = game.Dump();
			game.Tap(screen.Label("Heyzap"));
			game.Send("wait 0.5");
			game.Dump();
			Assert.True(game.Logged("ad test suite:"));
		}
	}

	[Fact]
	public void SignedOutTheAchievementsOpenTheGamesOwnList() {
		using (GameProcess game = new GameProcess(null, false)) {
			game.Send("wait 2");
			game.Tap(OpenSettings(game).Label("Achievements"));
			game.Send("wait 1");
			// Signed out, the game lists its 19 achievements itself and logs the failed sign-in.
			Assert.Equal(19, game.Dump().Shown("AchievementView").Count());
			Assert.True(game.Logged("Google Play: sign-in failed"));
		}
	}
}
