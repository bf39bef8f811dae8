/*
 * Shows a modal with a header, wrapped text and up to two buttons, each created only when its
 * caption is non-null and non-empty. The layout is measured first and the sliced background is
 * sized from it. Handlers are attached in Opened, and either press hides the dialog, stores that
 * button's data ("Yes" or "No") and detaches both handlers.
 */
using UnityEngine;

public class DialogYesNo : Dialog {

	private FSliceSprite _dialog;
	private FLabel _header;
	private FLabelWrap _text;
	
	private FButton _buttonNo;
	private FButton _buttonYes;

	public DialogYesNo(string header, string text, string yes, string no) : base("DialogYesNo"){
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;
		
		// main spacer
		FSpacer vSpacer = new FSpacer(FSpacerType.Vertical);
		vSpacer.spacing = Defines.GUI_SPACING;
		vSpacer.marginTop = -Defines.GUI_SPACING*4;
		vSpacer.marginBottom = Defines.GUI_SPACING*3;
		vSpacer.marginLeft = Defines.GUI_SPACING*4;
		vSpacer.marginRight = Defines.GUI_SPACING*4;
		AddChild(vSpacer);
		
		// header
		_header = Effects.CreateHeader(header, "Font_Big");
		vSpacer.AddChild(_header);
		
		FSprite spacer = new FSprite("Empty");
		spacer.height = 10;
		vSpacer.AddChild(spacer);
		
		// text
		_text = new FLabelWrap("Font", text, Futile.screen.width - Defines.GUI_SPACING*8);
		_text.color = Defines.TEXT_COLOR;
		vSpacer.AddChild(_text);
		
		// button spacer
		FSpacer hSpacer = new FSpacer(FSpacerType.Horizontal);
		hSpacer.spacing = Defines.GUI_SPACING;
		hSpacer.marginTop = Defines.GUI_SPACING;
		hSpacer.marginBottom = Defines.GUI_SPACING;
		vSpacer.AddChild(hSpacer);
		
		// no button
		if(no != null && !no.Equals(string.Empty)){
			_buttonNo = Effects.CreateBigButton("Button_Red", no);
			_buttonNo.data = "No";
			hSpacer.AddChild(_buttonNo);
		}
		
		if(yes != null && !yes.Equals(string.Empty)){
			_buttonYes = Effects.CreateBigButton("Button_Blue", yes);
			_buttonYes.data = "Yes";
			hSpacer.AddChild(_buttonYes);
		}
		
		hSpacer.UpdatePositions();
		vSpacer.UpdatePositions();
		
		// dialog box
		_dialog = new FSliceSprite("Dialog", vSpacer.width, vSpacer.height, 50, 50, 50, 50);
		AddChild(_dialog);
		_dialog.MoveToBack();
		
		FitToScreen(vSpacer.height);
		
		CreateHeaderBackground(_header, vSpacer);
	}

	private void HandleButtonRelease (FButton button) {
		Hide(DialogAnimations.GrowShrinkAlpha);
		_lastPressedButtonData = button.data;

		// Detaching both handlers means no further press is recorded once one has been handled.
		if(_buttonYes != null) _buttonYes.SignalRelease -= HandleButtonRelease;
		if(_buttonNo != null) _buttonNo.SignalRelease -= HandleButtonRelease;
	}

	public override void Opened() {
		if(_buttonYes != null) _buttonYes.SignalRelease += HandleButtonRelease;
		if(_buttonNo != null) _buttonNo.SignalRelease += HandleButtonRelease;
		base.Opened();
	}
}
