// Stand-in for Futile's sprites (FSprite, FSliceSprite, FRadialWipeSprite) and shaders: a plain
// replacement so the game runs outside the engine; not the real Futile. A sprite shows an atlas
// element at the element's size times its scale, and draws nothing.
using System;
using UnityEngine;

public class FShader {
	public static readonly FShader Normal = new FShader();
	public static readonly FShader Additive = new FShader();
	public static readonly FShader SolidColored = new FShader();

	private FShader() {
	}
}

public class FSprite : FNode {
	protected FAtlasElement _element;
	protected Color _color = Color.white;
	protected FShader _shader = FShader.Normal;

	public FSprite(string elementName) : this(Futile.atlasManager.GetElementWithName(elementName)) {
	}

	public FSprite(FAtlasElement element) {
		_element = element;
	}

	public FAtlasElement element {
		get { return _element; }
		set { _element = value; }
	}

	public void SetElementByName(string elementName) {
		element = Futile.atlasManager.GetElementWithName(elementName);
	}

	public virtual float width {
		get { return _scaleX * _element.sourceSize.x; }
		set { _scaleX = value / _element.sourceSize.x; }
	}

	public virtual float height {
		get { return _scaleY * _element.sourceSize.y; }
		set { _scaleY = value / _element.sourceSize.y; }
	}

	public Color color {
		get { return _color; }
		set { _color = value; }
	}

	public FShader shader {
		get { return _shader; }
		set { _shader = value; }
	}

	// The unscaled local rectangle the sprite covers, centred on its position.
	public virtual Rect textureRect {
		get { return new Rect(-_element.sourceSize.x * 0.5f, -_element.sourceSize.y * 0.5f, _element.sourceSize.x, _element.sourceSize.y); }
	}
}

// A sprite stretched to its own width and height; the insets (the parts that would not stretch) only
// matter for drawing.
public class FSliceSprite : FSprite {
	private float _width;
	private float _height;

	public FSliceSprite(string elementName, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft)
		: this(Futile.atlasManager.GetElementWithName(elementName), width, height, insetTop, insetRight, insetBottom, insetLeft) {
	}

	public FSliceSprite(FAtlasElement element, float width, float height, float insetTop, float insetRight, float insetBottom, float insetLeft) : base(element) {
		_width = width;
		_height = height;
	}

	public override float width {
		get { return _width; }
		set { _width = value; }
	}

	public override float height {
		get { return _height; }
		set { _height = value; }
	}

	public override Rect textureRect {
		get { return new Rect(-_width * 0.5f, -_height * 0.5f, _width, _height); }
	}
}

// A sprite showing only a pie slice of its element; the slice only matters for drawing.
public class FRadialWipeSprite : FSprite {
	public FRadialWipeSprite(string elementName, bool isClockwise, float baseAngle, float percentage) : base(elementName) {
	}
}
