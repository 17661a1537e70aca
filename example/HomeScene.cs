/*
 * Builds the home scene in four parts: a Globals object holding the shared prefabs, card sprites,
 * default colour and audio clips; a touch event system; the mmusia object; and a HomeCanvas whose
 * MainHome script gets every screen. Buttons are wired by method name to MainHome or
 * CalendarScript. The daily-challenge panel gets seven vignettes and the calendar gets 42 day
 * cells. Every panel but HomeUI is switched off at the end, children before parents, so showing
 * ModesUI later shows neither of its panels nor the calendar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static partial class Scenes
{
    static void Home()
    {
        GameObject globals = Go("Globals", null, false);
        // These prefab fields read the statics that Prefabs fills. Register calls Prefabs before
        // any scene, which keeps them non-null here.
        Globals gl = globals.AddComponent<Globals>();
        gl.cardPrefab = card;
        gl.emptyDeckPrefab = emptyDeck;
        gl.haloPrefab = halo;
        gl.askPrefab = ask;
        gl.sp_cardBack = Spr("back0");
        gl.asBaseDeck = Spr("as_base");
        gl.marginCard = -420;
        // The first of the five colours the settings background picker offers, defined in
        // SettingsScene.cs.
        gl.BGColor = BackgroundColors[0];
        globals.AddComponent<SoundEventManager>();
        AudioCollection ac = globals.AddComponent<AudioCollection>();
        // Each clip has only a name and a length in seconds, from 0.15 for the menu sounds to 0.8
        // for sfx_game_explode.
        ac.sfx_game_flip = AudioClip.Create("sfx_game_flip", 0.2f);
        ac.sfx_game_deploy = AudioClip.Create("sfx_game_deploy", 0.5f);
        ac.sfx_game_explode = AudioClip.Create("sfx_game_explode", 0.8f);
        ac.sfx_game_move = AudioClip.Create("sfx_game_move", 0.2f);
        ac.sfx_game_toAs = AudioClip.Create("sfx_game_toAs", 0.3f);
        ac.sfx_menu_clic = AudioClip.Create("sfx_menu_clic", 0.15f);
        ac.sfx_menu_back = AudioClip.Create("sfx_menu_back", 0.15f);
        globals.AddComponent<DailyChallenge>();

        // A plain object without a RectTransform that carries the event system with touch input;
        // it is left active.
        GameObject es = Go("MainEventSystem", null, false);
        es.AddComponent<EventSystem>();
        es.AddComponent<TouchInputModule>();
        es.AddComponent<TouchActivator>();

        // mmusiaRoot is the UI root prefab built last in Prefabs, with its dialog, list and item
        // prefabs already attached.
        mmusia mm = Go("mmusia", null, false).AddComponent<mmusia>();
        mm.PackageName = "com.cardstudio.klondike";
        mm.uiRootPrefab = mmusiaRoot;

        GameObject home = Go("HomeCanvas");
        MainHome mh = home.AddComponent<MainHome>();
        MainCamera(home);
        mh.FacebookAchievement = "achievement_facebook";
        mh.MoreGamesAchievement = "achievement_more_games";
        mh.ShareAchievement = "achievement_share";
        mh.NewsLetterAchiev = "achievement_newsletter";
        mh.PromoTrack = "Home/CrossPromo";
        mh.PromoLink = "http://m.gamestudio.example/crosspromo";
        mh.tc_background = Img("bg", home).gameObject.AddComponent<TweenColor>();
        mh.HomeDeco = Go("HomeDeco", home);
        // HomeDeco's position tween targets y -400.
        mh.HomeDeco.AddComponent<TweenPosition>().to = new Vector3(0, -400, 0);
        // The two decoration cards tween to opposite angles, 20 and -20 degrees.
        mh.card1 = DecoCard("card1", home, 20);
        mh.card2 = DecoCard("card2", home, -20);

        GameObject hu = mh.HomeUI = Panel("HomeUI", home);
        Txt("title", hu, "KLONDIKE SOLITAIRE");
        // Btn wires each button to the MainHome method named by the string, so a click reaches
        // only a method of exactly that name.
        Btn("Play", hu, mh, "GoToModeUI", "PLAY");
        Btn("Settings", hu, mh, "DisplaySettings", "SETTINGS");
        Btn("PlayServices", hu, mh, "GoToPlayServices", "PLAY SERVICES").gameObject.AddComponent<KillMeIfNecessary>().onAmazon = true;
        Btn("MoreGames", hu, mh, "MoreGames", "MORE GAMES");
        // HomeButton is a plain UI object carrying its own script, not a Button.
        Go("HomeButton", hu).AddComponent<HomeButton>();
        Btn("OtherGames", hu, mh, "OtherGames", "OTHER GAMES");
        Btn("Facebook", hu, mh, "ShowFacebook", "FACEBOOK");
        Btn("NewsLetter", hu, mh, "NewsLetter", "NEWSLETTER");
        Btn("Share", hu, mh, "Share", "SHARE");
        Btn("CrossPromo", hu, mh, "CrossPromo", "CROSS PROMO");
        Btn("Quit", hu, mh, "GoToQuit", "QUIT");
        // With no label, the button's only children are the icon and the frame. The frame image
        // starts disabled and carries CheckAppofDay.
        GameObject aod = Btn("AppOfTheDay", hu, mh, "AppOfTheDay").gameObject;
        Add<RawImage>("icn", aod);
        Image frame = Img("frame", aod);
        frame.enabled = false;
        frame.gameObject.AddComponent<CheckAppofDay>();

        GameObject qu = mh.QuitUI = Panel("QuitUI", home);
        Txt("txt_quit", qu, "DO YOU WANT TO QUIT?");
        Btn("QuitYes", qu, mh, "QuitApp", "YES");
        // QuitNo, like the back buttons of the other screens, calls MainHome.Back.
        Btn("QuitNo", qu, mh, "Back", "NO");

        GameObject pu = mh.PlayServicesUI = Panel("PlayServicesUI", home);
        mh.icnGameCenter = Img("icn_gameCenter", pu);
        mh.spConnected = Spr("gpgs_connected");
        mh.spNotConnected = Spr("gpgs_not_connected");
        mh.spIosGamecenter = Spr("gamecenter");
        // The label is an empty string, not null, so the connection button still gets a label text
        // object, with no text in it.
        mh.btnConnexion = Btn("btn_connexion", pu, mh, "ConnectButton", "");
        mh.btnAchievement = Btn("btn_achievements", pu, mh, "ShowAchievs", "ACHIEVEMENTS");
        mh.btnLeaderboard = Btn("btn_leaderboards", pu, mh, "ShowLeaderboards", "LEADERBOARDS");
        Btn("btn_playServicesBack", pu, mh, "Back", "BACK");

        GameObject mu = mh.ModesUI = Panel("ModesUI", home);
        // The mode screen carries both its animator and the calendar script; MainHome and the
        // animator both keep references into it.
        ModeScreenAnimation msa = mh.modeScreenAnimator = mu.AddComponent<ModeScreenAnimation>();
        CalendarScript cal = mu.AddComponent<CalendarScript>();
        // ModeButton adds a 0.5 s anchor tween, plus a colour tween on the label, which is its
        // first child.
        msa.btn_Normal = ModeButton("btn_Normal", mu, mh, "OpenNormalPanel", "NORMAL");
        msa.btn_Daily = ModeButton("btn_Daily", mu, mh, "OpenDailyChallengePanel", "DAILY CHALLENGE");
        // The notification icon is a child of the daily button, so it shows and hides with it.
        msa.icn_notif = Img("icn_notif", msa.btn_Daily).gameObject;
        // One object, two references: MainHome's continueButton and the animator's btn_Continue.
        msa.btn_Continue = mh.continueButton = Btn("btn_Continue", mu, mh, "LoadSavedGame", "CONTINUE").gameObject;
        msa.btn_Back = Btn("btn_Back", mu, mh, "Back", "BACK").gameObject;

        // The normal and daily panels are children of ModesUI with 0.5 s anchor tweens. Each is
        // switched off on its own at the end, so activating ModesUI alone leaves them hidden.
        GameObject pn = msa.pnl_Normal = Go("pnl_Normal", mu);
        pn.AddComponent<TweenAnchor>().duration = 0.5f;
        msa.btn_easy = Btn("btn_easy", pn, mh, "LoadEasy", "EASY").gameObject;
        // The medium button is wired to LoadNormal.
        msa.btn_medium = Btn("btn_medium", pn, mh, "LoadNormal", "MEDIUM").gameObject;
        msa.btn_hard = Btn("btn_hard", pn, mh, "LoadHard", "HARD").gameObject;

        GameObject pd = msa.pnl_Daily = Go("pnl_Daily", mu);
        pd.AddComponent<TweenAnchor>().duration = 0.5f;
        msa.btn_calendar = Btn("btn_calendar", pd, cal, "DisplayCalendar", "CALENDAR").gameObject;
        // The seven vignettes, vignette0 to vignette6, sit under this mask object, each with its
        // own Launch button.
        GameObject mask = msa.mask_DayButton = Go("mask_DayButton", pd);
        cal.daysVignette = new DayVignetteScript[7];
        for (int i = 0; i < 7; i++) cal.daysVignette[i] = Vignette("vignette" + i, mask);
        // The day arrows call PreviousDay and NextDay; the calendar's month arrows call
        // PreviousMonth and NextMonth.
        cal.left_arrow_d = Btn("left_arrow_d", pd, cal, "PreviousDay").gameObject;
        cal.right_arrow_d = Btn("right_arrow_d", pd, cal, "NextDay").gameObject;

        // The calendar panel is a child of ModesUI, not of the daily panel, and is shared by
        // MainHome and CalendarScript.
        GameObject cp = mh.calendarPanel = cal.calendarPanel = Go("calendarPanel", mu);
        cal.t_month = Txt("t_month", cp, "");
        cal.left_arrow = Btn("left_arrow", cp, cal, "PreviousMonth").gameObject;
        cal.right_arrow = Btn("right_arrow", cp, cal, "NextMonth").gameObject;
        cal.daysCalendarTitle = new Text[7];
        for (int i = 0; i < 7; i++) cal.daysCalendarTitle[i] = Txt("dayTitle" + i, cp, "");
        GameObject days = Go("days", cp);
        cal.days = (RectTransform)days.transform;
        // These sprites are created once and shared by all 42 cells, while the palettes below are
        // new for each cell.
        Sprite cross = Spr("cross"), check = Spr("check"), green = Spr("green_ruban"), red = Spr("red_ruban");
        Sprite selected = Spr("day_selected"), notSelected = Spr("day");
        // 42 cells are six rows under the seven weekday titles, enough for any month: a 31-day
        // month starting on the last weekday spans six weeks.
        for (int i = 0; i < 42; i++)
        {
            DayCalendarScript d = Go("day" + i, days).AddComponent<DayCalendarScript>();
            // All of a cell's visuals sit under one graphic child, kept in graphicTransform.
            GameObject gt = d.graphicTransform = Go("graphic", d.gameObject);
            d.bg = Img("bg", gt);
            d.btn = Btn("btn_day", gt, d, "SelectedButton");
            d.nb = Txt("nb", gt, "");
            d.ol = d.nb.gameObject.AddComponent<Outline>();
            d.ruban = Img("ruban", gt);
            d.icn = Img("icn", gt);
            d.play = Img("play", gt);
            d.sp_cross = cross;
            d.sp_check = check;
            d.green_ruban = green;
            d.red_ruban = red;
            // The gray palette has a light gray background with a darker gray outline and text.
            d.p_gray = new DayColorPalette { bg = new Color(0.85f, 0.85f, 0.85f), outline = new Color(0.6f, 0.6f, 0.6f), txt = new Color(0.6f, 0.6f, 0.6f) };
            d.p_notSelected = new DayImagePalette { txt = Color.black, boutonImg = notSelected };
            d.p_Selected = new DayImagePalette { txt = Color.white, boutonImg = selected };
        }
        // As with every Tgl, flipping isOn and then pressing it calls the wired method, here
        // ToggleNotification.
        cal.notifToggle = Tgl("notifToggle", cp, cal, "ToggleNotification", "DAILY NOTIFICATION");

        Off(cp);
        Off(pd);
        Off(pn);
        Off(mu);
        Off(pu);
        Off(qu);
    }

    // A decoration card of the home screen, turning and fading as the screens change.
    static GameObject DecoCard(string name, GameObject parent, float angle)
    {
        // The rotation tween ends at the given angle around z; the colour tween ends at fully
        // transparent white.
        GameObject g = Img(name, parent).gameObject;
        g.AddComponent<TweenRotation>().to = new Vector3(0, 0, angle);
        g.AddComponent<TweenColor>().to = new Color(1, 1, 1, 0);
        return g;
    }

    // A mode button: it moves by its anchors and its label fades.
    static GameObject ModeButton(string name, GameObject parent, MainHome mh, string method, string label)
    {
        // GetChild(0) is the label that Btn adds, the button's only child. This needs a non-null
        // label, otherwise there is no child to get.
        GameObject g = Btn(name, parent, mh, method, label).gameObject;
        g.AddComponent<TweenAnchor>().duration = 0.5f;
        g.transform.GetChild(0).gameObject.AddComponent<TweenColor>();
        return g;
    }

    /// <summary>
    /// Builds one daily vignette: a button that calls the vignette's own Launch, the date text, the
    /// done ribbon, and the frame and lock images.
    /// </summary>
    static DayVignetteScript Vignette(string name, GameObject parent)
    {
        DayVignetteScript v = Go(name, parent).AddComponent<DayVignetteScript>();
        v._btn = Btn(name + "_btn", v.gameObject, v, "Launch");
        v.txtDate = Txt("txtDate", v.gameObject, "");
        v.done_ruban = Img("done_ruban", v.gameObject).gameObject;
        v.cadre = Img("cadre", v.gameObject);
        v.cadenas = Img("cadenas", v.gameObject);
        // toFade lists the four graphics to fade together; done_ruban is left out of it.
        v.toFade = new Graphic[] { v._btn.image, v.txtDate, v.cadre, v.cadenas };
        return v;
    }
}
