/*
 * Drives two timed motions from Update. StartAnim snapshots the current local position and Euler
 * angles and eases them toward targets, while StartTranslate pushes the object along its local up
 * axis. Both reuse the same factor and speed fields.
 */
using UnityEngine;

public class CardFireWorkAnim : MonoBehaviour {

	private bool moving = false;
	private Vector3 fromLerp;
	private Vector3 toLerp;
	private Vector3 fromSlerp;
	private Vector3 toSlerp;
	
	private float factor;
    private float speed;
    private bool translating = false;

	public void StartAnim(Vector3 toL, Vector3 toS, float s)
	{
		fromLerp = transform.localPosition;
		toLerp = toL;
		
		fromSlerp = transform.localEulerAngles;
		toSlerp = toS;

		moving = true;
		
		factor = 0;
		speed = s;
	}

    public void StartTranslate(float s)
    {
        translating = true;
        speed = s;
        factor = 0f;
    }
	
	// Update is called once per frame
	void Update () {
		if(moving)
		{
			// Progress runs from 0 to 1 at speed per second, so at speed 2 the move ends after
			// half a second; Lerp and Slerp clamp any overshoot past 1.
			factor += Time.deltaTime * speed;
			
			transform.localPosition = Vector3.Lerp(fromLerp, toLerp, factor);
			transform.localEulerAngles = Vector3.Slerp(fromSlerp,toSlerp, factor);
			
			if(factor >= 1f) moving = false;
		}
        if (translating)
        {
            transform.Translate(Vector3.up * (Time.deltaTime * speed));
            // Here factor counts plain seconds, not scaled by speed, so the drift stops once just
            // over 3 seconds have passed.
            factor += Time.deltaTime;
            if(factor > 3f)
                translating = false;
        }
	}
}
