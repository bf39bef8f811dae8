/*
 * Draws a playing card as a face container (base, big centre value, and corner value and suit
 * glyphs, the lower pair turned 180 degrees) plus a separate back sprite, and animates it. Reset
 * sets the card's value, suit and deck, picks sprite elements, colours and corner layout, and
 * clears all animation state to open, still and unraised. MoveTo, RaiseCard, LowerCard and Open
 * only record targets or set flags and states. Update advances them each frame: it eases position
 * and rotation, flips the card by squeezing scaleX, and slides the shadow offset. The shadow is
 * attached to the face container only while raised.
 */
using UnityEngine;

public class CardSprite : FContainer 
{
	private Card _card;

	private FContainer _cardContainer;

	private FSprite _base;

	private FSprite _valueLeft;
	private FSprite _suitLeft;

	private FSprite _valueRight;
	private FSprite _suitRight;
	
	private FSprite _valueMiddle;

	private FSprite _cardBack;

	private FSprite _shadow;

	public float gameX;
	public float gameY;

	private float _shadowOffsetX;
	private float _shadowOffsetY;
	private float _shadowOffsetDestX;
	private float _shadowOffsetDestY;

	private bool _raising;
	private bool _lowering;
	private float _raiseOffset;

	private float _gameXStart;
	private float _gameXDest;

	private float _gameYStart;
	private float _gameYDest;

	private float _rotationStart;
	private float _rotationDest;

	private float _moveProgress;

	private bool _moving;

	public bool isConnected;

	private CardStates _cardState;
	private float _progress;

	/// <summary>
	/// Back element currently shown, so Reset calls SetElementByName only when the deck's element
	/// differs.
	/// </summary>
	private string _activeDeckElementName;

	public CardSprite()
		:this(2, Suits.Hearts)
	{
	}

	public CardSprite(Card card)
		:this(card.value, card.suit)
	{
	}

	/// <summary>
	/// Inset in points from the card edge to the corner glyphs; half of it separates a corner value
	/// from its suit.
	/// </summary>
	private float _spacing = 4;

	public CardSprite(int value, Suits suit)
	{
		_card = new Card(value, suit);

		_shadow = new FSprite("Card_Shadow");

		_cardContainer = new FContainer();
		AddChild(_cardContainer);

		_base = new FSprite("Card");
		_cardContainer.AddChild(_base);

		_valueMiddle = new FSprite("Card_2_Big");
		_cardContainer.AddChild(_valueMiddle);

		_valueLeft = new FSprite("Card_2_Small");
		_cardContainer.AddChild(_valueLeft);

		_suitLeft = new FSprite("Card_Spades");
		_cardContainer.AddChild(_suitLeft);

		_valueRight = new FSprite("Card_2_Small");
		_valueRight.rotation = 180;
		_cardContainer.AddChild(_valueRight);

		_suitRight = new FSprite("Card_Spades");
		_suitRight.rotation  = 180;
		_cardContainer.AddChild(_suitRight);

		_activeDeckElementName = "Decks/Default";		//dummy
		_cardBack = new FSprite(_activeDeckElementName);
		AddChild(_cardBack);

		// Lays everything out with deck number 0 and the active deck, so DeckData.instance must
		// already exist.
		Reset(value, suit, 0, DeckData.instance.GetActiveDeck());
	}

	public void Reset(Card card)
	{
		Reset(card.value, card.suit, card.deckNr, DeckData.instance.GetActiveDeck());
	}
	
