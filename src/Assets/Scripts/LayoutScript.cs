/*
 * Serializable per-pile layout entries (type, position, start and max card counts, name and
 * flags), listed on a LayoutScript; DeckType names the four pile kinds.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class strLayoutDeck
{
    public LayoutScript.DeckType type;
    public Vector3 pos;
    public int startCount;
    public int maxCount;
    public bool toDelete;
    public string dName;
    public bool interact;
    public bool hideBase;
}

public class LayoutScript : MonoBehaviour
{

    public enum DeckType
    {
        Draw,
        As,
        Game,
        StockPile
    }

    public List<strLayoutDeck> layoutDecks;
}
