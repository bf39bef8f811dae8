using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// Rounds played from the menu as a player does, and the menu's values read back.
public static class Rounds {
	// Plays a round of that many matches, then taps the wrong card and closes the continue dialog;
	// gives the score shown before the miss.
	public static int Play(GameProcess game, int matches, string expectedText = null) {
		game.Tap(game.Dump().Label("Play"));
		game.Send("wait 1.5");
		int score = 0;
		if (matches > 0) {
			if (expectedText != null) {
				Assert.Contains(expectedText, CardPlayer.Match(game, matches));
			} else {
				CardPlayer.Match(game, matches);
			}
			game.Send("wait 1");
			score = int.Parse(game.Dump().Shown("FLabelShadow").First(n => n.x < 0).children[1].text.Replace(",", ""));
		}
		CardPlayer.Miss(game);
		game.Send("wait 1");
		Screen.Node close = game.Dump().Button("Close");
		if (close != null) {
			game.Tap(close);
		}
		game.Send("wait 3");
		return score;
	}

	public static string MenuValue(Screen screen, string name) {
		Screen.Node label = screen.Label(name);
		return label.parent.children[label.parent.children.IndexOf(label) + 1].text;
	}

	// Changes a saved value while the game is not running.
	public static void Seed(string dataPath, string key, Action<JObject> change) {
		string file = Path.Combine(dataPath, "PlayerPrefs.json");
		JObject prefs = JObject.Parse(File.ReadAllText(file));
		JObject value = JObject.Parse((string)prefs[key]);
		change(value);
		prefs[key] = value.ToString();
		File.WriteAllText(file, prefs.ToString());
	}

	// A data folder the game has started with once.
	public static string Installed() {
		using (GameProcess game = new GameProcess()) {
			game.Send("wait 1");
			game.Quit();
			return game.dataPath;
		}
	}
}
