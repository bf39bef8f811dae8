/*
 * Builds the menu that follows a round. The constructor creates every sprite and button once. Each
 * call to Setup picks the record message from the score stats and at most one offer button to
 * place next to the play button. It lays everything out, then pushes each group off screen or to
 * zero scale. Open tweens those groups back in a staggered sequence and enters the Opening state.
 * Update, called each frame with elapsed seconds, turns that into Open and raises MenuOpened; it
 * also drives the share button waggle, the shrink and regrow of buttons while sharing, and the
 * unlock badge pulse. Call Setup before Open and before AddMedal, since Setup removes any medal.
 */
using System;
using UnityEngine;

public class Menu : FContainer {
	public delegate void MenuEventHandler();
	/// <summary>
	/// Used by SettingsPressed so listeners get how long the settings button was held, read from
	/// the FButtonScale when it is released.
	/// </summary>
	public delegate void MenuEventHandlerWithTime(float downTime);

	private MenuStates _state;
	/// <summary>
	/// Seconds Update has counted since Open; the state becomes Open once this reaches 1.0.
	/// </summary>
	private float _progress;

	/// <summary>
	/// A full-screen tint two units larger than the screen in each dimension, so it covers one unit
	/// past every edge when centred.
	/// </summary>
	private FSprite _cover;

	private FSpacer _logoSpacer;
	private FSprite _logo;

	private FSpacer _middleSpacer;

	private FSpacer _scorePanelSpacer;

	private FSpacer _messageSpacer;
	private FSliceSprite _messagePanel;
	private ScorePanel _scorePanel;
	/// <summary>
	/// These four labels sit one unit left, right, down and up behind _labelMessage and get its
	/// text in Setup, drawing an outline around it.
	/// </summary>
	private FLabel _labelMessage_BG1;
	private FLabel _labelMessage_BG2;
	private FLabel _labelMessage_BG3;
	private FLabel _labelMessage_BG4;
	private FLabel _labelMessage;

	private FSpacer _smallButtonsSpacer;
    private FButtonScale _buttonStats;
    private FButtonScale _buttonDecks;
	private FButtonScale _buttonShare;
	private FButtonScale _buttonLeaderboards;
	private FButtonScale _buttonSettings;

	private FSpacer _mainButtonsSpacer;
    private ButtonExtra _buttonFreeGift;
    private ButtonExtra _buttonUnlock;
	private ButtonExtra _buttonWatchVideo;
	private ButtonExtra _buttonFacebook;
	private ButtonExtra _buttonRate;
    private ButtonExtra _buttonNextFreeGift;
	private ButtonExtra _buttonToGo;
	private ButtonExtra _buttonPlay;
	private ButtonExtra _buttonGift;

	/// <summary>
	/// The one offer button shown with the play button, added to the row before it; null when the
	/// row holds only the play button.
	/// </summary>
	public ButtonExtra activeButtonExtra;

	/// <summary>
	/// Saved by GiveVideoGift so that the gift button, the spawned chips and ShakeExtraButton all
	/// work from the old offer button's spot.
	/// </summary>
	private float _activeButtonExtraX;
	private float _activeButtonExtraY;

	/// <summary>
	/// Setup always clears this; when it is true, Open waits 0.5 instead of 0.1 seconds between the
	/// offer button and the play button.
	/// </summary>
	private bool _giveExtraButtonExtraDelay;

	/// <summary>
	/// How far the small button row's bottom edge sits above the bottom of the screen.
	/// </summary>
	private float _smallButtonOffset = 70.0f;

	public FButton _buttonClickEater;

	private FSliceSprite _buttonBar;

	private bool _colorshiftRecordLabel;
	private float _colorShiftProgress;

	private float _extraButtonWidth;

	/// <summary>
	/// _sharing is true between PrepForSharing and EndSharing; _sharingProgress moves between 0 and
	/// 1 at three units per second and drives button scale in Update.
	/// </summary>
	private bool _sharing;
	private float _sharingProgress;

