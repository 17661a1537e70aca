/*
 * Base for every pile. It owns the ordered card list, where the last element is the top card.
 * AddCard and RemoveCard keep each card's deck, parent, depth and position in step with the list.
 * RecalculatePos tunes the spacing current_y and repositions all cards, retargeting any that are
 * still animating. Subclasses define the layout by overriding CalculPosition.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractDeck : MonoBehaviour
{
    public int nb_max;
    public int nb_start;

    public List<CardScript> cards;

    /// <summary>
    /// Replaces the list with an empty one.
    /// </summary>
    public void InitCards()
    {
        cards = new List<CardScript>();
    }

    public int index;

    public bool hide_base;

    public void HideBase()
    {
        Destroy(GetComponentInChildren<SpriteRenderer>().gameObject);
    }

    public bool IsEmpty()
    {
        return cards.Count == 0;
    }

    public bool IsFull()
    {
        // True only when the count exactly equals nb_max.
        return cards.Count == nb_max;
    }

    public int GetIndexOfCard(CardScript c)
    {
        return cards.IndexOf(c);
    }


    public CardScript GetFirstCard()
    {
        // Reads index 0, so an empty pile throws; GetLastCard returns null instead.
        return cards[0];
    }

    public CardScript GetLastCard()
    {
        if (cards.Count > 0)
            return cards[cards.Count - 1];
        return null;
    }

    /// <summary>
    /// The new card's depth equals its list index. SetParent keeps its world position, so the
    /// animated path starts where the card was before joining. RecalculatePos afterwards may
    /// respace the whole pile and retarget this card's move.
    /// </summary>
    public void AddCard(CardScript c, bool anim = true)
    {
        cards.Add(c);
        int last = cards.Count - 1;
        c.deck = this;
        c.transform.SetParent(transform);
        c.depth = last;
        if (anim)
        {
            c.StartLerp(CalculPosition(last, current_y));
        }
        else
        {
            c.transform.localPosition = CalculPosition(last, current_y);
        }
        RecalculatePos();
    }

    public void computeDepths()
    {
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].depth = i;
        }
    }

    /// <summary>
    /// Same as AddCard but with a caller-chosen depth instead of the list index.
    /// </summary>
    public void AddCard(CardScript c, int addDepth, bool anim = true)
    {
        cards.Add(c);
        int last = cards.Count - 1;
        c.deck = this;
        c.transform.SetParent(transform);
        c.depth = addDepth;
        if (anim)
        {
            c.StartLerp(CalculPosition(last, current_y));
        }
        else
        {
            c.transform.localPosition = CalculPosition(last, current_y);
        }
        RecalculatePos();
    }

    public virtual void RemoveCard(CardScript c)
    {
        cards.Remove(c);
        RecalculatePos();
    }

    /// <summary>
    /// Flip the last card of this deck.
    /// </summary>
    /// <returns></returns>
    public virtual CardScript FlipLastCard(bool playSound = true)
    {
        // The flip sound plays only when the top card was face down and playSound is set. The card
        // is then made face up and free and returned; an empty pile returns null.
        if (cards.Count > 0)
        {
            if (!GetLastCard().showing && playSound)
            {
                SoundEventManager.I.Play(AudioCollection.I.sfx_game_flip, 0f);
            }

            GetLastCard().showing = true;
            GetLastCard().free = true;
            return GetLastCard();
        }
        return null;
    }
    #region POSITIONS

    /// <summary>
    /// Vertical spacing passed to CalculPosition as y_padd; more negative means more spread.
    /// </summary>
    public float current_y = -30;

    /// <summary>
    /// Trouve le y max à appliquer de sorte à ce qu'il ne dépasse pas le parent.
    /// </summary>
    /// <param name="borneMin"></param>
    /// <param name="borneSup"></param>
    /// <returns></returns>
    private float findCurrentY(float borneMin, float borneSup)
    {
        // Bisects the interval until it is narrower than one unit, then returns its midpoint. If
        // the last card's offset below the deck fits within the parent's height minus 100, it
        // searches the lower half; otherwise it searches the upper half.
        float middle = (borneMin + borneSup) / 2;

        if (borneSup - borneMin < 1)
        {
            return middle;
        }

        float height = ((transform.parent as RectTransform).rect.height);

        if (-CalculPosition(cards.Count - 1, middle).y + transform.localPosition.y < height - 100)
        {
            return findCurrentY(borneMin, middle);
        }

        return findCurrentY(middle, borneSup);
    }

    public virtual void RecalculatePos(bool change_y = true)
    {
        if (change_y)
        {
            // The first loop widens the spacing in steps of 2, never past -30. The second
            // compresses until the last card's y reaches marginCard. For 10 cards at -30 with a
            // margin of -250, the last y is -270; -28 gives -252, and -26 gives -234, which stops
            // the loop.
            while (CalculPosition(cards.Count - 1, current_y).y >= Globals.Instance.marginCard && current_y > -30)
            {
                current_y -= 2;
            }
            while (CalculPosition(cards.Count - 1, current_y).y < Globals.Instance.marginCard)
            {
                current_y += 2;
            }
        }

        // Cards in a world move get a new world target, cards in a local move are retargeted
        // without another depth lift, and resting cards snap into place.
        for (int i = 0; i < cards.Count; i++)
        {
            if (cards[i].isWorldLerping)
            {
                cards[i].StartWorldLerp(transform.TransformPoint(CalculPosition(i, current_y)));
            }
            else if (cards[i].isLerping)
            {
                cards[i].StartLerp(CalculPosition(i, current_y), false);
            }
            else
            {
                cards[i].transform.localPosition = CalculPosition(i, current_y);
            }
        }
    }

    public virtual Vector3 CalculPosition(int i, float y_padd = -20)
    {
        Vector3 res = Vector3.zero;
        res.z = (i + 1) * -0.1f;
        return res;
    }

    #endregion
}
