/*
 * Connects the in-game, pause and win buttons to the scene's MainScript at Start; the script is
 * found once and captured by every listener. Listeners are only ever added, never removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameUISetter : MonoBehaviour {

	//En jeu
	[Header("Buttons In Game")]
	public Button Pause;
	public Button Undo;
	public Button Redo;
	public Button Hint;
	public Button ColorHint;

	//Pause
	[Header("Button Pause")]
	public Button Resume;
	public Button P_NewGame;
	public Button P_Replay;

	//Win
	[Header("Button Win")]
	public Button W_NewGame;

	void Start()
	{
		MainScript ms = GameObject.FindObjectOfType<MainScript> ();
		//In game
		Pause.onClick.AddListener (() =>
			{
				ms.PauseGame (true);
			});
		Undo.onClick.AddListener (() =>
			{
				ms.PreviousState ();
			});
		Redo.onClick.AddListener (() =>
			{
				ms.NextState ();
			});
		Hint.onClick.AddListener (() =>
			{
				ms.AskHint ();
			});
		ColorHint.onClick.AddListener (() =>
			{
				ms.AskColorHint ();
			});

		//Pause
		Resume.onClick.AddListener (() =>
			{
				ms.PauseGame (false);
			});
		P_NewGame.onClick.AddListener (() =>
			{
				ms.NewGame (false, true);
			});
		// P_NewGame carries two listeners, which run in the order added, so NewGame runs before
		// ResetRow.
		P_NewGame.onClick.AddListener (() =>
			{
				ms.ResetRow();
			});
		P_Replay.onClick.AddListener (() =>
			{
				ms.Restart ();
			});

		//Win
		W_NewGame.onClick.AddListener (() =>
			{
				ms.NewGame (true, false);
			});

	}
}
