/*
 * Tweens the anchoredPosition of the RectTransform; z is dropped on assignment.
 */
using UnityEngine;

public class TweenPosition : Tween {

	protected override void UpdateMe(Vector3 v) {
		rt.anchoredPosition = v;
	}
	protected override void Init(Vector3 v) {
		rt.anchoredPosition = v;
	}
	protected override Vector3 Current() {
		return rt.anchoredPosition;
	}
}
