/*
 * Fetches promotional content from a web API: news, a more-games list, three promo slots and an
 * app-of-the-day entry. It parses the reply into ApiBase and decides whether to show a promo
 * dialog. StartMMUSIA posts device and app fields, and WaitForRequest decompresses and parses the
 * reply, retries on failure, caches the last good body on disk and falls back to it after repeated
 * failures. The parsed data lives in api, which the UI root reads when building its lists.
 * PlayerPrefs keep launch and promo counters across sessions, and click actions open a URL and
 * report the click with a post whose reply is not read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using RenriVan;

using System.IO;

[System.Serializable]
public class ItemNews
{
	public int NewsID;
	public string NewsLanguage;
	public string NewsTitle;
	public string NewsDesc;
	public DateTime NewsDate;
	public string NewsUrlLink;
	public string NewsUrlMarket;
	public string imgUrl;
}

[System.Serializable]
public class ItemMoreGames
{
	public int free;
	public string title;
	public string pname;
	public string urlImg;
	public string urlMarket;
	public bool isLocal;
	public string cname;
}
[System.Serializable]
public class ItemAppUpdate
{
	public string Name;
	public string PackageName;
	public DateTime UpdateDate;
	public string Version;
	public string VersionName;
	public string MarketLink;
	public string ChangeLog;
}


[System.Serializable]
public class Promo
{
	public int promoId;
	public string promoTitle;
	public string promoDesc;
	public string promoUrl;
	public string promoIconUrl;
	public string promoPName;
}

/// <summary>
/// Holds one parsed reply; loadResultJSONObject always gives promo three entries, one for each
/// numbered key set.
/// </summary>
[System.Serializable]
public class ApiBase
{
	public List<ItemNews> news;
	public List<ItemMoreGames> moregames;
	public int HasNewNews;
	public int HasNewUpdates;
	public int HasNewVersionAvailable;
	public List<Promo> promo;
	
	public int appodayId;
	public string appodayName;
	public string appodayUrl;
	public string appodayIconUrl;
};


/// <summary>
/// Singleton manager: Awake keeps the first instance and destroys later ones, and the static
/// helpers below read PackageName through Instance, so they need that instance alive.
/// </summary>
public class mmusia : MonoBehaviour {

	public UIRootMMUSIABase uiRootPrefab;

	public static string apiUrl = "http://api.promo-service.example/api/mmusia.ashx";
	
	public ApiBase api;
	public bool reset_prefs;
	public string PackageName;
	[HideInInspector]
	public bool newsLoaded = false;
	
	[HideInInspector]
	public UIRootMMUSIABase uirootMmusia;
	public GameObject target;
	public string targetCallback;
	static mmusia instance = null;
	
	/// <summary>
	/// Retries made since the last successful reply; WaitForRequest resets it on success and stops
	/// retrying once it exceeds 2.
	/// </summary>
	int trycount = 0;


	// Use this for initialization
	void Start () {
	}
	
	public void clean(bool forCameraActivation)
	{
		if ( this.uirootMmusia != null ) this.uirootMmusia.clean();
	}

	public void closeMMUSIAItem()
	{
		// SendMessage with DontRequireReceiver does not fail when the target has no method of that
		// name.
		if ( this.target != null && string.IsNullOrEmpty(this.targetCallback) == false ) this.target.SendMessage(this.targetCallback,SendMessageOptions.DontRequireReceiver);
	}

	public void broadcastOpenList()
	{
		// FindObjectsOfType returns only active objects, so inactive ones do not get the message;
		// receivers are optional.
		var go = (GameObject[])FindObjectsOfType(typeof(GameObject));
		for (var i = 0; i < go.Length; i++) {
			go[i].SendMessage("MMUSIAListOpen", SendMessageOptions.DontRequireReceiver);
		}
	}
	public void broadcastCloseList()
	{
		var go = (GameObject[])FindObjectsOfType(typeof(GameObject));
		for (var i = 0; i < go.Length; i++) {
			go[i].SendMessage("MMUSIAListClose", SendMessageOptions.DontRequireReceiver);
		}
	}

	
	public void StartMMUSIA()
	{
		// The request is asynchronous, so the launch counter is already incremented by the time
		// onApiLoaded reads it.
		this.loadUrlParam(0,false);
		this.launchCountIncrement();
	}
	
	public void loadUIRoot()
	{
		// Instantiate appends "(Clone)" to the name, which the rename below replaces;
		// DontDestroyOnLoad keeps the root across scene loads.
		uirootMmusia = Instantiate(uiRootPrefab);
		DontDestroyOnLoad (uirootMmusia);
		uirootMmusia.name = "UIRootMMUSIABase";
	}
	
	public void checkUIRoot()
	{
		if ( uirootMmusia == null )
		{
			loadUIRoot();
		}
	}

	public void KillMeImFamous()
	{
		Destroy(this);
		Destroy(gameObject);
		// Clearing instance lets a later mmusia claim the singleton in its Awake.
		instance = null;
	}

	public static mmusia Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		// A second manager, for example one in a scene that is loaded again, destroys itself so
		// the persisted first one stays the only instance.
		if( instance != null && instance != this )
		{
			Destroy(this);
			Destroy(this.gameObject);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(this);
		}
	}

	public static bool isPackageNameInDevice(string pname)
	{
		// Calls a static Java method through JNI with the current Unity activity and the package
		// name and returns its boolean; on any other platform the result is false, so every promo
		// counts as not installed.
		if ( Application.platform == RuntimePlatform.Android ) 
		{
			IntPtr unityPlayerClass = AndroidJNI.FindClass( "com/unity3d/player/UnityPlayer" );
			IntPtr jo_currentActivityFieldID = AndroidJNI.GetStaticFieldID( unityPlayerClass, "currentActivity", "Landroid/app/Activity;" );
			IntPtr jo_currentActivity = AndroidJNI.GetStaticObjectField( unityPlayerClass, jo_currentActivityFieldID );

			IntPtr jo_mmusiaClass = AndroidJNI.FindClass( "com/renrivan/mmusiaunity/Plugin" );
			IntPtr jo_mmusiaMethodID = AndroidJNI.GetStaticMethodID(jo_mmusiaClass, "packages", "(Landroid/content/Context;Ljava/lang/String;)Z");
			jvalue[] parameters = new jvalue[2];
			parameters[0] = new jvalue();
			parameters[1] = new jvalue();
			parameters[0].l = jo_currentActivity;
			parameters[1].l = AndroidJNI.NewStringUTF(pname);
			return AndroidJNI.CallStaticBooleanMethod(jo_mmusiaClass, jo_mmusiaMethodID,parameters);
		}
		return false;
	}

	public static int getSDK()
	{
		if ( Application.platform == RuntimePlatform.Android ) return 15;
		return 4;
	}

	public static string getAppPackageName() 
	{
		// Throws when PackageName is empty, so loadUrlParam and the click reports stop before
		// sending anything.
		if ( string.IsNullOrEmpty(Instance.PackageName) ) throw new Exception ("NO PACKAGENAME SET IN MMUSIA UNITY MANAGER !!!");
		return Instance.PackageName;
	}

	public static string getDeviceID() 
	{
		return AndroidPlugin.Core.deviceUniqueIdentifier;
	}

	public static string getLanguage()
	{
		// Only French maps to "fr"; every other system language is sent as "en".
		return Application.systemLanguage.Equals(SystemLanguage.French) ? "fr" : "en";
	}

	public int getAppVersionCode() 
	{
		// On Android the fixed value 1 is returned and versionCode is not read.
		if ( Application.platform == RuntimePlatform.Android  ) return 1;
		
		return versionCode;
	}

	public static string getModelNumber() 
	{
		return SystemInfo.deviceModel;
	}
	
	public static string getScreenSize() 
	{
		// For example, a 1080 by 1920 screen gives "1080x1920".
		return string.Empty+Screen.width+"x"+Screen.height;
	}

	public static string getMMUSIAVersion() 
	{
		return "4";
	}

	public string RefererComplement = string.Empty;
	
	/// <summary>
	/// Posts the device and app fields as a form and hands the pending request to WaitForRequest;
	/// the "gu" field is added only when forceUpdate is set.
	/// </summary>
	public void loadUrlParam(int LatestNewsId,bool forceUpdate) 
	{
		WWWForm p = new WWWForm();
		p.AddField("di", getDeviceID());
		p.AddField("lng" , getLanguage());
		p.AddField("lid" , LatestNewsId+string.Empty);
		p.AddField("ver" , getAppVersionCode()+string.Empty);
		p.AddField("pn" , getAppPackageName());
		p.AddField("pm" , getModelNumber());
		p.AddField("sw" , getScreenSize());
		p.AddField("sv" , getSDK());
		p.AddField("mmver" , getMMUSIAVersion());
		if ( forceUpdate ) p.AddField("gu" , "1");

		Dictionary<string, string> headers = new Dictionary<string, string>();
		// Asks for a gzip reply, which WaitForRequest decompresses itself when the reply says it
		// is compressed.
		headers.Add("Accept-Encoding", "gzip");

		WWW www = new WWW(apiUrl, p.data, headers);
		StartCoroutine(WaitForRequest(www));
	}

	/// <summary>
	/// Runs once per request. On a parsed reply it fills api, requests the app-of-the-day icon,
	/// runs onApiLoaded and caches the body; otherwise it retries or falls back to the cache.
	/// </summary>
	IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		bool loaded = false;
		// check for errors
		if (www.error == null && www.isDone)
		{
			string bodyText = null;
			// When the Content-Encoding header mentions gzip, the raw bytes are decompressed;
			// otherwise bodyText stays null and the plain text is used.
			if (www.responseHeaders.ContainsKey("CONTENT-ENCODING"))
			{
				string encoding = www.responseHeaders["CONTENT-ENCODING"];
				if (encoding.Contains("gzip"))
				{
					bodyText = Ionic.Zlib.GZipStream.UncompressString(www.bytes);
				}
			}

			// fallback
			if (bodyText == null)
			{
				bodyText = www.text;
			}

			Dictionary<string,object> dict = MagmaJson.Deserialize(bodyText) as Dictionary<string,object>;

			// a body that is not the API's JSON counts as a failed try
			loaded = dict != null;
			if (loaded)
			{
			trycount = 0;
			// Parsing must come first because the icon request and onApiLoaded both read the new
			// api.
			loadResultJSONObject (dict);
			
			
			MMUSIAImgCacheManager.Instance.getImage(this.api.appodayIconUrl,onAppofDayLoaded0);
			
			this.onApiLoaded();

			// The cache is written only after parsing and onApiLoaded finish, so a reply that
			// throws during parsing never replaces the previously cached body.
			if ( System.IO.File.Exists(Application.persistentDataPath+"/mmusiajsoncache") ) System.IO.File.Delete(Application.persistentDataPath+"/mmusiajsoncache");
			System.IO.File.WriteAllText(Application.persistentDataPath+"/mmusiajsoncache",bodyText);
			}
		}
		if (!loaded)
		{
			// Retries after a one-second wait while trycount is at most 2, so the first request
			// plus three retries are made before the cache is used. Each retry starts a new
			// coroutine and always sends lid 0 without forceUpdate.
			if (trycount <= 2)
			{
				trycount++;
				yield return new WaitForSeconds(1.0f);
				loadUrlParam(0,false);
			}
			else
			{
				// If no cached file exists after the last retry, api keeps its previous value and
				// onApiLoaded does not run.
				if ( System.IO.File.Exists(Application.persistentDataPath+"/mmusiajsoncache") )
				{
					string bodyText = System.IO.File.ReadAllText(Application.persistentDataPath+"/mmusiajsoncache");
					// fallback
					if (bodyText == null) bodyText = www.text;
					Dictionary<string,object> dict = MagmaJson.Deserialize(bodyText) as Dictionary<string,object>;
					loadResultJSONObject (dict);
					
					
					MMUSIAImgCacheManager.Instance.getImage(this.api.appodayIconUrl,onAppofDayLoaded0);
					this.onApiLoaded();
				}
			}
		}
	}

	Texture textureAppofDay;
	/// <summary>
	/// Starts with an empty handler, so invoking it needs no null check.
	/// </summary>
	public event Action<Texture> onAppofDayLoaded = (t)=>{};
	/// <summary>
	/// A subscriber added after the icon has arrived is called at once with the stored texture, so
	/// early and late subscribers both receive it.
	/// </summary>
	public void addOnAppofDayLoaded(Action<Texture> on)
	{
		onAppofDayLoaded += on;
		if(textureAppofDay)on(textureAppofDay);
	}

	void onAppofDayLoaded0(Texture t)
	{
		textureAppofDay=t;
		onAppofDayLoaded(t);
	}

	
	/// <summary>
	/// Builds a fresh ApiBase from the reply and replaces the old one. A bad news or game entry is
	/// logged and skipped, but a missing top-level key throws and stops the parse.
	/// </summary>
	void loadResultJSONObject(Dictionary<string,object> js)
	{
		api = new ApiBase();
		api.news = new List<ItemNews>();
		api.moregames = new List<ItemMoreGames>();
		api.promo = new List<Promo>();
		List<object> newsList = js["news"] as List<object>;
		for ( int i = 0; i < newsList.Count; i++ )
		{
			try
			{
				Dictionary<String,object> dict = newsList[i] as Dictionary<String,object>;
				ItemNews item = new ItemNews();
				item.NewsID = int.Parse(dict["NewsID"].ToString());
				item.NewsLanguage = dict["NewsLanguage"].ToString();
				item.NewsTitle = dict["NewsTitle"].ToString();
				item.NewsDesc = dict["NewsDesc"].ToString();
				item.NewsDate = DateTime.Parse(dict["NewsDate"].ToString());
				item.NewsUrlLink = dict["NewsUrlLink"].ToString();
				item.NewsUrlMarket = dict["NewsUrlMarket"].ToString();

				// Appends RefererComplement as an extra query part: with RefererComplement "r",
				// "a?b=1" becomes "a?b=1&-r" and "a" becomes "a?-r".
				if ( item.NewsUrlMarket.Contains("?") ) item.NewsUrlMarket += "&-"+RefererComplement; else item.NewsUrlMarket += "?-"+RefererComplement;

				item.imgUrl = dict["NewsImgUrl"].ToString() ;
				api.news.Add(item);
			} catch ( Exception e ) { Debug.LogException(e); }
		}
		
		
		List<object> moreGamesList = js["moregames"] as List<object>;
		for ( int i = 0; i < moreGamesList.Count; i++ )
		{
			try
			{
				Dictionary<String,object> dict = moreGamesList[i] as Dictionary<String,object>;
				
				ItemMoreGames item = new ItemMoreGames();
				item.title = dict["title"].ToString();
				item.urlImg = dict["urlImg"].ToString() ;
				item.urlMarket = dict["urlMarket"].ToString();
				item.pname = dict["pname"].ToString();
				item.free = int.Parse(dict["free"].ToString());
				api.moregames.Add(item);
			} catch ( Exception e ) { Debug.LogException(e); }
		}
		
		api.HasNewNews = int.Parse(js["HasNewNews"].ToString());
		api.HasNewUpdates = int.Parse(js["HasNewUpdates"].ToString());
		api.HasNewVersionAvailable = int.Parse(js["newVersionAvailable"].ToString());

		// The three promos come from flat key sets with the suffixes none, 2 and 3, and fill
		// promo[0] to promo[2] in that order; onApiLoaded indexes all three.
		Promo p = new Promo();
		p.promoId = int.Parse(js["promoId"].ToString());
		p.promoTitle= js["promoTitle"].ToString();
		p.promoDesc = js["promoDesc"].ToString();
		p.promoUrl = js["promoUrl"].ToString();
		p.promoIconUrl = (js["promoIconUrl"].ToString());
		p.promoPName = (js["promoPName"].ToString());
		api.promo.Add(p);

		p = new Promo();
		p.promoId = int.Parse(js["promoId2"].ToString());
		p.promoTitle= js["promoTitle2"].ToString();
		p.promoDesc = js["promoDesc2"].ToString();
		p.promoUrl = js["promoUrl2"].ToString();
		p.promoIconUrl = (js["promoIconUrl2"].ToString());
		p.promoPName = (js["promoPName2"].ToString());
		api.promo.Add(p);

		p = new Promo();
		p.promoId = int.Parse(js["promoId3"].ToString());
		p.promoTitle= js["promoTitle3"].ToString();
		p.promoDesc = js["promoDesc3"].ToString();
		p.promoUrl = js["promoUrl3"].ToString();
		p.promoIconUrl = (js["promoIconUrl3"].ToString());
		p.promoPName = (js["promoPName3"].ToString());
		api.promo.Add(p);


		api.appodayId = int.Parse(js["appodayId"].ToString());
		api.appodayName = js["appodayName"].ToString();
		api.appodayUrl = js["appodayUrl"].ToString();
		api.appodayIconUrl = (js["appodayIconUrl"].ToString());

		// Panels under the UI root are told that new data has arrived; nothing is sent while the
		// root does not exist.
		if ( uirootMmusia != null ) uirootMmusia.BroadcastMsgMMUSIA("MMUSIA_JsonApiLoaded");

	}
	
	
	void launchCountIncrement() 
	{
		PlayerPrefs.SetInt("MMUSIA_launchCount",this.getlaunchCount()+1);
		PlayerPrefs.Save(); 
	}
	
	int getlaunchCount()
	{
		return PlayerPrefs.GetInt("MMUSIA_launchCount",0);
	}
	
	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, so a slot that was never shown compares
	/// against 0, which the promoId &gt; 0 checks keep from matching a real id.
	/// </summary>
	int getLatestPromoIDPref1() 
	{
		return PlayerPrefs.GetInt("MMUSIA_LatestPromoIDPref1");
	}
	int getLatestPromoIDPref2() 
	{
		return PlayerPrefs.GetInt("MMUSIA_LatestPromoIDPref2");
	}
	int getLatestPromoIDPref3() 
	{
		return PlayerPrefs.GetInt("MMUSIA_LatestPromoIDPref3");
	}
	
	/// <summary>
	/// Each setter saves at once, so the value is on disk even if the app quits before PlayerPrefs
	/// would otherwise be written.
	/// </summary>
	void setLatestPromoIDPref1(int id) 
	{
		PlayerPrefs.SetInt("MMUSIA_LatestPromoIDPref1",id);
		PlayerPrefs.Save(); 
	}
	void setLatestPromoIDPref2(int id) 
	{
		PlayerPrefs.SetInt("MMUSIA_LatestPromoIDPref2",id);
		PlayerPrefs.Save(); 
	}
	void setLatestPromoIDPref3(int id) 
	{
		PlayerPrefs.SetInt("MMUSIA_LatestPromoIDPref3",id);
		PlayerPrefs.Save(); 
	}
	
	
	
	void resetPromoCount() 
	{
		PlayerPrefs.SetInt("MMUSIA_promoCount",0);
		PlayerPrefs.Save(); 
	}
	/// <summary>
	/// Counts the onApiLoaded runs since a promo slot was last handled; slots 2 and 3 are
	/// considered only when the count is a multiple of 3.
	/// </summary>
	void promoCountIncrement()
	{
		PlayerPrefs.SetInt("MMUSIA_promoCount",this.getPromoCount()+1);
		PlayerPrefs.Save(); 
	}
	int getPromoCount()
	{
		return PlayerPrefs.GetInt("MMUSIA_promoCount");
	}


	/// <summary>
	/// Zeroes the three stored promo ids and both counters, so every current promo counts as new
	/// again.
	/// </summary>
	public void resetALL()
	{
		this.setLatestPromoIDPref1(0);
		this.setLatestPromoIDPref2(0);
		this.setLatestPromoIDPref3(0);
		
		this.resetPromoCount();
		
		PlayerPrefs.SetInt("MMUSIA_launchCount",0);
		PlayerPrefs.Save(); 
	}


	public bool notifAllowed = true;

	public int versionCode = 1;

	public void showNews()
	{
		if ( api == null ) return;
		// The flag stops the list from being rebuilt while it is open; UIRootMMUSIABase.clean
		// clears it.
		if ( this.newsLoaded ) return;

		this.newsLoaded = true;

		checkUIRoot();
		uirootMmusia.DisplayNews();
	}

	[HideInInspector]
	public bool moreGamesLoaded = false;
	public void showMoreGames()
	{
		if ( api == null ) return;
		if ( this.moreGamesLoaded ) return;

		this.moreGamesLoaded = true;

		checkUIRoot();
		uirootMmusia.DisplayMoreGames();
	}
	string promo_pName = string.Empty;
	public void notifPromoDialogThread(int id)
	{
		// id is 1-based and is shifted to index api.promo. Title, description and icon go into
		// promoInfo for the dialog, while package name, id and url are kept for DialogDownload.
		id--;
		promoInfo = new PromoInfo();

		promoInfo.title = api.promo[id].promoTitle;
		promoInfo.description = api.promo[id].promoDesc;
		promoInfo.iconUrl = api.promo[id].promoIconUrl;

		promo_pName = api.promo[id].promoPName;
		promo_id = api.promo[id].promoId;
		promo_url = api.promo[id].promoUrl;

		StartCoroutine(showNotifLate());
	}

	IEnumerator showNotifLate()
	{
		// Waits 0.1 seconds before building the dialog.
		yield return new WaitForSeconds(0.1f);
		this.checkUIRoot();
		this.uirootMmusia.DisplayPromoDialog();
	}



	/// <summary>
	/// Runs after each parsed reply. Promos are considered only from the second launch on, and at
	/// most one dialog is shown per run, with slot 1 checked first.
	/// </summary>
	void onApiLoaded()
	{
		if ( reset_prefs )
		{
			// Cleared before resetting, so later replies in the same session keep their counters.
			reset_prefs = false;
			this.resetALL();
		}

		if (api.HasNewNews == 1 && this.notifAllowed )
		{
		}
		if (api.HasNewUpdates == 1 && this.notifAllowed )
		{
		}
		
		if ( this.notifAllowed == true && this.getlaunchCount() > 1 )
		{
			bool shown = false;
			// Slot 1 is handled whenever its id is new, without the every-third-run limit. If its
			// package is already installed, the id is recorded without showing, so it is not
			// checked again. Showing it also clears the stored ids of slots 2 and 3 so they can
			// show again.
			if (api.promo[0].promoId > 0 && api.promo[0].promoId != this.getLatestPromoIDPref1() ) 
			{
				if ( mmusia.isPackageNameInDevice(api.promo[0].promoPName) == false )
				{
					this.resetPromoCount();
					shown = true;
					notifPromoDialogThread(1);
					this.setLatestPromoIDPref1(api.promo[0].promoId);
					this.setLatestPromoIDPref2(0); // reset des autres au cas où
					this.setLatestPromoIDPref3(0); // reset des autres au cas où
				}
				else
				{
					this.resetPromoCount();
					this.setLatestPromoIDPref1(api.promo[0].promoId);
					shown = false;
				}
			}
			
			
			// Example: after a slot is handled, the count is reset to 0 and then incremented to 1.
			// Runs with counts 1 and 2 skip slots 2 and 3, and the run with count 3 may show one.
			if (api.promo[1].promoId > 0 && shown == false && 
			    this.getPromoCount() % 3 == 0 && api.promo[1].promoId != this.getLatestPromoIDPref2() ) 
			{
				if ( mmusia.isPackageNameInDevice(api.promo[1].promoPName) == false )
				{
					this.resetPromoCount();
					shown = true;
					notifPromoDialogThread(2);
					this.setLatestPromoIDPref2(api.promo[1].promoId);
				}
				else
				{
					this.resetPromoCount();
					this.setLatestPromoIDPref2(api.promo[1].promoId);
					shown = false;
				}
				
			}
			
			if (api.promo[2].promoId > 0 && shown == false && 
			    this.getPromoCount() % 3 == 0 && api.promo[2].promoId != this.getLatestPromoIDPref3() ) 
			{
				if ( mmusia.isPackageNameInDevice(api.promo[2].promoPName) == false )
				{
					this.resetPromoCount();
					shown = true;
					notifPromoDialogThread(3);
					this.setLatestPromoIDPref3(api.promo[2].promoId);
				}
				else
				{
					this.resetPromoCount();
					this.setLatestPromoIDPref3(api.promo[2].promoId);
					shown = false;
				}
			}
			
			// Incremented on every run that passes the launch check, after any reset above.
			this.promoCountIncrement();
		}
	}

	IEnumerator ignoreResponse(WWW www)
	{
		// Only waits for the request to finish; the click reports do not read the reply.
		yield return www;
	}

	public void DialogDownload()
	{
		// Opens the promo chosen in notifPromoDialogThread and reports it with the stored
		// promo_id.
		Application.OpenURL(promo_url);

		WWWForm p = new WWWForm();
		p.AddField("di", getDeviceID());
		p.AddField("prid" , promo_id);
		p.AddField("pn" , getAppPackageName());
		p.AddField("a" , "clickpromo");
		p.AddField("dlg" , "1");

		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Accept-Encoding", "gzip, deflate");
		
		WWW www = new WWW(apiUrl, p.data, headers);
		StartCoroutine(ignoreResponse(www));
	}

	public void moreGamesDownload(MMUSIAMoreGameItem ns)
	{
		Application.OpenURL(ns.url);

		WWWForm p = new WWWForm();
		p.AddField("di", getDeviceID());
		p.AddField("pn" , getAppPackageName());
		p.AddField("pn2" , ns.pname);
		p.AddField("a" , "moregame");
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Accept-Encoding", "gzip, deflate");
		
		WWW www = new WWW(apiUrl, p.data, headers);
		StartCoroutine(ignoreResponse(www));
	}

	public void newsDownload(MMUSIANewsItem ns)
	{
		int NewsID = ns.id;
		Application.OpenURL(ns.url);
		
		WWWForm p = new WWWForm();
		p.AddField("di", getDeviceID());
		p.AddField("nid" , NewsID );
		p.AddField("a" , "click");
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Accept-Encoding", "gzip, deflate");
		
		WWW www = new WWW(apiUrl, p.data, headers);
		StartCoroutine(ignoreResponse(www));
	}

	public class PromoInfo
	{
		public string title;
		public string description;
		public string iconUrl;
	}

	int promo_id = 0;
	string promo_url = string.Empty;

	public PromoInfo promoInfo;

	public void onClickAppofDay()
	{
		string url = api.appodayUrl;
		// Returns without reporting when the app-of-the-day url is empty; otherwise the report is
		// sent before the url opens.
		if(string.IsNullOrEmpty(url))return;
		
		WWWForm p = new WWWForm();
		p.AddField("di", getDeviceID());
		p.AddField("aodid" , api.appodayId);
		p.AddField("pn" , getAppPackageName());
		p.AddField("a" , "appoday");
		
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Accept-Encoding", "gzip, deflate");
		
		WWW www = new WWW(apiUrl, p.data, headers);
		StartCoroutine(ignoreResponse(www));
		
		Application.OpenURL(url);
	}

}
