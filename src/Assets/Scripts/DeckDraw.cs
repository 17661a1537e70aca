/*
 * The draw pile. Cards share one x/y and differ only in z. Removing a card asks the rule to
 * refresh draw positions, and Randomize shuffles the pile in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckDraw : AbstractDeck
{
    public bool interact;

    private MainScript main;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// y_padd is ignored. Index 0 gets z -0.1 and index 9 gets z -1.0, so later cards sit further
    /// toward negative z.
    /// </summary>
    public override Vector3 CalculPosition(int i, float y_padd = -20)
    {
        Vector3 res = Vector3.zero;
        res.z = ((i + 1) * -0.1f);
        return res;
    }

    public override void RemoveCard(CardScript c)
    {
        base.RemoveCard(c);
        FindObjectOfType<MainScript>().rule.UpdateDrawPosition();
    }

    /// <summary>
    /// Picks a uniformly random remaining card each round (the upper bound of Random.Range for ints
    /// is exclusive). AddCard then gives it the next slot, a matching depth and an animated move
    /// there.
    /// </summary>
    public void Randomize()
    {
        List<CardScript> copyList = new List<CardScript>();

        foreach (CardScript cd in cards)
        {
            copyList.Add(cd);
        }

        cards.Clear();

        while (copyList.Count != 0)
        {
            CardScript tmp_card = copyList[Random.Range(0, copyList.Count)];
            tmp_card.deck = null;
            AddCard(tmp_card);
            copyList.Remove(tmp_card);
        }
    }
}
