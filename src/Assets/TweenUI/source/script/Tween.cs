/*
 * Abstract base that tweens one Vector3 property of a RectTransform. Subclasses set the start
 * value in Init, apply each value in UpdateMe, and read the live value in Current. Play or
 * PlayReverse copies from and to into mfrom and mto and resets lerp to 0. Update then waits out
 * delay, advances lerp by deltaTime/time through curve, and at 1 calls OnFinish and then stops,
 * replays, or flips direction according to effect.
 */
using UnityEngine;

[System.Serializable]
public abstract class Tween : MonoBehaviour
{	
	protected bool mStarted = false;
	protected Vector3 mfrom;
	protected Vector3 mto;
	public    Vector3 from;
	public    bool fromCurrent;
	public    Vector3 to;
	public    bool toCurrent;
	public    float delay = 0.0f;
	public System.Action OnFinish = 
		() => { return; };
	[System.Serializable]public enum PlayOnStart {None, Play, PlayReverse}
	public PlayOnStart playOnStart = PlayOnStart.None;
	
	[SerializeField] 
	public  AnimationCurve curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
	public  float time     = 1.0f;
	/// <summary>
	/// -1 means no run is in progress; 0 to 1 is progress along the curve.
	/// </summary>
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
	
	protected bool init = false;
	/// <summary>
	/// Play can be called before Awake, so both call this; the guard captures the fromCurrent and
	/// toCurrent values only once.
	/// </summary>
	void	InitG() {
		if (init)
		return;
		init = true;
		rt = GetComponent<RectTransform>();
		if (fromCurrent)
			from = Current();
		if (toCurrent)
			to = Current();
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
			// The delay is applied on the first frame of a run, replacing the startTime set by
			// Play.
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
			UpdateMe(mfrom + (mto - mfrom) * curve.Evaluate(lerp));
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
			// For Pong, the flag of the finished direction is cleared before starting the other,
			// so only one direction flag stays set.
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
		Init (mfrom);
		startTime = Time.time;

		lerp = 0;
		_isForward = true;
	}
	
	public void PlayReverse()
	{
		InitG();
		mfrom = to;
		mto = from;
		Init (mfrom);
		startTime = Time.time;
		lerp = 0;
		_isReverse = true;
	}
	protected abstract void UpdateMe(Vector3 v);
	
	protected abstract void Init(Vector3 v);
	
	protected abstract Vector3 Current();
}
