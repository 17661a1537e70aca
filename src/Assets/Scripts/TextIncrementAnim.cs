using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// Counts its Text's number up by a bonus over a second.
public class TextIncrementAnim : MonoBehaviour {

	const float duration = 1f;

	public void StartAnim(int bonus)
	{
		StartCoroutine(Increment(bonus));
	}

	IEnumerator Increment(int bonus)
	{
		Text text = GetComponent<Text>();
		int from = int.Parse(text.text);
		float t = 0;
		do
		{
			t += Time.deltaTime;
			text.text = (from + Mathf.FloorToInt(bonus * Mathf.Clamp01(t / duration))).ToString();
			yield return null;
		}
		while (t < duration);
	}
}
