/*
 * Builds a stats screen. A vertical spacer stacks a header, a row of rank medals, a recent-scores
 * graph, label/value lines and an optional share button, and a sliced dialog sprite sized to that
 * stack goes behind it. Button handlers are attached when the dialog is added to the stage and
 * removed when it leaves, and one handler sorts out close, info and share presses. The info press
 * opens an achievements dialog and suspends listening until that dialog closes. While sharing,
 * HandleUpdate advances the social manager each frame and fades the info and close buttons back in
 * once it is idle.
 */
using UnityEngine;

public class DialogStats : Dialog {

	private FSliceSprite _dialog;
	
	private FButtonScale _buttonClose;
	private FButtonScale _buttonShare;
	private FButtonScale _buttonInfo;

	/// <summary>
	/// Set when a share starts and cleared by HandleUpdate once the social manager reports Idle.
	/// </summary>
	private bool			_sharing;
	private FLabel 			_labelRankGlobal;
	private FLabel 			_labelRankFriends;
	private bool			_rankUpdateNeeded;
	private float			_rankUpdateTimer;
	
	public DialogStats() : base("DialogStats"){
		_darkenBackground = true;
		_darkenColor = Defines.DIALOG_DARKEN_COLOR;
		
		FSpacer vSpacer = new FSpacer(FSpacerType.Vertical);
		vSpacer.spacing = Defines.GUI_SPACING;
		vSpacer.marginTop = -Defines.GUI_SPACING*4;
		vSpacer.marginBottom = Defines.GUI_SPACING*3;
		vSpacer.marginLeft = Defines.GUI_SPACING*4;
		vSpacer.marginRight = Defines.GUI_SPACING*4;
		AddChild(vSpacer);
		
		// The medal row and every stat line are fitted to this width, twelve GUI spacings narrower
		// than the screen.
		float lineWidth = Futile.screen.width - Defines.GUI_SPACING*12;
		
		FLabel header = Effects.CreateHeader(TextManager.GetInstance().GetText("STATS"), "Font_Big");
		vSpacer.AddChild(header);
		
		FSprite spacer = new FSprite("Empty");
		spacer.height = 3;
		vSpacer.AddChild(spacer);
		
		FSpacer hSpacer = new FSpacer(FSpacerType.Horizontal);
		hSpacer.spacing = Defines.GUI_SPACING;
		// The medal row is laid out by the explicit UpdatePositions call after the loop, once all
		// medals are added.
		hSpacer.autoUpdate = false;
		
		bool bannersAdded = false;

		// One medal per rank. A banner showing the collected count is added only when the count is
		// above zero, and the medal sparkles once the count reaches the Cleared threshold.
		// bannersAdded records whether any banner exists so that space can be reserved under the
		// row.
		for(int i = 0; i < Ranks.NrOfRanks; i++){
			int rankState = Stats.instance.DetermineRankState(i);
			Medal medal = new Medal(i, rankState);
			int medalsCollected = Stats.instance.medalsCollected[i];
			if(medalsCollected > 0){
				medal.AddBanner(medalsCollected, rankState);
				bannersAdded = true;
			}
			if(medalsCollected >= Medal.rankStatesValues[Rank_States.Cleared]) {
				medal.Sparkle ();
			}
			hSpacer.AddChild(medal);
		}	
		
		hSpacer.UpdatePositions();
		
		// Scaling comes after UpdatePositions so that the row's laid-out width is what gets
		// fitted.
		Effects.ScaleToFitWidth(hSpacer, lineWidth);
		
		vSpacer.AddChild(hSpacer);
		
		if(bannersAdded){
			// An invisible spacer 30% as tall as the banner image is added only when at least one
			// medal got a banner.
			FSprite spacer2 = new FSprite("Blank");
			spacer2.alpha = 0;
			spacer2.height = Futile.atlasManager.GetElementWithName("Medal_Banner").sourceRect.height * 0.3f;
			vSpacer.AddChild(spacer2);
		}
		
		FSpacer scoresSpacer = new FSpacer(FSpacerType.Vertical);
		scoresSpacer.marginTop = Defines.GUI_SPACING;
		scoresSpacer.marginBottom = Defines.GUI_SPACING;
		FLabel recentScoresHeader = new FLabel("Font", TextManager.GetInstance().GetText("STATS_RECENT_SCORES"));
		recentScoresHeader.color = Defines.TEXT_COLOR;
		scoresSpacer.AddChild(recentScoresHeader);

		ScoresGraph graph = new ScoresGraph(lineWidth, 75);
		scoresSpacer.AddChild(graph);

		scoresSpacer.UpdatePositions();
		vSpacer.AddChild(scoresSpacer);



		FSpacer statsSpacer = new FSpacer(FSpacerType.Vertical);

		float buttonInnerPadding = 10;

		_buttonInfo = new FButtonScale("Button_Info", buttonInnerPadding);
		_buttonInfo.SetColors(Defines.TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);

		// Completion is formatted with one decimal, so 42.47 shows as "42.5%". Score lines use
		// "#,##0", so 12345 shows as "12,345" with the current culture's group separator. The info
		// button sits on the completion line.
		AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_GAME_COMPLETION"), LocalAchievements.instance.CalcCompletion().ToString("N1") + "%", lineWidth, _buttonInfo);

		AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_BEST_SCORE"), Stats.instance.scoreRecord.ToString("#,##0"), lineWidth);
		AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_TODAYS_BEST"), Stats.instance.scoreDailyRecord.ToString("#,##0"), lineWidth);
		AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_SESSION_BEST"), Stats.instance.scoreSessionRecord.ToString("#,##0"), lineWidth);
		AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_TOTAL_SCORE"), Stats.instance.scoreTotal.ToString("#,##0"), lineWidth);
		AddLineToSpacer(statsSpacer, TextManager.GetInstance().GetText("STATS_GAMES_PLAYED"), Stats.instance.gamesPlayed.ToString("#,##0"), lineWidth);
		
		statsSpacer.UpdatePositions();
		vSpacer.AddChild(statsSpacer);

		// When social features are unavailable, _buttonShare stays null, which is why the listener
		// methods check it.
		if(SocialManager.instance.areSocialFeaturesAvailable){
			_buttonShare = Effects.CreateBigButton("Button_Red", TextManager.GetInstance().GetText("SHARE"));
			vSpacer.AddChild(_buttonShare);
		}

		vSpacer.UpdatePositions();
		
		// dialog box
		_dialog = new FSliceSprite("Dialog", vSpacer.width, vSpacer.height, 50, 50, 50, 50);
		AddChild(_dialog);
		_dialog.MoveToBack();
		
		FitToScreen(vSpacer.height);
		
		CreateHeaderBackground(header, vSpacer);
		
		// close button
		_buttonClose = new FButtonScale("Button_Close", buttonInnerPadding);
		_buttonClose.SetColors(Defines.HEADER_TEXT_COLOR, Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR);
		// The close hit area is enlarged by 3. The button is inset from the dialog's top-right
		// corner by its own sprite size.
		_buttonClose.hitRect = _buttonClose.hitRect.CloneWithExpansion(3);
		_buttonClose.data = "Close";
		_buttonClose.x = _dialog.width/2 - _buttonClose.sprite.width;
		_buttonClose.y = _dialog.height/2 - _buttonClose.sprite.height;

		vSpacer.AddStaticChild(_buttonClose);
	}
	
