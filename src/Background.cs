/*
 * The screen-filling background behind the pages, on the background stage. It shows one colour
 * for the menu, one for play and one for fever mode and fades between them, turns a rays sprite
 * that can be shown and hidden, and shows a tutorial pointer that taps between the two card
 * columns. Init builds it once; it updates itself every frame.
 */
using UnityEngine;

public class Background : FContainer {
	private static Background _instance;

	/// <summary>
	/// Target colours of the three background types; any other type falls back to black.
	/// </summary>
	private static readonly Color COLOR_MENU = new Color(0.28f, 0.23f, 0.50f);
	private static readonly Color COLOR_BASE = new Color(0.10f, 0.42f, 0.30f);
	private static readonly Color COLOR_HOT = new Color(0.80f, 0.25f, 0.15f);

	private bool _initialized;

	private FSprite _background;
	private FSprite _rays;
	private FSprite _tutorialPointer;

	private Backgrounds _currentBackgroundType;
	private Color _color = Color.black;
	private Color _colorStart;
	private Color _colorDest;
	/// <summary>
	/// Fade progress from 0 to 1; 1 means no fade is running.
	/// </summary>
	private float _colorProgress = 1.0f;

	private bool _raysShown;
	private Vector2 _rayPosition;
	private float _raysMaxAlpha = 0.3f;
	private float _raysRotationSpeed = 10.0f;

	private bool _tutorialShown;
	private float _tutorialDelay;
	private float _tutorialProgress;
	private float _tutorialX1;
	private float _tutorialX2;
	private float _tutorialScale;

	private Background() {
	}

	/// <summary>
	/// Runs only once; later calls return at once, so the sprites and the stage entry are never
	/// made twice.
	/// </summary>
	public void Init() {
		if (_initialized) {
			return;
		}
		_initialized = true;

		_background = new FSprite("Blank");
		// Made 10% larger than the screen so its edges stay off-screen.
		_background.width = Futile.screen.width * 1.1f;
		_background.height = Futile.screen.height * 1.1f;
		_background.color = _color;
		AddChild(_background);

		_rays = new FSprite("Particles/Rays");
		_rays.shader = FShader.Additive;
		// Scales the rays so their width equals the screen diagonal: on 480 x 800 that is about
		// 933, so they cover the screen at any rotation.
		_rays.scale = Mathf.Sqrt(Futile.screen.width * Futile.screen.width + Futile.screen.height * Futile.screen.height) / _rays.width;
		_rays.alpha = 0.0f;
		AddChild(_rays);

		_tutorialPointer = new FSprite("Tutorial_Pointer");
		_tutorialPointer.alpha = 0.0f;
		AddChild(_tutorialPointer);

		// Adds itself to the background stage behind everything else there.
		HiLowMain.stageBackground.AddChild(this);
		MoveToBack();
	}

	public void Enable() {
		// Starts the per-frame update and shows the menu colour at once, with no fade.
		ListenForUpdate(HandleUpdate);
		SwithToBackground(Backgrounds.Menu, true);
	}

	/// <summary>
	/// Hides the tutorial pointer straight away instead of fading it out.
	/// </summary>
	public void Reset() {
		_tutorialShown = false;
		_tutorialDelay = 0.0f;
		_tutorialPointer.alpha = 0.0f;
	}

	public void SwithToBackground(Backgrounds backgroundType, bool instant) {
		// Choosing the type already shown does nothing unless instant is asked for, so a running
		// fade is not restarted.
		if (backgroundType == _currentBackgroundType && !instant) {
			return;
		}

		_currentBackgroundType = backgroundType;
		// The fade starts from the colour shown right now, so switching during a fade carries on
		// from the mixed colour without a jump.
		_colorStart = _color;
		_colorDest = GetBackgroundColor(backgroundType);

		if (instant) {
			_color = _colorDest;
			_colorProgress = 1.0f;
		} else {
			_colorProgress = 0.0f;
		}
	}

