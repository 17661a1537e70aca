/*
 * Exercises the home screen the way a player does: panels and Escape, the daily calendar, settings
 * carried into a game, statistics, the rating prompt, play services and outside links.
 * Host.Start(folder) restarts on saved data, so values written into Globals between two starts
 * show how the home screen applies them at load. Plugin effects are checked through the strings
 * recorded in PluginScript.Instance.calls, and opened links through EngineHost.lastOpenedUrl.
 */
using System;
using System.Globalization;
using System.Linq;
using AndroidPlugin;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

// The home screen, played as the player does.
public class HomeTests
{
	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	/// <summary>
	/// The same year-month-day digits as selectedDay, kept as an int.
	/// </summary>
	static int Key(DateTime d) { return d.Day + d.Month * 100 + d.Year * 10000; }

	/// <summary>
	/// The en-US year-month pattern in capitals, matching the calendar's month header.
	/// </summary>
	static string Month(DateTime d) { return string.Format(new CultureInfo("en-US"), "{0:y}", d).ToUpper(); }

	// The cards of the board, deck by deck.
	static string Deal()
	{
		Klondike k = Find<Klondike>();
		// Pile and stock card names, with "|" between decks and "," between cards, so two deals
		// compare as one string.
		return string.Join("|", k.gameDecks.Cast<AbstractDeck>().Concat(k.drawDecks).Select(d => string.Join(",", d.cards.Select(c => c.name))));
	}

	// A player who installed the game two months ago.
	static void StartInstalledEarlier()
	{
		string folder = Host.Start();
		// Two months back gives the calendar past months and days to move through.
		Globals.Instance.dayInstall.val = DateTime.Now.AddMonths(-2);
		Host.Start(folder);
	}

	static void OpenDaily()
	{
		Host.Do("call MainHome.GoToModeUI", "wait 1", "call MainHome.OpenDailyChallengePanel", "wait 1");
	}

	[Fact]
	public void StartAppliesSettingsAndKeepsVisits()
	{
		string folder = Host.Start();
		Globals g = Globals.Instance;
		// A first start turns every option on except the alternative rule, signs in and schedules
		// one notification.
		Assert.True(g.playSounds.val && g.showMoves.val && g.showTime.val && g.showAsk4Rate.val && g.sendNotif.val);
		Assert.False(g.alternativeRule.val);
		Assert.True(GameServices.isSignedIn());
		Assert.Single(Alerts.scheduled);
		Assert.Equal(DateTime.Now.Date, Globals.Instance.dayInstall.val.Date);
		Assert.Equal(Key(DateTime.Now), Globals.Instance.selectedDay);
		Assert.Null(GameObject.Find("SettingsScene"));
		Assert.Null(Find<Ask4RateScript>());

		Globals.Instance.backgroundColorInt.val = 2;
		Globals.Instance.cardBack.val = 3;
		Globals.Instance.playSounds.val = false;
		Globals.Instance.sendNotif.val = false;
		Globals.Instance.askHome.val = 5;
		// The restart applies the stored background, card back, sound and notification settings;
		// askHome at 5 brings up the rating prompt and sets the counter back to 0.
		Host.Start(folder);
		Assert.Equal(new Color(0.6f, 0.1f, 0.1f), Globals.Instance.BGColor);
		Assert.Equal("back3", Globals.Instance.sp_cardBack.name);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Empty(Alerts.scheduled);
		Assert.False(GameServices.isSignedIn());
		Assert.NotNull(Find<Ask4RateScript>());
		Assert.Equal(0, Globals.Instance.askHome.val);
	}

