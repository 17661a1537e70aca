/*
 * A playing card's view and motion. It holds suit, value, face-up state, depth and "free" state.
 * Each setter pushes its change straight to the renderers, mostly through the CardStyleSetter on
 * the active front. Update runs three per-frame animations: a local-space move that can end by
 * turning the card face up, a world-space move that chains into a fade-out, and the fade itself.
 * Decks drive the card through AddCard, which sets deck and depth and calls StartLerp. Deck code
 * and hints query the card through isLastCardFromDeck, isSameColor and getColl.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardScript : MonoBehaviour
{
    /// <summary>
    /// The numeric order matters: CardStyleSetter casts the suit to int to index sp_colors, and
    /// Heart and Diamond are the red suits everywhere in this code.
    /// </summary>
    public enum eColor
    {
        Heart,
        Diamond,
        Club,
        Spade
    }


    public Sprite[] sp_colors;
    public Sprite[] sp_values;

    public SpriteRenderer icnBack;
    public SpriteRenderer icnFront;

    public GameObject[] fronts;

    //fireworks
    public CardFireWorkAnim firework;

    public GameObject front;

    public GameObject back;

    public BoxCollider2D _coll;
    public int index;

    public MainScript ms;

    public Vector3 deckPos;

    private int _cardValue;
    /// <summary>
    /// The setter repaints at once with the current suit. The value is used directly as an index
    /// into the style's sp_values, so it must lie inside that array.
    /// </summary>
    public int cardValue
    {
        get
        {
            return _cardValue;
        }

        set
        {
            _cardValue = value;
            front.GetComponent<CardStyleSetter>().SetCard(cardColor, _cardValue);
        }
    }

    private eColor _cardColor;

    public eColor cardColor
    {
        get
        {
            return _cardColor;
        }

        set
        {
            _cardColor = value;
            front.GetComponent<CardStyleSetter>().SetCard(_cardColor, cardValue);
        }
    }

    private bool _showing;

    /// <summary>
    /// FlipFront or FlipBack runs only when the value actually changes, so assigning the current
    /// value again has no visual effect.
    /// </summary>
    public bool showing
    {
        get
        {
            return _showing;
        }

        set
        {
            bool oldValue = _showing;
            _showing = value;
            if (showing != oldValue)
            {
                if (_showing)
                {
                    FlipFront();
                } else
                {
                    FlipBack();
                }
            }
        }
    }

    private int _depth;

    /// <summary>
    /// Each depth step takes three sorting slots. For depth 4, the front sprite is at 12, the
    /// style's suit/value/figure icons at 13, and the back sprite and gray filter at 14, so a card
    /// at depth 5 (15 and up) draws fully over it.
    /// </summary>
    public int depth
    {
        get
        {
            return _depth;
        }
        set
        {
            _depth = value;
            icnFront.sortingOrder = _depth * 3;
            icnBack.sortingOrder = _depth * 3 + 2;
            front.GetComponent<CardStyleSetter>().SetDepth(_depth);
        }
    }

    public SpriteRenderer GrayFilter;
    private bool _free;

    /// <summary>
    /// A card that is not free shows its gray filter.
    /// </summary>
    public bool free
    {
        get
        {
            return _free;
        }

        set
        {
            _free = value;
            GrayFilter.enabled = !_free;
        }
    }

    /// <summary>
    /// Si une Tween est en cours.
    /// </summary>
    private bool _lerp;

    public bool isLerping
    {
        get
        {
            return _lerp;
        }

        set
        {
            _lerp = value;
        }
    }

    public AbstractDeck deck;

    public bool draggedFromAs;

    public bool hint_card;

    /// <summary>
    /// Turns this card into a hint copy of another card. Suit is set before value, and each setter
    /// repaints with the other field's current value, so the second assignment leaves both correct.
    /// Setting depth last reapplies sorting orders.
    /// </summary>
    public void Set(CardScript _cs)
    {
        hint_card = true;
        ms = _cs.ms;

        cardColor = _cs.cardColor;
        cardValue = _cs.cardValue;

        showing = _cs.showing;
        depth = _cs.depth;
    }



    // Use this for initialization
    void Start()
    {
        ms = FindObjectOfType<MainScript>();

        icnBack.sprite = Globals.Instance.sp_cardBack;
        firework = GetComponent<CardFireWorkAnim>();
        // SetFront needs fronts filled and Globals.Instance.cardStyle set, because it picks the
        // front by that index.
        SetFront();
    }

    private void Update()
    {
        if (isLerping)
        {
            // Dividing by the distance makes the move run at a constant 1600 local units per
            // second. At 60 fps over 400 units, each frame adds about 0.067, so the move takes
            // about 15 frames. When from equals to, the division gives infinity and the move ends
            // on the first frame.
            lerpFactor += speed * Time.deltaTime / Vector3.Distance(from, to);

            transform.localPosition = Vector3.Lerp(from, to, lerpFactor);

            if (lerpFactor >= 1)
            {
                // At the end the card drops back to the depth saved before the 150-layer lift, and
                // turns face up if toFlip was set.
                isLerping = false;
                depth = t_depth;
                if (toFlip)
                {
                    toFlip = false;
                    showing = true;
                }
            }
        }

        if (isWorldLerping)
        {
            // This shares from, to, speed and lerpFactor with the local move, so starting one kind
            // of move overwrites the other's progress.
            lerpFactor += speed * Time.deltaTime / Vector3.Distance(from, to);
            transform.position = Vector3.Lerp(from, to, lerpFactor);
            if (lerpFactor >= 1)
            {
                isWorldLerping = false;
                depth = t_depth;
                // Once the world move arrives, the card always fades out, which is how hint copies
                // disappear.
                StartFadeOut();
            }
        }

        if (isFading)
        {
            // Alpha goes from 1 to 0 over about one second of real frame time, on the card sprites
            // and the style icons alike.
            fadeFactor += Time.deltaTime;

            icnFront.color = new Color(1, 1, 1, 1 - fadeFactor);
            icnBack.color = new Color(1, 1, 1, 1 - fadeFactor);
            front.GetComponent<CardStyleSetter>().ApplyFade(fadeFactor, cardValue);

            if (fadeFactor >= 1)
            {
                isFading = false;
                depth = t_depth;
            }

        }
    }

    /// <summary>
    /// Switches to the front chosen by the global card style. Only hint cards hide the old front
    /// and show the new one here. For other cards, visibility is left to FlipFront and FlipBack.
    /// </summary>
    public void SetFront()
    {
        /*
         * Previously *active* front
         */
        if (hint_card)
        {
            front.SetActive(false);
        }

        front = fronts[Globals.Instance.cardStyle.val];
        if (hint_card)
        {
            front.SetActive(showing);
        }
        front.GetComponent<CardStyleSetter>().SetCard(cardColor, cardValue);
        // Reassigning depth to itself reapplies the sorting orders to the renderers of the newly
        // chosen front.
        depth = depth;
    }

    /// <summary>
    /// Same as SetFront but always swaps visibility, for use when the style changes on cards
    /// already on the table.
    /// </summary>
    public void ResetFront()
    {
        front.SetActive(false);
        front = fronts[Globals.Instance.cardStyle.val];
        front.SetActive(showing);
        front.GetComponent<CardStyleSetter>().SetCard(cardColor, cardValue);
        depth = depth;
    }

    /*
        Lerping.
    */

    public bool isWorldLerping;
    /// <summary>
    /// State shared by StartLerp, StartWorldLerp and Update.
    /// </summary>
    private Vector3 from;
    private Vector3 to;
    private float speed;
    private float lerpFactor;

    /// <summary>
    /// The depth to restore when a move or fade ends.
    /// </summary>
    private int t_depth;

    /// <summary>
    /// Moves from an explicit start point. With changeDepth, the card is lifted 150 layers above
    /// its resting depth for the flight. Without it, depth and t_depth are left untouched, which
    /// lets RecalculatePos retarget a card already in flight without lifting it twice.
    /// </summary>
    public void StartLerp(Vector3 _s, Vector3 _t, bool changeDepth = true)
    {
        from = _s;
        to = _t;
        speed = 1600;
        lerpFactor = 0;

        if (!changeDepth)
        {
            isLerping = true;
            return;
        }
        t_depth = depth;
        depth += 150;

        isLerping = true;
    }

    public void StartLerp(Vector3 _t, bool changeDepth = true)
    {
        // Starts from wherever the card currently sits in its parent's space.
        from = transform.localPosition;
        to = _t;
        speed = 1600;
        lerpFactor = 0;

        if (!changeDepth)
        {
            isLerping = true;
            return;
        }
        t_depth = depth;
        depth += 150;

        isLerping = true;
    }

    public void StartWorldLerp(Vector3 _t, bool changeDepth = true)
    {
        from = transform.position;
        to = _t;
        // World-space distances are much smaller than local ones here, hence 5 units per second
        // instead of 1600.
        speed = 5;
        lerpFactor = 0;
        if (!changeDepth)
        {
            isWorldLerping = true;
            return;
        }
        t_depth = depth;
        depth += 150;
        isWorldLerping = true;
    }

    /*
        Fading out. After WorldLerping.
    */
    private bool isFading;
    private float fadeFactor;
    /// <summary>
    /// Saves the current depth and lifts the card 150 layers while it fades. Update restores the
    /// saved depth when alpha reaches 0.
    /// </summary>
    public void StartFadeOut()
    {
        isFading = true;
        fadeFactor = 0;
        t_depth = depth;
        depth += 150;
    }

    /*
        Flipping.
    */
    public bool toFlip;

    public void FlipFront()
    {
        front.SetActive(true);
        if (ms == null)
        {
            ms = FindObjectOfType<MainScript>();
        }
        // The flip animation plays only once the rule has started and only for real cards. During
        // setup, or for hint copies, the back is just hidden.
        if (ms.rule.started && !hint_card)
        {

            GetComponent<CardFlipAnim>().FlipFront(front);
        }
        else
        {
            back.SetActive(false);
        }

        // Only face-up cards keep an active collider. FlipBack turns it off, so face-down cards
        // are left out of collider-based checks.
        _coll.enabled = true;
    }

    public void FlipBack()
    {
        front.SetActive(false);
        back.SetActive(true);
        _coll.enabled = false;
    }

    /*
        Functions handling deck behaviour.
    */
    public void RemoveFromDeck()
    {
        deck.RemoveCard(this);
    }

    public bool isLastCardFromDeck()
    {
        return deck.GetLastCard() == this;
    }

    public bool isSameColor(CardScript card)
    {
        // Compares colour families, not suits. Heart against Diamond gives true; Heart against
        // Club gives false.
        if (cardColor == eColor.Heart || cardColor == eColor.Diamond)
        {
            return (card.cardColor == eColor.Heart || card.cardColor == eColor.Diamond);
        }
        return (card.cardColor == eColor.Club || card.cardColor == eColor.Spade);
    }

    public bool isBack()
    {
        return !showing;
    }

    public bool isFront()
    {
        return showing;
    }

    public void DisableAll()
    {
        this.icnFront.gameObject.SetActive(false);
        this.icnBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scans every card in the scene and returns the others whose collider bounds overlap this
    /// card's bounds. Cost grows with the number of cards.
    /// </summary>
    public List<CardScript> getColl()
    {
        CardScript[] allCards = FindObjectsOfType<CardScript>();
        List<CardScript> collidingCards = new List<CardScript>();
        foreach (var c in allCards)
        {
            if (c == this)
                continue;
            if (c._coll.bounds.Intersects(_coll.bounds))
            {
                collidingCards.Add(c);
            }
        }

        return collidingCards;
    }
}
