/*
 * Base rule component for a solitaire board: it builds the decks from a layout, deals and animates
 * the cards, and answers move, hint and win questions about them. GenerateBoard creates one deck
 * object per layout entry and files it into four typed lists that nearly every other method walks.
 * RandomAssignation then gives the game and draw cards their suits and values. DistribAnim gathers
 * all cards at one point and sends them back to their decks before setting started, which makes
 * every deck recompute its layout. Many virtual hooks here only return false, 0, true or nothing
 * by default, and the hint methods build temporary "Hint deck" objects holding card copies and
 * hand them to HintScript.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public abstract class AbstractRule : MonoBehaviour
{
    /// <summary>
    /// Supplies the deck entries GenerateBoard turns into deck objects, so it has to be set before
    /// that call.
    /// </summary>
    public LayoutScript layout = null;
	/// <summary>
	/// Parent of every generated deck and of every temporary hint deck.
	/// </summary>
	public Transform gameBoard = null;

	public int numberOfCards = 0;
	public bool draggable = false;

	/// <summary>
	/// Null until GenerateBoard creates them; ClearBoard, the started setter and the hint and win
	/// checks all iterate these lists.
	/// </summary>
	[HideInInspector]public List<DeckAs> asDecks = null;
	[HideInInspector]public List<DeckDraw> drawDecks = null;
	[HideInInspector]public List<DeckGame> gameDecks = null;
	[HideInInspector]public List<DeckStocking> stockDecks = null;
	[HideInInspector]public DeckDraw mainDraw = null;

	protected bool _started = false;

	public bool movingAuto = false; //is auto moving
	public bool dragging = false;   //is dragging cards

	public Vector3 marginFrom;
	public Vector3 marginTo;
	public float forceHeight;

    private Vector2 exScreen;

	private int nUpdate = 0;

	/// <summary>
	/// Setting true makes every deck of all four kinds recompute its card positions with
	/// RecalculatePos(true); setting false only stores the flag.
	/// </summary>
	public bool started
	{
		get { return _started; }
		set { 
			_started = value; 
			if(_started)
			{
				foreach(DeckAs _d in asDecks)
					_d.RecalculatePos(true);
				foreach(DeckDraw _d in drawDecks)
					_d.RecalculatePos(true);
				foreach(DeckGame _d in gameDecks)
					_d.RecalculatePos(true);
				foreach(DeckStocking _d in stockDecks)
					_d.RecalculatePos(true);
			}
		}
	}

	public virtual void ClearBoard()
	{
		// Cleared first so the setter does no recompute while decks are destroyed.
		// DestroyImmediate removes the deck objects within this call, and the lists keep those
		// entries until GenerateBoard assigns new lists.
		started = false;
        foreach (DeckAs _d in asDecks)
        {
            if(_d != null)Object.DestroyImmediate(_d.gameObject);
        }
		foreach(DeckGame _d in gameDecks)
            Object.DestroyImmediate(_d.gameObject);
		foreach(DeckDraw _d in drawDecks)
            Object.DestroyImmediate(_d.gameObject);
		foreach(DeckStocking _d in stockDecks)
            Object.DestroyImmediate(_d.gameObject);
	}

	private IEnumerable<AbstractDeck> alldecks_tocompute()
	{
		foreach(var _d in asDecks)yield return _d;
		foreach(var _d in drawDecks)yield return _d;
		foreach(var _d in gameDecks)yield return _d;
		foreach(var _d in stockDecks)yield return _d;
	}

	private IEnumerable<AbstractDeck> alldecks_toreplace()
	{
        AbstractDeck[] l = GetComponentsInChildren<AbstractDeck>();
		foreach(AbstractDeck _d in l)
			yield return _d;
	}

    /// <summary>
    /// f compares reference height with screen width and f2 reference width with screen height.
    /// Expand takes the larger, Shrink the smaller, and MatchWidthOrHeight blends linearly from f
    /// at 0 to f2 at 1. Example: reference (800, 600) on a 1200 by 400 screen gives f = 0.5 and f2
    /// = 2, so Expand 2, Shrink 0.5, and a match of 0.5 gives 1.25.
    /// </summary>
    public float scaleFactor(CanvasScaler cs)
    {
        float f = cs.referenceResolution.y / Screen.width;
        float f2 = cs.referenceResolution.x / Screen.height;
        switch (cs.screenMatchMode)
        {
            case CanvasScaler.ScreenMatchMode.Expand:
                {
                    return Mathf.Max(f, f2);
                }
            case CanvasScaler.ScreenMatchMode.Shrink:
                {
                    return Mathf.Min(f, f2);
                }
            case CanvasScaler.ScreenMatchMode.MatchWidthOrHeight:
                {
                    return ((f * (1f - cs.matchWidthOrHeight)) + (f2 * cs.matchWidthOrHeight));
                }
        }
        // Fallback for a mode outside the three handled cases.
        return 1f;
    }

	public void Update()
	{
	}

	public virtual void GenerateBoard(GameObject deck, GameObject card)
	{
		// Fresh lists are made on every call, so decks from an earlier board are no longer tracked
		// here unless ClearBoard destroyed them first.
		asDecks = new List<DeckAs>();
		drawDecks = new List<DeckDraw>();
		gameDecks = new List<DeckGame>();
		stockDecks = new List<DeckStocking>();

        GameObject dl;

		int z = 0;
		foreach (strLayoutDeck d in layout.layoutDecks) {
            dl = Instantiate(deck);
            dl.name = d.dName;
			dl.transform.SetParent(gameBoard);
			dl.transform.localScale = Vector3.one;
            // The layout position is in gameBoard local space and is lowered by the margin
            // InGameUIHandler reports.
            Vector3 rr = d.pos;
            rr.y -= InGameUIHandler.Instance.GetMargin();
            dl.transform.localPosition = rr;
			switch(d.type)
			{
			case LayoutScript.DeckType.As :
                DeckAs _as = dl.AddComponent<DeckAs>();
                _as.cards = new List<CardScript>();
				_as.nb_max = d.maxCount;
				_as.nb_start = d.startCount;
				asDecks.Add(_as);
				// z is shared by all four deck kinds, so indices are unique and follow layout
				// order: a layout of As, Draw, Game gives 0, 1, 2. GetDeckWithIndex relies on
				// these indices.
				_as.index = z++;
				break;
			case LayoutScript.DeckType.Draw : 
                DeckDraw _draw = dl.AddComponent<DeckDraw>();
                _draw.cards = new List<CardScript>();
				_draw.nb_max = d.maxCount;
				_draw.nb_start = d.startCount;
				_draw.interact = d.interact;
				// When several Draw entries have interact set, the last one becomes mainDraw; if
				// none do, mainDraw keeps whatever value it had before.
				if(d.interact)mainDraw = _draw;
				drawDecks.Add(_draw);
				_draw.index = z ++;
				break;
			case LayoutScript.DeckType.Game :
                DeckGame _game = dl.AddComponent<DeckGame>();
                _game.cards = new List<CardScript>();
				_game.nb_max = d.maxCount;
				_game.nb_start = d.startCount;
				gameDecks.Add(_game);
				_game.index = z++;
				break;
			case LayoutScript.DeckType.StockPile :
                DeckStocking _stock = dl.AddComponent<DeckStocking>();
                _stock.cards = new List<CardScript>();
				_stock.nb_max = d.maxCount;
				_stock.nb_start = d.startCount;
				stockDecks.Add(_stock);
				_stock.index = z++;
				break;
			}
            // Applied after the switch through whichever deck component was just added.
            if (d.hideBase)
            {
                dl.GetComponent<AbstractDeck>().HideBase();
            }
		}
	}

	/**
     * Attribute position and value of cards randomly
     */
	public virtual void RandomAssignation()
	{
		// Only game and draw deck cards join the pool, and each is activated. With fewer than 52
		// cards, Range(0, 0) returns 0 and indexing the empty list throws; with more, the leftover
		// cards keep their old values.
		List<CardScript> _cs = new List<CardScript>();
		foreach(DeckGame _d in gameDecks)
			foreach(CardScript _c in _d.cards)
            {
                _c.gameObject.SetActive(true);
				_cs.Add(_c);
            }
		foreach(DeckDraw _d in drawDecks)
			foreach(CardScript _c in _d.cards)
            {
                _c.gameObject.SetActive(true);
				_cs.Add(_c);
            }

		// Each i from 0 to 51 is one distinct color and value pair given to a random remaining
		// card, which then leaves the pool, so no pair repeats; e.g. i = 27 gives color index 2
		// and value 1.
		for(int i = 0; i < 52; i++)
		{
			int _r = UnityEngine.Random.Range(0, _cs.Count);
			CardScript _c = _cs[_r];
            _c.cardColor = (CardScript.eColor)(i / 13);
            _c.cardValue = i % 13;
            _c.name = _c.cardValue + " of " + _c.cardColor;
            _c.index = i;
			_cs.RemoveAt(_r);
		}
	}

	public virtual IEnumerator DistribAnim()
	{
		// Every card is activated, hidden, and moved to one world point after saving its current
		// local position as deckPos for DistribRoutine. Game and draw cards keep their former
		// showing state in toFlip.
		foreach(DeckGame _d in gameDecks)
			foreach(CardScript _c in _d.cards)
            {
                if (!_c.gameObject.activeSelf)
                {
                    _c.gameObject.SetActive(true);
                }
				_c.toFlip = _c.showing;
                _c.showing = false;
				_c.deckPos = _c.transform.localPosition;
				_c.transform.position = new Vector3(-1.1f, -0.7f);
            }

        foreach (DeckDraw _d in drawDecks)
            foreach (CardScript _c in _d.cards)
            {
                if (!_c.gameObject.activeSelf)
                {
                    _c.gameObject.SetActive(true);
                }
                _c.toFlip = _c.showing;
				_c.showing = false;
				_c.deckPos = _c.transform.localPosition;
				_c.transform.position = new Vector3(-1.1f, -0.7f);
            }
        foreach (DeckAs _d in asDecks)
            foreach (CardScript _c in _d.cards)
            {
                if (!_c.gameObject.activeSelf)
                {
                    _c.gameObject.SetActive(true);
                }
                // As and stock cards get toFlip set to true whatever their previous state.
                _c.toFlip = true;
				_c.showing = false;
				_c.deckPos = _c.transform.localPosition;				
				_c.transform.position = new Vector3(-1.1f, -0.7f);
            }
        foreach (DeckStocking _d in stockDecks)
            foreach (CardScript _c in _d.cards)
            {
                if (!_c.gameObject.activeSelf)
                {
                    _c.gameObject.SetActive(true);
                }
                _c.toFlip = true;
				_c.showing = false;
				_c.deckPos = _c.transform.localPosition;
				_c.transform.position = new Vector3(-1.1f, -0.7f);
            }

		// This coroutine ends only when DistribRoutine does, so a caller can yield on it to wait
		// for the whole deal.
		yield return new WaitForSeconds(0.05f);

		SoundEventManager.I.PlayMulti(AudioCollection.I.sfx_game_deploy, 0f);

		IEnumerator r = DistribRoutine();
		yield return StartCoroutine(r);
	}

	private IEnumerator DistribRoutine()
	{
		// Cards are started one by one, 0.01 s apart, with each wait lasting at least a frame. The
		// order is game, draw, then As decks, and stock deck cards are not started here.
		foreach(DeckGame _d in gameDecks)
			foreach(CardScript _c in _d.cards)
            {
				_c.StartLerp(_c.deckPos, true);
				yield return new WaitForSeconds(0.01f);
            }

		foreach(DeckDraw _d in drawDecks)
			foreach(CardScript _c in _d.cards)
            {
				_c.StartLerp(_c.deckPos, true);
				yield return new WaitForSeconds(0.01f);
            }
	
		foreach(DeckAs _d in asDecks)
			foreach(CardScript _c in _d.cards)
            {
				_c.StartLerp(_c.deckPos, true);
				yield return new WaitForSeconds(0.01f);
            }

		yield return new WaitForSeconds(0.01f);

		// Set last, so every deck recomputes its positions once all the moves have been launched.
		started = true;
	}
	
	public virtual void ParametricAssignation(Globals.eDifficulty dif)
	{

	}

	public virtual void ReorderCard()
	{
		
	}

	public virtual bool MoveAutoCard(CardScript card)
	{
		return false;
	}

    public virtual bool MoveAutoAs(CardScript card)
    {
        return false;
    }

    public virtual bool MoveAutoAs(AbstractDeck deck)
    {
        return false;
    }
    public virtual IEnumerator AsRoutine(CardScript card)
    {
        yield return new WaitForSeconds(0f);
    }

    public virtual IEnumerator AsRoutine(AbstractDeck deck)
    {
        yield return new WaitForSeconds(0f);
    }

	public virtual void SetScoreDragging()
	{
		
	}

	public virtual bool CanCreateDraggingDeck(AbstractDeck deck, CardScript startingCard)
	{
		return true;
	}

	public virtual void CheckFreeDeck()
	{
		
	}


	public virtual bool IsValideMove(CardScript card, DeckAs receiver)
	{
		return false;
	}
    
    public virtual bool IsValideMove(CardScript card, DeckGame receiver)
	{
		return false;
	}

    /// <summary>
    /// The extra game deck is ignored here; the call falls through to the two-argument check unless
    /// a subclass overrides it.
    /// </summary>
    public virtual bool IsValideMove(CardScript card, DeckGame receiver, DeckGame _g)
    {
        return IsValideMove(card, receiver);
    }

    public virtual bool IsValideMove(CardScript card, DeckStocking receiver)
	{
		return false;
	}

    public virtual bool IsValideMove(CardScript card, DeckStocking receiver, DeckGame _g)
    {
        return IsValideMove(card, receiver);
    }

    public virtual bool IsValideMove(CardScript card1, CardScript card2)
    {
        return false;
    }

	public virtual int possibleMove()
	{
		return 0;
	}

	public virtual void SendToAs(CardScript _cs, int i = 0)
	{
		
	}

	/// <summary>
	/// By default drawing moves nothing and only reports whether the board is already won.
	/// </summary>
	public virtual bool DrawCards()
    {
        return CheckWinState();
    }

    /// <summary>
    /// Needs at least two draw decks. Cards go from the top of pile 1 onto pile 0 face down, so the
    /// order reverses: pile 1 holding a, b, c with c on top leaves a on top of pile 0.
    /// </summary>
    public virtual void ResetDraw()
    {
        while(drawDecks[1].cards.Count > 0)
        {
            CardScript _c = drawDecks[1].GetLastCard();
            drawDecks[1].RemoveCard(_c);
            drawDecks[0].AddCard(_c, true);
            _c.showing = false;
        }
    }

	/// <summary>
	/// Game decks are tried first, then draw decks, each only when its top card is face up. Game
	/// decks also search for movable runs under the top card. The first hint found is returned.
	/// </summary>
	public virtual HintScript askOneHint()
	{
		foreach(DeckGame deck in gameDecks)
		{
			if(deck.cards.Count <= 0 || !deck.GetLastCard().showing)continue;

			List<HintScript> hints = testHint(deck, true);

			if(hints.Count > 0)
				return hints[0];
		}

		foreach(DeckDraw deck in drawDecks)
		{
			if(deck.cards.Count <= 0 || !deck.GetLastCard().showing)continue;
			
			List<HintScript> hints = testHint(deck, false);
			
			if(hints.Count > 0)
				return hints[0];
		}

        // When any stock deck exists, the draw fallback is never tried, even if HintStock returns
        // null.
        if(stockDecks.Count > 0)
            return HintStock();

		return HintDraw();
	}
	
	public virtual List<HintScript> ShowHints()
	{
		List<HintScript> _h = new List<HintScript>();
        /* On passe par tous les decks de jeu pour essayer de découvrir des indices*/
		foreach(DeckGame deck in gameDecks)
		{
			if(deck.cards.Count <= 0 || !deck.GetLastCard().showing)continue;

			// testHint runs with its default n of 1, so each source deck adds at most one hint.
			List<HintScript> hints = testHint(deck, true);
			
			if(hints.Count > 0)
				foreach(HintScript _hh in hints)
					_h.Add(_hh);
		}

		foreach(DeckDraw deck in drawDecks)
		{
			if(deck.cards.Count <= 0 || !deck.GetLastCard().showing)continue;
		
			List<HintScript> hints = testHint(deck, false);
			
			if(hints.Count > 0)
				foreach(HintScript _hh in hints)
					_h.Add(_hh);
		}

		// With no move found anywhere, the list gets one stock or draw hint instead, and that
		// entry can be null.
		if(_h.Count == 0)
		{
            if(stockDecks.Count > 0)
                _h.Add(HintStock());
            else
			    _h.Add(HintDraw());
		}

		return _h;
	}

    /// <summary>
    /// Returns null when there is no draw deck or pile 0 is empty. Otherwise it copies the top card
    /// of pile 0 into a hint deck placed where that card is.
    /// </summary>
    protected virtual HintScript HintDraw()
    {
        if (drawDecks.Count == 0 || drawDecks[0].cards.Count == 0)
            return null;

        CardScript card = drawDecks[0].GetLastCard();
        /*
         * Dans cette version, le jeu propose juste de prendre une carte du stock principal vers les decks de jeu
         * 
         * Pour retourner une hints avec le script "HintScript", on peut en fait créer un simple gameobject avec ce composant attaché
         * Il y a 2 type de hints : pour les propositions de déplacement de cartes ou de zone
         */
        GameObject _dl = new GameObject();
        _dl.name = "Hint deck";
        _dl.transform.SetParent(gameBoard);
        _dl.transform.localScale = Vector3.one;
        _dl.transform.position = card.transform.position;
        DeckGame _dg = _dl.AddComponent<DeckGame>();
        _dg.InitCards();
        GameObject _cdl = Instantiate(Globals.Instance.cardPrefab);
        CardScript _cl = _cdl.GetComponent<CardScript>();
        _cl.Set(card);
        _cdl.name = _cl.cardValue + " of " + _cl.cardColor;
        _dg.AddCard(_cl, false);
        _cdl.transform.localScale = Vector3.one;

        HintScript _hc = _dl.AddComponent<HintScript>();
        // The hint points from pile 0 to pile 1, so a second draw deck has to exist whenever pile
        // 0 holds cards.
        _hc.SetMovingHint(drawDecks[0], drawDecks[1], _dg, true);

        return _hc;
    }

    protected virtual HintScript HintStock()
    {
        if (stockDecks.Count == 0)
            return null;

        // Only the first empty stock deck is offered as a target; the result is null when every
        // stock deck holds cards.
        DeckStocking _stock = null;
        foreach (DeckStocking _ds in stockDecks)
        {
            if (_ds.cards.Count == 0)
            {
                _stock = _ds;
                break;
            }
        }
        if (_stock != null)
        {
            GameObject _go = new GameObject();
            _go.name = "Hint deck";
            _go.transform.SetParent(gameBoard);
            _go.transform.localScale = Vector3.one;
            _go.transform.position = _stock.transform.position;
            HintScript _hs = _go.AddComponent<HintScript>();
            _hs.SetEmptyDeckHint(_stock, false);
            return _hs;
        }
        return null;
    }

	/// <summary>
	/// Builds hints for moving the top card of _d onto an As deck, then onto a game deck. When
	/// testBehind is set, it also looks for a run of face-up cards that can move together. Each
	/// hint is a new game deck holding copies of the cards, and with n equal to 1 the first hint
	/// found ends the search.
	/// </summary>
	protected virtual List<HintScript> testHint(AbstractDeck _d, bool testBehind, int n = 1)
	{
		List<HintScript> _currHint = new List<HintScript>();

		CardScript card = _d.GetLastCard();

		/*
         * On passe par les decks de destination possible pour cette carte
		 */
		foreach(DeckAs deck in asDecks)
		{
            if (IsValideMove(card, deck))
            {
				GameObject _dl = new GameObject();
				_dl.name = "Hint deck";
				_dl.transform.SetParent(gameBoard);
				_dl.transform.localScale = Vector3.one;
				// The hint deck sits, in world space, where the card currently lies inside its own
				// deck.
				_dl.transform.position = card.deck.transform.TransformPoint(card.deck.CalculPosition(card.deck.GetIndexOfCard(card), card.deck.current_y));
				DeckGame _dg = _dl.AddComponent<DeckGame>();
				_dg.InitCards();
				GameObject _cdl = Instantiate(Globals.Instance.cardPrefab);
				CardScript _cl = _cdl.GetComponent<CardScript>();
                _cl.Set(card);
				_cdl.name = _cl.cardValue + " of " + _cl.cardColor;
				_dg.AddCard(_cl, false);
				_cdl.transform.localScale = Vector3.one;
				// Copying current_y before RecalculatePos lays the copy out with the same
				// current_y as the source deck.
				_dg.current_y = _d.current_y;
				_dg.RecalculatePos();
            
                HintScript _hc = _dl.AddComponent<HintScript>();
                _hc.SetMovingHint(_d, deck, _dg, false);

				_currHint.Add(_hc);
				if(n == 1)return _currHint;
            }
		}

        foreach (DeckGame deck in gameDecks)
        {
            if (IsValideMove(card, deck))
            {
                GameObject _dl = new GameObject();
                _dl.name = "Hint deck";
                _dl.transform.SetParent(gameBoard);
                _dl.transform.localScale = Vector3.one;
				_dl.transform.position = card.deck.transform.TransformPoint(card.deck.CalculPosition(card.deck.GetIndexOfCard(card), card.deck.current_y));
                DeckGame _dg = _dl.AddComponent<DeckGame>();
                _dg.InitCards();
                GameObject _cdl = Instantiate(Globals.Instance.cardPrefab);
                CardScript _cl = _cdl.GetComponent<CardScript>();
                _cl.Set(card);
                _cdl.name = _cl.cardValue + " of " + _cl.cardColor;
                _dg.AddCard(_cl, false);
                _cdl.transform.localScale = Vector3.one;
                _dg.current_y = _d.current_y;
				_dg.RecalculatePos();

                HintScript _hc = _dl.AddComponent<HintScript>();
                _hc.SetMovingHint(_d, deck, _dg, false);
                
                _currHint.Add(_hc);
                if (n == 1) return _currHint;
            }
        }

        // For each game deck, face-up cards of _d are copied from the top down until one can move
        // there. With the pile a, b, c on top of a hidden card, and c on top, finding b valid
        // gives copies c, b and a two-card run starting at b's position.
        if (testBehind)
        {
            foreach (DeckGame deck in gameDecks)
            {
                bool valide = false;

                // Copies take depths above the source's top card: a top depth of 10 gives the
                // copies 11, 12 and so on.
                int _d_old_depth = _d.cards[_d.cards.Count - 1].depth + 1;
                List<CardScript> _cardlist = new List<CardScript>();
                Vector3 _i_pos = Vector3.zero;

                for (int i = _d.cards.Count - 1; i >= 0; i--)
                {
                    CardScript _old = _d.cards[i];

                    if (!_old.showing)
                        continue;

                    GameObject _cdl = Instantiate(Globals.Instance.cardPrefab);
                    CardScript _cl = _cdl.GetComponent<CardScript>();
                    _cl.Set(_old);
                    _cardlist.Add(_cl);
                    _cdl.name = _cl.cardValue + " of " + _cl.cardColor;
                    _cdl.transform.localScale = Vector3.one;

                    if (IsValideMove(_old, deck))
                    {
						_i_pos = _old.deck.transform.TransformPoint(_old.deck.CalculPosition(_old.deck.GetIndexOfCard(_old), _old.deck.current_y));
                        valide = true;
                        break;
                    }
                }

                // A lone card is left to the direct checks above. When no card was valid or only
                // one was copied, the copies are destroyed below.
                if (_cardlist.Count > 1 && valide){
                    GameObject _dl = new GameObject();
                    _dl.name = "Hint deck";
                    _dl.transform.SetParent(gameBoard);
                    _dl.transform.localScale = Vector3.one;
                    _dl.transform.position = _i_pos;
                    DeckGame _dg = _dl.AddComponent<DeckGame>();
                    _dg.InitCards();
                    // Copies were collected top first, so adding them in reverse restores the
                    // pile's bottom-to-top order.
                    for (int i = _cardlist.Count - 1; i >= 0; i--)
                    {
                        _dg.AddCard(_cardlist[i], false);
                        _cardlist[i].transform.localScale = Vector3.one;
                    }
                    _dg.current_y = _d.current_y;
					_dg.RecalculatePos();

                    for (int i = 0; i < _dg.cards.Count; i++)
                    {
                        _dg.cards[i].depth = _d_old_depth + i;
						
                    }

                    HintScript _hc = _dl.AddComponent<HintScript>();
                    _hc.SetMovingHint(_d, deck, _dg, false);

                    _currHint.Add(_hc);
                    if (n == 1) return _currHint;
                }
                else
                {
                    foreach (CardScript _c in _cardlist)
                        Destroy(_c.gameObject);
                }
            }
        }

        return _currHint;	
	}

	public virtual void DisplayColorHint()
	{
		
	}

	/// <summary>
	/// Won when every game and draw deck is empty; As and stock decks are not checked, so a board
	/// with no game or draw decks counts as won.
	/// </summary>
	public virtual bool CheckWinState()
	{
		foreach(DeckGame _d in gameDecks)
			if(_d.cards.Count > 0)
				return false;
		foreach(DeckDraw _d in drawDecks)
			if(_d.cards.Count > 0)
				return false;
		return true;
	}

	public virtual void loadGame()
	{
		
	}
	
	/**
	 * Récupère la position des cartes, l'état des decks au début du jeu
	 */
	public virtual GameState loadOriginalState()
	{
		return null;
	}

	/// <summary>
	/// Searches draw, game, As, then stock decks and returns null when no deck has index i.
	/// </summary>
	public virtual AbstractDeck GetDeckWithIndex(int i)
	{
		foreach(DeckDraw d in drawDecks)
		{
			if(d.index == i)return d;
		}
		foreach(DeckGame d in gameDecks)
		{
			if(d.index == i)return d;
		}
		foreach(DeckAs d in asDecks)
		{
			if(d.index == i)return d;
		}
		foreach(DeckStocking d in stockDecks)
		{
			if(d.index == i)return d;
		}
		return null;
	}

	/// <summary>
	/// True while any card in any of the four deck kinds is still lerping, in world or local space.
	/// </summary>
	public bool GotCardMoving()
	{
		foreach(DeckGame d in gameDecks)
			foreach(CardScript c in d.cards)
				if(c.isWorldLerping || c.isLerping)
					return true;
		foreach(DeckAs d in asDecks)
			foreach(CardScript c in d.cards)
				if(c.isWorldLerping || c.isLerping)
					return true;
		foreach(DeckDraw d in drawDecks)
			foreach(CardScript c in d.cards)
				if(c.isWorldLerping || c.isLerping)
					return true;
		foreach(DeckStocking d in stockDecks)
			foreach(CardScript c in d.cards)
				if(c.isWorldLerping || c.isLerping)
					return true;
		return false;
	}

	public virtual void UpdateDrawPosition()
	{
        
	}
}
