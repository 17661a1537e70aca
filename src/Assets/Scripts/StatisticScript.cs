/*
 * Shows and resets per-index game statistics kept in Globals, on a screen opened additively from
 * settings. Set fills each row of labels from the Globals arrays and clamps negative values to
 * zero. ValidReset zeroes those arrays and a separate set of stored values, then refills the
 * labels. On exit the screen fades out, reactivates the settings object it was given in toHide,
 * fades that back in and destroys its own root.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StatisticScript : MonoBehaviour
{
    /// <summary>
    /// Set by SettingsScript after loading; it must be assigned before FadeOut runs.
    /// </summary>
    public GameObject toHide;

    public Text[] wonLabels, lostLabels, successLabels, bestTimelabels, averageTimeLabels, minimumMovesLabels, averageMovesLabels, bestScoreLabels;

    public GameObject popUp;

    bool canBack;

    public void  Start()
    {
        Set();
        StartCoroutine(waitForFadingIn());
    }

    void Set()
    {
        // The row count comes from wonLabels, so every other label array and Globals array must be
        // at least as long.
        for (int i = 0; i < wonLabels.Length; i++)
        {
            wonLabels[i].text = Mathf.Max(0, Globals.Instance.wonGames[i]).ToString();
            lostLabels[i].text = Mathf.Max(0, Globals.Instance.nbGames[i] - Globals.Instance.wonGames[i]).ToString();

            // With no games the rate shows 0% and nothing is divided. Otherwise integer maths is
            // used: 7 won of 9 gives 700 / 9 = 77, shown as 77%.
            if (Globals.Instance.nbGames[i] > 0)
                successLabels[i].text = Mathf.Max(0, Mathf.FloorToInt(Globals.Instance.wonGames[i] * 100 / Globals.Instance.nbGames[i])) + "%";
            else
                successLabels[i].text = "0%";

            bestTimelabels[i].text = FormatSeconds(Mathf.Max(0, Globals.Instance.bestTimes[i]));
            averageTimeLabels[i].text = FormatSeconds(Mathf.Max(0, Globals.Instance.averageTime[i]));

            minimumMovesLabels[i].text = Mathf.Max(0, Globals.Instance.minMoves[i]).ToString();
            averageMovesLabels[i].text = Mathf.Max(0, Globals.Instance.averageMoves[i]).ToString();

            bestScoreLabels[i].text = Mathf.Max(0, Globals.Instance.bestScore[i]).ToString();
        }
    }

    IEnumerator waitForFadingIn()
    {
        canBack = false;
        GetComponentInChildren<CanvasGroupFade>().FadeIn();
        yield return new WaitForSeconds(0.5f);
        canBack = true;
    }

    public void Reset()
    {
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);

        popUp.SetActive(true);
    }

    public void ClosePopUp()
    {
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_back, () => {
	        popUp.SetActive(false);
	    }, 0f);
    }

    public void ValidReset()
    {
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);

        // Zeroes the same rows that Set displays; the separately stored values are cleared by
        // ResetSpecPrefs below.
        for (int i = 0; i < wonLabels.Length; i++)
        {
            Globals.Instance.wonGames[i] = 0;
            Globals.Instance.nbGames[i] = 0;
            Globals.Instance.bestTimes[i] = 0;
            Globals.Instance.averageTime[i] = 0;
            Globals.Instance.minMoves[i] = 0;
            Globals.Instance.averageMoves[i] = 0;
            Globals.Instance.bestScore[i] = 0;
        }

        ResetSpecPrefs();

        popUp.SetActive(false);
        Set();
    }

	/// <summary>
	/// An open reset pop-up is closed first; only when it is not showing does the screen exit.
	/// </summary>
	public void  Back()
	{
	    if (!canBack)
	        return;
	    
	    if (popUp.activeSelf)
	        ClosePopUp();
	    else
	        StartCoroutine(FadeOut());
	}

    IEnumerator FadeOut()
    {
        canBack = false;

        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_back, 0f);
        
        GetComponentInChildren<CanvasGroupFade>().FadeOut();
        yield return new WaitForSeconds(0.5f);
        // Brings back the settings object that SettingsScript deactivated, then fades it in
        // without its in-game decoration.
        toHide.SetActive(true);

		if (FindObjectOfType<SettingsScript>())
			FindObjectOfType<SettingsScript>().FadeIn();

        Destroy(GameObject.Find("StatScene"));
        canBack = true;
    }

    string FormatSeconds(float elapsed)
    {
        // Truncates to hundredths, then splits the value: 125.5 s gives 12550, so m = 2 and s =
        // 550 / 100 = 5, shown as 02:05. Minutes above 99 print with more digits.
        int iElapsed = (int)(elapsed * 100);
        int m = iElapsed / 6000;
        int s = iElapsed % 6000 / 100;
        return string.Format("{0:00}:{1:00}", m, s);
    }

    /// <summary>
    /// Clears the stored values with 1D and 3D suffixes, which are kept apart from the per-index
    /// arrays.
    /// </summary>
    void ResetSpecPrefs()
    {
        Globals.Instance.wonGames1D.val = 0;
        Globals.Instance.wonGames3D.val = 0;
        Globals.Instance.nbGames1D.val = 0;
        Globals.Instance.nbGames3D.val = 0;
        Globals.Instance.bestTime1D.val = 0;
        Globals.Instance.bestTime3D.val = 0;
        Globals.Instance.averageTime1D.val = 0;
        Globals.Instance.averageTime3D.val = 0;
        Globals.Instance.minMoves1D.val = 0;
        Globals.Instance.minMoves3D.val = 0;
        Globals.Instance.avgMoves1D.val = 0;
        Globals.Instance.avgMoves3D.val = 0;
        Globals.Instance.bestTime1D.val = 0;
        Globals.Instance.bestTime3D.val = 0;
    }
}
