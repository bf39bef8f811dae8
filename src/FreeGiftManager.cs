/*
 * Tracks a free gift that falls due every six hours and saves it under one key. The static
 * instance loads itself on first use and falls back to a fresh object when nothing is saved or the
 * saved JSON won't deserialize. Update sets the state from the clock; GiftOpened counts the claim,
 * moves the due time, updates the state and saves.
 */
using System;

public class FreeGiftManager {
	
	// private vars
	
	private const string _key = "FreeGift";
	private const int _hoursBetweenGifts = 6;
	private const int _minGiftAmount = 10;
	private const int _maxGiftAmount = 50;
	private const int _roundsBetweenTimeDisplays = 3;
	private static FreeGiftManager _instance;
	
	private FreeGiftStates _state = FreeGiftStates.Waiting;
	private int _roundsSinceTimeDisplayed;
	
	// public vars
	
	public DateTime nextGiftTime; // persists, due at once on a new install
	public int nrOfGiftsClaimed; // persists
	public bool currentGiftHasBeenOffered; // persists
	
	//---------------------------------------------------------
	// SINGLETON
	//---------------------------------------------------------
	public static FreeGiftManager instance {
		get {
			if(_instance == null) {
				Load();
			}
			return _instance;
		}
	}
	
	public FreeGiftStates state {
		get {
			return _state;
		}
	}
	
	// load
	private static void Load() {
		SavedData savedData = SavedData.Load(_key);
		if(savedData != null) {
			try {
				_instance = JsonFx.Json.JsonReader.Deserialize<FreeGiftManager>(savedData.decryptedData);
			} catch(Exception) {
				_instance = new FreeGiftManager();
			}
		} else {
			_instance = new FreeGiftManager();
		}
	}
	
	// save
	public void Save() {
		SavedData.Save(_instance, _key);
	}
	
	// reset
	public void Reset() {
		_instance = new FreeGiftManager();
	}
	
	public void Update() {
		bool wasReady = _state == FreeGiftStates.ReadyForOpening;
		_state = DateTime.Now >= nextGiftTime ? FreeGiftStates.ReadyForOpening : FreeGiftStates.Waiting;
		if(wasReady && _state == FreeGiftStates.ReadyForOpening) {
			// Update marks the gift offered only on the second call in a row that finds it ready,
			// not on the call where it first turns ready.
			currentGiftHasBeenOffered = true;
		}
	}
	
	public int GetGiftAmount() {
		// The int Range leaves out its maximum, so amounts run from 10 to 49.
		return NMRandom.Range(_minGiftAmount, _maxGiftAmount);
	}
	
	public void GiftOpened() {
		nrOfGiftsClaimed++;
		nextGiftTime = DateTime.Now.AddHours(_hoursBetweenGifts);
		currentGiftHasBeenOffered = false;
		Update();
		Save();
	}
	
	public string GetTimeUntilNextGift() {
		TimeSpan timeLeft = nextGiftTime - DateTime.Now;
		if(timeLeft < TimeSpan.Zero) {
			timeLeft = TimeSpan.Zero;
		}
		// Hours are total hours, not wrapped at 24, and a due time already passed shows as
		// 0:00:00; 90 minutes left gives 1:30:00.
		return string.Format("{0}:{1:00}:{2:00}", (int)timeLeft.TotalHours, timeLeft.Minutes, timeLeft.Seconds);
	}
	
	public bool ShouldTimeBeDisplayed() {
		// Every call counts a round, so this returns true from the third call after TimeDisplayed
		// on, while the gift is waiting.
		_roundsSinceTimeDisplayed++;
		return _state == FreeGiftStates.Waiting && _roundsSinceTimeDisplayed >= _roundsBetweenTimeDisplays;
	}
	
	public void TimeDisplayed() {
		_roundsSinceTimeDisplayed = 0;
	}
	
	public void ClearNotifications() {
		LocalNotifications.ClearAll();
	}
}
