using System;
using System.IO;
using AndroidPlugin;
using UnityEngine;
using Xunit;

// The engine's world is one static state: tests run one at a time, each from a fresh start.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as the example does, in a data folder of the test's own, and plays the example's commands.
static class Host
{
	public static string Start(string folder = null)
	{
		// Without a folder each start gets a new empty data folder. Passing a folder back restarts
		// on the data kept there.
		folder = folder ?? Path.Combine(Path.GetTempPath(), "solitaire-tests", Guid.NewGuid().ToString("N"));
		// The static state of the last start is cleared so no test sees what an earlier one left.
		EngineHost.Reset(folder);
		GameServices.signOut();
		PluginScript.Instance.calls.Clear();
		Alerts.scheduled.Clear();
		AndroidJNI.installedPackages.Clear();
		Scenes.Register();
		EngineHost.LoadScene("Home");
		// Three frames let the home scene set itself up before any test inspects it.
		EngineHost.Run(3);
		return folder;
	}

	public static void Do(params string[] lines)
	{
		foreach (string line in lines)
			Program.Do(line);
	}

	// Home -> Play -> Normal -> the difficulty's button, and the deal.
	public static void NewGame(string load = "LoadEasy")
	{
		Do("call MainHome.GoToModeUI", "wait 1", "call MainHome.OpenNormalPanel", "wait 1", "call MainHome." + load, "wait 8");
	}
}