	[Fact]
	public void PlayPanelsBackAndQuit()
	{
		Host.Start();
		MainHome mh = Find<MainHome>();
		Host.Do("click Play", "wait 1");
		Assert.True(mh.ModesUI.activeSelf);
		Assert.False(mh.HomeUI.activeSelf);
		// The continue button shows only when a game is saved.
		Assert.False(mh.continueButton.activeSelf);
		Host.Do("click btn_Normal", "wait 1");
		Assert.True(mh.modeScreenAnimator.pnl_Normal.activeSelf);
		Host.Do("key Escape", "wait 1");
		Assert.False(mh.modeScreenAnimator.pnl_Normal.activeSelf);
		Host.Do("click btn_Back", "wait 1");
		Assert.True(mh.HomeUI.activeSelf);

		Globals.Instance.gameSaved.val = true;
		Host.Do("click Play", "wait 1");
		Assert.True(mh.continueButton.activeSelf);
		// The first Escape goes back from the modes to home, and the second opens the quit panel.
		Host.Do("key Escape", "wait 1", "key Escape", "wait 1");
		Assert.True(mh.QuitUI.activeSelf);
		Host.Do("click QuitNo", "wait 1");
		Assert.True(mh.HomeUI.activeSelf);
		// Escape on Statistics returns to Settings alone, as its BACK does
		Host.Do("click Settings", "wait 2", "click btn_stats", "wait 2", "key Escape", "wait 2");
		Assert.Null(GameObject.Find("StatScene"));
		Assert.NotNull(GameObject.Find("SettingsScene"));
		Assert.False(mh.HomeUI.activeSelf);
		Host.Do("key Escape", "wait 2");
		Host.Do("click Quit", "wait 1", "click QuitYes", "wait 1");
		Assert.True(EngineHost.quitRequested);
	}

	[Fact]
	public void DailyPanelDealsTheSameDayAlike()
	{
		string[] deals = new string[3];
		for (int i = 0; i < 3; i++)
		{
			// Runs i = 0 and 1 on yesterday and i = 2 on today, each from a new start.
			StartInstalledEarlier();
			OpenDaily();
			Host.Do("key Escape", "wait 1");
			CalendarScript cal = Find<CalendarScript>();
			// Only the centre vignette, today, can be pressed, and the strip cannot move past
			// today.
			Assert.Equal(new[] { false, false, false, true, false, false, false }, cal.daysVignette.Select(v => v._btn.interactable));
			Assert.False(cal.right_arrow_d.activeSelf);
			DateTime day = DateTime.Now;
			if (i < 2)
			{
				// Two steps back and one forward leave yesterday in the centre.
				Host.Do("click left_arrow_d", "wait 1", "click left_arrow_d", "wait 1", "click right_arrow_d", "wait 1");
				day = day.AddDays(-1);
			}
			Assert.Equal(string.Format(new CultureInfo("en-US"), "{0:m}", day), cal.daysVignette[3].txtDate.text);
			Host.Do("click " + cal.daysVignette[3]._btn.name, "wait 8");
			Assert.True(Globals.Instance.isDailyChallenge);
			Assert.Equal(Key(day), Globals.Instance.selectedDay);
			deals[i] = Deal();
		}
		// The same day deals alike across restarts, while another day deals differently.
		Assert.Equal(deals[0], deals[1]);
		Assert.NotEqual(deals[0], deals[2]);
	}

	[Fact]
	public void CalendarMonthsDayAndNotification()
	{
		StartInstalledEarlier();
		OpenDaily();
		CalendarScript cal = Find<CalendarScript>();
		Assert.True(cal.calendarPanel.activeSelf);
		Assert.Equal(Month(DateTime.Now), cal.t_month.text);
		Assert.False(cal.right_arrow.activeSelf);
		// Three clicks back from the current month stop at the install month, two back, where the
		// left arrow hides.
		Host.Do("click left_arrow", "click left_arrow", "click left_arrow");
		Assert.Equal(Month(DateTime.Now.AddMonths(-2)), cal.t_month.text);
		Assert.False(cal.left_arrow.activeSelf);
		Host.Do("click right_arrow");
		Assert.Equal(Month(DateTime.Now.AddMonths(-1)), cal.t_month.text);

		Host.Do("click notifToggle");
		Assert.False(Globals.Instance.sendNotif.val);
		Host.Do("click notifToggle");
		Assert.True(Globals.Instance.sendNotif.val);

		DateTime first = new DateTime(DateTime.Now.AddMonths(-1).Year, DateTime.Now.AddMonths(-1).Month, 1);
		// The first call only selects day 1 of the month shown, one month back; a second call on
		// the selected day starts the game.
		Host.Do("call CalendarScript.SelectedButton 1", "wait 1");
		Assert.Equal(Key(first), Globals.Instance.selectedDay);
		Assert.Null(Find<MainScript>());
		Host.Do("call CalendarScript.SelectedButton 1", "wait 8");
		Assert.NotNull(Find<MainScript>());
		Assert.True(Globals.Instance.isDailyChallenge);
		Assert.Equal(Key(first), Globals.Instance.selectedDay);
	}

