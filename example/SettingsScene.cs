/*
 * Builds the settings and statistics scenes, each as a root object with a Canvas and a fading
 * panel. Settings wires toggles and buttons to SettingsScript and adds three pop-ups, for card
 * face, background and card back, whose choice buttons pass their index; the pop-ups are switched
 * off at the end. Statistics gives StatisticScript eight rows of two texts and a reset
 * confirmation that starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The table colours the background picker offers.
    static readonly Color[] BackgroundColors =
    {
        new Color(0f, 0.47f, 0.22f), new Color(0.1f, 0.3f, 0.6f), new Color(0.6f, 0.1f, 0.1f),
        new Color(0.4f, 0.2f, 0.5f), new Color(0.3f, 0.3f, 0.3f)
    };

    static void Settings()
    {
        GameObject root = Go("SettingsScene", null, false);
        Add<Camera>("SettingsCamera", root, false);
        GameObject p = Panel("Settings", Go("Canvas", root));
        SettingsScript s = p.AddComponent<SettingsScript>();
        s.background = Img("background", p).gameObject.AddComponent<TweenColor>();
        s.imgDeco = Go("imgDeco", p).AddComponent<TweenPosition>();
        // imgDeco's position tween targets y 400, the same target as in the game UI.
        s.imgDeco.to = new Vector3(0, 400, 0);
        Txt("title", p, "SETTINGS");
        s.toggle_sound = Tgl("toggle_sound", p, s, "ToggleSound", "SOUND");
        s.toggle_moves = Tgl("toggle_moves", p, s, "ToggleMoves", "SHOW MOVES");
        s.toggle_time = Tgl("toggle_time", p, s, "ToggleTime", "SHOW TIME");
        // toggle_alt sits under its own row_alt object, so hiding that row hides the toggle too.
        s.toggle_alt = Tgl("toggle_alt", Go("row_alt", p), s, "Toggle3Cards", "DRAW 3 CARDS");
        Btn("btn_recto", p, s, "DisplayRectoSettings", "CARD FACE");
        Btn("btn_background", p, s, "DisplayBackgroundSettings", "BACKGROUND");
        Btn("btn_verso", p, s, "DisplayVersoSettings", "CARD BACK");
        Btn("btn_policies", p, s, "ShowPolicies", "PRIVACY POLICY");
        Btn("btn_stats", p, s, "Statistics", "STATISTICS");
        Btn("btn_back", p, s, "Back", "BACK");

        GameObject rp = s.rectoPopUp = Go("rectoPopUp", p);
        s.smallHalo = new Image[3];
        s.bigCardsnHalo = new GameObject[3];
        s.smallCards = new CanvasGroup[3];
        for (int i = 0; i < 3; i++)
        {
            // With arg i, the button calls SettingRecto(i). It has no label, so each choice button
            // holds only its CanvasGroup and its smallHalo image.
            Button b = Btn("recto" + i, rp, s, "SettingRecto", null, i);
            s.smallCards[i] = b.gameObject.AddComponent<CanvasGroup>();
            s.smallHalo[i] = Img("smallHalo", b.gameObject);
            // The bigCard objects are siblings of the buttons under the pop-up, each with one halo
            // image.
            s.bigCardsnHalo[i] = Go("bigCard" + i, rp);
            Img("halo", s.bigCardsnHalo[i]);
        }
        Btn("recto_close", rp, s, "CloseSettingsRecto", "OK");

        GameObject bp = s.backgroundPopUp = Go("backgroundPopUp", p);
        // One choice per palette colour: five buttons calling SettingBackground(0) to
        // SettingBackground(4), each with an image in its colour.
        s.bgColors = new Image[BackgroundColors.Length];
        for (int i = 0; i < s.bgColors.Length; i++)
        {
            s.bgColors[i] = Img("color", Btn("background" + i, bp, s, "SettingBackground", null, i).gameObject);
            s.bgColors[i].color = BackgroundColors[i];
        }
        // smallsBg uses a literal 5, equal to the palette's length. It sits on the panel outside
        // the pop-up, so it stays visible while the pop-up is off.
        s.smallsBg = new Image[5];
        for (int i = 0; i < 5; i++) s.smallsBg[i] = Img("smallBg" + i, p);
        Btn("background_close", bp, s, "CloseSettingsBackground", "OK");

        GameObject vp = s.versoPopUp = Go("versoPopUp", p);
        // Four card backs, back0 to back3. back0 is also the name of the default back that Home
        // gives Globals, as a separate Sprite.
        s.versoImage = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            s.versoImage[i] = Img("verso", Btn("verso" + i, vp, s, "SettingsVerso", null, i).gameObject);
            s.versoImage[i].sprite = Spr("back" + i);
        }
        s.smallVersoImage = new Image[3];
        // Three small back previews sit on the panel, while the pop-up offers four choices.
        for (int i = 0; i < 3; i++) s.smallVersoImage[i] = Img("smallVerso" + i, p);
        Btn("verso_close", vp, s, "CloseSettingsVerso", "OK");

        Off(rp);
        Off(bp);
        Off(vp);
    }

    static void Statistics()
    {
        GameObject root = Go("StatScene", null, false);
        StatisticScript st = root.AddComponent<StatisticScript>();
        GameObject p = Panel("Statistics", Go("Canvas", root));
        Txt("title", p, "STATISTICS (ONE CARD, THREE CARDS)");
        // Row adds a label and two value texts, name0 and name1. Going by the title, index 0 is
        // one card and index 1 is three cards.
        Text[] Row(string name, string label)
        {
            Txt(name + "_label", p, label);
            return new[] { Txt(name + "0", p, ""), Txt(name + "1", p, "") };
        }
        st.wonLabels = Row("won", "WON");
        st.lostLabels = Row("lost", "LOST");
        st.successLabels = Row("success", "SUCCESS");
        st.bestTimelabels = Row("bestTime", "BEST TIME");
        st.averageTimeLabels = Row("averageTime", "AVERAGE TIME");
        st.minimumMovesLabels = Row("minimumMoves", "LEAST MOVES");
        st.averageMovesLabels = Row("averageMoves", "AVERAGE MOVES");
        st.bestScoreLabels = Row("bestScore", "BEST SCORE");
        Btn("btn_reset", p, st, "Reset", "RESET");
        Btn("btn_back", p, st, "Back", "BACK");
        // The reset pop-up asks before ValidReset is called; NO calls ClosePopUp.
        GameObject pop = st.popUp = Go("popUp", p);
        Txt("txt_reset", pop, "RESET THE STATISTICS?");
        Btn("popUp_yes", pop, st, "ValidReset", "YES");
        Btn("popUp_no", pop, st, "ClosePopUp", "NO");
        Off(pop);
    }
}
