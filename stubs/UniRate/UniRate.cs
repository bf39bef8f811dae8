// Stand-in for the UniRate rating-prompt plug-in: a plain replacement so the game runs outside the
// device. It counts the events the game logs and, while prompting is allowed, prints the prompt
// once they reach its threshold. The printed prompt takes no answer, so the user never declines.
using System;
using UnityEngine;

public class UniRate
{
	private const int EVENTS_UNTIL_PROMPT = 10;
	private const string KEY_EVENTS = "UniRate.events";

	private static UniRate _instance;
	public static UniRate instance {
		get {
			if (_instance == null) {
				_instance = new UniRate();
			}
			return _instance;
		}
	}

	public UniRateMarketType marketType;

	public bool userDeclined;

	public void LogEvent(bool canPrompt) {
		int events = PlayerPrefs.GetInt(KEY_EVENTS, 0) + 1;
		if (canPrompt && !userDeclined && events >= EVENTS_UNTIL_PROMPT) {
			Console.WriteLine("rate prompt (" + marketType + "): rate this game? rate / remind me later / no thanks");
			events = 0;
		}
		PlayerPrefs.SetInt(KEY_EVENTS, events);
	}
}
