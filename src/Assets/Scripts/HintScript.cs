/*
 * A one-shot hint. One Set method picks the mode, then AnimateHint shows it, and after 1.5 s
 * FadeOut destroys any halos and the hint object. In moving mode the hint pile's cards fly to
 * their future slots on the target pile, where CardScript fades them. In selectable mode each
 * listed card gets a halo; in empty-pile mode the pile itself does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HintScript : MonoBehaviour
{
    /// <summary>
    /// Le deck de départ du mouvement.
    /// </summary>
    public AbstractDeck startDeck;

    /// <summary>
    /// Le deck d'arrivée du mouvement.
    /// </summary>
    public AbstractDeck endDeck;

    public DeckGame hintDeck;

    public bool drawInt;

    public bool emptyDeck;

    public List<CardScript> cards;

    private List<GameObject> halos;

    private bool moving;

    /// <summary>
    /// Colliders on the hint pile's cards are turned off so the copies do not overlap real cards in
    /// collider checks. The halo list is not created in this mode, which is why FadeOut checks it
    /// for null.
    /// </summary>
    public void SetMovingHint(AbstractDeck _s, AbstractDeck _e, DeckGame _h, bool draw = false)
    {
        startDeck = _s;
        endDeck = _e;
        hintDeck = _h;
        drawInt = draw;
        emptyDeck = false;
        moving = true;

        foreach (CardScript c in hintDeck.cards)
        {
            c._coll.enabled = false;
        }
    }

    public void SetSelectableHint(List<CardScript> _h, bool draw = false)
    {
        cards = _h;
        halos = new List<GameObject>();
        moving = false;
        drawInt = draw;
        emptyDeck = false;
    }

    public void SetEmptyDeckHint(AbstractDeck _d, bool draw = false)
    {
        startDeck = _d;
        halos = new List<GameObject>();
        emptyDeck = true;
        moving = false;
        drawInt = draw;
    }

    public void AnimateHint()
    {
        if (moving)
        {
            foreach (CardScript c in hintDeck.cards)
            {
                // Each copy targets the slot it would take if appended. With 5 cards on the target
                // and a copy at index 1, that is slot 6, using the target's current spacing.
                Vector3 pos = endDeck.CalculPosition(endDeck.cards.Count + hintDeck.GetIndexOfCard(c), endDeck.current_y);
                c.StartWorldLerp(endDeck.transform.TransformPoint(pos));
            }
        }
        else
        {
            if (emptyDeck)
            {
                GameObject g = Instantiate(Globals.Instance.haloPrefab);
                g.transform.parent = startDeck.transform;
                // The same fixed scale is used for both halo kinds, centred on the parent.
                g.transform.localScale = new Vector3(29.7675f, 29.7675f, 29.7675f);
                g.transform.localPosition = Vector3.zero;
                halos.Add(g);
            }
            else
            {
                GameObject g;
                foreach (CardScript c in cards)
                {
                    g = Instantiate(Globals.Instance.haloPrefab);
                    g.transform.parent = c.transform;
                    g.transform.localScale = new Vector3(29.7675f, 29.7675f, 29.7675f);
                    g.transform.localPosition = Vector3.zero;
                    // The halo takes the card's lowest sorting slot, depth*3, which is the same as
                    // the card's front sprite.
                    g.GetComponent<SpriteRenderer>().sortingOrder = c.depth * 3;
                    halos.Add(g);
                }
            }
        }

        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(1.5f);
        if (halos != null)
        {
            for (int i = halos.Count - 1; i >= 0; i--)
            {
                Destroy(halos[i]);
            }
        }
        Destroy(gameObject);
    }

}