	/// <summary>
	/// While the caller sets waggleShareButton, _buttonShareProgress grows three units per second;
	/// otherwise it is held at 0.
	/// </summary>
	private float _buttonShareProgress;
	public bool waggleShareButton;

	private Medal _medal;

	/// <summary>
	/// A badge on the decks button that pulses and is only visible when a deck can be unlocked;
	/// _unlockableBadgeProgress is its pulse phase.
	/// </summary>
	private FSprite _unlockableBadge;
	private float _unlockableBadgeProgress;

	public event MenuEventHandler MenuOpened;
	public event MenuEventHandler MenuClosed;

	public event MenuEventHandler PlayPressed;
	public event MenuEventHandler FreeGiftPressed;
	public event MenuEventHandler UnlockPressed;
	public event MenuEventHandler WatchVideoPressed;
    public event MenuEventHandler StatsPressed;
    public event MenuEventHandler DecksPressed;
	public event MenuEventHandler FacebookPressed;
	public event MenuEventHandler RatePressed;
    public event MenuEventHandler LeaderboardsPressed;
	public event MenuEventHandlerWithTime SettingsPressed;
	public event MenuEventHandler SharePressed;

	/// <summary>
	/// Nothing is attached to the menu here; Setup adds the pieces each time. Every release handler
	/// only forwards to its event when it has subscribers.
	/// </summary>
	public Menu() : base() {
		_cover = new FSprite("Blank");
		_cover.width = Futile.screen.width + 2.0f;
		_cover.height = Futile.screen.height + 2.0f;
		_cover.color = Defines.DIALOG_DARKEN_COLOR;
		_cover.alpha = 0.35f;

		_logoSpacer = new FSpacer(FSpacerType.Horizontal, false);

		_logo = new FSprite("Logo");
		_logoSpacer.AddChild(_logo);
		_logoSpacer.UpdatePositions();

		_middleSpacer = new FSpacer(FSpacerType.Vertical, false);
		_middleSpacer.spacing = Defines.GUI_SPACING * 2.0f;

		_scorePanelSpacer = new FSpacer(FSpacerType.Vertical, false);

		_scorePanel = new ScorePanel();

		_messageSpacer = new FSpacer(FSpacerType.Vertical, false);

		FAtlasElement elementMessagePanel = Futile.atlasManager.GetElementWithName("Message_Panel"); 
		// The panel is 65 units narrower than the score panel and keeps the atlas element's
		// height, with 50-unit insets on its right and left.
		_messagePanel = new FSliceSprite("Message_Panel", _scorePanel.width - 65.0f, elementMessagePanel.sourceRect.height, 0.0f, 50.0f, 0.0f, 50.0f);
		_messageSpacer.AddChild(_messagePanel);
		_messageSpacer.UpdatePositions();

		_labelMessage_BG1 = new FLabel("Font", "-");
		_labelMessage_BG1.color = RXColor.GetColorFromHex(0xfeff8d);
		_labelMessage_BG1.x = -1.0f;
		_labelMessage_BG1.scale = 0.8f;
		_messageSpacer.AddStaticChild(_labelMessage_BG1);

		_labelMessage_BG2 = new FLabel("Font", "-");
		_labelMessage_BG2.color = RXColor.GetColorFromHex(0xfeff8d);
		_labelMessage_BG2.x = 1.0f;
		_labelMessage_BG2.scale = 0.8f;
		_messageSpacer.AddStaticChild(_labelMessage_BG2);

		_labelMessage_BG3 = new FLabel("Font", "-");
		_labelMessage_BG3.color = RXColor.GetColorFromHex(0xfeff8d);
		_labelMessage_BG3.y = -1.0f;
		_labelMessage_BG3.scale = 0.8f;
		_messageSpacer.AddStaticChild(_labelMessage_BG3);

		_labelMessage_BG4 = new FLabel("Font", "-");
		_labelMessage_BG4.color = RXColor.GetColorFromHex(0xfeff8d);
		_labelMessage_BG4.y = 1.0f;
		_labelMessage_BG4.scale = 0.8f;
		_messageSpacer.AddStaticChild(_labelMessage_BG4);

		_labelMessage = new FLabel("Font", "-");
		_labelMessage.color = RXColor.GetColorFromHex(0xbf0003);
		_labelMessage.scale = 0.8f;
		_messageSpacer.AddStaticChild(_labelMessage);

		_smallButtonsSpacer = new FSpacer(FSpacerType.Horizontal, false);
		_smallButtonsSpacer.spacing = Defines.GUI_SPACING * 2.0f;

		_buttonStats = new FButtonScale("Button_Stats", 10.0f);
		_smallButtonsSpacer.AddChild(_buttonStats);

        _buttonDecks = new FButtonScale("Button_Decks", 10.0f);
        _smallButtonsSpacer.AddChild(_buttonDecks);

        _unlockableBadge = new FSprite("Unlockable_Badge");
        // Offsetting by 40% of the button's width and height from its centre puts the badge toward
        // the decks button's top-right corner.
        _unlockableBadge.x = _buttonDecks.sprite.width * 0.4f;
        _unlockableBadge.y = _buttonDecks.sprite.height * 0.4f;
        _buttonDecks.AddChild(_unlockableBadge);

		_buttonShare = new FButtonScale("Button_Share", 10.0f);
		_smallButtonsSpacer.AddChild(_buttonShare);

		_buttonLeaderboards = new FButtonScale("Button_Leaderboards_Android", 10.0f);
		_smallButtonsSpacer.AddChild(_buttonLeaderboards);

		_buttonSettings = new FButtonScale("Button_Settings", 10.0f);
		_smallButtonsSpacer.AddChild(_buttonSettings);

		_smallButtonsSpacer.UpdatePositions();

		// If the row is too wide at double spacing, it is laid out once more at single spacing;
		// nothing shrinks it further.
		if (_smallButtonsSpacer.width > Futile.screen.width) {
			_smallButtonsSpacer.spacing = Defines.GUI_SPACING;
			_smallButtonsSpacer.UpdatePositions();
		}

		_mainButtonsSpacer = new FSpacer(FSpacerType.Horizontal, false);
		// With automatic updating off, adding a child does not re-lay out this row. Setup calls
		// UpdatePositions itself, and GiveVideoGift places the gift button by hand.
		_mainButtonsSpacer.autoUpdate = false;
		_mainButtonsSpacer.spacing = Defines.GUI_SPACING * 4;

		// Every offer button shares the same round sprites and differs only by its
		// MenuExtraButtons type.
		_buttonPlay = new ButtonExtra(MenuExtraButtons.Play, "Button_Big_Round", "Button_Big_Round_Blink");
		_buttonFreeGift = new ButtonExtra(MenuExtraButtons.FreeGift, "Button_Big_Round", "Button_Big_Round_Blink");
		_buttonUnlock = new ButtonExtra(MenuExtraButtons.Unlock, "Button_Big_Round", "Button_Big_Round_Blink");
		_buttonFacebook = new ButtonExtra(MenuExtraButtons.Facebook, "Button_Big_Round", "Button_Big_Round_Blink");
        _buttonRate = new ButtonExtra(MenuExtraButtons.Rate, "Button_Big_Round", "Button_Big_Round_Blink");
        _buttonWatchVideo = new ButtonExtra(MenuExtraButtons.WatchVideo, "Button_Big_Round", "Button_Big_Round_Blink");
        _buttonGift = new ButtonExtra(MenuExtraButtons.Gift, "Button_Big_Round", "Button_Big_Round_Blink");
        _buttonNextFreeGift = new ButtonExtra(MenuExtraButtons.NextFreeGift, "Button_Big_Round", "Button_Big_Round_Blink");
        _buttonToGo = new ButtonExtra(MenuExtraButtons.ToGo, "Button_Big_Round", "Button_Big_Round_Blink");

		_extraButtonWidth = _buttonPlay.sprite.width;

		_buttonBar = new FSliceSprite("Button_Bar", 100.0f, 100.0f, 20.0f, 20.0f, 20.0f, 20.0f);

		_buttonPlay.SignalRelease += (FButton button) => {
			if (PlayPressed != null) {
				PlayPressed();
			}
		};

        _buttonFreeGift.SignalRelease += (FButton button) => {
            if (FreeGiftPressed != null)
            {
                FreeGiftPressed();
            }
        };

        _buttonUnlock.SignalRelease += (FButton button) => {
            if (UnlockPressed != null)
            {
                UnlockPressed();
            }
        };

		_buttonWatchVideo.SignalRelease += (FButton button) => {
			if (WatchVideoPressed != null) {
				WatchVideoPressed();
			}
		};

		_buttonFacebook.SignalRelease += (FButton button) => {
			if (FacebookPressed != null) {
				FacebookPressed();
			}
		};

		_buttonRate.SignalRelease += (FButton button) => {
			if (RatePressed != null) {
				RatePressed();
			}
		};

        _buttonStats.SignalRelease += (FButton button) => {
            if (StatsPressed != null) {
                StatsPressed();
            }
        };

        _buttonDecks.SignalRelease += (FButton button) => {
            if (DecksPressed != null) {
                DecksPressed();
            }
        };

		_buttonSettings.SignalRelease += (FButton button) => {
			// The cast assumes the sender is the FButtonScale this handler is attached to.
			float downTime = (button as FButtonScale).downTime;
			if (SettingsPressed != null) {
				SettingsPressed(downTime);
			}
		};

		_buttonShare.SignalRelease += (FButton button) => {
			if (SharePressed != null) {
				SharePressed();
			}
		};

		_buttonLeaderboards.SignalRelease += (FButton button) => {
			if (LeaderboardsPressed != null) {
				LeaderboardsPressed();
			}
		};
	}

