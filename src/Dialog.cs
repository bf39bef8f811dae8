/*
 * Base for dialogs: it tweens itself in and out with Go by growing, fading or sliding, and can put
 * a darkening layer behind itself in its parent. A dialog moves from Opening to Idle when Opened
 * is called, and to Closing when Hide starts. Once hiding ends the layer is removed and
 * DialogClosed is raised. Subclasses build their content, then call Show, and override Opened and
 * HandleUpdate.
 */
using System;
using UnityEngine;

public class Dialog : FContainer {
	public delegate void DialogEventHandler(Dialog dialog);

	public event DialogEventHandler DialogClosed;

	public string dialogId;
	public float animationSpeed = 1.0f;

	/// <summary>
	/// Set by subclasses; read through lastPressedButtonData.
	/// </summary>
	protected object _lastPressedButtonData;

	protected bool _darkenBackground;
	protected bool _darkenConsumesClicks = true;
	protected Color _darkenColor = Color.black;
	/// <summary>
	/// Darkness of the layer when fully shown; both layer kinds end at this darkness.
	/// </summary>
	protected float _darkenAlpha = 0.5f;

	private const float _animationDuration = 0.3f;

	private DialogStates _state;
	private FNode _darken;
	private float _darkenShownAlpha;
	private float _shownScale = 1.0f;
	private float _shownX;
	private float _shownY;

	public Dialog(string dialogId) {
		this.dialogId = dialogId;

		ListenForUpdate(HandleUpdate);
	}

	public virtual void Show(DialogAnimations animation) {
		_state = DialogStates.Opening;

		// The scale and position at this moment are where the dialog ends up, so the caller must
		// place and size it before Show.
		_shownScale = scale;
		_shownX = x;
		_shownY = y;

		if (_darkenBackground) {
			CreateDarken();
		}

		if (animation == DialogAnimations.None || animation == DialogAnimations.Instant) {
			if (_darken != null) {
				_darken.alpha = _darkenShownAlpha;
			}
			Opened();
			return;
		}

		// An animationSpeed of 2 gives 0.15 s instead of 0.3 s.
		float duration = _animationDuration / animationSpeed;

		if (_darken != null) {
			_darken.alpha = 0;
			Go.to(_darken, duration, new TweenConfig().floatProp("alpha", _darkenShownAlpha));
		}

		switch (animation) {
			case DialogAnimations.GrowShrink:
			case DialogAnimations.GrowShrinkAlpha:
				if (animation == DialogAnimations.GrowShrinkAlpha) {
					alpha = 0;
					Go.to(this, duration, new TweenConfig().floatProp("alpha", 1));
				}
				scale = 0;
				Go.to(this, duration, new TweenConfig().floatProp("scale", _shownScale).setEaseType(EaseType.BackOut).onComplete(t => HandleShowDone()));
				break;

			default:
				// The dialog starts a full screen away against the slide direction: SlideLeft with
				// shownX 0 on a 480-wide screen starts at x = 480.
				Vector2 direction = SlideDirection(animation);
				if (direction.x != 0) {
					x = _shownX - direction.x * Futile.screen.width;
					Go.to(this, duration, new TweenConfig().floatProp("x", _shownX).setEaseType(EaseType.BackOut).onComplete(t => HandleShowDone()));
				} else {
					y = _shownY - direction.y * Futile.screen.height;
					Go.to(this, duration, new TweenConfig().floatProp("y", _shownY).setEaseType(EaseType.BackOut).onComplete(t => HandleShowDone()));
				}
				break;
		}
	}

	private void HandleShowDone() {
		// A Hide begun before the show tween ends sets Closing, so Opened is then not called.
		if (_state == DialogStates.Opening) {
			Opened();
		}
	}

	public virtual void Opened() {
		_state = DialogStates.Idle;
	}

