/*
 * Runs one solitaire-style card game session in Unity. It deals a board through an AbstractRule,
 * turns mouse and touch input into taps, drags and drops of card piles, and keeps undo and redo
 * stacks of GameState snapshots. Each frame, Update handles the back key, advances the timer and
 * score penalty, shows an idle highlight, drives dragging and checks for a win. A player move
 * pushes a snapshot onto backward before it changes the board and pops it again when the move is
 * refused, so the stacks match the moves that really happened. On a win, EndGame and SavePrefs
 * update the stored statistics in Globals and submit achievements through PluginScript.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MainScript : MonoBehaviour
{
    /// <summary>
    /// Game rules and board owner; most board changes go through it. If it is left unassigned,
    /// Start takes the AbstractRule on the same GameObject.
    /// </summary>
    public AbstractRule rule;
    /// <summary>
    /// Undo stack. A snapshot is added before each move, so the last entry is the state to return
    /// to. PauseGame, OnApplicationPause and OnApplicationQuit also push saved snapshots here.
    /// </summary>
    public List<GameState> backward;
    /// <summary>
    /// Redo stack filled by PreviousState. A new move clears it, so redo only replays undone steps.
    /// </summary>
    public List<GameState> forward;

	/// <summary>
	/// Achievement identifiers passed to PluginScript.submitAchievement from SavePrefs when the
	/// matching move, time or daily-challenge condition holds.
	/// </summary>
	[achievment]public string less100moves;
	[achievment]public string less80moves;
	[achievment]public string less3minutes;
	[achievment]public string less2minutes;
	[achievment]public string allAceUp;
	[achievment]public string dayOfTheMonth;
	[achievment]public string properDay;

    /// <summary>
    /// Undo and redo buttons. WaitForUIToLoad replaces them with the scene objects named btn_undo
    /// and btn_redo, and Update enables each one only while its stack is non-empty.
    /// </summary>
    public Button btn_previous;
    public Button btn_next;

    /// <summary>
    /// World position where the press began. The drag test measures distance from it and raycasts
    /// at it, so the card picked is the one under the original press point.
    /// </summary>
    Vector3 _startPos;
    /// <summary>
    /// _clicking is true from button press until the press turns into a drag attempt or is
    /// released; _dragging is true while a dragged pile follows the pointer.
    /// </summary>
    bool _dragging, _clicking;
	bool _coloredHintDisplayed;
	/// <summary>
	/// Cleared when a deal finishes; if still false on a win, they raise the no-hint and no-undo
	/// counters in SavePrefs.
	/// </summary>
	bool _hintUsed;
	bool _undoUsed;

    /// <summary>
    /// Temporary DeckGame holding the cards being dragged, created in CreateDraggingDeck and
    /// destroyed in ReleaseDraggingDeck.
    /// </summary>
    DeckGame _deckDragged;
	/// <summary>
	/// Seconds the current press has been held, compared against 1.5 to start a drag.
	/// </summary>
	float _startClick;
	bool _hintPlaying;
	/// <summary>
	/// Deck the dragged cards came from; they go back here when no drop target accepts them.
	/// </summary>
	AbstractDeck _startDeck;
	/// <summary>
	/// Set when a held press led to CreateDraggingDeck, so the following button release is not also
	/// handled as a tap.
	/// </summary>
	bool _triedDrag;
	/// <summary>
	/// True only until the first deal, which waits 1 second instead of 0.01.
	/// </summary>
	bool _fromLoad;
	/// <summary>
	/// True when the current game came from a save; Restart then reloads the starting layout
	/// through the rule instead of using the in-memory snapshot.
	/// </summary>
	bool _wasFromSave;

	/// <summary>
	/// Once win is set, Update stops timing and input; paused is set by PauseGame.
	/// </summary>
	bool win; public bool paused;
    bool started;
    int _moves;
    float _timer;
	/// <summary>
	/// Seconds since the last timed score penalty.
	/// </summary>
	float lastTick;
	/// <summary>
	/// Snapshot of the board right after dealing, applied by Restart.
	/// </summary>
	GameState original;
    IEnumerator _hintRoutine;
    /// <summary>
    /// Hints currently shown: either the list from AskHint or the single idle hint created in
    /// Update.
    /// </summary>
    List<HintScript> _hints;

    public GameObject HighlightPref;
    /// <summary>
    /// Seconds without input, drag, running hint or automatic move; the idle highlight appears once
    /// this passes 15.
    /// </summary>
    float _idleTime;

    /// <summary>
    /// True while idle highlight objects exist. DeleteHints removes them and clears the flag, which
    /// lets the idle timer run again.
    /// </summary>
    bool _displayHighlight;

    List<GameObject> highlights;

    /// <summary>
    /// Setting the move count also refreshes the move display, so every moves++ in this class
    /// updates the UI.
    /// </summary>
    int moves
    {
        get
        {
            return _moves;
        }
        set
        {
            _moves = value;
            InGameUIHandler.Instance.UpdateMove(_moves);
        }
    }

    /// <summary>
    /// Setting elapsed seconds also refreshes the display; Update adds Time.deltaTime on each
    /// unpaused frame, so the display refreshes every frame.
    /// </summary>
    float timer
    {
        get
        {
            return _timer;
        }
        set
        {
            _timer = value;
            InGameUIHandler.Instance.UpdateTimer(_timer);
        }

    }

    void Start()
    {
		_fromLoad = true;
		PluginScript.Instance.showPub(0,0,0);
		// Volume is all or nothing, taken from the stored sound setting.
		AudioListener.volume = Globals.Instance.playSounds.val ?  1f:0f;
		// With no MainHome object in the scene, the game loads its own UI and starts a game once
		// that UI is ready.
		if (!FindObjectOfType<MainHome>()) {
			StartCoroutine (WaitForUIToLoad());
		}
        if (rule == null)
        {
            rule = GetComponent<AbstractRule>();
        }

        // The lists are created here, before the coroutine above resumes from its first yield and
        // reaches NewGame, which clears them.
        _hints = new List<HintScript>();
        backward = new List<GameState>();
        forward = new List<GameState>();
        backward.Clear();
        forward.Clear();

    }

	/// <summary>
	/// Loads the UIGame scene additively and waits for it. If no EventSystem exists afterwards, the
	/// UI's own one is activated and made current so the buttons receive input.
	/// </summary>
	public IEnumerator WaitForUIToLoad(){
		yield return Application.LoadLevelAdditiveAsync("UIGame");
        EventSystem[] lEventSystems = FindObjectsOfType<EventSystem>();
        if (lEventSystems.Length == 0 )
        {
            InGameUIHandler.Instance.UIEventSystem.SetActive(true);
            EventSystem.current = InGameUIHandler.Instance.UIEventSystem.GetComponent<EventSystem>();
        }
        // btn_next is the redo button and btn_previous the undo button.
        btn_next = GameObject.Find("btn_redo").GetComponent<Button>();
        btn_previous = GameObject.Find("btn_undo").GetComponent<Button>();
		NewGame(false, false);
	}

    /// <summary>
    /// Sets the stored games-in-a-row count back to zero; SavePrefs raises it on each win.
    /// </summary>
    public  void ResetRow(){
        Globals.Instance.gameInARow.val=0;
    }
    /// <summary>
    /// Starts a fresh deal. A request from the pause menu is ignored while a UI animation plays.
    /// The stacks are cleared, both buttons disabled, the board cleared and regenerated and the
    /// counters reset; then DistribCards runs as a coroutine, so the deal itself finishes in later
    /// frames.
    /// </summary>
    public void NewGame(bool fromWin = false, bool fromPause = false)
    {

        if (InGameUIHandler.Instance.animIsPlaying && fromPause) {
            return;
        }

        this.GetComponent<FireworkAnim>().Stop();
        InGameUIHandler.Instance.NewGame();

        backward.Clear();
        forward.Clear();


        btn_next.interactable = false;
        btn_previous.interactable = false;

        InitGamePref();

        rule.ClearBoard();
        rule.GenerateBoard(Globals.Instance.emptyDeckPrefab, Globals.Instance.cardPrefab);
        moves = 0;
        timer = 0f;
        lastTick = 0f;
        InGameUIHandler.Instance.score = 0;

        Globals.Instance.globalNbGames.val++;



        DeleteHints();
        StartCoroutine(DistribCards(fromWin, fromPause));
        // A fresh list for the idle highlight. DeleteHints above reads the previous list only when
        // _displayHighlight is set.
        highlights = new List<GameObject>();
    }

    /// <summary>
    /// Deals the cards after a short delay. The deal comes from a saved game, a daily challenge or
    /// a new game of the current difficulty, in that order of precedence. rule.DistribAnim then
    /// runs to completion before play is enabled; w and p only add suffixes to the tracking event.
    /// </summary>
    IEnumerator DistribCards(bool w, bool p)
    {

        yield return new WaitForSeconds(_fromLoad ? 1f : 0.01f);
		_fromLoad = false;

        string fw = w ? "/NewFromWin" : string.Empty;
        string fp = p ? "/NewFromPause" : string.Empty;
        if (Globals.Instance.loadSavedGame)
        {
			PluginScript.Instance.track("Game/LoadGame");
            LoadGame();
            Globals.Instance.loadSavedGame = false;


        }
        else if (Globals.Instance.isDailyChallenge)
        {
			PluginScript.Instance.track("Game/DailyChallenge/"+ Globals.Instance.selectedDay + string.Empty + fw + string.Empty + fp);

            // Seeding UnityEngine.Random with the selected day repeats the same random sequence
            // for that day. The challenge is dealt as Easy whatever currentDiff holds.
            Random.seed = Globals.Instance.selectedDay;
            rule.ParametricAssignation(Globals.eDifficulty.Easy);
            _wasFromSave = false;
        }
        else
        {
			PluginScript.Instance.track("Game/NewGame/" + Globals.Instance.currentDiff.ToString() + string.Empty + fw + string.Empty + fp);

            _wasFromSave = false;
            rule.ParametricAssignation(Globals.Instance.currentDiff);
        }

        // Waiting on the nested coroutine keeps started false, so Update ignores input and timing
        // until the dealing animation ends.
        IEnumerator r = rule.DistribAnim();
        yield return StartCoroutine(r);

        paused = false;
        win = false;

		_undoUsed = false;
		_hintUsed = false;
        started = true;
        InGameUIHandler.Instance.started = true;
        _idleTime = 0f;


        // A loaded game keeps the original that LoadGame read, unless it was missing or failed
        // TestValidity. Every other deal records the current board as the new original.
        if (!_wasFromSave || original == null)
        {
            original = new GameState(rule);
            original.SaveOriginal();
        }
    }

    /// <summary>
    /// Immediately destroys the GameObject of every HintScript in the scene. Unlike DeleteHints, it
    /// does not stop the hint coroutine or touch the idle highlights.
    /// </summary>
    void destroyHints()
    {
        HintScript[] lHints = FindObjectsOfType<HintScript>();
        foreach (HintScript lHint in lHints)
        {
            DestroyImmediate(lHint.gameObject);
        }
    }

    /// <summary>
    /// Returns the board to its dealt layout without a new deal. It is refused while a UI animation
    /// or an automatic move runs. The undo and redo history, counters and score are reset, and each
    /// child deck recomputes its depths after the state is applied.
    /// </summary>
    public void Restart()
    {
        if (InGameUIHandler.Instance.animIsPlaying) {
            return;
        }

        if (rule.movingAuto)
        {
            return;
        }

        this.GetComponent<FireworkAnim>().Stop();

        destroyHints();
        PluginScript.Instance.track("Game/Restart/"+(Globals.Instance.isDailyChallenge ? "DailyChallenge/"+Globals.Instance.selectedDay : Globals.Instance.currentDiff.ToString()));

        InGameUIHandler.Instance.NewGame();
        // For a saved game the starting layout is read again through the rule. Otherwise the
        // snapshot taken after dealing is applied, and nothing is applied when it is null.
        if(_wasFromSave){

            original = rule.loadOriginalState();
            original.ApplyState(rule);
        }
        if (original != null && !_wasFromSave)
        {
            original.ApplyState(rule);
        }


        backward.Clear();
        forward.Clear();

        btn_next.interactable = false;
        btn_previous.interactable = false;

        paused = false;
        win = false;
        moves = 0;
        timer = 0f;
        lastTick = 0f;
        InGameUIHandler.Instance.score = 0;
		InGameUIHandler.Instance.started = true;
        started = true;
        _idleTime = 0f;

		SoundEventManager.I.Play(AudioCollection.I.sfx_game_deploy,0);
    


        destroyHints();
        rule.CheckFreeDeck();


        AbstractDeck[] decks = GetComponentsInChildren<AbstractDeck>();
        
        foreach (AbstractDeck d in decks)
        {
            d.computeDepths();
        }
    }

    /// <summary>
    /// Restores a saved game through the rule, then copies the stored score, moves and time. The
    /// original layout is kept for Restart only when it passes TestValidity. gameSaved is cleared
    /// once the save has been read.
    /// </summary>
    void LoadGame()
    {
        _wasFromSave = true;

        original = rule.loadOriginalState();
        
        rule.loadGame();
        
        if (original != null && !original.TestValidity()) 
        {
            original = null;
        }
        InGameUIHandler.Instance.score = Globals.Instance.stateScore.val;
        moves = Globals.Instance.stateMoves.val;
        timer = Globals.Instance.stateTime.val;

        Globals.Instance.gameSaved.val = false;
    }

    /// <summary>
    /// Starts the fireworks over the as decks, records statistics and counts wins toward the rating
    /// prompt. askGame rises by one per win; once it exceeds 2 (the fourth win counting from zero)
    /// and the prompt is enabled, the prompt is shown and the counter returns to zero.
    /// </summary>
    void EndGame(bool win)
    {

		PluginScript.Instance.track("Game/Win/"+(Globals.Instance.isDailyChallenge ? "DailyChallenge/"+Globals.Instance.selectedDay : Globals.Instance.currentDiff.ToString()));
        this.GetComponent<FireworkAnim>().Set(rule.asDecks);
        this.GetComponent<FireworkAnim>().StartAnim();
        
        SavePrefs(win);

        if (Globals.Instance.showAsk4Rate.val && Globals.Instance.askGame.val>2) {
            GameObject g = Instantiate(Globals.Instance.askPrefab);
            g.transform.SetParent(InGameUIHandler.Instance.transform);
            // The prompt's RectTransform is stretched to fill its parent with zero offsets.
            RectTransform r = g.GetComponent<RectTransform>();
            r.anchorMin = Vector2.zero;
            r.anchorMax = Vector2.one;
            r.anchoredPosition = Vector2.zero;
            r.localScale = Vector3.one;
            r.offsetMin = Vector2.zero;
            r.offsetMax = Vector2.zero;
            Globals.Instance.askGame.val =0;
            Globals.Instance.alreadyAsked = true;
        } else {
            Globals.Instance.askGame.val++;
        }

        Globals.Instance.gameSaved.val = false;
    }

    /// <summary>
    /// Moves every card from the first draw deck, then from each game deck, onto the as decks,
    /// thirteen per deck, taking each deck's cards from the last one down. For example, 20 cards in
    /// the draw deck fill as deck 0 with 13 and put the next 7 on as deck 1, where the game decks'
    /// cards continue.
    /// </summary>
    void SendToAs()
    {

        int counter = 0;
        int lParent = 0;
        for (int i = rule.drawDecks[0].cards.Count - 1; i >= 0; i--)
        {
            CardScript c = rule.drawDecks[0].cards[i];

            c.RemoveFromDeck();
            rule.asDecks[lParent].AddCard(c, true);
            counter++;
            if (counter == 13)
            {
                counter = 0;
                lParent++;
            }
        }

        foreach (DeckGame g in rule.gameDecks)
        {
            for (int l = g.cards.Count - 1; l >= 0; l--)
            {
                CardScript c = g.cards[l];

                c.RemoveFromDeck();
                rule.asDecks[lParent].AddCard(c, true);
                counter++;
                if (counter == 13)
                {
                    counter = 0;
                    lParent++;
                }
            }
        }
    }

    /// <summary>
    /// Per-frame loop. The back key is handled first, so it also works while paused or after a win;
    /// everything after the early return runs only during active play.
    /// </summary>
    void Update()
    {


        if (Input.GetKeyUp(KeyCode.Escape))
        {
            DeleteHints();
            _idleTime = 0f;
            // An open statistics or settings screen takes the back key first and closes itself.
            if(GameObject.Find("StatScene")){
                FindObjectOfType<StatisticScript>().Back();
                return;
            }
            if(GameObject.Find("SettingsScene")){
                FindObjectOfType<SettingsScript>().Back();
                return;
            }
            // After a win the key returns home; otherwise it toggles the pause menu.
            if (this.win)
            {
                InGameUIHandler.Instance.LoadHome();
            }
            else
            {
                PauseGame(!paused);
                SoundEventManager.I.Play(AudioCollection.I.sfx_menu_back);
            }
        }


        if (win || paused || !started )
        {
            return;
        }
        btn_next.interactable = forward.Count > 0;
        btn_previous.interactable = backward.Count > 0;
        timer += Time.deltaTime;
		// With the time display on, the score drops by 2 every 10 seconds. After 35 seconds of
		// play it has lost 6 points and lastTick holds the remaining 5.
		if(Globals.Instance.showTime.val){
            lastTick += Time.deltaTime;

            if(lastTick>=10){
                InGameUIHandler.Instance.score-=2;
                lastTick=0;
            }
		}

        // The idle hint appears after more than 15 seconds without input, drag, running hint or
        // automatic move. It appears only once, until DeleteHints clears it.
        if (!_displayHighlight && !_dragging && !_hintPlaying && !rule.movingAuto)
        {
            _idleTime += Time.deltaTime;
            if (_idleTime > 15)
            {
                _displayHighlight = true;

                HintScript hint = rule.askOneHint();
                _hints.Clear();
                _hints.Add(hint);
                highlights = new List<GameObject>();

                GameObject h;
                // When the hint names a target deck, its cards get highlights. Face-down cards are
                // skipped unless the hint is a draw, and for a draw only the first card is marked.
                if (_hints[0] != null && _hints[0].hintDeck != null)
                {
                    foreach(CardScript c in _hints[0].hintDeck.cards)
                    {
                        if (!c.showing && !_hints[0].drawInt)
                            continue;
                        h = Instantiate(HighlightPref);
                        h.transform.parent = c.transform;
                        h.transform.localScale = new Vector3(29.7675f, 29.7675f, 29.7675f);
                        h.transform.localPosition = Vector3.zero;
                        // The target's last card gets sortingOrder depth + 3 + the start deck's
                        // card count, so depth 10 with a 4-card start deck gives 17. Other cards
                        // get depth × 3 − 1, one below the halo order used for hint cards.
                        if (c == _hints[0].hintDeck.GetLastCard())
                        {
                            h.GetComponent<SpriteRenderer>().sortingOrder = c.depth + 3 + _hints[0].startDeck.cards.Count;
                        }
                        else
                        {
                            h.GetComponent<SpriteRenderer>().sortingOrder = c.depth * 3 - 1;
                        }
                        highlights.Add(h);
                        if (_hints[0].drawInt)
                        {
                            // With the draw deck empty, DisableAll is called on the highlighted
                            // card of a draw hint.
                            if (rule.drawDecks[0].cards.Count == 0)
                                c.DisableAll();
                            break;
                        }
                    }
                }
                else if (_hints[0] != null)
                {
                    if (_hints[0].cards != null)
                    {
                        foreach (CardScript c in _hints[0].cards)
                        {
                            GameObject halo = Instantiate(Globals.Instance.haloPrefab);
                            halo.transform.parent = c.transform;
                            halo.transform.localScale = new Vector3(29.7675f, 29.7675f, 29.7675f);
                            halo.transform.localPosition = Vector3.zero;
                            halo.GetComponent<SpriteRenderer>().sortingOrder = c.depth * 3;
                            highlights.Add(halo);
                        }
                    }
                    else {
                        h = Instantiate(Globals.Instance.haloPrefab);
                        h.transform.parent = _hints[0].startDeck.transform;
                        h.transform.localScale = new Vector3(29.7675f, 29.7675f, 29.7675f);
                        h.transform.localPosition = Vector3.zero;
                        highlights.Add(h);
                    }

                }

            }
        }

        Vector3 mp = Vector3.zero;

        // On press, touches over UI elements are ignored, and so is any press while the rule is
        // not draggable. Otherwise hints are cleared and the press starts timing for a possible
        // drag.
        if (Input.GetMouseButtonDown(0))
        {

            if (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {

                return;
            }
            if (!rule.draggable)
                return;
            if (_coloredHintDisplayed)
            {
                InGameUIHandler.Instance.DestroyColorUI();
                _coloredHintDisplayed = false;
            }
            DeleteHints();
            _idleTime = 0f;
            _startClick = 0f;

            _clicking = true;

            _startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        }
        else if (Input.GetMouseButtonUp(0))
        {
            _idleTime = 0f;
            // On release, a release over UI counts only while dragging. A live drag ends in a
            // drop, and a release after a drag attempt that produced no pile is swallowed.
            // Otherwise a raycast at the release point is handled as a tap.
            if (EventSystem.current.IsPointerOverGameObject() && !_dragging)
            {
                return;
            }
            if (_dragging && _deckDragged != null)
            {
                _triedDrag = false;
                ReleaseDraggingDeck();
                return;
            }
            if (_clicking)
                _clicking = false;
            if (_triedDrag)
            {
                _triedDrag = false;
                return;
            }

            mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D r = Physics2D.Raycast(mp, Vector2.zero);
            if (r)
            {
                CheckHit(r);
            }
        }

        // A press becomes a drag attempt after 1.5 seconds, or once the pointer is more than 0.08
        // world units from the press point. Either way _clicking ends, so the test runs once per
        // press.
        if (_clicking && rule.draggable)
        {
            _startClick += Time.deltaTime;
            mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (_startClick > 1.5f || Vector3.Distance(_startPos, mp) > 0.08f)
            {
                mp = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D pr = Physics2D.Raycast(_startPos, Vector2.zero);
                if (pr && pr.collider.GetComponent<CardScript>())
                {
                    CardScript c = pr.collider.GetComponent<CardScript>();

                    CreateDraggingDeck(c);
                    _triedDrag = true;
                }

                _clicking = false;
            }
        }

        if (_dragging && _deckDragged != null)
        {
            _deckDragged.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        // A win found earlier this frame has already been handled, so the per-frame check and
        // EndGame run only once.
        if (win) return;
        win = rule.CheckWinState();
        if (win)
        {
            InGameUIHandler.Instance.SwitchToWin();
            EndGame(true);
        }

    }

    /// <summary>
    /// Handles a tap. An interactive draw deck draws cards as a move, and a card is offered to
    /// rule.MoveAutoCard. The snapshot is pushed before trying and removed when the automatic move
    /// fails, so a refused tap leaves no undo entry and does not clear redo.
    /// </summary>
    void CheckHit(RaycastHit2D r)
    {
        DeleteHints();
        if (r.collider.GetComponent<AbstractDeck>())
        {

            if (r.collider.GetComponent<DeckDraw>() && r.collider.GetComponent<DeckDraw>().interact)
            {
                backward.Add(new GameState(rule));
                forward.Clear();
                moves++;
                DrawCards();
            }
        }
        else if (r.collider.GetComponent<CardScript>())
        {

            backward.Add(new GameState(rule));

            if (rule.MoveAutoCard(r.collider.GetComponent<CardScript>()))
            {

                forward.Clear();
                moves++;
                win = rule.CheckWinState();
                if (win)
                {
                    InGameUIHandler.Instance.SwitchToWin();
                    EndGame(true);
                }
            }
            else
            {
                backward.RemoveAt(backward.Count - 1);
            }

        }
    }

    /// <summary>
    /// Lifts the pressed card into a new DeckGame that follows the pointer; from inside a non-draw
    /// deck, the cards above it come too. Nothing happens during automatic or animated moves. A
    /// snapshot is pushed first and removed again if the rule refuses the drag.
    /// </summary>
    void CreateDraggingDeck(CardScript _c)
    {
        if (rule.movingAuto || rule.GotCardMoving())
        {
            return;
        }
        backward.Add(new GameState(rule));
        DeleteHints();
        _startDeck = _c.deck;
        GameObject d = new GameObject();
        d.name = "Dragging deck";
        d.transform.SetParent(rule.gameBoard);
        d.transform.localScale = Vector3.one;
        d.transform.position = _c.transform.position;
        _deckDragged = d.AddComponent<DeckGame>();
        _deckDragged.InitCards();

        // A top card can be lifted from any deck type; draggedFromAs records whether it came from
        // an as deck.
        if (_c.isLastCardFromDeck() && rule.CanCreateDraggingDeck(_c.deck, _c))
        {


            _c.draggedFromAs = _c.deck.GetType().Equals(typeof(DeckAs));

            _c.RemoveFromDeck();
            _deckDragged.AddCard(_c, false);
            _deckDragged.GetLastCard().depth = 100;

        }
        else if (!_c.deck.GetType().Equals(typeof(DeckDraw)) && rule.CanCreateDraggingDeck(_c.deck, _c))
        {
            AbstractDeck startUndraggedDeck = _c.deck;
            for (int i = _c.deck.GetIndexOfCard(_c); i < startUndraggedDeck.cards.Count; i++)
            {
                _deckDragged.AddCard(startUndraggedDeck.cards[i], false);
                _deckDragged.GetLastCard().depth = i * 3 + 100;
            }

            int toRemove = startUndraggedDeck.cards.Count - startUndraggedDeck.GetIndexOfCard(_c);

            for (int i = 0; i < toRemove; i++)
            {
                startUndraggedDeck.RemoveCard(startUndraggedDeck.GetLastCard());
            }

        }
        else
        {

            DestroyImmediate(_deckDragged.gameObject);
            backward.RemoveAt(backward.Count - 1);
            return;
        }
		SoundEventManager.I.Play(AudioCollection.I.sfx_game_move);

        // Only a drag that actually starts clears redo.
        forward.Clear();

        _dragging = true;
        rule.dragging = true;

        _startPos = _c.transform.position;

        _deckDragged.RecalculatePos(true);

    }

    /// <summary>
    /// Drops the dragged pile on the first deck that takes it, checking as decks, then game decks,
    /// then stock decks. A deck is in range when its local x is within 60 of the pile's; stock
    /// decks also need local y within 100. A refused drop returns the cards to the start deck and
    /// drops the snapshot.
    /// </summary>
    void ReleaseDraggingDeck()
    {
        bool accepted = false;
        bool revert = false;
        foreach (DeckAs d in rule.asDecks)
        {
            float i = d.transform.localPosition.x;
            float j = _deckDragged.transform.localPosition.x;

            if (Mathf.Abs(j - i) < 60 && rule.IsValideMove(_deckDragged.cards[0], d))
            {
                for (int i2 = 0; i2 < _deckDragged.cards.Count; i2++)
                {
                    d.AddCard(_deckDragged.cards[i2], true);

                }


					// Dropping back on the start deck is not a move, so its snapshot is discarded
					// below instead of counted.
					if(d == _startDeck) {
						revert = true;
					}

                accepted = true;
                d.RecalculatePos(true);
                break;
            }
        }

        if (!accepted)
        foreach (DeckGame d in rule.gameDecks)
        {
            float i = d.transform.localPosition.x;
            float j = _deckDragged.transform.localPosition.x;
            if (Mathf.Abs(j - i) < 60 && rule.IsValideMove(_deckDragged.cards[0], d))
            {
                    foreach (DeckStocking f in rule.stockDecks){
                        float fdis = Vector3.Distance(_deckDragged.transform.localPosition, f.transform.localPosition);
                        float ddis = Vector3.Distance(_deckDragged.transform.localPosition, d.transform.localPosition);

                        if(Mathf.Abs(fdis) < Mathf.Abs(ddis) && rule.IsValideMove(_deckDragged.cards[0], d)){
                            for (int i2 = 0; i2 < _deckDragged.cards.Count; i2++){
                                d.AddCard(_deckDragged.cards[i2], true);}

                                accepted = true;

							if(d == _startDeck) {
								revert = true;
							}

                            d.RecalculatePos(true);
                            break;}
                    }
                    if (!accepted)
                    for (int i2 = 0; i2 < _deckDragged.cards.Count; i2++)
                    {d.AddCard(_deckDragged.cards[i2], true);}

					if(d == _startDeck) {
						revert = true;
					}

                    accepted = true;
                    d.RecalculatePos(true);
                    break;
            }
            else if (Mathf.Abs(j - i) < 60 && !_startDeck.GetType().Equals(typeof(DeckDraw)) && !_startDeck.GetType().Equals(typeof(DeckAs)))
            {
                List<CardScript> toMove = new List<CardScript>();
                for (int j2 = 0; j2 < _startDeck.cards.Count; j2++)
                {
                    CardScript c = _startDeck.cards[_startDeck.cards.Count - (1 + j2)];

                    if (c.showing && rule.IsValideMove(c, d, _deckDragged))
                    {
                        d.AddCard(c, true);
                        _startDeck.RemoveCard(c);
                        for (int k = toMove.Count - 1; k >= 0; k--)
                        {

                            d.AddCard(toMove[k], true);
                            _startDeck.RemoveCard(toMove[k]);
                        }

                        foreach (CardScript cc in _deckDragged.cards)
                        {

                            d.AddCard(cc, true);
                        }
                        accepted = true;


						if(d == _startDeck) {
							revert = true;
						}

                    }
                    else
                    {
                        toMove.Add(c);
                    }

                }

                // This path ends at the first game deck in range, even if nothing moved; the stock
                // decks are then tried while accepted is still false.
                d.RecalculatePos(true);
                break;
            }
        }

        if (!accepted)
        {
            foreach (DeckStocking d in rule.stockDecks)
            {
                float i = d.transform.localPosition.x;
                float j = _deckDragged.transform.localPosition.x;
                float b = d.transform.localPosition.y;
                float a = _deckDragged.transform.localPosition.y;
                if (Mathf.Abs(j - i) < 60 && Mathf.Abs(a - b) < 100 && rule.IsValideMove(_deckDragged.cards[0], d))
                {
                    for (int i2 = 0; i2 < _deckDragged.cards.Count; i2++)
                    {
                        d.AddCard(_deckDragged.cards[i2], true);
                    }

						if(d == _startDeck) {
							revert = true;
						}

                    accepted = true;
                    d.RecalculatePos(true);
                    break;
                }
            }
        }

        // For a refused drop, the snapshot pushed at drag start is removed and the cards return to
        // the start deck in their dragged order.
        if (!accepted)
        {
            backward.RemoveAt(backward.Count - 1);
            foreach (CardScript c in _deckDragged.cards)
            {
                _startDeck.AddCard(c, true);
            }
            _startDeck.RecalculatePos(true);
            rule.UpdateDrawPosition();
        }
        else
        {

			// A real move flips the start deck's new last card and keeps sending cards to an as
			// deck while MoveAutoAs accepts, checking for a win after each. The drag counts as one
			// move and the rule scores it.
			if(revert){
				backward.RemoveAt(backward.Count - 1);
			}
			else{
            while (rule.MoveAutoAs(_startDeck.FlipLastCard(true)))
            {
                win = rule.CheckWinState();
                if (win)
                {
                    InGameUIHandler.Instance.SwitchToWin();
                    EndGame(true);
                }
            }

            moves++;

            rule.SetScoreDragging();
			}
        }

		SoundEventManager.I.Play(AudioCollection.I.sfx_game_toAs, 0);

        // Clearing both dragging flags lets the idle timer and hint requests run again.
        rule.dragging = false;
        _dragging = false;
        _startDeck = null;
        Destroy(_deckDragged.gameObject);
        rule.CheckFreeDeck();
    }

    /// <summary>
    /// When run as a coroutine, clears _dragging after one second.
    /// </summary>
    IEnumerator EndDrag()
    {
        yield return new WaitForSeconds(1);
        _dragging = false;

    }

    /// <summary>
    /// Draws through the rule, which returns whether the board is won; a win ends the game at once.
    /// Unlike CheckHit, this pushes no undo snapshot and counts no move itself.
    /// </summary>
    public void DrawCards()
    {


        DeleteHints();
        win = rule.DrawCards();
        if (win)
        {
            InGameUIHandler.Instance.SwitchToWin();
            EndGame(true);
        }
    }

    /// <summary>
    /// Undo, refused when there is no history or cards are moving. The current board goes onto
    /// forward, and the newest backward snapshot is applied and removed. The undo still counts as a
    /// move and marks the game as undone for statistics.
    /// </summary>
    public void PreviousState()
    {
        if (backward.Count == 0)
        {
            return;
        }
        if (rule.movingAuto)
        {
            return;
        }
        if (rule.GotCardMoving())
        {
            return;
        }

        DeleteHints();
        if (_coloredHintDisplayed)
        {
            InGameUIHandler.Instance.DestroyColorUI();
            _coloredHintDisplayed = false;
        }

        moves++;
		_undoUsed = true;
        int index = backward.Count - 1;
        forward.Add(new GameState(rule));

        backward[index].ApplyState(rule);
		SoundEventManager.I.Play(AudioCollection.I.sfx_game_move);
        backward.RemoveAt(index);
        rule.UpdateDrawPosition();
    }

    /// <summary>
    /// Redo mirrors PreviousState with the stacks swapped and also counts as a move, but it does
    /// not set _undoUsed.
    /// </summary>
    public void NextState()
    {
        if (forward.Count == 0)
        {
            return;
        }
        if (rule.movingAuto)
        {
            return;
        }
        if (rule.GotCardMoving())
        {
            return;
        }


        DeleteHints();


        moves++;

        if (_coloredHintDisplayed)
        {
            InGameUIHandler.Instance.DestroyColorUI();
            _coloredHintDisplayed = false;
        }

        int index = forward.Count - 1;
        backward.Add(new GameState(rule));
        forward[index].ApplyState(rule);
		SoundEventManager.I.Play(AudioCollection.I.sfx_game_move);
        forward.RemoveAt(index);
        rule.UpdateDrawPosition();
    }
    /// <summary>
    /// Asks the rule for all hints and plays them one after another. It is refused during a running
    /// hint or drag. With no usable first hint, the no-move message is shown instead and _hintUsed
    /// stays unchanged.
    /// </summary>
    public void AskHint()
    {
        if (_hintPlaying || _dragging )
        {
            return;
        }
        if (_coloredHintDisplayed)
        {
            InGameUIHandler.Instance.DestroyColorUI();
            _coloredHintDisplayed = false;
        }
        _hints.Clear();
        _hints = rule.ShowHints();
        if (_hints == null || _hints.Count <= 0 || _hints[0] == null)
        {
            InGameUIHandler.Instance.DisplayText(TextManager.translate["res_nomove"]);
            return;
        }
        _hintPlaying = true;
		_hintUsed = true;

        _hintRoutine = AnimHints(_hints);
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic);
        StartCoroutine(_hintRoutine);
    }

    /// <summary>
    /// Toggles the colour hint: the next call removes the UI that this call displayed.
    /// </summary>
    public void AskColorHint()
    {
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic);
        if (_coloredHintDisplayed)
        {
            InGameUIHandler.Instance.DestroyColorUI();
            _coloredHintDisplayed = false;
            return;
        }
        rule.DisplayColorHint();
        _coloredHintDisplayed = true;
    }

    /// <summary>
    /// Removes any running hint animation and the idle highlight, together with their HintScript
    /// objects. Player actions in this class call it first.
    /// </summary>
    void DeleteHints()
    {
        if (_hintPlaying)
        {
            StopCoroutine(_hintRoutine);
            for (int i = _hints.Count - 1; i >= 0; i--)
            {
                if (_hints[i] != null)
                {
                    Destroy(_hints[i].gameObject);
                }
            }

            // Hint objects that are not in _hints are found by type and destroyed too.
            HintScript[] hs = FindObjectsOfType<HintScript>();
            for (int i = hs.Length - 1; i >= 0; i--)
            {
                if (hs[i] != null)
                {
                    Destroy(hs[i].gameObject);
                }
            }
            _hintPlaying = false;
        }
        if (_displayHighlight)
        {

            for(int i = highlights.Count - 1; i >= 0; i--)
            {
                Destroy(highlights[i].gameObject);
            }
            highlights.Clear();
            for (int i = _hints.Count - 1; i >= 0; i--)
            {
                if (_hints[i] != null)
                {
                    Destroy(_hints[i].gameObject);
                }
            }
            _displayHighlight = false;

        }
        // DestroyImmediate is needed here because Destroy only takes effect at the end of the
        // frame, so Find would keep returning the same object and the loop would not end.
        while (GameObject.Find("Hint deck") != null)
        {
            DestroyImmediate(GameObject.Find("Hint deck"));
        }

    }

    /// <summary>
    /// Shows each hint for 2 seconds after a 0.05 second pause, with the hint text showing its
    /// index out of the total, so three hints take about 6.05 seconds. DeleteHints stops it early.
    /// </summary>
    IEnumerator AnimHints(List<HintScript> hints)
    {
        yield return new WaitForSeconds(0.05f);
        for (int i = 0; i < hints.Count; i++)
        {
            hints[i].AnimateHint();
            InGameUIHandler.Instance.DisplayHint(hints[i].drawInt, hints[i].emptyDeck, i+1, hints.Count);
            yield return new WaitForSeconds(2f);
        }
        _hintPlaying = false;
        InGameUIHandler.Instance.hintText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pausing pushes a saved snapshot. Resuming pushes another and removes the last two, so a
    /// pause and resume pair leaves the undo stack as it was. The call is ignored while a UI
    /// animation plays.
    /// </summary>
    public void PauseGame(bool p)
    {
        if (InGameUIHandler.Instance.animIsPlaying) {
            return;
        }

        paused = p;
        backward.Add(new GameState(rule));
        backward[backward.Count - 1].Save();
        if (paused)
        {
            InGameUIHandler.Instance.SwichToPause();
        }
        else
        {
            InGameUIHandler.Instance.SwitchToInGame();
            backward.RemoveRange(backward.Count - 2, 2);
        }
    }

    /// <summary>
    /// Unity passes true when the application is paused. Going to the background pushes a saved
    /// snapshot; on return that snapshot is removed and, unless the game was already paused, the
    /// pause menu opens.
    /// </summary>
    void OnApplicationPause(bool focusStatus)
    {
        if (!focusStatus && !win && started)
        {
            backward.RemoveAt(backward.Count - 1);
            if (paused) return;
            paused = false;
            PauseGame(true);
        }
        else if (focusStatus && !win && started)
        {
            backward.Add(new GameState(rule));
            backward[backward.Count - 1].Save();
        }
    }

    /// <summary>
    /// An unfinished game is saved on quit through a new snapshot's Save.
    /// </summary>
    void OnApplicationQuit()
    {
        if (win) return;
        backward.Add(new GameState(rule));
        backward[backward.Count - 1].Save();
    }

    /// <summary>
    /// Records a finished game. index selects the statistics slot: 1 for the alternative rule and 0
    /// otherwise. A stored best value of 0 means there is no value yet, so the first win always
    /// sets it.
    /// </summary>
    void SavePrefs(bool win)
    {
        int index = Globals.Instance.alternativeRule.val ? 1 : 0;

        Globals.Instance.gameInARow.val++;
        if(!_undoUsed){
            Globals.Instance.gameWithoutundo.val++;
        }
        if(!_hintUsed){
            Globals.Instance.gameWithoutHint.val++;
        }

		if (win)
			Globals.Instance.wonGames[index]++;
		Globals.Instance.globalWonGames.val++;
		if (Globals.Instance.bestTimes[index] > Mathf.FloorToInt(timer) || Globals.Instance.bestTimes[index] == 0)
			Globals.Instance.bestTimes[index] = Mathf.FloorToInt(timer);

		if (Globals.Instance.globalBestTime.val > Mathf.FloorToInt(timer) || Globals.Instance.globalBestTime.val == 0)
			Globals.Instance.globalBestTime.val = Mathf.FloorToInt(timer);

		// The thresholds are checked separately, so a win under 120 seconds submits both time
		// achievements, and one under 80 moves submits both move achievements.
		if (timer < 120f){

			PluginScript.Instance.submitAchievement(less2minutes);
		}
		if (timer < 180f){
			PluginScript.Instance.submitAchievement(less3minutes);
		}

		if (Globals.Instance.minMoves[index] > moves || Globals.Instance.minMoves[index] == 0)
			Globals.Instance.minMoves[index] = moves;

		if (Globals.Instance.globalMinMoves.val > moves || Globals.Instance.globalMinMoves.val == 0)
			Globals.Instance.globalMinMoves.val = moves;

		if (moves < 100){

			PluginScript.Instance.submitAchievement(less100moves);
		}
		if (moves < 80){
			PluginScript.Instance.submitAchievement(less80moves);
		}

		// Running average over won games, floored. With an average of 100, a third win in 130
		// seconds gives (100 × 2 + 130) / 3 = 110.
		Globals.Instance.averageTime[index] = Mathf.FloorToInt((Globals.Instance.averageTime[index] * (Globals.Instance.wonGames[index]-1) + timer) / Globals.Instance.wonGames[index]);
		Globals.Instance.averageMoves[index] = Mathf.FloorToInt((Globals.Instance.averageMoves[index] * (Globals.Instance.wonGames[index]-1) + moves) / Globals.Instance.wonGames[index]);

        // The chosen slot's values are copied into the per-rule stored values.
        if (Globals.Instance.alternativeRule.val)
        {
            Globals.Instance.wonGames3D.val++;
            Globals.Instance.bestTime3D.val = Globals.Instance.bestTimes[1];
            Globals.Instance.minMoves3D.val = Globals.Instance.minMoves[1];
            Globals.Instance.averageTime3D.val = Globals.Instance.averageTime[1];
            Globals.Instance.avgMoves3D.val = Globals.Instance.averageMoves[1];
        }
        else
        {
            Globals.Instance.wonGames1D.val++;
            Globals.Instance.bestTime1D.val = Globals.Instance.bestTimes[0];
            Globals.Instance.minMoves1D.val = Globals.Instance.minMoves[0];
            Globals.Instance.averageTime1D.val = Globals.Instance.averageTime[0];
            Globals.Instance.avgMoves1D.val = Globals.Instance.averageMoves[0];
        }

        // A won daily challenge is marked in dailyTables under its day key and stored in dailyKeys
        // at position dailyWon. It earns 10 daily points when won on its own calendar day and 5
        // otherwise.
        if (win && Globals.Instance.isDailyChallenge)
        {
            Globals.Instance.dailyTables[Globals.Instance.selectedDay.ToString()] = true;
            Globals.Instance.dailyKeys[Globals.Instance.dailyWon.val] = Globals.Instance.selectedDay.ToString();
            Globals.Instance.dailyWon.val ++;

            System.DateTime time = System.DateTime.Now;

            // Days are keyed as year × 10000 + month × 100 + day, so the digits read year, month
            // and day in that order.
            int time2 = (time.Day) + (time.Month) * 100 + (time.Year) * 10000;
            if (time2 == Globals.Instance.selectedDay)
            {
                Globals.Instance.dailyScore.val += 10;
				PluginScript.Instance.submitAchievement(properDay);
            }
            else
            {
                Globals.Instance.dailyScore.val += 5;
            }


            // The key is split back into its parts with the same arithmetic to find how many days
            // that month has.
            int year = Globals.Instance.selectedDay / 10000;
            int month = (Globals.Instance.selectedDay - year * 10000) / 100;
            int day = Globals.Instance.selectedDay - (year * 10000) - (month * 100);

            time = new System.DateTime(year, month, day);
            int day2 = System.DateTime.DaysInMonth(time.Year, time.Month);
            int newD = time.Year * 10000 + time.Month * 100;
            bool td = true;
            int t;

            // Every day of the month must be marked won for the month achievement. Setting i past
            // day2 ends the loop at the first missing day.
            for (int i = 1; i <= day2; i++)
            {
                t = newD + i;
                if (!Globals.Instance.dailyTables[t.ToString()])
                {
                    td = false;
                    i = day2 + 1;
                }

            }
            if (td)
				PluginScript.Instance.submitAchievement(dayOfTheMonth);
        }
    }

    /// <summary>
    /// Counts a started game in the slot for the current rule. Daily challenges set currentDiff to
    /// Hard.
    /// </summary>
    void InitGamePref()
    {
        if (Globals.Instance.isDailyChallenge)
        {
            Globals.Instance.currentDiff = Globals.eDifficulty.Hard;
        }
        
        Globals.Instance.nbGames[Globals.Instance.alternativeRule.val ? 1 : 0] += 1;

        
        if (Globals.Instance.alternativeRule.val)
        {
            Globals.Instance.nbGames3D.val++;
        }
        else
        {
            Globals.Instance.nbGames1D.val++;
        }
    }
}
