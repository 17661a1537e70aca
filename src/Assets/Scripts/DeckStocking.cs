using UnityEngine;

public class DeckStocking : AbstractDeck
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
