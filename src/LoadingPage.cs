/*
 * Shows a black full-screen cover and, on its first update, loads text, atlases, fonts and saved
 * game data in one go, then switches to the game page. The loading also wipes saved data left by
 * an older save format and records version markers in PlayerPrefs. HandleUpdate drives everything:
 * LoadResources runs once, guarded by _loaded, and the page change follows in the same frame.
 */
using System;
using UnityEngine;

public class LoadingPage : Page {
	
	private const string _key_first_version_played = "First_version_played";
	private const string _key_last_version_played = "Last_version_played";
	
	private float _time;
	
	private bool _loaded;
	
	public LoadingPage() : base(PageTypes.LoadingPage) {
		FSprite cover = new FSprite(Futile.whiteElement);
		cover.color = Color.black;
		cover.width = Futile.screen.width;
		cover.height = Futile.screen.height;
		AddChild(cover);
		
		FSpacer spacer = new FSpacer(FSpacerType.Horizontal, false);
		spacer.spacing = Defines.GUI_SPACING * 4.0f;
		spacer.UpdatePositions();
		AddChild(spacer);
	}
	
	public override void Destroy() {
		base.Destroy();
	}
	
	private void LoadResources() {
        TextManager.GetInstance();
        if (!HiLow.Settings.instance.language.Equals(string.Empty)) {
            TextManager.GetInstance().LoadLanguage(HiLow.Settings.instance.language);
        }
        
		Futile.atlasManager.LoadAtlas("Atlases/Game");

		FTextParams fTextParams = new FTextParams();
		Futile.atlasManager.LoadFont("Font", "Font", "Atlases/Font", 0.0f, 0.0f, fTextParams);
		Futile.atlasManager.LoadFont("Font_Big", "Font_Big", "Atlases/Font_Big", 0.0f, 0.0f, fTextParams);
        		
		Stats.instance.Load();
        DeckData.instance.Load();
        LocalAchievements.instance.Load();
		
		SoundPlayer.instance.SetVolume("Sound FXs", HiLow.Settings.instance.soundFxOn ? 1.0f : 0.0f);
     
		// A missing key counts as version 0, so a first install also takes the reset branch below;
		// the data loaded above is then overwritten by each Reset and Save.
		int lastVersionPlayed = 0;
		if (PlayerPrefs.HasKey(_key_last_version_played)) {
			lastVersionPlayed = PlayerPrefs.GetInt(_key_last_version_played);
		}
	
		if (lastVersionPlayed < 9) {
			Debug.Log("Data was saved with an older version, starting with a clean slate.");
			Stats.instance.Reset(); Stats.instance.Save();
			DeckData.instance.Reset(); DeckData.instance.Save();
			HiLow.Settings.instance.Reset(); HiLow.Settings.instance.Save();
			FreeGiftManager.instance.Reset(); FreeGiftManager.instance.Save();
		}
		
		// The last-version marker is rewritten on every launch, while the first-version marker is
		// only written once, when it is absent.
		PlayerPrefs.SetInt(_key_last_version_played, 9);
		if (!PlayerPrefs.HasKey(_key_first_version_played)) {
			PlayerPrefs.SetInt(_key_first_version_played, 9);
		}
		PlayerPrefs.Save();
		
		_loaded = true;
	}
	
	public override void HandleUpdate() {
		if (!_loaded) {
			LoadResources();
		}
		
        MessageBar messageBar = MessageBar.instance;
        HiLowMain.stageTransition.AddChild(messageBar);
        
        FreeGiftManager.instance.ClearNotifications();
        
		HiLowMain.instance.GoToPage(PageTypes.GamePage);
	}
}