	[Fact]
	public void SettingsKeptAndAppliedInAGame()
	{
		string folder = Host.Start();
		// Turns the moves, time and sound off and picks a card front, a background and a card
		// back.
		Host.Do("click Settings", "wait 2", "click toggle_moves", "wait 1", "click toggle_time", "wait 1", "click toggle_sound", "wait 1",
			"click btn_recto", "click recto2", "click recto_close", "click btn_background", "click background3", "click background_close",
			"click btn_verso", "click verso1", "click verso_close", "wait 1", "click btn_policies", "wait 1");
		Assert.Equal("http://www.cardstudio.example/privacypolicy/", EngineHost.lastOpenedUrl);
		Assert.Equal(0f, AudioListener.volume);
		Host.Do("click btn_back", "wait 2");
		Assert.Null(Find<SettingsScript>());
		Assert.True(Find<MainHome>().HomeUI.activeSelf);

		// The restart shows the choices were stored; the new game hides both counters and uses the
		// chosen colours and card faces.
		Host.Start(folder);
		Host.NewGame();
		InGameUIHandler ui = Find<InGameUIHandler>();
		Assert.False(ui.moveText.transform.parent.gameObject.activeSelf);
		Assert.False(ui.timerText.transform.parent.gameObject.activeSelf);
		Assert.Equal(Globals.Instance.BGColor, ui.background.color);
		Assert.Equal(new Color(0.4f, 0.2f, 0.5f), ui.background.color);
		CardScript card = Find<CardScript>();
		Assert.Same(card.fronts[2], card.front);
		Assert.Equal("back1", card.icnBack.sprite.name);

		Host.Do("click btn_settings", "wait 2");
		// The rule toggle is absent in the settings opened from a game.
		Assert.Null(GameObject.Find("toggle_alt"));
		// Changes made from a game apply at once: the move counter shows again and the card back
		// changes.
		Host.Do("click toggle_moves", "wait 1", "call SettingsScript.SettingsVerso 2");
		Assert.True(ui.moveText.transform.parent.gameObject.activeSelf);
		Assert.Equal("back2", card.icnBack.sprite.name);
	}

