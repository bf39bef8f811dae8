// Stand-in for Unity's Application: a plain replacement so the game runs outside Unity; not the real
// engine. Saved data goes to the folder named by HILOW_DATA, else the user's local data folder.
using System;
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		English
	}

	public static class Application
	{
		private static readonly byte[] _blankPng = {
			0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
			0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
			0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0x60, 0x00, 0x02, 0x00,
			0x00, 0x05, 0x00, 0x01, 0x7A, 0x5E, 0xAB, 0x3F, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
			0xAE, 0x42, 0x60, 0x82
		};

		private static string _persistentDataPath;

		public static string persistentDataPath {
			get {
				if (_persistentDataPath == null) {
					string path = Environment.GetEnvironmentVariable("HILOW_DATA");
					if (string.IsNullOrEmpty(path)) {
						path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HiLow");
					}
					Directory.CreateDirectory(path);
					_persistentDataPath = path;
				}
				return _persistentDataPath;
			}
		}

		public static bool isEditor {
			get { return false; }
		}

		public static SystemLanguage systemLanguage {
			get { return SystemLanguage.English; }
		}

		public static void CaptureScreenshot(string filename) {
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), _blankPng);
		}

		public static void OpenURL(string url) {
			Console.WriteLine("open url: " + url);
		}
	}
}