	public void ShowRays(Vector2 position) {
		_rayPosition = position;
		_raysShown = true;
	}

	public void HideRays() {
		_raysShown = false;
	}

	public void SetRayPosition(Vector2 position) {
		_rayPosition = position;
	}

	public void ShowTutorial(float maxY, float x1, float x2, float cardWidth, float delay) {
		_tutorialShown = true;
		_tutorialDelay = delay;
		_tutorialProgress = 0.0f;
		_tutorialX1 = x1;
		_tutorialX2 = x2;

		// Resets the scale first so the width read next is the unscaled width, making the pointer
		// half a card wide.
		_tutorialPointer.scale = 1.0f;
		_tutorialScale = cardWidth * 0.5f / _tutorialPointer.width;
		_tutorialPointer.scale = _tutorialScale;
		_tutorialPointer.x = x1;
		// Places the pointer with its top edge at maxY, over the first column.
		_tutorialPointer.y = maxY - _tutorialPointer.height * 0.5f;
		_tutorialPointer.alpha = 0.0f;
	}

	public void HideTutorial() {
		_tutorialShown = false;
	}

	private Color GetBackgroundColor(Backgrounds backgroundType) {
		switch (backgroundType) {
			case Backgrounds.Menu: return COLOR_MENU;
			case Backgrounds.Base: return COLOR_BASE;
			case Backgrounds.Hot: return COLOR_HOT;
		}
		return Color.black;
	}

	private void HandleUpdate() {
		float time = HiLowMain.time;

		if (_colorProgress < 1.0f) {
			// Progress grows by twice the frame time, so a fade lasts half a second.
			_colorProgress += time * 2.0f;
			_color = Color.Lerp(_colorStart, _colorDest, Mathf.Clamp01(_colorProgress));
		}
		_background.color = _color;

		_rays.x = _rayPosition.x;
		_rays.y = _rayPosition.y;
		// Turns the rays by 10 degrees per second while moving their alpha toward 0.3 when shown
		// and toward 0 when hidden.
		_rays.rotation += _raysRotationSpeed * time;
		_rays.alpha = NMMath.Merge(_rays.alpha, _raysShown ? _raysMaxAlpha : 0.0f, time);

		// The delay is used up before the pointer starts moving or fading in.
		if (_tutorialShown && _tutorialDelay > 0.0f) {
			_tutorialDelay -= time;
		} else if (_tutorialShown) {
			// Two seconds a round: over the first column, across, over the second and back.
			_tutorialProgress += time;
			float cycle = _tutorialProgress % 2.0f;
			// Side runs 0 to 1 and back; the lerp input side * 2 - 0.5 is clamped, so the pointer
			// only moves while side is between 0.25 and 0.75 and rests over each column the rest
			// of the time. Side 0.5 gives 0.5, halfway.
			float side = cycle < 1.0f ? cycle : 2.0f - cycle;
			_tutorialPointer.x = NMMath.Lerp_clamp_ease(_tutorialX1, _tutorialX2, side * 2.0f - 0.5f, EaseMethods.easeMethodInOutSine);
			// Shrinks the pointer by 0.1 times the C_curve of a phase that repeats twice per
			// second.
			_tutorialPointer.scale = _tutorialScale * (1.0f - 0.1f * NMMath.C_curve((_tutorialProgress * 2.0f) % 1.0f));
			_tutorialPointer.alpha = NMMath.Merge(_tutorialPointer.alpha, 1.0f, time * 2.0f);
		} else {
			// Fades out at twice the speed it fades in.
			_tutorialPointer.alpha = NMMath.Merge(_tutorialPointer.alpha, 0.0f, time * 4.0f);
		}
	}

	public Color color { get { return _color; } }

	public Backgrounds currentBackgroundType { get { return _currentBackgroundType; } }

	public static Background instance {
		get {
			if (_instance == null) {
				_instance = new Background();
			}
			return _instance;
		}
	}
}
