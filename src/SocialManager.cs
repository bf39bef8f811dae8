/// <summary>
/// Base for sharing and sign-in, whose shared instance is created on first use as
/// SocialManager_Android; the virtual methods here do nothing or return false. Subclasses keep a
/// share request and its state in the protected fields, and fade a progress indicator on the
/// transition stage in and out.
/// </summary>
public class SocialManager : FNode
{
	private static SocialManager _instance;
	public static SocialManager instance {
		get {
			if (_instance == null) {
				_instance = new SocialManager_Android();
			}
			return _instance;
		}
	}

	protected SocialManagerMode _mode;
	protected string _screenshotName;
	protected string _text;
	protected string _url;
	protected SocialManagerStates _state = SocialManagerStates.Idle;
	protected float _progress;
	protected bool _areSocialFeaturesAvailable;

	private SharingProgressIndicator _progressIndicator;

	public bool areSocialFeaturesAvailable { get { return _areSocialFeaturesAvailable; } }
	public SocialManagerStates state { get { return _state; } }

	public virtual void Share(string text, string screenshotName, SocialManagerMode mode) {
	}

	public virtual bool IsLoggedIn() {
		return false;
	}

	public virtual void LogIn() {
	}

	public virtual void Update(float time) {
	}

	protected void CreateProgressIndicator() {
		if (_progressIndicator != null) {
			_progressIndicator.RemoveFromContainer();
		}
		_progressIndicator = new SharingProgressIndicator();
		HiLowMain.stageTransition.AddChild(_progressIndicator);
	}

	protected void ShowProgressIndicator() {
		Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 1.0f));
	}

	protected void HideProgressIndicator() {
		Go.to(_progressIndicator, 0.3f, new TweenConfig().floatProp("alpha", 0.0f).removeWhenComplete());
		// Clearing the reference lets the fading indicator remove itself, so
		// CreateProgressIndicator must run again before the next ShowProgressIndicator.
		_progressIndicator = null;
	}
}
