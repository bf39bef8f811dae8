/*
 * Runs the main game screen: it owns a HiLowGame, the menu, the score and chip counters and any
 * open dialog, and sequences them through a small state machine. Menu buttons, ad callbacks,
 * dialog closes and per-frame progress feed events into _stateMachine. Its handlers switch state
 * and reset _progress, which HandleUpdate then advances as a timer for fades and delays. The usual
 * cycle runs Idle, Starting, Playing, Delay, an optional Continue offer backed by a rewarded ad,
 * Ending, then Idle again via ShowMenu. Every dialog opener checks _dialog for null, so one dialog
 * shows at a time.
 */
using System;
using UnityEngine;

public class PageGame : Page, FCapturedTouchableInterface, FSingleTouchableInterface
{
    private StateMachine _stateMachine;
	/// <summary>
	/// Phase timer shared by Starting, Ending and Delay; each transition into those states sets it
	/// back to 0.
	/// </summary>
	private float _progress;
	
	private HiLowGame _game;
    
    private Dialog _dialog;
    
    private FSprite _cover;
	
	private Menu _menu;
	
	/// <summary>
	/// Set by screen touches and consumed only in the Playing state, so a touch that began earlier
	/// and is still held is delivered once Playing begins.
	/// </summary>
	private bool _touched = false;
	private Vector2 _touchPos;
	
    private FLabelShadow _labelScore;
    /// <summary>
    /// Score and chip values currently shown; HandleUpdate steps them toward the real Stats values
    /// a little each frame so the counters roll.
    /// </summary>
    private int _displayedScore;
    private FSpacer _coinsSpacer;
    private FLabelShadow _labelCoins;
    private FSprite _coin;
    private FSprite _coinShadow;
    private int _displayedCoinBalance;
    
	private bool _showGameResult;
	
    /// <summary>
    /// Limits the continue offer to one per game; cleared at the midpoint of Starting when the new
    /// game is created.
    /// </summary>
    private bool _continueDone;
    
