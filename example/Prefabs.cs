/*
 * Builds the reusable objects the scenes clone or keep: the card, empty-deck, halo, highlight,
 * rating-dialog and hint prefabs, and the mmusia root with its dialog, list and item prefabs. Each
 * comes from EngineHost.Prefab, called with a builder that adds components and child objects. The
 * results are kept in static fields that Home and Game hand to their scripts, so Prefabs must run
 * before those scenes are built. The card has a collider, a flip animation, a back, and three
 * fronts, all built switched off, with the first set as front.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Card size on the board, in the board's units.
    public static readonly Vector2 CardSize = new Vector2(80, 110);

    /// <summary>
    /// Filled by Prefabs and read when Home and Game build their objects; null until then.
    /// </summary>
    static GameObject card, emptyDeck, halo, highlight, ask, hintColor, hintText;
    static UIRootMMUSIABase mmusiaRoot;

    static void Prefabs()
    {
        // Each sprite set is one array, shared by reference by every front: 4 suits, 13 values and
        // 3 figures, named suit0…, value0… and figure0….
        Sprite[] suits = Sprites("suit", 4), values = Sprites("value", 13), figures = Sprites("figure", 3);
        card = EngineHost.Prefab("Card", g =>
        {
            CardScript c = g.AddComponent<CardScript>();
            c._coll = g.AddComponent<BoxCollider2D>();
            // The collider matches the card's 80 by 110 size and starts disabled.
            c._coll.size = CardSize;
            c._coll.enabled = false;
            CardFlipAnim flip = g.AddComponent<CardFlipAnim>();
            flip.speed = 0.3f;
            g.AddComponent<CardFireWorkAnim>();
            // The card's parts are plain objects (ui false) with sprite renderers, not UI objects.
            c.icnFront = Add<SpriteRenderer>("icnFront", g, false);
            c.back = Go("back", g, false);
            c.icnBack = c.back.AddComponent<SpriteRenderer>();
            // The flip animation and the card point to the same back object.
            flip.back = c.back;
            c.GrayFilter = Add<SpriteRenderer>("GrayFilter", g, false);
            c.fronts = new GameObject[3];
            // Three fronts: front0 uses no figures, while front1 and front2 set useFigures.
            for (int i = 0; i < 3; i++)
            {
                GameObject f = c.fronts[i] = Go("front" + i, g, false);
                CardStyleSetter s = f.AddComponent<CardStyleSetter>();
                s.sp_colors = suits;
                s.sp_values = values;
                s.sp_figures = figures;
                s.useFigures = i > 0;
                // Each front gets two suit renderers, the small and the big icnColor, and one
                // value renderer.
                s.icnColor = new[] { Add<SpriteRenderer>("icnColor", f, false), Add<SpriteRenderer>("icnColorBig", f, false) };
                s.icnValues = new[] { Add<SpriteRenderer>("icnValue", f, false) };
                s.icnFigure = Add<SpriteRenderer>("icnFigure", f, false);
                // All three fronts share the card's single GrayFilter renderer.
                s.grayFilter = c.GrayFilter;
                // Every front is switched off after it is built; c.front then defaults to front0.
                Off(f);
            }
            c.front = c.fronts[0];
        });

        emptyDeck = EngineHost.Prefab("EmptyDeck", g =>
        {
            // The empty deck gets a collider of the card's size and a base_deck sprite child.
            g.AddComponent<BoxCollider2D>().size = CardSize;
            Add<SpriteRenderer>("base_deck", g, false).sprite = Spr("base_deck");
        });

        halo = EngineHost.Prefab("Halo", g => g.AddComponent<SpriteRenderer>().sprite = Spr("halo"));
        highlight = EngineHost.Prefab("Highlight", g =>
        {
            g.AddComponent<SpriteRenderer>().sprite = Spr("highlight");
            g.AddComponent<HighlightScript>();
        });

        ask = EngineHost.Prefab("Ask4Rate", g =>
        {
            g.AddComponent<RectTransform>();
            Ask4RateScript a = g.AddComponent<Ask4RateScript>();
            a.AskText = Txt("AskText", g, "Do you like %1S? Please rate it!");
            Btn("Yes", g, a, "YesClicked", "YES");
            Btn("No", g, a, "NoClicked", "NO");
            Btn("Close", g, a, "CloseCliked");
            // never holds the toggle; flipping it and then pressing it calls NeverAgainClicked.
            a.never = Tgl("NeverAgain", g, a, "NeverAgainClicked", "DON'T ASK AGAIN");
        });

        // The colour hint: a column of values under a pile, one item each.
        hintColor = EngineHost.Prefab("HintColor", g => g.AddComponent<RectTransform>());
        // The hint text prefab is an image with one text child named Text.
        hintText = EngineHost.Prefab("HintText", g =>
        {
            g.AddComponent<RectTransform>();
            g.AddComponent<Image>();
            Txt("Text", g, "");
        });

        // The five mmusia prefabs are built before the root so that its builder can attach them.
        GameObject dialog = EngineHost.Prefab("MMUSIAPromoDialog", g =>
        {
            g.AddComponent<RectTransform>();
            MMUSIAPromoDialogBase d = g.AddComponent<MMUSIAPromoDialogBase>();
            d.title = Txt("title", g, "");
            d.descr = Txt("descr", g, "");
            d.icone = Add<RawImage>("icone", g);
            Btn("Download", g, d, "Download", "DOWNLOAD");
        });
        GameObject moreGames = EngineHost.Prefab("MMUSIAMoreGames", g =>
        {
            g.AddComponent<RectTransform>();
            MMUSIAMoreGamesBase m = g.AddComponent<MMUSIAMoreGamesBase>();
            m.LoadingObj = Txt("Loading", g, "LOADING...").gameObject;
            // Items is the empty child handed over as PanelItems.
            m.PanelItems = Go("Items", g).transform;
        });
        GameObject news = EngineHost.Prefab("MMUSIANews", g =>
        {
            g.AddComponent<RectTransform>();
            MMUSIANewsBase m = g.AddComponent<MMUSIANewsBase>();
            m.LoadingObj = Txt("Loading", g, "LOADING...").gameObject;
            m.PanelItems = Go("Items", g).transform;
        });
        GameObject moreGamesItem = EngineHost.Prefab("MMUSIAMoreGameItem", g =>
        {
            g.AddComponent<RectTransform>();
            MMUSIAMoreGameItem m = g.AddComponent<MMUSIAMoreGameItem>();
            m.title = Txt("title", g, "");
            m.descr = Txt("descr", g, "");
            m.icone = Add<RawImage>("icone", g);
            Btn("Button", g, m, "Clicked");
        });
        GameObject newsItem = EngineHost.Prefab("MMUSIANewsItem", g =>
        {
            g.AddComponent<RectTransform>();
            MMUSIANewsItem m = g.AddComponent<MMUSIANewsItem>();
            m.title = Txt("title", g, "");
            m.descr = Txt("descr", g, "");
            m.icone = Add<RawImage>("icone", g);
            Btn("Button", g, m, "Clicked");
        });
        // GetComponent takes the root's script, so the field holds that component rather than the
        // object.
        mmusiaRoot = EngineHost.Prefab("UIRootMMUSIA", g =>
        {
            g.AddComponent<RectTransform>();
            g.AddComponent<CanvasScaler>();
            UIRootMMUSIABase r = g.AddComponent<UIRootMMUSIABase>();
            // The root's camera is a non-UI child; Anchor is a UI child with Panel under it.
            r.CameraRoot = Add<Camera>("Camera", g, false);
            r.Anchor = (RectTransform)Go("Anchor", g).transform;
            r.Panel = (RectTransform)Go("Panel", r.Anchor.gameObject).transform;
            r.MMUSIAPromoDialog = dialog;
            r.MMUSIAMoreGames = moreGames;
            r.MMUSIANews = news;
            r.moreGamesPrefab = moreGamesItem;
            r.newsPrefab = newsItem;
        }).GetComponent<UIRootMMUSIABase>();
    }
}
