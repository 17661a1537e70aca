/*
 * Runs the settings screen, opened either from the home screen or over a running game. Whether a
 * MainScript exists decides which, and that changes the fade effects, the tracking path and where
 * control goes on exit. Each choice is written straight into Globals, and the toggles, the three
 * picker pop-ups (card faces, backgrounds, card backs) and any live CardScript or InGameUIHandler
 * are updated to match. canBack blocks Back and Statistics while a fade is in progress. Statistics
 * loads a separate scene additively and hides this one until that scene hands control back through
 * FadeIn.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SettingsScript : MonoBehaviour
{
    public Toggle toggle_sound, toggle_moves, toggle_time, toggle_alt;

    public GameObject rectoPopUp;
    public Image[] smallHalo;
    public GameObject[] bigCardsnHalo;
    public CanvasGroup[] smallCards;

    public GameObject backgroundPopUp;
    public Image[] bgColors;
    public Image[] smallsBg;

    public GameObject versoPopUp;
    public Image[] versoImage;
    public Image[] smallVersoImage;

    public TweenPosition imgDeco;
    public TweenColor background;

    /// <summary>
    /// Set false at the start of every fade and true at its end; Back and Statistics return
    /// immediately while it is false.
    /// </summary>
    bool canBack;


    [HideInInspector]
    public GameObject toHide;

    void Start()
    {
		// Over a running game the alternative-rule row, which is the toggle's parent, is hidden.
		if (FindObjectOfType<MainScript>() && toggle_alt != null)
			toggle_alt.transform.parent.gameObject.SetActive(false);

        Set();
        // Set runs before the fade starts, so the controls already show the stored values when the
        // screen appears.
        StartCoroutine(waitForFadingIn());
    }

    /// <summary>
    /// Called by the statistics screen on return; passing false skips replaying the in-game
    /// decoration and background tween.
    /// </summary>
    public void FadeIn()
    {
        StartCoroutine(waitForFadingIn(false));
    }

    IEnumerator waitForFadingIn(bool deco = true)
    {
        // max stays 0, so canBack turns true again a frame later, not when the fade finishes.
        canBack = false;
        float max = 0f;
        GetComponent<CanvasGroupFade>().FadeIn();
        if (FindObjectOfType<MainScript>() && deco)
        {
            imgDeco.PlayReverse();
            background.alphaOnly = false;
            // Over a game, the background tweens from the player's chosen colour to a fixed opaque
            // colour; FadeOut plays the same pair the other way.
            background.from = Globals.Instance.BGColor;
            background.to = new Color(0.6745098f, 0.90588236f, 0.23137255f, 1f);
            background.Play();
        }
        yield return new WaitForSeconds(max);
        canBack = true;
    }

    void Set()
    {
        // All three pop-ups are active while the stored selections are applied below, and the
        // screen then opens with none of them showing.
        rectoPopUp.SetActive(true);
        backgroundPopUp.SetActive(true);
        versoPopUp.SetActive(true);
        // All small cards start dimmed and SettingRecto brightens the stored one. Because the
        // stored index is passed, lastOne equals i, so no click sound plays and the same entry is
        // cleared and then highlighted.
        foreach(CanvasGroup cg in smallCards)
            cg.alpha = 0.5f;

        SettingRecto(Globals.Instance.cardStyle.val);
        SettingBackground(Globals.Instance.backgroundColorInt.val);
        SettingsVerso(Globals.Instance.cardBack.val);

        rectoPopUp.SetActive(false);
        backgroundPopUp.SetActive(false);
        versoPopUp.SetActive(false);

        // Assigning isOn can raise the toggles' change events; the Toggle handlers then find the
        // value already matches Globals and return early.
        toggle_sound.isOn = Globals.Instance.playSounds.val;
        toggle_moves.isOn = Globals.Instance.showMoves.val;
        toggle_time.isOn = Globals.Instance.showTime.val;

        if(toggle_alt != null)
            toggle_alt.isOn = Globals.Instance.alternativeRule.val;

        SettingsAlt();
    }

    public void ShowPolicies()
    {
		// The policy page is opened from the callback passed along with the click sound.
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, () => {
			Application.OpenURL("http://www.cardstudio.example/privacypolicy/");
	    	}, 0f);
    }

    public void Statistics()
    {
        if (!canBack)
            return;

        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);
        StartCoroutine(WaitForStatsToLoad());
    }

    /// <summary>
    /// Sends a tracking path chosen by context, fades this screen out, then loads the Statistics
    /// scene additively. It hands its parent to StatisticScript.toHide and deactivates it; the
    /// statistics screen reactivates it and calls FadeIn when it closes.
    /// </summary>
    IEnumerator WaitForStatsToLoad()
    {
        if (FindObjectOfType<MainScript>())
            PluginScript.Instance.track("Game/Stats/");
        else
            PluginScript.Instance.track("Home/Stats/");
        
        canBack = false;
        GetComponent<CanvasGroupFade>().FadeOut();
        yield return new WaitForSeconds(0.5f);
        yield return Application.LoadLevelAdditiveAsync("Statistics");
        FindObjectOfType<StatisticScript>().toHide = transform.parent.gameObject;
        transform.parent.gameObject.SetActive(false);
    }

	/// <summary>
	/// Closes the innermost layer first: an open pop-up, checked in the order faces, background,
	/// backs. Only when none is open does the whole screen fade out.
	/// </summary>
	public void  Back()
	{
	    if (!canBack)
	        return;
	
		SoundEventManager.I.Play(AudioCollection.I.sfx_menu_back, 0f);
	    if (rectoPopUp.activeSelf)
			CloseSettingsRecto();
	    else if (backgroundPopUp.activeSelf)
			CloseSettingsBackground();
	    else if (versoPopUp.activeSelf)
			CloseSettingsVerso();
	    else
	        StartCoroutine(FadeOut());
	}

    /// <summary>
    /// After the 0.5 s fade, control goes back to the home screen or, in a game, the game is
    /// unpaused and its UI shown again; the settings root is then destroyed by name.
    /// </summary>
    IEnumerator FadeOut()
    {
        canBack = false;
        GetComponent<CanvasGroupFade>().FadeOut();
        if(FindObjectOfType<MainScript>())
        {
			imgDeco.Play();
            background.alphaOnly = false;
            background.to = Globals.Instance.BGColor;
            background.from = new Color(0.6745098f, 0.90588236f, 0.23137255f, 1f);
            background.Play();
        }
        yield return new WaitForSeconds(0.5f);

        if (FindObjectOfType<MainHome>())
        {
            // hidePub(0) is skipped while a StatisticScript is still present.
            if (!FindObjectOfType<StatisticScript>())
                PluginScript.Instance.hidePub(0);

            FindObjectOfType<MainHome>().PlayFadeHome();
        }
        else if(FindObjectOfType<MainScript>()) {
			FindObjectOfType<MainScript>().paused = false;
			InGameUIHandler.Instance.InGameUI.SetActive(true);
		}


        DestroyImmediate(GameObject.Find("SettingsScene"));
        canBack = true;
    }

    /// <summary>
    /// Returns early when the toggle already matches Globals, which covers the change events raised
    /// from Set; otherwise it saves the choice and mutes or unmutes all audio through
    /// AudioListener.volume.
    /// </summary>
    public void ToggleSound()
    {
        if (Globals.Instance.playSounds.val == toggle_sound.isOn)
            return;

        Globals.Instance.playSounds.val = toggle_sound.isOn;
        AudioListener.volume = Globals.Instance.playSounds.val ? 1f : 0f;
      
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);
    }

    /// <summary>
    /// Same guard as ToggleSound; when an in-game UI exists it is told to refresh its move counter
    /// display.
    /// </summary>
    public void ToggleMoves()
    {
        if (Globals.Instance.showMoves.val == toggle_moves.isOn)
            return;

        Globals.Instance.showMoves.val = toggle_moves.isOn;
       
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);

        if (FindObjectOfType<InGameUIHandler>())
            FindObjectOfType<InGameUIHandler>().SetMoveUI();
    }

    /// <summary>
    /// Same pattern as ToggleMoves, for the timer display.
    /// </summary>
    public void ToggleTime()
    {
        if (Globals.Instance.showTime.val == toggle_time.isOn)
            return;

        Globals.Instance.showTime.val = toggle_time.isOn;

        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);

        if (FindObjectOfType<InGameUIHandler>())
            FindObjectOfType<InGameUIHandler>().SetTimeUI();
    }

    public void DisplayRectoSettings()
    {
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);

        rectoPopUp.SetActive(true);
    }

    /// <summary>
    /// Moves the highlight from the stored face style to index i and saves i. Example: stored 2, i
    /// 0, so entry 2 loses its halo, shrinks to scale 2.85 and dims to alpha 0.5, while entry 0
    /// gets its halo, scale 3.42 and alpha 1. Every CardScript in the scene then redraws its front.
    /// i must be a valid index into all three arrays.
    /// </summary>
    public void SettingRecto(int i)
    {
        if (i != Globals.Instance.cardStyle.val)
            SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);

        int lastOne = Globals.Instance.cardStyle.val;
        Globals.Instance.cardStyle.val = i;

        smallHalo[lastOne].enabled = false;
        bigCardsnHalo[lastOne].transform.localScale = new Vector3(2.85f, 2.85f, 2.85f);
        bigCardsnHalo[lastOne].transform.FindChild("halo").gameObject.SetActive(false);
        smallCards[lastOne].alpha = 0.5f;

        smallHalo[i].enabled = true;
        bigCardsnHalo[i].transform.localScale = new Vector3(3.42f, 3.42f, 3.42f);
        bigCardsnHalo[i].transform.FindChild("halo").gameObject.SetActive(true);
        smallCards[i].alpha = 1f;

        CardScript[] cards = FindObjectsOfType<CardScript>();
        if (cards.Length > 0)
        {
            foreach (CardScript card in cards)
                card.ResetFront();
        }
    }

    public void CloseSettingsRecto()
    {
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_back, 0f);

        rectoPopUp.SetActive(false);
    }

    public void DisplayBackgroundSettings()
    {
        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);

        backgroundPopUp.SetActive(true);
    }

    /// <summary>
    /// Saves index i, moves the frame (the parent Image) to the selected swatch and copies that
    /// swatch's colour into Globals.BGColor.
    /// </summary>
    public void SettingBackground(int i)
    {
        if (i != Globals.Instance.backgroundColorInt.val)
            SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);

        int lastOne = Globals.Instance.backgroundColorInt.val;
        Globals.Instance.backgroundColorInt.val = i;

        bgColors[lastOne].transform.parent.GetComponent<Image>().enabled = false;
        bgColors[i].transform.parent.GetComponent<Image>().enabled = true;

        Globals.Instance.BGColor = bgColors[i].GetComponent<Image>().color;

        // The five preview slots show i with two neighbours on each side, wrapping round. With 6
        // colours and i 0 they get colours 4, 5, 0, 1, 2; with i 1 the first slot is 6 + (1 - 2) =
        // 5. This needs at least two colours.
        smallsBg[0].color = bgColors[i > 1 ? i - 2 : bgColors.Length + (i - 2)].color;
        smallsBg[1].color = bgColors[i > 0 ? i - 1 : bgColors.Length - 1].color;
        smallsBg[2].color = bgColors[i].color;
        smallsBg[3].color = bgColors[(i + 1) % bgColors.Length].color;
        smallsBg[4].color = bgColors[(i + 2) % bgColors.Length].color;

        if(FindObjectOfType<InGameUIHandler>())
            FindObjectOfType<InGameUIHandler>().SetBackground();
    }

    public void CloseSettingsBackground()
    {
        backgroundPopUp.SetActive(false);
    }

    public void DisplayVersoSettings()
    {
        versoPopUp.SetActive(true);
    }

    /// <summary>
    /// Works like SettingBackground with three preview slots: with 4 backs and i 3 they show backs
    /// 2, 3 and 0. The chosen sprite goes into Globals.sp_cardBack and onto every CardScript's back
    /// icon.
    /// </summary>
    public void SettingsVerso(int i)
    {
        if (i != Globals.Instance.cardBack.val)
            SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);

        int lastOne = Globals.Instance.cardBack.val;
        Globals.Instance.cardBack.val = i;

        versoImage[lastOne].transform.parent.GetComponent<Image>().enabled = false;
        versoImage[i].transform.parent.GetComponent<Image>().enabled = true;

        Globals.Instance.sp_cardBack = versoImage[i].GetComponent<Image>().sprite;

        smallVersoImage[0].sprite = versoImage[i > 0 ? i - 1 : versoImage.Length - 1].sprite;
        smallVersoImage[1].sprite = versoImage[i].sprite;
        smallVersoImage[2].sprite = versoImage[(i + 1) % versoImage.Length].sprite;

        CardScript[] cards = FindObjectsOfType<CardScript>();
        if (cards.Length > 0)
        {
            foreach (CardScript card in cards)
                card.icnBack.sprite = Globals.Instance.sp_cardBack;
        }
    }

    public void CloseSettingsVerso()
    {
        versoPopUp.SetActive(false);
    }

    /// <summary>
    /// Needs toggle_alt to be assigned; uses the same early return as the other toggles.
    /// </summary>
    public void Toggle3Cards()
    {
        if (Globals.Instance.alternativeRule.val == toggle_alt.isOn)
            return;

        Globals.Instance.alternativeRule.val = toggle_alt.isOn;

        SoundEventManager.I.Play(AudioCollection.I.sfx_menu_clic, 0f);
    }

    public void SettingsAlt()
    {
    }
}
