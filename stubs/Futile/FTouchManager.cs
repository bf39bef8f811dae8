// Stand-in for Futile's touch handling (FTouch, FSingleTouchableInterface, FTouchManager): a plain
// replacement so the game runs outside the engine; not the real Futile. Each frame the frame's
// touches are taken from Input; a new touch is offered to the single-touch targets on a stage, front
// to back, and the first that takes it gets its later moves and its end.
using System;
using System.Collections.Generic;
using UnityEngine;

public class FTouch {
	public int fingerId;
	// In stage coordinates: points from the screen's centre, y up.
	public Vector2 position;
	public TouchPhase phase;
}

public interface FSingleTouchableInterface : FCapturedTouchableInterface {
	bool HandleSingleTouchBegan(FTouch touch);
	void HandleSingleTouchMoved(FTouch touch);
	void HandleSingleTouchEnded(FTouch touch);
	void HandleSingleTouchCanceled(FTouch touch);
}

public class FTouchManager {
	private List<FSingleTouchableInterface> _singleTouchTargets = new List<FSingleTouchableInterface>();
	private Dictionary<int, FSingleTouchableInterface> _capturedTargets = new Dictionary<int, FSingleTouchableInterface>();

	public void AddSingleTouchTarget(FSingleTouchableInterface target) {
		if (!_singleTouchTargets.Contains(target)) {
			_singleTouchTargets.Add(target);
		}
	}

	public void RemoveSingleTouchTarget(FSingleTouchableInterface target) {
		_singleTouchTargets.Remove(target);
		List<int> fingerIds = new List<int>();
		foreach (KeyValuePair<int, FSingleTouchableInterface> pair in _capturedTargets) {
			if (pair.Value == target) {
				fingerIds.Add(pair.Key);
			}
		}
		foreach (int fingerId in fingerIds) {
			_capturedTargets.Remove(fingerId);
		}
	}

	private static bool IsOnStage(FSingleTouchableInterface target) {
		FNode node = target as FNode;
		return node == null || node.stage != null;
	}

	internal void Update() {
		Touch[] touches = Input.touches;
		for (int i = 0; i < touches.Length; i++) {
			FTouch touch = new FTouch();
			touch.fingerId = touches[i].fingerId;
			touch.position = new Vector2(touches[i].position.x - Futile.screen.halfWidth, touches[i].position.y - Futile.screen.halfHeight);
			touch.phase = touches[i].phase;

			if (touch.phase == TouchPhase.Began) {
				OfferTouch(touch);
				continue;
			}

			FSingleTouchableInterface target;
			if (!_capturedTargets.TryGetValue(touch.fingerId, out target)) {
				continue;
			}
			switch (touch.phase) {
				case TouchPhase.Moved:
					target.HandleSingleTouchMoved(touch);
					break;
				case TouchPhase.Ended:
					_capturedTargets.Remove(touch.fingerId);
					target.HandleSingleTouchEnded(touch);
					break;
				case TouchPhase.Canceled:
					_capturedTargets.Remove(touch.fingerId);
					target.HandleSingleTouchCanceled(touch);
					break;
			}
		}
	}

	// The targets are asked in order of touchPriority, highest (drawn in front) first.
	private void OfferTouch(FTouch touch) {
		List<FSingleTouchableInterface> targets = _singleTouchTargets.FindAll(IsOnStage);
		List<int> priorities = targets.ConvertAll(target => target.touchPriority);
		List<int> order = new List<int>();
		for (int i = 0; i < targets.Count; i++) {
			order.Add(i);
		}
		order.Sort((a, b) => priorities[a] != priorities[b] ? priorities[b].CompareTo(priorities[a]) : a.CompareTo(b));

		foreach (int index in order) {
			FSingleTouchableInterface target = targets[index];
			if (!_singleTouchTargets.Contains(target) || !IsOnStage(target)) {
				continue;
			}
			if (target.HandleSingleTouchBegan(touch)) {
				_capturedTargets[touch.fingerId] = target;
				return;
			}
		}
	}
}
