/*
 * Turns the lines between '== dump' and '== end' into a tree of nodes for each stage, and finds
 * shown nodes by type, text, element or data. Indentation gives each node's depth, and a running
 * path of ancestors gives its parent, so lines must come in depth-first order. Lookups skip nodes
 * that are hidden or at scale 0, either themselves or through an ancestor. Label and Sprite take
 * the first match in dump order and Button takes the last.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

// One dump of the screen as the example prints it: each stage's nodes with their element name or
// label text, global position and flags.
public class Screen {
	public class Node {
		public string stage;
		public string type;
		public string element;
		public string text;
		public string data;
		public float x;
		public float y;
		public bool hidden;
		/// <summary>
		/// alpha and scale stay 1 when the line leaves them out.
		/// </summary>
		public float alpha = 1.0f;
		public float scale = 1.0f;
		public Node parent;
		public List<Node> children = new List<Node>();

		// Drawn and touchable: neither it nor an ancestor is hidden or at scale 0.
		public bool shown {
			get { return !hidden && scale != 0.0f && (parent == null || parent.shown); }
		}

		public IEnumerable<Node> descendants {
			// Depth-first in dump order: each child comes before its own descendants.
			get { return children.SelectMany(c => new Node[] { c }.Concat(c.descendants)); }
		}
	}

	/// <summary>
	/// Groups: 1 is the indent and 2 the type; then at most one of 3 (quoted element), 4
	/// (single-quoted text) or 5 (data); 6 and 7 the position; 8 hidden; 9 alpha; 10 scale.
	/// </summary>
	private static readonly Regex _line = new Regex(
		@"^(\s*)(\w+)(?: ""([^""]*)""| '(.*)'| data=(\S+))? \((-?[\d.]+), (-?[\d.]+)\)( hidden)?(?: alpha=([\d.]+))?(?: scale=(-?[\d.]+))?$");

	public readonly List<Node> nodes = new List<Node>();

	public Screen(List<string> lines) {
		string stage = null;
		List<Node> path = new List<Node>();
		foreach (string line in lines) {
			if (line.StartsWith("stage ")) {
				stage = line.Substring(6);
				// A new stage starts a new tree, so its top nodes get no parent.
				path.Clear();
				continue;
			}
			Match m = _line.Match(line);
			if (!m.Success) {
				throw new System.Exception("unreadable dump line: " + line);
			}
			// Two spaces per level, with the top level indented once: 2 spaces give depth 0 and 6
			// give depth 2.
			int depth = m.Groups[1].Value.Length / 2 - 1;
			Node node = new Node();
			node.stage = stage;
			node.type = m.Groups[2].Value;
			node.element = m.Groups[3].Success ? m.Groups[3].Value : null;
			node.text = m.Groups[4].Success ? m.Groups[4].Value : null;
			node.data = m.Groups[5].Success ? m.Groups[5].Value : null;
			node.x = float.Parse(m.Groups[6].Value, CultureInfo.InvariantCulture);
			node.y = float.Parse(m.Groups[7].Value, CultureInfo.InvariantCulture);
			node.hidden = m.Groups[8].Success;
			if (m.Groups[9].Success) {
				node.alpha = float.Parse(m.Groups[9].Value, CultureInfo.InvariantCulture);
			}
			if (m.Groups[10].Success) {
				node.scale = float.Parse(m.Groups[10].Value, CultureInfo.InvariantCulture);
			}
			// Cuts the path back to this depth, so path[depth - 1] is the nearest earlier node one
			// level up. Each line may be at most one level deeper than the one before.
			path.RemoveRange(depth, path.Count - depth);
			if (depth > 0) {
				node.parent = path[depth - 1];
				node.parent.children.Add(node);
			}
			path.Add(node);
			nodes.Add(node);
		}
	}

	public IEnumerable<Node> Shown(string type) {
		return nodes.Where(n => n.type == type && n.shown);
	}

	public Node Label(string text) {
		return nodes.FirstOrDefault(n => n.text == text && n.shown);
	}

	public Node Sprite(string element) {
		return nodes.FirstOrDefault(n => n.element == element && n.shown);
	}

	public bool Has(string text) {
		return Label(text) != null || Sprite(text) != null;
	}

	public Node Button(string data) {
		return nodes.LastOrDefault(n => n.data == data && n.shown);
	}

	// The game's cards on screen, with their value (A, 2 … K) when face up.
	public List<Card> Cards() {
		// Only cards with x between -200 and 200 are kept.
		return Shown("CardSprite").Select(n => new Card(n)).Where(c => c.x > -200 && c.x < 200).ToList();
	}

	public class Card {
		public readonly float x;
		public readonly float y;
		public readonly string value;
		public readonly bool raised;

		public Card(Node node) {
			x = node.x;
			y = node.y;
			// The front face is the first FContainer child; when it is not shown, value stays
			// null. Otherwise value is the second underscore-separated part of the first element
			// ending in _Big, so an element X_Q_Big gives Q.
			Node front = node.children.First(c => c.type == "FContainer");
			if (front.shown) {
				value = front.children.Select(c => c.element).First(e => e != null && e.EndsWith("_Big")).Split('_')[1];
			}
			// A Card_Shadow on the front marks the card as raised.
			raised = front.children.Any(c => c.element == "Card_Shadow");
		}
	}
}