	/// <summary>
	/// Rebuilds the menu for a new round from scratch, so calling it again does not duplicate
	/// children. The medal, the active offer button and the extra-delay flag are cleared first.
	/// </summary>
	public void Setup(MenuExtraButtons extraButtonType) {
		RemoveAllChildren();

		_mainButtonsSpacer.RemoveAllChildren();
		_middleSpacer.RemoveAllChildren();
		_scorePanelSpacer.RemoveAllChildren();

		RemoveMedal();

		activeButtonExtra = null;

		_giveExtraButtonExtraDelay = false;

		AddChild(_cover);
		AddChild(_logoSpacer);
		AddChild(_middleSpacer);

		_middleSpacer.AddChild(_scorePanelSpacer);

		// Priority is all-time record, then daily, then session. Each check also needs that
		// record's previous value above zero, so a first score sets no message. Example: scoreLast
		// 120, scoreRecord 120, scorePrevious 80 shows NEW_RECORD even if it also beats the daily
		// record.
		if (Stats.instance.scoreLast >= Stats.instance.scoreRecord && Stats.instance.scorePrevious > 0) {
			_labelMessage.text = string.Format(TextManager.GetInstance().GetText("NEW_RECORD"));
		}
		else if (Stats.instance.scoreLast >= Stats.instance.scoreDailyRecord && Stats.instance.scoreDailyRecordPrevious > 0) {
			_labelMessage.text = string.Format(TextManager.GetInstance().GetText("DAILY_RECORD"));
		}
		else if (Stats.instance.scoreLast >= Stats.instance.scoreSessionRecord && Stats.instance.scoreSessionRecordPrevious > 0) {
			_labelMessage.text = string.Format(TextManager.GetInstance().GetText("SESSION_RECORD"));
		}
		else {
			_labelMessage.text = string.Empty;
		}

		// The message strip joins the score column only when there is text, and it is added above
		// the score panel.
		if (!_labelMessage.text.Equals(string.Empty)) {
			_scorePanelSpacer.AddChild(_messageSpacer);

			_labelMessage_BG1.text = _labelMessage.text;
			_labelMessage_BG2.text = _labelMessage.text;
			_labelMessage_BG3.text = _labelMessage.text;
			_labelMessage_BG4.text = _labelMessage.text;
		}

		_scorePanel.UpdateText();
		_scorePanelSpacer.AddChild(_scorePanel);

		_middleSpacer.AddChild(_scorePanelSpacer);

		// Play, Gift or any other value leaves activeButtonExtra null. Showing NextFreeGift tells
		// FreeGiftManager it was displayed, and showing ToGo records the current chip balance in
		// lastToGoDisplayedAt.
		switch (extraButtonType) {
			case MenuExtraButtons.FreeGift: activeButtonExtra = _buttonFreeGift; break;
            case MenuExtraButtons.Unlock: activeButtonExtra = _buttonUnlock; break;
			case MenuExtraButtons.WatchVideo: activeButtonExtra = _buttonWatchVideo; break;
			case MenuExtraButtons.Facebook: activeButtonExtra = _buttonFacebook; break;
			case MenuExtraButtons.Rate: activeButtonExtra = _buttonRate; break;
			case MenuExtraButtons.NextFreeGift: activeButtonExtra = _buttonNextFreeGift; FreeGiftManager.instance.TimeDisplayed(); break;
            case MenuExtraButtons.ToGo: activeButtonExtra = _buttonToGo; Stats.instance.lastToGoDisplayedAt = Stats.instance.chipBalance; break;
		}

		// The play button is reset to full scale so the layout below is done at its real size; it
		// is set to zero only after the positions are fixed.
		_buttonPlay.scale = 1.0f;

		if (activeButtonExtra != null) {
			_mainButtonsSpacer.AddChild(activeButtonExtra);
			_mainButtonsSpacer.AddChild(_buttonPlay);
		}
		else {
			_mainButtonsSpacer.AddChild(_buttonPlay);
		}

		_middleSpacer.AddChild(_mainButtonsSpacer);

		AddChild(_smallButtonsSpacer);

		_scorePanelSpacer.UpdatePositions();
		_mainButtonsSpacer.UpdatePositions();
		_middleSpacer.UpdatePositions();

		// The logo's top sits 30 units below the screen top, and the middle column is centred
		// between the logo's bottom and the small row's top. Example: halfHeight 480, logo
		// halfHeight 50 gives y 400 and bottom 350. A row height of 80 gives y -480+40+70 = -370
		// and top -330. The middle column then sits at (350-330)/2 = 10.
		_logoSpacer.y = Futile.screen.halfHeight - _logoSpacer.halfHeight - 30.0f;
		_smallButtonsSpacer.y = -Futile.screen.halfHeight + (_smallButtonsSpacer.height * 0.5f) + _smallButtonOffset;
		_middleSpacer.y = (_logoSpacer.y - _logoSpacer.halfHeight + (_smallButtonsSpacer.y + _smallButtonsSpacer.halfHeight)) * 0.5f;

		// The bar is six spacings larger than the small row in each dimension and is moved behind
		// everything else.
		_buttonBar.width = _smallButtonsSpacer.width + Defines.GUI_SPACING * 6.0f;
		_buttonBar.height = _smallButtonsSpacer.height + Defines.GUI_SPACING * 6.0f;
		_buttonBar.x = 0.0f;
		_buttonBar.y = _smallButtonsSpacer.y;
		AddChild(_buttonBar);
		_buttonBar.MoveToBack();

		Background.instance.SetRayPosition(new Vector2(0.0f, 0.0f));

		// The final positions are now known, so each group is offset for the intro: the logo up
		// one screen height, the middle column and the small row right one screen width, and the
		// bar left. Open tweens each back to these positions.
		_logoSpacer.y += Futile.screen.height;
		_middleSpacer.x = Futile.screen.width;

		_buttonPlay.scale = 0.0f;
		if (activeButtonExtra != null) {
			activeButtonExtra.scale = 0.0f;
		}

		_smallButtonsSpacer.x = Futile.screen.width;

		_buttonBar.x = -Futile.screen.width;

		// The message strip drops by its own height; Open raises it by the same amount with a
		// bounce.
		_messageSpacer.y -= _messageSpacer.height;

		_sharing = false;
		_sharingProgress = 0.0f;

		// Open fades the cover to 0.4, not the 0.35 set in the constructor.
		_cover.alpha = 0.0f;
	}

