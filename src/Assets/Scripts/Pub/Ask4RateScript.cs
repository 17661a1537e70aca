/*
 * A rate-prompt dialog: it logs whether it appeared on Home or in game, puts the app name into its
 * text, and reports each button choice to analytics. Yes plays a click and then calls the rating
 * plugin; the next application pause after that turns the prompt off for good and closes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Ask4RateScript : MonoBehaviour {

	public enum enumAskButton
	{
		Yes,
		No,
		NeverAgain,
		Close,
		None,
	}

	public Text AskText;
	public Toggle never;

	private bool clicked_yes = false;

	void Start()
	{
		if (Application.loadedLevelName == "Home") 
		{
			CommonAnalytics.ShowAsk4RateHome ();
		} 
		else 
		{
			CommonAnalytics.ShowAsk4RateIngame ();
		}

		AskText.text = AskText.text.Replace ("%1s", TextManager.translate ["app_name"]).ToUpper ();
		// A second pass covers the placeholder written as %1S.
		AskText.text = AskText.text.Replace ("%1S", TextManager.translate ["app_name"]).ToUpper ();
	}

	public void YesClicked()
	{
		CommonAnalytics.Ask4RateYes ();
		SoundEventManager.I.Play (AudioCollection.I.sfx_menu_clic, () => {PluginScript.Instance.rate();});
		clicked_yes = true;
	}

	public void NoClicked()
	{
		CommonAnalytics.Ask4RateNo ();
		Close ();
	}

	public void CloseCliked()
	{
		CommonAnalytics.Ask4RateClose ();
		Close ();
	}

	/// <summary>
	/// Only plays a click; Close reads the toggle's state.
	/// </summary>
	public void NeverAgainClicked()
	{
		SoundEventManager.I.Play (AudioCollection.I.sfx_menu_clic);
	}

	public void Close()
	{
		SoundEventManager.I.Play (AudioCollection.I.sfx_menu_clic);
		// The toggle can only turn this preference off, so once false it stays false.
		Globals.Instance.showAsk4Rate.val = !never.isOn && Globals.Instance.showAsk4Rate.val;

		Destroy (gameObject);
	}

	void DestroyThis()
	{
		Destroy (gameObject);
	}

	/// <summary>
	/// Yes leaves the dialog open; only a pause after Yes disables future prompts and closes it.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (clicked_yes) 
		{
			Globals.Instance.showAsk4Rate.val = false;

			Close ();
		}
	}
}
