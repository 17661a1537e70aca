using UnityEngine;

public class DeckAs : AbstractDeck
{

    // Use this for initialization
    void Start()
    {
        // Needs a child named base_deck with a SpriteRenderer, otherwise this throws.
        transform.FindChild("base_deck").GetComponent<SpriteRenderer>().sprite = Globals.Instance.asBaseDeck;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