	/// <summary>
	/// The delays chain: logo at 0.25 s, middle column at 0.75 s, offer button at 0.85 s, then the
	/// play button at 0.95 s (or 0.85 s with no offer). The small row and bar follow 0.1 s after
	/// the play button, and the message 0.25 s after those, at about 1.3 s.
	/// </summary>
	public void Open() {
		float delay = 0.25f;

		Go.to(_logoSpacer, 0.5f, new TweenConfig().setDelay(delay).floatProp("y", _logoSpacer.y - Futile.screen.height).setEaseType(EaseType.BackOut));

		delay += 0.5f;

		Go.to(_middleSpacer, 0.5f, new TweenConfig().setDelay(delay).floatProp("x", 0.0f).setEaseType(EaseType.BackOut));

		delay += 0.1f;

		if (activeButtonExtra != null) {
			Go.to(activeButtonExtra, 0.3f, new TweenConfig().setDelay(delay).floatProp("scale", 1.0f).setEaseType(EaseType.BackOut));

			delay += _giveExtraButtonExtraDelay ? 0.5f : 0.1f;
		}

		Go.to(_buttonPlay, 0.3f, new TweenConfig().setDelay(delay).floatProp("scale", 1.0f).setEaseType(EaseType.BackOut));

		delay += 0.1f;

		Go.to(_smallButtonsSpacer, 0.5f, new TweenConfig().setDelay(delay).floatProp("x", 0.0f).setEaseType(EaseType.BackOut));
		Go.to(_buttonBar, 0.5f, new TweenConfig().setDelay(delay).floatProp("x", 0.0f).setEaseType(EaseType.BackOut));

		delay += 0.25f;

		Go.to(_messageSpacer, 0.4f, new TweenConfig().setDelay(delay).floatProp("y", _messageSpacer.y + _messageSpacer.height).setEaseType(EaseType.BounceOut));

		// The cover fade uses a fixed 0.5 s delay, independent of the chain above.
		Go.to(_cover, 0.5f, new TweenConfig().setDelay(0.5f).floatProp("alpha", 0.4f));

		// Update reports Open after one second, so MenuOpened fires while the message bounce is
		// still running.
		_state = MenuStates.Opening;
		_progress = 0.0f;
	}

