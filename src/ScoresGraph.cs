/*
 * Draws Stats.instance.recentScores as a bar chart over a faint black background, each bar scaled
 * to the highest score, with the newest entry highlighted.
 */
using UnityEngine;

public class ScoresGraph : FContainer {
	public ScoresGraph(float width, float height) {
		FSprite background = new FSprite("Blank");
		background.color = Color.black;
		background.alpha = 0.1f;
		background.width = width;
		background.height = height;
		AddChild(background);

		int[] scores = Stats.instance.recentScores;

		int highest = 0;
		for (int i = 0; i < scores.Length; i++) {
			highest = Mathf.Max(highest, scores[i]);
		}

		// With no positive score only the background is shown, and the division by highest below
		// can never be by zero.
		if (highest <= 0) {
			return;
		}

		float spacing = Defines.GUI_SPACING * 0.5f;
		float barWidth = (width - spacing * (scores.Length + 1)) / scores.Length;
		float maxBarHeight = height - spacing * 2;
		// Bar to highlight: one before recentScoreIdx, capped at the last bar; for example, 10
		// scores and an index of 3 give bar 2, and an index of 0 gives -1, so no bar is
		// highlighted.
		int newest = Mathf.Min(Stats.instance.recentScoreIdx, scores.Length) - 1;

		for (int i = 0; i < scores.Length; i++) {
			float barHeight = maxBarHeight * scores[i] / highest;

			FSprite bar = new FSprite("Blank");
			bar.color = i == newest ? Defines.TEXT_HIGHSCORE_HIGHLIGHT_COLOR : Defines.TEXT_COLOR;
			bar.width = barWidth;
			bar.height = barHeight;
			bar.x = -width * 0.5f + spacing + barWidth * 0.5f + i * (barWidth + spacing);
			bar.y = -height * 0.5f + spacing + barHeight * 0.5f;
			AddChild(bar);
		}
	}
}
