using UnityEngine;
using System.Collections;

// Fades its CanvasGroup in (alpha to 1) or out (alpha to 0) over half a second.
public class CanvasGroupFade : MonoBehaviour {

	const float duration = 0.5f;

	IEnumerator fading;

	public void FadeIn()
	{
		Fade(1f);
	}

	public void FadeOut()
	{
		Fade(0f);
	}

	void Fade(float to)
	{
		StopCoroutine(fading);
		fading = FadeRoutine(to);
		StartCoroutine(fading);
	}

	IEnumerator FadeRoutine(float to)
	{
		CanvasGroup group = GetComponent<CanvasGroup>();
		float from = group.alpha;
		float t = 0;
		do
		{
			t += Time.deltaTime;
			group.alpha = from + (to - from) * Mathf.Clamp01(t / duration);
			yield return null;
		}
		while (t < duration);
	}
}
