// Stand-in for Futile's FButton: a plain replacement so the game runs outside the engine; not the
// real Futile. A sprite (and an optional label) that takes a touch inside its hit area while it is on
// a stage and visible, shows its down element and colour while held, and signals a release inside.
using System;
using UnityEngine;

public class FButton : FContainer, FSingleTouchableInterface {
	public delegate void ButtonSignalDelegate(FButton button);

	public event ButtonSignalDelegate SignalRelease;

	protected FSprite _sprite;
	protected FLabel _label;
	protected bool _isTouchDown;

	protected FAtlasElement _upElement;
	protected FAtlasElement _downElement;
	protected Color _upColor = Color.white;
	protected Color _downColor = Color.white;
	private bool _hasColors;

	public object data;
	public Rect hitRect;
	public float expansionAmount = 10.0f;

	public FButton(string upElementName, string downElementName = null, string overElementName = null, string clickSoundName = null) {
		_upElement = Futile.atlasManager.GetElementWithName(upElementName);
		_downElement = downElementName == null ? _upElement : Futile.atlasManager.GetElementWithName(downElementName);

		_sprite = new FSprite(_upElement);
		AddChild(_sprite);

		hitRect = _sprite.textureRect;
	}

	public FSprite sprite {
		get { return _sprite; }
	}

	public FLabel label {
		get { return _label; }
	}

	public void SetColors(Color upColor, Color downColor) {
		_upColor = upColor;
		_downColor = downColor;
		_hasColors = true;
		_sprite.color = _isTouchDown ? _downColor : _upColor;
	}

	public void SetElements(string upElementName, string downElementName, string overElementName) {
		_upElement = Futile.atlasManager.GetElementWithName(upElementName);
		_downElement = Futile.atlasManager.GetElementWithName(downElementName);
		_sprite.element = _isTouchDown ? _downElement : _upElement;
	}

	public virtual FLabel AddLabel(string fontName, string text, Color color) {
		if (_label != null) {
			RemoveChild(_label);
		}
		_label = new FLabel(fontName, text);
		_label.color = color;
		AddChild(_label);
		return _label;
	}

	public override void HandleAddedToStage() {
		Futile.touchManager.AddSingleTouchTarget(this);
		base.HandleAddedToStage();
	}

	public override void HandleRemovedFromStage() {
		Futile.touchManager.RemoveSingleTouchTarget(this);
		ShowDown(false);
		base.HandleRemovedFromStage();
	}

	// The sprite's element and colour are only swapped when the button has a separate down element
	// or colours, so an element or colour set on the sprite directly stays.
	private void ShowDown(bool down) {
		_isTouchDown = down;
		if (_downElement != _upElement) {
			_sprite.element = down ? _downElement : _upElement;
		}
		if (_hasColors) {
			_sprite.color = down ? _downColor : _upColor;
		}
	}

	private bool IsTouchInside(FTouch touch) {
		// A scale of 0 on the way up gives a position that is not finite, which no rectangle contains.
		return hitRect.CloneWithExpansion(expansionAmount).Contains(GlobalToLocal(touch.position));
	}

	private bool IsShown() {
		for (FNode node = this; node != null; node = node.container) {
			if (!node.isVisible) {
				return false;
			}
		}
		return true;
	}

	public bool HandleSingleTouchBegan(FTouch touch) {
		if (!IsShown() || !IsTouchInside(touch)) {
			return false;
		}
		ShowDown(true);
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch) {
		ShowDown(IsTouchInside(touch));
	}

	public void HandleSingleTouchEnded(FTouch touch) {
		ShowDown(false);
		if (IsTouchInside(touch) && SignalRelease != null) {
			SignalRelease(this);
		}
	}

	public void HandleSingleTouchCanceled(FTouch touch) {
		ShowDown(false);
	}
}
