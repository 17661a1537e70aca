/*
 * A tableau column. Each card drops by y_padd per index and steps z like the base class; for
 * example, index 3 with y_padd -30 sits at y -90, z -0.4.
 */
using UnityEngine;

public class DeckGame : AbstractDeck
{
    // Use this for initialization
    void Start()
    {
    }

    public override CardScript FlipLastCard(bool playSound = true)
    {
        return base.FlipLastCard(playSound);
    }

    #region POSITIONS

    public override Vector3 CalculPosition(int i, float y_padd = -20)
    {
        Vector3 res = Vector3.zero;
        res.z = ((i + 1) * -0.1f);
        res.y = i * y_padd;
        return res;
    }

    #endregion


}
