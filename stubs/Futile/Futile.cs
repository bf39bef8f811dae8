// Stand-in for Futile, the 2D renderer the game runs on in Unity: a plain replacement so the game
// runs outside the engine; not the real Futile. It keeps the scene graph (stages and nodes), runs
// the nodes' update handlers and delayed callbacks each frame and passes the frame's touches on, but
// draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Futile : MonoBehaviour {
	public delegate void FutileUpdateDelegate();

	private static Futile _instance;

	public static FScreen screen;
	public static FStage stage;
	public static FAtlasManager atlasManager;
	public static FTouchManager touchManager;
	public static FAtlasElement whiteElement;

	private static List<FStage> _stages = new List<FStage>();
	private static List<FNode> _updateNodes = new List<FNode>();

	private class DelayedCallback {
		public Action action;
		public float timeLeft;
	}

	private List<DelayedCallback> _delayedCallbacks = new List<DelayedCallback>();

	public static Futile instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("Futile").AddComponent<Futile>();
			}
			return _instance;
		}
	}

	public static List<FStage> stages {
		get { return _stages; }
	}

	public void Init(float width, float height) {
		screen = new FScreen(width, height);
		atlasManager = new FAtlasManager();
		touchManager = new FTouchManager();
		whiteElement = atlasManager.GetElementWithName(FAtlasManager.WHITE_ELEMENT_NAME);

		_stages.Clear();
		_updateNodes.Clear();
		stage = new FStage("Futile.stage");
		AddStage(stage);
	}

	public static void AddStage(FStage stageToAdd) {
		if (_stages.Contains(stageToAdd)) {
			return;
		}
		_stages.Add(stageToAdd);
		FNode.HierarchyChanged();
		stageToAdd.HandleAddedToFutile();
	}

	public void StartDelayedCallback(Action func, float delayTime) {
		DelayedCallback callback = new DelayedCallback();
		callback.action = func;
		callback.timeLeft = delayTime;
		_delayedCallbacks.Add(callback);
	}

	// A node is listed here while it has an update handler and is on a stage.
	internal static void StartUpdating(FNode node) {
		if (!_updateNodes.Contains(node)) {
			_updateNodes.Add(node);
		}
	}

	internal static void StopUpdating(FNode node) {
		_updateNodes.Remove(node);
	}

	private void Update() {
		if (touchManager != null) {
			touchManager.Update();
		}

		// Handlers may add or remove listeners (a page leaves the stage from its own update), so a
		// copy is walked and nodes that stopped listening meanwhile are skipped.
		FNode[] nodes = _updateNodes.ToArray();
		for (int i = 0; i < nodes.Length; i++) {
			nodes[i].CallUpdateHandler();
		}

		DelayedCallback[] callbacks = _delayedCallbacks.ToArray();
		for (int i = 0; i < callbacks.Length; i++) {
			DelayedCallback callback = callbacks[i];
			callback.timeLeft -= Time.deltaTime;
			if (callback.timeLeft <= 0.0f) {
				_delayedCallbacks.Remove(callback);
				callback.action();
			}
		}
	}
}

public class FScreen {
	public float width;
	public float height;
	public float halfWidth;
	public float halfHeight;

	public FScreen(float width, float height) {
		this.width = width;
		this.height = height;
		halfWidth = width * 0.5f;
		halfHeight = height * 0.5f;
	}
}
