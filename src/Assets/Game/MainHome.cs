/*
 * Runs the home menu: it fades between a home, a modes, a quit and a play-services panel, loads
 * the Settings and Game scenes additively on top of the current scene, and keeps the sign-in
 * widgets in step with the game-services state. Start schedules a next-day notice, prepares the
 * panels, counts home visits for a rating prompt and subscribes to sign-in events that OnDestroy
 * removes. The shared flags animIsPlaying and _switchLocked, checked through CanSwitch, block
 * further navigation while a transition or the click sound is running. CurrentUI and PreviousUI
 * form a one-step history that Back walks.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using AndroidPlugin;
using System;


public class MainHome : MonoBehaviour {

	public GameObject HomeUI;
	public GameObject ModesUI;
	public GameObject QuitUI;

	public GameObject PlayServicesUI;

	public GameObject card1;
	public GameObject card2;
	public GameObject HomeDeco;

	/// <summary>
	/// LoadGameBoard sets the target colour of this tween to Globals.Instance.BGColor before
	/// playing it.
	/// </summary>
	public TweenColor tc_background;

	//UI
	[achievment] public string FacebookAchievement;
	[achievment] public string MoreGamesAchievement;
	[achievment] public string ShareAchievement;
	[achievment] public string NewsLetterAchiev;

	/// <summary>
	/// SwitchScreen, WaitForSettingsToLoad, FadeInHome and LoadGameBoard set this to true and clear
	/// it when they end. Back sets it when closing a mode sub-panel. While it is true, CanSwitch
	/// returns false and the Load* methods return early.
	/// </summary>
	public bool animIsPlaying = false;
	
	public string PromoTrack;
	public string PromoLink;

	/// <summary>
	/// CurrentUI is the panel on screen and PreviousUI is where Back goes next. Home and Quit are
	/// kept as each other's previous panel.
	/// </summary>
	private GameObject CurrentUI;
	private GameObject PreviousUI;
    
	public GameObject continueButton;
	public GameObject calendarPanel;
    public ModeScreenAnimation modeScreenAnimator;
    public int currentDay;

	public Sprite spConnected, spNotConnected, spIosGamecenter;
	public Image icnGameCenter;
	public Button btnAchievement;
	public Button btnLeaderboard;
	public Button btnConnexion;

	void Start () {
		if(!Core.IsAmazon()) PluginScript.Instance.showPromo();
		Input.multiTouchEnabled = false;
		
		if (Globals.Instance.sendNotif.val)
		{
			System.DateTime now = System.DateTime.Now;
			System.DateTime tomorrow = now.AddDays(1);
			// Takes noon of the next calendar day. At 15:30 the delay is 20.5 h, and at 09:00 it
			// is 27 h, so the notice is never due on the same day.
			tomorrow = new System.DateTime(tomorrow.Year,tomorrow.Month,tomorrow.Day,12,0,0);
			System.TimeSpan ts = tomorrow-now;
			Alerts.add(Alerts.currentTimeMillis()+(long)ts.TotalMilliseconds, TextManager.translate["app_name"], TextManager.translate["res_notif_daily"], "Notif/DailyTable");
		}
		
		PluginScript.Instance.track("Home/");				
		AudioListener.volume = Globals.Instance.playSounds.val ? 1:0;
		// DateTime(1,1,1) is the default DateTime value, so the install date is recorded only
		// while it is still unset.
		if(Globals.Instance.dayInstall.val == new DateTime(1, 1, 1)) {
			Globals.Instance.dayInstall.val = DateTime.Now;
		}

        // FindObjectOfType only returns components on active objects, so both panels are switched
        // on just long enough for the calendar to be set, and then everything except HomeUI is
        // hidden.
        PlayServicesUI.SetActive(true);
        ModesUI.SetActive(true);
        FindObjectOfType<CalendarScript>().Set();
        PlayServicesUI.SetActive(false);
        ModesUI.SetActive(false);
		QuitUI.SetActive(false);
		HomeUI.SetActive(true);
		
		CurrentUI = HomeUI;
		// Back from the home panel leads to the quit panel.
		PreviousUI = QuitUI;

		StartCoroutine(InitSettings());
		
		// A rating prompt is shown at most once per alreadyAsked reset. Starting from 0, each
		// visit raises askHome by one until it passes 4, so the sixth counted visit shows the
		// prompt and resets the count to 0.
		if(!Globals.Instance.alreadyAsked) {
			if(Globals.Instance.showAsk4Rate.val == true && Globals.Instance.askHome.val > 4) {
				GameObject tmpGO = Instantiate(Globals.Instance.askPrefab);
				tmpGO.transform.SetParent(transform);
				RectTransform tmpRT = tmpGO.GetComponent<RectTransform>();
				// Zero offsets and anchors from 0 to 1 make the prompt stretch over the whole
				// parent rect.
				tmpRT.anchorMin = Vector2.zero;
				tmpRT.anchorMax = Vector2.one;
				tmpRT.anchoredPosition = Vector2.zero;
				tmpRT.localScale = Vector3.one;
				tmpRT.offsetMin = Vector2.zero;
				tmpRT.offsetMax = Vector2.zero;
				Globals.Instance.askHome.val = 0;
				Globals.Instance.alreadyAsked = true;
			}
			else {
				Globals.Instance.askHome.val++;
				Globals.Instance.alreadyAsked = true;
			}
		}
				
		// These handlers must be removed in OnDestroy, or the events would keep calling UpdateGPGS
		// on a destroyed instance.
		CollectionEventManager.eventGameServices_onSignInSucceeded += UpdateGPGS;
		CollectionEventManager.eventGameServices_onSignInCanceled  += UpdateGPGS;
		CollectionEventManager.eventGameServices_onSignInFailed    += UpdateGPGS;

		// The flag is cleared before signIn, so the automatic sign-in is tried only on the first
		// launch where it is set.
		if(Globals.Instance.firstLoginPref.val && !Core.IsAmazon()) {
			Globals.Instance.firstLoginPref.val = false;
			GameServices.signIn ();
		}
		
        PlayServicesUI.SetActive(true);
        PlayServicesUI.SetActive(false);
		
		UpdateGPGS ();
	}
	void OnDestroy() {
		CollectionEventManager.eventGameServices_onSignInSucceeded -= UpdateGPGS;
		CollectionEventManager.eventGameServices_onSignInCanceled  -= UpdateGPGS;
		CollectionEventManager.eventGameServices_onSignInFailed    -= UpdateGPGS;
	}
	
	/// <summary>
	/// Raises the main camera to depth 90 and loads the Settings scene additively. It gives
	/// SettingsScript the current panel and turns off the settings camera. After 0.05 s it destroys
	/// the SettingsScene root, and after one more second it puts the camera back to depth 1.
	/// </summary>
	IEnumerator InitSettings() {
		Camera.main.depth = 90;

		yield return Application.LoadLevelAdditiveAsync("Settings");
		
		FindObjectOfType<SettingsScript>().toHide = CurrentUI;
		GameObject.Find("SettingsCamera").SetActive(false);
		
		yield return new WaitForSeconds(0.05f);
		
		DestroyImmediate(GameObject.Find("SettingsScene"));

		yield return new WaitForSeconds(1);
		Camera.main.depth = 1;
	}
	
	void Update () {
		// The Escape key is also the Android back button, so it runs the same path as the
		// on-screen back control.
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Back();
		}
	}

	public void GoToModeUI() {
		// The tracking call comes before the CanSwitch check, so the event is logged even when the
		// switch is refused.
		PluginScript.Instance.track("Home/Modes");
		if(!CanSwitch())
			return;

		PluginScript.Instance.showPub (0,0,0);
		
		PreviousUI = CurrentUI;
		CurrentUI = ModesUI;

 		// Continue is offered only when a saved game exists.
 		continueButton.SetActive(Globals.Instance.gameSaved.val);

		StartCoroutine(SwitchScreen(HomeUI, ModesUI));
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);
	}
	
	public void GoToQuit() {
		PluginScript.Instance.track("Home/Quit");
		if(!CanSwitch())
			return;

		PluginScript.Instance.showPub (0,0,0);
		
		PreviousUI = CurrentUI;
		CurrentUI = QuitUI;
		
		StartCoroutine(SwitchScreen(HomeUI, QuitUI));
	}
	
	/// <summary>
	/// Unlike the other screen changes, this one logs no event and shows no ad.
	/// </summary>
	public void GoToPlayServices() {
		if(!CanSwitch())
			return;
		
		PreviousUI = CurrentUI;
		CurrentUI = PlayServicesUI;
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);
		
		StartCoroutine(SwitchScreen(HomeUI, PlayServicesUI));
		
	}

	#region SETTINGS
	public void DisplaySettings() {
		PluginScript.Instance.track("Home/Settings");
		if(!CanSwitch())
			return;
		
		PluginScript.Instance.showPub(0,0,0);

		StartCoroutine(WaitForSettingsToLoad());
		
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);
	}
	
	/// <summary>
	/// The 0.5 s wait lets the home fade and card rotation finish before Settings loads. Settings
	/// gets CurrentUI as the panel to hide, and that panel is then turned off.
	/// </summary>
	IEnumerator WaitForSettingsToLoad() {
		animIsPlaying = true;

		HomeUI.GetComponent<CanvasGroupFade>().FadeOut();
		card1.GetComponent<TweenRotation>().Play();
		card2.GetComponent<TweenRotation>().Play();
		
		yield return new WaitForSeconds(0.5f);
		
		yield return Application.LoadLevelAdditiveAsync("Settings");
		FindObjectOfType<SettingsScript>().toHide = CurrentUI;
		CurrentUI.SetActive(false);
		
		animIsPlaying = false;		
	}
	
	/// <summary>
	/// FadeInHome reverses WaitForSettingsToLoad: it turns HomeUI back on, fades it in and plays
	/// the card rotations in reverse.
	/// </summary>
	public void PlayFadeHome() {
		StartCoroutine(FadeInHome());
	}
	
	public IEnumerator FadeInHome() {
		animIsPlaying = true;
		
		HomeUI.SetActive (true);
		HomeUI.GetComponent<CanvasGroupFade>().FadeIn();
		card1.GetComponent<TweenRotation>().PlayReverse();
		card2.GetComponent<TweenRotation>().PlayReverse();
		
		yield return new WaitForSeconds(.5f);
		animIsPlaying=false;
	}
	#endregion

	#region BACK
	/// <summary>
	/// Back is tried in priority order: an open Statistics scene, an open Settings scene, the
	/// calendar panel, the daily or normal sub-panel of the modes screen, and only then a switch to
	/// PreviousUI.
	/// </summary>
	public void Back() {
		if(!CanSwitch())
			return;
		
		if(GameObject.Find("StatScene")) {
			FindObjectOfType<StatisticScript>().Back();
		}
		else if(GameObject.Find("SettingsScene")) {
			FindObjectOfType<SettingsScript>().Back();
		}
		else {
			SoundEventManager.I.Play(AudioCollection.I.sfx_menu_back, 0);
            if (ModesUI.activeSelf)
            {
                if (calendarPanel.activeSelf)
                {
                    calendarPanel.SetActive(false);
                    return;
                }
                else if (modeScreenAnimator.pnl_Daily.activeSelf)
                {
                    modeScreenAnimator.FromDailyToButton();
                    animIsPlaying = true;
					return;
                }
				else if (modeScreenAnimator.pnl_Normal.activeSelf)
				{
					modeScreenAnimator.FromNormalToButton();
					animIsPlaying = true;
					return;
				}
            }


			// The coroutine takes the panels as they are at this call, so updating the history
			// afterwards is safe. For example, Home → Modes and then Back gives Modes → Home, with
			// Current set to Home and Previous to Quit. Another Back goes to Quit, with Previous
			// set to Home.
			StartCoroutine(SwitchScreen(CurrentUI, PreviousUI));
			
			if(CurrentUI == QuitUI) {
				PluginScript.Instance.track("Home/QuitNo");
			}
			
			CurrentUI = PreviousUI;
			if(CurrentUI.Equals(HomeUI)) {
				PreviousUI = QuitUI;
			}
			if(CurrentUI.Equals(QuitUI)) {
				PreviousUI = HomeUI;
			}
		}
	}
	#endregion
	
	#region START
	/// <summary>
	/// Starting a new game while a save exists resets the gameInARow counter to 0. Clearing
	/// loadSavedGame and isDailyChallenge makes the Game scene start a fresh regular game.
	/// </summary>
	void PlayButton() {
		
		if(Globals.Instance.gameSaved.val)
			Globals.Instance.gameInARow.val = 0;
		
		Globals.Instance.loadSavedGame = false;
		Globals.Instance.isDailyChallenge = false;
		
		StartCoroutine(LoadGameBoard());
	}
	
	public void QuitApp() {
		PluginScript.Instance.track("Home/Quit/Yes");

		// Application.Quit is passed as the callback of the click sound instead of being called
		// directly.
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
			Application.Quit();
		}, 0);
	}
	
	public void LoadSavedGame() {
		if(animIsPlaying)
			return;
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);
		
		Globals.Instance.loadSavedGame = true;
		
		PluginScript.Instance.track("Game/LoadGame");
		StartCoroutine(LoadGameBoard());
	}
	
	public void OpenNormalPanel() {
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);
		modeScreenAnimator.FromButtonToNormal();
	}
	
	/// <summary>
	/// LoadEasy, LoadNormal, LoadHard and LoadExtrem differ only in the difficulty and tracking
	/// label. LoadExtrem maps to eDifficulty.Expert. Each one then goes through PlayButton.
	/// </summary>
	public void LoadEasy() {
		if(animIsPlaying)
			return;

		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);

		Globals.Instance.currentDiff = Globals.eDifficulty.Easy;

		PluginScript.Instance.track("Game/Start/Easy");
		PlayButton();
	}
	public void LoadNormal() {
		if(animIsPlaying)
			return;

		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);

		Globals.Instance.currentDiff = Globals.eDifficulty.Medium;

		PluginScript.Instance.track("Game/Start/Medium");
		PlayButton();
	}
	public void LoadHard() {
		if(animIsPlaying)
			return;

		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);

		Globals.Instance.currentDiff = Globals.eDifficulty.Hard;

		PluginScript.Instance.track("Game/Start/Hard");
		PlayButton();
	}
	public void LoadExtrem() {
		if(animIsPlaying)
			return;

		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);

		Globals.Instance.currentDiff = Globals.eDifficulty.Expert;

		PluginScript.Instance.track("Game/Start/Extreme");
		PlayButton();
	}
	
	public void OpenDailyChallengePanel() 
	{
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);
		modeScreenAnimator.FromButtonToDaily();
	}
	
	/// <summary>
	/// i is stored as the selected day. This path does not run PlayButton, so it sets
	/// isDailyChallenge itself and leaves loadSavedGame as it was.
	/// </summary>
	public void LoadDailyChallenge(int i) {

		if(animIsPlaying)
			return;
		
		if(Globals.Instance.gameSaved.val)
			Globals.Instance.gameInARow.val = 0;
		
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0);
		
		Globals.Instance.isDailyChallenge = true;
		Globals.Instance.selectedDay = i;
		
		PluginScript.Instance.track("Game/Start/Daily");
		
		StartCoroutine(LoadGameBoard());
	}
	#endregion
	
	#region BUTTON
	/// <summary>
	/// GetComponentInChildren skips inactive objects by default, so the panel is switched on while
	/// the label is read and then restored to its earlier active state. Achievement and leaderboard
	/// buttons are shown only when signed in.
	/// </summary>
	public void UpdateGPGS () {
		if(Core.IsAmazon()) return;

		bool wasActive = false;
		if(PlayServicesUI.activeSelf)
			wasActive = true;

		PlayServicesUI.SetActive(true);
		
		if(GameServices.isSignedIn()) {
			icnGameCenter.sprite = spConnected;
            btnAchievement.gameObject.SetActive(true);
            btnLeaderboard.gameObject.SetActive(true);

			btnConnexion.GetComponentInChildren<Text>().text = TextManager.translate["res_google_disconnect"].ToUpper();
		}
		else {
			icnGameCenter.sprite = spNotConnected;
            btnAchievement.gameObject.SetActive(false);
            btnLeaderboard.gameObject.SetActive(false);
			
			btnConnexion.GetComponentInChildren<Text>().text = TextManager.translate["res_google_connect"].ToUpper();
		}

		PlayServicesUI.SetActive(wasActive);
	}
	
	public void ConnectButton() {
		// Signing in is reflected through the event handlers subscribed in Start. Signing out
		// calls UpdateGPGS directly inside the same sound callback.
		if(!GameServices.isSignedIn()) {
			SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
				GameServices.signIn();
			}, 0);
			PluginScript.Instance.track("Home/SignInGPGS");
			
		} else {
			SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
				GameServices.signOut();
				UpdateGPGS();
			}, 0);
			PluginScript.Instance.track("Home/SignOutGPGS");
		}
	}
	
	public void ShowAchievs() {
		
		if(!CanSwitch())
			return;
		
		PluginScript.Instance.track("Home/ShowAchievements");
		
		// When not signed in, the button starts a sign-in instead of opening the achievements.
		if(!GameServices.isSignedIn()) {
			SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
				GameServices.signIn();
			}, 0);
			return;
		} else {
			SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
				PluginScript.Instance.showAchievements();
			}, 0);
		}
	}
	public void ShowLeaderboards() {
		
		if(!CanSwitch())
			return;
		
		PluginScript.Instance.track("Home/ShowLeaderboards");
		
		if(!GameServices.isSignedIn()) {
			SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
				GameServices.signIn ();
			}, 0);
			return;
		} else {
			SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
				PluginScript.Instance.showLeaderboards();
			}, 0);
		}
	}

	public bool CanSwitch() {
		// Navigation is refused while a transition runs, while the menu click sound is still
		// playing, or during the short SetSwitch lock.
		return !(animIsPlaying||SoundEventManager.I.findcfg(AudioCollection.I.sfx_menu_clic).isPlaying||_switchLocked);
	}

	/// <summary>
	/// Only MoreGames sets this lock, which blocks CanSwitch for 0.15 s.
	/// </summary>
	bool _switchLocked = false;
	IEnumerator SetSwitch() {
		_switchLocked = true;
		yield return new WaitForSeconds(0.15f);
		_switchLocked = false;
	}

	public void MoreGames() {
		
		if(!CanSwitch())
			return;

		StartCoroutine(SetSwitch());

		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
			PluginScript.Instance.track("Home/MoreGames");
			PluginScript.Instance.submitAchievement(MoreGamesAchievement);
			PluginScript.Instance.showMoreGames();
		}, 0);
	}
	public void OtherGames() {
		
		if(!CanSwitch())
			return;

		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
			PluginScript.Instance.track("Home/OtherGames");
			PluginScript.Instance.submitAchievement(MoreGamesAchievement);
			PluginScript.Instance.showOtherGames();
		}, 0);
	}
	public void ShowFacebook() {
		
		if(!CanSwitch())
			return;
		
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
			PluginScript.Instance.track("Home/Facebook");
			PluginScript.Instance.submitAchievement(FacebookAchievement);
			PluginScript.Instance.showMagmaFacebook();
		}, 0);
	}

	public void NewsLetter() {
		
		if(!CanSwitch())
			return;
		
		// The text after the last '.' of the package name becomes the source value, so "a.b.c"
		// gives "c". A name with no dot gives index -1 + 1 = 0, so the whole name is used.
		string sourceStr = PluginScript.Instance.getPName();
		
		string url = "http://m.gamestudio.example/redir.aspx?quid=nl&os=Android&source=" + sourceStr.Substring(sourceStr.LastIndexOf(".") + 1);
		
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
			Application.OpenURL(url);
			if(NewsLetterAchiev != string.Empty)
				PluginScript.Instance.submitAchievement(NewsLetterAchiev);
		}, 0);
	}

	public void Share() {

		if(!CanSwitch())
			return;

		string link = PluginScript.Instance.googlshare;
		string share = TextManager.translate["res_share"];
		string subject = TextManager.translate["share_subject"];
		string title = TextManager.translate["share_title"];
		
		// "%1s" is replaced with the localized app name in all three texts, and "%2s" is replaced
		// with the share link in the message only.
		share = share.Replace("%1s", TextManager.translate["app_name"]);
		share = share.Replace("%2s", link);
		
		subject = subject.Replace("%1s", TextManager.translate["app_name"]);
		title = title.Replace("%1s", TextManager.translate["app_name"]);
		
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
			PluginScript.Instance.track("Home/Share");
			PluginScript.Instance.submitAchievement(ShareAchievement);
			PluginScript.Instance.share(share, subject, title, link);
		}, 0);
	}
	
	public void AppOfTheDay() {
		
		if(!CanSwitch())
			return;

		PluginScript.Instance.track("Home/AppOfDay");
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
			AppOfTheDayU5.Instance.Clicked();
		}, 0);
		
	}
	
	/// <summary>
	/// This is not gated by CanSwitch and plays no click sound.
	/// </summary>
	public void CrossPromo() {
		PluginScript.Instance.track(PromoTrack);
		Application.OpenURL(PromoLink);
	}

	#endregion

	#region Animation

	/// <summary>
	/// The sequence takes about 1 s: 0.5 s to fade out fromUI, then 0.5 s to fade in toUI. The ad
	/// is hidden when going to HomeUI and shown for any other target. Alpha is set to 0 before
	/// FadeIn so the new panel does not appear at full opacity first.
	/// </summary>
	IEnumerator SwitchScreen(GameObject fromUI, GameObject toUI) {
		animIsPlaying = true;

		if (toUI == HomeUI)
			PluginScript.Instance.hidePub(0);
			
		fromUI.GetComponent<CanvasGroupFade>().FadeOut();
		if(fromUI == HomeUI) {
			card1.GetComponent<TweenRotation>().Play();
			card2.GetComponent<TweenRotation>().Play();
		}
		yield return new WaitForSeconds(.5f);
		fromUI.SetActive(false);
		
		toUI.SetActive(true);

		toUI.GetComponent<CanvasGroup>().alpha = 0;

		if(toUI != HomeUI)
			PluginScript.Instance.showPub(0,0,0);

		toUI.GetComponent<CanvasGroupFade>().FadeIn();
		if(fromUI == HomeUI) {
			card1.GetComponent<TweenColor>().PlayReverse();
			card1.GetComponent<TweenRotation>().PlayReverse();
			card2.GetComponent<TweenColor>().PlayReverse();
			card2.GetComponent<TweenRotation>().PlayReverse();
		}
		yield return new WaitForSeconds(.5f);
		animIsPlaying=false;
	}
	
	IEnumerator LoadGameBoard() {
		// The board load is held to at least 2.5 s. For example, with t = 10.0 and s = 11.2, the
		// wait is a further 1.3 s.
		float t = Time.timeSinceLevelLoad;
		animIsPlaying=true;

		modeScreenAnimator.Close();

		tc_background.to = Globals.Instance.BGColor;
		tc_background.Play();

		HomeDeco.GetComponent<TweenPosition>().Play();
		ModesUI.GetComponent<CanvasGroupFade>().FadeOut();

		yield return Application.LoadLevelAdditiveAsync("Game");
		// Waits for MainScript in the newly loaded Game scene to report that its UI is ready.
		yield return StartCoroutine(FindObjectOfType<MainScript>().WaitForUIToLoad());

		float s = Time.timeSinceLevelLoad;

		if((s - t) < 2.5f) {
			yield return new WaitForSeconds(2.5f - (s-t));
		}

		// Destroying this object ends the home menu and runs OnDestroy, which unsubscribes the
		// sign-in handlers.
		Destroy(gameObject);
		
	}
	#endregion
}
