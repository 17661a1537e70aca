/*
 * Tweens the colour of this object's Graphic with the same timing as Tween: a delay, a time-scaled
 * lerp through curve, OnFinish, and then Loop, Pong or stop. It can also drive the Graphic
 * components of children. With alphaOnly set, it changes only alpha, including the alpha of Shadow
 * and Outline effects. InitG gathers the components once, and Play or PlayReverse sets the start
 * colour at once.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TweenColor : MonoBehaviour
{	
	protected bool mStarted = false;
	protected Color mfrom;
	protected Color mto;
	public    Color from = Color.white;
	public    Color to   = Color.white;
	public    bool fromCurrent;
	public    bool toCurrent;
	public    float delay = 0.0f;
	public System.Action OnFinish = 
		() => { return; };
	[System.Serializable]public enum PlayOnStart {None, Play, PlayReverse}
	public PlayOnStart playOnStart = PlayOnStart.None;
	
	[SerializeField] 
	public  AnimationCurve curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	public  float time     = 1.0f;
	protected float lerp	  = -1;
	protected bool  _isForward = false;
	protected bool  _isReverse = false;
	public    bool isPlaying
	{
		get
		{
			return _isForward || _isReverse;
		}
	}
	[System.Serializable]public enum Effect {None, Loop, Pong}
	public Effect effect = Effect.None;
	protected float startTime = 0.0f;
	protected RectTransform rt;
	
	void Awake()
	{
		InitG ();
	}
	/// <summary>
	/// These two flags are read when InitG first runs; applyOnChildren changes which components are
	/// gathered, so changing it afterwards has no effect.
	/// </summary>
	public bool applyOnChildren = false;
	public bool alphaOnly = false;
	protected bool init = false;
	protected Graphic graphic;
	protected Graphic[] childrenGraphics;
	protected Shadow[] shadowsEffects;
	void	InitG() {
		if (init)
			return;
		init = true;
		
		rt = GetComponent<RectTransform>();
		graphic = GetComponent<Graphic>();
		shadowsEffects = GetComponents<Shadow>();
		if (applyOnChildren)
		{
			// GetComponentsInChildren also returns components on this object, so its own Graphic
			// and Shadows appear in these arrays too.
			childrenGraphics = GetComponentsInChildren<Graphic>();
			Shadow[] childrenShadow = GetComponentsInChildren<Shadow>();
			Shadow[] shadowList = shadowsEffects;
			// Builds the merged array with this object's shadows first, followed by those returned
			// for the hierarchy.
			shadowsEffects = new Shadow[childrenShadow.Length + shadowList.Length];
			for (int i = 0 ; i < shadowList.Length ; i++)
				this.shadowsEffects[i] = shadowList[i];
			for (int i = 0 ; i < childrenShadow.Length ; i++)
				this.shadowsEffects[i + shadowList.Length] = childrenShadow[i];
		}
		// fromCurrent and toCurrent copy the Graphic's colour once, at initialisation.
		if (fromCurrent)
			from = graphic.color;
		if (toCurrent)
			to = graphic.color;
	}
	void Start()
	{
		if (playOnStart == PlayOnStart.Play)
			Play();
		else if (playOnStart == PlayOnStart.PlayReverse)
			PlayReverse();
	}
	
	void Update()
	{
		if (isPlaying)
			if (lerp != -1) // demarre
			{
				if (mStarted == false && lerp == 0)
				{
					mStarted = true;
					startTime = Time.time + delay;
				}
				if (Time.time < startTime) // delay
					return ;
				// update
				lerp += 1/time*Time.deltaTime;
				lerp = Mathf.Clamp01(lerp);
				if (alphaOnly)
				{
					Color v = mfrom + (mto - mfrom) * curve.Evaluate(lerp);
					// The main graphic keeps the start colour's RGB and takes only the
					// interpolated alpha.
					graphic.color = new Color (mfrom.r, mfrom.g, mfrom.b, v.a);
					foreach (Shadow shadow in shadowsEffects)
						shadow.effectColor = new Color(shadow.effectColor.r,
						                               shadow.effectColor.g,
						                               shadow.effectColor.b,
						                               v.a);
				}
				else
				{
					// Colour arithmetic is per channel, so alpha is interpolated along with RGB.
					graphic.color = mfrom + (mto - mfrom) * curve.Evaluate(lerp);
				}
				if (applyOnChildren)
				{
					foreach (Graphic child in childrenGraphics)	
					{
						if (alphaOnly)
						{
							Color v = mfrom + (mto - mfrom) * curve.Evaluate(lerp);
							// Children keep their own RGB values and receive only the shared
							// alpha.
							child.color = new Color (child.color.r, child.color.g, child.color.b, v.a);
							foreach (Shadow shadow in shadowsEffects)
								shadow.effectColor = new Color(shadow.effectColor.r,
								                               shadow.effectColor.g,
								                               shadow.effectColor.b,
								                               v.a);
						}
						else
						{
							child.color = mfrom + (mto - mfrom) * curve.Evaluate(lerp);
						}
					}
				}
				if (lerp >= 1.0f)
				{
					OnFinish();
					lerp = -1;
					mStarted = false;
					if (effect != Effect.None)
						RestartWithEffect();
					else
						Stop();
				}
			}
	}
	
	void	RestartWithEffect() {
		if (effect == Effect.Loop)
		{
			if (_isReverse) PlayReverse(); else Play();
		}
		else if (effect == Effect.Pong)
		{
			if (_isForward == true)
			{
				_isForward = false;
				PlayReverse();
			}
			else if (_isReverse == true)
			{
				_isReverse = false;
				Play();
			}
		}
	}
	public void 	Stop() {
		_isForward = false;
		_isReverse = false;
	}
	public void 	Play() {
		InitG();
		mfrom = from;
		mto = to;

		// The start colour is applied immediately, so the graphic shows it during the delay.
		graphic.color = mfrom;
		startTime = Time.time;
		
		lerp = 0;
		_isForward = true;
	}
	
	public void PlayReverse()
	{
		InitG();
		mfrom = to;
		mto = from;
		graphic.color = mfrom;
		startTime = Time.time;
		lerp = 0;
		_isReverse = true;
	}
}
