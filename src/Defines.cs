/*
 * Holds the game's fixed values: the spacing unit of the GUI layout on the 480 x 800 point screen,
 * the chip prices and rewards, the shadow alpha and the colours of cards, texts and dialogs.
 */
using UnityEngine;

public class Defines {
	public const float GUI_SPACING = 5.0f;

	public const int CHIPS_PER_DECK = 100;
	public const int CHIPS_PER_VIDEO = 10;

	public const float SHADOW_ALPHA = 0.25f;

	public static readonly Color COLOR_CARD_RED = new Color(0.80f, 0.05f, 0.10f);

	public static readonly Color TEXT_COLOR = new Color(0.25f, 0.22f, 0.35f);
	public static readonly Color TEXT_COLOR_MENU = new Color(0.95f, 0.55f, 0.15f);
	public static readonly Color TEXT_COLOR_NON_DIALOG = new Color(1.0f, 1.0f, 1.0f);
	public static readonly Color HEADER_TEXT_COLOR = new Color(1.0f, 1.0f, 1.0f);
	public static readonly Color BUTTON_TEXT_COLOR = new Color(1.0f, 1.0f, 1.0f);
	public static readonly Color CREDIT_TEXT_COLOR = new Color(0.50f, 0.48f, 0.58f);
	public static readonly Color URL_TEXT_COLOR = new Color(0.15f, 0.45f, 0.85f);
	public static readonly Color TEXT_HIGHSCORE_HIGHLIGHT_COLOR = new Color(1.0f, 0.85f, 0.20f);
	public static readonly Color DIALOG_DARKEN_COLOR = new Color(0.0f, 0.0f, 0.0f);
}
