/*
 * Drives the promo client end to end against a local HTTP listener. Each test starts the app in a
 * data folder, points mmusia.apiUrl at the listener, calls StartMMUSIA and steps frames until the
 * answer has been parsed. The listener serves the JSON read from the file that the default apiUrl
 * names, gzipped or replaced by a bare error status when asked. It also records every posted form,
 * so tests can check what the client sent. Reusing one folder across Launch calls keeps the cache
 * file and the counters that the tests read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RenriVan;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The promo client against a promo server of the test's own on the loopback.
public class PromoTests
{
	// The promo server: answers the stand-in's JSON (gzip-compressed when gzip is set) or only a status, and records
	// each post's fields (and its Accept-Encoding header under that name).
	class Server : IDisposable
	{
		readonly HttpListener http = new HttpListener();
		/// <summary>
		/// Each request's decoded form fields. The listener thread appends to it and the test
		/// thread reads it, so both sides take its lock.
		/// </summary>
		readonly List<Dictionary<string, string>> posts = new List<Dictionary<string, string>>();
		public readonly string url;
		/// <summary>
		/// Body sent on a 200. Launch fills it from the default API file when it is left null.
		/// </summary>
		public string json;
		public bool gzip;
		/// <summary>
		/// Any status other than 200 sends an empty body and skips gzip.
		/// </summary>
		public int status = 200;

		public Server()
		{
			// Port 0 lets the OS pick a free loopback port. The TcpListener is stopped at once so
			// HttpListener can bind that port under its own prefix.
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
			free.Stop();
			http.Prefixes.Add(url);
			http.Start();
			// A background thread, so a GetContext still blocked at the end cannot keep the test
			// process alive.
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>
		/// Copies the list under the lock, so callers can index the snapshot while new posts
		/// arrive.
		/// </summary>
		public Dictionary<string, string>[] Posts { get { lock (posts) return posts.ToArray(); } }

		void Serve()
		{
			while (true)
			{
				HttpListenerContext c;
				// GetContext throws once Dispose closes the listener, which ends the loop and the
				// thread.
				try { c = http.GetContext(); } catch { return; }
				// Splits the url-encoded body on '&' and then on '='. For example, "a=click&nid=2"
				// gives a→click and nid→2.
				Dictionary<string, string> form = new StreamReader(c.Request.InputStream).ReadToEnd().Split('&')
					.Select(f => f.Split('=')).ToDictionary(f => WebUtility.UrlDecode(f[0]), f => WebUtility.UrlDecode(f[1]));
				// Stored as a field of its own, so tests can assert that the client asked for
				// gzip.
				form["Accept-Encoding"] = c.Request.Headers["Accept-Encoding"];
				lock (posts) posts.Add(form);
				c.Response.StatusCode = status;
				byte[] body = status == 200 ? Encoding.UTF8.GetBytes(json) : new byte[0];
				if (status == 200 && gzip)
				{
					MemoryStream m = new MemoryStream();
					// The GZipStream must be disposed before ToArray so that its last block and
					// footer are flushed into m.
					using (GZipStream z = new GZipStream(m, CompressionMode.Compress)) z.Write(body, 0, body.Length);
					body = m.ToArray();
					c.Response.AddHeader("Content-Encoding", "gzip");
				}
				c.Response.OutputStream.Write(body, 0, body.Length);
				c.Response.Close();
			}
		}

		/// <summary>
		/// Guarded because a test may dispose the server early inside its using block, which makes
		/// the using's own Dispose the second call.
		/// </summary>
		public void Dispose() { if (http.IsListening) http.Close(); }
	}

	static mmusia M { get { return mmusia.Instance; } }

	// The app started in that folder, its promo client pointed at the server, StartMMUSIA run until fn holds.
	static void Launch(string folder, Server s, Func<bool> until = null)
	{
		Host.Start(folder);
		// Read only on the first launch with this server. Later launches keep s.json, so a test's
		// replacement body survives.
		s.json = s.json ?? File.ReadAllText(new Uri(mmusia.apiUrl).LocalPath);
		// Set before StartMMUSIA so that its first request goes to the listener.
		mmusia.apiUrl = s.url;
		Host.Do("call mmusia.StartMMUSIA");
		// By default, waits until three promos are parsed, which is the count the served JSON
		// holds.
		Until(until ?? (() => M.api.promo.Count == 3));
		Host.Do("wait 1");
	}

	// Steps frames until the answer (which comes in real time) has done its work.
	static void Until(Func<bool> done)
	{
		// At most 300 steps of 0.1 s of game time. The short real sleep gives the listener thread
		// and the HTTP reply, which run in real time, a chance to land between frames.
		for (int i = 0; i < 300 && !done(); i++)
		{
			Host.Do("wait 0.1");
			Thread.Sleep(5);
		}
		// Fails the test if the condition never held within that budget.
		Assert.True(done());
	}

	static string NewFolder() { return Path.Combine(Path.GetTempPath(), "solitaire-tests", Guid.NewGuid().ToString("N")); }

	static string DialogTitle()
	{
		MMUSIAPromoDialogBase d = Object.FindObjectOfType<MMUSIAPromoDialogBase>();
		// Null when no promo dialog is in the scene, so tests can assert that it is absent.
		return d == null ? null : d.title.text;
	}

	[Fact]
	public void StartMMUSIA_LoadsTheAnswerKeepsItAndReadsItWhenTheServerIsGone()
	{
		string folder = NewFolder();
		using (Server s = new Server())
		{
			Launch(folder, s);
			Assert.Equal(new[] { 2, 1 }, M.api.news.Select(n => n.NewsID));
			Assert.Equal(new[] { "Example Game One", "Example Game Two" }, M.api.moregames.Select(g => g.title));
			Assert.Equal(new[] { 11, 12, 13 }, M.api.promo.Select(p => p.promoId));
			Assert.Equal(21, M.api.appodayId);
			// The raw answer is written unchanged to the cache file in the data folder.
			Assert.Equal(s.json, File.ReadAllText(Path.Combine(folder, "mmusiajsoncache")));
			Assert.Equal(1, PlayerPrefs.GetInt("MMUSIA_launchCount"));
			string answer = s.json;
			s.json = "<html>Down for maintenance</html>";   // an answer that is not the API's: tried again, then the cache
			Launch(folder, s);
			// The first launch made 1 post and this one made 4: the first try plus three retries.
			// That gives 5, and the cache still holds the first answer.
			Assert.Equal((5, answer), (s.Posts.Length, File.ReadAllText(Path.Combine(folder, "mmusiajsoncache"))));
			// Closed early so the third launch finds no server and must read from the cache. The
			// IsListening guard makes the using's second Dispose do nothing.
			s.Dispose();
			Launch(folder, s);
		}
		Assert.Equal(new[] { 11, 12, 13 }, M.api.promo.Select(p => p.promoId));
		Assert.Equal("Example App of the Day", M.api.appodayName);
		// All three launches in the folder are counted, including the one that found no server.
		Assert.Equal(3, PlayerPrefs.GetInt("MMUSIA_launchCount"));
	}

	[Fact]
	public void AnswerReadIntoApiBase_PlainOrGzip_AndTheFieldsPosted()
	{
		// The same checks run for a plain body and a gzip body, each on a fresh server and folder.
		foreach (bool gzip in new[] { false, true })
			using (Server s = new Server { gzip = gzip })
			{
				Launch(NewFolder(), s);
				ItemNews n = M.api.news[1];
				Assert.Equal(("en", "Example news without a link", "Its click opens its store page.", new DateTime(2016, 4, 1, 10, 0, 0)),
					(n.NewsLanguage, n.NewsTitle, n.NewsDesc, n.NewsDate));
				Assert.Equal(("", "https://play.google.com/store/apps/details?id=com.example.news1&-"), (n.NewsUrlLink, n.NewsUrlMarket));
				Assert.EndsWith("/mmusia/blank.png", n.imgUrl);
				ItemMoreGames g = M.api.moregames[0];
				Assert.Equal(("com.example.game1", "https://play.google.com/store/apps/details?id=com.example.game1", 1), (g.pname, g.urlMarket, g.free));
				Assert.Equal((1, 0, 0), (M.api.HasNewNews, M.api.HasNewUpdates, M.api.HasNewVersionAvailable));
				Promo p = M.api.promo[2];
				Assert.Equal(("Example Promo Three", "https://play.google.com/store/apps/details?id=com.example.promo3", "com.example.promo3"),
					(p.promoTitle, p.promoUrl, p.promoPName));
				Assert.Equal("https://play.google.com/store/apps/details?id=com.example.appoday", M.api.appodayUrl);

				// Single holds because one successful launch makes exactly one post.
				Dictionary<string, string> f = s.Posts.Single();
				Assert.Equal(AndroidPlugin.Core.deviceUniqueIdentifier, f["di"]);
				Assert.Equal(("en", "0", "1", "com.cardstudio.klondike"), (f["lng"], f["lid"], f["ver"], f["pn"]));
				// The client asks for gzip on both passes, whatever the server answers.
				Assert.Equal(("Stand-in phone", "1080x1920", "15", "4", "gzip"), (f["pm"], f["sw"], f["sv"], f["mmver"], f["Accept-Encoding"]));
			}
	}

	[Fact]
	public void FailedTries_RetryThenNoCacheNothingRead()
	{
		using (Server s = new Server { status = 503 })
		{
			// Waits on the post count, because with a 503 no promos ever arrive.
			Launch(NewFolder(), s, () => s.Posts.Length == 4);
			// Five more seconds show that no fifth try follows.
			Host.Do("wait 5");
			Assert.Equal(4, s.Posts.Length);   // the first try and three more, a second apart
			Assert.Empty(M.api.promo);          // no cache yet: nothing read
		}
	}

	[Fact]
	public void PromoDialog_FromTheSecondLaunch_OncePerPromo()
	{
		string folder = NewFolder();
		using (Server s = new Server())
		{
			Launch(folder, s);
			Assert.Null(DialogTitle());
			Launch(folder, s);
			Assert.Equal("Example Promo One", DialogTitle());
			Assert.NotNull(Object.FindObjectOfType<MMUSIAPromoDialogBase>().icone.texture);
			Host.Do("click Download");
			Assert.Equal("https://play.google.com/store/apps/details?id=com.example.promo1", EngineHost.lastOpenedUrl);
			// The third post is the click report, sent after the two launch requests.
			Until(() => s.Posts.Length == 3);
			Assert.Equal(("clickpromo", "11", "1", "com.cardstudio.klondike"), (s.Posts[2]["a"], s.Posts[2]["prid"], s.Posts[2]["dlg"], s.Posts[2]["pn"]));
			Launch(folder, s);
			Assert.Null(DialogTitle());
		}
	}

	[Fact]
	public void PromoChoice_InstalledPackagesSkipped_IdsSeenKept()
	{
		string folder = NewFolder();
		using (Server s = new Server())
		{
			Launch(folder, s);
			// StartMMUSIA is called by hand below, because Launch would run Host.Start again and
			// empty the package list after it was set.
			Host.Start(folder);   // clears the phone's packages: install the first promo's app
			AndroidJNI.installedPackages.Add("com.example.promo1");
			mmusia.apiUrl = s.url;
			Host.Do("call mmusia.StartMMUSIA");
			Until(() => DialogTitle() != null);
			Assert.Equal("Example Promo Two", DialogTitle());
			// Promo 11, skipped as installed, and promo 12, the one shown, are both recorded as
			// seen.
			Assert.Equal((11, 12), (PlayerPrefs.GetInt("MMUSIA_LatestPromoIDPref1"), PlayerPrefs.GetInt("MMUSIA_LatestPromoIDPref2")));
			Launch(folder, s);
			Assert.Null(DialogTitle());
		}
	}

	[Fact]
	public void MoreGamesAndNews_OneItemPerEntry_ClicksReported()
	{
		using (Server s = new Server())
		{
			Launch(NewFolder(), s);
			Host.Do("call mmusia.showMoreGames", "wait 1");
			MMUSIAMoreGameItem[] games = Object.FindObjectsOfType<MMUSIAMoreGameItem>();
			Assert.Equal(new[] { "Example Game One", "Example Game Two" }, games.Select(g => g.title.text));
			// The first game, whose free flag is 1, shows FREE. The other game's text is empty.
			Assert.Equal(new[] { "FREE", "" }, games.Select(g => g.descr.text));
			Assert.All(games, g => Assert.NotNull(g.icone.texture));
			Assert.Null(GameObject.Find("Loading"));
			Host.Do("click Button");
			Assert.Equal("https://play.google.com/store/apps/details?id=com.example.game1", EngineHost.lastOpenedUrl);

			Host.Do("call mmusia.showNews", "wait 1");
			// Opening the news list removes the game items first.
			Assert.Empty(Object.FindObjectsOfType<MMUSIAMoreGameItem>());
			MMUSIANewsItem[] news = Object.FindObjectsOfType<MMUSIANewsItem>();
			Assert.Equal(new[] { "Example news", "Example news without a link" }, news.Select(n => n.title.text));
			Assert.Equal("https://play.google.com/store/apps/details?id=com.example.news1&-", news[1].url);
			Host.Do("click Button");
			Assert.Equal("https://www.example.com/news/2", EngineHost.lastOpenedUrl);
			Until(() => s.Posts.Length == 3);
			Assert.Equal(("moregame", "com.example.game1"), (s.Posts[1]["a"], s.Posts[1]["pn2"]));
			// Posts 1 and 2 are the game and news click reports, in click order after the launch
			// post.
			Assert.Equal(("click", "2"), (s.Posts[2]["a"], s.Posts[2]["nid"]));
		}
	}

	[Fact]
	public void AppOfTheDay_IconShowsTheFrame_ClickReported()
	{
		using (Server s = new Server())
		{
			// Started here first, so the frame can be seen disabled before the client runs. Launch
			// then restarts in a fresh folder.
			Host.Start();
			// A Func, so the lookup is done again after Launch reloads the scene.
			Func<Image> frame = () => GameObject.Find("frame").GetComponent<Image>();
			Assert.False(frame().enabled);
			Launch(null, s, () => frame().enabled);
			Assert.NotNull(GameObject.Find("icn").GetComponent<RawImage>().texture);
			Assert.Null(Object.FindObjectOfType<CheckAppofDay>());
			Host.Do("call mmusia.onClickAppofDay");
			Assert.Equal("https://play.google.com/store/apps/details?id=com.example.appoday", EngineHost.lastOpenedUrl);
			Until(() => s.Posts.Length == 2);
			// The report carries the day's app id, 21, as parsed in the first test.
			Assert.Equal(("appoday", "21"), (s.Posts[1]["a"], s.Posts[1]["aodid"]));
		}
	}

	[Fact]
	public void IntroScreenButton_SetCleanedClicked()
	{
		Host.Start();
		IntroScreenButton b = new GameObject("IntroItem").AddComponent<IntroScreenButton>();
		b.label = new GameObject("label").AddComponent<Text>();
		b._text = new GameObject("image").AddComponent<RawImage>();
		b.itemFromApi = new MagmaIntroScreen.preHome.preHomeItem();
		var api = (Dictionary<string, object>)MagmaJson.Deserialize(File.ReadAllText(new Uri(mmusia.apiUrl).LocalPath));
		// Any real image bytes will do, so the app-of-the-day icon file named in the local API
		// JSON is reused.
		b.setImageAndLabelInList(File.ReadAllBytes(new Uri(api["appodayIconUrl"].ToString()).LocalPath), "Game", "https://store.example/game");
		Assert.Equal(("Game", Color.white), (b.label.text, b._text.color));
		Assert.NotNull(b._text.texture);
		int clicks = MagmaIntroScreen.Instance.clicked.Count;
		b.Clicked();
		Assert.Equal("https://store.example/game", EngineHost.lastOpenedUrl);
		// A click is reported by appending the button's item to MagmaIntroScreen's clicked list.
		Assert.Same(b.itemFromApi, MagmaIntroScreen.Instance.clicked.Last());
		b.cleanImageAndLabelInList();
		Assert.Equal(("", null), (b.label.text, b._text.texture));
		b.Clicked();
		// After the clean, the second click adds nothing: the count rose by one, for the first
		// click only.
		Assert.Equal(clicks + 1, MagmaIntroScreen.Instance.clicked.Count);
	}

	class Resized : MonoBehaviour
	{
		public int n;
		/// <summary>
		/// Receives the message the UI root sends to its panel when the orientation changes, and
		/// counts the sends in n.
		/// </summary>
		void MMUSIA_ResizeMeImFamous() { n++; }
	}

	[Fact]
	public void UIRoot_FollowsTheOrientation()
	{
		Host.Start();
		Host.Do("call mmusia.showMoreGames", "wait 0.1");
		UIRootMMUSIABase root = M.uirootMmusia;
		Resized child = root.Panel.gameObject.AddComponent<Resized>();
		CanvasScaler cs = root.GetComponent<CanvasScaler>();
		// On the default 1080×1920 screen the reference resolution is 960×480.
		Assert.Equal((new Vector2(960, 480), CanvasScaler.ScreenMatchMode.Expand), (cs.referenceResolution, cs.screenMatchMode));
		try
		{
			(EngineHost.screenWidth, EngineHost.screenHeight) = (1920, 1080);
			Host.Do("wait 0.1");
			Assert.Equal((new Vector2(480, 960), 1), (cs.referenceResolution, child.n));
		}
		finally { (EngineHost.screenWidth, EngineHost.screenHeight) = (1080, 1920); }
		// The finally block restores portrait so that later tests start the same way. Swapping
		// back is one more change, so n reaches 2.
		Host.Do("wait 0.1");
		Assert.Equal((new Vector2(960, 480), 2), (cs.referenceResolution, child.n));
	}
}
