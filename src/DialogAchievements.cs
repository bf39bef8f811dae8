/*
 * Lists every achievement row under a header and a completion percentage, inside a sliced dialog
 * sprite sized to the laid-out list. When the dialog is taller than the screen, an RXScroller fed
 * by single-touch drags sets the dialog's y each frame. The close button, header and a dark header
 * bar then stay at the top of the screen. They never rise above their laid-out position, and the
 * bar fades in as the content scrolls. Closing by button or Escape hides the dialog. It also
 * stores the scroll position in a static field so the next instance reopens there, then drops the
 * update and button subscriptions.
 */
using UnityEngine;

public class DialogAchievements : Dialog, FCapturedTouchableInterface, FSingleTouchableInterface {

    public DialogAchievements() : base("DialogAchievements") {

        _darkenBackground = true;
        _darkenColor = Defines.DIALOG_DARKEN_COLOR;
        _darkenConsumesClicks = false;

        FSpacer background = new FSpacer(FSpacerType.Vertical, false);
        background.spacing = Defines.GUI_SPACING * 1;
        background.marginTop = Defines.GUI_SPACING * 2;
        background.marginBottom = Defines.GUI_SPACING * 3;
        background.marginLeft = Defines.GUI_SPACING * 2;
        background.marginRight = Defines.GUI_SPACING * 2;
        background.autoUpdate = false;
        AddChild(background);

        // Usable row width is the screen width less ten spacings. The completion label and every
        // AchievementView are fitted to it.
        float lineWidth = Futile.screen.width - Defines.GUI_SPACING * 10;

        _header = Effects.CreateHeader(TextManager.GetInstance().GetText("ACHIEVEMENTS"), "Font_Big");
        background.AddChild(_header);

        // The completion value is formatted with one decimal place ("N1"), for example 42.5, and
        // inserted into the localized format string.
        string description = string.Format(TextManager.GetInstance().GetText("STATS_TRAY_GAME_COMPLETION"), LocalAchievements.instance.CalcCompletion().ToString("N1"));
        FLabel completion = new FLabel("Font", description);
        completion.scale = 0.7f;
        completion.color = Defines.TEXT_COLOR;
        Effects.ScaleToFitWidth(completion, lineWidth);
        background.AddChild(completion);

        // The order of these calls is the top-to-bottom display order. The hidden flag is left at
        // its default of false.
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_good_start);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_bronze_start);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_silver_start);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_gold_start);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_diamond_start);

        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_bronze_100);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_silver_100);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_gold_100);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_diamond_100);

        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_pro);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_master);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_grand);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_fever);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_kilo_fever);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_turbo);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_decks);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_decked_out);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_veteran);
        AddAchievementToSpacer(background, lineWidth, Achievements.HiLow_match_king);

        // This must run after all rows are added, because the dialog sprite and the scroll bounds
        // are taken from the background's final width and height.
        background.UpdatePositions();

        _headerBackground = CreateHeaderBackground(_header, background);

        _dialog = new FSliceSprite("Dialog", (int)background.width, (int)background.height, 50, 50, 50, 50);
        AddChild(_dialog);
        _dialog.MoveToBack();

        // A scroller is only created when the content overflows the screen. Its bounds are
        // symmetric: for a screen half-height of 320 and a dialog height of 1000, they are -180 -
        // 4·GUI_SPACING and 180 + 4·GUI_SPACING.
        if (_dialog.height > Futile.screen.height) {
            _scroller = new RXScroller(0, Futile.screen.halfHeight - _dialog.height * 0.5f - Defines.GUI_SPACING * 4.0f, -Futile.screen.halfHeight + _dialog.height * 0.5f + Defines.GUI_SPACING * 4.0f);

            // The static position starts at float.MaxValue, so the first opening clamps to
            // boundsMax. Later openings restore the saved position, still capped at boundsMax.
            float pos = _lastScrollPositionAchievements;
            pos = Mathf.Min(pos, _scroller.boundsMax);
            _scroller.SetPos(pos);
        }

        _headerBar = new FSprite("Blank");
        _headerBar.color = Color.black;
        _headerBar.alpha = 0.75f;
        _headerBar.width = Futile.screen.width;
        // The bar spans the full screen width and is two spacings taller than the header text. Its
        // 0.75 alpha is overwritten by the first Update.
        _headerBar.height = _header.textRect.height + Defines.GUI_SPACING * 2;
        _headerBar.y = _header.y;
        background.AddStaticChild(_headerBar);

        _buttonClose = new FButtonScale("Button_Close", 10.0f);
        _buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
        // The touch area is enlarged by 20 on each side so the small icon is easier to hit.
        _buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(20);
        _buttonClose.data = "Close";
        _buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width;
        _buttonClose.y = _header.y;
        // The initial y is the highest the button may sit. Update uses it as the upper clamp and
        // as the reference for the bar fade.
        _maxButtonCloseY = _buttonClose.y;
        background.AddStaticChild(_buttonClose);

        // Brings the header above the header bar, which was added after it.
        _header.MoveToFront();
    }

    private void AddAchievementToSpacer(FSpacer spacer, float lineWidth, Achievements achievementId, bool hidden = false) {
        LocalAchievement localAchievement = LocalAchievements.instance.GetAchievement(achievementId);
        AchievementView achievement = new AchievementView(localAchievement, lineWidth, hidden);
        spacer.AddChild(achievement);
    }

    public override void Show(DialogAnimations animation) {
        base.Show(animation);
    }

    public override void HandleAddedToStage () {
        // Touch input is enabled only with a scroller, because every touch handler dereferences
        // _scroller.
        if (_scroller != null) {
            EnableSingleTouch();
        }
        ListenForUpdate(Update);

        _buttonClose.SignalRelease += HandleButtonRelease;

        base.HandleAddedToStage ();
    }

    private void HandleButtonRelease(FButton button) {
        if (button == _buttonClose) {
            Hide(DialogAnimations.GrowShrinkAlpha);

            // Records which button closed the dialog so the Dialog base can report it.
            _lastPressedButtonData = button.data;

            if (_scroller != null) {
                // Saved to the static field so a new DialogAchievements reopens at the same scroll
                // offset.
                _lastScrollPositionAchievements = _scroller.GetPos();

                DisableSingleTouch();
            }

            RemoveListenForUpdate();

            _buttonClose.SignalRelease -= HandleButtonRelease;
        }
    }

    public void Update() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            HandleButtonRelease(_buttonClose);
        }

        if (_scroller != null) {
            _scroller.Update();

            // Moving the whole dialog by the negated scroll position is what scrolls the content.
            x = 0;
            y = -_scroller.GetPos();
        }

        // Subtracting y converts the screen top back into content space, keeping the button pinned
        // near the top edge while scrolling. The Min stops it from rising above its original spot.
        _buttonClose.y = -y + Futile.screen.halfHeight - _buttonClose.sprite.height * 0.5f - Defines.GUI_SPACING * 4;
        _buttonClose.y = Mathf.Min(_buttonClose.y, _maxButtonCloseY);

        _header.y = _buttonClose.y;
        _headerBar.y = _buttonClose.y;
        // Alpha goes from 0 to 0.8 over the first 50 units the button drops below its original y.
        // For example, 25 units gives 0.4.
        _headerBar.alpha = NMMath.Lerp(0.0f, 0.8f, Mathf.Clamp01((_maxButtonCloseY - _buttonClose.y) / 50.0f));
    }

    /// <summary>
    /// Returning true claims the touch so the moved and ended events reach this dialog.
    /// </summary>
    public bool HandleSingleTouchBegan(FTouch touch) {
        _scroller.BeginDrag(touch.position.y);
        return true;
    }

    public void HandleSingleTouchMoved(FTouch touch) {
        _scroller.UpdateDrag(touch.position.y);
    }

    public void HandleSingleTouchEnded(FTouch touch) {
        _scroller.EndDrag(touch.position.y);
    }

    /// <summary>
    /// A canceled touch is finished like a normal release so the scroller does not stay in drag
    /// mode.
    /// </summary>
    public void HandleSingleTouchCanceled(FTouch touch) {
        HandleSingleTouchEnded(touch);
    }

    private FLabel _header;
    private FSliceSprite _dialog;
    private FSliceSprite _headerBackground;
    private FButtonScale _buttonClose;
    private FSprite _headerBar;
    private float _maxButtonCloseY;
    private RXScroller _scroller;
    private float _scrollSpeed;
    private float _scrollStartX;
    private float _scrollStartY;
    private float _scrollPreviousY;
    private float _boundsMin;
    private float _boundsMax;

    private static float _lastScrollPositionAchievements = float.MaxValue;
}
