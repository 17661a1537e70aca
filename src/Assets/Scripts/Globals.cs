/*
 * One object holds prefabs and look values set in the scene, plain run-time flags, and
 * PlayerPrefs-backed holders for settings, a saved game, statistics and daily wins. Scripts reach
 * it through the static Instance, which Awake sets on the first copy and keeps across scene loads.
 * Awake destroys any later copy. The saved holders read and write PlayerPrefs on each access, so
 * their values last whichever copy is kept.
 */
using UnityEngine;

// The game's settings, figures and state, shared by every scene: its object lives on through scene loads.
public class Globals : MonoBehaviour {

	/// <summary>
	/// Stays null until the first Globals wakes, so a script reading it before then gets null.
	/// </summary>
	public static Globals Instance;

	public enum eDifficulty { Easy, Medium, Hard, Expert }

	#region Set in the scene
	public GameObject cardPrefab;
	public GameObject emptyDeckPrefab;
	public GameObject haloPrefab;
	public GameObject askPrefab;
	public Sprite sp_cardBack;
	public Sprite asBaseDeck;
	public float marginCard;
	public Color BGColor;
	#endregion

	#region Run time
	/// <summary>
	/// These are not saved: they carry over between scenes with the kept object but are back at
	/// their defaults each time the app starts.
	/// </summary>
	public bool loadSavedGame = false;
	public bool isDailyChallenge = false;
	public bool alreadyAsked = false;
	public int selectedDay;
	public eDifficulty currentDiff = eDifficulty.Easy;
	#endregion

	#region Settings
	/// <summary>
	/// A holder given no default reads 0 or false until first written; the ones given true read
	/// true until set false.
	/// </summary>
	public SavedInt cardStyle = new SavedInt("cardStyle");
	public SavedInt cardBack = new SavedInt("cardBack");
	public SavedInt backgroundColorInt = new SavedInt("backgroundColorInt");
	public SavedBool alternativeRule = new SavedBool("alternativeRule");
	public SavedBool showTime = new SavedBool("showTime", true);
	public SavedBool showMoves = new SavedBool("showMoves", true);
	public SavedBool playSounds = new SavedBool("playSounds", true);
	public SavedBool showAsk4Rate = new SavedBool("showAsk4Rate", true);
	public SavedBool sendNotif = new SavedBool("sendNotif", true);
	public SavedBool firstLoginPref = new SavedBool("firstLoginPref", true);
	public SavedInt askGame = new SavedInt("askGame");
	public SavedInt askHome = new SavedInt("askHome");
	public SavedDate dayInstall = new SavedDate("dayInstall");
	public SavedDate lastOpen = new SavedDate("lastOpen");
	#endregion

	#region Saved game
	/// <summary>
	/// The cardState tables and the cardInitial tables are written per card index under separate
	/// keys. The bool tables take only a string index, so card indices must be passed to them as
	/// strings.
	/// </summary>
	public SavedBool gameSaved = new SavedBool("gameSaved");
	public SavedInt stateScore = new SavedInt("stateScore");
	public SavedInt stateMoves = new SavedInt("stateMoves");
	public SavedInt stateTime = new SavedInt("stateTime");
	public SavedIntTable cardStateColor = new SavedIntTable("cardStateColor");
	public SavedIntTable cardStateValue = new SavedIntTable("cardStateValue");
	public SavedBoolTable cardStateShowing = new SavedBoolTable("cardStateShowing");
	public SavedIntTable cardStateDeck = new SavedIntTable("cardStateDeck");
	public SavedIntTable cardStateIndexInDeck = new SavedIntTable("cardStateIndexInDeck");
	public SavedIntTable cardInitialColor = new SavedIntTable("cardInitialColor");
	public SavedIntTable cardInitialValue = new SavedIntTable("cardInitialValue");
	public SavedBoolTable cardInitialShowing = new SavedBoolTable("cardInitialShowing");
	public SavedIntTable cardInitialDeck = new SavedIntTable("cardInitialDeck");
	public SavedIntTable cardInitialIndexInDeck = new SavedIntTable("cardInitialIndexInDeck");
	#endregion

