/*
 * End-of-game display for the foundation piles. Set supplies the piles, and StartAnim queues each
 * pile index once. Update starts a DeckAnimating coroutine for a random queued pile only while
 * none is running, so piles go one at a time until the queue is empty. Stop halts the current
 * coroutine and the sequence.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FireworkAnim : MonoBehaviour
{

    private List<DeckAs> decks;

    public void Set(List<DeckAs> _decks)
    {
        decks = _decks;
    }

    private List<int> id;
    private bool animating_deck;
    private bool start;

    public void StartAnim()
    {
        start = true;
        id = new List<int>();
        for (int i = 0; i < decks.Count; i++)
        {
            id.Add(i);
        }
    }

    private IEnumerator anim_routine;

    public void Stop()
    {
        // Without a prior Set there is no routine to stop.
        if (decks == null)
        {
            return;
        }
        StopCoroutine(anim_routine);
        start = false;
        animating_deck = false;
    }

    void Update()
    {
        if (start && !animating_deck)
        {

            // Removing the chosen index keeps any pile from being picked twice.
            int id1 = Random.Range(0, id.Count);
            anim_routine = DeckAnimating(decks[id[id1]]);
            StartCoroutine(anim_routine);

            id.RemoveAt(id1);
            if (id.Count <= 0)
            {
                start = false;
            }

        }
    }

    IEnumerator DeckAnimating(DeckAs d)
    {
        animating_deck = true;
        Vector3 rPos; Vector3 rRot;

        // A random world point is turned into the pile's local space, so every card of this pile
        // fans out around the same spot.
        rPos = new Vector3(Random.Range(-1.2f, 1.2f), Random.Range(-0.65f, 0.2f));
        rRot = Vector3.zero;

        rPos = d.transform.InverseTransformPoint(rPos);

        float r = 0;

        SoundEventManager.I.Play(AudioCollection.I.sfx_game_deploy, 0f);

        // Cards go from top to bottom, 0.1 s apart, each rotated about 27.69 degrees further than
        // the last (0, 27.69, 55.38...). Depth 24 - i puts the bottom card highest: for index 12,
        // depth 12; for index 0, depth 24.
        for (int i = d.cards.Count - 1; i >= 0; i--)
        {
            CardScript c = d.cards[i];

            rRot = new Vector3(0, 0, r);
            r += 27.6923076923f;
            c.firework.StartAnim(rPos, rRot, 4.5f);
            yield return new WaitForSeconds(0.1f);
            c.depth = 24 - i;
        }

        yield return new WaitForSeconds(0.75f);

        SoundEventManager.I.Play(AudioCollection.I.sfx_game_explode, 0f);

        // After a 0.75 s pause, every card is launched with a random argument between 3 and 7. The
        // flag clears 0.2 s later so Update can start the next pile.
        foreach (CardScript c in d.cards)
        {
            c.firework.StartTranslate(Random.Range(3f, 7f));
        }

        yield return new WaitForSeconds(0.2f);

        animating_deck = false;

    }
}
