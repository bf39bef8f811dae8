/*
 * A menu button whose sprite switches between two atlas elements to blink, with a text label and,
 * for some types, a caption sprite or small label stacked above that text. The type chooses the
 * caption and the text in the constructor, and UpdateLayout fits and stacks them again whenever
 * the text changes. Update must be called each frame to drive the blinking and to refresh the
 * countdown text of the next-gift button.
 */
using UnityEngine;

public class ButtonExtra : FButton {
	public MenuExtraButtons extraButtonType;

	private string _element;
	private string _blinkElement;
	private float _blinkProgress;
	private bool _blinking;

	private FNode _caption;

	public ButtonExtra(MenuExtraButtons type, string element, string blinkElement) : base(element) {
		extraButtonType = type;
		_element = element;
		_blinkElement = blinkElement;

		string text = string.Empty;

		switch (type) {
			case MenuExtraButtons.Play:
				text = TextManager.GetInstance().GetText("PLAY");
				break;
			case MenuExtraButtons.FreeGift:
				text = TextManager.GetInstance().GetText("FREE_GIFT");
				break;
			case MenuExtraButtons.Unlock:
				_caption = new FSprite("New_Deck");
				text = TextManager.GetInstance().GetText("UNLOCK_DECK");
				break;
			case MenuExtraButtons.Facebook:
				_caption = new FSprite("Facebook_Small");
				text = TextManager.GetInstance().GetText("LIKE");
				break;
			case MenuExtraButtons.Rate:
				text = TextManager.GetInstance().GetText("RATE");
				break;
			case MenuExtraButtons.WatchVideo:
				_caption = new FSprite("Chip_Small");
				text = TextManager.GetInstance().GetText("WATCH_VIDEO");
				break;
			case MenuExtraButtons.Gift:
			case MenuExtraButtons.ToGo:
				_caption = new FSprite("Chip_Small");
				break;
			case MenuExtraButtons.NextFreeGift:
				FLabel captionLabel = new FLabel("Font", TextManager.GetInstance().GetText("FREE_GIFT"));
				captionLabel.color = Defines.BUTTON_TEXT_COLOR;
				captionLabel.scale = 0.6f;
				_caption = captionLabel;
				break;
		}

		// Gift and ToGo buttons get a caption but keep an empty text.
		if (_caption != null) {
			AddChild(_caption);
		}

		AddLabel("Font", text, Defines.BUTTON_TEXT_COLOR);

		UpdateLayout();
	}

	public void UpdateText(string text) {
		_label.text = text;

		UpdateLayout();
	}

	private void UpdateLayout() {
		// Resets the scale before fitting so a longer text is not measured at the previous,
		// shrunken scale.
		_label.scale = 1.0f;
		Effects.ScaleToFitWidth(_label, _sprite.width * 0.75f);

		if (_caption != null) {
			float captionHeight = CaptionHeight();
			float labelHeight = _label.textRect.height * _label.scale;
			float totalHeight = captionHeight + labelHeight;

			// Stacks caption over label and centres the pair: caption 30 high and label 20 high
			// give caption y = 10 and label y = -15.
			_caption.y = totalHeight * 0.5f - captionHeight * 0.5f;
			_label.y = -totalHeight * 0.5f + labelHeight * 0.5f;
		}
	}

	private float CaptionHeight() {
		FLabel captionLabel = _caption as FLabel;
		if (captionLabel != null) {
			return captionLabel.textRect.height * captionLabel.scale;
		}
		// Every caption the constructor makes that is not an FLabel is an FSprite.
		return ((FSprite)_caption).height;
	}

	public void Update(float time) {
		// Progress grows by two per second, so the look changes every half second, showing the
		// blink element while its whole part is odd.
		_blinkProgress += time * 2.0f;

		bool blinking = ((int)_blinkProgress) % 2 == 1;
		// The element is only set when the blink state changes, not every frame.
		if (blinking != _blinking) {
			_blinking = blinking;
			_sprite.SetElementByName(_blinking ? _blinkElement : _element);
		}

		if (extraButtonType == MenuExtraButtons.NextFreeGift) {
			UpdateText(FreeGiftManager.instance.GetTimeUntilNextGift());
		}
	}
}
