/*
 * Builds a scrollable modal dialog that lays out the card decks as views, lets the player pick the
 * active deck with a tap, toggle random deck choice, buy a deck unlock with chips, or unlock two
 * fixed decks through page-link buttons. The constructor assembles everything into one vertical
 * spacer, measures it once, sizes the background from it, and creates an RXScroller only when that
 * background is taller than the screen. Each frame, Update moves the dialog by the scroller
 * position and keeps the close button, header and header bar pinned near the screen top. Touch
 * handlers pass drags to the scroller and treat short touches as deck taps. Every selection path
 * writes Settings.activeDeck, saves, then calls UpdateDeckSelector to move the shared selector
 * sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Takes single touches for the whole dialog, so scrolling and deck taps are handled here rather
/// than by each deck view.
/// </summary>
public class DialogDecks : Dialog,FCapturedTouchableInterface,FSingleTouchableInterface {
		private FLabel _header;
		private FLabel _unlockedText;
		private FSliceSprite _dialog;
		private FSliceSprite _headerBackground;
		private FButtonScale _buttonClose;
		private FButton _buttonRandom;
		private FSprite _headerBar;
		/// <summary>
		/// Close button y as first laid out; Update never lets the button rise above it, and the
		/// header bar fade is measured from it.
		/// </summary>
		private float _maxButtonCloseY;
	
		private FSprite _deckSelector;
		private DeckView _selectedDeckView;
	
		private FButtonScale _buttonUnlock;
		private FSprite _unlockBadge;
		/// <summary>
		/// The two badge frames are loaded at the end of AddFacebookDeck, so they stay null when
		/// that method returns early; AnimateUnlockButton checks for this.
		/// </summary>
		private FAtlasElement _animationUnlockFrame1;
		private FAtlasElement _animationUnlockFrame2;
		private int _animationUnlockCurrentFrame;
		private float _animationUnlockProgress;
		
		private FButtonScale _buttonFacebookCalmero;
		private FButtonScale _buttonFacebookJalneRen;
	
		/// <summary>
		/// Every DeckView created, in creation order: the two fixed decks first, then the grid
		/// rows. It is used for tap hit-tests, for placing the selector and for finding a newly
		/// unlocked deck.
		/// </summary>
		private List<DeckView> _deckViews = new List<DeckView>();
		
		private RXScroller _scroller;
		private float _scrollSpeed;
		private float _scrollStartX;
		/// <summary>
		/// Start y of the current touch; HandleSingleTouchEnded compares against it to tell a tap
		/// from a drag.
		/// </summary>
		private float _scrollStartY;
		private float _scrollPreviousY;
		private float _boundsMin;
		private float _boundsMax;
		/// <summary>
		/// Static, so the scroll position outlives one dialog and the next instance reopens where
		/// the last was closed; float.MaxValue means nothing was saved yet.
		/// </summary>
		private static float _lastScrollPosition = float.MaxValue;
		
		/// <summary>
		/// Order matters: all rows are added before the spacer is measured, the background is sized
		/// from that measurement, and the scroller bounds come from the background height.
		/// </summary>
		public DialogDecks() : base("DialogDecks")
		{
			_darkenBackground = true;
			_darkenColor = Defines.DIALOG_DARKEN_COLOR;
			_darkenConsumesClicks = false;
			
			FSpacer spacer = new FSpacer(FSpacerType.Vertical, false);
			spacer.spacing = Defines.GUI_SPACING * 0;
			spacer.marginTop = -Defines.GUI_SPACING * 2;
			spacer.marginBottom = Defines.GUI_SPACING * 2;
			spacer.marginLeft = Defines.GUI_SPACING * 2;
			spacer.marginRight = Defines.GUI_SPACING * 2;
			spacer.autoUpdate = false;
			AddChild(spacer);
			
			float deckWidth = Futile.screen.width - Defines.GUI_SPACING * 8;
			
			_header = Effects.CreateHeader(TextManager.GetInstance().GetText("DECKS"), "Font_Big"); 
			spacer.AddChild(_header);
			
			FSprite topMargin = new FSprite("Empty");
			topMargin.height = 10.0f;
			spacer.AddChild(topMargin);
			
			// Same format as UpdateUnlockedText, which rebuilds this string after unlocks; the two
			// must stay in step.
			string unlockedText = TextManager.GetInstance().GetText("DECKS_UNLOCKED") + " " + DeckData.instance.CountUnlockedDecks() + "/" + DeckData.instance.GetDeckCount();
			_unlockedText = new FLabel("Font", unlockedText);
			_unlockedText.scale = 0.8f;
			_unlockedText.color = Defines.TEXT_COLOR;
			Effects.ScaleToFitWidth(_unlockedText, deckWidth);
			spacer.AddChild(_unlockedText);
			
			FSpacer randomSpacer = new FSpacer(FSpacerType.Horizontal, false);
			randomSpacer.spacing = Defines.GUI_SPACING * 2;
			FLabel randomLabel = new FLabel("Font", TextManager.GetInstance().GetText("RANDOM"));
			randomLabel.scale = 0.8f;
			randomLabel.color = Defines.TEXT_COLOR;
			randomSpacer.AddChild(randomLabel);
			
			_buttonRandom = new FButton("Checkbox_On");
			_buttonRandom.sprite.color = Defines.TEXT_COLOR;
			randomSpacer.AddChild(_buttonRandom);
			
			// Replaces the initial "Checkbox_On" element with the one matching the saved
			// randomizeDeck setting.
			UpdateRandomButton();
			randomSpacer.UpdatePositions();
			
			spacer.AddChild(randomSpacer);
			
			FSprite emptyRow = new FSprite("Empty"); 
			emptyRow.height = 5;
			spacer.AddChild(emptyRow);
			
			AddUnlockButton(spacer);
			AddFacebookDeck(spacer);
			
			DeckInfo deck1 = null;
			DeckInfo deck2 = null;
			DeckInfo deck3 = null;
			// Rows of three starting at deck index 2; indices 0 and 1 are not placed by this loop.
			// With 10 decks, i takes 2, 5 and 8, and the last row gets decks 8, 9 and null.
			for(int i = 2; i < DeckData.instance.GetDeckCount(); i += 3) {
				deck1 = DeckData.instance.GetDeckInfo(i);
				
				if(i + 1 < DeckData.instance.GetDeckCount()) {
					deck2 = DeckData.instance.GetDeckInfo(i + 1);
				}
				else {
					deck2 = null;
				}
				
				if(i + 2 < DeckData.instance.GetDeckCount()) {
					deck3 = DeckData.instance.GetDeckInfo(i + 2);
				}
				else {
					deck3 = null;
				}

				AddDecksToSpacer(spacer, deckWidth, deck1, deck2, deck3);
			}
			
			// Invisible 10-pixel sprite that adds room below the last row.
			FSprite buffer = new FSprite("Blank");
			buffer.height = 10.0f;
			buffer.alpha = 0;
			spacer.AddChild(buffer);
			
			spacer.UpdatePositions();
			
			_headerBackground = CreateHeaderBackground(_header, spacer);
			
			// The background is sized from the measured spacer, so it must be made after
			// UpdatePositions; MoveToBack draws it behind the content.
			_dialog = new FSliceSprite("Dialog", (int)spacer.width, (int)spacer.height, 50, 50, 50, 50);
			
			AddChild(_dialog);
			_dialog.MoveToBack();
			
			// When the dialog fits on screen, _scroller stays null and every later use checks for
			// that.
			if(_dialog.height > Futile.screen.height) {
				//Import to make bounds slightly bigger than they need to be. Otherwise dialog could get stuck halfway scrolled - not much good if it doesn't reach the very top!
				_scroller = new RXScroller(
					0,
					Futile.screen.halfHeight - _dialog.height * 0.5f - Defines.GUI_SPACING * 4,
					-Futile.screen.halfHeight + _dialog.height * 0.5f + Defines.GUI_SPACING * 4);
				
				float startScrollPosition = _lastScrollPosition;
				// Min clamps a saved position into range, and the unsaved float.MaxValue becomes
				// boundsMax, which shows the top. With halfHeight 480, dialog height 1500 and
				// GUI_SPACING*4 of 20, bounds are -290 and 290; position 290 gives y -290, putting
				// the dialog top 20 below the screen top.
				startScrollPosition = Mathf.Min(startScrollPosition, _scroller.boundsMax);
				_scroller.SetPos(startScrollPosition);
			}
			
			//hack
			_headerBar = new FSprite("Blank");
			_headerBar.color = Color.black;
			_headerBar.alpha = 0.85f;
			_headerBar.width = Futile.screen.width;
			// Tall enough to cover the header text with one spacing above and below.
			_headerBar.height = _header.textRect.height + Defines.GUI_SPACING * 2;
			_headerBar.y = _header.y;
			
			spacer.AddStaticChild(_headerBar);
			
			_buttonClose = new FButtonScale("Button_Close",10);
			_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
			// Enlarges the touch area by 20 around the small close icon.
			_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(20);
			_buttonClose.data = "Close";
			_buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width;
			_buttonClose.y = _header.y;
			// Saved so Update can cap the pinned close button at its laid-out height.
			_maxButtonCloseY = _buttonClose.y;
			
			spacer.AddStaticChild(_buttonClose);
			
			//hack - header needed to be after the close before the hit testing in touches works :/ Automate this?
			_header.MoveToFront();
			
			_deckSelector = new FSprite("Deck_Select");
			// Places the selector on the active deck's view at startup.
			UpdateDeckSelector();
		}
	
		/// <summary>
		/// The button is always built, so the unlock helpers can use it, but it joins the layout
		/// only while decks remain locked.
		/// </summary>
		private void AddUnlockButton(FSpacer spacer) {
			_buttonUnlock = new FButtonScale("Button_Red", 10);
			
			FSpacer p = new FSpacer(FSpacerType.Horizontal, false);
			p.y = -2;
			p.spacing = Defines.GUI_SPACING;
			
			_unlockBadge = new FSprite("New_Deck");
			_unlockBadge.scale = 0.7f;
			_unlockBadge.y = 2;
			p.AddChild(_unlockBadge);
			
			FLabel unlockLabel = new FLabel("Font", TextManager.GetInstance().GetText("UNLOCK_DECK"));
			unlockLabel.y = 2;
			p.AddChild(unlockLabel);
			
			FSpacer priceSpacer = new FSpacer(FSpacerType.Horizontal, false);
			priceSpacer.spacing = Defines.GUI_SPACING;
			
			FSprite chip = new FSprite("Chip_Small");
			priceSpacer.AddChild(chip);
			
			FLabel priceLabel = new FLabel("Font", "" + Defines.CHIPS_PER_DECK);
			priceSpacer.AddChild(priceLabel);
			
			priceSpacer.UpdatePositions();
			priceSpacer.y = 2;
			p.AddChild(priceSpacer);
			
			p.UpdatePositions();
			
			_buttonUnlock.AddChild(p);
			_buttonUnlock.UpdateWidth(p.width);
			_buttonUnlock.content = p;
			
			if(DeckData.instance.CountDecksLeftToUnlock() > 0) {
				spacer.AddChild(_buttonUnlock);
			}
			
			// Red when the player can afford a deck and one remains, grey otherwise.
			UpdateUnlockButton(Stats.instance.chipBalance >= Defines.CHIPS_PER_DECK && DeckData.instance.CountDecksLeftToUnlock() > 0);
			
			_buttonUnlock.SignalRelease += delegate(FButton button) {
				// Checked again at release time, since the chip balance and locked count may have
				// changed since the dialog was built.
				if(Stats.instance.chipBalance >= Defines.CHIPS_PER_DECK && DeckData.instance.CountDecksLeftToUnlock() > 0) {
					Dialog d = new DialogGift(DialogGiftModes.New_Deck);
					d.Show(DialogAnimations.GrowShrinkAlpha);
					HiLowMain.stageGui.AddChild(d);
					
					d.DialogClosed += delegate(Dialog a) {
						UpdateUnlockButton(Stats.instance.chipBalance >= Defines.CHIPS_PER_DECK && DeckData.instance.CountDecksLeftToUnlock() > 0);
						
						// The gift dialog unlocks the deck data; the first view whose data is
						// unlocked but whose view is not yet is that deck, so only it is updated
						// before the break.
						foreach(DeckView view in _deckViews) {
							if(view.unlocked == false && view.deckInfo.unlocked == true) {
								view.Unlock();
								
								if(_scroller != null) {
									// Update sets the dialog y to minus the scroller position, so
									// snapping to the view's y relative to the dialog centres that
									// view on screen; the clamp keeps the target inside the
									// bounds.
									Vector2 viewPos = view.GetPositionRelativeToAncestor(this);
									float viewY = viewPos.y;
									viewY = Mathf.Clamp(viewY, _scroller.boundsMin, _scroller.boundsMax);
									_scroller.SnapToPos(viewY);
								}
								
								HiLow.Settings.instance.activeDeck = view.deckInfo.deckId;
								HiLow.Settings.instance.Save();
								UpdateDeckSelector();
								UpdateUnlockedText();
								break;
							}
						}
					};
				} else if(DeckData.instance.CountDecksLeftToUnlock() > 0) {
					//No dice - you can't afford this
					Dialog d = new DialogYesNo(TextManager.GetInstance().GetText("UNLOCK_HEADER"), TextManager.GetInstance().GetText("UNLOCK_TEXT"), "", TextManager.GetInstance().GetText("OK"));
					d.Show(DialogAnimations.GrowShrinkAlpha);
					HiLowMain.stageGui.AddChild(d);
				
					d.DialogClosed += delegate(Dialog a) {
						a.RemoveFromContainer();
					};
				}
			};
		}		
		
		/// <summary>
		/// Looks up two decks by fixed id and adds nothing if either is missing. Otherwise builds a
		/// row of two views, each with a page-link button below it registered as its
		/// additionalControl.
		/// </summary>
		private void AddFacebookDeck(FSpacer spacer) {
			DeckInfo calmeroDeck = DeckData.instance.GetDeckInfo("Calmero_games");
			DeckInfo jalneRenDeck = DeckData.instance.GetDeckInfo("JalneRen");
			
			if(calmeroDeck == null || jalneRenDeck == null) {
				return;
			}
			
			FSpacer decksSpacer = new FSpacer(FSpacerType.Vertical, false);
			
			FSpacer p = new FSpacer(FSpacerType.Horizontal, false);
			p.spacing = Defines.GUI_SPACING * 8;
			decksSpacer.AddChild(p);			
			
			DeckView viewCalmero = new DeckView(calmeroDeck);
			DeckView viewJalneRen = new DeckView(jalneRenDeck);
		
			_deckViews.Add(viewCalmero);
			_deckViews.Add(viewJalneRen);
			
			p.AddChild(viewCalmero);
			p.AddChild(viewJalneRen);
			
			_buttonFacebookCalmero = new FButtonScale("Button_Red", 10);
			_buttonFacebookCalmero.scale = 0.9f;
			// Places the button just under the view: half the view height plus half the button
			// height below its centre.
			_buttonFacebookCalmero.y = -viewCalmero.height * 0.5f - _buttonFacebookCalmero.sprite.height * 0.5f;
				
			FSpacer justAFacebookDeckLink = new FSpacer(FSpacerType.Horizontal, false);
			justAFacebookDeckLink.y = -2;
			justAFacebookDeckLink.spacing = Defines.GUI_SPACING;
			
			FSprite facebookMiniLogo = new FSprite("Facebook_Small");
			facebookMiniLogo.y = 4;
			justAFacebookDeckLink.AddChild(facebookMiniLogo);
			
			FLabel fl = new FLabel("Font", "CALMERO");
			fl.scale = 0.7f;
			fl.y = 3;
			justAFacebookDeckLink.AddChild(fl);
			
			justAFacebookDeckLink.UpdatePositions();
			
			_buttonFacebookCalmero.AddChild(justAFacebookDeckLink);
			_buttonFacebookCalmero.UpdateWidth(justAFacebookDeckLink.width);
			_buttonFacebookCalmero.content = justAFacebookDeckLink;
	
			viewCalmero.AddStaticChild(_buttonFacebookCalmero);
			viewCalmero.additionalControl = _buttonFacebookCalmero;
			
			_buttonFacebookJalneRen = new FButtonScale("Button_Red", 10);
			_buttonFacebookJalneRen.scale = 0.9f;
			_buttonFacebookJalneRen.y = -viewCalmero.height * 0.5f - _buttonFacebookJalneRen.sprite.height * 0.5f;
				
			FSpacer nmFacebookDeckLink = new FSpacer(FSpacerType.Horizontal, false);
			nmFacebookDeckLink.y = -2;
			nmFacebookDeckLink.spacing = Defines.GUI_SPACING;
			
			FSprite nmFacebookMiniLogo = new FSprite("Facebook_Small");
			nmFacebookMiniLogo.y = 4;
			nmFacebookDeckLink.AddChild(nmFacebookMiniLogo);
			
			FLabel nmFacebookLabel = new FLabel("Font", "JALNEREN");
			nmFacebookLabel.scale = 0.7f;
			nmFacebookLabel.y = 3;
			nmFacebookDeckLink.AddChild(nmFacebookLabel);
			
			nmFacebookDeckLink.UpdatePositions();
			
			_buttonFacebookJalneRen.AddChild(nmFacebookDeckLink);
			_buttonFacebookJalneRen.UpdateWidth(nmFacebookDeckLink.width);
			_buttonFacebookJalneRen.content = nmFacebookDeckLink;
				
			viewJalneRen.AddStaticChild(_buttonFacebookJalneRen);
			viewJalneRen.additionalControl = _buttonFacebookJalneRen;
			
			// The buttons hang below the views, so this sprite reserves button height plus one
			// spacing under the row.
			FSprite emptySpacer = new FSprite("Empty");
			emptySpacer.height = _buttonFacebookCalmero.sprite.height + Defines.GUI_SPACING;
			decksSpacer.AddChild(emptySpacer);
			
			p.UpdatePositions();
			decksSpacer.UpdatePositions();
			
			spacer.AddChild(decksSpacer);
			
			// Opening the page unlocks the deck and makes it active straight away, with no further
			// check.
			_buttonFacebookCalmero.SignalRelease += delegate(FButton button) {
				HiLowMain.instance.OpenFacebookPage();
				viewCalmero.Unlock();
				
				HiLow.Settings.instance.activeDeck = viewCalmero.deckInfo.deckId;
				HiLow.Settings.instance.Save();
				UpdateDeckSelector();
				UpdateUnlockedText();
			};
			
			_buttonFacebookJalneRen.SignalRelease += delegate(FButton button) {
				HiLowMain.instance.OpenFacebookPageJalneRen();
				viewJalneRen.Unlock();
				
				HiLow.Settings.instance.activeDeck = viewJalneRen.deckInfo.deckId;
				HiLow.Settings.instance.Save();
				UpdateDeckSelector();
				UpdateUnlockedText();
			};
			
			_animationUnlockFrame1 = Futile.atlasManager.GetElementWithName("New_Deck");
			_animationUnlockFrame2 = Futile.atlasManager.GetElementWithName("New_Deck_2");
		}
		
		/// <summary>
		/// Changes the elements for all button states and the slice sprite when present, so the
		/// colour holds whether pressed or not.
		/// </summary>
		private void UpdateUnlockButton(bool enable) {
			if(enable == true) {
				_buttonUnlock.SetElements("Button_Red", "Button_Red", "Button_Red");
				if(_buttonUnlock.sliceSprite != null) _buttonUnlock.sliceSprite.SetElementByName("Button_Red");
			}
			else {
				_buttonUnlock.SetElements("Button_Grey", "Button_Grey", "Button_Grey");
				if(_buttonUnlock.sliceSprite != null) _buttonUnlock.sliceSprite.SetElementByName("Button_Grey");
			}
		}
		
		/// <summary>
		/// Progress grows by 1.5 times the time value each call, and the parity of its integer part
		/// picks the frame: 0.9 gives frame 0, 1.2 gives frame 1, 2.4 gives frame 0. The element is
		/// set only when the frame changes.
		/// </summary>
		private void AnimateUnlockButton(float time) {
			if(Stats.instance.chipBalance >= Defines.CHIPS_PER_DECK) { 
				if(_animationUnlockFrame1 != null && _animationUnlockFrame2 != null) {					
					_animationUnlockProgress += time * 1.5f;
					int currentFrame = (int)_animationUnlockProgress % 2;
					if(currentFrame != _animationUnlockCurrentFrame) {
						_animationUnlockCurrentFrame = currentFrame;
						_unlockBadge.element = _animationUnlockCurrentFrame == 0 ? _animationUnlockFrame1 : _animationUnlockFrame2;
					}
				}
			}
			else {
				// When the player cannot afford a deck, the badge rests on the first frame;
				// progress is kept.
				_unlockBadge.element = _animationUnlockFrame1;
			}
		}
	
		private void UpdateUnlockedText() {
			_unlockedText.text = TextManager.GetInstance().GetText("DECKS_UNLOCKED") + " " + DeckData.instance.CountUnlockedDecks() + "/" + DeckData.instance.GetDeckCount();
		}
		
		/// <summary>
		/// Builds one row of up to three views and registers each in _deckViews. If their combined
		/// width exceeds the screen width less three spacings, each is scaled to a third of that
		/// limit, so a 600 limit makes each view 200 wide.
		/// </summary>
		private void AddDecksToSpacer(FSpacer spacer, float lineWidth, DeckInfo deck1, DeckInfo deck2, DeckInfo deck3) {
			float viewsWidth = 0;
			
			FSpacer p = new FSpacer(FSpacerType.Horizontal, false);
			p.spacing = 0;
			
			DeckView view1 = null;
			DeckView view2 = null;
			DeckView view3 = null;
			
			if(deck1 != null) {
				view1 = new DeckView(deck1);
				_deckViews.Add(view1);
				p.AddChild(view1);
				viewsWidth += view1.width;
			}
			
			if(deck2 != null) {
				view2 = new DeckView(deck2);
				_deckViews.Add(view2);
				p.AddChild(view2);
				viewsWidth += view2.width;
			}
			
			if(deck3 != null) {
				view3 = new DeckView(deck3);
				_deckViews.Add(view3);
				p.AddChild(view3);
				viewsWidth += view3.width;
			}
			
			float maxRowWidth = Futile.screen.width - Defines.GUI_SPACING * 3;
			
			if(viewsWidth > maxRowWidth) {
				float maxViewWidth = maxRowWidth / 3;
				
				if(view1 != null) {
					view1.scale = maxViewWidth / view1.width;
				}
				
				if(view2 != null) {
					view2.scale = maxViewWidth / view2.width;
				}
				
				if(view3 != null) {
					view3.scale = maxViewWidth / view3.width;
				}
			}
			
			p.UpdatePositions();
			spacer.AddChild(p);
		}
		
		/// <summary>
		/// Builds a row of three Deck_Preview sprites with no margins or spacing.
		/// </summary>
		private void AddEmptyRowToSpacer(FSpacer spacer, float lineWidth) {
			FSpacer p = new FSpacer(FSpacerType.Horizontal, false);
			p.marginTop = 0;
			p.marginBottom = 0;
			p.spacing = 0;
			
			FSprite spacerSprite = new FSprite("Deck_Preview");
			p.AddChild(spacerSprite);
			
			spacerSprite = new FSprite("Deck_Preview");
			p.AddChild(spacerSprite);
			
			spacerSprite = new FSprite("Deck_Preview");
			p.AddChild(spacerSprite);
			
			p.UpdatePositions();
			
			spacer.AddChild(p);
		}
		
		public override void Show(DialogAnimations animation)
		{
			base.Show(animation);
		}
	
		/// <summary>
		/// Touch, per-frame update and the two button handlers are enabled here and all undone when
		/// the close button is handled.
		/// </summary>
		public override void HandleAddedToStage()
		{
			EnableSingleTouch();
			ListenForUpdate( this.Update );
			
			_buttonClose.SignalRelease += HandleButtonRelease;
			_buttonRandom.SignalRelease += HandleButtonRelease;
			
			base.HandleAddedToStage();
		}
	
		/// <summary>
		/// Close hides the dialog, stores the scroll position in the static field for the next
		/// instance, stops touch and updates, and unsubscribes the handlers. Random flips and saves
		/// the setting, then refreshes the checkbox.
		/// </summary>
		private void HandleButtonRelease(FButton button)
		{
			if(button == _buttonClose) {
				Hide(DialogAnimations.GrowShrinkAlpha);
				_lastPressedButtonData = button.data;
				
				if(_scroller != null) {
					_lastScrollPosition = _scroller.GetPos();
				}
				
				DisableSingleTouch();
				RemoveListenForUpdate();
				
				_buttonClose.SignalRelease -= HandleButtonRelease;
				_buttonRandom.SignalRelease -= HandleButtonRelease;
			} else if(button == _buttonRandom) {
				HiLow.Settings.instance.randomizeDeck = !HiLow.Settings.instance.randomizeDeck;
				HiLow.Settings.instance.Save();
				UpdateRandomButton();
				SoundPlayer.instance.PlaySound("Button");
			}
		}
	
		/// <summary>
		/// The selector is detached first, then moved into the first view whose deck id matches the
		/// active deck; if none matches, it stays detached.
		/// </summary>
		public void UpdateDeckSelector() {
			_deckSelector.RemoveFromContainer();
			
			foreach(DeckView view in _deckViews) {
				if(view.deckInfo.deckId.Equals(DeckData.instance.GetActiveDeck().deckId) == true) {
					view.Select(_deckSelector);
					_selectedDeckView = view;
					break;
				}
			}
		}
		
		private void UpdateRandomButton() {
			if(HiLow.Settings.instance.randomizeDeck == true) {
				_buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
			}
			else {
				_buttonRandom.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
			}		
		}
		
		public void Update()
		{
			//Since the window has focus, this catches all keys right off the bat. We need this for android support.
			if(Input.GetKeyUp(KeyCode.Escape)) {
				HandleButtonRelease(_buttonClose);
			}
			
			if(_scroller != null) {
				_scroller.Update();
				// The dialog moves opposite to the scroller position, so position boundsMax shows
				// the top of the content.
				x = 0;
				y = -_scroller.GetPos();
			}
			// Minus y cancels the dialog's own offset, keeping the button at a fixed distance
			// below the screen top; Min stops it rising above its laid-out place when the dialog
			// is scrolled to the top.
			_buttonClose.y = -y + Futile.screen.halfHeight - _buttonClose.sprite.height * 0.5f - Defines.GUI_SPACING * 4;
			_buttonClose.y = Mathf.Min(_buttonClose.y, _maxButtonCloseY);
			_header.y = _buttonClose.y;
			_headerBar.y = _buttonClose.y;
			// The bar fades from 0 to 0.8 over the first 50 units the button moves from its
			// laid-out height; 25 units give 0.4. This replaces the 0.85 set in the constructor.
			_headerBar.alpha = NMMath.Lerp(0.0f, 0.8f, Mathf.Clamp01((_maxButtonCloseY - _buttonClose.y) / 50));
			
			AnimateUnlockButton(HiLowMain.time);
		}
	
		public bool HandleSingleTouchBegan(FTouch touch) {
			if(_scroller != null) {
				_scroller.BeginDrag(touch.position.y);
			}
			_scrollStartY = touch.position.y;
			// Returns true to claim the touch so the moved and ended events arrive here.
			return true;
		}
		
		public void HandleSingleTouchMoved(FTouch touch) {
			if(_scroller != null) {
				_scroller.UpdateDrag(touch.position.y);
			}
		}
		
		public void HandleSingleTouchEnded(FTouch touch) {
			Vector2 touchPos = touch.position;
			if(_scroller != null) {
				_scroller.EndDrag(touch.position.y);
			}
			
			// Under 10 units of vertical travel counts as a tap. Each unlocked view is hit-tested
			// in its local space against half its width and height, and the first hit becomes the
			// saved active deck.
			if(Mathf.Abs(_scrollStartY - touch.position.y) < 10) {
				foreach(DeckView view in _deckViews) {
					if(view.deckInfo.unlocked) {
						if(view.GlobalToLocal(touchPos).x > -view.width * 0.5f) {
							if(view.GlobalToLocal(touchPos).x < view.width * 0.5f) {
								if(view.GlobalToLocal(touchPos).y > -view.height * 0.5f) {
									if(view.GlobalToLocal(touchPos).y < view.height * 0.5f) {
										HiLow.Settings.instance.activeDeck = view.deckInfo.deckId;
										HiLow.Settings.instance.Save();
										UpdateDeckSelector();
										break;
									}
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// A cancelled touch is ended the same way, so a short cancelled touch can still select a
		/// deck.
		/// </summary>
		public void HandleSingleTouchCanceled(FTouch touch) {
			HandleSingleTouchEnded(touch);
		}
}
