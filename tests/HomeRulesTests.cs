/*
 * Checks the rules behind the home screen: how calendar days and day vignettes show won, missed
 * and future days, what winning a daily challenge stores, and how the statistics panel turns
 * Globals counts into figures. Tests that need past days set the install day, then restart on the
 * same data folder so the home screen reads that day at load. Daily games are won through
 * MainScript's SendToAs by reflection, not by play.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The rules the home screen rests on: the calendar, the daily wins, the statistics.
public class HomeRulesTests
{
	static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

	/// <summary>
	/// Year, month and day digits run together, the form dailyTables keys use.
	/// </summary>
	static string Key(DateTime d) { return (d.Day + d.Month * 100 + d.Year * 10000).ToString(); }

	static void StartInstalled(DateTime day)
	{
		string folder = Host.Start();
		Globals.Instance.dayInstall.val = day;
		// The second start, on the same folder, is the one that reads the changed install day.
		Host.Start(folder);
	}

	// Plays the centre day vignette after pressing the previous-day arrow n times, and wins it by the game's own shortcut.
	static void WinDaily(int daysBack)
	{
		// Escape leaves the calendar panel for the strip of day vignettes; each arrow click moves
		// the strip back one day.
		Host.Do("call MainHome.GoToModeUI", "wait 1", "call MainHome.OpenDailyChallengePanel", "wait 1", "key Escape", "wait 1");
		for (int i = 0; i < daysBack; i++)
			Host.Do("click left_arrow_d", "wait 1");
		Host.Do("click " + Find<CalendarScript>().daysVignette[3]._btn.name, "wait 8");
		// SendToAs is private, so it is invoked by reflection; it sends every card to the
		// foundations, and the wait then lets a frame see the win.
		typeof(MainScript).GetMethod("SendToAs", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<MainScript>(), null);
		Host.Do("wait 1", "click W_Home", "wait 4");
	}

	[Fact]
	public void CalendarDayStates()
	{
		StartInstalled(DateTime.Now.AddMonths(-13));
		Globals.Instance.dailyTables[Key(DateTime.Now.AddDays(-1))] = true;
		Host.Do("call MainHome.GoToModeUI", "wait 1", "call MainHome.OpenDailyChallengePanel", "wait 1");
		CalendarScript cal = Find<CalendarScript>();
		DayCalendarScript d = cal.days.GetChild(10).GetComponent<DayCalendarScript>();
		// A past day that was won shows the check and the green ribbon.
		d.SetDay(DateTime.Now.Date.AddDays(-1), false);
		Assert.Same(d.sp_check, d.icn.sprite);
		Assert.Same(d.green_ruban, d.ruban.sprite);
		// A past day not won shows a cross and stays playable.
		d.SetDay(DateTime.Now.Date.AddDays(-2), true);
		Assert.Same(d.sp_cross, d.icn.sprite);
		Assert.True(d.play.enabled && d.btn.enabled);
		d.SetDay(DateTime.Now.Date.AddDays(1), false);
		Assert.False(d.btn.enabled || d.ruban.enabled || d.icn.enabled);

		DayVignetteScript v = cal.daysVignette[0];
		v.SetDate(DateTime.Now.AddDays(-1), true);
		Assert.True(v.done_ruban.activeSelf && v._btn.interactable);
		// A future vignette shows the padlock and cannot be pressed.
		v.SetDate(DateTime.Now.AddDays(1));
		Assert.True(v.cadenas.enabled);
		Assert.False(v._btn.interactable);
	}

	[Fact]
	public void DailyWinOfAnEarlierDayMarksItAndScores()
	{
		StartInstalled(DateTime.Now.AddMonths(-1));
		WinDaily(2);
		string earlier = Key(DateTime.Now.AddDays(-2));
		Assert.True(Globals.Instance.dailyTables[earlier]);
		Assert.False(Globals.Instance.dailyTables[Key(DateTime.Now.AddDays(-1))]);
		// An earlier day's daily win scores 5, where today's scores 10 in GameTests.
		Assert.Equal(5, Globals.Instance.dailyScore.val);
		Assert.Equal(1, Globals.Instance.dailyWon.val);
		Assert.Equal(earlier, Globals.Instance.dailyKeys[0]);
	}

	[Fact]
	public void StatisticsFigures()
	{
		Host.Start();
		Globals g = Globals.Instance;
		g.nbGames[1] = 3;
		g.wonGames[1] = 2;
		g.bestTimes[1] = 65;
		g.averageTime[1] = 125;
		g.averageMoves[1] = 90;
		g.wonGames3D.val = 2;
		Host.Do("click Settings", "wait 2", "click btn_stats", "wait 2");
		StatisticScript st = Find<StatisticScript>();
		// 2 won of 3 gives 66%, cut down and not rounded; 65 s shows as 01:05 and 125 s as 02:05.
		Assert.Equal(new[] { "2", "1", "66%", "01:05", "02:05", "90" }, new[] { st.wonLabels[1].text, st.lostLabels[1].text,
			st.successLabels[1].text, st.bestTimelabels[1].text, st.averageTimeLabels[1].text, st.averageMovesLabels[1].text });
		// With no games played, the success rate shows 0% and not a division error.
		Assert.Equal("0%", st.successLabels[0].text);
	}
}
