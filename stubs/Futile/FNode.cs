// Stand-in for Futile's FNode: a plain replacement so the game runs outside the engine; not the real
// Futile. A node of the scene graph with its position, scale, rotation (degrees, clockwise), alpha
// and visibility; it knows its container and stage and draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FNode {
	private static int _hierarchyVersion = 1;
	private static int _numberedVersion;

	protected float _x;
	protected float _y;
	protected float _scaleX = 1.0f;
	protected float _scaleY = 1.0f;
	protected float _rotation;
	protected float _alpha = 1.0f;
	protected bool _isVisible = true;

	internal FContainer _container;
	internal FStage _stage;

	private Futile.FutileUpdateDelegate _updateHandler;

	private int _touchPriority;
	private int _touchPriorityVersion;

	public float x {
		get { return _x; }
		set { _x = value; }
	}

	public float y {
		get { return _y; }
		set { _y = value; }
	}

	public float scale {
		get { return _scaleX; }
		set { _scaleX = value; _scaleY = value; }
	}

	public float scaleX {
		get { return _scaleX; }
		set { _scaleX = value; }
	}

	public float scaleY {
		get { return _scaleY; }
		set { _scaleY = value; }
	}

	public float rotation {
		get { return _rotation; }
		set { _rotation = value; }
	}

	public float alpha {
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}

	public bool isVisible {
		get { return _isVisible; }
		set { _isVisible = value; }
	}

	public FContainer container {
		get { return _container; }
	}

	public FStage stage {
		get { return _stage; }
	}

	// The node's place in draw order over all stages: higher is drawn later, so it is in front.
	// Nodes that are on no stage have 0.
	public int touchPriority {
		get {
			if (_numberedVersion != _hierarchyVersion) {
				_numberedVersion = _hierarchyVersion;
				int counter = 1;
				foreach (FStage stage in Futile.stages) {
					stage.NumberForTouchPriority(ref counter);
				}
			}
			return _touchPriorityVersion == _numberedVersion ? _touchPriority : 0;
		}
	}

	internal virtual void NumberForTouchPriority(ref int counter) {
		_touchPriority = counter++;
		_touchPriorityVersion = _numberedVersion;
	}

	internal static void HierarchyChanged() {
		_hierarchyVersion++;
	}

	public virtual void HandleAddedToStage() {
		if (_updateHandler != null) {
			Futile.StartUpdating(this);
		}
	}

	public virtual void HandleRemovedFromStage() {
		Futile.StopUpdating(this);
		_stage = null;
	}

	public void ListenForUpdate(Futile.FutileUpdateDelegate handler) {
		_updateHandler = handler;
		if (_stage != null) {
			Futile.StartUpdating(this);
		}
	}

	public void RemoveListenForUpdate() {
		_updateHandler = null;
		Futile.StopUpdating(this);
	}

	internal void CallUpdateHandler() {
		if (_updateHandler != null && _stage != null) {
			_updateHandler();
		}
	}

	public void RemoveFromContainer() {
		if (_container != null) {
			_container.RemoveChild(this);
		}
	}

	public void MoveToFront() {
		if (_container != null) {
			_container.MoveChild(this, _container.GetChildCount() - 1);
		}
	}

	public void MoveToBack() {
		if (_container != null) {
			_container.MoveChild(this, 0);
		}
	}

	public void MoveInFrontOfOtherNode(FNode otherNode) {
		if (_container != null && otherNode != this && otherNode.container == _container) {
			_container.MoveChildNextTo(this, otherNode, true);
		}
	}

	public void MoveBehindOtherNode(FNode otherNode) {
		if (_container != null && otherNode != this && otherNode.container == _container) {
			_container.MoveChildNextTo(this, otherNode, false);
		}
	}

	// From this node's space to its container's space.
	private Vector2 LocalToParent(Vector2 point) {
		float radians = -_rotation * Mathf.Deg2Rad;
		float cos = Mathf.Cos(radians);
		float sin = Mathf.Sin(radians);
		float scaledX = point.x * _scaleX;
		float scaledY = point.y * _scaleY;
		return new Vector2(_x + scaledX * cos - scaledY * sin, _y + scaledX * sin + scaledY * cos);
	}

	// From the container's space to this node's; a scale of 0 gives values that are not finite.
	private Vector2 ParentToLocal(Vector2 point) {
		float radians = -_rotation * Mathf.Deg2Rad;
		float cos = Mathf.Cos(radians);
		float sin = Mathf.Sin(radians);
		float dx = point.x - _x;
		float dy = point.y - _y;
		return new Vector2((dx * cos + dy * sin) / _scaleX, (-dx * sin + dy * cos) / _scaleY);
	}

	// Global space is the screen's: stage coordinates before any stage's own offset.
	public Vector2 LocalToGlobal(Vector2 localPoint) {
		Vector2 point = localPoint;
		for (FNode node = this; node != null; node = node._container) {
			point = node.LocalToParent(point);
		}
		return point;
	}

	public Vector2 GlobalToLocal(Vector2 globalPoint) {
		List<FNode> chain = new List<FNode>();
		for (FNode node = this; node != null; node = node._container) {
			chain.Add(node);
		}
		Vector2 point = globalPoint;
		for (int i = chain.Count - 1; i >= 0; i--) {
			point = chain[i].ParentToLocal(point);
		}
		return point;
	}

	public Vector2 GetPositionRelativeToAncestor(FContainer ancestor) {
		Vector2 point = new Vector2(_x, _y);
		for (FNode node = _container; node != null && node != ancestor; node = node._container) {
			point = node.LocalToParent(point);
		}
		return point;
	}
}
