using System;
using System.Collections.Generic;
using System.Linq;

// Plays the round through the screen, as a player does: the match card is the lowest raised card,
// the row to tap is the lowest row above it.
public static class CardPlayer {
	private static readonly string[] _values = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

	public static bool AreNeighbours(string a, string b) {
		int distance = Math.Abs(Array.IndexOf(_values, a) - Array.IndexOf(_values, b));
		return distance == 1 || distance == 12;
	}

	public static Screen.Card MatchCard(Screen screen) {
		return screen.Cards().Where(c => c.raised).OrderBy(c => c.y).First();
	}

	public static List<Screen.Card> NextRow(Screen screen) {
		Screen.Card match = MatchCard(screen);
		List<Screen.Card> above = screen.Cards().Where(c => c.y > match.y + 10).ToList();
		float rowY = above.Min(c => c.y);
		return above.Where(c => Math.Abs(c.y - rowY) < 1).ToList();
	}

	// Taps the card one higher or one lower than the match card (the face-down one when no face-up
	// card fits), count times, quickly enough to build a combo. Gives the texts shown meanwhile.
	public static HashSet<string> Match(GameProcess game, int count) {
		HashSet<string> texts = new HashSet<string>();
		for (int i = 0; i < count; i++) {
			Screen screen = game.Dump();
			texts.UnionWith(screen.nodes.Where(n => n.shown && n.text != null).Select(n => n.text));
			Screen.Card card = Neighbour(screen, NextRow(screen));
			game.Send(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", card.x, card.y), "wait 0.45");
		}
		return texts;
	}

	// The one card of the row that fits: the face-up neighbour, else the face-down card.
	private static Screen.Card Neighbour(Screen screen, List<Screen.Card> row) {
		string match = MatchCard(screen).value;
		return row.FirstOrDefault(c => c.value != null && AreNeighbours(match, c.value)) ?? row.First(c => c.value == null);
	}

	// Taps a card of the next row that does not fit.
	public static void Miss(GameProcess game) {
		Screen screen = game.Dump();
		List<Screen.Card> row = NextRow(screen);
		Screen.Card neighbour = Neighbour(screen, row);
		Screen.Card card = row.First(c => c != neighbour);
		game.Send(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", card.x, card.y));
	}
}
