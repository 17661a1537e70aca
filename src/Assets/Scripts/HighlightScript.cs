/*
 * Pulses a sprite's alpha forever: a fade in over 0.5 s (rate 2 per second), then a fade out over
 * 2.5 s (rate 0.4 per second), and so on.
 */
using UnityEngine;

public class HighlightScript : MonoBehaviour
{

    private SpriteRenderer _sp;

    private float _fadeFactor;
    private bool _fadingIn;
    private bool _fadingOut;

    void Start()
    {
        _fadeFactor = 0;
        _sp = GetComponent<SpriteRenderer>();
        _fadingIn = true;
        _fadingOut = false;
    }

    void Update()
    {
        if (_fadingIn)
        {
            _fadeFactor += Time.deltaTime * 2;
            _sp.color = new Color(1, 1, 1, _fadeFactor);
            if (_fadeFactor >= 1)
            {
                _fadingIn = false;
                _fadingOut = true;
            }
        } else if (_fadingOut)
        {
            _fadeFactor -= Time.deltaTime / 2.5f;
            _sp.color = new Color(1, 1, 1, _fadeFactor);
            if (_fadeFactor <= 0)
            {
                _fadingIn = true;
                _fadingOut = false;
            }
        }
    }
}
