/*
 * Unity entry point that sets up the Futile screen at 480 by 800 and adds page, GUI and transition
 * stages after the default background stage. It starts sound and scores, then opens the loading
 * page. It keeps one current page, which GoToPage swaps, and each frame it publishes the delta
 * time in the static time field, which GravitySprite reads. It also puts a full-screen white flash
 * and confetti bursts on the transition stage.
 */
using UnityEngine;

public class HiLowMain : MonoBehaviour {
	public static HiLowMain instance;

	public static float time;

	public static FStage stageBackground;
	public static FStage stageGui;
	public static FStage stageTransition;

	private FStage _stagePages;

	private Page _currentPage;

	private ParticleSystems _particleSystem;
	private FContainer _particleLayer;

	private void Start() {
		instance = this;

		Futile.instance.Init(480, 800);

		stageBackground = Futile.stage;

		_stagePages = new FStage("Pages");
		Futile.AddStage(_stagePages);

		stageGui = new FStage("Gui");
		Futile.AddStage(stageGui);

		stageTransition = new FStage("Transition");
		Futile.AddStage(stageTransition);

		SoundPlayer.instance.Init();
		ScoresAndAchievementsManager.instance.Start();

		GoToPage(PageTypes.LoadingPage);
	}

	public void GoToPage(PageTypes pageType) {
		if (_currentPage != null) {
			_currentPage.RemoveFromContainer();
			// The old page leaves the stage and is destroyed before the next page is built.
			_currentPage.Destroy();
		}

		switch (pageType) {
			case PageTypes.LoadingPage: _currentPage = new LoadingPage(); break;
			case PageTypes.GamePage: _currentPage = new PageGame(); break;
		}

		_stagePages.AddChild(_currentPage);
		_currentPage.Start();
	}

	public void Flash() {
		FSprite flash = new FSprite(Futile.whiteElement);
		flash.width = Futile.screen.width;
		flash.height = Futile.screen.height;
		stageTransition.AddChild(flash);

		// The white sprite fades to transparent over half a second and is removed when the tween
		// ends.
		Go.to(flash, 0.5f, new TweenConfig().floatProp("alpha", 0.0f).removeWhenComplete());
	}

	public void DoConfettiBurst(float x, float y, float size) {
		if (_particleSystem == null) {
			// This is built on the first burst only; later bursts add emitters to the same system
			// and layer.
			_particleSystem = new ParticleSystems(256, 4);
			_particleLayer = new FContainer();
			stageTransition.AddChild(_particleLayer);
		}

		ParticleEmitter emitter = _particleSystem.AddParticleEmitter("Particle", _particleLayer);
		Effects.InitEmitter_Line_Star_Blast(emitter, new Vector2(x, y), size);
	}

	public void OpenFacebookPage() {
		Application.OpenURL("http://links.example/HiLow/facebook");
	}

	public void OpenFacebookPageJalneRen() {
		Application.OpenURL("http://links.example/JalneRen/facebook");
	}

	public void ShowHeyzapTestSuite() {
		Heyzap.HeyzapAds.ShowMediationTestSuite();
	}

	private void Update() {
		time = Time.deltaTime;

		if (_currentPage.type == PageTypes.GamePage) {
			MessageBar.instance.Update(time);
		}

		if (_particleSystem != null) {
			_particleSystem.Update(time, 0.0f, 0.0f);
		}
	}
}
