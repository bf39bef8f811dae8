// Stand-in for the Heyzap ad network plug-in: a plain replacement so the game runs outside the
// device; no ads are loaded or drawn. Banners and interstitials are lines on standard output; a
// video, once fetched, plays for a few seconds of frames and reports its end on a later frame.
using System;
using UnityEngine;

namespace Heyzap
{
	public class HeyzapAds : MonoBehaviour
	{
		private const float VIDEO_LENGTH = 2.0f;

		private static HeyzapAds _instance;
		private static bool _videoFetched;
		private static bool _bannerShown;

		private Action<bool> _videoFinished;
		private bool _videoCompleted;
		private float _videoEndTime;

		public static void FetchVideo() {
			_videoFetched = true;
		}

		public static bool IsVideoAvailable() {
			return _videoFetched;
		}

		public static void ShowVideo(Action<bool> finished) {
			if (_instance == null) {
				_instance = new GameObject("HeyzapAds").AddComponent<HeyzapAds>();
			}
			if (_instance._videoFinished != null) {
				Console.WriteLine("video ad: one is already showing");
				return;
			}
			_instance._videoFinished = finished;
			_instance._videoCompleted = _videoFetched;
			_instance._videoEndTime = Time.time + (_videoFetched ? VIDEO_LENGTH : Time.deltaTime);
			Console.WriteLine(_videoFetched ? "video ad shown" : "video ad: none fetched");
			_videoFetched = false;
		}

		public static void ShowInterstitial() {
			Console.WriteLine("interstitial ad shown");
		}

		public static void ShowBanner() {
			_bannerShown = true;
			Console.WriteLine("banner shown");
		}

		public static void DestroyBanner() {
			_bannerShown = false;
			Console.WriteLine("banner removed");
		}

		public static void ShowMediationTestSuite() {
			Console.WriteLine("ad test suite: video " + (_videoFetched ? "fetched" : "not fetched") + ", banner " + (_bannerShown ? "shown" : "not shown"));
		}

		private void Update() {
			if (_videoFinished != null && Time.time >= _videoEndTime) {
				Action<bool> finished = _videoFinished;
				_videoFinished = null;
				Console.WriteLine(_videoCompleted ? "video ad finished" : "video ad failed");
				finished(_videoCompleted);
			}
		}
	}
}
