// Stand-in for the studio's Android plugin (namespace AndroidPlugin): the device, local notifications and
// Google Play Games sign-in. This build is the Google Play one unless the host says Amazon.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AndroidPlugin
{
	public static class Core
	{
		// (host's) true to run as the Amazon build
		public static bool amazon;

		public static bool IsAmazon() { return amazon; }

		// Made once and kept in a file of the app's persistent folder.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "device_id");
				if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path);
			}
		}
	}

	public static class Alerts
	{
		// The notifications scheduled, one line each: "when (ms) | title | text | tag" (for tests).
		public static readonly List<string> scheduled = new List<string>();

		public static void add(long whenMillis, string title, string text, string tag)
		{
			scheduled.Add(whenMillis + " | " + title + " | " + text + " | " + tag);
			Debug.Log("Alerts: notification \"" + title + "\": \"" + text + "\" scheduled for "
				+ DateTimeOffset.FromUnixTimeMilliseconds(whenMillis).LocalDateTime + " (" + tag + ")");
		}

		// Milliseconds since 1970-01-01 UTC, as Java's System.currentTimeMillis.
		public static long currentTimeMillis() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
	}

	public static class GameServices
	{
		static bool signedIn;

		public static void signIn()
		{
			signedIn = true;
			Debug.Log("GameServices: signed in to Google Play Games");
			CollectionEventManager.raiseSignInSucceeded();
		}

		public static void signOut()
		{
			signedIn = false;
			Debug.Log("GameServices: signed out of Google Play Games");
		}

		public static bool isSignedIn() { return signedIn; }
	}

	public static class CollectionEventManager
	{
		public static event Action eventGameServices_onSignInSucceeded;
		public static event Action eventGameServices_onSignInCanceled;
		public static event Action eventGameServices_onSignInFailed;

		internal static void raiseSignInSucceeded()
		{
			if (eventGameServices_onSignInSucceeded != null) eventGameServices_onSignInSucceeded();
		}
	}
}
