/*
 * Builds the two halves of the game screen. Game puts the manager, the rule and the layout on one
 * GameManager object, adds a scaled Board under it, and lists the thirteen decks by position and
 * card counts. UIGame builds a background canvas and a separate UI canvas whose handler and setter
 * receive the top bar, the button bar, and the pause and win panels. The pause panel, the win
 * panel and the UI event system are built active and switched off only at the end, once all their
 * children exist.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static partial class Scenes
{
    // World units per board unit: the seven piles, 100 board units apart, span about 2.4 world units.
    const float BoardScale = 0.0035f;

    static void Game()
    {
        // Built without a RectTransform (ui false), as a plain world object; the camera and the
        // board are its children.
        GameObject gm = Go("GameManager", null, false);
        MainScript ms = gm.AddComponent<MainScript>();
        Klondike k = gm.AddComponent<Klondike>();
        LayoutScript layout = gm.AddComponent<LayoutScript>();
        gm.AddComponent<FireworkAnim>();
        MainCamera(gm);
        GameObject board = Go("Board", gm, false);
        // The board's children are laid out in board units: a pile at x 100 sits at 100 × 0.0035 =
        // 0.35 world units. z stays 1, so depth is not shrunk.
        board.transform.localScale = new Vector3(BoardScale, BoardScale, 1);
        // ms.rule and k.layout tie the three components on this object to each other, and
        // k.gameBoard hands the rule the scaled board's transform.
        ms.rule = k;
        ms.HighlightPref = highlight;
        ms.less100moves = "achievement_less_100_moves";
        ms.less80moves = "achievement_less_80_moves";
        ms.less3minutes = "achievement_less_3_minutes";
        ms.less2minutes = "achievement_less_2_minutes";
        ms.allAceUp = "achievement_all_aces_up";
        ms.dayOfTheMonth = "achievement_day_of_the_month";
        ms.properDay = "achievement_proper_day";
        k.layout = layout;
        k.gameBoard = board.transform;
        // 52 matches the start counts below: 24 in the stock plus 1 + 2 + … + 7 = 28 in the piles,
        // with the waste and the foundations empty.
        k.numberOfCards = 52;
        k.draggable = true;

        // Stock and waste top left, the foundations top right, the seven piles below (y before the top bar's margin).
        layout.layoutDecks = new List<strLayoutDeck>
        {
            Deck(LayoutScript.DeckType.Draw, "Stock", -300, 300, 24, 24, true),
            Deck(LayoutScript.DeckType.Draw, "Waste", -200, 300, 0, 24)
        };
        // Foundations 1 to 4 sit at x 0, 100, 200 and 300 on the top row, start empty and hold at
        // most 13 cards each.
        for (int i = 0; i < 4; i++) layout.layoutDecks.Add(Deck(LayoutScript.DeckType.As, "Foundation" + (i + 1), i * 100, 300, 0, 13));
        // Pile i+1 sits at x -300 + i·100 (-300 for the first, 300 for the seventh) and starts
        // with i+1 cards. Its cap of 19 is the seventh pile's six cards under its top card plus a
        // run of 13.
        for (int i = 0; i < 7; i++) layout.layoutDecks.Add(Deck(LayoutScript.DeckType.Game, "Pile" + (i + 1), -300 + i * 100, 150, i + 1, 19));
    }

    /// <summary>
    /// Packs one layout entry. Only the stock passes interact true; every other deck keeps the
    /// default false.
    /// </summary>
    static strLayoutDeck Deck(LayoutScript.DeckType type, string name, float x, float y, int start, int max, bool interact = false)
    {
        return new strLayoutDeck { type = type, dName = name, pos = new Vector3(x, y, 0), startCount = start, maxCount = max, interact = interact };
    }

    static void UIGame()
    {
        // A background canvas apart from the UI canvas. Its RawImage gets a colour tween and is
        // handed to the handler below.
        GameObject cb = Go("Canvas_Background");
        RawImage background = Add<RawImage>("img_pBackground", cb);
        background.gameObject.AddComponent<TweenColor>();

        GameObject c = Go("Canvas_UIs");
        // Handler and setter share the UI canvas. The handler gets the panels, the texts and the
        // two buttons wired to it. The setter gets the game buttons, which Btn creates without a
        // persistent listener because no target or method is passed.
        InGameUIHandler h = c.AddComponent<InGameUIHandler>();
        InGameUISetter set = c.AddComponent<InGameUISetter>();
        h.background = background;
        h.HintColorPref = hintColor;
        h.hintTextPref = hintText;
        h.sp_recto = Spr("hint_last");

        // InGameUI is the one panel left active when the scene is built.
        GameObject ig = h.InGameUI = Panel("InGameUI", c);
        GameObject ruban = Go("ruban", ig);
        h.ruban = (RectTransform)ruban.transform;
        ruban.AddComponent<TweenPosition>().to = new Vector3(0, -150, 0);
        // Counter returns the value text, so scoreText, timerText and moveText are the txt_
        // objects, not their labels.
        h.scoreText = Counter(ruban, "score", "SCORE", "0");
        h.scoreText.gameObject.AddComponent<TextIncrementAnim>();
        h.timerText = Counter(ruban, "time", "TIME", "00:00");
        h.moveText = Counter(ruban, "moves", "MOVES", "0");
        h.btn_close = Btn("btn_close", ruban);
        GameObject pb = h.pnl_button = Go("pnl_button", ig);
        set.Pause = Btn("Pause", pb, label: "PAUSE");
        set.Undo = Btn("btn_undo", pb, label: "UNDO");
        set.Redo = Btn("btn_redo", pb, label: "REDO");
        set.Hint = Btn("Hint", pb, label: "HINT");
        set.ColorHint = Btn("ColorHint", pb, label: "COLOR HINT");
        Btn("btn_settings", pb, h, "DisplaySettings", "SETTINGS");
        Btn("btn_stats", pb, h, "DisplayStats", "STATISTICS");
        h.hintText = Txt("txt_hint", ig, "");
        h.hintText.gameObject.AddComponent<GEAnim>();
        // An empty 1080 by 45 rectangle with no graphic, under the in-game panel.
        h.adfiller = (RectTransform)Go("adfiller", ig).transform;
        h.adfiller.sizeDelta = new Vector2(1080, 45);
        // imgDeco hangs from the canvas, not from InGameUI, so switching that panel off does not
        // hide it.
        h.imgDeco = Go("imgDeco", c).AddComponent<TweenPosition>();
        h.imgDeco.to = new Vector3(0, 400, 0);

        GameObject pu = h.PauseUI = Panel("PauseUI", c);
        h.img_bg = Img("img_bg", pu).gameObject.AddComponent<TweenColor>();
        Txt("txt_pause", pu, "PAUSE");
        set.Resume = Btn("Resume", pu, label: "RESUME");
        set.P_NewGame = Btn("P_NewGame", pu, label: "NEW GAME");
        set.P_Replay = Btn("P_Replay", pu, label: "REPLAY");
        Btn("P_Home", pu, h, "LoadHome", "HOME");

        GameObject wu = h.WinUI = Panel("WinUI", c);
        h.decoWin = Go("decoWin", wu).AddComponent<TweenPosition>();
        Txt("txt_win", wu, "YOU WIN!");
        h.winScore = Txt("txt_winScore", wu, "");
        h.newRecord = Txt("txt_newRecord", wu, "NEW RECORD!");
        set.W_NewGame = Btn("W_NewGame", wu, label: "NEW GAME");
        Btn("W_Home", wu, h, "LoadHome", "HOME");

        // Built switched on and turned off last, unlike the home scene's MainEventSystem, which is
        // left active.
        GameObject es = h.UIEventSystem = Go("EventSystem", null, false);
        es.AddComponent<EventSystem>();

        Off(pu);
        Off(wu);
        Off(es);
    }

    // A counter of the top bar: its group (shown or hidden by the settings), label and value.
    static Text Counter(GameObject parent, string name, string label, string value)
    {
        // The group pnl_score, pnl_time or pnl_moves holds both the label and the value, so hiding
        // the group hides both.
        GameObject g = Go("pnl_" + name, parent);
        Txt(name + "_label", g, label);
        return Txt("txt_" + name, g, value);
    }
}
