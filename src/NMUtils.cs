/*
 * Debug helpers that print Futile node trees, plus font and number formatting utilities.
 */
using UnityEngine;

public class NMUtils {

	//Label utilities
	public static bool HasPrintableCharacters(FFont font, string text) {
		// Returns true at the first character that maps to a font element; a null font or empty
		// text gives false.
		if (font == null) return false;
		var chars = text.ToCharArray();
		for (int i = 0, n = chars.Length; i < n; i++) {
			var c = chars[i];
			var inFont = font.GetElementForChar(c);
			if (inFont != null) return true;
		}
		return false;
	}

	//Logging utility
	public static void LogNode(FNode node, int depth = 1) {
		// Exact type match, so subclasses of FSprite or FLabel print only their default text.
		if (node.GetType() == typeof(FSprite)) {
			var s = node as FSprite;
			Debug.Log('-'.Repeat(depth) + s + ", ("+ s.x + ", " + s.y + "), " + s.element.name);
		} else if (node.GetType() == typeof(FLabel)) {
			var l = node as FLabel;
			Debug.Log('-'.Repeat(depth) + l + ", ("+ l.x + ", " + l.y + "), " + l.text);
		} else {
			Debug.Log('-'.Repeat(depth) + node);
		}
	}
    
	/// <summary>
	/// Logs the container, then recurses with one more dash per level.
	/// </summary>
	public static void LogContainer(FContainer container, int depth = 1) {
		LogNode(container, depth);
		for (int i=0; i < container.GetChildCount(); i++) {
			FNode child = container.GetChildAt(i);
			if (child is FContainer) {
				LogContainer(child as FContainer, depth + 1);
			} else {
				LogNode(child, depth + 1);
			}
		}
	}

	//Gameplay and scoring formatting for strings:
	public static string GetFormattedValue(int distance) {
		// Example: 1234567 becomes "1,234,567", using the current culture's group separator.
		return distance.ToString("#,##0");
	}
}