	public void PrepForSharing() {
		_sharing = true;
	}

	public void EndSharing() {
		_sharing = false;
	}

	/// <summary>
	/// The offer button shows the chip balance over CHIPS_PER_DECK, for example "5/" followed by
	/// that constant.
	/// </summary>
	public void UpdateToGoText() {
		_buttonToGo.UpdateText(Stats.instance.chipBalance + "/" + Defines.CHIPS_PER_DECK);
	}

	/// <summary>
	/// Needs activeButtonExtra to be set. The method adds CHIPS_PER_VIDEO chips and saves the
	/// stats. It then swaps the offer button for the gift button showing "+" and the amount in the
	/// same spot, bursts chips from there, and records the new balance in lastToGoDisplayedAt.
	/// </summary>
	public void GiveVideoGift() {
		_activeButtonExtraX = activeButtonExtra.x;
		_activeButtonExtraY = activeButtonExtra.y;

		int chipsFromVideo = Defines.CHIPS_PER_VIDEO;

		Stats.instance.chipBalance += chipsFromVideo;
        Stats.instance.Save();

		activeButtonExtra.RemoveFromContainer();
		activeButtonExtra = _buttonGift;
		_buttonGift.x = _activeButtonExtraX;
		_buttonGift.y = _activeButtonExtraY;
		_buttonGift.scale = 1.0f;
		_buttonGift.UpdateText("+" + chipsFromVideo);
		_mainButtonsSpacer.AddChild(_buttonGift);

		SoundPlayer.instance.PlaySound("Score");
		SoundPlayer.instance.PlaySound("Collect");

		SpawnChips();

		HiLowMain.instance.Flash();

		Stats.instance.lastToGoDisplayedAt = Stats.instance.chipBalance;
	}

