// Stand-in for Futile's FLabel: a plain replacement so the game runs outside the engine; not the real
// Futile. A label keeps its text and measures it with its font's metrics; it draws nothing.
using System;
using UnityEngine;

public class FLabel : FNode {
	protected FFont _font;
	protected FTextParams _textParams;
	protected string _text;
	protected Color _color = Color.white;
	protected float _anchorX = 0.5f;
	protected float _anchorY = 0.5f;
	protected Rect _textRect;

	public FLabel(string fontName, string text) : this(fontName, text, new FTextParams()) {
	}

	public FLabel(string fontName, string text, FTextParams textParams) {
		_font = Futile.atlasManager.GetFontWithName(fontName);
		_textParams = textParams;
		_text = text;
		UpdateTextRect();
	}

	public virtual string text {
		get { return _text; }
		set {
			_text = value;
			UpdateTextRect();
		}
	}

	public FFont font {
		get { return _font; }
	}

	public Color color {
		get { return _color; }
		set { _color = value; }
	}

	public float anchorX {
		get { return _anchorX; }
		set {
			_anchorX = value;
			UpdateTextRect();
		}
	}

	public float anchorY {
		get { return _anchorY; }
		set {
			_anchorY = value;
			UpdateTextRect();
		}
	}

	// The unscaled local rectangle of the text: as wide as its widest line (the sum of the characters'
	// advances; characters the font lacks take no room) and one line height per line, with the line
	// height offsets between lines, placed so that the anchor point is at the label's position.
	public Rect textRect {
		get { return _textRect; }
	}

	private void UpdateTextRect() {
		string[] lines = (_text ?? string.Empty).Split('\n');
		float width = 0.0f;
		for (int i = 0; i < lines.Length; i++) {
			float lineWidth = 0.0f;
			foreach (char c in lines[i]) {
				FAtlasElement charElement = _font.GetElementForChar(c);
				if (charElement != null) {
					lineWidth += charElement.sourceSize.x;
				}
			}
			width = Mathf.Max(width, lineWidth);
		}
		float lineHeightOffset = _font.textParams.lineHeightOffset + _textParams.lineHeightOffset;
		float height = lines.Length * _font.lineHeight + (lines.Length - 1) * lineHeightOffset;
		_textRect = new Rect(-_anchorX * width, -_anchorY * height, width, height);
	}
}
