/*
 * Wraps AudioController playback, music, pausing and category volume behind a lazily created
 * singleton component. It can also replace clips of configured audio items with .ogg or .wav files
 * found on disk. Init must run once after the instance exists. It adds an AudioSource and an
 * AudioListener to the GameObject and starts one loading coroutine per matching file in the
 * working directory, or in Assets/ inside the editor. Each file name selects the audio item, and
 * the sub-item, whose clip is replaced.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class SoundPlayer : MonoBehaviour

{
	private FileInfo[] files;
	private string[] fileTypes = new string[]{"ogg","wav"};
	private static SoundPlayer _instance;
	
	/// <summary>
	/// On first access, creates a GameObject carrying this component and records it; Init relies on
	/// that record.
	/// </summary>
	public static SoundPlayer instance
	{
		get
	    {
	        if(_instance == null)
			{
				GameObject soundPlayerGameObject = new GameObject("SoundPlayer");
				_instance = soundPlayerGameObject.AddComponent<SoundPlayer>() ;
				_instance._soundPlayerGameObject = soundPlayerGameObject;
			}
			
	        return _instance;
	    }
	}
	
	public GameObject _soundPlayerGameObject;

	private  AudioSource _soundSource;	
	private string absolutePath = "./";
	
	public GameObject soundPlayerGameObject
	{
		get{
			return _soundPlayerGameObject;
		}
		
		set{
			_soundPlayerGameObject = value;
		}
	}
	
    public void Init()
    {
		_soundSource = _soundPlayerGameObject.AddComponent<AudioSource>();
		
		_soundPlayerGameObject.AddComponent<AudioListener>();

		if (Application.isEditor)
			absolutePath = "Assets/";

		ReloadSounds();
    }
	
	/// <summary>
	/// Only top-level files are scanned. GetFiles throws if the directory does not exist.
	/// </summary>
	private void ReloadSounds()
	{
		DirectoryInfo dir = new DirectoryInfo(absolutePath);
		files = dir.GetFiles();
		foreach(FileInfo file in files)
		{
			if(ValidFileType(file.FullName))
			{
				Debug.Log("Start loading " + file.FullName);
				StartCoroutine(loadFile(file.FullName));
			}
		}
		
	}
	
	/// <summary>
	/// Any path containing ".meta" is rejected. Otherwise the extension must match one of
	/// fileTypes, with a case-sensitive comparison.
	/// </summary>
	private bool ValidFileType(string filename)
	{
		foreach(string name in fileTypes)
		{
			if(filename.IndexOf(".meta") > -1)
			{
				return false;
			}
			if(filename.EndsWith("." + name))
			{
				return true;
			}
		}
		return false;
	}
	
	private bool IsInt(string str)
	{
		int result;
		return int.TryParse(str, out result);
	}
	
	private IEnumerator loadFile(string path) 
	{
		WWW www = new WWW("file://"+path);
		AudioClip myAudioClip = www.audioClip;
		// Yields the WWW until the clip reports ready, then takes it as a non-3D clip.
		while (!myAudioClip.isReadyToPlay)
			yield return www;
		
		AudioClip clip = www.GetAudioClip(false);
		
		// Strips the directory, whichever separator it uses, and the extension to get the base
		// name. For example, Assets/sfx/Card_Flip_2.wav becomes Card_Flip_2.
		String[] parts = path.Split('\\');
		clip.name = parts[parts.Length-1];
		parts = clip.name.Split('.');
		clip.name = parts[parts.Length-2];
		parts = clip.name.Split('/');
		clip.name = parts[parts.Length-1];
		parts = clip.name.Split('_');
		int number = 0;
		string name= null;
		
		// With three or more parts, the two parts before the last form the name, and the last part
		// is the sub-item number when it is numeric. For example, Card_Flip_2 gives name Card_Flip
		// and number 2.
		if(parts.Length > 2)
		{
			if(IsInt(parts[parts.Length-1]))
			{
				number = Convert.ToInt32(parts[parts.Length-1]);
			}
			name = parts[parts.Length-3] + "_" + parts[parts.Length-2];
			Debug.Log("Replacing audio item: " + name+"_"+number);
		}
		else if(parts.Length > 1)
		{
			if(IsInt(parts[parts.Length-1]))
			{
				number = Convert.ToInt32(parts[parts.Length-1]);
				name = parts[parts.Length-2];
				Debug.Log("Replacing audio item: " + name+"_"+number);
			}
			else
			{
				name = parts[parts.Length-2] + "_" + parts[parts.Length-1];
				Debug.Log("Replacing audio item: " + name);
			}
		}
		else
		{
			number = 0;
			name = parts[parts.Length-1];
			Debug.Log("Replacing audio item: " + name);
		}

		// First tries name as an item and replaces sub-item number. Failing that, it tries
		// name_number as an item and replaces its first sub-item. For example, Card_Flip with
		// number 2 and no item called Card_Flip looks up Card_Flip_2.
		AudioItem item = AudioController.GetAudioItem(name);
		if(item != null)
		{
			if(number < item.subItems.Length)
			{
				item.subItems[number].Clip = clip;
				Debug.Log("Replacement succesful!");
			}
			else
			{
				Debug.Log("Can't find sub item: " + number);
			}
		}
		else
		{
			item = AudioController.GetAudioItem(name+"_"+number);
			
			if(item != null)
			{
				item.subItems[0].Clip = clip;
				Debug.Log("Replacement succesful!");
			}
			else
			{
				Debug.Log("Can't find audio item: " + name);
			}
		}
		yield break;
	}
	
	#region CATEGORY VOLUME
	public void SetVolume(string categoryId, float volume)
	{
		AudioController.SetCategoryVolume(categoryId, volume);
	}
	#endregion
	

	#region PAUSE/RESUME
	
	public void Pause()
	{
		// Pausing and unpausing all audio fade over 0.5 s. Music pause, resume and stop use the
		// same fade.
		AudioController.PauseAll(0.5f);
	}
	
	public void Resume()
	{
		AudioController.UnpauseAll(0.5f);		
	}
	
	
	// music
	public void PlayMusic(string soundId, float delay = 0.0f)
	{
		AudioController.PlayMusic(soundId, 1.0f, delay, 0.0f);
	}
	public void PauseMusic()
	{
		AudioController.PauseMusic(0.5f);
	}
	public void ResumeMusic()
	{
		AudioController.UnpauseMusic(0.5f);
	}
	public void StopMusic()
	{
		AudioController.StopMusic(0.5f);
	}

	// sound fx
	
	public void PlaySound(string soundId)
	{

		AudioController.Play(soundId);
	}

	public void StopSound(string soundId)
	{
		AudioController.Stop(soundId);
	}
	
	/// <summary>
	/// Pitch and volume are set only if AudioController returned an object for the sound.
	/// </summary>
	public void PlaySound(string soundId, float pitch, float volume = 1.0f)
	{
		AudioObject audioObject = AudioController.Play(soundId);

		if (audioObject != null)
		{
			audioObject.pitch = pitch;
			audioObject.volume = volume;
		}
	}
	
	public void PlaySoundDelayed(string soundId, float delay)
	{
		AudioController.Play(soundId, 1.0f, delay, 0.0f);
	}
	
	public void PlaySoundDelayed(string soundId, float delay, float pitch)
	{
		AudioObject audioObject =AudioController.Play(soundId, 1.0f, delay, 0.0f);
		
		if(audioObject != null)
		{
			audioObject.pitch = pitch;
		}
	}
	
	#endregion

	#region VOLUME
	
	public void SetSoundVolume(float volume)
	{
		AudioController.SetCategoryVolume("Sound FXs", volume);
	}
	
	public void SetMusicVolume(float volume)
	{
		AudioController.SetCategoryVolume("Music", volume);
	}
	
	#endregion
}