	public void RemoveExtraButton() {
		// The reference is cleared at once so Update stops updating the button, and the tween
		// removes it from its container when done. The play button glides to x 0 in the row.
		Go.to(activeButtonExtra, 0.3f, new TweenConfig().floatProp("x", -Futile.screen.width).setEaseType(EaseType.BackIn).removeWhenComplete());
		activeButtonExtra = null;
		Go.to(_buttonPlay, 0.3f, new TweenConfig().floatProp("x", 0.0f).setEaseType(EaseType.BackInOut));
	}

	/// <summary>
	/// Jitters the offer button around the position saved by GiveVideoGift.
	/// </summary>
	private void ShakeExtraButton() {
		if (activeButtonExtra != null) {
			activeButtonExtra.x = _activeButtonExtraX + NMRandom.Range(-2, 2);
			activeButtonExtra.y = _activeButtonExtraY + NMRandom.Range(-2, 2);
		}
	}

	/// <summary>
	/// Spawns 25 chips at the offer button's spot, adding the row's offset, and puts them on the
	/// GUI stage behind the active button. Vertical speed is scaled by 1.25 relative to horizontal.
	/// </summary>
	private void SpawnChips() {
		for (int i = 0; i < 25; i++) {
			GravitySprite chip = new GravitySprite("Chip_Small");
			chip.x = _mainButtonsSpacer.x + _activeButtonExtraX;
			chip.y = _mainButtonsSpacer.y + _activeButtonExtraY;

			float moveAngle = NMRandom.Float(2.0f * Mathf.PI);

			// The first 15 chips draw their angle from half the range used by the last 10.
			if (i < 15) {
				moveAngle = NMRandom.Float(1.0f * Mathf.PI);
			}

			float speed = NMRandom.Range(100, 400);

			chip.Move(Mathf.Cos(moveAngle) * speed, Mathf.Sin(moveAngle) * speed * 1.25f, NMRandom.Range(-100, 100), NMRandom.Range(0.0f, 0.1f));

			HiLowMain.stageGui.AddChild(chip);

			chip.MoveBehindOtherNode(activeButtonExtra);
		}
	}

