using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Plays the game's sounds: each clip on its own AudioSource (on this object), after a delay.
public class SoundEventManager : MonoBehaviour {

	public static SoundEventManager I;

	Dictionary<AudioClip, AudioSource> sources = new Dictionary<AudioClip, AudioSource>();

	void Awake()
	{
		// a second copy (the Home scene loaded again) leaves the first in place
		if (I != null && I != this)
			return;
		I = this;
	}

	/* The AudioSource that plays this clip */
	public AudioSource findcfg(AudioClip clip)
	{
		AudioSource source;
		if (!sources.TryGetValue(clip, out source))
		{
			source = gameObject.AddComponent<AudioSource>();
			source.clip = clip;
			sources[clip] = source;
		}
		return source;
	}

	public void Play(AudioClip clip, float delay = 0)
	{
		Play(clip, null, delay);
	}

	/* whenDone is called once the clip has played */
	public void Play(AudioClip clip, System.Action whenDone, float delay = 0)
	{
		StartCoroutine(PlayRoutine(findcfg(clip), whenDone, delay, false));
	}

	/* Plays the clip on a source of its own, so that it may sound over itself */
	public void PlayMulti(AudioClip clip, float delay)
	{
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		StartCoroutine(PlayRoutine(source, null, delay, true));
	}

	IEnumerator PlayRoutine(AudioSource source, System.Action whenDone, float delay, bool destroyAfter)
	{
		if (delay > 0)
			yield return new WaitForSeconds(delay);
		source.Play();
		yield return new WaitForSeconds(source.clip.length);
		if (whenDone != null)
			whenDone();
		if (destroyAfter)
			Destroy(source);
	}
}
