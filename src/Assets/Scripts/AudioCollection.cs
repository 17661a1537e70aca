using UnityEngine;

// The game's sound clips, set in the scene.
public class AudioCollection : MonoBehaviour {

	public static AudioCollection I;

	public AudioClip sfx_game_flip;
	public AudioClip sfx_game_deploy;
	public AudioClip sfx_game_explode;
	public AudioClip sfx_game_move;
	public AudioClip sfx_game_toAs;
	public AudioClip sfx_menu_clic;
	public AudioClip sfx_menu_back;

	void Awake()
	{
		// a second copy (the Home scene loaded again) leaves the first in place
		if (I != null && I != this)
			return;
		I = this;
	}
}
