/*
 * Keeps the player's settings in one instance, loaded on first access as JSON from SavedData under
 * the key "Settings" and written back by Save; missing or unparsable data gives the field
 * defaults.
 */
using System;

namespace HiLow {
	public class Settings {
		
		// private vars
		
		private const string _key = "Settings";
		private static Settings _instance;
		
		// public vars
		
		public bool soundFxOn = true; // persists
		public string activeDeck = "Default"; // persists
		public bool randomizeDeck; // persists
		public bool remindersOn; // persists
		public QualityLevel qualityLevel = QualityLevel.High; // persists
		public string language = string.Empty; // persists, empty for the system's language
		
		//---------------------------------------------------------
		// SINGLETON
		//---------------------------------------------------------
		public static Settings instance {
			get {
				if(_instance == null) {
					Load();
				}
				return _instance;
			}
		}
		
		// load
		private static void Load() {
			SavedData savedData = SavedData.Load(_key);
			if(savedData != null) {
				try {
					_instance = JsonFx.Json.JsonReader.Deserialize<Settings>(savedData.decryptedData);
				} catch(Exception) {
					_instance = new Settings();
				}
			} else {
				_instance = new Settings();
			}
		}
		
		// save
		public void Save() {
			// Writes the shared instance, whichever Settings object this is called on.
			SavedData.Save(_instance, _key);
		}
		
		// reset
		public void Reset() {
			// Only the copy in memory changes; the stored values stay until Save is next called.
			_instance = new Settings();
		}
	}
}
