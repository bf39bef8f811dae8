// Stand-in for Unity's Resources and TextAsset: a plain replacement so the game runs outside Unity;
// not the real engine. Reads the data files copied to Resources/ beside the program.
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; private set; }
		public string text { get; private set; }

		internal TextAsset(string name, byte[] bytes, string text) {
			this.name = name;
			this.bytes = bytes;
			this.text = text;
		}
	}

	public static class Resources
	{
		public static Object Load(string path, Type systemTypeInstance) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(file);
			string name = Path.GetFileName(file);
			if (!Directory.Exists(folder)) {
				return null;
			}
			foreach (string candidate in Directory.GetFiles(folder, name + ".*")) {
				if (Path.GetFileNameWithoutExtension(candidate) == name) {
					return new TextAsset(name, File.ReadAllBytes(candidate), File.ReadAllText(candidate));
				}
			}
			return null;
		}
	}
}
