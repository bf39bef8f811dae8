/*
 * Draws a full-screen-width horizontal line with a thin shadow and a label, placed at a game-space
 * height. Reset lets one marker be reused for new text, height and type, and Update scrolls it
 * into screen space and matches its line colour to the background every frame.
 */
using UnityEngine;

public class ScoreMarker : FContainer
{
	//Private----------------------------------------------------------------
	FSprite _line;
	FSprite _lineShadow;
	FLabel _label;
	float _gameY;
	ScoreMarkerType _type;

	//public methods-------------------------------------------------------
	public ScoreMarker()
	{
		_lineShadow = new FSprite("Blank");
		_lineShadow.color = Color.black;
		_lineShadow.alpha = Defines.SHADOW_ALPHA;
		_lineShadow.width = Futile.screen.width;
		AddChild(_lineShadow);

		_line = new FSprite("Bar");
		_line.width = Futile.screen.width;
		AddChild(_line);

		_label = new FLabel("Font", "TEMP");
		_label.alpha = 0.5f;
		AddChild(_label);
	}

	public void Reset(string text, float gameY, float lineHeight , ScoreMarkerType type)
	{
		// Stored in game space; Update converts it to screen space.
		_gameY = gameY;
		_type = type;
		_line.height = lineHeight;
		_lineShadow.height = 2f;
		// Puts a 2-unit shadow at the line's bottom edge.
		_lineShadow.y = _line.y - (_line.height * 0.5f);
		_label.text = text;
	}

	public void Update(float time, float offsetY)
	{
		// Subtracts the scroll offset: gameY 500 with offsetY 320 puts the marker at y 180.
		y = _gameY - offsetY;

		_line.color = Background.instance.color;
	}

	//private methods------------------------------------------------------
	public float height { get { return _line.height; } }
	public float gameY { get { return _gameY; } }
	public ScoreMarkerType type { get { return _type; } }
}
