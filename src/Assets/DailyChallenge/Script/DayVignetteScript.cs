/*
 * Shows one date tile with date text, a done ribbon, a lock and a button, and can animate its
 * RectTransform. SetDate chooses one of three looks: hidden, for months of the install year before
 * the install month; locked, for future dates; or open. StartAnim records start and target
 * anchors, offsets, position and alpha, and Update interpolates them over about half a second,
 * fading every graphic in toFade. rt is assigned in Start, so StartAnim and SetAnchor need Start
 * to have run. Launch passes the date key to MainHome.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DayVignetteScript : MonoBehaviour {

	public Text		txtDate;
	public GameObject	done_ruban;
	public Button		_btn;
	/// <summary>
	/// Date packed as an integer, day plus month times 100 plus year times 10000; it is used as a
	/// string key and as the argument of Launch.
	/// </summary>
	int				_day;

	public Image	cadre;
	public Image	cadenas;

	public Graphic[]		toFade;

	// lerp
	public bool		isLerping = false;
	private float	startLerp;
	private float	lerpFactor;

	private Vector2 fromMaxLerp;
	private Vector2 toMaxLerp;

	private Vector2 fromMinLerp;
	private Vector2 toMinLerp;

	private Vector2 fromOffsetMin;
	private Vector2 toOffsetMin;
	private Vector2 fromOffsetMax;
	private Vector2 toOffsetMax;

	private Vector2	fromAnchorpos;
	private Vector2	toAnchorPos;
	private bool	updatePos;

	private RectTransform rt;

	private float fromAlpha;
	private float toAlpha;
	/// <summary>
	/// Holds the button alpha saved before a tile is hidden, so a later SetDate can restore it.
	/// </summary>
	private float currentAlpha;

	private DateTime _dt;
	// Use this for initialization
	void Start () {
		rt = GetComponent<RectTransform>();
	}

	public void		SetDate(DateTime dt, bool inter = false)
	{
		_btn.gameObject.SetActive (true);
		// The "m" pattern gives the culture's month and day form, without the year.
		txtDate.text = string.Format ("{0:m}", dt);

		_day = dt.Day + dt.Month * 100 + dt.Year * 10000;
		// The ribbon is shown only if the day is marked won and the tile is interactable.
		done_ruban.SetActive (Globals.Instance.dailyTables [_day.ToString ()] && inter);
		_btn.interactable = inter;

		_dt = dt;

		// hide days of the install year that lie in a month before the install month
		if (dt.Month < Globals.Instance.dayInstall.val.Month &&  dt.Year == Globals.Instance.dayInstall.val.Year)
		{
			currentAlpha = _btn.GetComponent<Image>().color.a;
			_btn.GetComponent<Image>().color = new Color(0, 31f/255f, 1f/255f, 0);
			txtDate.color = new Color(1,1,1,0);
			cadre.color = new Color(1,1,1,0);
			cadenas.enabled = false;
			txtDate.enabled = true;
		}
		else if (dt > System.DateTime.Now)
		{
			// Future dates keep their current alpha but swap the date text for the lock.
			_btn.GetComponent<Image>().color = new Color(0, 13f/255f, 0f, _btn.GetComponent<Image>().color.a);
			txtDate.color = new Color(182f/255f, 182f/255f, 182f/255f, txtDate.color.a);
			cadenas.color = new Color(182f/255f, 182f/255f, 182f/255f, txtDate.color.a);
			cadre.color = new Color(113f/255f, 113f/255f, 113f/255f, cadre.color.a);
			cadenas.enabled = true;
			txtDate.enabled = false;
		}
		else
		{
			// An alpha of zero means the tile was hidden earlier, so the saved alpha is reused; if
			// no alpha was ever saved, this is 0 and the tile stays invisible.
			float alpha = _btn.GetComponent<Image>().color.a == 0? currentAlpha: _btn.GetComponent<Image>().color.a;
			_btn.GetComponent<Image>().color = new Color(0, 31f/255f, 1f/255f, alpha);
			txtDate.color = new Color(1,1,1, alpha);
			cadre.color = new Color(1,1,1,alpha);
			cadenas.enabled = false;
			txtDate.enabled = true;
		}
	}
	public void	StartAnim(Vector2 AnchorMin, Vector2 AnchorMax, Vector2 offsetMin, Vector2 offsetMax, Vector2 pos, float alpha)
	{
		isLerping = true;

		fromMinLerp = rt.anchorMin;
		fromMaxLerp = rt.anchorMax;

		toMinLerp = AnchorMin;
		toMaxLerp = AnchorMax;

		fromOffsetMin= rt.offsetMin;
		fromOffsetMax= rt.offsetMax;

		toOffsetMin= offsetMin;
		toOffsetMax= offsetMax;

		updatePos = true;
		fromAnchorpos = rt.anchoredPosition;
		toAnchorPos = pos;
		lerpFactor = 0;
		// The start alpha is read from the first element, so toFade must hold at least one
		// graphic.
		fromAlpha = toFade[0].color.a;
		toAlpha = alpha;
	}
	/* Set the anchors and position */
	public void	SetAnchor(Vector2 AnchorMin, Vector2 AnchorMax, Vector2 pos) {
		rt.anchorMax = AnchorMax;
		rt.anchorMin = AnchorMin;
		rt.anchoredPosition = pos;
	}
	// Update is called once per frame
	void Update () {
		if (!isLerping)
			return ;

		// Doubling deltaTime makes the animation take about 0.5 s; Vector2.Lerp clamps its factor
		// at 1, so positions never overshoot.
		lerpFactor += Time.deltaTime * 2;

		// Set Anchors
		rt.anchorMin = Vector2.Lerp(fromMinLerp, toMinLerp, lerpFactor);
		rt.anchorMax = Vector2.Lerp(fromMaxLerp, toMaxLerp, lerpFactor);
		rt.offsetMin = Vector2.Lerp(fromOffsetMin, toOffsetMin, lerpFactor);
		rt.offsetMax = Vector2.Lerp(fromOffsetMax, toOffsetMax, lerpFactor);
		if (updatePos)
			rt.anchoredPosition = Vector2.Lerp(fromAnchorpos, toAnchorPos, lerpFactor);
		// Tiles hidden by SetDate are kept at zero alpha throughout the animation.
		foreach (Graphic graph in toFade) {
			graph.color = new Color(graph.color.r,
			                        graph.color.g,
			                        graph.color.b,
			                        _dt.Month < Globals.Instance.dayInstall.val.Month && _dt.Year == Globals.Instance.dayInstall.val.Year? 0:
									fromAlpha + (toAlpha - fromAlpha) * lerpFactor);
		}
		// updatePos is cleared only here, so it stays set for the whole animation.
		if (lerpFactor >= 1) {
			updatePos = false;
			isLerping = false;
		}
	}

	public void		Launch() {
		FindObjectOfType<MainHome>().LoadDailyChallenge(_day);
	}
}
