/*
 * Checks the rules on boards built by Play.Continue: which moves Klondike accepts, where automatic
 * moves go and what they score, how undo and redo walk the history, and what two wins record. As
 * the assertions read the deck specs, the number before the colon picks the deck (1 the drawn
 * cards, 2 the first foundation, 6 and up the piles from the first), and a minus sign, as in -5C,
 * marks a face-down card.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The rules the game rests on, through Klondike, MainScript and InGameUIHandler on boards continued from home.
public class GameRulesTests
{
	static Klondike K { get { return Object.FindObjectOfType<Klondike>(); } }
	static InGameUIHandler Ui { get { return InGameUIHandler.Instance; } }
	static Globals G { get { return Globals.Instance; } }
	static CardScript C(string code) { return Play.Card(code); }

	[Fact]
	public void IsValideMove_FoundationsAndPiles()
	{
		Host.Start();
		Play.Continue("2:0H 1H", "6:12S", "7:12C");
		DeckAs hearts = K.asDecks[0], none = K.asDecks[1];
		DeckGame spade = K.gameDecks[0], empty = K.gameDecks[6];
		// An empty foundation takes only rank 0; after that only the next rank of the same suit,
		// so 2H goes on 0H 1H but 2D and 3H do not.
		Assert.True(K.IsValideMove(C("0D"), none));
		Assert.False(K.IsValideMove(C("1D"), none));
		Assert.True(K.IsValideMove(C("2H"), hearts));
		Assert.False(K.IsValideMove(C("2D"), hearts));
		Assert.False(K.IsValideMove(C("3H"), hearts));

		// An empty pile takes only rank 12; on a face-up card the card must be one rank lower: 11H
		// goes on 12S, 11S and 10H do not.
		Assert.True(K.IsValideMove(C("12H"), empty));
		Assert.False(K.IsValideMove(C("11H"), empty));
		Assert.True(K.IsValideMove(C("11H"), spade));
		Assert.False(K.IsValideMove(C("11S"), spade));
		Assert.False(K.IsValideMove(C("10H"), spade));
		// A face-down top card takes nothing.
		C("12C").showing = false;
		Assert.False(K.IsValideMove(C("11H"), K.gameDecks[1]));
	}

	[Fact]
	public void MoveAutoCardAndResetDraw_Scores()
	{
		Host.Start();
		Play.Continue("1:7C 11H", "2:0H 1H", "6:-5C 2H", "7:3S", "8:12S", "9:4D");
		// Freeing 2H turns up the face-down 5C under it.
		Assert.True(K.MoveAutoCard(C("2H")));
		Assert.Equal(new[] { "0H", "1H", "2H" }, Play.Codes(K.asDecks[0])); // a foundation before a pile
		Assert.True(C("5C").showing);
		Assert.Equal(60, Ui.score);
		// 11H, the top drawn card, goes onto 12S on the third pile for 5 points, 60 to 65.
		Assert.True(K.MoveAutoCard(C("11H")));
		Assert.Equal(new[] { "12S", "11H" }, Play.Codes(K.gameDecks[2]));
		Assert.Equal(65, Ui.score);
		Assert.False(K.MoveAutoCard(C("5C")));
		Assert.False(K.MoveAutoCard(C("6D")));
		Assert.Equal(65, Ui.score);

		// Turning the drawn cards back costs 100 points (150 to 50), stops at zero (30 to 0) and
		// leaves them face down.
		Ui.score = 150;
		K.ResetDraw();
		Assert.Empty(K.drawDecks[1].cards);
		Assert.False(K.drawDecks[0].GetLastCard().showing);
		Assert.Equal("7C", Play.Code(K.drawDecks[0].GetLastCard()));
		Assert.Equal(50, Ui.score);
		Ui.score = 30;
		K.ResetDraw();
		Assert.Equal(0, Ui.score);

		// Taking 2H off its foundation marks it draggedFromAs and takes the score from 10 to 0;
		// moving 3S with 2H on it between piles scores nothing.
		Ui.score = 10;
		Assert.True(K.MoveAutoCard(C("2H")));
		Assert.Equal(new[] { "3S", "2H" }, Play.Codes(K.gameDecks[1]));
		Assert.True(C("2H").draggedFromAs);
		Assert.Equal(0, Ui.score);
		Assert.True(K.MoveAutoCard(C("3S")));
		Assert.Equal(new[] { "4D", "3S", "2H" }, Play.Codes(K.gameDecks[3]));
		Assert.Equal(0, Ui.score);
	}

	[Fact]
	public void MoveAutoAs_SafeBoundAndDraggedFromAs()
	{
		Host.Start();
		G.alternativeRule.val = true;
		Play.Continue("1:1D 3H 0S 1S", "2:0H 1H 2H", "3:0D", "4:0C");
		// With diamonds and clubs at rank 0 and one foundation empty, 3H is not moved up though
		// the move is valid; 1D is, but not while marked draggedFromAs.
		Assert.False(K.MoveAutoAs(C("3H")));
		C("1D").draggedFromAs = true;
		Assert.False(K.MoveAutoAs(C("1D")));
		C("1D").draggedFromAs = false;
		Assert.True(K.MoveAutoAs(C("1D")));
		Assert.DoesNotContain("achievement unlocked achievement_all_aces_up", PluginScript.Instance.calls);
		// Filling the last empty foundation records the achievement in PluginScript's calls.
		Assert.True(K.MoveAutoAs(C("0S")));
		Assert.Contains("achievement unlocked achievement_all_aces_up", PluginScript.Instance.calls);
		C("1S").draggedFromAs = true;
		Assert.True(K.MoveAutoAs(C("1S")));
		Assert.False(C("1S").draggedFromAs);
		Assert.Equal(new[] { "0S", "1S" }, Play.Codes(K.asDecks[3]));
		Assert.Equal(80, Ui.score);
	}

	[Fact]
	public void GameState_UndoAfterRedo()
	{
		Host.Start();
		Play.Continue("1:7C 11H", "2:0H 1H", "6:-5C 2H", "7:3S", "8:12S");
		Host.Do("tap " + C("11H").name, "wait 1");
		// Undo and redo must step through these three saved boards, including an undo after a
		// redo.
		string[] board = Play.Board();
		Host.Do("tap Stock", "wait 1");
		string[] one = Play.Board();
		Host.Do("tap Stock", "wait 1");
		string[] two = Play.Board();
		Host.Do("click btn_undo", "click btn_undo", "wait 1");
		Assert.Equal(board, Play.Board());
		Host.Do("click btn_redo", "wait 1");
		Assert.Equal(one, Play.Board());
		Host.Do("click btn_undo", "wait 1");
		Assert.Equal(board, Play.Board());
		Host.Do("click btn_redo", "click btn_redo", "wait 1");
		Assert.Equal(two, Play.Board());
	}

	[Fact]
	public void Wins_StatisticsBestTimesScoreAndRecord()
	{
		Host.Start();
		// The score text is the first argument plus 10 plus ceil(700000 / _timer): with _timer
		// 1400, 500 + 10 + 500 shows 1010.
		Play.Win(500, 50);
		int t1 = Play.Seconds();
		Assert.True(Ui.newRecord.enabled);
		Assert.Equal("SCORE: " + (510 + Mathf.CeilToInt(700000f / Ui._timer)), Ui.winScore.text);
		Assert.Equal(new[] { 1, 1, 1, t1, t1, t1, 11 }, new[] { G.wonGames[1], G.wonGames3D.val, G.globalWonGames.val,
			G.bestTimes[1], G.globalBestTime.val, G.averageTime[1], G.minMoves[1] });
		int best = G.bestScore[1];

		// A lower-scoring second win keeps the best time, score and moves, shows no record, and
		// averages the times with integer division.
		Play.Win(0, 200);
		int t2 = Play.Seconds();
		Assert.False(Ui.newRecord.enabled);
		Assert.Equal("SCORE: " + (10 + Mathf.CeilToInt(700000f / Ui._timer)), Ui.winScore.text);
		Assert.Equal(new[] { 2, 2, 2, t1, t1, (t1 + t2) / 2, 11, 11, best }, new[] { G.wonGames[1], G.wonGames3D.val,
			G.gameInARow.val, G.bestTimes[1], G.bestTime3D.val, G.averageTime[1], G.minMoves[1], G.averageMoves[1], G.bestScore[1] });
	}
}
