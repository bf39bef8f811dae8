/*
 * Shows a timed continue offer: a "Continue" badge with a countdown digit, a blue continue button
 * and a close button. Each frame DialogContinueUpdate subtracts HiLowMain.time from a 4-second
 * timer. When the timer reaches zero, the dialog hides itself and records the close button's data,
 * as if close had been pressed. Each time the displayed whole-second value changes, the badge
 * briefly pulses in scale. Either button records its data, hides the dialog and unsubscribes. The
 * update listener is added on stage entry and removed on exit or when the dialog closes.
 */
using System;
using UnityEngine;

public class DialogContinue : Dialog {
    public DialogContinue() : base("DialogContinue") {
        _darkenBackground = true;
        _darkenColor = Defines.DIALOG_DARKEN_COLOR;

        FSpacer background = new FSpacer(FSpacerType.Vertical, false);
        background.spacing = Defines.GUI_SPACING;
        // A negative top margin pulls the content up by four spacings.
        background.marginTop = -Defines.GUI_SPACING * 4;
        background.marginBottom = Defines.GUI_SPACING * 1;
        background.marginLeft = Defines.GUI_SPACING * 3;
        background.marginRight = Defines.GUI_SPACING * 3;
        AddChild(background);

        FLabel header = Effects.CreateHeader(TextManager.GetInstance().GetText("CONTINUE_HEADER"), "Font_Big");
        background.AddChild(header);

        // An invisible 240×10 sprite adds a fixed gap under the header and sets a minimum content
        // width.
        FSprite spacer1 = new FSprite("Empty");
        spacer1.width = 240;
        spacer1.height = 10;
        background.AddChild(spacer1);

        _badgeSpacer = new FSpacer(FSpacerType.Horizontal, false);
        _badgeSpacer.spacing = Defines.GUI_SPACING;
        background.AddChild(_badgeSpacer);

        FSprite continueSprite = new FSprite("Continue");
        continueSprite.color = Defines.TEXT_COLOR_MENU;
        _badgeSpacer.AddChild(continueSprite);

        _labelCountDown = new FLabelShadow("Font_Big", "3");
        _labelCountDown.textColor = Defines.TEXT_COLOR_MENU;
        _badgeSpacer.AddChild(_labelCountDown);

        // With a timer of 4 and a displayed value of 3, the label shows 3 while the timer is in
        // [3,4), then 2, 1, and 0 for the last second. The first change, to 2, triggers the first
        // pulse.
        _displayedTime = 3;
        _time = 4;

        _badgeSpacer.UpdatePositions();

        FSpacer buttonSpacer = new FSpacer(FSpacerType.Horizontal, false);
        buttonSpacer.spacing = Defines.GUI_SPACING;
        buttonSpacer.marginTop = Defines.GUI_SPACING;
        buttonSpacer.marginBottom = Defines.GUI_SPACING;
        background.AddChild(buttonSpacer);

        _buttonWatch = Effects.CreateBigButton("Button_Blue", TextManager.GetInstance().GetText("CONTINUE"), null);
        buttonSpacer.AddChild(_buttonWatch);

        buttonSpacer.UpdatePositions();
        background.UpdatePositions();

        // The dialog sprite is sized to the laid-out content, with 50-pixel slice insets.
        _dialog = new FSliceSprite("Dialog", background.width, background.height, 50, 50, 50, 50);
        AddChild(_dialog);
        _dialog.MoveToBack();

        FitToScreen(background.height);

        CreateHeaderBackground(header, background);

        _buttonClose = new FButtonScale("Button_Close", 10.0f);
        _buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
        _buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3);
        _buttonClose.data = "Close";
        _buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width;
        // Places the close button in the dialog's top-right corner.
        _buttonClose.y = _dialog.height * 0.5f - _buttonClose.sprite.height;
        background.AddStaticChild(_buttonClose);
    }

    private void AddLineToSpacer(FSpacer spacer, string job, string name, string url) {
        // Builds one entry as a vertical stack: the job line, then the name and url lines only
        // when they are not null, each in its own color.
        FSpacer lineSpacer = new FSpacer(FSpacerType.Vertical, false);
        FLabel jobLine = new FLabel("Font", job);
        jobLine.color = Defines.CREDIT_TEXT_COLOR;
        lineSpacer.AddChild(jobLine);

        if (name != null) {
            FLabel nameLine = new FLabel("Font", name);
            nameLine.color = Defines.TEXT_COLOR;
            lineSpacer.AddChild(nameLine);
        }

        if (url != null) {
            FLabel urlLine = new FLabel("Font", url);
            urlLine.color = Defines.URL_TEXT_COLOR;
            lineSpacer.AddChild(urlLine);
        }

        spacer.AddChild(lineSpacer);
        lineSpacer.UpdatePositions();
    }

    public override void HandleAddedToStage () {
        _buttonClose.SignalRelease += HandleButtonRelease;
        _buttonWatch.SignalRelease += HandleButtonRelease;

        ListenForUpdate(DialogContinueUpdate);

        base.HandleAddedToStage ();
    }

    public override void HandleRemovedFromStage () {
        _buttonClose.SignalRelease -= HandleButtonRelease;
        _buttonWatch.SignalRelease -= HandleButtonRelease;

        RemoveListenForUpdate();

        base.HandleRemovedFromStage ();
    }

    private void HandleButtonRelease (FButton button) {
        // Records the pressed button's data before hiding, so whatever reads the result sees which
        // button closed the dialog.
        _lastPressedButtonData = button.data;

        Hide(DialogAnimations.GrowShrinkAlpha);
        RemoveListenForUpdate();

        _buttonWatch.SignalRelease -= HandleButtonRelease;
        _buttonClose.SignalRelease -= HandleButtonRelease;
    }

    public void DialogContinueUpdate() {
        _time -= HiLowMain.time;
        // The timeout closes the dialog the same way as the close button, reporting that button's
        // data.
        if (_time <= 0) {
            Hide(DialogAnimations.GrowShrinkAlpha);
            RemoveListenForUpdate();
            _lastPressedButtonData = _buttonClose.data;
        }

        int time = Mathf.FloorToInt(_time);
        // Clamped so the last frame's overshoot below zero still displays 0 rather than -1.
        time = Math.Max(time, 0);
        if (time != _displayedTime) {
            _labelCountDown.text = "" + time;
            _displayedTime = time;
            _bumpingTime = true;
            _bumpProgress = 0.0f;
        }

        if (_bumpingTime) {
            // Progress advances at 5 per second, so a pulse lasts about 0.2 s. The scale 1 +
            // sin(π·p)·0.15 peaks at 1.15 when p is 0.5.
            _bumpProgress += HiLowMain.time * 5;
            _badgeSpacer.scale = 1.0f + Mathf.Sin(_bumpProgress * Mathf.PI) * 0.15f;

            // Once p passes 1 the sine would turn negative and shrink the badge, so the scale is
            // snapped back to 1 here.
            if (_bumpProgress >= 1.0f) {
                _badgeSpacer.scale = 1.0f;
                _bumpingTime = false;
                _bumpProgress = 0.0f;
            }
        }
    }

    private FSliceSprite _dialog;
    private FLabelShadow _labelCountDown;
    private FButtonScale _buttonClose;
    private FButton _buttonWatch;
    private FSpacer _badgeSpacer;
    private float _time = 0;
    private int _displayedTime = 0;
    private bool _bumpingTime;
    private float _bumpProgress;
}
