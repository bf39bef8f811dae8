/*
 * The "+n" text that pops up over a scoring card, rises and fades away. Update moves it through
 * Appearing, Floating and Disappearing to Done.
 */
using UnityEngine;

public class Floater : FContainer {
	private FLabel _label;
	private FloaterStates _state;
	private float _progress;
	/// <summary>
	/// Upward speed in units per second; Update adds it to y in every state, Done included, so the
	/// text keeps rising until its owner stops calling Update.
	/// </summary>
	private float _riseSpeed = 60.0f;

	public Floater() {
		_label = new FLabel("Font", "");
		AddChild(_label);

		Reset();
	}

	public void Reset() {
		_state = FloaterStates.Appearing;
		_progress = 0.0f;
		alpha = 0.0f;
		scale = 0.5f;
	}

	public void Update(float time) {
		y += _riseSpeed * time;

		switch (_state) {
			case FloaterStates.Appearing:
				// These per-second rates set each phase's length: 5 makes Appearing last 0.2 s,
				// then Floating lasts 0.5 s and Disappearing about 0.33 s, about a second in all.
				_progress += time * 5.0f;
				alpha = Mathf.Clamp01(_progress);
				// easeMethodOutBack overshoots, so the scale briefly passes 1.0 before settling.
				scale = NMMath.Lerp_clamp_ease(0.5f, 1.0f, _progress, EaseMethods.easeMethodOutBack);
				if (_progress >= 1.0f) {
					_state = FloaterStates.Floating;
					_progress = 0.0f;
				}
				break;
			case FloaterStates.Floating:
				_progress += time * 2.0f;
				if (_progress >= 1.0f) {
					_state = FloaterStates.Disappearing;
					_progress = 0.0f;
				}
				break;
			case FloaterStates.Disappearing:
				_progress += time * 3.0f;
				alpha = 1.0f - Mathf.Clamp01(_progress);
				if (_progress >= 1.0f) {
					_state = FloaterStates.Done;
				}
				break;
		}
	}

	public string text { get { return _label.text; } set { _label.text = value; } }

	public FloaterStates state { get { return _state; } }
}
