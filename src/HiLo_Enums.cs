/// <summary>
/// Gathers the enumerations the game uses for the phases of its cards, dialogs, gifts, medals,
/// menus, floaters, score loading and posting, screenshots and social posting, along with option
/// sets for easing, particles, colours, rotation, text alignment and quality. None of them sets
/// explicit values, so each member equals its position counted from 0, and an unassigned field of
/// any of these types holds its first member.
/// </summary>
public enum Backgrounds
{
	None,
	Menu,
	Base,
	Hot
}

public enum CardGiftTypes
{
	Free_Gift,
	New_Deck
}

public enum CardStates
{
	Closing,
	Closed,
	Opening,
	Open
}

public enum ColorTypes
{
	StartEnd,
	HSL
}

public enum DialogAnimations
{
	None,
	Instant,
	SlideLeft,
	SlideRight,
	SlideUp,
	SlideDown,
	GrowShrink,
	GrowShrinkAlpha
}

/// <summary>
/// Has the same member names and order as CardGiftTypes, so a cast between the two keeps Free_Gift
/// as 0 and New_Deck as 1; being a separate type, it has no implicit conversion.
/// </summary>
public enum DialogGiftModes
{
	Free_Gift,
	New_Deck
}

public enum DialogGiftStates
{
	Waiting,
	Shake,
	Show_Gift,
	Align,
	Drop_Box,
	Ready
}

public enum DialogStates
{
	Opening,
	Idle,
	Closing
}

/// <summary>
/// With 29 members, easeMethodFixed is 0 and easeMethodOutBounce is 28; Elastic has no in-out form
/// and Bounce has only an out form.
/// </summary>
public enum EaseMethods
{
	easeMethodFixed,
	easeMethodLinear,
	easeMethodInQuad,
	easeMethodOutQuad,
	easeMethodInOutQuad,
	easeMethodInCubic,
	easeMethodOutCubic,
	easeMethodInOutCubic,
	easeMethodInQuart,
	easeMethodOutQuart,
	easeMethodInOutQuart,
	easeMethodInQuint,
	easeMethodOutQuint,
	easeMethodInOutQuint,
	easeMethodInSine,
	easeMethodOutSine,
	easeMethodInOutSine,
	easeMethodInExpo,
	easeMethodOutExpo,
	easeMethodInOutExpo,
	easeMethodInCirc,
	easeMethodOutCirc,
	easeMethodInOutCirc,
	easeMethodInElastic,
	easeMethodOutElastic,
	easeMethodInBack,
	easeMethodOutBack,
	easeMethodInOutBack,
	easeMethodOutBounce
}

public enum EmitterSpawnTypes
{
	Point,
	Circle
}

public enum FloaterStates
{
	Appearing,
	Floating,
	Disappearing,
	Done
}

public enum FreeGiftStates
{
	ReadyForOpening,
	Waiting
}

public enum GameStates
{
	Idle,
	Waiting,
	Playing,
	Game_Over
}

public enum LeaderboardPlayerScopes
{
	Friends,
	Global
}

public enum LeaderboardTimeScopes
{
	Daily,
	Weekly,
	AllTime
}

public enum MedalStates
{
	Idle,
	Delay,
	Dropping,
	Shake,
	Done
}

public enum MenuExtraButtons
{
	None,
	Play,
	FreeGift,
	Unlock,
	Facebook,
	Rate,
	WatchVideo,
	Gift,
	NextFreeGift,
	ToGo
}

public enum MenuStates
{
	Closed,
	Opening,
	Open,
	Closing
}

public enum PageTypes
{
	None,
	LoadingPage,
	GamePage
}

public enum ParticleTypes
{
	Gravity,
	Linear,
	Radial
}

public enum PseudoHtmlTextAlign
{
	left,
	center,
	right
}

public enum QualityLevel
{
	Low,
	High
}

public enum RotationTypes
{
	StartEnd,
	PerSecond
}

/// <summary>
/// Done and Error follow the three loading phases, as 4 and 5.
/// </summary>
public enum ScoreLoadStates
{
	None,
	LocalScore,
	GlobalScores,
	FriendsScores,
	Done,
	Error
}

public enum ScoreMarkerType
{
	Deck
}

public enum ScorePostStates
{
	None,
	Posting,
	Done,
	Error
}

public enum ScreenshotStates
{
	Idle,
	Waiting,
	Ready,
	Error
}

public enum SocialManagerMode
{
	Make_New_Screenshot,
	Wait_For_Screenshot
}

public enum SocialManagerStates
{
	Idle,
	Delay,
	Waiting_For_Screenshot,
	Posting,
	Done
}

public enum Suits
{
	Hearts,
	Diamonds,
	Spades,
	Clubs
}

public enum UniRateMarketType
{
	GooglePlay,
	AmazonAppstore
}