	private void AskToEnableReminders() {
	}

	/// <summary>
	/// Has an effect only when DetermineRankFromScore gives a rank of 0 or more. The medal goes 10
	/// units inside the score panel's left edge, tilted -15 degrees. Its left edge is kept a
	/// spacing inside the screen's left edge. Adding it as a static child keeps the column's
	/// layout from moving it.
	/// </summary>
	public void AddMedal() {
		int rank = Stats.instance.DetermineRankFromScore(Stats.instance.scoreLast);

		if (rank >= 0) {
			_medal = new Medal(rank, Rank_States.Complete);
			_medal.x = -_scorePanel.width * 0.5f + 10.0f;
			_medal.y = _scorePanel.y;
			_medal.rotation = -15.0f;
			if (_medal.x - (_medal.width * 0.5f) < -Futile.screen.halfWidth) {
				_medal.x = -Futile.screen.halfWidth + (_medal.width * 0.5f) + Defines.GUI_SPACING;
			}
			_medal.AddBanner(Stats.instance.medalsCollected[rank], Stats.instance.DetermineRankState(rank));
			_medal.Sparkle();
			_scorePanelSpacer.AddStaticChild(_medal);
			_medal.Show(1.8f);
            _medal.MoveToFront();
		}
	}

	private void RemoveMedal() {
		if (_medal != null) {
			_medal.RemoveFromContainer();
			_medal = null;
		}
	}

