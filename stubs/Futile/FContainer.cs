// Stand-in for Futile's FContainer and FStage: a plain replacement so the game runs outside the
// engine; not the real Futile. A container holds child nodes in draw order (later children in
// front) and passes joining and leaving a stage on to them. A stage is a top-level container;
// Futile draws its stages in the order they were added.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FContainer : FNode {
	protected List<FNode> _childNodes = new List<FNode>();

	// Adding a node that is already a child moves it to the front.
	public virtual void AddChild(FNode node) {
		if (node._container == this) {
			MoveChild(node, _childNodes.Count - 1);
			return;
		}
		node.RemoveFromContainer();
		_childNodes.Add(node);
		AttachChild(node);
	}

	private void AttachChild(FNode node) {
		node._container = this;
		FNode.HierarchyChanged();
		if (_stage != null && node._stage == null) {
			node._stage = _stage;
			node.HandleAddedToStage();
		}
	}

	public void RemoveChild(FNode node) {
		if (node._container != this) {
			return;
		}
		_childNodes.Remove(node);
		node._container = null;
		FNode.HierarchyChanged();
		if (node._stage != null) {
			node.HandleRemovedFromStage();
		}
	}

	public void RemoveAllChildren() {
		FNode[] children = _childNodes.ToArray();
		for (int i = 0; i < children.Length; i++) {
			RemoveChild(children[i]);
		}
	}

	public int GetChildCount() {
		return _childNodes.Count;
	}

	public FNode GetChildAt(int index) {
		return _childNodes[index];
	}

	internal void MoveChild(FNode node, int index) {
		_childNodes.Remove(node);
		_childNodes.Insert(Mathf.Clamp(index, 0, _childNodes.Count), node);
		FNode.HierarchyChanged();
	}

	internal void MoveChildNextTo(FNode node, FNode otherNode, bool inFront) {
		_childNodes.Remove(node);
		int index = _childNodes.IndexOf(otherNode);
		_childNodes.Insert(inFront ? index + 1 : index, node);
		FNode.HierarchyChanged();
	}

	internal override void NumberForTouchPriority(ref int counter) {
		base.NumberForTouchPriority(ref counter);
		for (int i = 0; i < _childNodes.Count; i++) {
			_childNodes[i].NumberForTouchPriority(ref counter);
		}
	}

	public override void HandleAddedToStage() {
		base.HandleAddedToStage();
		FNode[] children = _childNodes.ToArray();
		for (int i = 0; i < children.Length; i++) {
			FNode child = children[i];
			if (child._container == this && child._stage == null && _stage != null) {
				child._stage = _stage;
				child.HandleAddedToStage();
			}
		}
	}

	public override void HandleRemovedFromStage() {
		FNode[] children = _childNodes.ToArray();
		for (int i = 0; i < children.Length; i++) {
			FNode child = children[i];
			if (child._container == this && child._stage != null) {
				child.HandleRemovedFromStage();
			}
		}
		base.HandleRemovedFromStage();
	}
}

public class FStage : FContainer {
	private string _name;

	public FStage(string name) {
		_name = name;
	}

	public string name {
		get { return _name; }
	}

	internal void HandleAddedToFutile() {
		if (_stage == null) {
			_stage = this;
			HandleAddedToStage();
		}
	}
}
