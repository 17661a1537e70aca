/*
 * Drives whole games through Host and checks the board, counters and panels after each step. Each
 * test starts with Host.Start, then deals with Host.NewGame or builds a chosen board with
 * Play.Continue, which writes a saved game into Globals and loads it from home. Host.Do then sends
 * taps, clicks, drags, keys and waits in the order given. Play reads the Klondike decks back as
 * card codes, so boards compare as plain string arrays. A board made by Continue starts at 10
 * moves and, unless told otherwise, at 50 points and 60 seconds, and many expected counter values
 * come from those.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The game, played from the home screen as the example plays it.
public class GameTests
{
	/// <summary>
	/// Looked up again at each use, so after a scene change it gives the current instance or null;
	/// BackHome relies on this when it expects Ms to be null.
	/// </summary>
	static Klondike K { get { return Object.FindObjectOfType<Klondike>(); } }
	static MainScript Ms { get { return Object.FindObjectOfType<MainScript>(); } }
	static InGameUIHandler Ui { get { return InGameUIHandler.Instance; } }
	static Globals G { get { return Globals.Instance; } }

	[Fact]
	public void NewGameByDifficulty()
	{
		// Each difficulty gets its own Host.Start, so each deal begins from a newly started host.
		foreach (string load in new[] { "LoadEasy", "LoadNormal", "LoadHard", "LoadExtrem" })
		{
			Host.Start();
			Host.NewGame(load);
			Assert.Equal(24, K.drawDecks[0].cards.Count(c => !c.showing));
			// Fifty-two distinct codes across all decks mean no card was dealt twice or dropped.
			Assert.Equal(52, Play.All().Select(Play.Code).Distinct().Count());
			// piles of 1..7, the top card face up (less the cards already gone up by themselves)
			int up = K.asDecks.Sum(d => d.cards.Count);
			// 28 is 1+2+...+7; the cards already on the foundations are added back in.
			Assert.Equal(28, K.gameDecks.Sum(d => d.cards.Count) + up);
			// With up = 0, pile p holds exactly p+1 cards; each card that went up can shorten some
			// pile by one, so the lower bound falls by up.
			Assert.All(Enumerable.Range(0, 7), p => Assert.InRange(K.gameDecks[p].cards.Count, p + 1 - up, p + 1));
			// Only the last card may be face up. An emptied pile also passes, since both Count - 1
			// and FindIndex give -1.
			Assert.All(K.gameDecks, d => Assert.Equal(d.cards.Count - 1, d.cards.FindIndex(c => c.showing)));
			Assert.Equal("0", Ui.moveText.text);
			Assert.Equal((20 * up).ToString(), Ui.scoreText.text); // a card gone up by itself scores 10 and 10
			string t = Ui.timerText.text;
			// A 2 s wait must change the timer text, so the clock runs from the deal.
			Host.Do("wait 2");
			Assert.NotEqual(t, Ui.timerText.text);
		}
	}

	[Fact]
	public void TapFaceUpCard()
	{
		Host.Start();
		// Each pile holds one face-up card over a face-down one: 3S over 5C, 4H over 6C and 9D
		// over 7C.
		Play.Continue("6:-5C 3S", "7:-6C 4H", "8:-7C 9D");
		Host.Do("tap " + Play.Card("9D").name, "tap " + Play.Card("7C").name, "tap " + Play.Card("3S").name);
		Assert.Equal(new[] { "6C", "4H", "3S" }, Play.Codes(K.gameDecks[1]));
		Assert.True(Play.Card("5C").showing);
		// Continue starts at 50 points and 10 moves, so 55 and 11 mean exactly one move counted,
		// the 3S onto the 4H, for 5 points. The taps on 9D and on the face-down 7C are expected to
		// change nothing.
		Assert.Equal("55", Ui.scoreText.text);
		Assert.Equal("11", Ui.moveText.text);
		Assert.Equal(new[] { "7C", "9D" }, Play.Codes(K.gameDecks[2]));
	}

	[Fact]
	public void TapStock_OneAndThreeCards()
	{
		Host.Start();
		Host.NewGame();
		// drawDecks[0] is the stock and drawDecks[1] the waste, as in Continue's deck numbering.
		Host.Do("tap Stock", "wait 1");
		Assert.Single(K.drawDecks[1].cards);
		Assert.True(K.drawDecks[1].cards[0].showing);
		Assert.Equal("1", Ui.moveText.text);
		// the last stock card goes up by itself: the waste stays until the empty stock is tapped
		Play.Continue("0:-0S", "1:" + Play.Run('H') + " " + Play.Run('D') + " " + Play.Run('C') + " " + Play.Run('S').Substring(3));
		// The stock holds only 0S; Run('S').Substring(3) drops the leading "0S " so the waste
		// takes every other card. This tap draws 0S, which goes up to the first foundation, and
		// all 51 other cards stay on the waste.
		Host.Do("tap Stock", "wait 1");
		Assert.Equal("0S", Play.Codes(K.asDecks[0]).Single());
		Assert.Empty(K.drawDecks[0].cards);
		Assert.Equal(51, K.drawDecks[1].cards.Count);

		Host.Start();
		// Turns the alternative rule on from the home settings before dealing.
		Host.Do("call MainHome.DisplaySettings", "wait 2", "click toggle_alt", "click btn_back", "wait 2");
		Assert.True(G.alternativeRule.val);
		Host.NewGame();
		Host.Do("tap Stock", "wait 1");
		Assert.Equal(3, K.drawDecks[1].cards.Count(c => c.showing));
		// At three cards a tap, the 24-card stock is empty after 8 taps, so the ninth tap here
		// turns the waste back into a face-down stock.
		for (int i = 0; i < 8; i++) Host.Do("tap Stock");
		Assert.Empty(K.drawDecks[1].cards);
		Assert.Equal(24, K.drawDecks[0].cards.Count(c => !c.showing));
	}

	[Fact]
	public void DragCardAndRun()
	{
		Host.Start();
		// Foundation1 stands above Pile4, whose 3S would also take the 2H: the 2H goes to the foundation alone
		Play.Continue("2:0H 1H", "6:-5C 12S 11H 10S", "7:-6C 12C", "8:-7C 2H", "9:-8C 3S");
		// Dragging 11H takes the 10S above it along, which leaves 12S face up on top of pile 0.
		Host.Do("drag " + Play.Card("11H").name + " to " + Play.Card("12C").name, "wait 1");
		Host.Do("drag " + Play.Card("2H").name + " to Foundation1", "wait 1");
		// The 11H is no longer the end of pile 1, so this drag is expected to leave 3S on pile 3.
		Host.Do("drag " + Play.Card("3S").name + " to " + Play.Card("11H").name, "wait 1");
		Assert.Equal(new[] { "6C", "12C", "11H", "10S" }, Play.Codes(K.gameDecks[1]));
		Assert.Equal(new[] { "0H", "1H", "2H" }, Play.Codes(K.asDecks[0]));
		Assert.True(Play.Card("7C").showing);
		Assert.Equal(new[] { "8C", "3S" }, Play.Codes(K.gameDecks[3]));
		// Continue's 10 plus the two drags that went through.
		Assert.Equal("12", Ui.moveText.text);
	}

	[Fact]
	public void SafeCardsGoUpByThemselves()
	{
		Host.Start();
		// Three foundations hold an ace each; 0S lies under 3H on pile 0.
		Play.Continue("2:0H", "3:0D", "4:0C", "6:0S 3H", "7:4S");
		// Moving 3H onto 4S bares 0S, which is expected to go up by itself to the one foundation
		// left.
		Host.Do("tap " + Play.Card("3H").name, "wait 1");
		Assert.Equal(new[] { "0S" }, Play.Codes(K.asDecks[3]));
		// PluginScript.Instance.calls records each plugin call as a string, so these tests check
		// plugin effects by matching text.
		Assert.Contains("achievement unlocked achievement_all_aces_up", PluginScript.Instance.calls);
	}

	[Fact]
	public void UndoRedo()
	{
		Host.Start();
		Host.NewGame();
		// Board also marks face up or down, so undo must turn the drawn card back face down as
		// well.
		string[] dealt = Play.Board();
		Host.Do("tap Stock", "wait 1");
		string[] drawn = Play.Board();
		Host.Do("click btn_undo", "wait 1");
		Assert.Equal(dealt, Play.Board());
		Host.Do("click btn_redo", "wait 1");
		Assert.Equal(drawn, Play.Board());
		// After the redo, nothing is left to redo.
		Assert.False(Ms.btn_next.interactable);
	}

	[Fact]
	public void HintsAndIdleHighlight()
	{
		Host.Start();
		// Two moves are open: 11H onto 12S and 11C onto 12D.
		Play.Continue("6:12S", "7:11H", "8:12D", "9:11C");
		Host.Do("click Hint", "wait 0.5");
		// The hints are shown one at a time, each for about 2 s.
		Assert.Equal("Move 1 of 2", Ui.hintText.text);
		Host.Do("wait 2");
		Assert.Equal("Move 2 of 2", Ui.hintText.text);
		// Tapping both elevens plays the two moves, which leaves drawing from the stock as the
		// only hint.
		Host.Do("wait 2", "tap " + Play.Card("11H").name, "tap " + Play.Card("11C").name, "click Hint", "wait 0.5");
		Assert.Equal("Draw a card from the stock", Ui.hintText.text);
		// No idle highlight 16.5 s after the hint's wait, but one active after 17.5 s.
		Host.Do("wait 2", "wait 14.5");
		Assert.DoesNotContain(EngineHost.Objects, o => o.name == "Highlight(Clone)");
		Host.Do("wait 1");
		Assert.Contains(EngineHost.Objects, o => o.name == "Highlight(Clone)" && o.activeInHierarchy);
	}

	[Fact]
	public void ColourHint()
	{
		Host.Start();
		Play.Continue("6:3S", "7:5C");
		Host.Do("click ColorHint", "wait 0.5");
		// one list a pile, the last made first: five empty piles (K to A, black first), 5C's, 3S's (red first)
		Text[] texts = Ui.GetComponentsInChildren<Text>().Where(t => t.name == "Text").ToArray();
		// Worked count: 5 empty piles at 13 ranks each make 65, then 5 entries for the 5C and 3
		// for the 3S, 73 in all.
		Assert.Equal(5 * 13 + 5 + 3, texts.Length);
		Assert.Equal(new[] { "K", "Q" }, texts.Take(2).Select(t => t.text));
		Assert.Equal(new[] { Color.black, Color.red }, texts.Take(2).Select(t => t.color));
		// Skip(70) reaches the last three entries, the 3S's list.
		Assert.Equal(new[] { "3", "2", "A" }, texts.Skip(70).Select(t => t.text));
		Assert.Equal(new[] { Color.red, Color.black, Color.red }, texts.Skip(70).Select(t => t.color));
		// A second click removes every list.
		Host.Do("click ColorHint", "wait 0.5");
		Assert.DoesNotContain(Ui.GetComponentsInChildren<Text>(), t => t.name == "Text");
	}

	[Fact]
	public void PauseResumeEscape()
	{
		Host.Start();
		Host.NewGame();
		Host.Do("tap Stock", "click Pause", "wait 1");
		// Pausing saves the game, with the one stock tap recorded as its move.
		Assert.True(Ms.paused && Ui.PauseUI.activeSelf && G.gameSaved.val);
		Assert.Equal(1, G.stateMoves.val);
		Host.Do("wait 3", "click Resume", "wait 1");
		Assert.False(Ms.paused || Ui.PauseUI.activeSelf);
		// About 3 s were spent paused, yet the clock resumes within 1 to 2 s of the saved time, so
		// paused time is not counted.
		Assert.InRange(Play.Seconds(), G.stateTime.val + 1, G.stateTime.val + 2);
		Host.Do("key Escape", "wait 1");
		Assert.True(Ms.paused && Ui.PauseUI.activeSelf);
		// The second Escape resumes the game; undo then takes back the draw.
		Host.Do("key Escape", "wait 1", "click btn_undo", "wait 1");
		Assert.Empty(K.drawDecks[1].cards);
		// With the only move undone, nothing is left to undo.
		Assert.False(Ms.btn_previous.interactable);
		// paused, then to the background and back: undo after Resume takes back the last move
		Host.Do("tap Stock", "click Pause", "wait 1", "background", "foreground", "wait 1", "click Resume", "wait 1", "click btn_undo", "wait 1");
		Assert.Empty(K.drawDecks[1].cards);
	}

	[Fact]
	public void Replay()
	{
		Host.Start();
		Host.NewGame();
		string[] dealt = Play.Board();
		// Two draws, then Replay from the pause panel.
		Host.Do("tap Stock", "tap Stock", "click Pause", "wait 1", "click P_Replay", "wait 1");
		Assert.Equal(dealt, Play.Board());
		Assert.Equal("0", Ui.moveText.text);
		// The score falls back to 20 for each card that went up by itself, as on a fresh deal.
		Assert.Equal(20 * K.asDecks.Sum(d => d.cards.Count), Ui.score);

		// A Continue board replays to Continue's own initial deal, piles of 1 to 7 with 24 in the
		// stock, and not to the board it was given.
		Play.Continue("2:0H 1H", "6:12S");
		Host.Do("click Pause", "wait 1", "click P_Replay", "wait 1");
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, K.gameDecks.Select(d => d.cards.Count));
		Assert.Equal(24, K.drawDecks[0].cards.Count);
	}

	[Fact]
	public void NewGameFromPauseAndWin()
	{
		Host.Start();
		Host.NewGame();
		// The streak is set to 5 so that its reset on leaving through P_NewGame shows.
		G.gameInARow.val = 5;
		string[] first = Play.Board();
		Host.Do("tap Stock", "click Pause", "wait 1", "click P_NewGame", "wait 2");
		Assert.Equal(0, G.gameInARow.val);
		Assert.NotEqual(first, Play.Board());
		Assert.Equal(24, K.drawDecks[0].cards.Count);
		Assert.False(Ui.PauseUI.activeSelf);

		// From the win panel, W_NewGame deals a new game of 28 cards over piles and foundations.
		Play.Win();
		Host.Do("click W_NewGame", "wait 2");
		Assert.False(Ui.WinUI.activeSelf);
		Assert.Equal(28, K.gameDecks.Sum(d => d.cards.Count) + K.asDecks.Sum(d => d.cards.Count));
	}

	[Fact]
	public void Win()
	{
		Host.Start();
		// Today's key runs year, month and day together as digits, the same form as
		// HomeRulesTests' Key.
		int today = DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
		// Loading today's daily challenge and going home from it prepares the daily state that the
		// win below checks.
		Host.Do("call MainHome.GoToModeUI", "wait 1", "call MainHome.LoadDailyChallenge " + today, "wait 8",
			"click Pause", "wait 1", "click P_Home", "wait 3");
		// With askGame at 3, this win is expected to bring up Ask4RateScript.
		G.askGame.val = 3;
		Play.Win();
		Assert.True(Ui.WinUI.activeSelf && Ui.newRecord.enabled);
		Assert.Equal("SCORE: " + G.bestScore[1], Ui.winScore.text);
		Assert.Equal(1, G.wonGames[1]);
		Assert.False(G.gameSaved.val);
		Assert.True(G.dailyTables[today.ToString()]);
		// A daily win for today adds 1 to dailyWon and 10 to dailyScore.
		Assert.Equal(new[] { 1, 10 }, new[] { G.dailyWon.val, G.dailyScore.val });
		Assert.Contains("achievement unlocked achievement_less_100_moves", PluginScript.Instance.calls);
		Assert.NotNull(Object.FindObjectOfType<Ask4RateScript>());
		// Quitting after a win must not save the finished game again.
		Host.Do("quit");
		Assert.False(G.gameSaved.val);
	}

	[Fact]
	public void ContinueAfterRestartAndBackground()
	{
		// Host.Start returns the data folder, and Host.Start(folder) restarts on that same saved
		// data.
		string folder = Host.Start();
		Host.NewGame();
		Host.Do("tap Stock", "tap Stock", "wait 5", "quit");
		string[] board = Play.Board();
		int time = G.stateTime.val;
		Host.Start(folder);
		// With no decks given, Continue only loads what was saved.
		Play.Continue();
		Assert.Equal(board, Play.Board());
		Assert.Equal("2", Ui.moveText.text);
		// The clock was read at quit, and the continued clock may run during the load waits, so up
		// to 8 s over is allowed.
		Assert.InRange(Play.Seconds(), time, time + 8);

		// Going to the background saves the game as quitting does.
		Host.Do("tap Stock", "background");
		board = Play.Board();
		Host.Start(folder);
		Play.Continue();
		Assert.Equal(board, Play.Board());
		Assert.Equal("3", Ui.moveText.text);

		// a deal that put a card up by itself (the Hard deal after the daily challenge of day 2): continued as saved, replayed as dealt
		folder = Host.Start();
		Host.Do("call MainHome.GoToModeUI", "wait 1", "call MainHome.LoadDailyChallenge 2", "wait 8", "click Pause", "wait 1", "click P_Home", "wait 3");
		Host.NewGame("LoadHard");
		string[] deal = Play.Board();
		Assert.NotEmpty(K.asDecks.SelectMany(d => d.cards));
		Host.Do("tap Stock", "quit");
		board = Play.Board();
		Host.Start(folder);
		Play.Continue();
		Assert.Equal(board, Play.Board());
		Host.Do("click Pause", "wait 1", "click P_Replay", "wait 8");
		Assert.Equal(deal, Play.Board());
	}

	[Fact]
	public void SettingsAndStatisticsInTheGame()
	{
		Host.Start();
		Host.NewGame();
		// Opening settings from a game pauses it and freezes the timer.
		Host.Do("click btn_settings", "wait 2");
		Assert.NotNull(GameObject.Find("SettingsScene"));
		// The rule toggle row is absent when settings are opened from a game.
		Assert.Null(GameObject.Find("row_alt"));
		string time = Ui.timerText.text;
		Host.Do("wait 2");
		Assert.True(Ms.paused);
		Assert.Equal(time, Ui.timerText.text);
		// Switching the move counter off hides it once the game is back; the timer stays shown.
		Host.Do("click toggle_moves", "click btn_back", "wait 2");
		Assert.Null(GameObject.Find("SettingsScene"));
		Assert.False(G.showMoves.val || Ui.moveText.gameObject.activeInHierarchy);
		Assert.True(Ui.InGameUI.activeSelf);
		Assert.False(Ui.PauseUI.activeSelf || Ms.paused);
		Assert.True(Ui.timerText.gameObject.activeInHierarchy);
		Host.Do("click btn_stats", "wait 2");
		Assert.False(Ui.InGameUI.activeSelf);
		// Statistics opened during this first game are expected to show 1 in lost0.
		Assert.Equal("1", GameObject.Find("lost0").GetComponent<Text>().text);
		Host.Do("click btn_back", "wait 2");
		Assert.Null(GameObject.Find("StatScene"));
		Assert.True(Ui.InGameUI.activeSelf);
		Assert.False(Ui.PauseUI.activeSelf || Ms.paused);
	}

	[Fact]
	public void BackHome()
	{
		Host.Start();
		Host.NewGame();
		Host.Do("click Pause", "wait 1", "click P_Home", "wait 3");
		// After P_Home, MainScript is gone and the home UI is fully shown.
		Assert.Null(Ms);
		Assert.Equal(1f, Object.FindObjectOfType<MainHome>().HomeUI.GetComponent<CanvasGroup>().alpha);

		Play.Win();
		Host.Do("click W_Home", "wait 3");
		// From the win panel, W_Home removes the game's canvas as well.
		Assert.Null(GameObject.Find("Canvas_UIs"));
		Assert.NotNull(Object.FindObjectOfType<MainHome>());
	}

	[Fact]
	public void TopBarAndCounters()
	{
		Host.Start();
		Host.NewGame();
		// The ribbon's hidden position is kept so the second btn_close can be checked against it.
		Vector2 hidden = Ui.ruban.anchoredPosition;
		Host.Do("click btn_close", "wait 1.5");
		Assert.Equal(new Vector2(0, -150), Ui.ruban.anchoredPosition);
		Assert.Equal(Vector3.one, Ui.btn_close.transform.localScale);
		Host.Do("click btn_close", "wait 1.5");
		Assert.Equal(hidden, Ui.ruban.anchoredPosition);
		Host.Do("tap Stock", "wait 1");
		// The score is set to 50; a 10.1 s wait is expected to cost exactly 2 points, while the
		// move count stays at 1.
		int score = Ui.score = 50, seconds = Play.Seconds();
		Host.Do("wait 10.1");
		Assert.Equal(score - 2, Ui.score);
		Assert.Equal("1", Ui.moveText.text);
		Assert.InRange(Play.Seconds(), seconds + 10, seconds + 11);
		// Replay starts the score clock again: 8 s after the clock took its last 2 points, Replay, and none lost in 5 s
		for (score = Ui.score; Ui.score == score; ) Host.Do("wait 0.1");
		Host.Do("wait 8", "click Pause", "wait 1", "click P_Replay", "wait 1");
		// After Replay the score is set again; a 4 s wait loses no points.
		score = Ui.score = 50;
		Host.Do("wait 4");
		Assert.Equal(score, Ui.score);
	}
}

// Boards and cards for the tests: a card by its code ("12S": value 0..12 and suit H, D, C, S).
static class Play
{
	/// <summary>
	/// A suit's index here equals the card's cardColor, and Continue multiplies it by 13 to number
	/// the 52 cards.
	/// </summary>
	const string Suits = "HDCS";

	static Klondike K { get { return Object.FindObjectOfType<Klondike>(); } }

	public static CardScript[] All()
	{
		// Decks come in the order 0 to 12 used by Continue: drawDecks as 0 and 1, asDecks as 2 to
		// 5, gameDecks as 6 to 12.
		return K.drawDecks.Cast<AbstractDeck>().Concat(K.asDecks).Concat(K.gameDecks).SelectMany(d => d.cards).ToArray();
	}

	/// <summary>
	/// For example, value 12 with cardColor 3 gives "12S".
	/// </summary>
	public static string Code(CardScript c) { return c.cardValue + Suits.Substring((int)c.cardColor, 1); }

	/// <summary>
	/// First throws when no card has the code.
	/// </summary>
	public static CardScript Card(string code) { return All().First(c => Code(c) == code); }

	public static string[] Codes(AbstractDeck d) { return d.cards.Select(Code).ToArray(); }

	// Each deck's cards, face up or down.
	public static string[] Board()
	{
		return K.drawDecks.Cast<AbstractDeck>().Concat(K.asDecks).Concat(K.gameDecks)
			.Select(d => string.Join(" ", d.cards.Select(c => Code(c) + (c.showing ? "+" : "-")))).ToArray();
	}

	/// <summary>
	/// The timer shows minutes and seconds, so "00:" is put in front for TimeSpan.Parse; "01:05"
	/// becomes "00:01:05", which is 65 s.
	/// </summary>
	public static int Seconds() { return (int)TimeSpan.Parse("00:" + InGameUIHandler.Instance.timerText.text).TotalSeconds; }

	// From home or a game: writes a saved game through Globals' saved tables, as GameState.Save and SaveOriginal do,
	// and continues it from home. decks: "deck index:codes", decks 0 stock, 1 waste, 2..5 foundations, 6..12 piles;
	// "-" before a code for a face-down card; the cards not named go to the stock. The original deal: deal places 0..27
	// make the piles of 1..7 and 28..51 the stock, card i in place i - 3 (no ace or two on top of a pile).
	public static void Continue(params string[] decks) { Continue(50, 60, decks); }

	/// <summary>
	/// score and time go into the saved state as given; the move count is always 10.
	/// </summary>
	public static void Continue(int score, int time, params string[] decks)
	{
		// In a game, leaves it first: through the pause panel, or through the win panel's home
		// button when that panel is open.
		if (Object.FindObjectOfType<MainScript>() != null)
		{
			if (!InGameUIHandler.Instance.WinUI.activeSelf) Host.Do("click Pause", "wait 1");
			Host.Do(InGameUIHandler.Instance.WinUI.activeSelf ? "click W_Home" : "click P_Home", "wait 3");
		}
		Globals g = Globals.Instance;
		// With no decks, the saved tables are left as they are and only loaded.
		if (decks.Length > 0)
		{
			// deck holds each card's deck index plus one, so 0 marks a card not named; at is its
			// place in that deck; up is whether it is face up.
			int[] deck = new int[52], at = new int[52];
			bool[] up = new bool[52];
			foreach (string d in decks)
			{
				string[] w = d.Split(':'), codes = w[1].Split(' ');
				for (int j = 0; j < codes.Length; j++)
				{
					string c = codes[j].TrimStart('-');
					// For example, "-5C" trims to "5C", giving 2 * 13 + 5 = 31, face down.
					int i = Suits.IndexOf(c[c.Length - 1]) * 13 + int.Parse(c.Substring(0, c.Length - 1));
					deck[i] = int.Parse(w[0]) + 1; at[i] = j; up[i] = !codes[j].StartsWith("-");
				}
			}
			// n starts at the count of cards named for the stock, so unnamed cards are placed
			// after them.
			int n = deck.Count(x => x == 1);
			for (int k = 0, p = 0, q = 0; k < 52; k++)
			{
				// Place k holds card (k + 3) % 52: cards 3 to 51 fill places 0 to 48, and cards 0,
				// 1 and 2 take the last stock places 49 to 51.
				int i = (k + 3) % 52;
				string s = i.ToString();
				// An unnamed card goes to the stock, in deal order.
				if (deck[i] == 0) { deck[i] = 1; at[i] = n++; }
				g.cardStateColor[s] = g.cardInitialColor[s] = i / 13;
				g.cardStateValue[s] = g.cardInitialValue[s] = i % 13;
				g.cardStateDeck[s] = deck[i] - 1;
				g.cardStateIndexInDeck[s] = at[i];
				g.cardStateShowing[s] = up[i];
				// Worked trace: k = 0 gives card 3 on deck 6 at index 0, face up, since q == p ==
				// 0; then q becomes 1 > p, so p = 1 and q = 0. k = 1 puts card 4 face down on deck
				// 7, and k = 2 puts card 5 on deck 7 face up. From k = 28, cards go to the stock
				// at index k - 28.
				g.cardInitialDeck[s] = k < 28 ? 6 + p : 0;
				g.cardInitialIndexInDeck[s] = k < 28 ? q : k - 28;
				g.cardInitialShowing[s] = k < 28 && q == p;
				if (k < 28 && ++q > p) { p++; q = 0; }
			}
			g.stateScore.val = score;
			g.stateMoves.val = 10;
			g.stateTime.val = time;
			g.gameSaved.val = true;
		}
		// The saved game is loaded from the modes screen, with 8 s for the game scene to come up.
		Host.Do("call MainHome.GoToModeUI", "wait 1", "call MainHome.LoadSavedGame", "wait 8");
	}

	// From home or a game: a board one tap from a win (the three-card rule keeps the King of Spades on the waste), then the tap.
	public static void Win(int score = 50, int time = 60)
	{
		// Set before Continue so the loaded game uses the three-card rule.
		Globals.Instance.alternativeRule.val = true;
		// Every card but 12S is on the foundations, with the spade run short of its king; 12S is
		// on the waste.
		Continue(score, time, "1:12S", "2:" + Run('H'), "3:" + Run('D'), "4:" + Run('C'), "5:" + Run('S').Replace(" 12S", ""));
		// Tapping 12S sends it to the spade foundation, which completes the game.
		Host.Do("tap " + Card("12S").name, "wait 1");
	}

	/// <summary>
	/// For example, Run('H') gives "0H 1H ... 12H".
	/// </summary>
	public static string Run(char suit) { return string.Join(" ", Enumerable.Range(0, 13).Select(v => v + "" + suit)); }
}