	/// <summary>
	/// Adds the menu's own offset to the medal's coordinates; returns Vector2.zero when there is no
	/// medal.
	/// </summary>
	public Vector2 GetMedalPosition() {
		if (_medal != null) {
			return new Vector2(this.x + _medal.x, this.y + _medal.y);
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Drives the opening and closing state changes, passes time to the active offer button, and
	/// animates the share, sharing and badge effects. It must be called every frame with elapsed
	/// seconds.
	/// </summary>
	public void Update(float time) {
		if (_state == MenuStates.Opening) {
			_progress += time;

			if (_progress >= 1.0f) {
				_state = MenuStates.Open;
				if (MenuOpened != null) {
					MenuOpened();
				}
			}
		}
		else if (_state == MenuStates.Closing) {
			_progress += time;

			if (_progress >= 1.0f) {
				_state = MenuStates.Closed;
				if (MenuClosed != null) {
					MenuClosed();
				}
			}
		}

		if (waggleShareButton) {
			_buttonShareProgress += 3.0f * time;
		}
		else {
			_buttonShareProgress = 0.0f;
		}

		// The button rocks only while the integer part of the progress, modulo 6, is 4 or 5. That
		// is two of every six units, so 2/3 s out of every 2 s, as two sine swings of up to 6
		// degrees. Example: after 1.5 s the progress is 4.5, 4 % 6 = 4, and the button rocks.
		if (((int)_buttonShareProgress) % 6 > 3) {
			_buttonShare.rotation = Mathf.Sin(_buttonShareProgress * Mathf.PI * 2.0f) * 6.0f;
		}
		else {
			_buttonShare.rotation = 0.0f;
		}

		if (activeButtonExtra != null) {
			activeButtonExtra.Update(time);
		}

		// While sharing, the progress reaches 1 in a third of a second. The target scale reaches 0
		// once the progress passes 2/3. The play and offer buttons are only ever shrunk toward the
		// target, never enlarged, so an unfinished intro tween is not pushed past it.
		if (_sharing) {
			_sharingProgress += time * 3.0f;
			_sharingProgress = Mathf.Clamp01(_sharingProgress);
            
            float targetScale = NMMath.Lerp_clamp_ease(1.0f, 0.0f, _sharingProgress * 1.5f, EaseMethods.easeMethodLinear);

            if (activeButtonExtra != null && activeButtonExtra.scale > targetScale) {
                activeButtonExtra.scale = targetScale;
			}

            if (_buttonPlay.scale > targetScale) {
                _buttonPlay.scale = targetScale;
            }

            _buttonStats.scale = targetScale;
			_buttonShare.scale = targetScale;
			_buttonSettings.scale = targetScale;
			_buttonLeaderboards.scale = targetScale;
		}
		else if (_sharingProgress > 0.0f) {
			_sharingProgress -= time * 3.0f;
			_sharingProgress = Mathf.Clamp01(_sharingProgress);

			if (activeButtonExtra != null) {
				activeButtonExtra.scale = NMMath.Lerp_clamp_ease(1.0f, 0.0f, _sharingProgress * 0.8f, EaseMethods.easeMethodInOutBack);
			}

			_buttonPlay.scale = NMMath.Lerp_clamp_ease(1.0f, 0.0f, _sharingProgress * 0.8f, EaseMethods.easeMethodInOutBack);

			_buttonStats.scale = _buttonPlay.scale;
			_buttonShare.scale = _buttonPlay.scale;
			_buttonLeaderboards.scale = _buttonPlay.scale;
			_buttonSettings.scale = _buttonPlay.scale;
		}

        // The phase advances 10 radians per second. Clamping sin × 0.2 to 0..1 gives a scale from
        // 1 to 1.2 that rests at 1 for the negative half of each cycle. The badge shows only when
        // the chip balance covers a deck and at least one deck is still locked.
        _unlockableBadgeProgress += time * 10.0f;
        if (_unlockableBadge != null) {
            _unlockableBadge.scale = 1.0f + Mathf.Clamp01(Mathf.Sin(_unlockableBadgeProgress) * 0.2f);
            if (Stats.instance.chipBalance >= Defines.CHIPS_PER_DECK && DeckData.instance.CountDecksLeftToUnlock() > 0) {
                _unlockableBadge.alpha = 1.0f;
            }
            else {
                _unlockableBadge.alpha = 0.0f;
            }
        }
	}

	public MenuStates state {
		get {
			return _state;
		}
	}
}