	/// <summary>
	/// Pairs with HandleRemovedFromStage, which removes the same handlers.
	/// </summary>
	public override void HandleAddedToStage () {
		StartListening();
		base.HandleAddedToStage();
	}
	
	public override void HandleRemovedFromStage () {
		StopListening();
		base.HandleRemovedFromStage();
	}
	
	private void StartListening() {
		if(_buttonShare != null)
			_buttonShare.SignalRelease += HandleButtonRelease;

		_buttonClose.SignalRelease += HandleButtonRelease;
		_buttonInfo.SignalRelease += HandleButtonRelease;
	}
	
	private void StopListening() {
		if(_buttonShare != null)
			_buttonShare.SignalRelease -= HandleButtonRelease;

		_buttonClose.SignalRelease -= HandleButtonRelease;
		_buttonInfo.SignalRelease -= HandleButtonRelease;
	}

	/// <summary>
	/// Places a left-anchored and a right-anchored label across lineWidth and returns the right
	/// label. Room for an optional button is its width plus one spacing. If both texts plus that
	/// room exceed lineWidth, they are stacked: left label above, right label below, each scaled to
	/// fit. For example, 200 + 80 + 40 against 280 gives two rows, while 150 + 60 against 300 gives
	/// one row.
	/// </summary>
	private FLabel AddLineToSpacer(FSpacer spacer, string left, string right, float lineWidth, FButtonScale button = null) {
		FLabel labelLeft = new FLabel("Font", left);
		labelLeft.color = Defines.TEXT_COLOR;
		labelLeft.anchorX = 0;

		FLabel labelRight = new FLabel("Font", right);
		labelRight.color = Defines.TEXT_COLOR;
		labelRight.anchorX = 1;

		FSpacer content = new FSpacer(FSpacerType.Vertical);
		float buttonSize = 0;
		if(button != null) buttonSize = button.sprite.width + Defines.GUI_SPACING;

		if(labelLeft.textRect.width + labelRight.textRect.width + buttonSize > lineWidth) {
			content.autoUpdate = false;

			Effects.ScaleToFitWidth(labelLeft, lineWidth);

			labelLeft.x = -lineWidth/2f;
			labelLeft.y = labelLeft.textRect.height / 2;

			content.AddChild(labelLeft);

			Effects.ScaleToFitWidth(labelRight, lineWidth);
			labelRight.x = lineWidth/2f;
			labelRight.y = -labelRight.textRect.height / 2;
			content.AddChild(labelRight);

			content.width = lineWidth;
			// Both heights subtract 6, which tightens the gap between consecutive lines.
			content.height = labelLeft.textRect.height + labelRight.textRect.height - 6;
			spacer.AddChild(content);
		} else {
			content = new FSpacer(FSpacerType.Horizontal);
			content.autoUpdate = false;
			labelLeft.x = -lineWidth/2f;
			content.AddChild(labelLeft);
			labelRight.x = lineWidth/2f;
			content.AddChild(labelRight);
			content.width = lineWidth;
			content.height = labelLeft.textRect.height - 6;
			spacer.AddChild(content);
		}

		// The button sits right of the left label's text: its x is the label's left edge plus the
		// text width plus 0.65 of the button width, and its y is one unit below the label.
		if(button != null) {
			button.x = labelLeft.x + labelLeft.textRect.width + button.sprite.width*0.65f;
			button.y = labelLeft.y - 1;
			content.AddStaticChild(button);
		}

		return labelRight;
	}

