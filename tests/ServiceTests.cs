/*
 * Checks, through the game's log, the calls it makes to outside services. The leaderboard gets the
 * best of two round scores. Seeded stats bring up the rate, like and unlock-deck offers on the
 * menu. The ad banner is shown when play starts and removed at the miss, and only the first round
 * ends with an interstitial.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class ServiceTests {
	[Fact]
	public void TheLeaderboardShowsTheBestScoreReported() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			// Math.Max keeps the higher of the two round scores, and the last logged line must end
			// with it.
			int best = System.Math.Max(Rounds.Play(game, 4), Rounds.Play(game, 2));
			game.Tap(game.Dump().Sprite("Button_Leaderboards_Android"));
			// This Dump only waits until the tap is handled and its log lines are collected.
			game.Dump();
			Assert.True(game.Logged("leaderboard LEADERBOARD_ID_BEST_SCORE:"));
			Assert.Equal(best.ToString(), game.log.Last().Split(' ').Last());
		}
	}

	[Fact]
	public void TheFacebookRateAndUnlockOffersOpenWhatTheyOffer() {
		string data = Rounds.Installed();
		// A next gift time far in the future keeps the free gift from being ready during these
		// runs.
		Rounds.Seed(data, "FreeGift", gift => gift["nextGiftTime"] = "2100-01-01T00:00:00");
		// Each offer runs in its own process on the same folder, with its flag on and gamesPlayed
		// at 17. Quit lets the game save before the next Seed edits the file.
		foreach (string offer in new string[] { "facebookButtonNeeded", "rateButtonNeeded" }) {
			Rounds.Seed(data, "Stats", stats => {
				stats["gamesPlayed"] = 17;
				stats[offer] = true;
			});
			using (GameProcess game = new GameProcess(data)) {
				game.Send("wait 2");
				Rounds.Play(game, 0);
				game.Tap(game.Dump().Label(offer == "rateButtonNeeded" ? "Rate us" : "Like us"));
				game.Dump();
				Assert.Equal(offer == "rateButtonNeeded" ? "open url: http://links.example/HiLow" : "open url: http://links.example/HiLow/facebook", game.log.Last());
				game.Quit();
			}
		}

		// With 150 chips seeded, the menu offers to unlock a deck; this deals three gift cards and
		// shows the deck's price taken off.
		Rounds.Seed(data, "Stats", stats => {
			stats["gamesPlayed"] = 17;
			stats["chipBalance"] = 150;
		});
		using (GameProcess game = new GameProcess(data)) {
			game.Send("wait 2");
			Rounds.Play(game, 0);
			game.Tap(game.Dump().Label("Unlock deck"));
			game.Send("wait 1");
			Screen screen = game.Dump();
			Assert.Equal(3, screen.Shown("CardGift").Count());
			Assert.NotNull(screen.Label("-" + Defines.CHIPS_PER_DECK));
		}
	}

	[Fact]
	public void ABannerShowsWhilePlayingAndAnInterstitialWhenItsCountRunsOut() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 2");
			game.Tap(game.Dump().Label("Play"));
			game.Send("wait 1.5");
			game.Dump();
			Assert.Equal("banner shown", game.log.Last(l => l.StartsWith("banner")));

			CardPlayer.Match(game, 2);
			CardPlayer.Miss(game);
			game.Send("wait 1");
			Screen screen = game.Dump();
			Assert.Equal("banner removed", game.log.Last(l => l.StartsWith("banner")));
			game.Tap(screen.Button("Close"));
			game.Send("wait 3");
			game.Dump();
			Assert.Equal(1, game.CountLogged("interstitial ad shown"));

			// A second round adds no interstitial, so the count stays at 1.
			Rounds.Play(game, 2);
			game.Dump();
			Assert.Equal(1, game.CountLogged("interstitial ad shown"));
		}
	}
}
