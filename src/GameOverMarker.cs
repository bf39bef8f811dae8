/*
 * The line near the bottom of the screen that the match card must not sink below. It fades in
 * with Show and out with Hide, and turns from white to red as threatLevel goes from 0 to 1.
 */
using UnityEngine;

public class GameOverMarker : FContainer {
	private static readonly Color COLOR_THREAT = new Color(1.0f, 0.15f, 0.1f);

	public float threatLevel;

	private FSprite _line;
	private FSprite _lineShadow;
	private float _targetAlpha;
	private float _delay;

	public GameOverMarker() {
		_lineShadow = new FSprite("Blank");
		_lineShadow.color = Color.black;
		_lineShadow.alpha = Defines.SHADOW_ALPHA;
		_lineShadow.width = Futile.screen.width;
		_lineShadow.height = 2.0f;
		_lineShadow.y = -3.0f;
		AddChild(_lineShadow);

		_line = new FSprite("Blank");
		_line.width = Futile.screen.width;
		_line.height = 4.0f;
		AddChild(_line);

		alpha = 0.0f;
	}

	public void Show() {
		_delay = 0.0f;
		_targetAlpha = 1.0f;
	}

	public void Hide(bool instant, float delay) {
		_targetAlpha = 0.0f;
		_delay = delay;

		if (instant) {
			_delay = 0.0f;
			alpha = 0.0f;
		}
	}

	public void Update(float time) {
		if (_delay > 0.0f) {
			_delay -= time;
		} else {
			alpha = NMMath.Merge(alpha, _targetAlpha, time * 2.0f);
		}

		_line.color = Color.Lerp(Color.white, COLOR_THREAT, threatLevel);
	}
}