	#region Statistics
	/// <summary>
	/// The 1D and 3D pairs each keep one figure under its own key, apart from the rule-indexed
	/// tables below; nothing here keeps the two sets in step.
	/// </summary>
	public SavedInt globalNbGames = new SavedInt("globalNbGames");
	public SavedInt gameInARow = new SavedInt("gameInARow");
	public SavedInt gameWithoutundo = new SavedInt("gameWithoutundo");
	public SavedInt gameWithoutHint = new SavedInt("gameWithoutHint");
	public SavedInt globalWonGames = new SavedInt("globalWonGames");
	public SavedInt globalBestTime = new SavedInt("globalBestTime");
	public SavedInt globalMinMoves = new SavedInt("globalMinMoves");
	public SavedInt globalBestScore = new SavedInt("globalBestScore");
	public SavedInt score1D = new SavedInt("score1D");
	public SavedInt score3D = new SavedInt("score3D");
	public SavedInt wonGames1D = new SavedInt("wonGames1D");
	public SavedInt wonGames3D = new SavedInt("wonGames3D");
	public SavedInt nbGames1D = new SavedInt("nbGames1D");
	public SavedInt nbGames3D = new SavedInt("nbGames3D");
	public SavedInt bestTime1D = new SavedInt("bestTime1D");
	public SavedInt bestTime3D = new SavedInt("bestTime3D");
	public SavedInt minMoves1D = new SavedInt("minMoves1D");
	public SavedInt minMoves3D = new SavedInt("minMoves3D");
	public SavedInt averageTime1D = new SavedInt("averageTime1D");
	public SavedInt averageTime3D = new SavedInt("averageTime3D");
	public SavedInt avgMoves1D = new SavedInt("avgMoves1D");
	public SavedInt avgMoves3D = new SavedInt("avgMoves3D");

	// by rule: 0 one card, 1 three cards
	public SavedIntTable wonGames = new SavedIntTable("wonGames");
	public SavedIntTable nbGames = new SavedIntTable("nbGames");
	public SavedIntTable bestTimes = new SavedIntTable("bestTimes");
	public SavedIntTable averageTime = new SavedIntTable("averageTime");
	public SavedIntTable minMoves = new SavedIntTable("minMoves");
	/// <summary>
	/// Stored under the key "maxMoves"; changing that string would leave the values already saved
	/// unread.
	/// </summary>
	public SavedIntTable averageMoves = new SavedIntTable("maxMoves");
	public SavedIntTable bestScore = new SavedIntTable("bestScore");
	#endregion

	#region Daily challenge
	// dailyTables: won or not, by day key "yyyymmdd".
	// dailyKeys: the keys of the days won, in the order won; the first dailyWon of them are set
	// (PlayerPrefs cannot list dailyTables' keys, and the cloud save sends this list). Room for ten years of days.
	public SavedBoolTable dailyTables = new SavedBoolTable("dailyTables");
	/// <summary>
	/// Length is only held for callers; the indexer writes any index without checking it against
	/// 3660.
	/// </summary>
	public SavedStringTable dailyKeys = new SavedStringTable("dailyKeys", 3660);
	public SavedInt dailyWon = new SavedInt("dailyWon");
	public SavedInt dailyScore = new SavedInt("dailyScore");
	#endregion

	void Awake()
	{
		// the Home scene holds this object and is loaded again on each return home: keep the first one
		if (Instance != null && Instance != this)
		{
			// Destroys the later copy's whole GameObject, so anything else on it in the reloaded
			// scene goes with it.
			Destroy(gameObject);
			return;
		}

		Instance = this;
		// DontDestroyOnLoad applies only to root objects, so this object must sit at the scene's
		// root to survive loads.
		DontDestroyOnLoad(gameObject);
	}
}
