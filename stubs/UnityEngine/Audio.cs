// Stand-in for Unity's audio and texture types (AudioSource, AudioListener, AudioClip, WWW, Texture):
// a plain replacement so the game runs outside Unity; not the real engine. Nothing is played or drawn.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioClip : Object
	{
		public bool isReadyToPlay {
			get { return true; }
		}
	}

	public class WWW
	{
		private AudioClip _audioClip = new AudioClip();

		public WWW(string url) {
			this.url = url;
		}

		public string url { get; private set; }

		public AudioClip audioClip {
			get { return _audioClip; }
		}

		public AudioClip GetAudioClip(bool threeD) {
			return _audioClip;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}
}
