// Stand-in for Futile's atlas manager, atlas elements and fonts: a plain replacement so the game runs
// outside the engine; not the real Futile. There are no images: an atlas is a plain data file with
// one line per element, "name width height" (sizes in points), and a font is a plain data file with
// its metrics (see src/Resources/Atlases/Font.txt). An unknown element or font name fails loudly,
// as it does with a real atlas.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class FAtlasElement {
	public string name;
	public Rect sourceRect;
	public Vector2 sourceSize;

	public FAtlasElement(string name, float width, float height) {
		this.name = name;
		sourceRect = new Rect(0.0f, 0.0f, width, height);
		sourceSize = new Vector2(width, height);
	}
}

public class FTextParams {
	public float lineHeightOffset;
}

// A font's metrics. Each character it has is an element whose width is the character's advance and
// whose height is the line height.
public class FFont {
	private string _name;
	private float _lineHeight;
	private FTextParams _textParams;
	private Dictionary<char, FAtlasElement> _charElements = new Dictionary<char, FAtlasElement>();

	internal FFont(string name, FAtlasElement element, string config, FTextParams textParams) {
		_name = name;
		_textParams = textParams ?? new FTextParams();

		float defaultAdvance = 0.0f;
		Dictionary<char, float> advances = new Dictionary<char, float>();
		string[] lines = config.Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			string line = lines[i].Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length != (words[0] == "chars" ? 3 : 2)) {
				throw new FormatException("Font " + name + ": bad line: " + line);
			}
			switch (words[0]) {
				case "lineHeight": _lineHeight = ParseNumber(words[1]); break;
				case "advance": defaultAdvance = ParseNumber(words[1]); break;
				case "space": advances[' '] = ParseNumber(words[1]); break;
				case "chars":
					float advance = ParseNumber(words[2]);
					foreach (char c in words[1]) {
						advances[c] = advance;
					}
					break;
				default: throw new FormatException("Font " + name + ": bad line: " + line);
			}
		}

		for (char c = ' '; c <= '~'; c++) {
			float advance = advances.ContainsKey(c) ? advances[c] : defaultAdvance;
			_charElements[c] = new FAtlasElement(element.name + "/" + (int)c, advance, _lineHeight);
		}
	}

	private static float ParseNumber(string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	public string name {
		get { return _name; }
	}

	public float lineHeight {
		get { return _lineHeight; }
	}

	internal FTextParams textParams {
		get { return _textParams; }
	}

	public FAtlasElement GetElementForChar(char c) {
		FAtlasElement element;
		if (_charElements.TryGetValue(c, out element)) {
			return element;
		}
		return null;
	}
}

public class FAtlasManager {
	internal const string WHITE_ELEMENT_NAME = "Futile_White";

	private Dictionary<string, FAtlasElement> _elements = new Dictionary<string, FAtlasElement>();
	private Dictionary<string, FFont> _fonts = new Dictionary<string, FFont>();

	public FAtlasManager() {
		_elements[WHITE_ELEMENT_NAME] = new FAtlasElement(WHITE_ELEMENT_NAME, 16.0f, 16.0f);
	}

	private static string LoadText(string path) {
		TextAsset asset = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if (asset == null) {
			throw new InvalidOperationException("Futile: couldn't load the file Resources/" + path);
		}
		return asset.text;
	}

	public void LoadAtlas(string atlasPath) {
		string[] lines = LoadText(atlasPath).Split('\n');
		for (int i = 0; i < lines.Length; i++) {
			string line = lines[i].Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length != 3) {
				throw new FormatException("Atlas " + atlasPath + ": bad line: " + line);
			}
			float width = float.Parse(words[1], CultureInfo.InvariantCulture);
			float height = float.Parse(words[2], CultureInfo.InvariantCulture);
			_elements[words[0]] = new FAtlasElement(words[0], width, height);
		}
	}

	public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY, FTextParams textParams) {
		FAtlasElement element = GetElementWithName(elementName);
		_fonts[name] = new FFont(name, element, LoadText(configPath), textParams);
	}

	public FAtlasElement GetElementWithName(string elementName) {
		FAtlasElement element;
		if (elementName != null && _elements.TryGetValue(elementName, out element)) {
			return element;
		}
		throw new ArgumentException("Futile: couldn't find an element named '" + elementName + "'");
	}

	public FFont GetFontWithName(string fontName) {
		FFont font;
		if (fontName != null && _fonts.TryGetValue(fontName, out font)) {
			return font;
		}
		throw new ArgumentException("Futile: couldn't find a font named '" + fontName + "'");
	}
}
