/*
 * Renders one visual style of a card front. SetCard picks the suit, value and figure sprites and
 * colours them red for Heart and Diamond, black otherwise. SetDepth slots every icon between the
 * card's front and back layers. ApplyFade and ApplyFade2 set alpha directly and record the current
 * fade amount. Fade then animates from that recorded amount in Update.
 */
using UnityEngine;

public class CardStyleSetter : MonoBehaviour
{

    public Sprite[] sp_colors;
    public Sprite[] sp_values;
    public Sprite[] sp_figures;
    public bool useFigures;

    public SpriteRenderer[] icnColor;
    public SpriteRenderer[] icnValues;
    public SpriteRenderer icnFigure;
    public SpriteRenderer grayFilter;

    /// <summary>
    /// Each suit icon uses sp_colors indexed by the suit's enum position. Each value icon uses
    /// sp_values indexed by the raw value, so both arrays must cover every value passed in.
    /// </summary>
    public void SetCard(CardScript.eColor color, int value)
    {
        foreach (SpriteRenderer sr in icnColor)
        {
            sr.sprite = sp_colors[(int)color];
            if (color == CardScript.eColor.Heart || color == CardScript.eColor.Diamond)
            {
                sr.color = Color.red;
            }
            else
            {
                sr.color = Color.black;
            }
        }
        foreach (SpriteRenderer sr in icnValues)
        {
            sr.sprite = sp_values[value];
            if (color == CardScript.eColor.Heart || color == CardScript.eColor.Diamond)
            {
                sr.color = Color.red;
            }
            else
            {
                sr.color = Color.black;
            }
        }

        // With figures on, values from 10 up show a figure sprite: value 10 maps to sp_figures[0],
        // 11 to [1]. The figure is left white, since tinting would recolour its artwork. Lower
        // values, or styles without figures, show the suit sprite in the suit colour.
        if (useFigures && value >= 10)
        {
            icnFigure.sprite = sp_figures[value - 10];
            icnFigure.color = Color.white;
        }
        else
        {
            icnFigure.sprite = sp_colors[(int)color];
            if (color == CardScript.eColor.Heart || color == CardScript.eColor.Diamond)
            {
                icnFigure.color = Color.red;
            }
            else
            {
                icnFigure.color = Color.black;
            }
        }
    }

    /// <summary>
    /// Icons sit at d*3+1 and the filter at d*3+2. This matches CardScript, which puts the front
    /// sprite at d*3 and the back at d*3+2.
    /// </summary>
    public void SetDepth(int d)
    {
        foreach (SpriteRenderer sr in icnColor)
        {
            sr.sortingOrder = d * 3 + 1;
        }
        foreach (SpriteRenderer sr in icnValues)
        {
            sr.sortingOrder = d * 3 + 1;
        }
        icnFigure.sortingOrder = d * 3 + 1;
        grayFilter.sortingOrder = d * 3 + 2;
    }

    /// <summary>
    /// f is a fade amount: 0 is opaque and 1 is invisible. It is stored, together with the value,
    /// so Fade can resume from it later.
    /// </summary>
    public void ApplyFade(float f, int v)
    {
        foreach (SpriteRenderer sr in icnColor)
        {
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1 - f);
        }
        foreach (SpriteRenderer sr in icnValues)
        {
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1 - f);
        }
        if (useFigures && v >= 10)
        {
            icnFigure.color = new Color(1, 1, 1, 1 - f);
        }
        else
        {
            icnFigure.color = new Color(icnFigure.color.r, icnFigure.color.g, icnFigure.color.b, 1 - f);
        }

        _fade = f;
        _cardValue = v;
    }

    /// <summary>
    /// Here f is the alpha itself, so the stored fade amount is 1 - f. For example, alpha 0.3
    /// records a fade of 0.7.
    /// </summary>
    public void ApplyFade2(float f, int v)
    {
        foreach (SpriteRenderer sr in icnColor)
        {
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, f);
        }
        foreach (SpriteRenderer sr in icnValues)
        {
            sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, f);
        }
        if (useFigures && v >= 10)
        {
            icnFigure.color = new Color(1, 1, 1, f);
        }
        else
        {
            icnFigure.color = new Color(icnFigure.color.r, icnFigure.color.g, icnFigure.color.b, f);
        }
        _fade = 1 - f;
        _cardValue = v;
    }

    private float _fade;
    private int _cardValue;

    private bool isFading;
    private float startFade;
    private float fadeTo;
    private float fadeFrom;

    /// <summary>
    /// Animates the fade amount from the stored one to `to` over half a second. Passing -1 instead
    /// animates from fully opaque (0) to the stored amount, restoring a previous fade. For example,
    /// with a stored 0.6, Fade(0) takes alpha from 0.4 to 1.
    /// </summary>
    public void Fade(float to)
    {
        isFading = true;
        startFade = 0;
        if (to == -1)
        {
            fadeTo = _fade;
            fadeFrom = 0;
        }
        else
        {
            fadeFrom = _fade;
            fadeTo = to;
        }

    }

    private void Update()
    {
        if (isFading)
        {
            // startFade goes from 0 to 1 in 0.5 s. Alpha is 1 minus the interpolated fade amount,
            // and ApplyFade2 updates the stored amount each frame.
            startFade += Time.deltaTime * 2;
            ApplyFade2(1 - (fadeFrom + (fadeTo - fadeFrom) * startFade), _cardValue);
            if (startFade >= 1)
            {
                isFading = false;
            }
        }
    }
}
