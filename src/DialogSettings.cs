/*
 * Builds the menu dialog: a header, a sound-effects checkbox, a stack of equal-width buttons on a
 * nine-slice background, and a corner close button. HandleAddedToStage attaches one shared
 * HandleButtonRelease to each button that exists, and HandleRemovedFromStage detaches it.
 * HandleButtonRelease dispatches by comparing button references. Some buttons open child dialogs
 * that remove themselves when closed; others call managers or toggle and save the sound setting.
 * Optional buttons are null-checked wherever they are used.
 */
using System;
using UnityEngine;

public class DialogSettings : Dialog
{
	private FSliceSprite _dialog;
	private FButtonScale _buttonClose;
	private FButton _buttonSoundFx;
	private FButtonScale _buttonLeaderboards;
	private FButtonScale _buttonAchievements;
	private FButtonScale _buttonStats;
	private FButtonScale _buttonHeyzap;
	private FButtonScale _buttonFacebookJalneRen;
	private FButtonScale _buttonReset;
	private FButtonScale _buttonCredits;

	/// <summary>
	/// When addHeyzap is true, one more button is added to the stack and widened like the others.
	/// </summary>
	public DialogSettings(bool addHeyzap) : base ("DialogSettings")
	{
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;
		
		FSpacer vertSpacer = new FSpacer(FSpacerType.Vertical);
		vertSpacer.spacing = Defines.GUI_SPACING;
		vertSpacer.marginTop = -Defines.GUI_SPACING * 4;
		vertSpacer.marginBottom = Defines.GUI_SPACING * 3;
		vertSpacer.marginLeft = Defines.GUI_SPACING * 4;
		vertSpacer.marginRight = Defines.GUI_SPACING * 4;
		AddChild(vertSpacer);
		
		FLabel headerText = Effects.CreateHeader(TextManager.GetInstance().GetText("MENU"), "Font_Big");
		vertSpacer.AddChild(headerText);
		
		// An empty sprite of height 10 acts as a vertical gap below the header.
		FSprite emptySpace = new FSprite("Empty");
		emptySpace.height = 10;
		vertSpacer.AddChild(emptySpace);

		FSpacer checkboxSpacer = new FSpacer(FSpacerType.Horizontal);
		checkboxSpacer.spacing = Defines.GUI_SPACING * 2;
		FLabel labelSoundFx = new FLabel("Font", TextManager.GetInstance().GetText("SOUND_FXS"));
		labelSoundFx.color = Defines.TEXT_COLOR;
		checkboxSpacer.AddChild(labelSoundFx);

		_buttonSoundFx = new FButton("Checkbox_On");
		_buttonSoundFx.sprite.color = Defines.TEXT_COLOR;
		checkboxSpacer.AddChild(_buttonSoundFx);
		// Sets the checkbox image and the sound volume from the saved setting before layout.
		UpdateSoundFxButton();

		checkboxSpacer.UpdatePositions();
		vertSpacer.AddChild(checkboxSpacer);

		FSpacer vertSpacer3 = new FSpacer(FSpacerType.Vertical);
		vertSpacer3.marginTop = Defines.GUI_SPACING;
		vertSpacer3.spacing = Defines.GUI_SPACING * 2;
		vertSpacer.AddChild(vertSpacer3);

		_buttonLeaderboards = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("LEADERBOARDS"));
		vertSpacer3.AddChild(_buttonLeaderboards);
		// maxWidth tracks the widest button so all of them can later be widened to match; widths
		// 200, 240 and 220 all become 240.
		float maxWidth = _buttonLeaderboards.sprite.width;

