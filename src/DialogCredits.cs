/*
 * Shows a credits list: a header followed by entries of a role line with optional name and url
 * lines. The dialog is sized to its content and fitted to the screen, with a close button in the
 * top-right corner. The header is squeezed horizontally if it would run under the close button. A
 * faint version label sits in the bottom-right corner. Pressing close records its data, hides the
 * dialog and drops the subscription, which is also removed when the dialog leaves the stage.
 */
using UnityEngine;

public class DialogCredits : Dialog
{
    public DialogCredits() : base("DialogCredits") {
        _darkenBackground = true;
        _darkenColor = Defines.DIALOG_DARKEN_COLOR;

        FSpacer background = new FSpacer(FSpacerType.Vertical, false);
        background.spacing = Defines.GUI_SPACING;
        background.marginTop = -Defines.GUI_SPACING * 4;
        background.marginBottom = Defines.GUI_SPACING * 1;
        background.marginLeft = Defines.GUI_SPACING * 3;
        background.marginRight = Defines.GUI_SPACING * 3;
        AddChild(background);

        FLabel header = Effects.CreateHeader(TextManager.GetInstance().GetText("CREDITS"), "Font_Big");
        background.AddChild(header);

        FSprite spacer = new FSprite("Empty");
        spacer.height = 10;
        background.AddChild(spacer);

        AddLineToSpacer(background, TextManager.GetInstance().GetText("CREDITS_DEVELOPED_BY"), "Sample Studio", null);
        AddLineToSpacer(background, TextManager.GetInstance().GetText("CREDITS_PUBLISHED_BY"), "Example Publishing", null);
        AddLineToSpacer(background, TextManager.GetInstance().GetText("CREDITS_GRAPHIC_DESIGN"), "Alex Artist", null);
        AddLineToSpacer(background, TextManager.GetInstance().GetText("CREDITS_MADE_IN_UNITY"), TextManager.GetInstance().GetText("CREDITS_WITH_FUTILE"), null);
        AddLineToSpacer(background, "(c) Sample Studio 2016", null, null);
        // An entry made of a single space adds a blank line of padding at the end of the list.
        AddLineToSpacer(background, " ", null, null);

        background.UpdatePositions();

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
        _buttonClose.y = _dialog.height * 0.5f - _buttonClose.sprite.height;
        background.AddStaticChild(_buttonClose);

        // Header space is the dialog width less 2.75 close-button widths. For example, a 400-wide
        // dialog with a 40-wide button leaves 290, so a 320-wide header gets scaleX 290/320 ≈
        // 0.91.
        float headerTextMaxWidth = _dialog.width - _buttonClose.sprite.width * 2 - _buttonClose.sprite.width * 3 / 4;
        if (header.textRect.width > headerTextMaxWidth) {
            header.scaleX = headerTextMaxWidth / header.textRect.width;
        }

        FLabel version = new FLabel("Font", "1.0.1");
        // The label is centered on its position, so half its size is subtracted to anchor it two
        // spacings inside the bottom-right corner.
        version.x = _dialog.width * 0.5f - version.textRect.width * 0.5f - Defines.GUI_SPACING * 2;
        version.y = -_dialog.height * 0.5f + version.textRect.height * 0.5f + Defines.GUI_SPACING * 2;
        version.color = Defines.URL_TEXT_COLOR;
        version.alpha = 0.35f;
        background.AddStaticChild(version);
    }

    /// <summary>
    /// Each entry is its own vertical spacer. A null name or url simply leaves that line out.
    /// </summary>
    private void AddLineToSpacer(FSpacer spacer, string job, string name, string url) {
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
        // Each entry is laid out here, before the outer list's UpdatePositions, so its size is
        // known when the list is arranged.
        lineSpacer.UpdatePositions();
    }

    public override void HandleAddedToStage () {
        _buttonClose.SignalRelease += HandleButtonRelease;

        base.HandleAddedToStage ();
    }

    public override void HandleRemovedFromStage () {
        // Unsubscribes again on removal, since the dialog can leave the stage without the close
        // button being pressed.
        _buttonClose.SignalRelease -= HandleButtonRelease;

        base.HandleRemovedFromStage ();
    }

    private void HandleButtonRelease(FButton button) {
        if (button == _buttonClose) {
            Hide(DialogAnimations.GrowShrinkAlpha);

            // Records the close button's data so the caller can tell how the dialog was closed.
            _lastPressedButtonData = button.data;

            if (_buttonClose != null) {
                _buttonClose.SignalRelease -= HandleButtonRelease;
            }
        }
    }

    private FSliceSprite _dialog;
    private FButtonScale _buttonClose;
}