	public void Hide(DialogAnimations animation) {
		// A second Hide while closing is ignored, so DialogClosed is raised once per close.
		if (_state == DialogStates.Closing) {
			return;
		}
		_state = DialogStates.Closing;

		if (animation == DialogAnimations.None || animation == DialogAnimations.Instant) {
			isVisible = false;
			// Without animation, HandleHideDone runs through Futile's delayed callback rather than
			// from inside Hide.
			Futile.instance.StartDelayedCallback(HandleHideDone, 0);
			return;
		}

		float duration = _animationDuration / animationSpeed;

		if (_darken != null) {
			Go.to(_darken, duration, new TweenConfig().floatProp("alpha", 0));
		}

		switch (animation) {
			case DialogAnimations.GrowShrink:
			case DialogAnimations.GrowShrinkAlpha:
				if (animation == DialogAnimations.GrowShrinkAlpha) {
					Go.to(this, duration, new TweenConfig().floatProp("alpha", 0));
				}
				Go.to(this, duration, new TweenConfig().floatProp("scale", 0).setEaseType(EaseType.BackIn).onComplete(t => HandleHideDone()));
				break;

			default:
				Vector2 direction = SlideDirection(animation);
				if (direction.x != 0) {
					// Leaving continues in the slide direction: SlideLeft ends a screen width to
					// the left of where it was shown.
					Go.to(this, duration, new TweenConfig().floatProp("x", _shownX + direction.x * Futile.screen.width).setEaseType(EaseType.BackIn).onComplete(t => HandleHideDone()));
				} else {
					Go.to(this, duration, new TweenConfig().floatProp("y", _shownY + direction.y * Futile.screen.height).setEaseType(EaseType.BackIn).onComplete(t => HandleHideDone()));
				}
				break;
		}
	}

	private void HandleHideDone() {
		if (_darken != null) {
			_darken.RemoveFromContainer();
		}

		if (DialogClosed != null) {
			DialogClosed(this);
		}
	}

	private Vector2 SlideDirection(DialogAnimations animation) {
		switch (animation) {
			case DialogAnimations.SlideLeft: return new Vector2(-1, 0);
			case DialogAnimations.SlideRight: return new Vector2(1, 0);
			case DialogAnimations.SlideDown: return new Vector2(0, -1);
			default: return new Vector2(0, 1);
		}
	}

	private void CreateDarken() {
		// Made 10% larger than the screen so its edges stay off-screen.
		float width = Futile.screen.width * 1.1f;
		float height = Futile.screen.height * 1.1f;

		// A button layer takes the taps behind the dialog; its sprite carries the darkness while
		// the node's alpha goes to 1, whereas a plain sprite has full colour and the node's alpha
		// goes to the darkness.
		if (_darkenConsumesClicks) {
			FButton button = new FButton("Blank");
			button.SetColors(_darkenColor, _darkenColor);
			button.sprite.color = _darkenColor;
			button.sprite.alpha = _darkenAlpha;
			button.sprite.width = width;
			button.sprite.height = height;
			button.hitRect = new Rect(-width * 0.5f, -height * 0.5f, width, height);
			_darken = button;
			_darkenShownAlpha = 1.0f;
		} else {
			FSprite sprite = new FSprite("Blank");
			sprite.color = _darkenColor;
			sprite.width = width;
			sprite.height = height;
			_darken = sprite;
			_darkenShownAlpha = _darkenAlpha;
		}
	}

	public override void HandleAddedToStage() {
		base.HandleAddedToStage();

		if (_darken != null) {
			// The layer goes into the same container as the dialog, right behind it.
			container.AddChild(_darken);
			_darken.MoveBehindOtherNode(this);
		}
	}

	public override void HandleRemovedFromStage() {
		if (_darken != null) {
			_darken.RemoveFromContainer();
		}

		base.HandleRemovedFromStage();
	}

	public virtual void HandleUpdate() {
	}

	protected void FitToScreen(float height) {
		if (height > Futile.screen.height) {
			// Only shrinks, never enlarges: a dialog 1000 high on an 800-high screen gets scale
			// 0.8. Show records the scale, so this must come first.
			scale = Futile.screen.height / height;
		}
	}

	protected FSliceSprite CreateHeaderBackground(FLabel header, FSpacer spacer) {
		float top = spacer.height * 0.5f;
		// The header background reaches from the spacer's top to one spacing below the header
		// text, and is centred between the two.
		float bottom = header.y - header.textRect.height * header.scaleY * 0.5f - Defines.GUI_SPACING;

		FSliceSprite headerBackground = new FSliceSprite("Dialog", spacer.width, top - bottom, 50, 50, 0, 50);
		headerBackground.color = Defines.TEXT_COLOR;
		headerBackground.y = (top + bottom) * 0.5f;
		spacer.AddStaticChild(headerBackground);
		headerBackground.MoveBehindOtherNode(header);

		return headerBackground;
	}

	protected void EnableSingleTouch() {
		// The cast throws InvalidCastException unless the subclass implements
		// FSingleTouchableInterface.
		Futile.touchManager.AddSingleTouchTarget((FSingleTouchableInterface)this);
	}

	protected void DisableSingleTouch() {
		Futile.touchManager.RemoveSingleTouchTarget((FSingleTouchableInterface)this);
	}

	public object lastPressedButtonData {
		get {
			return _lastPressedButtonData;
		}
	}
}
