/*
 * A deck of 52 cards to draw from. A drawn card leaves the deck and carries the deck's number;
 * the Get methods return null when no card left fits.
 */
using System.Collections.Generic;

public class Deck {
	public int deckNr;

	private List<Card> _cards = new List<Card>();

	public void Reset() {
		_cards.Clear();

		foreach (Suits suit in new Suits[] { Suits.Hearts, Suits.Diamonds, Suits.Spades, Suits.Clubs }) {
			for (int value = 1; value <= 13; value++) {
				_cards.Add(new Card(value, suit));
			}
		}
	}

	public void Shuffle() {
		for (int i = _cards.Count - 1; i > 0; i--) {
			int j = NMRandom.Int(i + 1);
			Card card = _cards[i];
			_cards[i] = _cards[j];
			_cards[j] = card;
		}
	}

	public Card GetRandomCard() {
		if (_cards.Count == 0) {
			return null;
		}
		return DrawCard(NMRandom.Int(_cards.Count));
	}

	public Card GetConnectedCard(Card card) {
		return DrawCard(card, true);
	}

	public Card GetDisconnectedCard(Card card) {
		return DrawCard(card, false);
	}

	private Card DrawCard(Card card, bool connected) {
		List<int> fitting = new List<int>();

		for (int i = 0; i < _cards.Count; i++) {
			if (card.IsConnected(_cards[i]) == connected) {
				fitting.Add(i);
			}
		}

		if (fitting.Count == 0) {
			return null;
		}
		return DrawCard(fitting[NMRandom.Int(fitting.Count)]);
	}

	private Card DrawCard(int index) {
		Card card = _cards[index];
		_cards.RemoveAt(index);
		card.deckNr = deckNr;
		return card;
	}

	public int cardsLeft { get { return _cards.Count; } }
}
