/*
 * Snapshots and restores a whole deal. GameStateCard records one card's pile, face, depth, free
 * flag and dragged-from-foundation flag, and keeps a reference to the live card. GameState gathers
 * these entries from draw, game, foundation and stock piles in list order, along with the score.
 * ApplyState rebuilds the piles from them. Save and SaveOriginal write per-card fields into
 * Globals dictionaries keyed by the card's index as a string.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameStateCard
{
    public AbstractDeck deck;
    public bool showing = false;
    public bool fromAs = false;
    public CardScript card;
    public int depth;
    public bool free;

    public GameStateCard(CardScript cs)
    {
        card = cs;
        deck = cs.deck;
        showing = cs.showing;
        fromAs = cs.draggedFromAs;
        depth = cs.depth;
        free = cs.free;
    }
}

public class GameState
{
    /// <summary>
    /// Liste des cartes possédant leurs différents états.
    /// </summary>
    public List<GameStateCard> cardsStates;

    public int score;

    /// <summary>
    /// Pour le save.
    /// </summary>
    public GameState initial;
    public GameState()
    {
        cardsStates = new List<GameStateCard>();
    }

    /// <summary>
    /// A null source leaves cardsStates null and score 0. Otherwise the new list holds the same
    /// entry objects as the source.
    /// </summary>
    public GameState(GameState i)
    {
        if (i == null)
        {
            return;
        }
        cardsStates = new List<GameStateCard>();
        score = i.score;
        foreach (GameStateCard c in i.cardsStates)
        {
            cardsStates.Add(c);
        }
    }

    public GameState(AbstractRule rule)
    {
        cardsStates = new List<GameStateCard>();

        score = InGameUIHandler.Instance.score;

        // Piles are read in list order, so re-adding the entries in sequence rebuilds each pile
        // with the same card order.
        for (int i = 0; i < rule.drawDecks.Count; i++)
        {
            foreach (CardScript c in rule.drawDecks[i].cards)
            {
                cardsStates.Add(new GameStateCard(c));
            }
        }
        for (int i = 0; i < rule.gameDecks.Count; i++)
        {
            foreach (CardScript c in rule.gameDecks[i].cards)
            {
                cardsStates.Add(new GameStateCard(c));
            }
        }
        for (int i = 0; i < rule.asDecks.Count; i++)
        {
            foreach (CardScript c in rule.asDecks[i].cards)
            {
                cardsStates.Add(new GameStateCard(c));
            }
        }
        for (int i = 0; i < rule.stockDecks.Count; i++)
        {
            foreach (CardScript c in rule.stockDecks[i].cards)
            {
                cardsStates.Add(new GameStateCard(c));
            }
        }
    }

    public void ApplyState(AbstractRule rule)
    {

        InGameUIHandler.Instance.score = score;

        // Lists are cleared directly instead of through RemoveCard, so no repositioning or draw
        // update runs per card.
        foreach (DeckDraw c in rule.drawDecks)
        {
            c.cards.Clear();
        }
        foreach (DeckGame c in rule.gameDecks)
        {
            c.cards.Clear();
        }
        foreach (DeckAs c in rule.asDecks)
        {
            c.cards.Clear();
        }
        foreach (DeckStocking c in rule.stockDecks)
        {
            c.cards.Clear();
        }

        foreach (GameStateCard c in cardsStates)
        {
            // The card is placed without animation first. The recorded showing value then flips it
            // if needed, and the recorded depth overrides the index-based depth AddCard gave.
            c.deck.AddCard(c.card, false);
            c.card.showing = c.showing;
            c.card.draggedFromAs = c.fromAs;
            c.card.depth = c.depth;
            c.card.free = c.free;
        }

        // Ordering and draw positions are fixed once every card is back in place.
        rule.ReorderCard();

        rule.UpdateDrawPosition();
    }

    /// <summary>
    /// Save la configuration actuel.
    /// </summary>
    public void Save()
    {
        // Suit, value and face come from the live card at save time. The pile comes from the
        // snapshot, and the position is looked up in that pile's current list.
        foreach (GameStateCard c in cardsStates)
        {
            int i = c.card.index;

            Globals.Instance.cardStateColor[i.ToString()] = (int)c.card.cardColor;
            Globals.Instance.cardStateValue[i.ToString()] = c.card.cardValue;
            Globals.Instance.cardStateShowing[i.ToString()] = c.card.showing;
            Globals.Instance.cardStateDeck[i.ToString()] = c.deck.index;
            Globals.Instance.cardStateIndexInDeck[i.ToString()] = c.deck.GetIndexOfCard(c.card);

        }
        Globals.Instance.stateScore.val = InGameUIHandler.Instance.score;
        // The move count is read back from the UI text, so that text must parse as an integer.
        // Elapsed time is stored in whole seconds, rounded down.
        Globals.Instance.stateMoves.val = int.Parse(InGameUIHandler.Instance.moveText.text);
        Globals.Instance.stateTime.val = Mathf.FloorToInt(InGameUIHandler.Instance._timer);
        Globals.Instance.gameSaved.val = true;
    }

    /// <summary>
    /// Same per-card fields as Save but into the initial-deal dictionaries, with no score, moves or
    /// time.
    /// </summary>
    public void SaveOriginal()
    {
        foreach (GameStateCard c in cardsStates)
        {
            int i = c.card.index;

            Globals.Instance.cardInitialColor[i.ToString()] = (int)c.card.cardColor;
            Globals.Instance.cardInitialValue[i.ToString()] = c.card.cardValue;
            Globals.Instance.cardInitialShowing[i.ToString()] = c.card.showing;
            Globals.Instance.cardInitialDeck[i.ToString()] = c.deck.index;
            Globals.Instance.cardInitialIndexInDeck[i.ToString()] = c.deck.GetIndexOfCard(c.card);


        }
    }

    /// <summary>
    /// Pour les test.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        string t = string.Empty;

        // Returns only the entry count, for example "Card.count =N".
        t += "Card.count =" + cardsStates.Count;

        List<int> deckUsed = new List<int>();

        foreach (GameStateCard g in cardsStates)
        {
            if (deckUsed.Contains(g.deck.index))
            {
                continue;
            }
            else
            {
                deckUsed.Add(g.deck.index);
            }
        }

        return t;
    }

    /// <summary>
    /// Returns true as soon as one entry lies in a different pile from the first entry, and false
    /// when all lie in one pile. The list must have at least one entry.
    /// </summary>
    public bool TestValidity()
    {
        AbstractDeck d = cardsStates[0].deck;

        foreach (GameStateCard c in cardsStates)
        {
            if (!c.deck.Equals(d))
            {
                return true;
            }
        }

        return false;
    }
}
