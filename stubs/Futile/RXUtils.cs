// Stand-in for helpers that come with Futile (RXColor, the Rect extension CloneWithExpansion,
// RXScroller and FDrawingQuad): a plain replacement so the game runs outside the engine; not the real
// Futile.
using System;
using UnityEngine;

public static class RXColor {
	// 0xRRGGBB, fully opaque.
	public static Color GetColorFromHex(uint hex) {
		return new Color(((hex >> 16) & 0xFF) / 255.0f, ((hex >> 8) & 0xFF) / 255.0f, (hex & 0xFF) / 255.0f, 1.0f);
	}
}

public static class RXRectExtensions {
	public static Rect CloneWithExpansion(this Rect rect, float expansionAmount) {
		return new Rect(rect.x - expansionAmount, rect.y - expansionAmount, rect.width + expansionAmount * 2.0f, rect.height + expansionAmount * 2.0f);
	}
}

// One quad of a drawn shape; nothing is drawn here, so it carries nothing.
public class FDrawingQuad {
}

// A one-dimensional drag scroller. Callers show their content at y = -GetPos(), so moving the finger
// up by d lowers the position by d. A released drag keeps its speed, slows down and settles inside
// [boundsMin, boundsMax].
public class RXScroller {
	private const float FRICTION_PER_SECOND = 0.05f;
	private const float MIN_SPEED = 5.0f;
	private const float RETURN_RATE = 10.0f;
	private const float MAX_DRAG_PAUSE = 0.1f;

	public float boundsMin;
	public float boundsMax;

	private float _position;
	private float _speed;
	private bool _isDragging;
	private float _dragLastY;
	private float _dragLastTime;

	public RXScroller(float position, float boundsMin, float boundsMax) {
		_position = position;
		this.boundsMin = boundsMin;
		this.boundsMax = boundsMax;
	}

	public void SetPos(float position) {
		_position = position;
	}

	public float GetPos() {
		return _position;
	}

	// Jumps to the position and stops there.
	public void SnapToPos(float position) {
		_position = position;
		_speed = 0.0f;
	}

	public void BeginDrag(float touchY) {
		_isDragging = true;
		_speed = 0.0f;
		_dragLastY = touchY;
		_dragLastTime = Time.time;
	}

	public void UpdateDrag(float touchY) {
		float delta = touchY - _dragLastY;
		float elapsed = Time.time - _dragLastTime;
		_position -= delta;
		if (elapsed > 0.0f) {
			_speed = -delta / elapsed;
		}
		_dragLastY = touchY;
		_dragLastTime = Time.time;
	}

	// A finger that rested before it was lifted throws nothing.
	public void EndDrag(float touchY) {
		if (touchY != _dragLastY) {
			UpdateDrag(touchY);
		}
		if (Time.time - _dragLastTime > MAX_DRAG_PAUSE) {
			_speed = 0.0f;
		}
		_isDragging = false;
	}

	public void Update() {
		if (_isDragging) {
			return;
		}
		float deltaTime = Time.deltaTime;

		_position += _speed * deltaTime;
		_speed *= Mathf.Pow(FRICTION_PER_SECOND, deltaTime);
		if (Mathf.Abs(_speed) < MIN_SPEED) {
			_speed = 0.0f;
		}

		float bound = Mathf.Clamp(_position, boundsMin, boundsMax);
		if (_position != bound) {
			// Past a bound the content stops and is drawn back to it.
			_speed = 0.0f;
			_position += (bound - _position) * Mathf.Min(1.0f, RETURN_RATE * deltaTime);
			if (Mathf.Abs(bound - _position) < 0.5f) {
				_position = bound;
			}
		}
	}
}
