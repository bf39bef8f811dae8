public class DeckInfo {
	
	public string deckId; // persists
	public bool unlocked; // persists
	public int unlockedCount; // persists
	
	public DeckInfo(string deckId) {
		this.deckId = deckId;
	}
	
	// the card back's atlas element
	public string element {
		get {
			return "Decks/" + deckId;
		}
	}
}
