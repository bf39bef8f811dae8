// Stand-in for the Prime31 Twitter plug-in (TwitterCombo, TwitterManager): a plain replacement so
// the game runs outside the device; nothing is sent. The login dialog signs the local account in,
// a post is printed with its text and image path, and each answer comes on a later frame: a post
// fails when its image file is gone by the time it is sent.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
	public static class TwitterCombo
	{
		private static string _consumerKey;
		private static string _userName;

		public static void init(string consumerKey, string consumerSecret) {
			_consumerKey = consumerKey;
		}

		public static bool isLoggedIn() {
			return _userName != null;
		}

		public static void showLoginDialog() {
			if (_consumerKey == null) {
				TwitterManager.AnswerLater(TwitterManager.LoginFailed, "not initialised");
			} else {
				TwitterManager.AnswerLater(LoggedIn, Environment.UserName);
			}
		}

		private static void LoggedIn(string userName) {
			_userName = userName;
			Console.WriteLine("twitter: logged in as " + userName);
			TwitterManager.LoginSucceeded(userName);
		}

		public static void postStatusUpdate(string status) {
			Console.WriteLine("tweet: " + status);
			TwitterManager.AnswerLater(TwitterManager.RequestDidFinish, status);
		}

		public static void postStatusUpdate(string status, string pathToImage) {
			Console.WriteLine("tweet: " + status + " [image: " + pathToImage + "]");
			TwitterManager.AnswerLater(SendWithImage, pathToImage);
		}

		// The image is read when the post is sent, on a later frame.
		private static void SendWithImage(string pathToImage) {
			if (File.Exists(pathToImage)) {
				TwitterManager.RequestDidFinish(pathToImage);
			} else {
				TwitterManager.RequestDidFail("image file not found: " + pathToImage);
			}
		}
	}

	public class TwitterManager : MonoBehaviour
	{
		private const float ANSWER_DELAY = 0.5f;

		public static event Action<string> loginSucceededEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action<object> requestDidFinishEvent;
		public static event Action<string> requestDidFailEvent;

		private static TwitterManager _instance;

		private List<float> _answerTimes = new List<float>();
		private List<Action> _answers = new List<Action>();

		internal static void AnswerLater(Action<string> answer, string value) {
			if (_instance == null) {
				_instance = new GameObject("TwitterManager").AddComponent<TwitterManager>();
			}
			_instance._answerTimes.Add(Time.time + ANSWER_DELAY);
			_instance._answers.Add(() => answer(value));
		}

		internal static void LoginSucceeded(string userName) {
			if (loginSucceededEvent != null) {
				loginSucceededEvent(userName);
			}
		}

		internal static void LoginFailed(string error) {
			if (loginFailedEvent != null) {
				loginFailedEvent(error);
			}
		}

		internal static void RequestDidFinish(string status) {
			Console.WriteLine("tweet posted");
			if (requestDidFinishEvent != null) {
				requestDidFinishEvent(status);
			}
		}

		internal static void RequestDidFail(string error) {
			Console.WriteLine("tweet failed: " + error);
			if (requestDidFailEvent != null) {
				requestDidFailEvent(error);
			}
		}

		private void Update() {
			while (_answers.Count > 0 && Time.time >= _answerTimes[0]) {
				Action answer = _answers[0];
				_answerTimes.RemoveAt(0);
				_answers.RemoveAt(0);
				answer();
			}
		}
	}
}
