/*
 * Implements Klondike solitaire on top of AbstractRule: dealing, move checks, automatic moves to
 * the foundations ("as" decks), drawing from the stock one or three cards at a time, hint
 * filtering, and saving and restoring the 52 cards. For any difficulty other than Hard,
 * ParametricAssignation starts from four complete foundations and plays moves backwards onto the
 * tableau. It then reshapes the columns with the private random pickers into seven columns of 1 to
 * 7 cards and puts the rest in the stock. as_routine acts as a shared lock for auto-moves: each
 * caller starts AsRoutine only when it is null and base.movingAuto is false, and the routine
 * clears both when it ends. LateUpdate is the main caller and sweeps the tableau whenever the
 * player is not dragging. Card values are 0-based, with 0 the ace and 12 the king.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Uses the base class lists: gameDecks (the deal checks assume seven tableau columns), drawDecks
/// (index 0 is the stock and index 1 the waste, since DrawCards moves cards from 0 to 1 face up)
/// and asDecks (four foundations).
/// </summary>
public class Klondike : AbstractRule
{
    /// <summary>
    /// Set by DrawCards and cleared when a new deal is assigned. While it is true, cards sent to a
    /// foundation no longer submit the all-aces achievement.
    /// </summary>
    private bool _useDraw;

    /// <summary>
    /// The auto-move coroutine that is running, or null. Every start site checks it, so at most one
    /// AsRoutine runs at a time. AsRoutine sets it back to null when it exits.
    /// </summary>
    private IEnumerator as_routine;

    /// <summary>
    /// Creates nb_start card objects for each stock deck, all face down, and for each tableau
    /// column, with only the last one face up. Each card is bound to the scene's MainScript and
    /// left inactive. ParametricAssignation and the load methods later overwrite suit and value.
    /// </summary>
    public override void GenerateBoard(GameObject deck, GameObject card)
    {
        base.GenerateBoard(deck, card);
        foreach (DeckDraw deckDraw in this.drawDecks)
        {
            for (int i = 0; i < deckDraw.nb_start; i++)
            {
                GameObject cardObject = Instantiate(card);
                CardScript cardScript = cardObject.GetComponent<CardScript>();
                cardScript.ms = FindObjectOfType<MainScript>();
                cardScript.showing = false;
                cardScript.free = true;
                deckDraw.AddCard(cardScript, false);
                cardObject.transform.localScale = Vector3.one;
                cardScript.gameObject.SetActive(false);
            }
        }
        foreach (DeckGame deckGame in this.gameDecks)
        {
            for (int j = 0; j < deckGame.nb_start; j++)
            {
                GameObject cardObject = Instantiate(card);
                CardScript cardScript = cardObject.GetComponent<CardScript>();
                cardScript.ms = FindObjectOfType<MainScript>();
                // Only the top card of a column starts face up: with nb_start 4, only j = 3 is
                // showing.
                cardScript.showing = (j == deckGame.nb_start - 1);
                cardScript.free = true;
                deckGame.AddCard(cardScript, false);
                cardObject.transform.localScale = Vector3.one;
                cardScript.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Used directly for Hard. After the base class deals, it tries to start AsRoutine for each
    /// column. A new routine starts only after the previous one has finished. A routine with
    /// nothing to move finishes inside StartCoroutine, so the next column can then get its turn.
    /// </summary>
    public override void RandomAssignation()
    {
        base.RandomAssignation();
        this._useDraw = false;
        foreach (DeckGame deck in this.gameDecks)
        {
            if (!base.movingAuto && this.as_routine == null)
            {
                this.as_routine = this.AsRoutine(deck);
                this.StartCoroutine(this.as_routine);
            }
        }
    }

    /// <summary>
    /// Builds a deal by playing a solved game backwards, so the layout comes from legal moves.
    /// Needs at least 52 cards across the tableau and stock. Medium then swaps card identities
    /// between columns and the stock, which can break that construction.
    /// </summary>
    public override void ParametricAssignation(Globals.eDifficulty dif)
    {
        if (dif == Globals.eDifficulty.Hard)
        {
            this.RandomAssignation();
            return;
        }
        // Gathers every card, makes it active and empties every list, so the deal is rebuilt from
        // scratch.
        this._useDraw = false;
        List<CardScript> cards = new List<CardScript>();
        foreach (DeckGame deckGame in this.gameDecks)
        {
            foreach (CardScript card in deckGame.cards)
            {
                card.gameObject.SetActive(true);
                cards.Add(card);
            }
            deckGame.cards.Clear();
        }
        foreach (DeckDraw deckDraw in this.drawDecks)
        {
            foreach (CardScript card in deckDraw.cards)
            {
                card.gameObject.SetActive(true);
                cards.Add(card);
            }
            deckDraw.cards.Clear();
        }
        // Fills the four foundations as complete suits. Foundation i gets suit i with values 0
        // (ace) to 12 (king), all face up, while cardIndex runs from 0 to 51.
        int cardIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 13; j++)
            {
                this.asDecks[i].AddCard(cards[cardIndex], false);
                cards[cardIndex].cardColor = (CardScript.eColor)i;
                cards[cardIndex].cardValue = j;
                cards[cardIndex].showing = true;
                cards[cardIndex].name = cards[cardIndex].cardValue + " of " + cards[cardIndex].cardColor;
                cards[cardIndex].index = cardIndex;
                cardIndex++;
            }
        }
        // Runs once. It either breaks at the end or restarts the whole deal by recursion when the
        // column sizes come out wrong.
        for (;;)
        {
            bool asDecksEmpty;
            // Reverse play: each foundation's top card goes onto the first column whose top is one
            // higher and of the other colour. For example, value 6 goes onto a value 7 that
            // isSameColor rejects. Passes repeat until all four foundations are empty.
            do
            {
                for (int k = 0; k < 4; k++)
                {
                    if (this.asDecks[k].cards.Count != 0)
                    {
                        CardScript lastCard = this.asDecks[k].GetLastCard();
                        AbstractDeck emptyGameDeck = null;
                        for (int l = 0; l < this.gameDecks.Count; l++)
                        {
                            if (this.gameDecks[l].cards.Count == 0)
                            {
                                if (emptyGameDeck == null)
                                {
                                    emptyGameDeck = this.gameDecks[l];
                                }
                            }
                            else
                            {
                                CardScript gameDeckLastCard = this.gameDecks[l].GetLastCard();
                                if (!gameDeckLastCard.isSameColor(lastCard) && gameDeckLastCard.cardValue == lastCard.cardValue + 1)
                                {
                                    this.asDecks[k].RemoveCard(lastCard);
                                    this.gameDecks[l].AddCard(lastCard, false);
                                    lastCard = null;
                                    // Pushing l past the column count ends the search once the
                                    // card is placed. Nulling lastCard stops the king branch below
                                    // from moving it again.
                                    l = 10000;
                                }
                            }
                        }
                        // A card that found no column goes to the first empty column only if it is
                        // a king (12). Any other card stays on its foundation for the next pass.
                        if (lastCard != null && emptyGameDeck != null && lastCard.cardValue == 12)
                        {
                            this.asDecks[k].RemoveCard(lastCard);
                            emptyGameDeck.AddCard(lastCard, false);
                        }
                    }
                }
                asDecksEmpty = true;
                for (int m = 0; m < 4; m++)
                {
                    asDecksEmpty = (asDecksEmpty && this.asDecks[m].cards.Count == 0);
                }
            }
            while (!asDecksEmpty);
            // 0+1+...+6 = 21, so toDraw starts at 52 - 21 = 31. This is the budget of cards that
            // fillHeap and emptyHeap may still send to the stock.
            int toDraw = 52;
            for (int n = 0; n < 7; n++)
            {
                toDraw -= n;
            }
            // Builds the face-down parts. Each pass first splits a face-up run onto an empty or
            // face-down-topped column. Then fillHeap buries nCards face-down cards, from 6 down to
            // 0, in an empty column. This gives the columns different numbers of hidden cards.
            for (int nCards = 6; nCards >= 0; nCards--)
            {
                this.splitDeck();
                toDraw = this.fillHeap(toDraw, nCards);
            }
            // Keeps spreading face-up runs until no source or target column qualifies, capped at
            // 100 splits.
            int splits = 0;
            while (this.splitDeck())
            {
                splits++;
                if (splits == 100)
                {
                    break;
                }
            }
            // Leaves one face-up card per column: while the card under the top is face up, the top
            // goes to the stock. A column down to one card keeps that card.
            foreach (DeckGame deckGame in this.gameDecks)
            {
                while (deckGame.cards.Count > 1 && deckGame.cards[deckGame.cards.Count - 2].isFront())
                {
                    CardScript lastCard = deckGame.GetLastCard();
                    deckGame.RemoveCard(lastCard);
                    this.drawDecks[0].AddCard(lastCard, false);
                }
            }
            // Orders the columns by size. When column i does not hold i + 1 cards, it exchanges
            // contents with each later column that holds fewer, so smaller piles move left. Cards
            // are re-added in their original order, so each pile stays intact.
            for (int i = 0; i < this.gameDecks.Count; i++)
            {
                if (this.gameDecks[i].cards.Count != i + 1)
                {
                    for (int j = i + 1; j < this.gameDecks.Count; j++)
                    {
                        if (this.gameDecks[i].cards.Count > this.gameDecks[j].cards.Count)
                        {
                            List<CardScript> cardsOfI = new List<CardScript>();
                            foreach (CardScript card in this.gameDecks[i].cards)
                            {
                                cardsOfI.Add(card);
                            }
                            List<CardScript> cardsOfJ = new List<CardScript>();
                            foreach (CardScript card in this.gameDecks[j].cards)
                            {
                                cardsOfJ.Add(card);
                            }
                            this.gameDecks[i].cards.Clear();
                            this.gameDecks[j].cards.Clear();
                            foreach (CardScript card in cardsOfI)
                            {
                                this.gameDecks[j].AddCard(card, false);
                            }
                            foreach (CardScript card in cardsOfJ)
                            {
                                this.gameDecks[i].AddCard(card, false);
                            }
                        }
                    }
                }
            }
            // Klondike needs columns of exactly 1 to 7 cards. Any other shape throws the deal away
            // and calls ParametricAssignation again, which regathers the cards from the tableau
            // and stock, since the foundations are empty by now.
            bool wrongCounts = false;
            for (int i = 0; i < 7; i++)
            {
                if (this.gameDecks[i].cards.Count != i + 1)
                {
                    wrongCounts = true;
                }
            }
            if (wrongCounts)
            {
                this.ParametricAssignation(dif);
                return;
            }
            break;
        }
        // Stock cards go face down and are shuffled, so the draw order does not follow the
        // reverse-play order.
        foreach (CardScript card in this.drawDecks[0].cards)
        {
            card.showing = false;
        }
        this.drawDecks[0].Randomize();
        // Medium: for each column of 3 or more cards, swaps suit and value (and the names) between
        // a random card of the column and a random stock card.
        if (dif == Globals.eDifficulty.Medium)
        {
            foreach (DeckGame deckGame in this.gameDecks)
            {
                if (deckGame.cards.Count >= 3)
                {
                    // Either pick may be face up or face down. Only identity moves; each object
                    // keeps its deck and its face.
                    CardScript gameCard = deckGame.cards[UnityEngine.Random.Range(0, deckGame.cards.Count)];
                    CardScript drawCard = this.drawDecks[0].cards[UnityEngine.Random.Range(0, this.drawDecks[0].cards.Count)];
                    int cardValue = gameCard.cardValue;
                    CardScript.eColor cardColor = gameCard.cardColor;
                    gameCard.cardValue = drawCard.cardValue;
                    gameCard.cardColor = drawCard.cardColor;
                    drawCard.cardColor = cardColor;
                    drawCard.cardValue = cardValue;
                    gameCard.name = gameCard.cardValue + " of " + gameCard.cardColor;
                    drawCard.name = drawCard.cardValue + " of " + drawCard.cardColor;
                }
            }
        }
    }

    /// <summary>
    /// Picks a random empty column, calling emptyHeap to empty a face-up column into the stock when
    /// none is empty. It then fills that column with nCards cards, each taken face down from the
    /// top of a random column whose top two cards are face up. Returns the remaining toDraw budget,
    /// and returns early when no donor column is left.
    /// </summary>
    private int fillHeap(int toDraw, int nCards)
    {
        int empty;
        do
        {
            empty = this.emptyDeck();
            if (empty == -1)
            {
                toDraw = this.emptyHeap(toDraw);
            }
        }
        while (empty == -1);
        while (nCards != 0)
        {
            int source = this.moreTwoCardsDeck();
            if (source == -1)
            {
                return toDraw;
            }
            if (source != empty)
            {
                CardScript lastCard = this.gameDecks[source].GetLastCard();
                this.gameDecks[source].RemoveCard(lastCard);
                lastCard.showing = false;
                // Integer Range(0, 6) yields 0 to 5, so only 0 or 1 passes: a 1-in-3 chance that
                // the card goes to the stock instead, while the budget lasts. Such a card does not
                // count toward nCards.
                if (toDraw != 0 && UnityEngine.Random.Range(0, 6) <= 1)
                {
                    this.drawDecks[0].AddCard(lastCard, false);
                    toDraw--;
                }
                else
                {
                    this.gameDecks[empty].AddCard(lastCard, false);
                    nCards--;
                }
            }
        }
        return toDraw;
    }

    /// <summary>
    /// Makes up to 100 picks from fullDeck. The first picked column whose bottom card is showing
    /// has all its cards moved to the stock, top first, and toDraw is reduced by its size. If no
    /// pick qualifies, toDraw comes back unchanged.
    /// </summary>
    private int emptyHeap(int toDraw)
    {
        for (int i = 0; i < 100; i++)
        {
            int full = this.fullDeck();
            if (this.gameDecks[full].GetFirstCard().showing)
            {
                toDraw -= this.gameDecks[full].cards.Count;
                while (this.gameDecks[full].cards.Count != 0)
                {
                    CardScript lastCard = this.gameDecks[full].GetLastCard();
                    this.gameDecks[full].RemoveCard(lastCard);
                    this.drawDecks[0].AddCard(lastCard, false);
                }
                return toDraw;
            }
        }
        return toDraw;
    }

    /// <summary>
    /// Moves part of the face-up tail of a random column that has two face-up cards on top onto a
    /// random column that is empty or ends face down. The two can never be the same column, because
    /// the source's top is face up. Returns false when either column is missing, which ends the
    /// splitting loop in ParametricAssignation.
    /// </summary>
    private bool splitDeck()
    {
        int source = this.moreTwoCardsDeck();
        int target = this.emptyOrReturnedDeck();
        if (source == -1 || target == -1)
        {
            return false;
        }
        int firstFront = 0;
        while (this.gameDecks[source].cards[firstFront].isBack())
        {
            firstFront++;
        }
        if (this.gameDecks[source].cards.Count - firstFront < 1)
        {
            return this.splitDeck();
        }
        // The cut falls between the first face-up card and the top. For example, with backs at 0-1
        // and fronts at 2-5, the cut is 2 to 5, and a cut of 4 moves cards 4 and 5.
        int cut = UnityEngine.Random.Range(firstFront, this.gameDecks[source].cards.Count);
        // Removing at the fixed index cut shifts the next card into that index. The loop therefore
        // runs count - cut times and keeps the run's order on the target.
        for (int i = cut, count = this.gameDecks[source].cards.Count; i < count; i++)
        {
            CardScript item = this.gameDecks[source].cards[cut];
            this.gameDecks[source].cards.Remove(item);
            this.gameDecks[target].AddCard(item, false);
        }
        return true;
    }

    /// <summary>
    /// Returns the index of a random column whose bottom card is face up, or -1. Like the three
    /// pickers below, it counts the matches, draws a rank r from 1 to the count and returns the
    /// r-th match in column order. For example, with matches at columns 1, 4 and 6 and r = 2, it
    /// returns 4.
    /// </summary>
    private int fullDeck()
    {
        int count = 0;
        foreach (DeckGame deckGame in this.gameDecks)
        {
            if (deckGame.cards.Count > 0 && deckGame.GetFirstCard().isFront())
            {
                count++;
            }
        }
        if (count == 0)
        {
            return -1;
        }
        if (count != 1)
        {
            // Integer Random.Range excludes its upper bound, so this yields 1 to count.
            count = UnityEngine.Random.Range(1, count + 1);
        }
        for (int i = 0; i < this.gameDecks.Count; i++)
        {
            DeckGame deckGame = this.gameDecks[i];
            if (deckGame.cards.Count > 0 && deckGame.GetFirstCard().isFront())
            {
                count--;
                if (count == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Random column that is empty or has a face-down top, which is a valid target for a face-up
    /// run in splitDeck. Returns -1 if none.
    /// </summary>
    private int emptyOrReturnedDeck()
    {
        int count = 0;
        foreach (DeckGame deckGame in this.gameDecks)
        {
            if (deckGame.cards.Count == 0 || deckGame.GetLastCard().isBack())
            {
                count++;
            }
        }
        if (count == 0)
        {
            return -1;
        }
        if (count != 1)
        {
            count = UnityEngine.Random.Range(1, count + 1);
        }
        for (int i = 0; i < this.gameDecks.Count; i++)
        {
            DeckGame deckGame = this.gameDecks[i];
            if (deckGame.cards.Count == 0 || deckGame.GetLastCard().isBack())
            {
                count--;
                if (count == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Random column whose top two cards are both face up, so it holds a run of at least two that
    /// can be split or can donate its top. Returns -1 if none.
    /// </summary>
    private int moreTwoCardsDeck()
    {
        int count = 0;
        foreach (DeckGame deckGame in this.gameDecks)
        {
            if (deckGame.cards.Count > 1 && deckGame.GetLastCard().isFront() && deckGame.cards[deckGame.cards.Count - 2].isFront())
            {
                count++;
            }
        }
        if (count == 0)
        {
            return -1;
        }
        if (count != 1)
        {
            count = UnityEngine.Random.Range(1, count + 1);
        }
        for (int i = 0; i < this.gameDecks.Count; i++)
        {
            DeckGame deckGame = this.gameDecks[i];
            if (deckGame.cards.Count > 1 && deckGame.GetLastCard().isFront() && deckGame.cards[deckGame.cards.Count - 2].isFront())
            {
                count--;
                if (count == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Random empty column, or -1.
    /// </summary>
    private int emptyDeck()
    {
        int count = 0;
        foreach (DeckGame deckGame in this.gameDecks)
        {
            if (deckGame.cards.Count == 0)
            {
                count++;
            }
        }
        if (count == 0)
        {
            return -1;
        }
        if (count != 1)
        {
            count = UnityEngine.Random.Range(1, count + 1);
        }
        for (int i = 0; i < this.gameDecks.Count; i++)
        {
            DeckGame deckGame = this.gameDecks[i];
            if (deckGame.cards.Count == 0)
            {
                count--;
                if (count == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Moves a tapped face-up card to the first legal destination. A top card tries the
    /// foundations, then the columns. A deeper card in a deck other than a DeckDraw moves with
    /// everything above it as a run to a column. Scoring: +10 to a foundation, +5 to a column, -15
    /// from a foundation back to a column, nothing for a run. Returns false when nothing moved.
    /// </summary>
    public override bool MoveAutoCard(CardScript card)
    {
        if (!card.showing)
        {
            return false;
        }
        if (card.isLastCardFromDeck())
        {
            // In three-card mode the waste keeps its top cards fanned, so taking one means the
            // rest must be re-fanned.
            bool fromDrawThree = card.deck.GetType().Equals(typeof(DeckDraw)) && Globals.Instance.alternativeRule.val;
            foreach (DeckAs deckAs in this.asDecks)
            {
                // A card already on a foundation skips the whole foundation loop.
                if (card.deck.GetType().Equals(typeof(DeckAs)))
                {
                    break;
                }
                if (this.IsValideMove(card, deckAs))
                {
                    card.draggedFromAs = false;
                    AbstractDeck deck = card.deck;
                    card.RemoveFromDeck();
                    InGameUIHandler.Instance.score += 10;
                    // StartCoroutine runs the routine up to its first wait right away, so the card
                    // this move exposed in the source deck is turned over at once.
                    if (!base.movingAuto && this.as_routine == null)
                    {
                        this.as_routine = this.AsRoutine(deck);
                        this.StartCoroutine(this.as_routine);
                    }
                    deckAs.AddCard(card, true);
                    deckAs.RecalculatePos(true);
                    if (fromDrawThree)
                    {
                        // Re-fans up to two waste cards. With 5 left, fanned = 2: index 4 goes to
                        // x = 40 and index 3 to x = 20. The card at index 0 is never shifted.
                        int fanned = (this.drawDecks[1].cards.Count > 2) ? 2 : this.drawDecks[1].cards.Count;
                        for (int j = 0; j < fanned; j++)
                        {
                            if (this.drawDecks[1].cards.Count - (j + 1) == 0)
                            {
                                break;
                            }
                            Vector3 newTargetLocalPos = Vector3.zero;
                            newTargetLocalPos.x = (fanned - j) * 20f;
                            this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (j + 1)].StartLerp(newTargetLocalPos, true);
                        }
                    }
                    SoundEventManager.I.Play(AudioCollection.I.sfx_game_move, 0f);
                    return true;
                }
            }
            foreach (DeckGame deckGame in this.gameDecks)
            {
                if (this.IsValideMove(card, deckGame))
                {
                    if (card.deck.GetType().Equals(typeof(DeckAs)))
                    {
                        // Marks the card so MoveAutoAs will not send it straight back to a
                        // foundation.
                        card.draggedFromAs = true;
                        InGameUIHandler.Instance.score -= 15;
                    }
                    else
                    {
                        InGameUIHandler.Instance.score += 5;
                    }
                    AbstractDeck deck = card.deck;
                    card.RemoveFromDeck();
                    if (!base.movingAuto && this.as_routine == null)
                    {
                        this.as_routine = this.AsRoutine(deck);
                        this.StartCoroutine(this.as_routine);
                    }
                    deckGame.AddCard(card, true);
                    deckGame.RecalculatePos(true);
                    SoundEventManager.I.Play(AudioCollection.I.sfx_game_move, 0f);
                    return true;
                }
            }
        }
        else if (!card.deck.GetType().Equals(typeof(DeckDraw)))
        {
            foreach (DeckGame deckGame in this.gameDecks)
            {
                if (this.IsValideMove(card, deckGame))
                {
                    AbstractDeck deck = card.deck;
                    // The run is appended to the target first, then the same number of cards are
                    // popped off the source top. toRemove is the run length: a card at index 3 in
                    // a 7-card column gives 4.
                    for (int k = deck.GetIndexOfCard(card); k < deck.cards.Count; k++)
                    {
                        deckGame.AddCard(deck.cards[k], true);
                    }
                    int toRemove = deck.cards.Count - deck.GetIndexOfCard(card);
                    for (int l = 0; l < toRemove; l++)
                    {
                        deck.RemoveCard(deck.GetLastCard());
                    }
                    if (!base.movingAuto && this.as_routine == null)
                    {
                        this.as_routine = this.AsRoutine(deck);
                        this.StartCoroutine(this.as_routine);
                    }
                    deckGame.RecalculatePos(true);
                    SoundEventManager.I.Play(AudioCollection.I.sfx_game_move, 0f);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Sends a face-up card that is not already on a foundation to a foundation, but only when its
    /// value is at most one above the lowest foundation top. For example, tops 4, 6, 5, 4 allow
    /// values up to 5; with any foundation empty, only aces and twos (0 and 1) move. Adds 10
    /// points. This is the single step that AsRoutine and DrawCards repeat.
    /// </summary>
    public override bool MoveAutoAs(CardScript card)
    {
        if (card == null || !card.showing || card.deck.GetType().Equals(typeof(DeckAs)))
        {
            return false;
        }
        // A card brought down from a foundation goes back up only when every foundation is started
        // and the lowest top is exactly one below it. The mark is then cleared and the normal
        // check applies.
        if (card.draggedFromAs)
        {
            int lowestTop = 12;
            foreach (DeckAs deckAs in this.asDecks)
            {
                if (deckAs.cards.Count == 0)
                {
                    return false;
                }
                if (deckAs.GetLastCard().cardValue < lowestTop)
                {
                    lowestTop = deckAs.GetLastCard().cardValue;
                }
            }
            if (lowestTop != card.cardValue - 1)
            {
                return false;
            }
            card.draggedFromAs = false;
        }
        int lowest = 12;
        // An empty foundation forces the lowest top to 0.
        foreach (DeckAs deckAs in this.asDecks)
        {
            if (deckAs.cards.Count == 0)
            {
                lowest = 0;
            }
            else if (deckAs.GetLastCard().cardValue < lowest)
            {
                lowest = deckAs.GetLastCard().cardValue;
            }
        }
        foreach (DeckAs deckAs in this.asDecks)
        {
            if (this.IsValideMove(card, deckAs))
            {
                if (card.cardValue <= lowest + 1)
                {
                    card.RemoveFromDeck();
                    InGameUIHandler.Instance.score += 10;
                    deckAs.AddCard(card, true);
                    SoundEventManager.I.Play(AudioCollection.I.sfx_game_toAs, 0f);
                    // Drawing from the stock at any point in this deal disables the all-aces
                    // achievement.
                    if (!this._useDraw)
                    {
                        this.CheckAchievAs();
                    }
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Submits the all-aces achievement once each foundation holds at least one card.
    /// </summary>
    private void CheckAchievAs()
    {
        bool achiev = this.asDecks[0].cards.Count > 0 && this.asDecks[1].cards.Count > 0 && this.asDecks[2].cards.Count > 0 && this.asDecks[3].cards.Count > 0;
        if (achiev)
        {
            PluginScript.Instance.submitAchievement(FindObjectOfType<MainScript>().allAceUp);
        }
    }

    /// <summary>
    /// Auto-plays from one deck. It keeps sending the deck's top card to a foundation through
    /// MoveAutoAs, turns over each newly exposed card and waits 0.15 s between cards. Each card
    /// earns a further 10 here, on top of the 10 from MoveAutoAs. movingAuto is held for the whole
    /// run, and both locks are released at the end.
    /// </summary>
    public override IEnumerator AsRoutine(AbstractDeck deck)
    {
        base.movingAuto = true;
        // A face-down card exposed by the move that started this routine is turned over before
        // anything is tried.
        if (deck.cards.Count > 0 && !deck.GetLastCard().showing)
        {
            deck.FlipLastCard(true);
        }
        while (this.MoveAutoAs(deck.GetLastCard()))
        {
            deck.FlipLastCard(true);
            yield return new WaitForSeconds(0.15f);
            InGameUIHandler.Instance.score += 10;
        }
        base.movingAuto = false;
        this.as_routine = null;
    }

    /// <summary>
    /// The same loop over each column in order. LateUpdate uses it to sweep the whole tableau.
    /// </summary>
    private IEnumerator AsRoutine(List<DeckGame> decks)
    {
        base.movingAuto = true;
        foreach (AbstractDeck deck in decks)
        {
            if (deck.cards.Count > 0 && !deck.GetLastCard().showing)
            {
                deck.FlipLastCard(true);
            }
            while (this.MoveAutoAs(deck.GetLastCard()))
            {
                deck.FlipLastCard(true);
                yield return new WaitForSeconds(0.15f);
                InGameUIHandler.Instance.score += 10;
            }
        }
        base.movingAuto = false;
        this.as_routine = null;
    }

    /// <summary>
    /// Foundation rule: an empty foundation takes only an ace (0). Otherwise it takes the same
    /// cardColor, one value higher.
    /// </summary>
    public override bool IsValideMove(CardScript card, DeckAs receiver)
    {
        if (receiver.cards.Count == 0 && card.cardValue == 0)
        {
            return true;
        }
        if (receiver.cards.Count > 0)
        {
            CardScript lastCard = receiver.GetLastCard();
            if (card.cardColor == lastCard.cardColor && lastCard.cardValue == card.cardValue - 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Column rule: an empty column takes only a king (12). Otherwise it takes a card one value
    /// lower and of the other colour, placed on a face-up top.
    /// </summary>
    public override bool IsValideMove(CardScript card, DeckGame receiver)
    {
        if (receiver.cards.Count == 0 && card.cardValue == 12)
        {
            return true;
        }
        if (receiver.cards.Count > 0)
        {
            CardScript lastCard = receiver.GetLastCard();
            if (!card.isSameColor(lastCard) && lastCard.cardValue == card.cardValue + 1 && lastCard.showing)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// No DeckStocking pile accepts cards under these rules.
    /// </summary>
    public override bool IsValideMove(CardScript card, DeckStocking receiver)
    {
        return false;
    }

    public override int possibleMove()
    {
        return 0;
    }

    public override void SendToAs(CardScript _cs, int i = 0)
    {
    }

    /// <summary>
    /// Sets _useDraw first. On an empty stock it recycles the waste through ResetDraw. In
    /// three-card mode (alternativeRule) it moves up to three cards to the waste. In one-card mode
    /// it moves one card, and if that card went straight to a foundation and the stock is not
    /// empty, it draws again. The result always comes from CheckWinState.
    /// </summary>
    public override bool DrawCards()
    {
        this._useDraw = true;
        SoundEventManager.I.Play(AudioCollection.I.sfx_game_flip, 0f);
        if (this.drawDecks[0].cards.Count == 0)
        {
            this.ResetDraw();
            return this.CheckWinState();
        }
        if (Globals.Instance.alternativeRule.val)
        {
            // Slides the previously fanned waste cards back to x = 0, so only the new draw is
            // fanned.
            int count = (this.drawDecks[1].cards.Count >= 2) ? 2 : this.drawDecks[1].cards.Count;
            for (int i = 0; i < count; i++)
            {
                this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (i + 1)].StartLerp(Vector3.zero, true);
            }
            count = ((this.drawDecks[0].cards.Count >= 3) ? 3 : this.drawDecks[0].cards.Count);
            for (int j = 0; j < count; j++)
            {
                CardScript lastCard = this.drawDecks[0].GetLastCard();
                this.drawDecks[0].RemoveCard(lastCard);
                // The world position is read before AddCard so the animation can start from where
                // the card sat on the stock. Each card's target is its local position shifted 20 ×
                // j.
                Vector3 position = lastCard.transform.position;
                this.drawDecks[1].AddCard(lastCard, false);
                position = lastCard.transform.InverseTransformPoint(position);
                Vector3 localPosition = lastCard.transform.localPosition;
                localPosition.x += 20f * j;
                lastCard.StartLerp(position, localPosition, true);
                lastCard.showing = true;
            }
            // UpdateDrawPosition then lays out the waste in its standard fan.
            this.UpdateDrawPosition();
        }
        else
        {
            CardScript lastCard = this.drawDecks[0].GetLastCard();
            this.drawDecks[0].RemoveCard(lastCard);
            this.drawDecks[1].AddCard(lastCard, true);
            lastCard.showing = true;
            // The recursion keeps drawing while each drawn card is auto-played, so the waste ends
            // on a card that stayed.
            if (this.MoveAutoAs(lastCard) && this.drawDecks[0].cards.Count > 0)
            {
                return this.DrawCards();
            }
        }
        return this.CheckWinState();
    }

    /// <summary>
    /// Drops base hints that gain nothing. The first case is moving a king-led run that makes up
    /// the whole column, which only moves a king between empty columns. The second is moving a run
    /// off a face-up card whose value equals the destination top, when that uncovered card cannot
    /// go to any foundation.
    /// </summary>
    protected override List<HintScript> testHint(AbstractDeck _d, bool testBehind, int n = 1)
    {
        List<HintScript> hints = base.testHint(_d, testBehind, n);
        List<HintScript> uselessHints = new List<HintScript>();
        foreach (HintScript hintScript in hints)
        {
            if (hintScript.hintDeck.cards[0].cardValue == 12 && hintScript.startDeck.GetType().Equals(typeof(DeckGame)) && hintScript.startDeck.cards.Count == hintScript.hintDeck.cards.Count)
            {
                uselessHints.Add(hintScript);
            }
            else
            {
                // below is the index of the card just under the moving run, clamped into the
                // column. A 7-card column with a 3-card run gives 7 - 3 - 1 = 3.
                int below = Mathf.FloorToInt(Mathf.Clamp(hintScript.startDeck.cards.Count - hintScript.hintDeck.cards.Count - 1, 0f, hintScript.startDeck.cards.Count - 1));
                CardScript card = hintScript.startDeck.cards[below];
                bool toAs = this.IsValideMove(card, this.asDecks[0]) || this.IsValideMove(card, this.asDecks[1]) || this.IsValideMove(card, this.asDecks[2]) || this.IsValideMove(card, this.asDecks[3]);
                if (hintScript.endDeck.GetLastCard() != null && card.cardValue == hintScript.endDeck.GetLastCard().cardValue && card.showing && !toAs)
                {
                    uselessHints.Add(hintScript);
                }
            }
        }
        foreach (HintScript item in uselessHints)
        {
            hints.Remove(item);
        }
        return hints;
    }

    /// <summary>
    /// Costs 100 points and returns the waste to the stock face down. Popping the waste top first
    /// puts the earliest drawn card back on top of the stock, so the next pass draws in the same
    /// order.
    /// </summary>
    public override void ResetDraw()
    {
        InGameUIHandler.Instance.score -= 100;
        while (this.drawDecks[1].cards.Count > 0)
        {
            CardScript lastCard = this.drawDecks[1].GetLastCard();
            this.drawDecks[1].RemoveCard(lastCard);
            this.drawDecks[0].AddCard(lastCard, true);
            lastCard.showing = false;
        }
    }

    /// <summary>
    /// Builds a throwaway "Hint deck" object at the stock holding a copy of the stock's top card,
    /// or a face-down card if the stock is empty. Returns a HintScript that points from the stock
    /// to the waste.
    /// </summary>
    protected override HintScript HintDraw()
    {
        CardScript lastCard = this.drawDecks[0].GetLastCard();
        GameObject hintObject = new GameObject();
        hintObject.name = "Hint deck";
        hintObject.transform.SetParent(this.gameBoard);
        hintObject.transform.position = this.drawDecks[0].transform.position;
        hintObject.transform.localScale = Vector3.one;
        DeckGame deckGame = hintObject.AddComponent<DeckGame>();
        deckGame.InitCards();
        GameObject cardObject = Instantiate(Globals.Instance.cardPrefab);
        CardScript hintCard = cardObject.GetComponent<CardScript>();
        if (lastCard == null)
        {
            hintCard.showing = false;
        }
        else
        {
            hintCard.Set(lastCard);
        }
        cardObject.name = hintCard.cardValue + " of " + hintCard.cardColor;
        deckGame.AddCard(hintCard, false);
        cardObject.transform.localScale = Vector3.one;
        HintScript hintScript = hintObject.AddComponent<HintScript>();
        hintScript.SetMovingHint(this.drawDecks[0], this.drawDecks[1], deckGame, true);
        return hintScript;
    }

    /// <summary>
    /// For each column, shows which values could be placed next, 0.22 units below it. An empty
    /// column lists all 13 labels from K down to A with Heart. A non-empty column lists every value
    /// below its top, using the top card's cardColor. Labels map 0 to A, 10 to J, 11 to Q, 12 to K
    /// and others to value + 1. For example, a top of value 9 (shown as 10) lists 9 down to 2, then
    /// A.
    /// </summary>
    public override void DisplayColorHint()
    {
        List<string> values = new List<string>();
        foreach (DeckGame deckGame in this.gameDecks)
        {
            values.Clear();
            if (deckGame.cards.Count <= 0)
            {
                for (int i = 12; i >= 0; i--)
                {
                    switch (i)
                    {
                        case 0:
                            values.Add("A");
                            continue;
                        case 10:
                            values.Add("J");
                            continue;
                        case 11:
                            values.Add("Q");
                            continue;
                        case 12:
                            values.Add("K");
                            continue;
                        default:
                            values.Add((i + 1).ToString());
                            continue;
                    }
                }
                Vector3 position = deckGame.transform.position;
                position.y = position.y - 0.22f;
                InGameUIHandler.Instance.CreateColorUI(position, values, CardScript.eColor.Heart, true);
            }
            else
            {
                CardScript lastCard = deckGame.GetLastCard();
                for (int i = lastCard.cardValue - 1; i >= 0; i--)
                {
                    switch (i)
                    {
                        case 0:
                            values.Add("A");
                            continue;
                        case 10:
                            values.Add("J");
                            continue;
                        case 11:
                            values.Add("Q");
                            continue;
                        case 12:
                            values.Add("K");
                            continue;
                        default:
                            values.Add((i + 1).ToString());
                            continue;
                    }
                }
                Vector3 position = lastCard.transform.position;
                position.y = position.y - 0.22f;
                InGameUIHandler.Instance.CreateColorUI(position, values, lastCard.cardColor, true);
            }
        }
    }

    /// <summary>
    /// Each frame where the game has started and no drag or auto-move is under way, it sweeps every
    /// column with AsRoutine. StartCoroutine runs the routine up to its first yield at once, so
    /// when nothing could move, the routine finishes inside the call and clears as_routine and
    /// movingAuto. Only then, in one-card mode, is the waste top also tried.
    /// </summary>
    private void LateUpdate()
    {
        if (!this.started || base.movingAuto || this.dragging || this.as_routine != null)
        {
            return;
        }
        this.as_routine = this.AsRoutine(this.gameDecks);
        this.StartCoroutine(this.as_routine);
        if (this.drawDecks[1].cards.Count > 0 && !Globals.Instance.alternativeRule.val && !base.movingAuto && this.as_routine == null)
        {
            this.as_routine = this.AsRoutine(this.drawDecks[1]);
            this.StartCoroutine(this.as_routine);
        }
    }

    /// <summary>
    /// Restores a saved position. It collects every card object (tableau, then stock piles, then
    /// foundations) and clears all decks. It then rewrites card i (0 to 51) from the cardState
    /// dictionaries keyed by i as a string: deck index, suit, value, face and position in deck.
    /// Which object receives which saved card does not matter, because identity is overwritten.
    /// Needs at least 52 collected cards and all 52 keys.
    /// </summary>
    public override void loadGame()
    {
        List<CardScript> cards = new List<CardScript>();
        foreach (DeckGame deckGame in this.gameDecks)
        {
            foreach (CardScript card in deckGame.cards)
            {
                cards.Add(card);
            }
        }
        foreach (DeckDraw deckDraw in this.drawDecks)
        {
            foreach (CardScript card in deckDraw.cards)
            {
                cards.Add(card);
            }
        }
        foreach (DeckAs deckAs in this.asDecks)
        {
            foreach (CardScript card in deckAs.cards)
            {
                cards.Add(card);
            }
        }
        foreach (DeckDraw deckDraw in this.drawDecks)
        {
            deckDraw.cards.Clear();
        }
        foreach (DeckGame deckGame in this.gameDecks)
        {
            deckGame.cards.Clear();
        }
        foreach (DeckAs deckAs in this.asDecks)
        {
            deckAs.cards.Clear();
        }
        Dictionary<int, List<CardScript>> cardsByDeck = new Dictionary<int, List<CardScript>>();
        for (int i = 0; i < 52; i++)
        {
            if (cardsByDeck.ContainsKey(Globals.Instance.cardStateDeck[i.ToString()]))
            {
                cardsByDeck[Globals.Instance.cardStateDeck[i.ToString()]].Add(cards[i]);
            }
            else
            {
                List<CardScript> deckCards = new List<CardScript>();
                deckCards.Add(cards[i]);
                cardsByDeck.Add(Globals.Instance.cardStateDeck[i.ToString()], deckCards);
            }
            cards[i].deck = this.GetDeckWithIndex(Globals.Instance.cardStateDeck[i.ToString()]);
            cards[i].cardColor = (CardScript.eColor)Globals.Instance.cardStateColor[i.ToString()];
            cards[i].cardValue = Globals.Instance.cardStateValue[i.ToString()];
            cards[i].showing = Globals.Instance.cardStateShowing[i.ToString()];
            cards[i].index = i;
            cards[i].name = cards[i].cardValue + " of " + cards[i].cardColor + " " + Globals.Instance.cardStateIndexInDeck[i.ToString()];
        }
        foreach (KeyValuePair<int, List<CardScript>> kvp in cardsByDeck)
        {
            // Sorting by saved in-deck position lets AddCard rebuild each pile from bottom to top.
            kvp.Value.Sort(delegate (CardScript x, CardScript y)
            {
                return Globals.Instance.cardStateIndexInDeck[x.index.ToString()].CompareTo(Globals.Instance.cardStateIndexInDeck[y.index.ToString()]);
            });
            foreach (CardScript cardScript in kvp.Value)
            {
                cardScript.deck.AddCard(cardScript, false);
            }
        }
        // Three-card mode: places the waste's top two cards directly at their fanned positions (x
        // = 40 and 20, z from CalculPosition) by setting localPosition.
        if (Globals.Instance.alternativeRule.val)
        {
            int fanned = (this.drawDecks[1].cards.Count > 2) ? 2 : this.drawDecks[1].cards.Count;
            for (int j = 0; j < fanned; j++)
            {
                if (this.drawDecks[1].cards.Count - (j + 1) == 0)
                {
                    break;
                }
                Vector3 localPosition = Vector3.zero;
                localPosition.x = (fanned - j) * 20f;
                localPosition.z = this.drawDecks[1].CalculPosition(this.drawDecks[1].cards.Count - (j + 1), -20f).z;
                this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (j + 1)].transform.localPosition = localPosition;
                this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (j + 1)].StartLerp(localPosition, false);
            }
        }
    }

    /// <summary>
    /// Does the same rebuild as loadGame but from the cardInitial dictionaries, returning the deal
    /// to its starting layout. It also sets foundation card depth and calls CheckFreeDeck before
    /// wrapping the board in a new GameState.
    /// </summary>
    public override GameState loadOriginalState()
    {
        Debug.Log("loadOriginalState");
        List<CardScript> cards = new List<CardScript>();
        foreach (DeckGame deckGame in this.gameDecks)
        {
            foreach (CardScript card in deckGame.cards)
            {
                cards.Add(card);
            }
        }
        foreach (DeckDraw deckDraw in this.drawDecks)
        {
            foreach (CardScript card in deckDraw.cards)
            {
                cards.Add(card);
            }
        }
        foreach (DeckAs deckAs in this.asDecks)
        {
            foreach (CardScript card in deckAs.cards)
            {
                cards.Add(card);
            }
        }
        foreach (DeckDraw deckDraw in this.drawDecks)
        {
            deckDraw.cards.Clear();
        }
        foreach (DeckGame deckGame in this.gameDecks)
        {
            deckGame.cards.Clear();
        }
        foreach (DeckAs deckAs in this.asDecks)
        {
            deckAs.cards.Clear();
        }
        Dictionary<int, List<CardScript>> cardsByDeck = new Dictionary<int, List<CardScript>>();
        for (int i = 0; i < 52; i++)
        {
            if (cardsByDeck.ContainsKey(Globals.Instance.cardInitialDeck[i.ToString()]))
            {
                cardsByDeck[Globals.Instance.cardInitialDeck[i.ToString()]].Add(cards[i]);
            }
            else
            {
                List<CardScript> deckCards = new List<CardScript>();
                deckCards.Add(cards[i]);
                cardsByDeck.Add(Globals.Instance.cardInitialDeck[i.ToString()], deckCards);
            }
            cards[i].deck = this.GetDeckWithIndex(Globals.Instance.cardInitialDeck[i.ToString()]);
            cards[i].cardColor = (CardScript.eColor)Globals.Instance.cardInitialColor[i.ToString()];
            cards[i].cardValue = Globals.Instance.cardInitialValue[i.ToString()];
            cards[i].showing = Globals.Instance.cardInitialShowing[i.ToString()];
            cards[i].index = i;
            cards[i].name = cards[i].cardValue + " of " + cards[i].cardColor + " " + Globals.Instance.cardInitialIndexInDeck[i.ToString()];
        }
        foreach (KeyValuePair<int, List<CardScript>> kvp in cardsByDeck)
        {
            kvp.Value.Sort(delegate (CardScript x, CardScript y)
            {
                return Globals.Instance.cardInitialIndexInDeck[x.index.ToString()].CompareTo(Globals.Instance.cardInitialIndexInDeck[y.index.ToString()]);
            });
            foreach (CardScript cardScript in kvp.Value)
            {
                cardScript.deck.AddCard(cardScript, false);
                if (cardScript.deck.GetType().Equals(typeof(DeckAs)))
                {
                    // Depth is the card's position plus 13 × the foundation index, giving each
                    // foundation its own band. For example, the third card (index 2) of foundation
                    // 1 gets depth 15.
                    cardScript.depth = cardScript.deck.GetIndexOfCard(cardScript) + 13 * this.asDecks.IndexOf((DeckAs)cardScript.deck);
                }
            }
        }
        if (Globals.Instance.alternativeRule.val)
        {
            int fanned = (this.drawDecks[1].cards.Count > 2) ? 2 : this.drawDecks[1].cards.Count;
            for (int j = 0; j < fanned; j++)
            {
                if (this.drawDecks[1].cards.Count - (j + 1) == 0)
                {
                    break;
                }
                Vector3 localPosition = Vector3.zero;
                localPosition.x = (fanned - j) * 20f;
                localPosition.z = this.drawDecks[1].CalculPosition(this.drawDecks[1].cards.Count - (j + 1), -20f).z;
                this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (j + 1)].transform.localPosition = localPosition;
                this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (j + 1)].StartLerp(localPosition, false);
            }
        }
        this.CheckFreeDeck();
        return new GameState(this);
    }

    /// <summary>
    /// Three-card mode only. Resets waste depths, then fans the top two cards to the right (x = 40
    /// for the top, 20 for the one below) and snaps the third from the top back to x = 0, each with
    /// z from CalculPosition. With 2 cards only the top is moved; with 1 card none is.
    /// </summary>
    public override void UpdateDrawPosition()
    {
        if (!Globals.Instance.alternativeRule.val)
        {
            return;
        }
        this.ReorderCard();
        int fanned = (this.drawDecks[1].cards.Count > 2) ? 2 : this.drawDecks[1].cards.Count;
        for (int i = 0; i < fanned; i++)
        {
            if (this.drawDecks[1].cards.Count - (i + 1) == 0)
            {
                break;
            }
            Vector3 newTargetLocalPos = Vector3.zero;
            newTargetLocalPos.x = (fanned - i) * 20f;
            newTargetLocalPos.z = this.drawDecks[1].CalculPosition(this.drawDecks[1].cards.Count - (i + 1), -20f).z;
            this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (i + 1)].StartLerp(newTargetLocalPos, true);
        }
        if (this.drawDecks[1].cards.Count >= 3)
        {
            this.drawDecks[1].cards[this.drawDecks[1].cards.Count - 3].transform.localPosition = new Vector3(0f, 0f, this.drawDecks[1].CalculPosition(this.drawDecks[1].cards.Count - 3, -20f).z);
        }
    }

    /// <summary>
    /// Each waste card's depth is its list index, so depth increases toward the top of the waste.
    /// </summary>
    public override void ReorderCard()
    {
        for (int i = 0; i < this.drawDecks[1].cards.Count; i++)
        {
            this.drawDecks[1].cards[i].depth = i;
        }
    }
}
