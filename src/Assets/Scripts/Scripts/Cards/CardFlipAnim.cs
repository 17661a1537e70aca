/*
 * Animates a card turning over by rotating it about its local Y axis between 0 and 180 degrees,
 * with a separate back object that covers the face. FlipFront or FlipBack stores the face object
 * and arms the turn, and Update then advances it every frame. When the rotation crosses 90
 * degrees, Update mirrors both faces on X once. At the end it undoes that mirror and resets the
 * rotation, so the card always rests unrotated.
 */
using UnityEngine;

public class CardFlipAnim : MonoBehaviour
{
    /// <summary>
    /// Duration of one turn in seconds: progress moves by deltaTime / speed, so 0.5 completes a
    /// turn in half a second.
    /// </summary>
    public float speed;
    public GameObject back;
    GameObject front;

    bool isLerping;
    bool toFront;

    float start;

    Vector3 from;
    Vector3 to;
    bool flipped;

    public void Start()
    {
        from = Vector3.zero;
        to = new Vector3(0f, 180f, 0f);
    }

    public void FlipBack(GameObject f)
    {
        front = f;

        toFront = false;
        // Turning back runs progress from 1 down to 0, starting at 180 degrees; the back is shown
        // from the start and stays active.
        start = 1f;
        isLerping = true;

        back.SetActive(true);
        flipped = false;
    }

    public void FlipFront(GameObject f)
    {
        front = f;

        // The back covers the face during the first half of the turn and is hidden once it passes
        // 90 degrees.
        back.SetActive(true);

        toFront = true;
        start = 0f;
        isLerping = true;
        flipped = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isLerping)
            return;

        if (toFront)
        {
            start += Time.deltaTime / speed;

            transform.localEulerAngles = Vector3.Slerp(from, to, start);

            // Past the halfway angle, both faces get their X scale negated so they read correctly
            // seen from behind; flipped keeps this to once per turn.
            if (transform.localEulerAngles.y >= 90f && !flipped)
            {
                back.SetActive(transform.localEulerAngles.y < 90f);
                Vector3 s = front.transform.localScale;
                s.x *= -1f;
                front.transform.localScale = s;
                s = back.transform.localScale;
                s.x *= -1f;
                back.transform.localScale = s;
                flipped = true;
            }
            // At the end the mirror is undone and the rotation reset, leaving the card unrotated
            // with the front showing and the back hidden.
            if (start >= 1f)
            {
                isLerping = false;
                Vector3 s = front.transform.localScale;
                s.x *= -1f;
                front.transform.localScale = s;
                s = back.transform.localScale;
                s.x *= -1f;
                back.transform.localScale = s;
                transform.localEulerAngles = Vector3.zero;
            }
        }
        else
        {
            start -= Time.deltaTime / speed;

            transform.localEulerAngles = Vector3.Lerp(from, to, start);

            // Reverse pass: the swap happens when the angle falls back to 90 degrees, and the back
            // stays active because its angle test is then true.
            if (transform.localEulerAngles.y <= 90f && !flipped)
            {
                back.SetActive(transform.localEulerAngles.y < 90f);
                Vector3 s = front.transform.localScale;
                s.x *= -1f;
                front.transform.localScale = s;
                s = back.transform.localScale;
                s.x *= -1f;
                back.transform.localScale = s;
                flipped = true;
            }

            if (start <= 0f)
            {
                isLerping = false;
                transform.localEulerAngles = Vector3.zero;
                Vector3 s = front.transform.localScale;
                s.x *= -1f;
                front.transform.localScale = s;
                s = back.transform.localScale;
                s.x *= -1f;
                back.transform.localScale = s;
            }
        }
    }
}
