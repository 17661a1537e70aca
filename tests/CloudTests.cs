using System;
using System.Linq;
using Cloud;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The cloud sync of the daily challenge's wins: DailyChallenge, on the Home scene's Globals, as the cloud library drives it.
public class CloudTests
{
	static Globals G { get { return Globals.Instance; } }

	static DailyChallenge Daily { get { return Object.FindObjectOfType<DailyChallenge>(); } }

	// A daily challenge won on this device, marked as MainScript marks it at the win.
	static void Won(int day)
	{
		// Won marks a day both ways: in dailyTables, and appended to dailyKeys at slot dailyWon.
		// Keys() reads them back in that order.
		G.dailyTables[day.ToString()] = true;
		G.dailyKeys[G.dailyWon.val] = day.ToString();
		G.dailyWon.val++;
	}

	// What the device sends to the cloud.
	static byte[] Upload()
	{
		byte[] data = new byte[Daily.length()];
		Daily.fill(data, 0);
		return data;
	}

	static string[] Keys() { return Enumerable.Range(0, G.dailyWon.val).Select(i => G.dailyKeys[i]).ToArray(); }

	[Fact]
	public void DailyWins_SyncedBetweenTwoDevices()
	{
		string a = Host.Start();
		Won(20260101);
		Won(20260102);
		byte[] fromA = Upload();
		// This pins the upload's size for two won days. Any change to the format changes this
		// number.
		Assert.Equal(4 + 17, fromA.Length);

		Host.Start();
		Won(20260102);
		Won(20260103);
		int changes = 0;
		Daily.register_onchange(() => changes++);
		// 20260102 is on both devices and is kept once. onchange fires once for the whole merge.
		Daily.sync(fromA, 0, fromA.Length, new DataVersion());
		Assert.Equal(new[] { "20260101", "20260102", "20260103" }, Keys());
		Assert.True(G.dailyTables["20260101"]);
		Assert.Equal(1, changes);
		byte[] fromB = Upload();

		// Restarting from A's folder brings back device A, which then takes B's 20260103.
		Host.Start(a);
		Daily.sync(fromB, 0, fromB.Length, new DataVersion());
		Assert.Equal(new[] { "20260101", "20260102", "20260103" }, Keys());
		Assert.True(G.dailyTables["20260103"]);
	}

	[Fact]
	public void Sync_IgnoresBadData_AddsNothingTwice_BoundedByTheKeys()
	{
		Host.Start();
		Won(20260101);
		byte[] mine = Upload();
		int changes = 0;
		Daily.register_onchange(() => changes++);
		byte[] tooLong = (byte[])mine.Clone();
		// The first four bytes claim more than follows. In negative they claim -1. Every call here
		// passes length 0, so even mine adds nothing.
		BitConverter.GetBytes(mine.Length).CopyTo(tooLong, 0);
		byte[] negative = (byte[])mine.Clone();
		BitConverter.GetBytes(-1).CopyTo(negative, 0);
		foreach (byte[] bad in new[] { null, new byte[3], tooLong, negative, mine })
			Daily.sync(bad, 0, 0, new DataVersion());
		// Only three bytes are left after this offset.
		Daily.sync(mine, mine.Length - 3, 0, new DataVersion());
		Assert.Equal(new[] { "20260101" }, Keys());
		Assert.Equal(0, changes);

		byte[] none = new byte[4];   // a device that never won a daily challenge
		Daily.sync(none, 0, 4, new DataVersion());
		Assert.Equal(new[] { "20260101" }, Keys());
		Assert.Equal(0, changes);

		Host.Start();
		// With room for two, the merged days keep their order and 20260104 is dropped.
		G.dailyKeys = new SavedStringTable("dailyKeys", 2);   // a device with room for two days
		Won(20260103);
		Won(20260104);
		Daily.sync(mine, 0, mine.Length, new DataVersion());
		Assert.Equal(new[] { "20260101", "20260103" }, Keys());
	}
}
