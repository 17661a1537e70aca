using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// The hint text: shown for a second, then it moves up out of its place and fades away.
public class GEAnim : MonoBehaviour {

	const float showTime = 1f;
	const float moveTime = 0.5f;
	const float distance = 100f;

	bool placed = false;
	Vector3 place;
	IEnumerator moving;

	public void MoveOut()
	{
		if (!placed)
		{
			place = transform.localPosition;
			placed = true;
		}
		StopCoroutine(moving);
		moving = MoveRoutine();
		StartCoroutine(moving);
	}

	IEnumerator MoveRoutine()
	{
		Text text = GetComponent<Text>();
		Color color = text.color;
		transform.localPosition = place;

		yield return new WaitForSeconds(showTime);

		float t = 0;
		do
		{
			t += Time.deltaTime;
			float k = Mathf.Clamp01(t / moveTime);
			transform.localPosition = place + new Vector3(0, distance * k, 0);
			text.color = new Color(color.r, color.g, color.b, color.a * (1 - k));
			yield return null;
		}
		while (t < moveTime);
	}
}
