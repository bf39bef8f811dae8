/*
 * Keeps the fixed list of 31 decks (three named ones and Deck_1 to Deck_28) behind one lazily
 * created instance, and stores which are unlocked under the key "Decks". Reset leaves only the
 * default deck unlocked; Load resets first and then copies the saved flags onto decks matched by
 * id. The prize list and the deck counts look only at decks from the default index on, while the
 * active deck and RandomizeDeck use the game settings.
 */
using System;
using System.Collections.Generic;

public class DeckData {
	
	// private vars
	
	private const string _key = "Decks";
	private const int _defaultDeckIdx = 2;		// decks 0 and 1 are unlocked through Facebook, from here on with chips
	private const int _nrOfPrizes = 3;
	private static DeckData _instance;
	
	private List<DeckInfo> _decks = new List<DeckInfo>();
	
	private DeckData() {
		_decks.Add(new DeckInfo("Calmero_games"));
		_decks.Add(new DeckInfo("JalneRen"));
		_decks.Add(new DeckInfo("Default"));
		for(int i = 1; i <= 28; i++) {
			_decks.Add(new DeckInfo("Deck_" + i));
		}
		// Every deck starts locked except the default, until Load is called.
		Reset();
	}
	
	//---------------------------------------------------------
	// SINGLETON
	//---------------------------------------------------------
	public static DeckData instance {
		get {
			if(_instance == null) {
				_instance = new DeckData();
			}
			return _instance;
		}
	}
	
	// load
	public void Load() {
		Reset();
		SavedData savedData = SavedData.Load(_key);
		if(savedData != null) {
			try {
				// Saved entries whose id is not in the list are ignored, and decks missing from
				// the save stay as Reset left them.
				DeckInfo[] savedDecks = JsonFx.Json.JsonReader.Deserialize<DeckInfo[]>(savedData.decryptedData);
				foreach(DeckInfo savedDeck in savedDecks) {
					DeckInfo deck = GetDeckInfo(savedDeck.deckId);
					if(deck != null) {
						deck.unlocked = savedDeck.unlocked;
						deck.unlockedCount = savedDeck.unlockedCount;
					}
				}
			} catch(Exception) {
				// start from scratch
				Reset();
			}
		}
	}
	
	// save
	public void Save() {
		SavedData.Save(_decks, _key);
	}
	
	// reset
	public void Reset() {
		for(int i = 0; i < _decks.Count; i++) {
			_decks[i].unlocked = i == _defaultDeckIdx;
			_decks[i].unlockedCount = 0;
		}
	}
	
	public int GetDeckCount() {
		return _decks.Count;
	}
	
	public DeckInfo GetDeckInfo(int idx) {
		if(idx < 0 || idx >= _decks.Count) {
			return null;
		}
		return _decks[idx];
	}
	
	public DeckInfo GetDeckInfo(string deckId) {
		foreach(DeckInfo deck in _decks) {
			if(deck.deckId.Equals(deckId)) {
				return deck;
			}
		}
		return null;
	}
	
	public DeckInfo GetActiveDeck() {
		// An active deck id that matches no deck falls back to the default deck.
		DeckInfo deck = GetDeckInfo(HiLow.Settings.instance.activeDeck);
		if(deck == null) {
			deck = _decks[_defaultDeckIdx];
		}
		return deck;
	}
	
	public int CountUnlockedDecks() {
		int count = 0;
		foreach(DeckInfo deck in _decks) {
			if(deck.unlocked) {
				count++;
			}
		}
		return count;
	}
	
	public int CountUnlockableDecks() {
		return _decks.Count;
	}
	
	// locked decks that chips can unlock
	public int CountDecksLeftToUnlock() {
		int count = 0;
		// Starts at the default index, so decks before it are not counted.
		for(int i = _defaultDeckIdx; i < _decks.Count; i++) {
			if(!_decks[i].unlocked) {
				count++;
			}
		}
		return count;
	}
	
	// different chip decks, one of them still locked while any is
	public List<DeckInfo> GetRandomPrizeList() {
		List<DeckInfo> lockedDecks = new List<DeckInfo>();
		List<DeckInfo> otherDecks = new List<DeckInfo>();
		for(int i = _defaultDeckIdx; i < _decks.Count; i++) {
			if(_decks[i].unlocked) {
				otherDecks.Add(_decks[i]);
			} else {
				lockedDecks.Add(_decks[i]);
			}
		}
		
		DeckInfo lockedPrize = null;
		// Takes one random locked deck aside and puts the other locked decks in the pool with the
		// unlocked ones.
		if(lockedDecks.Count > 0) {
			lockedPrize = lockedDecks[NMRandom.Int(lockedDecks.Count)];
			lockedDecks.Remove(lockedPrize);
			otherDecks.AddRange(lockedDecks);
		}
		
		List<DeckInfo> prizes = new List<DeckInfo>();
		// With a locked deck set aside, two more decks are drawn so it makes three; each draw
		// removes the deck from the pool, so no deck appears twice.
		while(prizes.Count < _nrOfPrizes - (lockedPrize != null ? 1 : 0)) {
			DeckInfo deck = otherDecks[NMRandom.Int(otherDecks.Count)];
			otherDecks.Remove(deck);
			prizes.Add(deck);
		}
		if(lockedPrize != null) {
			// Puts the locked deck at a random place among the three.
			prizes.Insert(NMRandom.Int(prizes.Count + 1), lockedPrize);
		}
		return prizes;
	}
	
	public void RandomizeDeck() {
		List<DeckInfo> unlockedDecks = new List<DeckInfo>();
		foreach(DeckInfo deck in _decks) {
			if(deck.unlocked) {
				unlockedDecks.Add(deck);
			}
		}
		// Chooses among all unlocked decks, including those before the default index, and saves
		// the settings right away.
		HiLow.Settings.instance.activeDeck = unlockedDecks[NMRandom.Int(unlockedDecks.Count)].deckId;
		HiLow.Settings.instance.Save();
	}
}
