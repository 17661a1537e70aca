/*
 * Animates anchorMin and anchorMax between the from and to pairs over duration seconds. Play moves
 * a progress value from 0 to 1, and PlayReverse moves it from 1 to 0. Update lerps both anchors
 * each frame and stops once the end is reached.
 */
using UnityEngine;

public class TweenAnchor : MonoBehaviour {

	public Vector2 from_AnchorMin;
	public Vector2 from_AnchorMax;
	public Vector2 to_AnchorMin;
	public Vector2 to_AnchorMax;
	public float duration;
	public float delay;
	
	private bool Lerping;
	private bool Reverse;
	private float startAnim;
	private RectTransform rt;
	// Use this for initialization
	void Start () {
		rt = GetComponent<RectTransform>();
	}
	
	public void Play()
	{
		startAnim = 0;
		Reverse = false;
		Lerping = true;
	}
	public void PlayReverse()
	{
		startAnim = 1;
		Reverse = true;
		Lerping = true;
	}
	
	/// <summary>
	/// Each array must hold exactly two values, min at index 0 and max at index 1; otherwise an
	/// error is logged and the anchors are left unchanged.
	/// </summary>
	public void SetAnchor(Vector2[] from, Vector2[] to)
	{
		if (from.Length != 2 || to.Length != 2)
		{
			Debug.LogError("SetAnchor : Invalid Array Size");
			return;
		}
		this.from_AnchorMin = from[0];
		this.from_AnchorMax = from[1];
		this.to_AnchorMin = to[0];
		this.to_AnchorMax = to[1];
	}
	// Update is called once per frame
	void Update () {
		if (Lerping == false)
			return ;
		if (Reverse == false)
		{
			// With duration 0.5, progress rises by 2 per second; Vector2.Lerp clamps it, so the
			// last frame lands exactly on the target.
			startAnim += Time.deltaTime / duration;
			rt.anchorMin = Vector2.Lerp(from_AnchorMin, to_AnchorMin, startAnim);
			rt.anchorMax = Vector2.Lerp(from_AnchorMax, to_AnchorMax, startAnim);
			if (startAnim >= 1)
				Lerping = false;
		}
		else
		{
			startAnim -= Time.deltaTime / duration;
			rt.anchorMin = Vector2.Lerp(from_AnchorMin, to_AnchorMin, startAnim);
			rt.anchorMax = Vector2.Lerp(from_AnchorMax, to_AnchorMax, startAnim);
			if (startAnim <= 0)
				Lerping = false;
		}
	}
}
