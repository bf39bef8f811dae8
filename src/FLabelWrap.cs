/*
 * A label whose text is broken at spaces into lines no wider than maxLineWidth, measured with the
 * font's advances. Line breaks already in the text are kept. A single word wider than a line stays
 * on a line of its own. Setting the text or maxLineWidth wraps the text again.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class FLabelWrap : FLabel {

	//Private----------------------------------------------------------------
	string _unwrappedText;
	float _maxLineWidth;

	//public methods-------------------------------------------------------
	public FLabelWrap(string fontName, string text, float maxWidth)
		:this(fontName, text, maxWidth, new FTextParams())
	{
	}

	public FLabelWrap(string fontName, string text, float maxWidth, FTextParams textParams)
		:base(fontName, text, textParams)
	{
		_maxLineWidth = maxWidth;
		this.text = text;
	}

	public override string text
	{
		get { return base.text; }
		set
		{
			_unwrappedText = value;
			base.text = Wrap(value);
		}
	}

	public float maxLineWidth
	{
		get { return _maxLineWidth; }
		set
		{
			_maxLineWidth = value;
			base.text = Wrap(_unwrappedText);
		}
	}

	//private methods------------------------------------------------------
	string Wrap(string text)
	{
		if (text == null)
		{
			return null;
		}

		List<string> lines = new List<string>();
		foreach (string paragraph in text.Split('\n'))
		{
			StringBuilder line = new StringBuilder();
			foreach (string word in paragraph.Split(' '))
			{
				if (word.Length == 0)
				{
					continue;
				}

				if (line.Length > 0 && MeasureWidth(line + " " + word) > _maxLineWidth)
				{
					lines.Add(line.ToString());
					line.Length = 0;
				}

				if (line.Length > 0)
				{
					line.Append(' ');
				}
				line.Append(word);
			}
			lines.Add(line.ToString());
		}
		return string.Join("\n", lines.ToArray());
	}

	float MeasureWidth(string line)
	{
		float width = 0f;
		foreach (char c in line)
		{
			FAtlasElement charElement = _font.GetElementForChar(c);
			if (charElement != null)
			{
				width += charElement.sourceSize.x;
			}
		}
		return width;
	}
}
