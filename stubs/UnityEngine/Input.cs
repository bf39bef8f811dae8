// Stand-in for Unity's Input: a plain replacement so the game runs outside Unity; not the real
// engine. The host hands in each frame's touches and released keys (Escape is Android's back key).
using System;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		Escape
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		private static Touch[] _touches = new Touch[0];
		private static KeyCode[] _keysUp = new KeyCode[0];

		public static void SetFrameInput(Touch[] touches, KeyCode[] keysUp) {
			_touches = touches ?? new Touch[0];
			_keysUp = keysUp ?? new KeyCode[0];
		}

		public static Touch[] touches {
			get { return (Touch[])_touches.Clone(); }
		}

		public static bool GetKeyUp(KeyCode key) {
			return Array.IndexOf(_keysUp, key) >= 0;
		}

		internal static void Clear() {
			_touches = new Touch[0];
			_keysUp = new KeyCode[0];
		}
	}
}