	public void Reset(int value, Suits suit, int deckNr, DeckInfo deckInfo)
	{
		_card.value = value;
		_card.suit = suit;
		_card.deckNr = deckNr;

		string elementName = string.Empty;
		// Values 1 to 13 map to ace, 2 to 10, jack, queen and king prefixes, which are then
		// completed with "_Big" or "_Small".
		switch (value)
		{
			case 1:
				elementName = "Card_A";
				break;
			case 2:
				elementName = "Card_2";
				break;
			case 3:
				elementName = "Card_3";
				break;
			case 4:
				elementName = "Card_4";
				break;
			case 5:
				elementName = "Card_5";
				break;
			case 6:
				elementName = "Card_6";
				break;
			case 7:
				elementName = "Card_7";
				break;
			case 8:
				elementName = "Card_8";
				break;
			case 9:
				elementName = "Card_9";
				break;
			case 10:
				elementName = "Card_10";
				break;
			case 11:
				elementName = "Card_J";
				break;
			case 12:
				elementName = "Card_Q";
				break;
			case 13:
				elementName = "Card_K";
				break;
		}
		_valueMiddle.SetElementByName(elementName + "_Big");
		_valueLeft.SetElementByName(elementName + "_Small");
		_valueRight.SetElementByName(elementName + "_Small");

		switch (suit)
		{
			case Suits.Hearts:
				_valueMiddle.color = Defines.COLOR_CARD_RED;
				_suitLeft.SetElementByName("Card_Hearts");
				_suitRight.SetElementByName("Card_Hearts");
				break;
			case Suits.Diamonds:
				_valueMiddle.color = Defines.COLOR_CARD_RED;
				_suitLeft.SetElementByName("Card_Diamonds");
				_suitRight.SetElementByName("Card_Diamonds");
				break;
			case Suits.Spades:
				_valueMiddle.color = Color.black;
				_suitLeft.SetElementByName("Card_Spades");
				_suitRight.SetElementByName("Card_Spades");
				break;
			case Suits.Clubs:
				_valueMiddle.color = Color.black;
				_suitLeft.SetElementByName("Card_Clubs");
				_suitRight.SetElementByName("Card_Clubs");
				break;
		}
		// The corners copy the centre colour, so the whole face is red for hearts and diamonds and
		// black for spades and clubs.
		_valueLeft.color = _valueMiddle.color;
		_suitLeft.color = _valueMiddle.color;
		_valueRight.color = _valueMiddle.color;
		_suitRight.color = _valueMiddle.color;

		// Sprites are centred on the origin, so this insets the value into the top-left corner;
		// with a base width of 100, a glyph width of 20 and spacing 4, x = -50 + 10 + 4 = -36,
		// leaving its left edge 4 points inside the card.
		_valueLeft.x = -_base.width * 0.5f + _valueLeft.width * 0.5f + _spacing;
		_valueLeft.y = _base.height * 0.5f - _valueLeft.height * 0.5f - _spacing;

		_suitLeft.x = _valueLeft.x;
		// Stacks the suit directly under the corner value with half the spacing between them.
		_suitLeft.y = _valueLeft.y - _valueLeft.height * 0.5f - _suitLeft.height * 0.5f - _spacing * 0.5f;

		// Mirror of the top-left layout into the bottom-right corner, matching the 180 degree
		// rotation of these glyphs.
		_valueRight.x = _base.width * 0.5f - _valueRight.width * 0.5f - _spacing;
		_valueRight.y = -_base.height * 0.5f + _valueRight.height * 0.5f + _spacing;

		_suitRight.x = _valueRight.x;
		_suitRight.y = _valueRight.y + _valueRight.height * 0.5f + _suitRight.height * 0.5f + _spacing * 0.5f;

		// The color property tints only the base sprite.
		color = Color.white;

		_moving = false;

		_cardContainer.scaleX = 1;
		_cardContainer.isVisible = true;

		_cardBack.scaleX = 1;
		_cardBack.isVisible = false;

		_cardState = CardStates.Open;
		_progress = 0;

		if (!deckInfo.element.Equals(_activeDeckElementName))
		{
			_activeDeckElementName = deckInfo.element;
			_cardBack.SetElementByName(_activeDeckElementName);
		}

		// An unraised card draws no shadow; RaiseCard attaches it again.
		_shadow.RemoveFromContainer();

		_raising = false;
		_lowering = false;
		_raiseOffset = 0;

		_shadowOffsetX = 0f;
		_shadowOffsetY = 0f;
		_shadowOffsetDestX = 0f;
		_shadowOffsetDestY = 0f;
	}

	/// <summary>
	/// Starts from the current gameX, gameY and rotation; additionalRotation is relative, and
	/// Update finishes the move in half a second.
	/// </summary>
	public void MoveTo(float toX, float toY, float additionalRotation)
	{
		_gameXStart = gameX;
		_gameXDest = toX;

		_gameYStart = gameY;
		_gameYDest = toY;

		_rotationStart = rotation;
		_rotationDest = rotation + additionalRotation;

		_moving = true;
		_moveProgress = 0f;
	}

	public void RaiseCard(float shadowOffsetX, float shadowOffsetY)
	{
		// Moving the shadow to the back of the face container draws it beneath the base sprite.
		_cardContainer.AddChild(_shadow);
		_shadow.MoveToBack();

		_shadow.x = 0f;
		_shadow.y = 0f;

		_raiseOffset = 0;

		_shadowOffsetX = 0f;
		_shadowOffsetY = 0f;
		_shadowOffsetDestX = shadowOffsetX;
		_shadowOffsetDestY = shadowOffsetY;

		_raising = true;
	}

	/// <summary>
	/// Only sets a flag; Update then winds the raise offset down to zero, but the shadow stays
	/// attached until Reset.
	/// </summary>
	public void LowerCard()
	{
		_lowering = true;
	}

	/// <summary>
	/// Acts only when Closed. Otherwise it does nothing, including while Opening.
	/// </summary>
	public void Open(bool instant = true)
	{
		if (_cardState == CardStates.Closed)
		{
			if (instant)
			{
				_cardContainer.isVisible = true;

				_cardContainer.scaleX = 1;

				_cardBack.isVisible = false;

				_cardState = CardStates.Open;
			}
			else
			{
				_progress = 0;
				_cardState = CardStates.Opening;
			}
		}
	}

