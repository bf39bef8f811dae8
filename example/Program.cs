// The engine's part of the game, and no more: it creates the scene's one GameObject with
// HiLowMain, steps frames of 1/60 s and turns the commands read from standard input into touches,
// keys, waits and dumps of the screen.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Every Step advances the engine by this one 60th of a second, and "wait" turns its seconds
	/// into a count of these frames.
	/// </summary>
	private const float FrameTime = 1.0f / 60.0f;

	/// <summary>
	/// The touch state is shared by Press, Step and Release; it lets one finger persist across
	/// commands until "up".
	/// </summary>
	private static bool _touchDown;
	private static bool _touchBegan;
	private static bool _touchMoved;
	private static Vector2 _touchPosition;

	public static void Main() {
		new GameObject("HiLowMain").AddComponent<HiLowMain>();
		// One frame runs before any command, so the component has had its first update before
		// input arrives.
		Step();

		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) {
				continue;
			}

			switch (words[0]) {
				case "tap":
					// A tap takes two frames: one with a Began touch, then one with an Ended
					// touch.
					Press(Number(words, 1), Number(words, 2));
					Release();
					break;
				case "down":
					Press(Number(words, 1), Number(words, 2));
					break;
				case "up":
					Release();
					break;
				case "back":
					Step(KeyCode.Escape);
					break;
				case "wait":
					// For example, "wait 0.5" gives Round(30) = 30 frames, while zero or a
					// negative time steps nothing.
					for (int i = (int)Math.Round(Number(words, 1) * 60.0f); i > 0; i--) {
						Step();
					}
					break;
				case "dump":
					Dump();
					break;
				default:
					Console.Error.WriteLine("unknown command: " + line);
					break;
			}
		}
	}

	private static float Number(string[] words, int index) {
		// Invariant culture makes "0.5" parse the same in every locale; a missing or malformed
		// argument throws.
		return float.Parse(words[index], CultureInfo.InvariantCulture);
	}

	private static void Press(float x, float y) {
		// The first press gives Began, and pressing again while still down gives Moved.
		_touchBegan = !_touchDown;
		_touchMoved = _touchDown;
		_touchDown = true;
		// Commands give positions relative to the screen centre, so "tap 0 0" touches the middle.
		_touchPosition = new Vector2(x + Futile.screen.halfWidth, y + Futile.screen.halfHeight);
		Step();
	}

	private static void Release() {
		// With no finger down, "up" neither builds a touch nor runs a frame.
		if (_touchDown) {
			_touchDown = false;
			Touch touch = new Touch();
			touch.position = _touchPosition;
			touch.phase = TouchPhase.Ended;
			Input.SetFrameInput(new Touch[] { touch }, new KeyCode[0]);
			Engine.Frame(FrameTime);
		}
	}

	private static void Step(params KeyCode[] keysUp) {
		Touch[] touches = new Touch[0];
		if (_touchDown) {
			Touch touch = new Touch();
			touch.position = _touchPosition;
			touch.phase = _touchBegan ? TouchPhase.Began : (_touchMoved ? TouchPhase.Moved : TouchPhase.Stationary);
			touches = new Touch[] { touch };
			// Clearing the flags makes every later frame report the held touch as Stationary.
			_touchBegan = false;
			_touchMoved = false;
		}
		Input.SetFrameInput(touches, keysUp);
		Engine.Frame(FrameTime);
	}

	private static void Dump() {
		Console.WriteLine("== dump");
		foreach (FStage stage in Futile.stages) {
			Console.WriteLine("stage " + stage.name);
			for (int i = 0; i < stage.GetChildCount(); i++) {
				DumpNode(stage.GetChildAt(i), "  ");
			}
		}
		Console.WriteLine("== end");
	}

	private static void DumpNode(FNode node, string indent) {
		// Each nesting level adds two spaces of indent, and the position printed is the node's
		// origin in global coordinates.
		string text = indent + node.GetType().Name;
		if (node is FSprite) {
			text += " \"" + (node as FSprite).element.name + "\"";
		} else if (node is FLabel) {
			// Escaping newlines keeps each node on one output line.
			text += " '" + (node as FLabel).text.Replace("\n", "\\n") + "'";
		} else if (node is FButton && (node as FButton).data != null) {
			text += " data=" + (node as FButton).data;
		}

		Vector2 position = node.LocalToGlobal(Vector2.zero);
		text += string.Format(CultureInfo.InvariantCulture, " ({0:0.#}, {1:0.#})", position.x, position.y);
		// Only values that differ from the defaults are printed, and scale reports scaleX alone.
		if (!node.isVisible) {
			text += " hidden";
		}
		if (node.alpha < 1.0f) {
			text += string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", node.alpha);
		}
		if (node.scaleX != 1.0f) {
			text += string.Format(CultureInfo.InvariantCulture, " scale={0:0.##}", node.scaleX);
		}
		Console.WriteLine(text);

		if (node is FContainer) {
			FContainer container = node as FContainer;
			for (int i = 0; i < container.GetChildCount(); i++) {
				DumpNode(container.GetChildAt(i), indent + "  ");
			}
		}
	}
}