		_buttonAchievements = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("ACHIEVEMENTS"));
		vertSpacer3.AddChild(_buttonAchievements);
		maxWidth = Mathf.Max(maxWidth, _buttonAchievements.sprite.width);

		if (addHeyzap) {
			_buttonHeyzap = Effects.CreateBigButton("Button_Red", "Heyzap");
			vertSpacer3.AddChild(_buttonHeyzap);
			maxWidth = Mathf.Max(maxWidth, _buttonHeyzap.sprite.width);
		}

		// Builds a composite button from an icon and a label in a horizontal spacer. The button is
		// first fitted to the spacer's width so its width can be measured for maxWidth.
		_buttonFacebookJalneRen = new FButtonScale("Button_Red", 10);
		FSpacer spacer2 = new FSpacer(FSpacerType.Horizontal);
		spacer2.y = -2;
		spacer2.spacing = Defines.GUI_SPACING;
		FSprite fbIcon = new FSprite("Facebook_Small");
		fbIcon.y = 4;
		spacer2.AddChild(fbIcon);
		FLabel fbLabel = new FLabel("Font", "JALNEREN");
		fbLabel.y = 2;
		spacer2.AddChild(fbLabel);

		spacer2.UpdatePositions();
		_buttonFacebookJalneRen.AddChild(spacer2);
		_buttonFacebookJalneRen.UpdateWidth(spacer2.width);
		maxWidth = Mathf.Max(maxWidth, _buttonFacebookJalneRen.sprite.width);
		_buttonFacebookJalneRen.content = spacer2;
		vertSpacer3.AddChild(_buttonFacebookJalneRen);

		_buttonCredits = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("CREDITS"));
		vertSpacer3.AddChild(_buttonCredits);
		maxWidth = Mathf.Max(maxWidth, _buttonCredits.sprite.width);
		
		_buttonLeaderboards.UpdateWidth(maxWidth);
		_buttonAchievements.UpdateWidth(maxWidth);
		if (_buttonStats != null) {
			_buttonStats.UpdateWidth(maxWidth);
		}
		if (_buttonHeyzap != null) {
			_buttonHeyzap.UpdateWidth(maxWidth);
		}
		_buttonFacebookJalneRen.UpdateWidth(maxWidth);
		_buttonCredits.UpdateWidth(maxWidth);
		
		// The inner stack is positioned before the outer one, so the outer stack measures its
		// final height.
		vertSpacer3.UpdatePositions();
		vertSpacer.UpdatePositions();
		
		// The background matches the stack size with 50-unit slice insets and is moved behind the
		// content.
		_dialog = new FSliceSprite("Dialog", vertSpacer.width, vertSpacer.height, 50,50,50,50);
		AddChild(_dialog);
		_dialog.MoveToBack();
		FitToScreen(vertSpacer.height);
		
		CreateHeaderBackground(headerText, vertSpacer);
		
		_buttonClose = new FButtonScale("Button_Close", 10);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3);
		_buttonClose.data = "Close";
		// Places the close button one sprite width and height in from the top-right corner of the
		// background.
		_buttonClose.x = _dialog.width * 0.5f - _buttonClose.sprite.width;
		_buttonClose.y = _dialog.height * 0.5f - _buttonClose.sprite.height;
		
		vertSpacer.AddStaticChild(_buttonClose);
		
		// The header may use the dialog width minus 2.75 close-button widths, and only scaleX
		// shrinks it. For a 400-wide dialog with a 40-wide button the limit is 290, so a 348-wide
		// header gets scaleX ≈ 0.833.
		float maxLabelWidth = _dialog.width - _buttonClose.sprite.width * 2 - _buttonClose.sprite.width * 0.75f;
		if (headerText.textRect.width > maxLabelWidth) {
			headerText.scaleX = maxLabelWidth/headerText.textRect.width;
		}
	}

	/// <summary>
	/// Handlers are attached on entering the stage and detached in HandleRemovedFromStage, so each
	/// subscription is paired.
	/// </summary>
	public override void HandleAddedToStage()
	{
		_buttonSoundFx.SignalRelease += HandleButtonRelease;
		_buttonCredits.SignalRelease += HandleButtonRelease;
		_buttonLeaderboards.SignalRelease += HandleButtonRelease;
		_buttonAchievements.SignalRelease += HandleButtonRelease;
		if (_buttonStats != null) {
			_buttonStats.SignalRelease += HandleButtonRelease;
		}
		_buttonFacebookJalneRen.SignalRelease += HandleButtonRelease;
		if (_buttonHeyzap != null) {
			_buttonHeyzap.SignalRelease += HandleButtonRelease;
		}
		if (_buttonReset != null) {
			_buttonReset.SignalRelease += HandleButtonRelease;
		}
		_buttonClose.SignalRelease += HandleButtonRelease;

		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage()
	{
		_buttonSoundFx.SignalRelease -= HandleButtonRelease;
		_buttonCredits.SignalRelease -= HandleButtonRelease;
		_buttonLeaderboards.SignalRelease -= HandleButtonRelease;
		_buttonAchievements.SignalRelease -= HandleButtonRelease;
		if (_buttonStats != null) {
			_buttonStats.SignalRelease -= HandleButtonRelease;
		}
		_buttonFacebookJalneRen.SignalRelease -= HandleButtonRelease;
		if (_buttonHeyzap != null) {
			_buttonHeyzap.SignalRelease -= HandleButtonRelease;
		}
		if (_buttonReset != null) {
			_buttonReset.SignalRelease -= HandleButtonRelease;
		}
		_buttonClose.SignalRelease -= HandleButtonRelease;
		
		base.HandleRemovedFromStage();
	}

	
	/// <summary>
	/// Dispatches by reference comparison, so each branch matches only the button it names.
	/// </summary>
	private void HandleButtonRelease (FButton button) 
	{
		if (button == _buttonReset) {
			// On "Yes", stats, settings and achievements are reset and saved, and the checkbox is
			// refreshed since the sound setting may have changed. The child dialog removes itself
			// whatever the answer.
			Dialog dialog = new DialogYesNo(TextManager.GetInstance().GetText("RESET_HEADER"), TextManager.GetInstance().GetText("RESET_ARE_YOU_SURE"), TextManager.GetInstance().GetText("YES"), TextManager.GetInstance().GetText("NO"));
			dialog.Show(DialogAnimations.GrowShrinkAlpha);
			dialog.DialogClosed += delegate(Dialog d) {
				if (dialog.lastPressedButtonData.Equals("Yes")) {
					Stats.instance.Reset();
					Stats.instance.Save();
					
					HiLow.Settings.instance.Reset();
					HiLow.Settings.instance.Save();
					
					LocalAchievements.instance.Reset();
					LocalAchievements.instance.Save();
					
					UpdateSoundFxButton();
				}
				
				d.RemoveFromContainer();
			};
			AddChild(dialog);
		} else if (button == _buttonCredits) {
			Dialog dialog = new DialogCredits();
			dialog.Show(DialogAnimations.GrowShrinkAlpha);
			dialog.DialogClosed += delegate(Dialog d) {
				d.RemoveFromContainer();
			};
			AddChild(dialog);
		} else if (button == _buttonLeaderboards) {
			ScoresAndAchievementsManager.instance.ShowLeaderboard(Leaderboards.Best_Score);
		} else if (button == _buttonAchievements) {
			// Shows the platform achievements view when connected, and the local achievements
			// dialog otherwise.
			if (ScoresAndAchievementsManager.instance.connected) {
				ScoresAndAchievementsManager.instance.ShowAchievements();
			} else {
				Dialog dialog = new DialogAchievements();
				dialog.Show(DialogAnimations.GrowShrinkAlpha);
				dialog.DialogClosed += delegate(Dialog d) {
					d.RemoveFromContainer();
				};
				AddChild(dialog);
			}
		} else if (button == _buttonStats) {
			Dialog dialog = new DialogStats();
			dialog.Show(DialogAnimations.GrowShrinkAlpha);
			dialog.DialogClosed += delegate(Dialog d) {
				d.RemoveFromContainer();
			};
			AddChild(dialog);
		} else if (button == _buttonSoundFx) {
			// The toggle is saved before the checkbox and volume are refreshed, so the stored
			// value and the display agree.
			HiLow.Settings.instance.soundFxOn = !HiLow.Settings.instance.soundFxOn;
			HiLow.Settings.instance.Save();

			UpdateSoundFxButton();

			SoundPlayer.instance.PlaySound("Button");
		} else if (button == _buttonFacebookJalneRen) {
			HiLowMain.instance.OpenFacebookPageJalneRen();
		} else if (button == _buttonHeyzap) {
			HiLowMain.instance.ShowHeyzapTestSuite();
		} else if (button == _buttonClose) {
			Hide(DialogAnimations.GrowShrinkAlpha);
			// Records "Close" as the pressed button data, then detaches the close handler so
			// further taps during the hide do nothing.
			_lastPressedButtonData = button.data;	
			
			if (_buttonClose != null) {
				_buttonClose.SignalRelease -= HandleButtonRelease;
			}
		}
	}

	/// <summary>
	/// Swaps the checkbox image and sets the "Sound FXs" volume to 1 or 0 from the saved setting.
	/// </summary>
	private void UpdateSoundFxButton () {
		if (HiLow.Settings.instance.soundFxOn) {
			_buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_On");
		} else {
			_buttonSoundFx.sprite.element = Futile.atlasManager.GetElementWithName("Checkbox_Off");
		}
		
		SoundPlayer.instance.SetVolume("Sound FXs", HiLow.Settings.instance.soundFxOn ? 1 : 0);
	}
}
