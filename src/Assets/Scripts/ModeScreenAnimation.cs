/*
 * Moves the mode-selection screen between three states: the bare buttons, the normal panel open,
 * and the daily panel open with a calendar. The showing state is read from pnl_Normal.activeSelf
 * and pnl_Daily.activeSelf, and each public entry point uses that to pick the matching transition
 * method. Every transition checks MainHome.animIsPlaying, a lock shared with the rest of the home
 * screen, and refuses to start while it is set. It then sets the lock itself, and a coroutine
 * clears it once the tweens have had time to run. Each transition loads anchor pairs into the
 * TweenAnchor components, then plays or reverses them together with the button-label colour
 * tweens.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ModeScreenAnimation : MonoBehaviour
{
    public GameObject btn_Normal, btn_Daily, btn_Continue, btn_Back;
    public GameObject pnl_Daily;
    public GameObject btn_calendar, mask_DayButton, icn_notif;
    public GameObject pnl_Normal;
    public GameObject btn_easy, btn_medium, btn_hard;

    /// <summary>
    /// Tween components cached in Start from the two mode buttons and the two panels; every
    /// transition reconfigures and replays these same instances.
    /// </summary>
    TweenAnchor ta_normal, ta_daily, ta_pnl_normal, ta_pnl_daily;
    TweenColor tc_text_normal, tc_text_daily;

    /// <summary>
    /// Holds animIsPlaying, the lock that every transition checks first and sets before tweening.
    /// </summary>
    MainHome mh;

    void Start()
    {
        mh = FindObjectOfType<MainHome>();

		// The notification icon shows only when the stored last-open date is before today; opening
		// the daily panel from the buttons hides it and stores the current time.
		icn_notif.SetActive(Globals.Instance.lastOpen.val.Date < System.DateTime.Now.Date);
        ta_normal = btn_Normal.GetComponent<TweenAnchor>();
        ta_daily = btn_Daily.GetComponent<TweenAnchor>();

        // Each panel is briefly active for the lookup and ends Start inactive, which the
        // transition methods read as that panel being closed.
        pnl_Normal.SetActive(true);
        ta_pnl_normal = pnl_Normal.GetComponent<TweenAnchor>();
        pnl_Normal.SetActive(false);

        pnl_Daily.SetActive(true);
        ta_pnl_daily = pnl_Daily.GetComponent<TweenAnchor>();
        pnl_Daily.SetActive(false);

        // The label colour tweens sit on the Text child of each mode button, not on the button
        // itself.
        tc_text_normal = btn_Normal.GetComponentInChildren<Text>().GetComponent<TweenColor>();
        tc_text_daily = btn_Daily.GetComponentInChildren<Text>().GetComponent<TweenColor>();
    }

    /// <summary>
    /// Collapses whichever panel is open back to the buttons; with neither open, the transition
    /// step is skipped and only the label tween settings below change.
    /// </summary>
    public void Close()
    {
        if (mh.animIsPlaying)
            return;

        if (pnl_Daily.activeSelf)
            FromDailyToButton();

        else if (pnl_Normal.activeSelf)
            FromNormalToButton();

        // After routing, both label tweens are switched to alpha-only, with fully transparent
        // white as their target.
        tc_text_normal.alphaOnly = true;
        tc_text_daily.alphaOnly = true;
        tc_text_normal.to = new Color(1f, 1f, 1f, 0f);
        tc_text_daily.to = new Color(1f, 1f, 1f, 0f);
    }

    /// <summary>
    /// Works as a toggle for the normal button: from the daily panel it switches panels, from the
    /// normal panel it closes it, and from the bare buttons it opens the normal panel.
    /// </summary>
    public void FromButtonToNormal()
    {
        if (mh.animIsPlaying)
            return;

        if (pnl_Daily.activeSelf)
            FromDailyToNormal();
        else if (pnl_Normal.activeSelf)
            FromNormalToButton();
        else
        {
            mh.animIsPlaying = true;
            pnl_Normal.SetActive(true);

            // Each array holds two Vector2 values per tween; FromNormalToButton passes the same
            // button pairs with min and max swapped.
            Vector2[] min = new Vector2[2], max = new Vector2[2];

            min[0] = new Vector2(0.26f, 0.45f);
            min[1] = new Vector2(0.74f, 0.6f);
            max[0] = new Vector2(0.26f, 0.47f);
            max[1] = new Vector2(0.74f, 0.61f);
            ta_normal.SetAnchor(min, max);

            min[0] = new Vector2(0.26f, 0.26f);
            min[1] = new Vector2(0.74f, 0.41f);
            max[0] = new Vector2(0.28f, 0.011f);
            max[1] = new Vector2(0.72f, 0.14f);
            ta_daily.SetAnchor(min, max);

            min[0] = new Vector2(0.5f, 0.525f);
            min[1] = new Vector2(0.5f, 0.525f);
            max[0] = new Vector2(0.05f, 0.141f);
            max[1] = new Vector2(0.95f, 0.637f);
            ta_pnl_normal.SetAnchor(min, max);

            ta_normal.Play();
            ta_daily.Play();
            tc_text_normal.Play();
            ta_pnl_normal.Play();

            // Continue is hidden while a panel is open and restored from Globals.gameSaved when
            // returning to the buttons.
            btn_Continue.SetActive(false);
            // The lock is released after 0.5 s; the panel stays active because it is now the open
            // state.
            StartCoroutine(waitForAnim());
        }
    }

    IEnumerator waitForAnim()
    {
        yield return new WaitForSeconds(0.5f);
        mh.animIsPlaying = false;
    }

    /// <summary>
    /// Shows the calendar 0.6 s after the daily panel starts opening, then clears the lock.
    /// </summary>
    IEnumerator waitForCalendar()
    {
        yield return new WaitForSeconds(0.6f);
        FindObjectOfType<CalendarScript>().DisplayCalendar();
        mh.animIsPlaying = false;
    }

    /// <summary>
    /// Closes the normal panel. activeSelf checks only see the bare-buttons state once DisableThis
    /// has deactivated the panel after 0.5 s.
    /// </summary>
    public void FromNormalToButton()
    {
        if (mh.animIsPlaying)
            return;

        mh.animIsPlaying = true;

        Vector2[] min = new Vector2[2], max = new Vector2[2];

        max[0] = new Vector2(0.26f, 0.45f);
        max[1] = new Vector2(0.74f, 0.6f);
        min[0] = new Vector2(0.26f, 0.47f);
        min[1] = new Vector2(0.74f, 0.61f);
        ta_normal.SetAnchor(min, max);

        max[0] = new Vector2(0.26f, 0.26f);
        max[1] = new Vector2(0.74f, 0.41f);
        min[0] = new Vector2(0.28f, 0.011f);
        min[1] = new Vector2(0.72f, 0.14f);
        ta_daily.SetAnchor(min, max);

        // The button anchors were given swapped pairs, while the panel and its label are simply
        // reversed.
        ta_normal.Play();
        ta_daily.Play();
        tc_text_normal.PlayReverse();
        ta_pnl_normal.PlayReverse();

        btn_Continue.SetActive(Globals.Instance.gameSaved.val);

        StartCoroutine(DisableThis(pnl_Normal));
    }

    /// <summary>
    /// Toggle for the daily button, mirroring FromButtonToNormal; opening from the bare buttons
    /// also clears the notification icon and starts the calendar coroutine.
    /// </summary>
    public void FromButtonToDaily()
    {
        if (mh.animIsPlaying)
            return;

        if (pnl_Normal.activeSelf)
            FromNormalToDaily();
        else if (pnl_Daily.activeSelf)
            FromDailyToButton();
        else
        {
            mh.animIsPlaying = true;

            //masque l'étoile du bouton
            if (icn_notif.activeSelf)
            {
                icn_notif.SetActive(false);
				Globals.Instance.lastOpen.val = System.DateTime.Now;
            }

            pnl_Daily.SetActive(true);

            Vector2[] min = new Vector2[2], max = new Vector2[2];

            min[0] = new Vector2(0.26f, 0.45f);
            min[1] = new Vector2(0.74f, 0.6f);
            max[0] = new Vector2(0.28f, 0.52f);
            max[1] = new Vector2(0.72f, 0.66f);
            ta_normal.SetAnchor(min, max);

            min[0] = new Vector2(0.26f, 0.26f);
            min[1] = new Vector2(0.74f, 0.41f);
            max[0] = new Vector2(0.26f, 0.365f);
            max[1] = new Vector2(0.74f, 0.5f);
            ta_daily.SetAnchor(min, max);

            min[0] = new Vector2(0.5f, 0.335f);
            min[1] = new Vector2(0.5f, 0.335f);
            max[0] = new Vector2(0.05f, 0.011f);
            max[1] = new Vector2(0.95f, 0.52f);
            ta_pnl_daily.SetAnchor(min, max);

            ta_normal.Play();
            ta_daily.Play();
            tc_text_daily.Play();
            ta_pnl_daily.Play();

            btn_Continue.SetActive(false);
            StartCoroutine(waitForCalendar());
        }
    }

    public void FromDailyToButton()
    {
        if (mh.animIsPlaying)
            return;

        mh.animIsPlaying = true;

        Vector2[] min = new Vector2[2], max = new Vector2[2];

        max[0] = new Vector2(0.26f, 0.45f);
        max[1] = new Vector2(0.74f, 0.6f);
        min[0] = new Vector2(0.28f, 0.52f);
        min[1] = new Vector2(0.72f, 0.66f);
        ta_normal.SetAnchor(min, max);

        max[0] = new Vector2(0.26f, 0.26f);
        max[1] = new Vector2(0.74f, 0.41f);
        min[0] = new Vector2(0.26f, 0.365f);
        min[1] = new Vector2(0.74f, 0.5f);
        ta_daily.SetAnchor(min, max);

        min[0] = new Vector2(0.05f, 0.011f);
        min[1] = new Vector2(0.95f, 0.52f);
        max[0] = new Vector2(0.5f, 0.335f);
        max[1] = new Vector2(0.5f, 0.335f);
        // Unlike the normal panel, the daily panel closes by playing forward with its opening
        // anchors swapped, not by PlayReverse.
        ta_pnl_daily.SetAnchor(min, max);

        ta_normal.Play();
        ta_daily.Play();
        tc_text_daily.PlayReverse();
        ta_pnl_daily.Play();

        btn_Continue.SetActive(Globals.Instance.gameSaved.val);

        StartCoroutine(DisableThis(pnl_Daily));
    }

    /// <summary>
    /// Swaps panels in one move: the normal panel and its label go out while the daily ones come
    /// in, and both buttons move from their normal-open to their daily-open anchors.
    /// </summary>
    public void FromNormalToDaily()
    {
        if (mh.animIsPlaying)
            return;

        mh.animIsPlaying = true;
        pnl_Daily.SetActive(true);

        Vector2[] min = new Vector2[2], max = new Vector2[2];

        min[0] = new Vector2(0.26f, 0.47f);
        min[1] = new Vector2(0.74f, 0.61f);
        max[0] = new Vector2(0.28f, 0.52f);
        max[1] = new Vector2(0.72f, 0.66f);
        ta_normal.SetAnchor(min, max);

        min[0] = new Vector2(0.28f, 0.011f);
        min[1] = new Vector2(0.72f, 0.14f);
        max[0] = new Vector2(0.26f, 0.365f);
        max[1] = new Vector2(0.74f, 0.5f);
        ta_daily.SetAnchor(min, max);

        min[0] = new Vector2(0.5f, 0.0755f);
        min[1] = new Vector2(0.5f, 0.0755f);
        max[0] = new Vector2(0.05f, 0.011f);
        max[1] = new Vector2(0.95f, 0.52f);
        ta_pnl_daily.SetAnchor(min, max);

        ta_normal.Play();
        ta_daily.Play();
        tc_text_normal.PlayReverse();
        tc_text_daily.Play();
        ta_pnl_normal.PlayReverse();
        ta_pnl_daily.Play();

        // Two coroutines run at once: DisableThis hides the normal panel and clears the lock at
        // 0.5 s, and waitForCalendar shows the calendar and clears the lock again at 0.6 s.
        StartCoroutine(DisableThis(pnl_Normal));
        StartCoroutine(waitForCalendar());
    }

    /// <summary>
    /// Reverse of FromNormalToDaily: every anchor pair holds the same values with min and max
    /// swapped, and no calendar call follows.
    /// </summary>
    public void FromDailyToNormal()
    {
        if (mh.animIsPlaying)
            return;

        mh.animIsPlaying = true;
        pnl_Normal.SetActive(true);

        Vector2[] min = new Vector2[2], max = new Vector2[2];

        min[0] = new Vector2(0.28f, 0.52f);
        min[1] = new Vector2(0.72f, 0.66f);
        max[0] = new Vector2(0.26f, 0.47f);
        max[1] = new Vector2(0.74f, 0.61f);
        ta_normal.SetAnchor(min, max);

        min[0] = new Vector2(0.26f, 0.365f);
        min[1] = new Vector2(0.74f, 0.5f);
        max[0] = new Vector2(0.28f, 0.011f);
        max[1] = new Vector2(0.72f, 0.14f);
        ta_daily.SetAnchor(min, max);

        min[0] = new Vector2(0.05f, 0.011f);
        min[1] = new Vector2(0.95f, 0.52f);
        max[0] = new Vector2(0.5f, 0.0755f);
        max[1] = new Vector2(0.5f, 0.0755f);
        ta_pnl_daily.SetAnchor(min, max);

        ta_normal.Play();
        ta_daily.Play();
        tc_text_normal.Play();
        tc_text_daily.PlayReverse();
        ta_pnl_daily.Play();
        ta_pnl_normal.Play();

        StartCoroutine(DisableThis(pnl_Daily));
    }

    /// <summary>
    /// Ends a closing transition: after 0.5 s it deactivates the closed panel so that activeSelf
    /// routing sees it as closed, then frees the lock.
    /// </summary>
    IEnumerator DisableThis(GameObject go)
    {
        yield return new WaitForSeconds(0.5f);
        go.SetActive(false);
        mh.animIsPlaying = false;
    }
}
