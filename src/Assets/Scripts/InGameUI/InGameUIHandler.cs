/*
 * Drives the in-game HUD and its overlay screens: a singleton that is found lazily switches among
 * the in-game, pause and win panels, shows hint text and colour-hint popups, and formats the
 * score, move and timer readouts. The shared animIsPlaying flag is set by the WaitAnim and FadeOut
 * coroutines, and while it is true the pause, resume, home and ribbon handlers ignore clicks. Each
 * ribbon move swaps the close button's listener between ShowUI and HideUI, so the button always
 * does the opposite of the current state. Returning home loads the Home scene additively, then
 * removes this scene's manager, canvases and extra event systems.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class InGameUIHandler : MonoBehaviour 
{

	/// <summary>
	/// Backing field for Instance; Awake sets it, or the getter finds it by scene search on first
	/// access.
	/// </summary>
	private static InGameUIHandler instance = null;

	public GameObject UIEventSystem;
	#region Hint UIs
	public GameObject HintColorPref;
	public GameObject hintTextPref;
	/// <summary>
	/// Popups created by either CreateColorUI overload; DestroyColorUI destroys them and empties
	/// the list.
	/// </summary>
	private List<GameObject> hintColorUIs;
	#endregion

	#region UIs
	public GameObject InGameUI;
	public GameObject PauseUI;
	public GameObject WinUI;
	#endregion

	#region Text
	public RectTransform ruban;
	public Button btn_close;
	public GameObject pnl_button;
	public Text hintText;
	public Text scoreText;
	public Text timerText;
	public Text moveText;
	public Text winScore;
	public Text newRecord;
	public TweenPosition decoWin;
	public TweenPosition imgDeco;
	public RectTransform adfiller;
	#endregion

	#region Image
	public RawImage background;
	public Sprite sp_recto;
	#endregion


	#region Score and Timer
	/// <summary>
	/// ShowUI refuses to open the ribbon until this is true; nothing in this class sets it.
	/// </summary>
	public bool started = false;
	private int _score = 0;
	/// <summary>
	/// Last elapsed time given to UpdateTimer, in seconds; SetScore divides by it to get the time
	/// bonus.
	/// </summary>
	public float _timer = 0;
	#endregion

	/// <summary>
	/// While true, the pause, resume, home and ribbon handlers return at once; WaitAnim holds it
	/// for its delay and FadeOut holds it for the whole scene switch.
	/// </summary>
	public bool animIsPlaying = false;

	public TweenColor img_bg;

	/// <summary>
	/// Returns the registered instance, or else searches the scene for one; it is still null if the
	/// scene has no handler.
	/// </summary>
	public static InGameUIHandler Instance 
	{	
		get 
		{
			if (instance == null) 
			{
				instance = GameObject.FindObjectOfType<InGameUIHandler> ();
			}

			return InGameUIHandler.instance;
		}
	
	}

	public int score 
	{
		get {
			return _score;
		} 
		set {
			// Negative values are clamped, so setting -15 stores 0; the label is refreshed on
			// every set.
			_score=(value<=0)?0:value;
			Instance.UpdateScore(_score);
		}
	}

	void Awake()
	{
		// A later duplicate removes itself, so the first handler stays the singleton.
		if (instance != null && instance != this) 
		{
			Destroy (this);
			Destroy(this.gameObject);
			return;
		}

		instance = this;



		hintColorUIs = new List<GameObject> ();

		//Set UI
		SetMoveUI ();
		// Together with SetMoveUI, this shows or hides the move and timer panels from the saved
		// showMoves and showTime preferences.
		SetTimeUI ();



	}

	public void NewGame()
	{
		PauseUI.SetActive (false);
		WinUI.SetActive (false);
		InGameUI.SetActive (true);

		hintText.gameObject.SetActive (false);
		// Plays the ribbon tween in reverse with its duration set to 0, then restores the stored
		// duration so later ShowUI and HideUI calls animate normally.
		TweenPosition ruban_t = ruban.GetComponent<TweenPosition> ();
		float temp = ruban_t.time;
		ruban_t.time = 0;
		ruban.GetComponent<TweenPosition> ().PlayReverse ();
		ruban_t.time = temp;

		// An x-scale of -1 mirrors the close button while the ribbon is closed; ShowUI sets it
		// back to 1.
		btn_close.transform.localScale = new Vector3 (-1, 1, 1);

		// Clearing the listeners first keeps repeated NewGame calls from stacking ShowUI handlers.
		btn_close.onClick.RemoveAllListeners ();
		btn_close.onClick.AddListener(()=>
			{
				ShowUI();
			});

		SetBackground ();


		InGameUI.GetComponent<CanvasGroupFade>().FadeIn();
	}

	public void UpdateScore(int s)
	{
		scoreText.text = s.ToString ();
	}

	public void UpdateMove(int m){
		moveText.text = m.ToString ();
	}

	public void UpdateTimer(float t){
		// For example, 125.7 is shown as 02:05.
		timerText.text = FormatSeconds (t);
		_timer = t;
	}

	/// <summary>
	/// draw takes priority over emptyDeck; otherwise the moves hint puts i into %1s and of into
	/// %2s, so i=2, of=5 fills "2" and "5".
	/// </summary>
	public void DisplayHint(bool draw, bool emptyDeck, int i=0, int of=0 )
	{
		hintText.gameObject.SetActive (true);
		if (draw)
		{
			hintText.text = TextManager.translate ["res_draw_hint"];
		} 
		else 
		{
			if (emptyDeck) 
			{
				hintText.text = TextManager.translate["res_stock_hint"];
			}
			else
			{
				hintText.text = TextManager.translate ["res_moves_hint"].Replace ("%1s", i.ToString ()).Replace ("%2s", of.ToString ());
			}
		}
		hintText.color = Color.white;
		hintText.GetComponent<GEAnim> ().MoveOut ();
	}

	public void DisplayText(string t)
	{
		hintText.gameObject.SetActive (true);
		hintText.text = t;
		hintText.color = Color.white;
		hintText.GetComponent<GEAnim> ().MoveOut ();
	}
		
	/// <summary>
	/// Clears colour hints and shows the pause panel from alpha 0 with a fade-in, then blocks
	/// further switches for 0.5 s.
	/// </summary>
	public void SwichToPause()
	{

		if (animIsPlaying) 
		{
			return;
		}

		DestroyColorUI ();
		PauseUI.GetComponent<CanvasGroup> ().alpha = 0;
		PluginScript.Instance.track ("Game/Pause/");

		SoundEventManager.I.Play (AudioCollection.I.sfx_menu_clic);

		InGameUI.SetActive (false);
		PauseUI.SetActive(true);

		// The background colour tween has no delay on pause, against 0.6 s when resuming.
		img_bg.delay = 0.0f;
		PauseUI.GetComponent<CanvasGroupFade>().FadeIn();
		imgDeco.PlayReverse ();

		StartCoroutine (WaitAnim (0.5f));
	}

	public void SwitchToInGame()
	{
		
		if (animIsPlaying) 
		{
			return;
		}

		SoundEventManager.I.Play (AudioCollection.I.sfx_menu_clic);
		img_bg.delay = 0.6f;
		PauseUI.GetComponent<CanvasGroupFade> ().FadeOut ();
		imgDeco.Play ();
		// The pause panel is deactivated only after the 0.5 s wait, so its fade-out can play; the
		// in-game panel is shown at once.
		StartCoroutine (WaitAnim (0.5f, PauseUI));
		InGameUI.SetActive (true);
	}


	/// <summary>
	/// Not guarded by animIsPlaying. The final score is computed before the win panel fades in over
	/// the in-game panel.
	/// </summary>
	public void SwitchToWin()
	{
		DestroyColorUI ();
		SetScore ();
		WinUI.SetActive (true);
		WinUI.GetComponent<CanvasGroupFade> ().FadeIn ();
		InGameUI.GetComponent<CanvasGroupFade> ().FadeOut ();
	}

	public void LoadHome()
	{
		if (animIsPlaying) 
		{
			return;
		}

		PluginScript.Instance.hidePub (0);
		//Switch background color here
		if (WinUI.activeSelf) 
		{
			// From the win screen, the background tweens from the current BGColor to a fixed
			// colour and the win decoration reverses; otherwise only the pause panel fades out.
			PluginScript.Instance.track ("Game/Win/BackToHome");

			TweenColor tc = background.GetComponent<TweenColor> ();
			tc.from = Globals.Instance.BGColor;
			tc.to = new Color (198.0f / 255.0f, 1.0f, 86.0f / 255.0f);
			tc.Play ();
			StartCoroutine (FadeOut (WinUI.GetComponent<CanvasGroupFade> ()));

			decoWin.PlayReverse ();

		}
		else 
		{
			PluginScript.Instance.track ("Game/Pause/BackToHome");
			StartCoroutine (FadeOut (PauseUI.GetComponent<CanvasGroupFade> ()));
		}

		SoundEventManager.I.Play (AudioCollection.I.sfx_menu_clic);
	}

	/// <summary>
	/// MainEventSystem is renamed to "e" before Home loads, so the name check below keeps the Home
	/// scene's own MainEventSystem and drops this one.
	/// </summary>
	IEnumerator FadeOut(CanvasGroupFade ui)
	{
		float before = Time.timeSinceLevelLoad;

		animIsPlaying = true;
		SoundEventManager.I.Play (AudioCollection.I.sfx_menu_back);
		Destroy (GameObject.Find ("GameManager"));

		ui.FadeOut();
		GameObject.Find ("MainEventSystem").name = "e";
		yield return Application.LoadLevelAdditiveAsync ("Home");
		Destroy (GameObject.Find ("img_pBackground"));
		float after = Time.timeSinceLevelLoad;

		// Pads the transition to at least 1 s: a load taking 0.3 s hides HomeUI at alpha 0 and
		// waits 0.7 s before PlayFadeHome.
		if (after - before < 1) {
			FindObjectOfType<MainHome> ().HomeUI.GetComponent<CanvasGroup> ().alpha = 0;
			yield return new WaitForSeconds (1.0f - (after-before));
		}

		FindObjectOfType<MainHome> ().PlayFadeHome ();

		// When several exist, every EventSystem not named MainEventSystem is destroyed
		// immediately, the renamed one included, so EventSystem.current can point at the one left.
		EventSystem[] es = FindObjectsOfType<EventSystem> ();
		if (es.Length > 1) {
			foreach (EventSystem e in es) {
				if (e.name != "MainEventSystem") 
				{
					DestroyImmediate (e.gameObject);
				}
			}
		}
		EventSystem.current = GameObject.FindObjectOfType<EventSystem>();

		animIsPlaying = false;

		Destroy (GameObject.Find ("Canvas_UIs"));
		Destroy (GameObject.Find ("Canvas_Background"));

	}

	public float GetMargin()
	{
		// Height of adfiller plus a fixed 55 units; a 100-unit filler gives 155.
		return adfiller.rect.height + 55.0f;
	}

	#region For statistics
	public void DisplayStats()
	{
		DestroyColorUI ();

		StartCoroutine (waitForStats ());
	}

	/// <summary>
	/// The in-game panel is handed to the Statistics scene as toHide and is hidden only after that
	/// scene has loaded.
	/// </summary>
	IEnumerator waitForStats()
	{
		yield return Application.LoadLevelAdditiveAsync ("Statistics");
		FindObjectOfType<StatisticScript> ().toHide = InGameUI;
		InGameUI.SetActive (false);
	}
	#endregion

	#region For Settings
	public void DisplaySettings()
	{
		SoundEventManager.I.Play (AudioCollection.I.sfx_menu_clic);
		StartCoroutine (waitForSettings ());
	}

	/// <summary>
	/// After Settings loads, it receives the in-game panel to restore and MainScript is marked
	/// paused before the panel is hidden.
	/// </summary>
	IEnumerator waitForSettings()
	{
		PluginScript.Instance.track ("Game/Settings/");
		yield return Application.LoadLevelAdditiveAsync ("Settings");
		FindObjectOfType<SettingsScript> ().toHide = InGameUI;
		FindObjectOfType<MainScript> ().paused = true;
		InGameUI.SetActive (false);

	}
	#endregion

	#region Utils
	/// <summary>
	/// Works in hundredths and truncates: 125.678 becomes 12567, minutes are 12567/6000 = 2,
	/// seconds are (12567%6000)/100 = 5 and hundredths 67, which gives 02:05 or 02:05.67.
	/// </summary>
	private string FormatSeconds (float elapsed, bool withMilisec = false)   
	{
		int oldElapsed = (int)(elapsed*100);
		int minutes = oldElapsed / (60 * 100);
		int secs = (oldElapsed % (60 * 100)) / 100;

		if(withMilisec)
			return System.String.Format("{0:00}:{1:00}.{2:00}", minutes, secs, oldElapsed%100);
		else
			return System.String.Format("{0:00}:{1:00}", minutes, secs);
		
	}
	#endregion

	#region Show Hide UI
	public void ShowUI()
	{
		// Opening the ribbon requires a started game; closing it through HideUI does not.
		if (animIsPlaying || !started)
			return;
		
		SoundEventManager.I.Play (AudioCollection.I.sfx_menu_clic);
		StartCoroutine (WaitAnim (0.5f));
		ruban.GetComponent<TweenPosition>().Play();
		btn_close.transform.localScale = Vector3.one;

		btn_close.onClick.RemoveAllListeners ();
		// The button now closes the ribbon; HideUI swaps it back to ShowUI.
		btn_close.onClick.AddListener(()=>
			{
				HideUI();
			});
	}

	public void HideUI()
	{
		if (animIsPlaying) 
		{
			return;
		}

		SoundEventManager.I.Play (AudioCollection.I.sfx_menu_clic);
		StartCoroutine (WaitAnim (0.5f));
		ruban.GetComponent<TweenPosition>().PlayReverse();
		btn_close.transform.localScale = new Vector3 (-1, 1, 1);

		btn_close.onClick.RemoveAllListeners ();
		btn_close.onClick.AddListener(()=>
			{
				ShowUI();
			});
	}
	#endregion

	#region Set UIs
	public void SetBackground()
	{
		background.color = Globals.Instance.BGColor;
	}

	public void SetMoveUI()
	{
		moveText.transform.parent.gameObject.SetActive (Globals.Instance.showMoves.val);
	}

	public void SetTimeUI()
	{
		timerText.transform.parent.gameObject.SetActive (Globals.Instance.showTime.val);
	}
	#endregion

	#region Create and Destroy Color UI
	/// <summary>
	/// Builds one popup at world position pos with one text row per hint, placed first among this
	/// object's children. With altColor, rows alternate red and black and start black when
	/// startingColor is Diamond or Heart, so Heart gives black, red, black; without it, every row
	/// is black and startingColor is ignored.
	/// </summary>
	public void CreateColorUI(Vector3 pos, List<string> hints, CardScript.eColor startingColor = CardScript.eColor.Heart, bool altColor = false)
	{
		GameObject hint = Instantiate (HintColorPref);
		hint.transform.SetParent (transform);
		hint.transform.position = pos;
		hint.transform.localScale = Vector3.one;
		hint.transform.SetAsFirstSibling ();

		GameObject temp;
		int startColor = 0;
		if (altColor) 
		{
			if (startingColor == CardScript.eColor.Diamond || startingColor == CardScript.eColor.Heart) 
			{
				startColor = 1;
			}
			else 
			{
				startColor = 0;
			}
		}
		foreach (string s in hints) 
		{
			temp = Instantiate (hintTextPref);
			temp.transform.SetParent (hint.transform);
			Text temp_Text = temp.GetComponentInChildren<Text> ();

			if (hints.IndexOf (s) == hints.Count - 1) {
				//it's the last one
				temp.GetComponent<Image> ().sprite = sp_recto;
			}

			temp.transform.localScale = Vector3.one;
			temp_Text.text = s;

			if(altColor)
			{
				temp_Text.color = (startColor == 0)?Color.red:Color.black;
				startColor=((startColor==0)?1:0);
			}
			else
			{
				temp_Text.color = Color.black;
			}

		}

		hintColorUIs.Add (hint);

	}

	/// <summary>
	/// Destroys the popups from last to first, then empties the list; an empty list does nothing.
	/// </summary>
	public void DestroyColorUI()
	{
		if (hintColorUIs.Count > 0) 
		{
			for (int i = hintColorUIs.Count - 1; i >= 0; --i) 
			{
				Destroy (hintColorUIs [i]);
			}

			hintColorUIs.Clear ();
		}
	}
	#endregion

	#region Create and Destroy Color UI
	/// <summary>
	/// Clears the tracked list without destroying what it held, so DestroyColorUI afterwards
	/// reaches only this new popup; the copy of prefab is stretched over anchors amin to amax with
	/// zero offsets.
	/// </summary>
	public void CreateColorUI(GameObject prefab, Vector2 amin, Vector2 amax)
	{
		hintColorUIs.Clear ();
		GameObject pref = Instantiate (prefab);
		RectTransform pref_rt = pref.GetComponent<RectTransform> ();
		pref_rt.SetParent (transform);
		pref_rt.localScale = Vector3.one;

		pref_rt.anchorMin = amin;
		pref_rt.anchorMax = amax;
		pref_rt.anchoredPosition = Vector2.zero;
		pref_rt.offsetMin = Vector2.zero;
		pref_rt.offsetMax = Vector2.zero;

		hintColorUIs.Add (pref);
	}
	#endregion

	#region Coroutine
	/// <summary>
	/// Keeps animIsPlaying true for s seconds, then deactivates g if one is given. Overlapping runs
	/// each reset the flag when they end.
	/// </summary>
	IEnumerator WaitAnim(float s, GameObject g = null)
	{
		animIsPlaying = true;
		yield return new WaitForSeconds (s);
		animIsPlaying = false;

		if (g != null) {
			g.SetActive (false);
		}
	}
	#endregion

	#region Set Score
	/// <summary>
	/// The win total is the running score plus a bonus of ceil(700000 / _timer): a score of 500
	/// after 140 s gives 500 + 5000 = 5500. The score label animates the bonus only when the game
	/// lasted over 30 s.
	/// </summary>
	void SetScore()
	{
		if (_timer > 30) 
		{
			scoreText.GetComponent<TextIncrementAnim> ().StartAnim (Mathf.CeilToInt (700000.0f / _timer));
		}


		int tempScore = _score + Mathf.CeilToInt (700000.0f / _timer);

		//Update global best score
		if (Globals.Instance.globalBestScore.val < tempScore || Globals.Instance.globalBestScore.val == 0) {
			// A stored best of 0 counts as unset, so any total replaces it; the same rule applies
			// to the per-rule scores below.
			Globals.Instance.globalBestScore.val = tempScore;
		}
		//Update specific best score
		if (Globals.Instance.alternativeRule.val) {

			if (Globals.Instance.score3D.val < tempScore || Globals.Instance.score3D.val == 0) {
				Globals.Instance.score3D.val = tempScore;
			}
		} else {

			if (Globals.Instance.score1D.val < tempScore || Globals.Instance.score1D.val == 0) {
				Globals.Instance.score1D.val = tempScore;
			}
		}

		newRecord.enabled = false;
		// The total goes into the %2s slot of res_score, and the result is uppercased.
		winScore.text = TextManager.translate ["res_score"].Replace ("%2s", tempScore.ToString ()).ToUpper ();
		// bestScore is indexed 1 under the alternative rule and 0 otherwise; newRecord shows only
		// when that entry is beaten or still 0.
		int ruleCode = Globals.Instance.alternativeRule.val ? 1 : 0;

		if (Globals.Instance.bestScore [ruleCode] < tempScore || Globals.Instance.bestScore [ruleCode] == 0) 
		{
			Globals.Instance.bestScore [ruleCode] = tempScore;

			newRecord.enabled = true;
		}
	}
	#endregion

}
