/*
 * A playing card: value 1 (Ace) to 13 (King), suit, and the number of the deck it was drawn from.
 */
using System;

public class Card {
	public int value;
	public Suits suit;
	public int deckNr;

	public Card(int value, Suits suit) {
		this.value = value;
		this.suit = suit;
	}

	// One higher or one lower, with King and Ace next to each other, so every card has two
	// neighbouring values.
	public bool IsConnected(Card card) {
		int difference = Math.Abs(value - card.value);
		return difference == 1 || difference == 12;
	}
}
