/*
 * Builds one achievement row: the achievement text on the left, the progress on the right and a
 * progress bar beneath them, all sized from lineWidth and centred on the container's origin. The
 * text label is shrunk when it would run into the progress label, and the resulting text height
 * sets the row's total height. From that height the invisible background, the label heights and
 * the bar's position all follow.
 */
using UnityEngine;

public class AchievementView : FContainer {
	private const float _textScale = 1.0f;
	private const float _barHeight = 12.0f;

	public AchievementView(LocalAchievement achievement, float lineWidth, bool hidden) {
		float percentage = achievement.CalcPercentage();
		bool completed = percentage >= 100;

		string text = LocalAchievements.instance.GetAchievementText(achievement.achievementId);
		// A hidden achievement shows the placeholder text until it is completed; a completed one
		// always shows its real text.
		if (hidden && !completed) {
			text = TextManager.GetInstance().GetText("ACHIEVEMENT_HIDDEN");
		}

		string progress;
		// Needs above 1000 show a percentage; smaller ones show a count with the current value
		// capped at the need, so 12 of 10 reads "10/10".
		if (achievement.valueNeeded > 1000) {
			progress = percentage.ToString("N0") + "%";
		} else {
			progress = Mathf.Min(achievement.valueCurrent, achievement.valueNeeded).ToString("#,##0") + "/" + achievement.valueNeeded.ToString("#,##0");
		}

		FLabel labelProgress = new FLabel("Font", progress);
		labelProgress.color = Defines.TEXT_COLOR;
		labelProgress.anchorX = 1;
		labelProgress.scale = _textScale;
		labelProgress.x = lineWidth * 0.5f;
		AddChild(labelProgress);

		float progressWidth = labelProgress.textRect.width * _textScale;

		FLabel labelText = new FLabel("Font", text);
		labelText.color = Defines.TEXT_COLOR;
		labelText.anchorX = 0;
		labelText.x = -lineWidth * 0.5f;
		labelText.scale = _textScale;
		// Room left for the text after the progress label and two spacings: a 400-wide line with a
		// 60-wide progress label leaves 400 - 60 - 10 = 330.
		float maxTextWidth = lineWidth - progressWidth - Defines.GUI_SPACING * 2;
		if (labelText.textRect.width * _textScale > maxTextWidth) {
			labelText.scale = maxTextWidth / labelText.textRect.width;
		}
		AddChild(labelText);

		float textHeight = Mathf.Max(labelText.textRect.height * labelText.scale, labelProgress.textRect.height * _textScale);
		float totalHeight = textHeight + Defines.GUI_SPACING + _barHeight;

		FSprite background = new FSprite("Blank");
		// Fully transparent, so it only gives the row its full width and height without being
		// seen.
		background.alpha = 0;
		background.width = lineWidth;
		background.height = totalHeight;
		AddChild(background);
		background.MoveToBack();

		// Puts the labels at the top of the row, leaving spacing and the bar below them.
		labelText.y = totalHeight * 0.5f - textHeight * 0.5f;
		labelProgress.y = labelText.y;

		FSprite bar = new FSprite("Blank");
		bar.color = Color.black;
		bar.alpha = 0.15f;
		bar.width = lineWidth;
		bar.height = _barHeight;
		bar.y = -totalHeight * 0.5f + _barHeight * 0.5f;
		AddChild(bar);

		float fillWidth = lineWidth * percentage / 100;

		FSprite fill = new FSprite("Blank");
		fill.color = completed ? Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR : Defines.TEXT_COLOR;
		fill.width = fillWidth;
		fill.height = _barHeight;
		// Shifts the fill so its left edge meets the bar's left edge: lineWidth 400 at 25% gives
		// width 100 and x = -200 + 50 = -150.
		fill.x = -lineWidth * 0.5f + fillWidth * 0.5f;
		fill.y = bar.y;
		AddChild(fill);
	}
}
