// Stand-in for GoKit, the tween library the game uses in Unity: a plain replacement so the game runs
// outside the engine; not the real GoKit. Go.to starts a tween that, after its delay, moves named
// float properties (or fields) of its target from their values at the start to the end values over
// its duration, once per frame, eased, and sets the end values exactly at the end.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// This stub has only five ease types; GoKit's own EaseType also offers further curves, such as the
/// quad, sine and elastic ones, so a caller that names one of those will not compile against it.
/// </summary>
public enum EaseType {
	Linear,
	BackOut,
	BackIn,
	BackInOut,
	BounceOut
}

public class TweenConfig {
	internal class FloatProperty {
		public string name;
		public float value;
		public bool isRelative;
	}

	internal List<FloatProperty> properties = new List<FloatProperty>();
	internal float delay;
	internal EaseType easeType = EaseType.Linear;
	internal bool removeWhenDone;
	internal Action<Tween> onCompleteHandler;

	public TweenConfig setDelay(float seconds) {
		delay = seconds;
		return this;
	}

	public TweenConfig floatProp(string propertyName, float endValue, bool isRelative = false) {
		FloatProperty property = new FloatProperty();
		property.name = propertyName;
		property.value = endValue;
		property.isRelative = isRelative;
		properties.Add(property);
		return this;
	}

	public TweenConfig setEaseType(EaseType easeType) {
		this.easeType = easeType;
		return this;
	}

	// The target node leaves its container when the tween ends.
	public TweenConfig removeWhenComplete() {
		removeWhenDone = true;
		return this;
	}

	public TweenConfig onComplete(Action<Tween> onComplete) {
		onCompleteHandler = onComplete;
		return this;
	}
}

/// <summary>
/// A Tween here can only run once from start to end; GoKit's tweens can also be paused, played
/// backwards and set to repeat, and none of that exists in this stub.
/// </summary>
public class Tween {
	private class Channel {
		public PropertyInfo property;
		public FieldInfo field;
		public float start;
		public float end;
	}

	private object _target;
	private float _duration;
	private TweenConfig _config;
	private List<Channel> _channels = new List<Channel>();
	private float _elapsed;
	private bool _started;

	internal Tween(object target, float duration, TweenConfig config) {
		_target = target;
		_duration = duration;
		_config = config;
	}

	public object target {
		get { return _target; }
	}

	private void Start() {
		foreach (TweenConfig.FloatProperty floatProperty in _config.properties) {
			Channel channel = new Channel();
			BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = _target.GetType(); type != null && channel.property == null && channel.field == null; type = type.BaseType) {
				channel.property = type.GetProperty(floatProperty.name, flags);
				channel.field = channel.property == null ? type.GetField(floatProperty.name, flags) : null;
			}
			if (channel.property == null && channel.field == null) {
				throw new ArgumentException("GoKit: " + _target.GetType().Name + " has no property " + floatProperty.name);
			}
			channel.start = channel.property != null ? (float)channel.property.GetValue(_target) : (float)channel.field.GetValue(_target);
			channel.end = floatProperty.isRelative ? channel.start + floatProperty.value : floatProperty.value;
			_channels.Add(channel);
		}
		_started = true;
	}

	private void SetValues(float progress, bool done) {
		foreach (Channel channel in _channels) {
			float value = done ? channel.end : channel.start + (channel.end - channel.start) * progress;
			if (channel.property != null) {
				channel.property.SetValue(_target, value);
			} else {
				channel.field.SetValue(_target, value);
			}
		}
	}

	// Returns true when the tween has ended.
	internal bool Step(float deltaTime) {
		_elapsed += deltaTime;
		if (_elapsed < _config.delay) {
			return false;
		}
		if (!_started) {
			Start();
		}

		float t = _duration > 0.0f ? Mathf.Clamp01((_elapsed - _config.delay) / _duration) : 1.0f;
		if (t < 1.0f) {
			SetValues(Ease(_config.easeType, t), false);
			return false;
		}

		SetValues(1.0f, true);
		if (_config.removeWhenDone && _target is FNode) {
			(_target as FNode).RemoveFromContainer();
		}
		if (_config.onCompleteHandler != null) {
			_config.onCompleteHandler(this);
		}
		return true;
	}

	private static float Ease(EaseType easeType, float t) {
		const float overshoot = 1.70158f;
		switch (easeType) {
			case EaseType.BackIn:
				return t * t * ((overshoot + 1.0f) * t - overshoot);
			case EaseType.BackOut:
				t -= 1.0f;
				return t * t * ((overshoot + 1.0f) * t + overshoot) + 1.0f;
			case EaseType.BackInOut: {
				float s = overshoot * 1.525f;
				t *= 2.0f;
				if (t < 1.0f) {
					return 0.5f * (t * t * ((s + 1.0f) * t - s));
				}
				t -= 2.0f;
				return 0.5f * (t * t * ((s + 1.0f) * t + s) + 2.0f);
			}
			case EaseType.BounceOut:
				if (t < 1.0f / 2.75f) {
					return 7.5625f * t * t;
				} else if (t < 2.0f / 2.75f) {
					t -= 1.5f / 2.75f;
					return 7.5625f * t * t + 0.75f;
				} else if (t < 2.5f / 2.75f) {
					t -= 2.25f / 2.75f;
					return 7.5625f * t * t + 0.9375f;
				}
				t -= 2.625f / 2.75f;
				return 7.5625f * t * t + 0.984375f;
			default:
				return t;
		}
	}
}

public static class Go {
	private static GoRunner _runner;
	private static List<Tween> _tweens = new List<Tween>();

	// Steps the tweens once per frame.
	private class GoRunner : MonoBehaviour {
		private void Update() {
			Tween[] tweens = _tweens.ToArray();
			for (int i = 0; i < tweens.Length; i++) {
				if (tweens[i].Step(Time.deltaTime)) {
					_tweens.Remove(tweens[i]);
				}
			}
		}
	}

	public static Tween to(object target, float duration, TweenConfig config) {
		if (_runner == null) {
			_runner = new GameObject("GoKit").AddComponent<GoRunner>();
		}
		Tween tween = new Tween(target, duration, config);
		_tweens.Add(tween);
		return tween;
	}
}
