using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Klondike : AbstractRule
{
    private bool _useDraw;

    private IEnumerator as_routine;

    public override void GenerateBoard(GameObject deck, GameObject card)
    {
        base.GenerateBoard(deck, card);
        foreach (DeckDraw deckDraw in this.drawDecks)
        {
            for (int i = 0; i < deckDraw.nb_start; i++)
            {
                GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(card);
                CardScript component = gameObject.GetComponent<CardScript>();
                component.ms = UnityEngine.Object.FindObjectOfType<MainScript>();
                component.showing = false;
                component.free = true;
                deckDraw.AddCard(component, false);
                gameObject.transform.localScale = Vector3.one;
                component.gameObject.SetActive(false);
            }
        }
        foreach (DeckGame deckGame in this.gameDecks)
        {
            for (int j = 0; j < deckGame.nb_start; j++)
            {
                GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(card);
                CardScript component2 = gameObject2.GetComponent<CardScript>();
                component2.ms = UnityEngine.Object.FindObjectOfType<MainScript>();
                component2.showing = (j == deckGame.nb_start - 1);
                component2.free = true;
                deckGame.AddCard(component2, false);
                gameObject2.transform.localScale = Vector3.one;
                component2.gameObject.SetActive(false);
            }
        }
    }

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

    public override void ParametricAssignation(Globals.eDifficulty dif)
    {
        if (dif == Globals.eDifficulty.Hard)
        {
            this.RandomAssignation();
            return;
        }
        this._useDraw = false;
        List<CardScript> list = new List<CardScript>();
        foreach (DeckGame deckGame in this.gameDecks)
        {
            foreach (CardScript cardScript in deckGame.cards)
            {
                cardScript.gameObject.SetActive(true);
                list.Add(cardScript);
            }
            deckGame.cards.Clear();
        }
        foreach (DeckDraw deckDraw in this.drawDecks)
        {
            foreach (CardScript cardScript2 in deckDraw.cards)
            {
                cardScript2.gameObject.SetActive(true);
                list.Add(cardScript2);
            }
            deckDraw.cards.Clear();
        }
        int num = 0;
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 13; j++)
            {
                this.asDecks[i].AddCard(list[num], false);
                list[num].cardColor = (CardScript.eColor)i;
                list[num].cardValue = j;
                list[num].showing = true;
                list[num].name = list[num].cardValue + " of " + list[num].cardColor;
                list[num].index = num;
                num++;
            }
        }
        for (;;)
        {
            bool flag;
            do
            {
                for (int k = 0; k < 4; k++)
                {
                    if (this.asDecks[k].cards.Count != 0)
                    {
                        CardScript lastCard = this.asDecks[k].GetLastCard();
                        AbstractDeck abstractDeck = null;
                        for (int l = 0; l < this.gameDecks.Count; l++)
                        {
                            if (this.gameDecks[l].cards.Count == 0)
                            {
                                if (abstractDeck == null)
                                {
                                    abstractDeck = this.gameDecks[l];
                                }
                            }
                            else
                            {
                                CardScript lastCard2 = this.gameDecks[l].GetLastCard();
                                if (!lastCard2.isSameColor(lastCard) && lastCard2.cardValue == lastCard.cardValue + 1)
                                {
                                    this.asDecks[k].RemoveCard(lastCard);
                                    this.gameDecks[l].AddCard(lastCard, false);
                                    lastCard = null;
                                    l = 10000;
                                }
                            }
                        }
                        if (lastCard != null && abstractDeck != null && lastCard.cardValue == 12)
                        {
                            this.asDecks[k].RemoveCard(lastCard);
                            abstractDeck.AddCard(lastCard, false);
                        }
                    }
                }
                flag = true;
                for (int m = 0; m < 4; m++)
                {
                    flag = (flag && this.asDecks[m].cards.Count == 0);
                }
            }
            while (!flag);
            int num2 = 52;
            for (int n = 0; n < 7; n++)
            {
                num2 -= n;
            }
            for (int num3 = 6; num3 >= 0; num3--)
            {
                this.splitDeck();
                num2 = this.fillHeap(num2, num3);
            }
            int num4 = 0;
            while (this.splitDeck())
            {
                num4++;
                if (num4 == 100)
                {
                    break;
                }
            }
            foreach (DeckGame deckGame2 in this.gameDecks)
            {
                while (deckGame2.cards.Count > 1 && deckGame2.cards[deckGame2.cards.Count - 2].isFront())
                {
                    CardScript lastCard3 = deckGame2.GetLastCard();
                    deckGame2.RemoveCard(lastCard3);
                    this.drawDecks[0].AddCard(lastCard3, false);
                }
            }
            for (int num6 = 0; num6 < this.gameDecks.Count; num6++)
            {
                if (this.gameDecks[num6].cards.Count != num6 + 1)
                {
                    for (int num7 = num6 + 1; num7 < this.gameDecks.Count; num7++)
                    {
                        if (this.gameDecks[num6].cards.Count > this.gameDecks[num7].cards.Count)
                        {
                            List<CardScript> list2 = new List<CardScript>();
                            foreach (CardScript item in this.gameDecks[num6].cards)
                            {
                                list2.Add(item);
                            }
                            List<CardScript> list3 = new List<CardScript>();
                            foreach (CardScript item2 in this.gameDecks[num7].cards)
                            {
                                list3.Add(item2);
                            }
                            this.gameDecks[num6].cards.Clear();
                            this.gameDecks[num7].cards.Clear();
                            foreach (CardScript cardScript3 in list2)
                            {
                                this.gameDecks[num7].AddCard(cardScript3, false);
                            }
                            foreach (CardScript cardScript4 in list3)
                            {
                                this.gameDecks[num6].AddCard(cardScript4, false);
                            }
                        }
                    }
                }
            }
            bool flag2 = false;
            for (int num8 = 0; num8 < 7; num8++)
            {
                if (this.gameDecks[num8].cards.Count != num8 + 1)
                {
                    flag2 = true;
                }
            }
            if (flag2)
            {
                this.ParametricAssignation(dif);
                return;
            }
            break;
        }
        foreach (CardScript card in this.drawDecks[0].cards)
        {
            card.showing = false;
        }
        this.drawDecks[0].Randomize();
        if (dif == Globals.eDifficulty.Medium)
        {
            foreach (DeckGame deckGame3 in this.gameDecks)
            {
                if (deckGame3.cards.Count >= 3)
                {
                    CardScript cardScript5 = deckGame3.cards[UnityEngine.Random.Range(0, deckGame3.cards.Count)];
                    CardScript cardScript6 = this.drawDecks[0].cards[UnityEngine.Random.Range(0, this.drawDecks[0].cards.Count)];
                    int cardValue = cardScript5.cardValue;
                    CardScript.eColor cardColor = cardScript5.cardColor;
                    cardScript5.cardValue = cardScript6.cardValue;
                    cardScript5.cardColor = cardScript6.cardColor;
                    cardScript6.cardColor = cardColor;
                    cardScript6.cardValue = cardValue;
                    cardScript5.name = cardScript5.cardValue + " of " + cardScript5.cardColor;
                    cardScript6.name = cardScript6.cardValue + " of " + cardScript6.cardColor;
                }
            }
        }
    }

    private int fillHeap(int toDraw, int nCards)
    {
        int num;
        do
        {
            num = this.emptyDeck();
            if (num == -1)
            {
                toDraw = this.emptyHeap(toDraw);
            }
        }
        while (num == -1);
        while (nCards != 0)
        {
            int num2 = this.moreTwoCardsDeck();
            if (num2 == -1)
            {
                return toDraw;
            }
            if (num2 != num)
            {
                CardScript lastCard = this.gameDecks[num2].GetLastCard();
                this.gameDecks[num2].RemoveCard(lastCard);
                lastCard.showing = false;
                if (toDraw != 0 && UnityEngine.Random.Range(0, 6) <= 1)
                {
                    this.drawDecks[0].AddCard(lastCard, false);
                    toDraw--;
                }
                else
                {
                    this.gameDecks[num].AddCard(lastCard, false);
                    nCards--;
                }
            }
        }
        return toDraw;
    }

    private int emptyHeap(int toDraw)
    {
        for (int i = 0; i < 100; i++)
        {
            int num = this.fullDeck();
            if (this.gameDecks[num].GetFirstCard().showing)
            {
                toDraw = toDraw -= this.gameDecks[num].cards.Count;
                while (this.gameDecks[num].cards.Count != 0)
                {
                    CardScript lastCard = this.gameDecks[num].GetLastCard();
                    this.gameDecks[num].RemoveCard(lastCard);
                    this.drawDecks[0].AddCard(lastCard, false);
                }
                return toDraw;
            }
        }
        return toDraw;
    }

    private bool splitDeck()
    {
        int num = this.moreTwoCardsDeck();
        int num2 = this.emptyOrReturnedDeck();
        if (num == -1 || num2 == -1)
        {
            return false;
        }
        int num3 = 0;
        while (this.gameDecks[num].cards[num3].isBack())
        {
            num3++;
        }
        if (this.gameDecks[num].cards.Count - num3 < 1)
        {
            return this.splitDeck();
        }
        int num4 = UnityEngine.Random.Range(num3, this.gameDecks[num].cards.Count);
        for (int i = num4, count = this.gameDecks[num].cards.Count; i < count; i++)
        {
            CardScript item = this.gameDecks[num].cards[num4];
            this.gameDecks[num].cards.Remove(item);
            this.gameDecks[num2].AddCard(item, false);
        }
        return true;
    }

    private int fullDeck()
    {
        int num = 0;
        using (List<DeckGame>.Enumerator enumerator = this.gameDecks.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DeckGame deckGame = enumerator.Current;
                if (deckGame.cards.Count > 0 && deckGame.GetFirstCard().isFront())
                {
                    num++;
                }
            }
        }
        if (num == 0)
        {
            return -1;
        }
        if (num != 1)
        {
            num = UnityEngine.Random.Range(1, num + 1);
        }
        for (int i = 0; i < this.gameDecks.Count; i++)
        {
            DeckGame deckGame2 = this.gameDecks[i];
            if (deckGame2.cards.Count > 0 && deckGame2.GetFirstCard().isFront())
            {
                num--;
                if (num == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    private int emptyOrReturnedDeck()
    {
        int num = 0;
        using (List<DeckGame>.Enumerator enumerator = this.gameDecks.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DeckGame deckGame = enumerator.Current;
                if (deckGame.cards.Count == 0 || deckGame.GetLastCard().isBack())
                {
                    num++;
                }
            }
        }
        if (num == 0)
        {
            return -1;
        }
        if (num != 1)
        {
            num = UnityEngine.Random.Range(1, num + 1);
        }
        for (int i = 0; i < this.gameDecks.Count; i++)
        {
            DeckGame deckGame2 = this.gameDecks[i];
            if (deckGame2.cards.Count == 0 || deckGame2.GetLastCard().isBack())
            {
                num--;
                if (num == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    private int moreTwoCardsDeck()
    {
        int num = 0;
        using (List<DeckGame>.Enumerator enumerator = this.gameDecks.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DeckGame deckGame = enumerator.Current;
                if (deckGame.cards.Count > 1 && deckGame.GetLastCard().isFront() && deckGame.cards[deckGame.cards.Count - 2].isFront())
                {
                    num++;
                }
            }
        }
        if (num == 0)
        {
            return -1;
        }
        if (num != 1)
        {
            num = UnityEngine.Random.Range(1, num + 1);
        }
        for (int i = 0; i < this.gameDecks.Count; i++)
        {
            DeckGame deckGame2 = this.gameDecks[i];
            if (deckGame2.cards.Count > 1 && deckGame2.GetLastCard().isFront() && deckGame2.cards[deckGame2.cards.Count - 2].isFront())
            {
                num--;
                if (num == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    private int emptyDeck()
    {
        int num = 0;
        using (List<DeckGame>.Enumerator enumerator = this.gameDecks.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DeckGame deckGame = enumerator.Current;
                if (deckGame.cards.Count == 0)
                {
                    num++;
                }
            }
        }
        if (num == 0)
        {
            return -1;
        }
        if (num != 1)
        {
            num = UnityEngine.Random.Range(1, num + 1);
        }
        for (int i = 0; i < this.gameDecks.Count; i++)
        {
            DeckGame deckGame2 = this.gameDecks[i];
            if (deckGame2.cards.Count == 0)
            {
                num--;
                if (num == 0)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    public override bool MoveAutoCard(CardScript card)
    {
        if (!card.showing)
        {
            return false;
        }
        if (card.isLastCardFromDeck())
        {
            bool flag = card.deck.GetType().Equals(typeof(DeckDraw)) && Globals.Instance.alternativeRule.val;
            foreach (DeckAs deckAs in this.asDecks)
            {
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
                    if (!base.movingAuto && this.as_routine == null)
                    {
                        this.as_routine = this.AsRoutine(deck);
                        this.StartCoroutine(this.as_routine);
                    }
                    deckAs.AddCard(card, true);
                    deckAs.RecalculatePos(true);
                    if (flag)
                    {
                        int num = (this.drawDecks[1].cards.Count > 2) ? 2 : this.drawDecks[1].cards.Count;
                        for (int j = 0; j < num; j++)
                        {
                            if (this.drawDecks[1].cards.Count - (j + 1) == 0)
                            {
                                break;
                            }
                            Vector3 newTargetLocalPos = Vector3.zero;
                            newTargetLocalPos.x = (float)(num - j) * 20f;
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
                        card.draggedFromAs = true;
                        InGameUIHandler.Instance.score -= 15;
                    }
                    else
                    {
                        InGameUIHandler.Instance.score += 5;
                    }
                    AbstractDeck deck2 = card.deck;
                    card.RemoveFromDeck();
                    if (!base.movingAuto && this.as_routine == null)
                    {
                        this.as_routine = this.AsRoutine(deck2);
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
            foreach (DeckGame deckGame2 in this.gameDecks)
            {
                if (this.IsValideMove(card, deckGame2))
                {
                    AbstractDeck deck3 = card.deck;
                    for (int k = deck3.GetIndexOfCard(card); k < deck3.cards.Count; k++)
                    {
                        deckGame2.AddCard(deck3.cards[k], true);
                    }
                    int num2 = deck3.cards.Count - deck3.GetIndexOfCard(card);
                    for (int l = 0; l < num2; l++)
                    {
                        deck3.RemoveCard(deck3.GetLastCard());
                    }
                    if (!base.movingAuto && this.as_routine == null)
                    {
                        this.as_routine = this.AsRoutine(deck3);
                        this.StartCoroutine(this.as_routine);
                    }
                    deckGame2.RecalculatePos(true);
                    SoundEventManager.I.Play(AudioCollection.I.sfx_game_move, 0f);
                    return true;
                }
            }
        }
        return false;
    }

    public override bool MoveAutoAs(CardScript card)
    {
        if (card == null || !card.showing || card.deck.GetType().Equals(typeof(DeckAs)))
        {
            return false;
        }
        if (card.draggedFromAs)
        {
            int num = 12;
            foreach (DeckAs deckAs in this.asDecks)
            {
                if (deckAs.cards.Count == 0)
                {
                    return false;
                }
                if (deckAs.GetLastCard().cardValue < num)
                {
                    num = deckAs.GetLastCard().cardValue;
                }
            }
            if (num != card.cardValue - 1)
            {
                return false;
            }
            card.draggedFromAs = false;
        }
        int num2 = 12;
        using (List<DeckAs>.Enumerator enumerator = this.asDecks.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DeckAs deckAs2 = enumerator.Current;
                if (deckAs2.cards.Count == 0)
                {
                    num2 = 0;
                }
                else if (deckAs2.GetLastCard().cardValue < num2)
                {
                    num2 = deckAs2.GetLastCard().cardValue;
                }
            }
        }
        using (List<DeckAs>.Enumerator enumerator = this.asDecks.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DeckAs deckAs3 = enumerator.Current;
                if (this.IsValideMove(card, deckAs3))
                {
                    if (card.cardValue <= num2 + 1)
                    {
                        card.RemoveFromDeck();
                        InGameUIHandler.Instance.score += 10;
                        deckAs3.AddCard(card, true);
                        SoundEventManager.I.Play(AudioCollection.I.sfx_game_toAs, 0f);
                        if (!this._useDraw)
                        {
                            this.CheckAchievAs();
                        }
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private void CheckAchievAs()
    {
        bool achiev = this.asDecks[0].cards.Count > 0 && this.asDecks[1].cards.Count > 0 && this.asDecks[2].cards.Count > 0 && this.asDecks[3].cards.Count > 0;
        if (achiev)
        {
            PluginScript.Instance.submitAchievement(UnityEngine.Object.FindObjectOfType<MainScript>().allAceUp);
        }
    }

    public override IEnumerator AsRoutine(AbstractDeck deck)
    {
        base.movingAuto = true;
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
        yield break;
    }

    private IEnumerator AsRoutine(List<DeckGame> decks)
    {
        base.movingAuto = true;
        using (List<DeckGame>.Enumerator enumerator = decks.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                AbstractDeck deck = enumerator.Current;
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
        }
        base.movingAuto = false;
        this.as_routine = null;
        yield break;
    }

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
            int num = (this.drawDecks[1].cards.Count >= 2) ? 2 : this.drawDecks[1].cards.Count;
            for (int i = 0; i < num; i++)
            {
                this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (i + 1)].StartLerp(Vector3.zero, true);
            }
            num = ((this.drawDecks[0].cards.Count >= 3) ? 3 : this.drawDecks[0].cards.Count);
            for (int j = 0; j < num; j++)
            {
                CardScript lastCard = this.drawDecks[0].GetLastCard();
                this.drawDecks[0].RemoveCard(lastCard);
                Vector3 position = lastCard.transform.position;
                this.drawDecks[1].AddCard(lastCard, false);
                position = lastCard.transform.InverseTransformPoint(position);
                Vector3 localPosition = lastCard.transform.localPosition;
                localPosition.x += 20f * (float)j;
                lastCard.StartLerp(position, localPosition, true);
                lastCard.showing = true;
            }
            this.UpdateDrawPosition();
        }
        else
        {
            CardScript lastCard2 = this.drawDecks[0].GetLastCard();
            this.drawDecks[0].RemoveCard(lastCard2);
            this.drawDecks[1].AddCard(lastCard2, true);
            lastCard2.showing = true;
            if (this.MoveAutoAs(lastCard2) && this.drawDecks[0].cards.Count > 0)
            {
                return this.DrawCards();
            }
        }
        return this.CheckWinState();
    }

    protected override List<HintScript> testHint(AbstractDeck _d, bool testBehind, int n = 1)
    {
        List<HintScript> list = base.testHint(_d, testBehind, n);
        List<HintScript> list2 = new List<HintScript>();
        foreach (HintScript hintScript in list)
        {
            if (hintScript.hintDeck.cards[0].cardValue == 12 && hintScript.startDeck.GetType().Equals(typeof(DeckGame)) && hintScript.startDeck.cards.Count == hintScript.hintDeck.cards.Count)
            {
                list2.Add(hintScript);
            }
            else
            {
                int num = Mathf.FloorToInt(Mathf.Clamp((float)(hintScript.startDeck.cards.Count - hintScript.hintDeck.cards.Count - 1), 0f, (float)(hintScript.startDeck.cards.Count - 1)));
                CardScript card = hintScript.startDeck.cards[num];
                bool flag = this.IsValideMove(card, this.asDecks[0]) || this.IsValideMove(card, this.asDecks[1]) || this.IsValideMove(card, this.asDecks[2]) || this.IsValideMove(card, this.asDecks[3]);
                if (hintScript.endDeck.GetLastCard() != null && card.cardValue == hintScript.endDeck.GetLastCard().cardValue && card.showing && !flag)
                {
                    list2.Add(hintScript);
                }
            }
        }
        foreach (HintScript item in list2)
        {
            list.Remove(item);
        }
        return list;
    }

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

    protected override HintScript HintDraw()
    {
        CardScript lastCard = this.drawDecks[0].GetLastCard();
        GameObject gameObject = new GameObject();
        gameObject.name = "Hint deck";
        gameObject.transform.SetParent(this.gameBoard);
        gameObject.transform.position = this.drawDecks[0].transform.position;
        gameObject.transform.localScale = Vector3.one;
        DeckGame deckGame = gameObject.AddComponent<DeckGame>();
        deckGame.InitCards();
        GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(Globals.Instance.cardPrefab);
        CardScript component = gameObject2.GetComponent<CardScript>();
        if (lastCard == null)
        {
            component.showing = false;
        }
        else
        {
            component.Set(lastCard);
        }
        gameObject2.name = component.cardValue + " of " + component.cardColor;
        deckGame.AddCard(component, false);
        gameObject2.transform.localScale = Vector3.one;
        HintScript hintScript = gameObject.AddComponent<HintScript>();
        hintScript.SetMovingHint(this.drawDecks[0], this.drawDecks[1], deckGame, true);
        return hintScript;
    }

    public override void DisplayColorHint()
    {
        List<string> list = new List<string>();
        using (List<DeckGame>.Enumerator enumerator = this.gameDecks.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DeckGame deckGame = enumerator.Current;
                list.Clear();
                if (deckGame.cards.Count <= 0)
                {
                    for (int i = 12; i >= 0; i--)
                    {
                        switch (i)
                        {
                            case 0:
                                list.Add("A");
                                continue;
                            case 10:
                                list.Add("J");
                                continue;
                            case 11:
                                list.Add("Q");
                                continue;
                            case 12:
                                list.Add("K");
                                continue;
                            default:
                                list.Add((i + 1).ToString());
                                continue;
                        }
                    }
                    Vector3 position = deckGame.transform.position;
                    position.x = position.x;
                    position.y = position.y - 0.22f;
                    InGameUIHandler.Instance.CreateColorUI(position, list, CardScript.eColor.Heart, true);
                }
                else
                {
                    CardScript lastCard = deckGame.GetLastCard();
                    for (int i = lastCard.cardValue - 1; i >= 0; i--)
                    {
                        switch (i)
                        {
                            case 0:
                                list.Add("A");
                                continue;
                            case 10:
                                list.Add("J");
                                continue;
                            case 11:
                                list.Add("Q");
                                continue;
                            case 12:
                                list.Add("K");
                                continue;
                            default:
                                list.Add((i + 1).ToString());
                                continue;
                        }
                    }
                    Vector3 position2 = lastCard.transform.position;
                    position2.x = position2.x;
                    position2.y = position2.y - 0.22f;
                    InGameUIHandler.Instance.CreateColorUI(position2, list, lastCard.cardColor, true);
                }
            }
        }
    }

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

    public override void loadGame()
    {
        List<CardScript> list = new List<CardScript>();
        foreach (DeckGame deckGame in this.gameDecks)
        {
            foreach (CardScript item in deckGame.cards)
            {
                list.Add(item);
            }
        }
        foreach (DeckDraw deckDraw in this.drawDecks)
        {
            foreach (CardScript item2 in deckDraw.cards)
            {
                list.Add(item2);
            }
        }
        foreach (DeckDraw deckDraw2 in this.drawDecks)
        {
            deckDraw2.cards.Clear();
        }
        foreach (DeckGame deckGame2 in this.gameDecks)
        {
            deckGame2.cards.Clear();
        }
        Dictionary<int, List<CardScript>> dictionary = new Dictionary<int, List<CardScript>>();
        for (int i = 0; i < 52; i++)
        {
            if (dictionary.ContainsKey(Globals.Instance.cardStateDeck[i.ToString()]))
            {
                dictionary[Globals.Instance.cardStateDeck[i.ToString()]].Add(list[i]);
            }
            else
            {
                List<CardScript> list3 = new List<CardScript>();
                list3.Add(list[i]);
                dictionary.Add(Globals.Instance.cardStateDeck[i.ToString()], list3);
            }
            list[i].deck = this.GetDeckWithIndex(Globals.Instance.cardStateDeck[i.ToString()]);
            list[i].cardColor = (CardScript.eColor)Globals.Instance.cardStateColor[i.ToString()];
            list[i].cardValue = Globals.Instance.cardStateValue[i.ToString()];
            list[i].showing = (Globals.Instance.cardStateShowing[i.ToString()] || false);
            list[i].index = i;
            list[i].name = string.Concat(new object[]
            {
                list[i].cardValue,
                " of ",
                list[i].cardColor,
                " ",
                Globals.Instance.cardStateIndexInDeck[i.ToString()]
            });
        }
        using (Dictionary<int, List<CardScript>>.Enumerator enumerator6 = dictionary.GetEnumerator())
        {
            while (enumerator6.MoveNext())
            {
                KeyValuePair<int, List<CardScript>> kvp = enumerator6.Current;
                kvp.Value.Sort(delegate (CardScript x, CardScript y)
                {
                    return Globals.Instance.cardStateIndexInDeck[x.index.ToString()].CompareTo(Globals.Instance.cardStateIndexInDeck[y.index.ToString()]);
                });
                foreach (CardScript cardScript in kvp.Value)
                {
                    cardScript.deck.AddCard(cardScript, false);
                }
            }
        }
        if (Globals.Instance.alternativeRule.val)
        {
            int num = (this.drawDecks[1].cards.Count > 2) ? 2 : this.drawDecks[1].cards.Count;
            for (int j = 0; j < num; j++)
            {
                if (this.drawDecks[1].cards.Count - (j + 1) == 0)
                {
                    break;
                }
                Vector3 localPosition = Vector3.zero;
                localPosition.x = (float)(num - j) * 20f;
                localPosition.z = this.drawDecks[1].CalculPosition(this.drawDecks[1].cards.Count - (j + 1), -20f).z;
                this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (j + 1)].transform.localPosition = localPosition;
                this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (j + 1)].StartLerp(localPosition, false);
            }
        }
    }

    public override GameState loadOriginalState()
    {
        Debug.Log("loadOriginalState");
        List<CardScript> list = new List<CardScript>();
        foreach (DeckGame deckGame in this.gameDecks)
        {
            foreach (CardScript item in deckGame.cards)
            {
                list.Add(item);
            }
        }
        foreach (DeckDraw deckDraw in this.drawDecks)
        {
            foreach (CardScript item2 in deckDraw.cards)
            {
                list.Add(item2);
            }
        }
        foreach (DeckAs deckAs in this.asDecks)
        {
            foreach (CardScript item3 in deckAs.cards)
            {
                list.Add(item3);
            }
        }
        foreach (DeckDraw deckDraw2 in this.drawDecks)
        {
            deckDraw2.cards.Clear();
        }
        foreach (DeckGame deckGame2 in this.gameDecks)
        {
            deckGame2.cards.Clear();
        }
        foreach (DeckAs deckAs2 in this.asDecks)
        {
            deckAs2.cards.Clear();
        }
        Dictionary<int, List<CardScript>> dictionary = new Dictionary<int, List<CardScript>>();
        for (int i = 0; i < 52; i++)
        {
            if (dictionary.ContainsKey(Globals.Instance.cardInitialDeck[i.ToString()]))
            {
                dictionary[Globals.Instance.cardInitialDeck[i.ToString()]].Add(list[i]);
            }
            else
            {
                List<CardScript> list3 = new List<CardScript>();
                list3.Add(list[i]);
                dictionary.Add(Globals.Instance.cardInitialDeck[i.ToString()], list3);
            }
            list[i].deck = this.GetDeckWithIndex(Globals.Instance.cardInitialDeck[i.ToString()]);
            list[i].cardColor = (CardScript.eColor)Globals.Instance.cardInitialColor[i.ToString()];
            list[i].cardValue = Globals.Instance.cardInitialValue[i.ToString()];
            list[i].showing = (Globals.Instance.cardInitialShowing[i.ToString()] || false);
            list[i].index = i;
            list[i].name = string.Concat(new object[]
            {
                list[i].cardValue,
                " of ",
                list[i].cardColor,
                " ",
                Globals.Instance.cardInitialIndexInDeck[i.ToString()]
            });
        }
        using (Dictionary<int, List<CardScript>>.Enumerator enumerator9 = dictionary.GetEnumerator())
        {
            while (enumerator9.MoveNext())
            {
                KeyValuePair<int, List<CardScript>> kvp = enumerator9.Current;
                kvp.Value.Sort(delegate (CardScript x, CardScript y)
                {
                    return Globals.Instance.cardInitialIndexInDeck[x.index.ToString()].CompareTo(Globals.Instance.cardInitialIndexInDeck[y.index.ToString()]);
                });
                foreach (CardScript cardScript in kvp.Value)
                {
                    cardScript.deck.AddCard(cardScript, false);
                    if (cardScript.deck.GetType().Equals(typeof(DeckAs)))
                    {
                        cardScript.depth = cardScript.deck.GetIndexOfCard(cardScript) + 13 * this.asDecks.IndexOf((DeckAs)cardScript.deck);
                    }
                }
            }
        }
        if (Globals.Instance.alternativeRule.val)
        {
            int num = (this.drawDecks[1].cards.Count > 2) ? 2 : this.drawDecks[1].cards.Count;
            for (int j = 0; j < num; j++)
            {
                if (this.drawDecks[1].cards.Count - (j + 1) == 0)
                {
                    break;
                }
                Vector3 localPosition = Vector3.zero;
                localPosition.x = (float)(num - j) * 20f;
                localPosition.z = this.drawDecks[1].CalculPosition(this.drawDecks[1].cards.Count - (j + 1), -20f).z;
                this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (j + 1)].transform.localPosition = localPosition;
                this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (j + 1)].StartLerp(localPosition, false);
            }
        }
        this.CheckFreeDeck();
        return new GameState(this);
    }

    public override void UpdateDrawPosition()
    {
        if (!Globals.Instance.alternativeRule.val)
        {
            return;
        }
        this.ReorderCard();
        int num = (this.drawDecks[1].cards.Count > 2) ? 2 : this.drawDecks[1].cards.Count;
        for (int i = 0; i < num; i++)
        {
            if (this.drawDecks[1].cards.Count - (i + 1) == 0)
            {
                break;
            }
            Vector3 newTargetLocalPos = Vector3.zero;
            newTargetLocalPos.x = (float)(num - i) * 20f;
            newTargetLocalPos.z = this.drawDecks[1].CalculPosition(this.drawDecks[1].cards.Count - (i + 1), -20f).z;
            this.drawDecks[1].cards[this.drawDecks[1].cards.Count - (i + 1)].StartLerp(newTargetLocalPos, true);
        }
        if (this.drawDecks[1].cards.Count >= 3)
        {
            this.drawDecks[1].cards[this.drawDecks[1].cards.Count - 3].transform.localPosition = new Vector3(0f, 0f, this.drawDecks[1].CalculPosition(this.drawDecks[1].cards.Count - 3, -20f).z);
        }
    }

    public override void ReorderCard()
    {
        for (int i = 0; i < this.drawDecks[1].cards.Count; i++)
        {
            this.drawDecks[1].cards[i].depth = i;
        }
    }
}
