/*
 * A row (Horizontal) or column (Vertical) that lays its children out one after another, spacing
 * apart, with margins around them, centred as a whole on 0. A column puts its first child at the
 * top, a row its first child at the left; only the position along the row or column is set, so a
 * child keeps its own offset across it. Static children are kept out of the layout and out of the
 * size. width and height come from the last layout and can be set; what is set holds until the next
 * layout. Laying out moves only the direct children, so nested spacers are laid out by their owners.
 */
using System.Collections.Generic;
using UnityEngine;


public class FSpacer : FContainer {

	//Private----------------------------------------------------------------
	FSpacerType _type;
	/// <summary>
	/// The children that take part in the layout, in the order they were added.
	/// </summary>
	List<FNode> _layoutChildren = new List<FNode>();
	float _width;
	float _height;

	public float spacing;
	/// <summary>
	/// May be negative: a dialog's column uses a negative top margin so its header sits on the
	/// frame's top edge.
	/// </summary>
	public float marginTop;
	public float marginBottom;
	public float marginLeft;
	public float marginRight;
	/// <summary>
	/// When set, AddChild lays the children out again at once.
	/// </summary>
	public bool autoUpdate;

	//public methods-------------------------------------------------------
	public FSpacer(FSpacerType type, bool autoUpdate = true)
	{
		_type = type;
		this.autoUpdate = autoUpdate;
	}

	public override void AddChild(FNode node)
	{
		base.AddChild(node);

		// Adding a child again moves it to the end of the layout.
		_layoutChildren.Remove(node);
		_layoutChildren.Add(node);

		if (autoUpdate)
		{
			UpdatePositions();
		}
	}

	public void AddStaticChild(FNode node)
	{
		_layoutChildren.Remove(node);
		base.AddChild(node);
	}

	public void UpdatePositions()
	{
		// Children that have left the spacer since they were added drop out of the layout.
		_layoutChildren.RemoveAll(child => child.container != this);

		int count = _layoutChildren.Count;
		float[] sizes = new float[count];
		float[] centres = new float[count];
		float length = spacing * Mathf.Max(count - 1, 0);
		float thickness = 0f;

		for (int i = 0; i < count; i++)
		{
			Rect box = Measure(_layoutChildren[i]);
			if (_type == FSpacerType.Vertical)
			{
				sizes[i] = box.height;
				centres[i] = box.y + box.height * 0.5f;
				thickness = Mathf.Max(thickness, box.width);
			}
			else
			{
				sizes[i] = box.width;
				centres[i] = box.x + box.width * 0.5f;
				thickness = Mathf.Max(thickness, box.height);
			}
			length += sizes[i];
		}

		if (_type == FSpacerType.Vertical)
		{
			_width = marginLeft + thickness + marginRight;
			_height = marginTop + length + marginBottom;

			// Each child's box is placed below the previous one, starting under the top margin.
			float top = _height * 0.5f - marginTop;
			for (int i = 0; i < count; i++)
			{
				_layoutChildren[i].y = top - sizes[i] * 0.5f - centres[i];
				top -= sizes[i] + spacing;
			}
		}
		else
		{
			_width = marginLeft + length + marginRight;
			_height = marginTop + thickness + marginBottom;

			float left = -_width * 0.5f + marginLeft;
			for (int i = 0; i < count; i++)
			{
				_layoutChildren[i].x = left + sizes[i] * 0.5f - centres[i];
				left += sizes[i] + spacing;
			}
		}
	}

	public float width
	{
		get { return _width; }
		set { _width = value; }
	}

	public float height
	{
		get { return _height; }
		set { _height = value; }
	}

	public float halfHeight
	{
		get { return _height * 0.5f; }
	}

	//private methods------------------------------------------------------

	/// <summary>
	/// The box a child takes, relative to its own position and with its scale: a spacer by its width
	/// and height, a sprite by its width and height (both centred on the position), a label by its
	/// text rectangle, and any other container by the box around its children.
	/// </summary>
	static Rect Measure(FNode node)
	{
		if (node is FSpacer)
		{
			FSpacer spacer = node as FSpacer;
			float w = spacer.width * spacer.scaleX;
			float h = spacer.height * spacer.scaleY;
			return new Rect(-w * 0.5f, -h * 0.5f, w, h);
		}

		if (node is FSprite)
		{
			FSprite sprite = node as FSprite;
			return new Rect(-sprite.width * 0.5f, -sprite.height * 0.5f, sprite.width, sprite.height);
		}

		if (node is FLabel)
		{
			Rect rect = (node as FLabel).textRect;
			return new Rect(rect.x * node.scaleX, rect.y * node.scaleY, rect.width * node.scaleX, rect.height * node.scaleY);
		}

		if (node is FContainer)
		{
			FContainer container = node as FContainer;
			bool empty = true;
			float xMin = 0f, xMax = 0f, yMin = 0f, yMax = 0f;
			for (int i = 0; i < container.GetChildCount(); i++)
			{
				FNode child = container.GetChildAt(i);
				Rect box = Measure(child);
				float left = child.x + box.x;
				float bottom = child.y + box.y;
				if (empty)
				{
					xMin = left;
					xMax = left + box.width;
					yMin = bottom;
					yMax = bottom + box.height;
					empty = false;
				}
				else
				{
					xMin = Mathf.Min(xMin, left);
					xMax = Mathf.Max(xMax, left + box.width);
					yMin = Mathf.Min(yMin, bottom);
					yMax = Mathf.Max(yMax, bottom + box.height);
				}
			}
			return new Rect(xMin * node.scaleX, yMin * node.scaleY, (xMax - xMin) * node.scaleX, (yMax - yMin) * node.scaleY);
		}

		return new Rect(0f, 0f, 0f, 0f);
	}
}