	/// <summary>
	/// Acts only when Open.
	/// </summary>
	public void Close(bool instant = true)
	{
		if (_cardState == CardStates.Open)
		{
			if (instant)
			{
				_cardContainer.isVisible = false;

				_cardBack.isVisible = true;

				_cardBack.scaleX = 1;

				_cardState = CardStates.Closed;
			}
			else
			{
				_progress = 0;
				_cardState = CardStates.Closing;
			}
		}
	}

	public void Update(float time, float offsetY)
	{
		if (_moving)
		{
			// At 2 per second a move lasts 0.5 s; progress may pass 1 on the last frame, which
			// also ends the move.
			_moveProgress += 2 * time;

			gameX = NMMath.Lerp_ease(_gameXStart, _gameXDest, _moveProgress, EaseMethods.easeMethodInOutCubic);
			gameY = NMMath.Lerp_ease(_gameYStart, _gameYDest, _moveProgress, EaseMethods.easeMethodInOutCubic);

			rotation = NMMath.Lerp(_rotationStart, _rotationDest, _moveProgress);

			if (_moveProgress >= 1)
			{
				_moving = false;
			}
		}

		switch (_cardState)
		{
			case CardStates.Open:
				break;
			case CardStates.Closed:
				break;
			case CardStates.Opening:
				float previousProgress = _progress;

				// At 4 per second a flip lasts 0.25 s: the first half narrows the back to zero
				// width, and the second half widens the face from zero.
				_progress += time * 4;
				if (_progress < 0.5f)
				{
					//front
					_cardBack.scaleX = NMMath.Lerp_ease(1, 0, _progress * 2f, EaseMethods.easeMethodOutCirc);
				}
				else
				{
					// The back-to-face swap happens once, on the first frame past the midpoint;
					// for example, previous 0.45 and now 0.55 swaps, then frontProgress is 0.1.
					if (previousProgress <= 0.5f)
					{
						_cardBack.isVisible = false;
						_cardContainer.isVisible = true;
						_cardContainer.scaleX = 0f;
					}

					//back
					float frontProgress = (_progress - 0.5f) * 2f;
					_cardContainer.scaleX = NMMath.Lerp_ease(0, 1, frontProgress, EaseMethods.easeMethodOutCirc);
				}

				if (_progress >= 1)
				{
					// Snaps to full width, since the last step can overshoot 1.
					_cardContainer.scaleX = 1;
					_cardState = CardStates.Open;
				}
				break;
			case CardStates.Closing:
				break;
		}

		// The card is shifted by the shadow offset while the shadow is given the opposite offset
		// below, so the shadow stays at the resting spot and the card appears lifted.
		x = gameX + _shadowOffsetX;
		y = gameY - offsetY + _shadowOffsetY;

		if (_shadow != null)
		{
			if (_raising)
			{
				// Raising takes 0.25 s and is clamped to 0..1.
				_raiseOffset +=  time * 4;
				_raiseOffset = Mathf.Clamp01(_raiseOffset);

				_shadowOffsetX = NMMath.Lerp(0, _shadowOffsetDestX, _raiseOffset);
				_shadowOffsetY = NMMath.Lerp(0, _shadowOffsetDestY, _raiseOffset);

				if (_raiseOffset >= 1f)
				{
					_raising = false;
				}
			}

			_shadow.x = -_shadowOffsetX;
			_shadow.y = -_shadowOffsetY;

			// Recomputed every frame so the shadow stays half way between the current background
			// colour and black.
			_shadow.color = Color.Lerp(Background.instance.color, Color.black, 0.5f);

			if (_lowering)
			{
				// Same interpolation run in reverse, ending when the offset is back at 0.
				_raiseOffset -= time * 4;
				_raiseOffset = Mathf.Clamp01(_raiseOffset);

				_shadowOffsetX = NMMath.Lerp(0, _shadowOffsetDestX, _raiseOffset);
				_shadowOffsetY = NMMath.Lerp(0, _shadowOffsetDestY, _raiseOffset);

				if (_raiseOffset <= 0)
				{
					_lowering = false;
				}
			}
		}
	}

	public void Shift()
	{
		// Tilts only the face container, since rotation maps to it.
		rotation = NMRandom.Range(-10, 10);
	}

	public CardStates cardState
	{
		get
		{
			return _cardState;
		}
	}

	public Color color
	{
		get
		{
			return _base.color;
		}
		set
		{
			_base.color = value;
		}
	}

	public float width
	{
		get
		{
			return _base.width;
		}
	}

	public float height
	{
		get
		{
			return _base.height;
		}
	}

	public Card card
	{
		get
		{
			return _card;
		}
	}

	/// <summary>
	/// Rotation belongs to the face container, so the card back is not rotated.
	/// </summary>
	public float rotation
	{
		get
		{
			return _cardContainer.rotation;
		}
		set
		{
			_cardContainer.rotation = value;
		}
	}
}
