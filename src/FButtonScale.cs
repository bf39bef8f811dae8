/*
 * Extends FButton so it eases toward 90% scale while touched and back to full size when released,
 * playing a click sound once per press. When a label, or a label plus badge, is wider than the
 * button art, a stretchable slice sprite of the same element is built to fit and the original
 * sprite is hidden, with the hit area taken from the slice. UpdateWidth rebuilds that slice for a
 * new content width.
 */
using UnityEngine;


public class FButtonScale : FButton {

	//Private----------------------------------------------------------------
	bool _soundPlayed = false;
	FSliceSprite _sliceSprite;
	/// <summary>
	/// Space kept on each side of the content when the button is stretched.
	/// </summary>
	float _innerPaddingWhenScaled;

	/// <summary>
	/// Optional extra content that follows the pressed scale like the label.
	/// </summary>
	public FSpacer content;
	public float downTime;
	public bool scaleOnPress = true;
	//public methods-------------------------------------------------------

	public FButtonScale(string upElementName, float innerPaddingWhenScaled=10)
		:base(upElementName)
	{
		_innerPaddingWhenScaled = innerPaddingWhenScaled;
		this.ListenForUpdate(this.HandleUpdateScale);
	}

	public FSliceSprite sliceSprite { get { return _sliceSprite; } }

	public override FLabel AddLabel(string fontName, string text, Color color)
	{
		// The base call creates _label, which the width check below reads.
		base.AddLabel(fontName, text, color);

		//Cut off, make it stretchy!
		if ((_label.textRect.width + (_innerPaddingWhenScaled * 2f)) > _sprite.width)
		{
			_sliceSprite = new FSliceSprite(_sprite.element , _label.textRect.width + (_innerPaddingWhenScaled * 2f), _sprite.height, 0, 20, 20, 20);
			AddChild(_sliceSprite);
			_sliceSprite.MoveToBack();
			// Moved back after the slice, so the hidden original sits behind it.
			_sprite.MoveToBack();
			_sprite.alpha = 0f;
			_sprite.width = _sliceSprite.width;
			this.hitRect = _sliceSprite.textureRect;
		}

		return _label;
	}

	public FLabel AddLabelAndBadge(string fontName, string text, string badgeElement, Color color)
	{
		base.AddLabel(fontName, text, color);

		FSprite badgeSprite = new FSprite(badgeElement);
		AddChild(badgeSprite);
		// Shifts the label right by half the badge so label and badge centre together: with badge
		// 40 and label 100, label.x becomes 20 and badge.x becomes -50.
		_label.x += badgeSprite.width * 0.5f;
		badgeSprite.x = _label.x - (_label.textRect.width * 0.5f) - (badgeSprite.width * 0.5f);

		//Cut off, make it stretchy!
		if ((_label.textRect.width + badgeSprite.width + (_innerPaddingWhenScaled * 2f)) > _sprite.width)
		{
			_sliceSprite = new FSliceSprite(_sprite.element, _label.textRect.width + badgeSprite.width + (_innerPaddingWhenScaled * 2f), _sprite.height,0, 0, 20, 0);
			AddChild(_sliceSprite);
			_sliceSprite.MoveToBack();
			_sprite.MoveToBack();
			_sprite.alpha = 0f;
			_sprite.width = _sliceSprite.width;
			this.hitRect = _sliceSprite.textureRect;
		}

		return _label;
	}

	public void UpdateWidth( float newWidth)
	{
		//Cut off, make it stretchy!
		if ((newWidth + (_innerPaddingWhenScaled * 2f)) > _sprite.width)
		{
			// Removes any earlier slice before building the new one, so only one remains.
			if (_sliceSprite != null)
			{
				_sliceSprite.RemoveFromContainer();
				_sliceSprite = null;
			}

			// The art's own height, not the hidden sprite's, which each stretch shrinks.
			_sliceSprite = new FSliceSprite(_sprite.element, newWidth + (_innerPaddingWhenScaled * 2f), _sprite.textureRect.height, 0, 20, 20, 20);
			AddChild(_sliceSprite);
			_sliceSprite.MoveToBack();
			_sprite.MoveToBack();
			_sprite.alpha = 0f;
			_sprite.width = _sliceSprite.width;
			// Each stretch also scales the hidden sprite's height by 0.9.
			_sprite.height *= 0.9f;
			this.hitRect = _sliceSprite.textureRect;
		}
	}

	protected virtual void HandleUpdateScale()
	{
		//Only needed for buttons I deem so
		if (scaleOnPress == false)
		{
			return;
		}

		if (_isTouchDown)
		{
			downTime += Time.deltaTime;
			// Eases from the sprite's own scale toward 0.9 at a rate of 5 times the fixed time step;
			// its height scale, since a stretch sets the hidden sprite's width.
			sprite.scale = NMMath.Merge(sprite.scaleY, 0.9f, 5f * Time.fixedDeltaTime);
			if (_sliceSprite != null)
			{
				_sliceSprite.scale = NMMath.Merge(_sliceSprite.scale, 0.9f, 5f * Time.fixedDeltaTime);
			}
			if (label != null) { label.scale = sprite.scale; }
			if (content != null) { content.scale = sprite.scale; }
			// Plays the sound once per press; the flag resets on release.
			if (!_soundPlayed)
			{
				SoundPlayer.instance.PlaySound("Button");
				_soundPlayed = true;
			}
		}
		else
		{
			// Releasing resets the held time.
			downTime = 0f;
			sprite.scale = NMMath.Merge(sprite.scaleY, 1f, 5f * Time.fixedDeltaTime);
			if (_sliceSprite != null)
			{
				_sliceSprite.scale = NMMath.Merge(_sliceSprite.scale, 1f, 5f * Time.fixedDeltaTime);
			}
			if (label != null) { label.scale = sprite.scale; }
			if (content != null) { content.scale = sprite.scale; }
			_soundPlayed = false;
		}
	}
	//private methods------------------------------------------------------
}