	/// <summary>
	/// Close hides the dialog, records "Close" and detaches only its own handler. Info detaches
	/// every handler and shows an achievements dialog, which on closing reattaches them and removes
	/// itself. Share hides info and close, sets skipNextSessionReset and requests a share with a
	/// new screenshot.
	/// </summary>
	void HandleButtonRelease (FButton button){
		if(button == _buttonClose){
			Hide(DialogAnimations.GrowShrinkAlpha);
			_lastPressedButtonData = button.data;

			if(_buttonClose != null) _buttonClose.SignalRelease -= HandleButtonRelease;
		} else if(button == _buttonInfo) {
			StopListening();

			Dialog newDialog = new DialogAchievements();
			newDialog.Show(DialogAnimations.GrowShrinkAlpha);
			newDialog.DialogClosed += delegate(Dialog dialog) {
				StartListening();
				dialog.RemoveFromContainer();
			};

			HiLowMain.stageGui.AddChild(newDialog);
		} else if(button == _buttonShare) {
			string sharingText = TextManager.GetInstance().GetText("SHARE_TEXT_STATS");
			
			_sharing = true;
			Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 0));
			Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 0));
			
			Stats.instance.skipNextSessionReset = true;
			SocialManager.instance.Share(sharingText, "hilow_stats.png", SocialManagerMode.Make_New_Screenshot);
		}
	}
	
	public override void HandleUpdate(){
		if(_sharing){
			SocialManager.instance.Update(HiLowMain.time);
			
			if(SocialManager.instance.state == SocialManagerStates.Idle){
				_sharing = false;
				Go.to(_buttonInfo, 0.2f, new TweenConfig().floatProp("alpha", 1));
				Go.to(_buttonClose, 0.2f, new TweenConfig().floatProp("alpha", 1));
			}
		}
		
		// While the flag is set, the timer counts down by HiLowMain.time and restarts at 0.25
		// whenever it reaches zero.
		if(_rankUpdateNeeded){
			_rankUpdateTimer -= HiLowMain.time;
			if(_rankUpdateTimer <= 0){
				_rankUpdateTimer = 0.25f;
			}
		}
		
		base.HandleUpdate();
	}
}
