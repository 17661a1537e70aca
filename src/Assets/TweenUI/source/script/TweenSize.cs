/*
 * Tweens the RectTransform's sizeDelta; only x and y are used, and z is dropped.
 */
using UnityEngine;

public class TweenSize : Tween {

	
	protected override void UpdateMe(Vector3 v) {
		rt.sizeDelta = v;
	}
	protected override void Init(Vector3 v) {
		rt.sizeDelta = v;
	}
	protected override Vector3 Current() {
		return rt.sizeDelta;
	}
}
