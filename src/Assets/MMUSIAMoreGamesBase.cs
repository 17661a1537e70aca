using UnityEngine;

/// <summary>
/// Editor-set references of the more-games list screen.
/// </summary>
public class MMUSIAMoreGamesBase : MonoBehaviour {

	// shown until the list has its items
	public GameObject LoadingObj;
	// where the items go
	public Transform PanelItems;
}
