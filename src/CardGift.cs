/*
 * A gift shown as a card whose face holds either an unlocked deck's image or a chip with the
 * amount, and whose back shows the active deck. Open and Close start flips and MoveTo starts an
 * eased move; both run only while Update is called every frame. The flip squeezes one side to zero
 * width, swaps which side is visible and widens the other one.
 */
using UnityEngine;

public class CardGift : FContainer {
	public float baseX;
	public float baseY;

	private CardGiftTypes _type;
	private DeckInfo _deckInfo;
	private int _giftAmount;

	private FContainer _front;
	private FSprite _back;

	private CardStates _cardState;
	private float _progress;

	private bool _moving;
	private float _moveProgress;
	private float _xStart;
	private float _xDest;
	private float _yStart;
	private float _yDest;
	private float _rotationStart;
	private float _rotationDest;

	public CardGift(CardGiftTypes type, DeckInfo deckInfo, int amount) {
		_type = type;
		_deckInfo = deckInfo;
		_giftAmount = amount;

		_front = new FContainer();
		AddChild(_front);

		FSprite card = new FSprite("Card");
		_front.AddChild(card);

		if (_type == CardGiftTypes.New_Deck) {
			FSprite deck = new FSprite(_deckInfo.element);
			// Fits the deck image inside the card at 85% of the tighter of the width and height
			// ratios.
			deck.scale = Mathf.Min(card.width / deck.width, card.height / deck.height) * 0.85f;
			_front.AddChild(deck);
		} else {
			FSprite chip = new FSprite("Chip");
			chip.y = card.height * 0.1f;
			_front.AddChild(chip);

			FLabel label = new FLabel("Font", "+" + _giftAmount);
			label.color = Defines.TEXT_COLOR;
			Effects.ScaleToFitWidth(label, card.width * 0.9f);
			// Puts the amount label right below the chip.
			label.y = chip.y - chip.height * 0.5f - label.textRect.height * label.scale * 0.5f;
			_front.AddChild(label);
		}

		_back = new FSprite(DeckData.instance.GetActiveDeck().element);
		_back.isVisible = false;
		AddChild(_back);

		// Gifts start face up.
		_cardState = CardStates.Open;
	}

	public void Close(bool instant) {
		if (instant) {
			_front.isVisible = false;
			_front.scaleX = 1;
			_back.isVisible = true;
			_back.scaleX = 1;
			_cardState = CardStates.Closed;
		} else {
			_progress = 0;
			_cardState = CardStates.Closing;
		}
	}

	public void Open() {
		// Opening starts only from fully closed, so a flip under way is not restarted.
		if (_cardState == CardStates.Closed) {
			_progress = 0;
			_cardState = CardStates.Opening;
		}
	}

	public void MoveTo(float toX, float toY, float addedRotation) {
		// Captures the current position and rotation, so a new move begins wherever the gift is,
		// even in the middle of a move.
		_xStart = x;
		_xDest = toX;
		_yStart = y;
		_yDest = toY;
		_rotationStart = rotation;
		_rotationDest = rotation + addedRotation;

		_moveProgress = 0;
		_moving = true;
	}

	public void Update(float time) {
		if (_moving) {
			// Moves last half a second; x and y ease in and out while the rotation changes
			// linearly.
			_moveProgress += time * 2;

			x = NMMath.Lerp_clamp_ease(_xStart, _xDest, _moveProgress, EaseMethods.easeMethodInOutCubic);
			y = NMMath.Lerp_clamp_ease(_yStart, _yDest, _moveProgress, EaseMethods.easeMethodInOutCubic);
			rotation = NMMath.Lerp(_rotationStart, _rotationDest, Mathf.Clamp01(_moveProgress));

			if (_moveProgress >= 1) {
				_moving = false;
			}
		}

		switch (_cardState) {
			case CardStates.Opening:
				Flip(time, _back, _front, CardStates.Open);
				break;
			case CardStates.Closing:
				Flip(time, _front, _back, CardStates.Closed);
				break;
		}
	}

	private void Flip(float time, FNode from, FNode to, CardStates endState) {
		float previousProgress = _progress;
		// Progress grows four times per second, so a flip takes a quarter second: at 1/60 s per
		// frame it passes 0.5 in the eighth frame.
		_progress += time * 4;

		if (_progress < 0.5f) {
			from.scaleX = NMMath.Lerp_clamp_ease(1, 0, _progress * 2, EaseMethods.easeMethodOutCirc);
		} else {
			// The sides are swapped only in the frame that crosses 0.5, and the hidden side gets
			// its scale back for its next flip.
			if (previousProgress < 0.5f) {
				from.isVisible = false;
				from.scaleX = 1;
				to.isVisible = true;
			}
			to.scaleX = NMMath.Lerp_clamp_ease(0, 1, (_progress - 0.5f) * 2, EaseMethods.easeMethodOutCirc);
		}

		if (_progress >= 1) {
			to.scaleX = 1;
			_cardState = endState;
		}
	}

	public DeckInfo deckInfo {
		get {
			return _deckInfo;
		}
	}

	public int giftAmount {
		get {
			return _giftAmount;
		}
	}
}
