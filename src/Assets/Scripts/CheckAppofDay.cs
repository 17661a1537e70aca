using UnityEngine;
using UnityEngine.UI;

public class CheckAppofDay : MonoBehaviour
{
    RawImage appTexture;

    void Start()
    {
        appTexture = transform.parent.FindChild("icn").GetComponent<RawImage>();
    }

    void Update()
    {
        if (appTexture.mainTexture != null)
        {
            GetComponent<Image>().enabled = true;
            Destroy(this);
        }
    }
}
