// Stand-in for the Audio Toolkit plug-in (AudioController and its audio items): a device, not
// rebuilt; no sound is played. It prints each sound it is asked to play with the volume it would
// be heard at (the play volume times the item's and its category's), so a category set to 0 is
// heard as silence. The items are the sounds the game plays, all in the category "Sound FXs".
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class AudioController
{
	private static readonly string[] _soundIds = { "Button", "Collect", "Drumroll", "Error", "Medal", "New_Deck", "Score" };

	private static Dictionary<string, AudioItem> _items;
	private static Dictionary<string, float> _categoryVolumes = new Dictionary<string, float>();
	private static string _music;

	public static AudioItem GetAudioItem(string name) {
		if (_items == null) {
			_items = new Dictionary<string, AudioItem>();
			foreach (string id in _soundIds) {
				AudioItem item = new AudioItem();
				item.category = "Sound FXs";
				item.subItems = new AudioSubItem[] { new AudioSubItem() };
				_items[id] = item;
			}
		}
		AudioItem found;
		_items.TryGetValue(name, out found);
		return found;
	}

	public static AudioObject Play(string audioId) {
		return Play(audioId, 1.0f, 0.0f, 0.0f);
	}

	public static AudioObject Play(string audioId, float volume, float delay, float startTime) {
		AudioItem item = GetAudioItem(audioId);
		if (item == null) {
			Console.WriteLine("sound " + audioId + ": no such audio item");
			return null;
		}
		AudioObject audioObject = new AudioObject();
		audioObject.volume = volume * item.volume;
		float categoryVolume;
		if (!_categoryVolumes.TryGetValue(item.category, out categoryVolume)) {
			categoryVolume = 1.0f;
		}
		AudioClip clip = item.subItems[0].Clip;
		Console.WriteLine("sound " + audioId + (clip != null ? " (" + clip.name + ")" : "") + (delay > 0 ? " in " + delay.ToString("0.##", CultureInfo.InvariantCulture) + " s" : "") + ", volume " + (audioObject.volume * categoryVolume).ToString("0.##", CultureInfo.InvariantCulture));
		return audioObject;
	}

	public static void Stop(string audioId) {
		Console.WriteLine("sound " + audioId + " stopped");
	}

	public static void SetCategoryVolume(string category, float volume) {
		_categoryVolumes[category] = volume;
	}

	public static void PauseAll(float fadeOut) {
		Console.WriteLine("audio paused");
	}

	public static void UnpauseAll(float fadeIn) {
		Console.WriteLine("audio resumed");
	}

	public static void PlayMusic(string audioId, float volume, float delay, float startTime) {
		if (Play(audioId, volume, delay, startTime) != null) {
			_music = audioId;
		}
	}

	public static void PauseMusic(float fadeOut) {
		if (_music != null) {
			Console.WriteLine("music " + _music + " paused");
		}
	}

	public static void UnpauseMusic(float fadeIn) {
		if (_music != null) {
			Console.WriteLine("music " + _music + " resumed");
		}
	}

	public static void StopMusic(float fadeOut) {
		if (_music != null) {
			Console.WriteLine("music " + _music + " stopped");
			_music = null;
		}
	}
}

public class AudioObject
{
	public float pitch = 1.0f;
	public float volume = 1.0f;
}

public class AudioItem
{
	public string category;
	public float volume = 1.0f;
	public AudioSubItem[] subItems;
}

public class AudioSubItem
{
	public AudioClip Clip;
}
