/*
 * Declares internal client, token and progress-report contracts, plus the DataSource enum that
 * picks cached or network-only reads.
 */
namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();
		TokenClient CreateTokenClient(string playerId, bool reset);
		void GetPlayerStats(System.IntPtr apiClientPtr, System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);
	}

	internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);

	internal interface TokenClient
	{
		string GetEmail();
		/// <summary>
		/// The two GetEmail overloads differ: one returns the string directly, and the other passes
		/// a status code and the string to a callback.
		/// </summary>
		void GetEmail(System.Action<GooglePlayGames.BasicApi.CommonStatusCodes, string> callback);
		string GetAccessToken();
		void GetIdToken(string serverClientId, System.Action<string> idTokenCallback);
		void SetRationale(string rationale);
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource
	{
		ReadCacheOrNetwork = 0,
		ReadNetworkOnly = 1
	}
}
