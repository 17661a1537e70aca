using UnityEngine;

using UnityEngine.EventSystems;

public class TouchActivator : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Turns off the TouchInputModule on this same GameObject when the scene starts.
		GetComponent<TouchInputModule>().enabled = false;
	}
	
}
