// Stand-ins for plug-in types that the game's files name and nothing calls: plain declarations
// with no members, from the Google Play Games plug-in (PlatformConfiguration, CommonStatusCodes,
// PlayerStats), Google Play services (Status, PendingResult, GoogleApiClient, PlayerStats,
// Stats_LoadPlayerStatsResultObject), Google Mobile Ads (AdRequest, AdSize and its event
// arguments), and the namespace DigitalRubyShared of a plug-in that src/DeckView.cs imports.
using System;

namespace GooglePlayGames.Native.PInvoke
{
	public class PlatformConfiguration
	{
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum CommonStatusCodes
	{
	}

	public class PlayerStats
	{
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class PendingResult<R>
	{
	}

	public class GoogleApiClient
	{
	}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class PlayerStats
	{
	}

	public class Stats_LoadPlayerStatsResultObject
	{
	}
}

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
	}

	public class AdSize
	{
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	public class CustomNativeEventArgs : EventArgs
	{
	}
}

namespace DigitalRubyShared
{
}