	public PageGame() : base(PageTypes.GamePage)
    {
        // Each handler is bound to one event in one state. Touch in Idle comes from the Play
        // button, not from screen touches; Done is raised when a timed phase finishes, when a
        // dialog closes and when an ad fails.
        _stateMachine = new StateMachine(GamePageStates.nrOfStates, GamePageEvents.nrOfEvents);
        _stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Idle, StartGame);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Starting, BeginPlaying);
		_stateMachine.AddEventHandler(GamePageEvents.Game_Over, GamePageStates.Playing, DelayGameOver);
        _stateMachine.AddEventHandler(GamePageEvents.Touch, GamePageStates.Tutorial, IgnoreTutorialTouch);
        _stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Ending, ShowMenu);
        _stateMachine.AddEventHandler(GamePageEvents.Share, GamePageStates.Idle, ShareScore);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Sharing, FinishSharing);
		_stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Continue, EndGameWithoutContinue);
        _stateMachine.AddEventHandler(GamePageEvents.Done, GamePageStates.Delay, OfferContinue);
        _stateMachine.AddEventHandler(GamePageEvents.AdWatched, GamePageStates.Continue, ContinueGame);
		
        _game = new HiLowGame();
        AddChild(_game);
	
        // Fade cover sized 1.5 times the screen; it is put on the transition stage by StartGame
        // and taken off by BeginPlaying or ShowMenu.
        _cover = new FSprite("Blank");
		_cover.width = Futile.screen.width * 1.5f;
		_cover.height = Futile.screen.height * 1.5f;

        _labelScore = new FLabelShadow("Font_Big", "0");
		_labelScore.alpha = 0.0f;
		_labelScore.shadowOffsetX = 2;
		_labelScore.shadowOffsetY = -2;
		_labelScore.color = Color.white;
		_labelScore.anchorX = 0.0f;
		_labelScore.anchorY = 1.0f;
		_labelScore.x = -Futile.screen.halfWidth + Defines.GUI_SPACING * 2.0f;
		_labelScore.y = Futile.screen.halfHeight - Defines.GUI_SPACING * 0.0f; 
		HiLowMain.stageGui.AddChild(_labelScore);
        
        _coinsSpacer = new FSpacer(FSpacerType.Horizontal, false);
        _coinsSpacer.spacing = 2;
        
        _coin = new FSprite("Chip_Small");
        _coinsSpacer.AddChild(_coin);
        
        _labelCoins = new FLabelShadow("Font", "x" + Stats.instance.chipBalance);
        _labelCoins.shadowOffsetX = 2;
        _labelCoins.shadowOffsetY = -2;
        _displayedCoinBalance = Stats.instance.chipBalance;
        _labelCoins.color = Color.white;
        _coinsSpacer.AddChild(_labelCoins);
        
		_coinsSpacer.alpha = 0.0f;
        _coinsSpacer.UpdatePositions();
		HiLowMain.stageGui.AddChild(_coinsSpacer);
        
        // A black copy of the chip drawn behind it, offset (2, -2) like the label's shadow and
        // using its shadow alpha; its position is reset whenever the spacer is laid out again.
        _coinShadow = new FSprite("Chip_Small");
        _coinShadow.color = Color.black;
        _coinShadow.alpha = _labelCoins.shadowAlpha;
        _coinShadow.x = _coin.x + 2;
        _coinShadow.y = _coin.y - 2;
        _coinsSpacer.AddStaticChild(_coinShadow);
        _coinShadow.MoveToBack();
            
		// Places the chip counter at the top right: its center sits half its width plus one GUI
		// spacing in from the right edge. This placement is repeated whenever the text width
		// changes.
		_coinsSpacer.x = Futile.screen.halfWidth - _coinsSpacer.width * 0.5f - Defines.GUI_SPACING * 1.0f;
		_coinsSpacer.y = Futile.screen.halfHeight - _coinsSpacer.height * 0.5f - Defines.GUI_SPACING * 0.0f;
        
        Stats.instance.scoreLast = 0;
        
		CreateMenu();
        
		// A finished rewarded ad gives a gift when idle at the menu, or resumes the game when the
		// continue dialog led to the ad. If the gift lifts the balance to a deck's price, the flag
		// makes the next menu show Unlock.
		AdsManager.instance.IncentivizedAdSucces += delegate { 
            if (_stateMachine.state == GamePageStates.Idle) {
                _menu.GiveVideoGift();
                if (Stats.instance.chipBalance >= Defines.CHIPS_PER_DECK) {
                    Stats.instance.unlockButtonNeeded = true;
                }
            } else if (_stateMachine.state == GamePageStates.Continue) {
                _stateMachine.HandleEvent(GamePageEvents.AdWatched);
            }
        };
        // A failed ad during the continue offer ends the game as if the offer had been declined.
        AdsManager.instance.IncentivizedAdFailed += delegate { 
			if (_stateMachine.state == GamePageStates.Continue) {
				_stateMachine.HandleEvent(GamePageEvents.Done);
			}
		};
        
		Background.instance.Init();
		Background.instance.Enable();
	}
	
	/// <summary>
	/// Picks the single optional menu button after a game. Checks run in order and later matches
	/// override earlier ones, giving roughly Unlock over FreeGift over WatchVideo over NextFreeGift
	/// over ToGo; the social-page and Rate requests and the fallback Unlock and WatchVideo only
	/// fill an empty slot. It also saves Stats, since it clears and sets persistent button flags.
	/// </summary>
	private MenuExtraButtons DetermineExtraButtonType() {
		MenuExtraButtons extraButton = MenuExtraButtons.None;
        FreeGiftManager.instance.Update();
		if (Stats.instance.chipBalance > 0 && Stats.instance.chipBalance < Defines.CHIPS_PER_DECK && DeckData.instance.CountUnlockedDecks() < DeckData.instance.CountUnlockableDecks() && Stats.instance.gamesPlayed > 5) {
			// ToGo appears only when the balance has reached a new multiple of ten since it was
			// last shown, e.g. shown at 37 (bucket 3) and now 41 (bucket 4) qualifies, while 39
			// does not.
			int lastToGoTens = (int)(Stats.instance.lastToGoDisplayedAt * 0.1f);
			int chipBalanceTens = (int)(Stats.instance.chipBalance * 0.1f);
			if (lastToGoTens != chipBalanceTens && lastToGoTens < chipBalanceTens) {
				_menu.UpdateToGoText();
				extraButton = MenuExtraButtons.ToGo;
			}
		}
		
		if (FreeGiftManager.instance.ShouldTimeBeDisplayed()) {
			extraButton = MenuExtraButtons.NextFreeGift;
		}
		
        if (AdsManager.instance.IncentivizedAdAvailable() && Stats.instance.gamesPlayed % 3 != 0) {
            extraButton = MenuExtraButtons.WatchVideo;
        }
		
		if (FreeGiftManager.instance.state == FreeGiftStates.ReadyForOpening && Stats.instance.scoreRecord > 0) {
			// A ready gift replaces the video suggestion only the first time that gift is offered.
			if (extraButton == MenuExtraButtons.WatchVideo) {
				if (!FreeGiftManager.instance.currentGiftHasBeenOffered) {
					extraButton = MenuExtraButtons.FreeGift;
				}
			} else {
				extraButton = MenuExtraButtons.FreeGift;
			}
		}
		
		if (Stats.instance.chipBalance >= Defines.CHIPS_PER_DECK) {
			// Unlock is offered when this game's chips carried the balance past a deck's price,
			// e.g. price 100 and balance 120 with 30 won this game (90 before), or when an earlier
			// ad gift requested it.
			if (Stats.instance.chipBalance - Stats.instance.chipsCollectedGame < Defines.CHIPS_PER_DECK || Stats.instance.unlockButtonNeeded) {
				if (DeckData.instance.CountDecksLeftToUnlock() > 0) {
					extraButton = MenuExtraButtons.Unlock;
				}
			}
		}
		Stats.instance.unlockButtonNeeded = false;
		
		Stats.instance.Save();
		
		// These flags stay set in Stats until a game ends with no other button to show, so a
		// request made on game 17 can appear later. If both are pending, Rate wins and both flags
		// are cleared.
		if (Stats.instance.gamesPlayed % 17 == 0) {
			Stats.instance.facebookButtonNeeded = true;
		}
		
		if (Stats.instance.gamesPlayed % 27 == 0 && !AdsManager.instance.UserDeclinedToRate()) {
			Stats.instance.rateButtonNeeded = true;
		}
		
		if (extraButton == MenuExtraButtons.None) {
			if (Stats.instance.facebookButtonNeeded) {
				extraButton = MenuExtraButtons.Facebook;
				Stats.instance.facebookButtonNeeded = false;
				Stats.instance.Save();
			}
			if (Stats.instance.rateButtonNeeded) {
				extraButton = MenuExtraButtons.Rate;
				Stats.instance.rateButtonNeeded = false;
				Stats.instance.Save();
			}
		}
		
		if (extraButton == MenuExtraButtons.None && Stats.instance.chipBalance >= Defines.CHIPS_PER_DECK && DeckData.instance.CountDecksLeftToUnlock() > 0) {
			extraButton = MenuExtraButtons.Unlock;
		}
			
		if (extraButton == MenuExtraButtons.None && AdsManager.instance.IncentivizedAdAvailable()) {
			extraButton = MenuExtraButtons.WatchVideo;
		}
		
		return extraButton;
	}	
	
	/// <summary>
	/// Builds the menu once and wires every button. Each dialog opener follows the same order:
	/// PrepDialogOpen, create, show, add to the GUI stage and subscribe HandleDialogClosed, which
	/// later undoes it all.
	/// </summary>
	private void CreateMenu() {
		_menu = new Menu();
		_menu.Setup(MenuExtraButtons.None);
		
		Background.instance.ShowRays(Vector2.zero);
		
		HiLowMain.stageGui.AddChild(_menu);
		
		_menu.SharePressed += delegate { 
			if (_dialog == null) {
				// Without a login, pressing Share only starts the login; the player must press
				// again to share.
				if (SocialManager.instance.IsLoggedIn()) {
					_stateMachine.HandleEvent(GamePageEvents.Share);
				} else {
					SocialManager.instance.LogIn();
				}
			}
		};
		_menu.PlayPressed += delegate {
			if (_stateMachine.state == GamePageStates.Idle && _dialog == null) {
				_stateMachine.HandleEvent(GamePageEvents.Touch);
			}
		};
		_menu.FacebookPressed += delegate {
			HiLowMain.instance.OpenFacebookPage();
		};
		_menu.RatePressed += delegate {
			RateGame();
		};
        _menu.FreeGiftPressed += delegate {
			if (_dialog == null) {
				_menu.RemoveExtraButton();
                PrepDialogOpen();
				_dialog = new DialogGift(DialogGiftModes.Free_Gift);
                _dialog.animationSpeed = 1.5f;
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				HiLowMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
        };
		_menu.WatchVideoPressed += delegate {
			if (_dialog == null) {
				AdsManager.instance.ShowIncentivizedAd();
			}
        };
		_menu.UnlockPressed += delegate {
			// The balance is checked again here because it may have dropped since the Unlock
			// button was placed.
			if (_dialog == null && Stats.instance.chipBalance >= Defines.CHIPS_PER_DECK) {
				_menu.RemoveExtraButton();
                PrepDialogOpen();
				_dialog = new DialogGift(DialogGiftModes.New_Deck);
                _dialog.animationSpeed = 1.5f;
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				HiLowMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		};
		_menu.SettingsPressed += delegate(float time) {
			if (_dialog == null) {
                PrepDialogOpen();
				_dialog = new DialogSettings(time >= 15);
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				HiLowMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		};
		_menu.StatsPressed += delegate {
			if (_dialog == null) {
                PrepDialogOpen();
				_dialog = new DialogStats();
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				HiLowMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		};
		_menu.DecksPressed += delegate {
			if (_dialog == null) {
                PrepDialogOpen();
				_dialog = new DialogDecks();
				_dialog.Show(DialogAnimations.GrowShrinkAlpha);
				HiLowMain.stageGui.AddChild(_dialog);
				_dialog.DialogClosed += HandleDialogClosed;
			}
		};
		_menu.LeaderboardsPressed += delegate {
			ScoresAndAchievementsManager.instance.ShowLeaderboard(
				Leaderboards.Best_Score
			);
		};
	}
	
	private void RateGame() {
		Application.OpenURL("http://links.example/HiLow");
	}
	
	/// <summary>
	/// Resets to Idle with a fresh game behind the open menu, and hides the score label until a new
	/// game scores.
	/// </summary>
	public override void Start() {
        _stateMachine.state = GamePageStates.Idle;
		_progress = 0.0f;
		_game.StartNewGame();
		_menu.Open();
		_labelScore.alpha = 0.0f;
	
		base.Start();
	}
	
	public override void Begin() {
		base.Begin();
	}
	
	public override void Destroy() {
		base.Destroy();
	}
	
	public override void HandleAddedToStage() {
		Futile.touchManager.AddSingleTouchTarget(this);
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage() {
		Futile.touchManager.RemoveSingleTouchTarget(this);
		base.HandleRemovedFromStage();
	}
	   
	/// <summary>
	/// Paired with HandleDialogClosed: while a dialog is up, the banner is removed and the rating
	/// prompt is not allowed.
	/// </summary>
	private void PrepDialogOpen() {
		AdsManager.instance.uniRatePromptAllowed = false;
		AdsManager.instance.DestroyBanner();
	}
	
	/// <summary>
	/// Undoes PrepDialogOpen, detaches the dialog and clears _dialog so other dialogs may open
	/// again. For the continue dialog it also decides the outcome. Close sends Done and the game
	/// ends. Any other close plays a rewarded ad if one is available, whose callbacks then send
	/// AdWatched or Done. With no ad it also sends Done.
	/// </summary>
	private void HandleDialogClosed(Dialog dialog) {
		AdsManager.instance.uniRatePromptAllowed = true;
        AdsManager.instance.CreateBanner();
		_dialog.DialogClosed -= HandleDialogClosed;
		_dialog.RemoveFromContainer();
		_dialog = null;
		
		//Make sure the unlock button is removed when the chip balance is no longer enough
		if (dialog.dialogId.Equals("DialogDecks") && _menu.activeButtonExtra != null && _menu.activeButtonExtra.extraButtonType == MenuExtraButtons.Unlock && Stats.instance.chipBalance < Defines.CHIPS_PER_DECK) {
			_menu.RemoveExtraButton();
		}
        
        if (dialog.dialogId.Equals("DialogContinue")) {
            if (dialog.lastPressedButtonData != null && dialog.lastPressedButtonData.Equals("Close")) {
                _stateMachine.HandleEvent(GamePageEvents.Done);
            } else if (AdsManager.instance.IncentivizedAdAvailable()) {
                AdsManager.instance.ShowIncentivizedAd();
            } else {
                _stateMachine.HandleEvent(GamePageEvents.Done);
            }
        }
	}
	
	/// <summary>
	/// Handler for Touch in Idle. Resets the counters to the real values so the roll-up starts from
	/// there, lays out the chip counter for its new text width, and starts the fade with the cover
	/// fully transparent.
	/// </summary>
	private void StartGame() {
		AdsManager.instance.uniRatePromptAllowed = false;
		
		if (AdsManager.instance.bannersActive == false) {
			AdsManager.instance.CreateBanner();
		}
		
		if (Stats.instance.nextIncentivizedAdCount <= 0) {
            Stats.instance.nextIncentivizedAdCount = 0;
        }
        
        _labelScore.text = "0";
        _displayedScore = 0;
        _labelCoins.text = "x" + Stats.instance.chipBalance.ToString("#,##0");
        _displayedCoinBalance = Stats.instance.chipBalance;
        _coinsSpacer.UpdatePositions();
		_coinsSpacer.x = Futile.screen.halfWidth - _coinsSpacer.width * 0.5f - Defines.GUI_SPACING * 1.0f;
		_coinsSpacer.y = Futile.screen.halfHeight - _coinsSpacer.height * 0.5f - Defines.GUI_SPACING * 0.0f;
        _coinShadow.x = _coin.x + 2;
        _coinShadow.y = _coin.y - 2;
        
		SoundPlayer.instance.PauseMusic();
        
        _stateMachine.state = GamePageStates.Starting;
		_progress = 0.0f;

		_cover.alpha = 0.0f;
		HiLowMain.stageTransition.AddChild(_cover);
	}
	
	/// <summary>
	/// Handler for Done in Starting, once the fade has finished; the game waits for the first touch
	/// before play really starts.
	/// </summary>
	private void BeginPlaying() {
		_cover.RemoveFromContainer();
		
		_stateMachine.state = GamePageStates.Playing;
		_game.state = GameStates.Waiting;
		_progress = 0.0f;
	}
	
	/// <summary>
	/// Game over does not end the game directly; the Delay state waits half a second before
	/// OfferContinue.
	/// </summary>
	private void DelayGameOver() {
		_stateMachine.state = GamePageStates.Delay;
		_progress = 0.0f;
	}
	
	/// <summary>
	/// Handler for Done in Ending. It shows an interstitial only when the session record is above
	/// zero. It brings the menu back if Starting removed it, keeping the chip counter in front of
	/// it. Then it picks the extra button and returns to Idle.
	/// </summary>
	private void ShowMenu() {
		_cover.RemoveFromContainer();
		
		LocalAchievements.instance.Check(false);
		AdsManager.instance.uniRatePromptAllowed = true;
		
		bool flagInterstitial = false;
		if (Stats.instance.scoreSessionRecord > 0) {
			flagInterstitial = AdsManager.instance.ShowInterstitial();
		}
		
		_showGameResult = true;
			
		if (_menu.stage == null) {
			HiLowMain.stageGui.AddChild(_menu);
			_coinsSpacer.MoveInFrontOfOtherNode(_menu);
		}
		
		MenuExtraButtons extraButton = DetermineExtraButtonType();
		
		_menu.Setup(extraButton);
		if (_showGameResult) {
			_menu.AddMedal();
		}
		_menu.Open();
		_menu.waggleShareButton = true;
		
		// The rating event is logged only when neither an interstitial nor the Rate button was
		// shown this time.
		if (flagInterstitial == false && extraButton != MenuExtraButtons.Rate) {
			AdsManager.instance.LogUniRateEvent();
		}
		if (HiLow.Settings.instance.randomizeDeck) {
			DeckData.instance.RandomizeDeck();
		}
		
		_stateMachine.state = GamePageStates.Idle;
		_progress = 0.0f;
	}
	
	private void IgnoreTutorialTouch() {
		// do nothing
	}
	
	/// <summary>
	/// Handler for Share in Idle; Sharing then polls SocialManager until it is Idle again, and Done
	/// returns to Idle.
	/// </summary>
	private void ShareScore() {
		Stats.instance.skipNextSessionReset = true;
		string shareText = string.Format(TextManager.GetInstance().GetText("SHARE_TEXT_SCORE"), Stats.instance.scoreLast.ToString("#,##0"));
		SocialManager.instance.Share(shareText, "hilow_score.png", SocialManagerMode.Make_New_Screenshot);
		_stateMachine.state = GamePageStates.Sharing;
	}
	
	private void FinishSharing() {
		_stateMachine.state = GamePageStates.Idle;
	}
	
	private void EndGameWithoutContinue() {
		EndGame();
	}
	
	/// <summary>
	/// Handler for Done in Delay. A continue is offered at most once per game and only when a
	/// rewarded ad is ready; otherwise the game ends at once.
	/// </summary>
	private void OfferContinue() {
        if (!_continueDone && AdsManager.instance.IncentivizedAdAvailable()) {
            PrepDialogOpen();
            _dialog = new DialogContinue();
            _dialog.Show(DialogAnimations.GrowShrinkAlpha);
            HiLowMain.stageGui.AddChild(_dialog);
            _dialog.DialogClosed += HandleDialogClosed;
            _stateMachine.state = GamePageStates.Continue;

            _continueDone = true;
        } else {
            EndGame();
        }
	}
    
    /// <summary>
    /// Handler for AdWatched in Continue: the same game resumes, and _continueDone stays set so no
    /// second offer follows.
    /// </summary>
    private void ContinueGame() {
        _game.Continue();
        _stateMachine.state = GamePageStates.Playing;
    }
	
    /// <summary>
    /// Records the finished game in Stats and enters Ending. scorePrevious must take scoreLast
    /// before scoreLast is overwritten with this game's score.
    /// </summary>
    private void EndGame() {
		Stats.instance.gamesPlayed++;
		Stats.instance.nextIncentivizedAdCount--;
		Stats.instance.nextInterstitialAdCount--;
		Stats.instance.scorePrevious = Stats.instance.scoreLast;
		Stats.instance.scoreLast = Stats.instance.scoreGame;
		Stats.instance.UpdateAverage();
		Stats.instance.UpdateRecords();
		Stats.instance.Save();
		
		Background.instance.SwithToBackground(Backgrounds.Menu, false);
		Background.instance.ShowRays(Vector2.zero);
		
		ScoresAndAchievementsManager.instance.ReportScore(Stats.instance.scoreLast, Leaderboards.Best_Score);
		
		SoundPlayer.instance.PauseMusic();
        _stateMachine.state = GamePageStates.Ending;
		_progress = 0.0f;
    }
	
	/// <summary>
	/// Drives the page each frame. The game is frozen while any dialog is open, but the menu keeps
	/// updating.
	/// </summary>
	public override void HandleUpdate() {
        if (_dialog == null) {
		    _game.Update(HiLowMain.time);
        }
		_menu.Update(HiLowMain.time);
		switch (_stateMachine.state) {
			case GamePageStates.Idle: {
				break;
			} case GamePageStates.Starting: {
				float oldProgress = _progress;
				
				// At 1.5 per second the fade lasts about two-thirds of a second. The new game,
				// background switch and menu removal run when progress first crosses 0.5, compared
				// against the previous frame's value so they run exactly once.
				_progress += 1.5f * HiLowMain.time;
				_cover.alpha = NMMath.Lerp(0, 1, NMMath.C_curve(_progress));
                
                if (oldProgress < 0.5f && _progress >= 0.5f) {
                    _continueDone = false;
                    _game.StartNewGame();
                    _game.Intro();
                    _menu.RemoveFromContainer();
                    Background.instance.SwithToBackground(Backgrounds.Base, true);
                    Background.instance.HideRays();
                }
                 
				if (_progress >= 1.0f) {
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				break;
			} case GamePageStates.Playing: {
				// The first touch after BeginPlaying also starts play; after that every touch is
				// passed to the game.
				if (_touched) {
					if (_game.state == GameStates.Waiting) {
						_game.StartPlaying();
					}
					_game.HandleSingleTouchBegan(_touchPos);
					_touched = false;
				}
				
				if (Stats.instance.scoreGame != _displayedScore) {
					// Rolls upward 10 per frame while more than 10 behind, then 1 per frame; e.g.
					// from 0 to 25 it shows 10, 20, 21, 22, 23, 24, 25.
					if (Stats.instance.scoreGame - _displayedScore > 10) {
						_displayedScore += 10;
					} else {
						_displayedScore += 1;
					}
			        _labelScore.text = _displayedScore.ToString("#,##0");    
				}
                
                
                if (_game.state == GameStates.Game_Over) {
			        _stateMachine.HandleEvent(GamePageEvents.Game_Over);
                }
				break;
			} case GamePageStates.Tutorial: {
				break;
			} case GamePageStates.Ending: {
				float oldProgress = _progress;
				
				_progress += 1.0f * HiLowMain.time;
				
				// Over the second half-second the score label fades out linearly, e.g. alpha 0.5
				// at progress 0.75 and 0 at 1.0; a zero score leaves it as it is.
				if (_progress > 0.5f && Stats.instance.scoreGame > 0) {
					_labelScore.alpha = 1 - (_progress - 0.5f) * 2;
				}
				
				if (oldProgress < 0.5f && _progress >= 0.5f) {
					AdsManager.instance.uniRatePromptAllowed = true;
				}
                    
				if (_progress >= 1.0f) {
                    _stateMachine.HandleEvent(GamePageEvents.Done);
				}
				break;
			} case GamePageStates.Sharing: {
				SocialManager.instance.Update(HiLowMain.time);
				if (SocialManager.instance.state == SocialManagerStates.Idle) {
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				break;
			} case GamePageStates.Delay: {
				_progress += HiLowMain.time;
				
				if (_progress > 0.5f) {
					_stateMachine.HandleEvent(GamePageEvents.Done);
				}
				break;
			}
		}
		
        // The chip counter rolls toward the balance in either direction, 5 per frame while more
        // than 5 away, then 1; e.g. 100 to 112 shows 105, 110, 111, 112. It pauses while a dialog
        // is open and is laid out again each step because the text width changes.
        if (Stats.instance.chipBalance != _displayedCoinBalance && _dialog == null) {
			if (_displayedCoinBalance < Stats.instance.chipBalance) {
                if (_displayedCoinBalance < Stats.instance.chipBalance - 5) {
					_displayedCoinBalance += 5;
				} else {
					_displayedCoinBalance += 1;
				}
            } else {
				if (_displayedCoinBalance > Stats.instance.chipBalance + 5) {
					_displayedCoinBalance -= 5;
				} else {
					_displayedCoinBalance -= 1;
				}
            }
	        _labelCoins.text = "x" + _displayedCoinBalance.ToString("#,##0");    
			_coinsSpacer.UpdatePositions();
			_coinsSpacer.x = Futile.screen.halfWidth - _coinsSpacer.width * 0.5f - Defines.GUI_SPACING * 1.0f;
			_coinsSpacer.y = Futile.screen.halfHeight - _coinsSpacer.height * 0.5f - Defines.GUI_SPACING * 0.0f;
	        _coinShadow.x = _coin.x + 2;
        	_coinShadow.y = _coin.y - 2;
        }
        
        
		// The score label fades in once the first point is scored, and the chip counter's alpha
		// follows it upward but is never lowered here.
		if (_stateMachine.state == GamePageStates.Playing && Stats.instance.scoreGame >= 1 && _labelScore.alpha < 1) {
			_labelScore.alpha = NMMath.Merge(_labelScore.alpha, 1, 10.0f * HiLowMain.time);
			if (_labelScore.alpha > _coinsSpacer.alpha) {
				_coinsSpacer.alpha = _labelScore.alpha;
			}
		}
	}
	
	/// <summary>
	/// Only records the touch; HandleUpdate forwards it to the game during Playing.
	/// </summary>
	public bool HandleSingleTouchBegan(FTouch touch) {
		_touched = true;
		_touchPos = touch.position;
		return true;
	}

	public void HandleSingleTouchMoved(FTouch touch) {
        // do nothing
	}
	
	public void HandleSingleTouchEnded(FTouch touch) {
		_touched = false;
	}

	public void HandleSingleTouchCanceled(FTouch touch) {
		HandleSingleTouchEnded(touch);
	}
	
	public bool isIdle {
		get {
			return _stateMachine.state == GamePageStates.Idle;
		}
	}
	
	/// <summary>
	/// State ids for _stateMachine; nrOfStates and nrOfEvents are passed to its constructor as the
	/// counts, so the ids run from 0 to one below the count.
	/// </summary>
	private class GamePageStates {
		public const int Idle = 0;
		public const int Starting = 1;
		public const int Playing = 2;
		public const int Continue = 3;
		public const int Tutorial = 4;
		public const int Ending = 5;
		public const int Sharing = 6;
		public const int Delay = 7;
		public const int nrOfStates = 8;
	}
	
	private class GamePageEvents {
		public const int Touch = 0;
		public const int Done = 1;
		public const int Game_Over = 2;
		public const int Share = 3;
		public const int AdWatched = 4;
		public const int nrOfEvents = 5;
	}
}
