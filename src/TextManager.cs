using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

public class TextManager {
	private string _language;
	private List<string> _texts = new List<string>();
	
	public static string[] languages = new string[] { "English", "German", "French", "Spanish", "Russian", "Italian", "Portuguese", "Dutch" };
	
	// singleton
	private static TextManager instance = null;
	
	// hash table used to store the loaded text
	private static Hashtable textTable = null;
	
	private TextManager() { }
	
	public static TextManager GetInstance() {
		if(instance == null) {
			instance = new TextManager();
			textTable = new Hashtable();
			instance.LoadLanguage("English"); // load english first
			Debug.Log("Attempting to load system language: " + Application.systemLanguage);
			instance.LoadLanguage(Application.systemLanguage.ToString()); // load system default
		}
		return instance;
	}
	
	// e.g. LoadLanguage("Swedish")
	public bool LoadLanguage(string filename) {
		// the path name in the Resources folder minus the file extension
		string path = "Languages/"+filename;
		
		TextAsset asset = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if(asset == null) {
			Debug.Log(path + " file not found.");
			return false;
		}
		// clear previous language
		textTable.Clear();
		texts.Clear();

		// decode the bytes as UTF8
        string theText = System.Text.Encoding.UTF8.GetString(asset.bytes);
		
        StringReader reader = new StringReader(theText);
		string key, value;
		while(true) {
			key = reader.ReadLine();
			value = reader.ReadLine();
			if(key != null && value != null) {
				// add unescaped line endings (\n)
				value = Regex.Unescape(value);
				textTable.Add(key, value);
				texts.Add(value);
			} else {
				break;
			}
		}
		reader.Close();
		_language = filename;
		return true;
	}
	
	public List<string> texts {
		get { return _texts; }
	}
	
	// returns the specified key text if its defined, otherwise a placeholder
	public string GetText(string key) {
		if(textTable.ContainsKey(key)) {
			return (string)textTable[key];
		} else {
			Debug.Log("UNKNOWN_TEXT_KEY: " + key);       
			return "UNKNOWN_TEXT_KEY";
		}
	}
	
	public string language {
		get { return _language; }
	}

}
