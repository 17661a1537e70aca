/*
 * Shows this object's Image once the sibling icn RawImage receives a texture from the app-of-day
 * callback, then removes this checking component.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckAppofDay : MonoBehaviour
{
    RawImage appTexture;

    void Start()
    {
        appTexture = transform.parent.FindChild("icn").GetComponent<RawImage>();
        mmusia.Instance.addOnAppofDayLoaded(t => appTexture.texture = t);
    }

    void Update()
    {
        if (appTexture.texture != null)
        {
            GetComponent<Image>().enabled = true;
            Destroy(this);
        }
    }
}
