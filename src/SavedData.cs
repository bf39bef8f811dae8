/*
 * Stores and reads strings in PlayerPrefs by key; Load returns null when the key is absent, and
 * the object overload writes its argument as JSON through the text overload.
 */
using System.Text;
using UnityEngine;

public class SavedData {
	
	public string decryptedData;
	
	public SavedData(string decryptedData) {
		this.decryptedData = decryptedData;
	}
	
	// load
	public static SavedData Load(string key) {
		if(!PlayerPrefs.HasKey(key)) {
			return null;
		}
		return new SavedData(PlayerPrefs.GetString(key));
	}
	
	// save text
	public static void Save(string text, string key) {
		PlayerPrefs.SetString(key, text);
		// PlayerPrefs.Save writes the change to disk now rather than when the application quits.
		PlayerPrefs.Save();
	}
	
	// save object as json string
	public static void Save(object data, string key) {
		StringBuilder sb = new StringBuilder();
		JsonFx.Json.JsonWriter writer = new JsonFx.Json.JsonWriter(sb, new JsonFx.Json.JsonWriterSettings());
		writer.Write(data);
		Save(sb.ToString(), key);
	}
}
