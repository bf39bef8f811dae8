/*
 * Shows a modal with three face-down gift cards, lets the player tap one, and animates it opening
 * after the reward has been applied. The constructor builds the headers, cards, rays and buttons,
 * and the layout depends on the mode. The first touch in Waiting picks the card nearest the touch
 * x and applies the reward at once: in Free_Gift chips are added, and in New_Deck chips are
 * deducted and the card's deck is unlocked and made active. Update then steps a per-frame state
 * machine through Shake, Show_Gift, Align, Drop_Box and Ready, using _giftProgress as a 0-to-1
 * timer. A touch in Ready hides the dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogGift : Dialog, FCapturedTouchableInterface, FSingleTouchableInterface
{
	private DialogGiftModes _mode;
	private List<CardGift> _gifts = new List<CardGift>();
	private int _nrOfGifts;
	private FSliceSprite _dialog;
	private FSprite _rays1;
	private FSprite _rays2;
	private FContainer _giftsContainer;
	private FLabel _header;
	private FSpacer _subHeaderSpacer;
	private FLabel _subHeader;
	private FLabel _labelTimeUntilNextGift;
	private FLabel _labelTapToContinue;
	private FButtonScale _buttonShare;
	/// <summary>
	/// Grows by 3 per unit of HiLowMain.time, and its integer part drives the on/off wiggle cycle
	/// of the share button in Update.
	/// </summary>
	private float _buttonShareProgress;
	/// <summary>
	/// Set by a share tap while logged in and cleared once the social manager reports Idle; while
	/// it is set, Update ticks the social manager each frame.
	/// </summary>
	private bool _sharing;
	private FButtonScale _buttonUnlock;
	private FButton _buttonCloseCorner;
	private DialogGiftStates _giftState;
	/// <summary>
	/// Per-state timer that is reset to 0 on each state change; each state advances it at its own
	/// rate and moves on once it reaches 1.
	/// </summary>
	private float _giftProgress;
	/// <summary>
	/// Stays -1 until StartShake picks a card; ray syncing and every _gifts[_giftPickedIdx] access
	/// after the pick rely on it.
	/// </summary>
	private int _giftPickedIdx = -1;
	/// <summary>
	/// Container y captured on entering Ready; it is the centre line for the sine bobbing.
	/// </summary>
	private float _giftsContainerBaseY;
	private float _totalWidth;
	private float _giftSpacing;
	private float _alignStartX;
	private float _alignEndX;
	private float _alignStartY;
	private float _alignEndY;
	/// <summary>
	/// Read before the picked deck is marked unlocked, so it records whether the prize was a deck
	/// the player already had.
	/// </summary>
	private bool _deckWasAlreadyUnlocked;

	public DialogGift (DialogGiftModes mode) : base("DialogGift")
	{
		_mode = mode;
		
		_darkenBackground = true;
		_darkenConsumesClicks = false;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;
		_darkenAlpha = 0.85f;

		FSpacer vertSpacer = new FSpacer(FSpacerType.Vertical);
		_subHeaderSpacer = new FSpacer(FSpacerType.Horizontal);

		// In New_Deck mode the big header shows the sub-header text, and the sub-header row shows
		// the chip cost as a negative number next to a chip icon.
		if (mode == DialogGiftModes.New_Deck) {
			_header = Effects.CreateHeader(TextManager.GetInstance().GetText("FREE_GIFT_SUB_HEADER"), "Font_Big");
			_header.color = Defines.TEXT_COLOR_NON_DIALOG;

			_subHeaderSpacer.spacing = Defines.GUI_SPACING;

			_subHeader = Effects.CreateHeader("-" + Defines.CHIPS_PER_DECK, "Font");
			_subHeader.color = Defines.TEXT_COLOR_NON_DIALOG;
			_subHeaderSpacer.AddChild(_subHeader);

			FSprite chip = new FSprite("Chip_Small");
			_subHeaderSpacer.AddChild(chip);
		} else {
			_header = Effects.CreateHeader(TextManager.GetInstance().GetText("FREE_GIFT_HEADER"), "Font_Big");
			_header.color = Defines.TEXT_COLOR_NON_DIALOG;

			_subHeader = Effects.CreateHeader(TextManager.GetInstance().GetText("FREE_GIFT_SUB_HEADER"), "Font");
			_subHeader.color = Defines.TEXT_COLOR_NON_DIALOG;
			_subHeaderSpacer.AddChild(_subHeader);
		} 
			

		vertSpacer.AddChild(_header);
		_subHeaderSpacer.UpdatePositions ();
		vertSpacer.AddChild(_subHeaderSpacer);

		vertSpacer.UpdatePositions();
		// The header block sits a quarter of the screen height above centre.
		vertSpacer.y = Futile.screen.halfHeight * 0.5f;
		AddChild(vertSpacer);

		_giftsContainer = new FContainer();
		AddChild(_giftsContainer);

		// Two additive ray sprites start invisible inside the gift container, fade in when the
		// cards open, and spin in opposite directions every frame.
		_rays1 = new FSprite("Particles/Rays");
		_rays1.shader = FShader.Additive;
		_rays1.scale = 3;
		_rays1.alpha = 0;
		_giftsContainer.AddChild(_rays1);
		_rays2 = new FSprite("Particles/Rays");
		_rays2.shader = FShader.Additive;
		_rays2.scale = 3;
		_rays2.alpha = 0;
		_giftsContainer.AddChild(_rays2);

		if (_mode == DialogGiftModes.New_Deck) {
			_nrOfGifts = 3;
		} else {
			_nrOfGifts = 3;
		}

		FAtlasElement cardElement = Futile.atlasManager.GetElementWithName("Card");
		float cardWidth = cardElement.sourceRect.width;
		_giftSpacing = 15;
		// Row width for three cards of width w with 15 spacing is 3w + 30. Card i is centred at
		// -total/2 + i*(w+15) + w/2, so for w = 100 the centres are -115, 0 and 115.
		_totalWidth = _nrOfGifts * cardWidth + (_nrOfGifts - 1) * _giftSpacing;

		if (mode == DialogGiftModes.New_Deck) {
			List<DeckInfo> decks = DeckData.instance.GetRandomPrizeList();
			
			for (int i = 0; i < _nrOfGifts; i++) {
				// If the prize list holds fewer decks than there are cards, the remaining cards
				// show the active deck.
				DeckInfo deck = i < decks.Count ? decks[i] : DeckData.instance.GetActiveDeck();
				
				AddCard(-_totalWidth * 0.5f + i * (_giftSpacing + cardWidth) + cardWidth * 0.5f, FreeGiftManager.instance.GetGiftAmount(), deck);	
			}
		} else {
			// Each amount is redrawn until it differs from the previous card's positive amount, so
			// neighbouring cards differ. The first card keeps its first draw because
			// previousAmount starts at 0.
			int previousAmount = 0;
			for (int i = 0; i < _nrOfGifts; i++) {
				int giftAmount = FreeGiftManager.instance.GetGiftAmount();
				if (previousAmount > 0) {
					while (previousAmount == giftAmount) {
						giftAmount = FreeGiftManager.instance.GetGiftAmount();
					}
				}
				
				AddCard(-_totalWidth * 0.5f + i * (_giftSpacing + cardWidth) + cardWidth * 0.5f, giftAmount, null);
				previousAmount = giftAmount;
			}
		}

		if (mode == DialogGiftModes.New_Deck) {
			// The chip cost is formatted into the OPEN text, and a chip icon is shown beside it.
			_buttonUnlock = Effects.CreateBigButton("Button_Blue", string.Format(TextManager.GetInstance().GetText("OPEN"), Defines.CHIPS_PER_DECK), "Chip_Small");
		} else {
			_buttonUnlock = Effects.CreateBigButton("Button_Blue", TextManager.GetInstance().GetText("OPEN_FREE"));
		}
		// The lower label stack is placed at this same y, and its labels fade in only after this
		// button has faded out.
		_buttonUnlock.y = -Futile.screen.halfHeight * 0.5f;

		FSpacer vertSpacer2 = new FSpacer(FSpacerType.Vertical);
		vertSpacer2.spacing = Defines.GUI_SPACING;

		if (mode == DialogGiftModes.Free_Gift) {
			// A single space gives the label a size for layout; Ready rewrites its text every
			// frame.
			_labelTimeUntilNextGift = new FLabel("Font", " ");
			_labelTimeUntilNextGift.color = Defines.TEXT_COLOR_NON_DIALOG;
			_labelTimeUntilNextGift.alpha = 0;
			vertSpacer2.AddChild(_labelTimeUntilNextGift);
		} else {
			_buttonShare = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("SHARE"));
			// The share button starts hidden at scale 0 and is tweened in after the cards open.
			_buttonShare.y = -_buttonShare.sprite.height * 2.5f;
			_buttonShare.scale = 0;
			_buttonShare.isVisible = false;
			AddChild(_buttonShare);
		}

		_labelTapToContinue = new FLabel("Font", TextManager.GetInstance().GetText("TAP_TO_CONTINUE"));
		_labelTapToContinue.color = Defines.TEXT_COLOR_NON_DIALOG;
		_labelTapToContinue.alpha = 0;
		vertSpacer2.AddChild(_labelTapToContinue);

		vertSpacer2.UpdatePositions();
		vertSpacer2.y = _buttonUnlock.y;
		AddChild(vertSpacer2);

		if (_mode == DialogGiftModes.New_Deck) {
			_buttonCloseCorner = new FButton("Button_Close");
			_buttonCloseCorner.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
			_buttonCloseCorner.hitRect = _buttonCloseCorner.hitRect.CloneWithExpansion(20);
			_buttonCloseCorner.data = "Close";
			_buttonCloseCorner.x = Futile.screen.halfWidth - _buttonCloseCorner.sprite.width * 0.75f;
			_buttonCloseCorner.y = Futile.screen.halfHeight - _buttonCloseCorner.sprite.height * 0.75f;
			AddChild(_buttonCloseCorner);
		}
		
		// Keeps the unlock button drawn above the label stack that was added after it.
		_buttonUnlock.MoveToFront();

		_giftState = DialogGiftStates.Waiting;

		if (_buttonShare != null) {
			_buttonShare.SignalRelease += (FButton button) =>
			{
				// When not logged in, the tap only starts a log-in and nothing is shared, so a
				// second tap is needed.
				if (SocialManager.instance.IsLoggedIn()) {
					_sharing = true;
				} else {
					SocialManager.instance.LogIn();
				}

				if (_sharing) {
					Go.to(_buttonShare, 0.3f, new TweenConfig()
					      .floatProp("scale", 0));
					Go.to(_labelTapToContinue, 0.3f, new TweenConfig()
					      .floatProp("scale", 0));
					
					Stats.instance.skipNextSessionReset = true;
					
					// The last score gets thousands separators, so 12345 appears as 12,345.
					string sharetext = string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_DECK"), Stats.instance.scoreLast.ToString("#,##0"));
					SocialManager.instance.Share(sharetext, "hilow_new_deck.png", SocialManagerMode.Make_New_Screenshot);
				}
			};
		}
	}

	/// <summary>
	/// Touch and per-frame updates start when the dialog enters the stage; the button handlers are
	/// attached later in Opened.
	/// </summary>
	public override void HandleAddedToStage()
	{
		EnableSingleTouch();
		ListenForUpdate(Update);
		
		base.HandleAddedToStage();
	}

	/// <summary>
	/// Each card gets a random tilt from -20 to 20 and starts closed. StartAlign later sends the
	/// picked card to the negative of this tilt.
	/// </summary>
	private void AddCard(float x, int amount, DeckInfo deckInfo)
	{
		CardGift cardGift = new CardGift((_mode == DialogGiftModes.Free_Gift ? CardGiftTypes.Free_Gift : CardGiftTypes.New_Deck), deckInfo, amount);
		cardGift.x = x;
		cardGift.rotation = NMRandom.Range(-20, 20);
		cardGift.Close(true);
		_gifts.Add(cardGift);
		_giftsContainer.AddChild(cardGift);
	}
	
	/// <summary>
	/// In Waiting, only the corner close button acts: it detaches, stops touch, slides the dialog
	/// up and records "Close". In Ready, any handled button hides the dialog and records its data.
	/// </summary>
	private void HandleButtonRelease (FButton button) 
	{
		switch (_giftState) {
			case DialogGiftStates.Waiting:
			{
				if (button == _buttonUnlock) {
				} else if (button == _buttonCloseCorner) {
					DisableSingleTouch();
					_buttonCloseCorner.SignalRelease -= HandleButtonRelease;
					Hide(DialogAnimations.SlideUp);

					_lastPressedButtonData = button.data;
				}
			} break;
			
			case DialogGiftStates.Ready:
			{
				_buttonCloseCorner.SignalRelease -= HandleButtonRelease;
				Hide(DialogAnimations.SlideUp);

				_lastPressedButtonData = button.data;
			} break;
		}
	}
	
	/// <summary>
	/// Picks the card whose x is horizontally closest to the touch, with ties going to the lower
	/// index; with centres -115, 0 and 115, a touch at x 70 gives distances 185, 70 and 45, so card
	/// 2 is picked. Every card's current position is stored as its base so the shake jitters around
	/// it.
	/// </summary>
	private void StartShake (float touchX) 
	{
		float shortestDistance = 1e+11f;
		int shortestDistanceIdx = 0;
		
		for (int i = 0; i < _nrOfGifts; i++) {
			CardGift gift = _gifts[i];
			_gifts[i].baseX = _gifts[i].x;
			_gifts[i].baseY = _gifts[i].y;	
			
			float dist = Mathf.Abs(gift.x - touchX);
			if (dist < shortestDistance) {
				shortestDistance = dist;
				shortestDistanceIdx = i;
			}
		}
		
		_giftPickedIdx = shortestDistanceIdx;
		_giftState = DialogGiftStates.Shake;
		_giftProgress = 0;
	}
	
	/// <summary>
	/// The picked card is sent to x 0 at its current y with its tilt negated. Every other card
	/// flies off 1.5 half-screen widths to the side it lies on relative to the picked card.
	/// </summary>
	private void StartAlign() 
	{
		for (int i = 0; i < _nrOfGifts; i++) {
			CardGift gift = _gifts[i];
			
			if (i == _giftPickedIdx) {
				gift.MoveTo(0, _gifts[i].y, -gift.rotation);
			} else if (gift.x < _gifts[_giftPickedIdx].x) {
				gift.MoveTo(-Futile.screen.halfWidth * 1.5f, 0, 0);
			} else {
				gift.MoveTo(Futile.screen.halfWidth * 1.5f, 0, 0);
			}
		}
		
		_giftState = DialogGiftStates.Align;
		_giftProgress = 0;
	}

	/// <summary>
	/// Handlers are attached once opening has finished; the corner close button exists only in
	/// New_Deck mode.
	/// </summary>
	public override void Opened ()
	{
		_buttonUnlock.SignalRelease += HandleButtonRelease;
		if (_buttonCloseCorner != null) {
			_buttonCloseCorner.SignalRelease += HandleButtonRelease;
		}

		base.Opened ();
	}

	/// <summary>
	/// Each frame the card is set within -2..2 of its stored base position, so it jitters instead
	/// of drifting.
	/// </summary>
	private void ShakeGift (int idx) 
	{
		_gifts[idx].x = _gifts[idx].baseX + NMRandom.Range(-2, 2);
		_gifts[idx].y = _gifts[idx].baseY + NMRandom.Range(-2, 2);	
	}

	private void ScaleGift (int idx, float scl) 
	{
		_gifts[idx].scale = scl;
	}

	private void AskToEnableReminders() 
	{
	}
	
	/// <summary>
	/// Keeps both rays centred on the picked card; they share its container, so its coordinates
	/// apply directly.
	/// </summary>
	private void SyncRays()
	{
		_rays1.x = _gifts[_giftPickedIdx].x;
		_rays1.y = _gifts[_giftPickedIdx].y;
		
		_rays2.x = _rays1.x;
		_rays2.y = _rays1.y;
	}

	public void Update() 
	{
		switch (_giftState) {
			case DialogGiftStates.Waiting: break;
			
			case DialogGiftStates.Shake:
			{
				// At 0.75 per unit of time, the shake lasts about 1.33 units.
				_giftProgress += HiLowMain.time * 0.75f;
				
				for (int i = 0; i < _gifts.Count; i++) {
					ShakeGift(i);
				}
				
				// The first half squeezes the picked card from 1 to 0.8 (progress 0.25 gives t
				// 0.5). The second half grows it back with a clamped ease so it stops at 1.
				if (_giftProgress < 0.5f) {
					ScaleGift(_giftPickedIdx, NMMath.Lerp_ease(1, 0.8f, _giftProgress * 2, EaseMethods.easeMethodOutSine));
				} else if (_giftProgress >= 0.5f) {
					float t = (_giftProgress - 0.5f) * 2;
					ScaleGift(_giftPickedIdx, NMMath.Lerp_clamp_ease(0.8f, 1, t, EaseMethods.easeMethodInQuint));
				}
				
				if (_giftProgress >= 1) {
					_giftState = DialogGiftStates.Show_Gift;
					_giftProgress = 0;

					// Sound, confetti and flash are skipped only when a New_Deck prize was a deck
					// the player already had.
					if (!_deckWasAlreadyUnlocked || _mode == DialogGiftModes.Free_Gift) {
						SoundPlayer.instance.PlaySound("New_Deck");

						HiLowMain.instance.DoConfettiBurst(_gifts[_giftPickedIdx].x, _gifts[_giftPickedIdx].y, 50);
						HiLowMain.instance.Flash();
					}

					Go.to(_rays1, 0.3f, new TweenConfig().floatProp("alpha", 1.5f));
					Go.to(_rays2, 0.3f, new TweenConfig().floatProp("alpha", 1.5f));
					
					if (_mode == DialogGiftModes.New_Deck) {
						if (_deckWasAlreadyUnlocked) {
							_header.text = TextManager.GetInstance().GetText("TOO_BAD");
						} else {
							_header.text = TextManager.GetInstance().GetText("NEW_DECK");
						}
						
						_header.scale = 0;
						_header.alpha = 1;

						Go.to(_header, 0.3f, new TweenConfig()
						      .floatProp("scale", 1)
						      .setEaseType(EaseType.BackOut));
					}
					
					// All cards are opened, not only the picked one, so the player also sees the
					// prizes they missed.
					for (int i = 0; i < _gifts.Count; i++) {
						_gifts[i].Open();
					}
				}
			} break;
			
			case DialogGiftStates.Show_Gift:
			{
				_giftProgress += HiLowMain.time * 1;
				if (_giftProgress >= 1) {
					// The share button is made visible and grows in after a 0.6 delay, which lets
					// the opened card settle first.
					if (_buttonShare != null) {
						_buttonShare.isVisible = true;
						Go.to(_buttonShare, 0.5f, new TweenConfig()
						      .setDelay(0.6f)
						      .floatProp("scale", 1)
						      .setEaseType(EaseType.BackOut));
					}

					StartAlign();
				}
			} break;
			
			case DialogGiftStates.Align:
			{
				_giftProgress += HiLowMain.time * 1.5f;
				// During Align and Drop_Box, the picked card rises 75 units per unit of time.
				_gifts[_giftPickedIdx].y += 75 * HiLowMain.time;
				
				if (_giftProgress >= 1) {
					_giftState = DialogGiftStates.Drop_Box;
					_giftProgress = 0;

					if (_mode == DialogGiftModes.Free_Gift) {
						Go.to(_header, 0.5f, new TweenConfig()
							  .floatProp("alpha", 0));
					}
					Go.to(_subHeaderSpacer, 0.5f, new TweenConfig()
					      .floatProp("alpha", 0));
				}
			} break;
			
			case DialogGiftStates.Drop_Box:
			{
				_giftProgress += HiLowMain.time * 3;
				_gifts[_giftPickedIdx].y += 75 * HiLowMain.time;
				
				if (_giftProgress >= 1) {
					// Captured here so the Ready bob oscillates around the container's final
					// position.
					_giftsContainerBaseY = _giftsContainer.y;
					_giftState = DialogGiftStates.Ready;
					_giftProgress = 0;
					
					if (_labelTimeUntilNextGift != null) {
						Go.to(_labelTimeUntilNextGift, 0.5f, new TweenConfig()
						      .setDelay(0.25f)
						      .floatProp("alpha", 1));
					}
					
					// Tap to continue appears only after a 3 unit delay, which keeps the opened
					// prize on screen first.
					Go.to(_labelTapToContinue, 0.5f, new TweenConfig()
					      .setDelay(3)
						.floatProp("alpha", 1));

					LocalAchievements.instance.Check();
					
					// Runs only on the third claimed free gift, and only while reminders are off.
					if (_mode == DialogGiftModes.Free_Gift && FreeGiftManager.instance.nrOfGiftsClaimed == 3 && !HiLow.Settings.instance.remindersOn) {
						AskToEnableReminders();
					}
				}
			} break;

			case DialogGiftStates.Ready:
			{
				_giftProgress += HiLowMain.time * 2;
				// Bobs ±10 around the base y; progress advances 2 per unit, so one full bob takes
				// π units of time.
				_giftsContainer.y = _giftsContainerBaseY + Mathf.Sin(_giftProgress) * 10;
				ScaleGift(_giftPickedIdx, NMMath.Merge(_gifts[_giftPickedIdx].scale, 1, HiLowMain.time * 1));
				
				if (_labelTimeUntilNextGift != null) {
					_labelTimeUntilNextGift.text = string.Format(TextManager.GetInstance().GetText("TIME_UNTIL_FREE_GIFT_ONE_LINE"), FreeGiftManager.instance.GetTimeUntilNextGift());
				}
			} break;
		}
		
		// While sharing, the social manager is ticked here. Once it returns to Idle, tap to
		// continue is restored to scale 1.
		if (_sharing) {
			SocialManager.instance.Update(HiLowMain.time);
			
			if (SocialManager.instance.state == SocialManagerStates.Idle) {
				Go.to(_labelTapToContinue, 0.3f, new TweenConfig()
				      .floatProp("scale", 1));
				_sharing = false;
			}
		}
		
		if (_buttonShare != null) {
			_buttonShareProgress += 3 * HiLowMain.time;
			// The wiggle runs only when the integer progress mod 6 is 4 or 5, which is 2 of every
			// 6 progress units. At progress 4.25, 4 % 6 = 4, so rotation = sin(8.5π)·4 = 4
			// degrees; otherwise the button sits upright.
			if ((int)_buttonShareProgress % 6 > 3) {
				_buttonShare.rotation = Mathf.Sin(_buttonShareProgress * Mathf.PI * 2) * 4;
			} else {
				_buttonShare.rotation = 0;
			}
		}
		
		// Every card is updated each frame, whatever the state.
		for (int i = 0; i < _gifts.Count; i++) {
			CardGift gift = _gifts[i];
			gift.Update(HiLowMain.time);
		}
		
		if (_giftPickedIdx >= 0) {
			SyncRays();
		}
		
		_rays1.rotation += 20 * HiLowMain.time;
		_rays2.rotation -= 50 * HiLowMain.time;
	}

	public DialogGiftModes mode {
		get { return _mode; }
	}
	
	/// <summary>
	/// A touch anywhere in Waiting commits the pick. Both buttons are detached and faded, the
	/// nearest card is chosen, and the reward is saved before any animation plays. Ready hides the
	/// dialog; other states ignore touches. It always returns true.
	/// </summary>
	public bool HandleSingleTouchBegan (FTouch touch) 
	{
		switch (_giftState) {
		case DialogGiftStates.Waiting:
			{
				_buttonUnlock.SignalRelease -= HandleButtonRelease;
				if (_buttonCloseCorner != null) {
					_buttonCloseCorner.SignalRelease -= HandleButtonRelease;
					Go.to(_buttonCloseCorner, 0.5f, new TweenConfig()
						  .floatProp("alpha", 0)
						  .removeWhenComplete());
				}
				
				Go.to(_buttonUnlock, 0.5f, new TweenConfig()
					  .floatProp("alpha", 0)
					  .removeWhenComplete());
				
				StartShake(touch.position.x);
				SoundPlayer.instance.PlaySound("Drumroll");
				
				if (_mode == DialogGiftModes.New_Deck) {
					DeckInfo deck = _gifts[_giftPickedIdx].deckInfo;
					// Read before unlocked is set, since setting it first would make every prize
					// look like a duplicate.
					_deckWasAlreadyUnlocked = deck.unlocked;
					
					deck.unlocked = true;
					deck.unlockedCount++;
					
					DeckData.instance.Save();

					HiLow.Settings.instance.activeDeck = deck.deckId;
					HiLow.Settings.instance.Save();
					
					// The deck cost is taken from the balance, which is clamped so it never goes
					// below 0.
					Stats.instance.chipBalance -= Defines.CHIPS_PER_DECK;
					if (Stats.instance.chipBalance < 0) {
						Stats.instance.chipBalance = 0;
					}
					Stats.instance.Save();

					// Counts consecutive duplicate deck prizes; a new deck resets the count to 0.
					if (_deckWasAlreadyUnlocked) {
						Stats.instance.doubleDeckUnlockStreak++;
					} else {
						Stats.instance.doubleDeckUnlockStreak = 0;
					}
				} else {
					FreeGiftManager.instance.GiftOpened();
					
					// The picked card's own amount is added, so which card was tapped decides the
					// reward.
					Stats.instance.chipBalance += _gifts[_giftPickedIdx].giftAmount;
					Stats.instance.freeGiftsClaimed++;
					Stats.instance.Save();
					
					Go.to(_header, 0.5f, new TweenConfig()
					      .floatProp("alpha", 0));
					Go.to(_subHeaderSpacer, 0.5f, new TweenConfig()
					      .floatProp("alpha", 0));
					
					SoundPlayer.instance.PlaySound("Drumroll");
				}
			} break;
			
		case DialogGiftStates.Ready:
			{
				// A tap in Ready closes the dialog without recording any button data.
				DisableSingleTouch();
				Hide(DialogAnimations.SlideUp);
			} break;
		}
		
		return true;
	}
	
	public void HandleSingleTouchMoved (FTouch touch)
	{
	}
	
	public void HandleSingleTouchEnded (FTouch touch)
	{
	}

	public void HandleSingleTouchCanceled (FTouch touch) {}
}
