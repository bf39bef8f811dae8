/*
 * One row of cards on the table, with the chip that may lie on it.
 */
using System.Collections.Generic;

public class CardRow {
	public List<CardSprite> cards = new List<CardSprite>();
	public Chip chip;

	public void Add(CardSprite card) {
		cards.Add(card);
	}

	public void Clear() {
		cards.Clear();
	}
}
