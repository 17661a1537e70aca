// Stand-in for the studio's native plugin bridge (ads, analytics, Google Play Games, store, share sheet).
// There is no phone here: each call is recorded in calls and written to the log, as a person would see it happen.
using System.Collections.Generic;
using UnityEngine;

public class PluginScript
{
	static PluginScript instance;

	public static PluginScript Instance
	{
		get
		{
			if (instance == null) instance = new PluginScript();
			return instance;
		}
	}

	// The app's package name, as the phone gives it; the host may set it. A neutral example id, not the maker's.
	public string packageName = "com.example.solitaire";

	// What was called, in order, one line a call (for tests).
	public readonly List<string> calls = new List<string>();

	void record(string line)
	{
		calls.Add(line);
		Debug.Log("PluginScript: " + line);
	}

	public void showPub(int a, int b, int c) { record("ad banner shown (" + a + ", " + b + ", " + c + ")"); }

	public void hidePub(int a) { record("ad banner hidden (" + a + ")"); }

	public void track(string eventName) { record("tracked " + eventName); }

	public void submitAchievement(string id) { record("achievement unlocked " + id); }

	public void showPromo() { record("promo shown"); }

	public void showAchievements() { record("achievements shown"); }

	public void showLeaderboards() { record("leaderboards shown"); }

	public void showMoreGames() { record("more games shown"); }

	public void showOtherGames() { record("other games shown"); }

	public void showMagmaFacebook() { record("studio's Facebook page shown"); }

	public string getPName() { return packageName; }

	// The app's store link, to share.
	public string googlshare
	{
		get { return "https://play.google.com/store/apps/details?id=" + packageName; }
	}

	public void share(string text, string subject, string title, string link)
	{
		record("share sheet \"" + title + "\": subject \"" + subject + "\", text \"" + text + "\", link " + link);
	}

	public void rate() { record("store page opened to rate " + packageName); }
}
