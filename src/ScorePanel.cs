/*
 * Lays out a panel with two columns, each a caption over a value, on a background sprite, and
 * fills the values from Stats on request.
 */
using UnityEngine;

public class ScorePanel : FSpacer {
	
	private FSprite _background;
	
	private FLabel _labelScoreText;
	private FLabel _labelScore;
	private FLabel _labelBestText;
	private FLabel _labelBest;
	
	/// <summary>
	/// Layout is done by hand with auto-updating off. Each column is laid out, then the columns are
	/// placed a quarter of the background width either side of center, pulled in by one GUI
	/// spacing. The panel takes the background's size.
	/// </summary>
	public ScorePanel() : base(FSpacerType.Horizontal, false) {
		spacing = Defines.GUI_SPACING * 3;
		autoUpdate = false;
		
		FSpacer verticalScore = new FSpacer(FSpacerType.Vertical, false);
		verticalScore.autoUpdate = false;
		AddStaticChild(verticalScore);
		
		_labelScoreText = new FLabel("Font", "Score");	
		_labelScoreText.color = RXColor.GetColorFromHex(0xBF0003);
		verticalScore.AddChild(_labelScoreText);
		
		_labelScore = new FLabel("Font", "0");	
		_labelScore.color = Color.black;
		verticalScore.AddChild(_labelScore);
		
		verticalScore.UpdatePositions();
		
		FSpacer verticalBest = new FSpacer(FSpacerType.Vertical, false);
		verticalBest.autoUpdate = false;
		AddStaticChild(verticalBest);
		
		_labelBestText = new FLabel("Font", "Best");	
		_labelBestText.color = RXColor.GetColorFromHex(0xBF0003);
		verticalBest.AddChild(_labelBestText);
		
		_labelBest = new FLabel("Font", "0");	
		_labelBest.color = Color.black;
		verticalBest.AddChild(_labelBest);
		
		verticalBest.UpdatePositions();
		
		_background = new FSprite("Score_Panel");
		AddStaticChild(_background);
		_background.MoveToBack();

		verticalScore.UpdatePositions();
		verticalBest.UpdatePositions();
		
		UpdatePositions();
		
		verticalScore.x = -_background.width * 0.25f + Defines.GUI_SPACING;
		verticalBest.x = _background.width * 0.25f - Defines.GUI_SPACING;
		
		width = _background.width;
		height = _background.height;
	}
	
	/// <summary>
	/// Shows the last game's score and the record with thousands separators; it must be called
	/// after Stats changes for the panel to reflect them.
	/// </summary>
	public void UpdateText() {
		_labelScore.text = Stats.instance.scoreLast.ToString("#,##0");
		_labelBest.text = Stats.instance.scoreRecord.ToString("#,##0");
	}
	
	public void Update(float time) {
    
	}
	
	public float textLabelY {
		get {
			return _labelScoreText.y;
		}
	}
}
