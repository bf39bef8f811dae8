/*
 * A label drawn over a dark copy of itself: two labels with the same text and anchors in one
 * container, the copy in black at shadowAlpha and moved by shadowOffsetX and shadowOffsetY. color and
 * textColor are both the front label's colour.
 */
using UnityEngine;


public class FLabelShadow : FContainer {

	//Private----------------------------------------------------------------
	FLabel _shadow;
	FLabel _label;

	//public methods-------------------------------------------------------
	public FLabelShadow(string fontName, string text)
	{
		_shadow = new FLabel(fontName, text);
		_shadow.color = Color.black;
		_shadow.alpha = 0.3f;
		_shadow.x = 2f;
		_shadow.y = -2f;
		AddChild(_shadow);

		_label = new FLabel(fontName, text);
		AddChild(_label);
	}

	public string text
	{
		get { return _label.text; }
		set
		{
			_label.text = value;
			_shadow.text = value;
		}
	}

	public Color color
	{
		get { return _label.color; }
		set { _label.color = value; }
	}

	public Color textColor
	{
		get { return _label.color; }
		set { _label.color = value; }
	}

	public float anchorX
	{
		get { return _label.anchorX; }
		set
		{
			_label.anchorX = value;
			_shadow.anchorX = value;
		}
	}

	public float anchorY
	{
		get { return _label.anchorY; }
		set
		{
			_label.anchorY = value;
			_shadow.anchorY = value;
		}
	}

	public float shadowOffsetX
	{
		get { return _shadow.x; }
		set { _shadow.x = value; }
	}

	public float shadowOffsetY
	{
		get { return _shadow.y; }
		set { _shadow.y = value; }
	}

	public float shadowAlpha
	{
		get { return _shadow.alpha; }
		set { _shadow.alpha = value; }
	}
}
