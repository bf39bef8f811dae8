/*
 * Shares text with a link, and optionally a screenshot, as a Twitter status through the Prime31
 * plugin. Share records the request and enters Delay. Update is then driven each frame with the
 * elapsed time. In Make_New_Screenshot mode it captures a screenshot after half a second, waits
 * for the file and posts. In Done it unhooks the plugin events, hides the progress indicator and
 * stops listening for updates. The request callbacks show a result message and switch the state to
 * Done.
 */
using UnityEngine;
using System.IO;

public class SocialManager_Android : SocialManager
{
	public SocialManager_Android()
	{
		Prime31.TwitterCombo.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		_areSocialFeaturesAvailable = true;
	}
	
	public override void Share(string text, string screenshotName, SocialManagerMode mode)
	{
		_mode = mode;
		_screenshotName = screenshotName;
		
		if(_mode == SocialManagerMode.Make_New_Screenshot)
		{
			string fileName = Path.Combine(Application.persistentDataPath, _screenshotName);
			
			// Deletes any old file with the same name, so the wait loop cannot mistake it for the
			// new capture.
			if(File.Exists(fileName))
			{
				File.Delete(fileName);
			}
		}
		
		_text = text;
		_url = "http://share.example/HiLow";		
		_state = SocialManagerStates.Delay;
		_progress = 0.0f;
		CreateProgressIndicator();
	}
	
	public override bool IsLoggedIn()
	{
		return Prime31.TwitterCombo.isLoggedIn();
	}
	
	public override void LogIn()
	{
		Prime31.TwitterCombo.showLoginDialog();
		
		Prime31.TwitterManager.loginSucceededEvent += (obj) =>
		{
		};
		
		Prime31.TwitterManager.loginFailedEvent += (obj) =>
		{
		};
	}
	
	private void waitForScreenShot()
	{
		ShowProgressIndicator();
		_state = SocialManagerStates.Waiting_For_Screenshot;
		_progress = 0.0f;
	}
	
	public override void Update(float time)
	{
		switch(_state)	
		{
		case SocialManagerStates.Delay:
			switch(_mode)	
			{
			case SocialManagerMode.Make_New_Screenshot:	
				_progress+=time;
				if(_progress>=0.5f)
				{
					Application.CaptureScreenshot(_screenshotName);
					waitForScreenShot();
				}
				break;
			// Wait_For_Screenshot mode skips the capture and goes straight to waiting for the
			// file.
			case SocialManagerMode.Wait_For_Screenshot:
				waitForScreenShot();
				break;
			}
			break;
		case SocialManagerStates.Waiting_For_Screenshot:
			_progress += time;
				
			// The file is checked only after 0.5 s. After 10 s the image is abandoned and a
			// text-only status is posted. For example, a file that appears at 1.2 s is posted with
			// the status, and a file that never appears gives a text-only post at 10 s.
			if(_progress > 0.5f)
			{
				string fileName = Path.Combine(Application.persistentDataPath, _screenshotName);
				
				if(File.Exists(fileName) || _progress >= 10)

				{	
					// The handlers are added here and removed in Done. Done is reached only
					// through RequestDidFinish or RequestDidFail.
					Prime31.TwitterManager.requestDidFinishEvent += RequestDidFinish;
					Prime31.TwitterManager.requestDidFailEvent += RequestDidFail;
					
					Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$");
					if(_progress >= 10)
					{
						Prime31.TwitterCombo.postStatusUpdate(_text + " " + _url);
					}
					else
					{
						Prime31.TwitterCombo.postStatusUpdate(_text + " " + _url, fileName);
					}
					
					_state = SocialManagerStates.Posting;
					_progress = 0;
				}
			}
			break;
		// Nothing happens until one of the request callbacks moves the state to Done.
		case SocialManagerStates.Posting:
			break;
		case SocialManagerStates.Done:
			Prime31.TwitterManager.requestDidFinishEvent -= RequestDidFinish;
			Prime31.TwitterManager.requestDidFailEvent -= RequestDidFail;
			HideProgressIndicator();
			_state = SocialManagerStates.Idle;
			_progress = 0.0f;
			RemoveListenForUpdate();
			break;
		}
	}
	
	public void RequestDidFinish(object obj)
	{
		MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("TWEET_SUCCESS_HEADER"), TextManager.GetInstance().GetText("TWEET_SUCCESS_TEXT"), "Tweet", 1f, 3f);
		
		_state = SocialManagerStates.Done;
	}
	
	public void RequestDidFail(string error)
	{
		Debug.Log("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$ " + error);
		MessageBar.instance.AddMessageToQueue(TextManager.GetInstance().GetText("TWEET_FAILED_HEADER"), TextManager.GetInstance().GetText("TWEET_FAILED_TEXT"), "Error", 1f, 3f);
		
		_state = SocialManagerStates.Done;
	}
}
