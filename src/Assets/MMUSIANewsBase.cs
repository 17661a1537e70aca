using UnityEngine;

/// <summary>
/// Editor-set references of the news list screen.
/// </summary>
public class MMUSIANewsBase : MonoBehaviour {

	// shown until the list has its items
	public GameObject LoadingObj;
	// where the items go
	public Transform PanelItems;
}
