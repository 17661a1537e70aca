using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The rules the home screen's jobs rest on: the calendar, the daily wins, the saved settings, the statistics, Globals.
public class HomeRulesTests
{
	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	static string Key(DateTime d) { return (d.Day + d.Month * 100 + d.Year * 10000).ToString(); }

	static void StartInstalled(DateTime day)
	{
		string folder = Host.Start();
		Globals.Instance.dayInstall.val = day;
		Host.Start(folder);
	}

	// Plays the centre day vignette after pressing the previous-day arrow n times, and wins it by the game's own shortcut.
	static void WinDaily(int daysBack)
	{
		Host.Do("call MainHome.GoToModeUI", "wait 1", "call MainHome.OpenDailyChallengePanel", "wait 1", "key Escape", "wait 1");
		for (int i = 0; i < daysBack; i++)
			Host.Do("click left_arrow_d", "wait 1");
		Host.Do("click " + Find<CalendarScript>().daysVignette[3]._btn.name, "wait 8");
		typeof(MainScript).GetMethod("SendToAs", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<MainScript>(), null);
		Host.Do("wait 1", "click W_Home", "wait 4");
	}

	[Fact]
	public void CalendarMonthBoundsAndDayStates()
	{
		StartInstalled(DateTime.Now.AddMonths(-13));
		Globals.Instance.dailyTables[Key(DateTime.Now.AddDays(-1))] = true;
		Host.Do("call MainHome.GoToModeUI", "wait 1", "call MainHome.OpenDailyChallengePanel", "wait 1");
		CalendarScript cal = Find<CalendarScript>();
		string now = cal.t_month.text;
		cal.NextMonth();
		Assert.Equal(now, cal.t_month.text);
		for (int i = 0; i < 14; i++)
			cal.PreviousMonth();
		Assert.Equal(string.Format("{0:y}", DateTime.Now.AddMonths(-13)).ToUpper(), cal.t_month.text);
		Assert.False(cal.left_arrow.activeSelf);
		for (int i = 0; i < 14; i++)
			cal.NextMonth();
		Assert.Equal(now, cal.t_month.text);
		Assert.False(cal.right_arrow.activeSelf);

		DayCalendarScript d = cal.days.GetChild(10).GetComponent<DayCalendarScript>();
		d.SetDay(DateTime.Now.Date.AddDays(-1), false);
		Assert.Same(d.sp_check, d.icn.sprite);
		Assert.Same(d.green_ruban, d.ruban.sprite);
		d.SetDay(DateTime.Now.Date.AddDays(-2), true);
		Assert.Same(d.sp_cross, d.icn.sprite);
		Assert.True(d.play.enabled && d.btn.enabled);
		d.SetDay(DateTime.Now.Date.AddDays(1), false);
		Assert.False(d.btn.enabled || d.ruban.enabled || d.icn.enabled);

		DayVignetteScript v = cal.daysVignette[0];
		v.SetDate(DateTime.Now.AddDays(-1), true);
		Assert.True(v.done_ruban.activeSelf && v._btn.interactable);
		v.SetDate(DateTime.Now.AddDays(1));
		Assert.True(v.cadenas.enabled);
		Assert.False(v._btn.interactable);
	}

	[Fact]
	public void DailyWinMarksTheDayAndScores()
	{
		StartInstalled(DateTime.Now.AddMonths(-1));
		WinDaily(0);
		Assert.True(Globals.Instance.dailyTables[Key(DateTime.Now)]);
		Assert.Equal(10, Globals.Instance.dailyScore.val);
		WinDaily(2);
		string earlier = Key(DateTime.Now.AddDays(-2));
		Assert.True(Globals.Instance.dailyTables[earlier]);
		Assert.False(Globals.Instance.dailyTables[Key(DateTime.Now.AddDays(-1))]);
		Assert.Equal(15, Globals.Instance.dailyScore.val);
		Assert.Equal(2, Globals.Instance.dailyWon.val);
		Assert.Equal(new[] { Key(DateTime.Now), earlier }, new[] { Globals.Instance.dailyKeys[0], Globals.Instance.dailyKeys[1] });
	}