	[Fact]
	public void StatisticsAfterGamesAndReset()
	{
		Host.Start();
		Host.NewGame();
		// The first game is left unfinished and then counted as lost.
		Host.Do("click Pause", "wait 1", "click P_Home", "wait 4");
		Host.NewGame();
		// the game's own shortcut to the end: every card to the foundations, then a frame sees the win
		typeof(MainScript).GetMethod("SendToAs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Find<MainScript>(), null);
		Host.Do("wait 1", "click W_Home", "wait 4", "click Settings", "wait 2", "click btn_stats", "wait 2");
		StatisticScript st = Find<StatisticScript>();
		Assert.Equal("1", st.wonLabels[0].text);
		Assert.Equal("1", st.lostLabels[0].text);
		Assert.Equal("50%", st.successLabels[0].text);

		// Declining the reset keeps the figures; accepting zeroes both the labels and the stored
		// counts.
		Host.Do("click btn_reset", "wait 1", "click popUp_no", "wait 1");
		Assert.False(st.popUp.activeSelf);
		Assert.Equal("1", st.wonLabels[0].text);
		Host.Do("click btn_reset", "wait 1", "click popUp_yes", "wait 1");
		Assert.Equal("0", st.wonLabels[0].text);
		Assert.Equal("0%", st.successLabels[0].text);
		Assert.Equal(0, Globals.Instance.nbGames[0]);
		Host.Do("click btn_back", "wait 2");
		Assert.Null(Find<StatisticScript>());
		Assert.NotNull(Find<SettingsScript>());
	}

	[Fact]
	public void AskForRateButtons()
	{
		Host.Start();
		Ask4RateScript lower = Object.Instantiate(Globals.Instance.askPrefab).GetComponent<Ask4RateScript>();
		// The placeholder is replaced with the app's name in capitals.
		lower.AskText.text = "Do you like %1s?";   // the app's name in either case of the placeholder
		Host.Do("wait 0.1");
		Assert.Equal("DO YOU LIKE SOLITAIRE?", lower.AskText.text);

		foreach (string press in new[] { "Yes", "No", "Close", "NeverAgain" })
		{
			// Each press starts from a new host with askHome at 5, so the prompt is up.
			string folder = Host.Start();
			Globals.Instance.askHome.val = 5;
			Host.Start(folder);
			Assert.NotNull(Find<Ask4RateScript>());
			if (press == "NeverAgain")
				Host.Do("click NeverAgain", "wait 1", "click Close", "wait 1");
			else
				Host.Do("click " + press, "wait 1");
			if (press == "Yes")
			{
				Assert.Contains("store page opened to rate " + PluginScript.Instance.packageName, PluginScript.Instance.calls);
				// After Yes opens the store page, going to the background and back closes the
				// prompt.
				Host.Do("background", "foreground", "wait 1");
			}
			Assert.Null(Find<Ask4RateScript>());
			// The prompt stays enabled after No or Close and is switched off after Yes or
			// NeverAgain; NeverAgain is tracked as Close.
			Assert.Equal(press == "No" || press == "Close", Globals.Instance.showAsk4Rate.val);
			Assert.Contains("tracked Ask4Rate/" + (press == "NeverAgain" ? "Close" : press), PluginScript.Instance.calls);
		}
	}

	[Fact]
	public void PlayServicesFollowTheSignIn()
	{
		Host.Start();
		MainHome mh = Find<MainHome>();
		Host.Do("click PlayServices", "wait 1");
		Assert.Same(mh.spConnected, mh.icnGameCenter.sprite);
		Host.Do("click btn_achievements", "wait 1", "click btn_leaderboards", "wait 1");
		Assert.Contains("achievements shown", PluginScript.Instance.calls);
		Assert.Contains("leaderboards shown", PluginScript.Instance.calls);

		// Signing out hides the achievements button and changes the button text to SIGN IN.
		Host.Do("click btn_connexion", "wait 1");
		Assert.False(GameServices.isSignedIn());
		Assert.Same(mh.spNotConnected, mh.icnGameCenter.sprite);
		Assert.False(mh.btnAchievement.gameObject.activeSelf);
		Assert.Equal("SIGN IN", mh.btnConnexion.GetComponentInChildren<UnityEngine.UI.Text>().text);
		// Asking for the leaderboards while signed out signs in again.
		Host.Do("call MainHome.ShowLeaderboards", "wait 1");
		Assert.True(GameServices.isSignedIn());
		Assert.True(mh.btnLeaderboard.gameObject.activeSelf);
		Assert.Equal("SIGN OUT", mh.btnConnexion.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Host.Do("click btn_playServicesBack", "wait 1");
		Assert.True(mh.HomeUI.activeSelf);
	}

	[Fact]
	public void Links()
	{
		Host.Start();
		Host.Do("click MoreGames", "wait 1", "click HomeButton", "wait 1", "click OtherGames", "wait 1", "click Facebook", "wait 1",
			"click Share", "wait 1", "click AppOfTheDay", "wait 1");
		var calls = PluginScript.Instance.calls;
		// Exactly two more-games calls are expected from this sequence of clicks.
		Assert.Equal(2, calls.Count(c => c == "more games shown"));
		Assert.Contains("other games shown", calls);
		Assert.Contains("studio's Facebook page shown", calls);
		Assert.Contains("tracked Home/AppOfDay", calls);
		string share = calls.Single(c => c.StartsWith("share sheet"));
		Assert.Contains("Solitaire", share);
		Assert.Contains(PluginScript.Instance.googlshare, share);
		Host.Do("click NewsLetter", "wait 1");
		Assert.EndsWith("source=solitaire", EngineHost.lastOpenedUrl);
		Host.Do("click CrossPromo");
		Assert.Equal(Find<MainHome>().PromoLink, EngineHost.lastOpenedUrl);
		Assert.Contains("tracked " + Find<MainHome>().PromoTrack, calls);
	}

	[Fact]
	public void AmazonHidesAndTouchModuleOff()
	{
		Host.Start();
		Assert.NotNull(GameObject.Find("PlayServices"));
		Assert.False(Find<TouchInputModule>().enabled);
		// The flag is restored in finally, so later tests start with it off even when an assertion
		// fails.
		Core.amazon = true;
		try
		{
			Host.Start();
			Assert.Null(GameObject.Find("PlayServices"));
		}
		finally { Core.amazon = false; }
	}
}
