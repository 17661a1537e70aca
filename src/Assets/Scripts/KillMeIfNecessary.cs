/*
 * Deactivates its own GameObject at scene start when onAmazon is set and Core.IsAmazon() reports
 * true.
 */
using UnityEngine;
using AndroidPlugin;

public class KillMeIfNecessary : MonoBehaviour {

    public bool onIOS, onAmazon;

    void Start() {
        if (onAmazon)
        {
            if (Core.IsAmazon())
                gameObject.SetActive(false);
        }
    }

    void Update() {

    }
}