	[Fact]
	public void SettingsKeptAcrossAFreshStart()
	{
		string folder = Host.Start();
		Globals g = Globals.Instance;
		Assert.True(g.playSounds.val && g.showMoves.val && g.showTime.val && g.showAsk4Rate.val && g.sendNotif.val);
		Assert.False(g.alternativeRule.val);
		Host.Do("click Settings", "wait 2", "click toggle_sound", "click toggle_moves", "click toggle_time", "click toggle_alt",
			"call SettingsScript.SettingRecto 1", "call SettingsScript.SettingBackground 4", "call SettingsScript.SettingsVerso 3", "wait 1");
		Host.Start(folder);
		g = Globals.Instance;
		Assert.False(g.playSounds.val || g.showMoves.val || g.showTime.val);
		Assert.True(g.alternativeRule.val);
		Assert.Equal(new[] { 1, 4, 3 }, new[] { g.cardStyle.val, g.backgroundColorInt.val, g.cardBack.val });
		Host.Do("click Settings", "wait 2");
		SettingsScript s = Find<SettingsScript>();
		Assert.False(s.toggle_sound.isOn || s.toggle_moves.isOn || s.toggle_time.isOn);
		Assert.True(s.toggle_alt.isOn);
	}

	[Fact]
	public void StatisticsFiguresAndReset()
	{
		Host.Start();
		Globals g = Globals.Instance;
		g.nbGames[1] = 3;
		g.wonGames[1] = 2;
		g.bestTimes[1] = 65;
		g.averageTime[1] = 125;
		g.maxMoves[1] = 90;
		g.wonGames3D.val = 2;
		Host.Do("click Settings", "wait 2", "click btn_stats", "wait 2");
		StatisticScript st = Find<StatisticScript>();
		Assert.Equal(new[] { "2", "1", "66%", "01:05", "02:05", "90" }, new[] { st.wonLabels[1].text, st.lostLabels[1].text,
			st.successLabels[1].text, st.bestTimelabels[1].text, st.averageTimeLabels[1].text, st.averageMovesLabels[1].text });
		Assert.Equal("0%", st.successLabels[0].text);
		st.ValidReset();
		Assert.Equal(new[] { "0", "0", "0%", "00:00" }, new[] { st.wonLabels[1].text, st.lostLabels[1].text, st.successLabels[1].text, st.averageTimeLabels[1].text });
		Assert.Equal(0, g.nbGames[1] + g.averageTime[1] + g.wonGames3D.val);
	}

	[Fact]
	public void GlobalsSavedValuesAndTables()
	{
		string folder = Host.Start();
		Globals g = Globals.Instance;
		Assert.False(g.dailyTables["19990101"]);
		Assert.Equal(0, g.cardStateValue["51"]);
		Assert.Equal("", g.dailyKeys[0]);
		int changes = 0;
		g.dailyWon.addOnChange(() => changes++);
		g.dailyWon.val = 1;
		g.dailyWon.val = 1;
		Assert.Equal(1, changes);
		g.dailyTables["20200102"] = true;
		g.cardStateValue["7"] = 12;
		g.wonGames[1]++;
		g.lastOpen.val = new DateTime(2020, 1, 2);
		Host.Start(folder);
		g = Globals.Instance;
		Assert.True(g.dailyTables["20200102"]);
		Assert.False(g.dailyTables["20200103"]);
		Assert.Equal(12, g.cardStateValue["7"]);
		Assert.Equal(1, g.wonGames[1]);
		Assert.Equal(1, g.dailyWon.val);
		Assert.Equal(new DateTime(2020, 1, 2), g.lastOpen.val);
		Assert.False(g.firstLoginPref.val);
	}
}
