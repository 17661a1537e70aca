/*
 * Canvas root that builds the news list, the more-games list and the promo dialog under Panel from
 * mmusia.Instance.api. Each display call first clears Panel, then instantiates a container and one
 * item per entry. Update rescales the canvas whenever the screen size changes.
 */
using UnityEngine;
using System.IO;

public class UIRootMMUSIABase : MonoBehaviour {
	public Camera CameraRoot;

	public RectTransform Anchor;
	public RectTransform Panel;

	public GameObject MMUSIAPromoDialog;
	public GameObject MMUSIAMoreGames;
	public GameObject MMUSIANews;


	public GameObject moreGamesPrefab;
	public GameObject newsPrefab;

	string ScreenWidthStr = string.Empty;

	void Update()
	{
		// The size key joins width and height, so 1080 by 1920 gives "10801920"; an empty key
		// forces the layout pass on the next frame.
		if ( this.ScreenWidthStr == string.Empty || this.ScreenWidthStr != Screen.width.ToString()+Screen.height.ToString() ) // screen size changed
		{
			this.ScreenWidthStr = Screen.width.ToString()+Screen.height.ToString();
			// A landscape screen gets a 480x960 reference resolution and a portrait one gets
			// 960x480, both with Expand matching.
			if ( Screen.width > Screen.height )
				this.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(480,960);
			else
				this.GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(960,480);

			this.GetComponent<UnityEngine.UI.CanvasScaler>().screenMatchMode =  UnityEngine.UI.CanvasScaler.ScreenMatchMode.Expand;

			this.BroadcastMsgMMUSIA("MMUSIA_ResizeMeImFamous");
			
		}
	}
	

	public void BroadcastMsgMMUSIA(string msg)
	{
		BroadcastMessage(msg,SendMessageOptions.DontRequireReceiver);
	}

	public void DisplayMoreGames()
	{
		this.clean();
		this.checkUIRoot();
		
		MMUSIAMoreGamesBase moreGames = Instantiate(this.MMUSIAMoreGames).GetComponent<MMUSIAMoreGamesBase>();
		moreGames.transform.SetParent(Panel);
		moreGames.name = "MMUSIAMoreGames";

		// The loading indicator stays when the list is empty.
		if ( mmusia.Instance.api.moregames.Count > 0 ) Destroy(moreGames.LoadingObj);

		// Clearing the key makes the next Update redo the layout and send the resize message to
		// the new panel.
		this.ScreenWidthStr = string.Empty;

		Vector3 np = Vector3.zero;
		foreach ( ItemMoreGames im in mmusia.Instance.api.moregames ) 
		{
			GameObject go = Instantiate(this.moreGamesPrefab);
			go.transform.SetParent(moreGames.PanelItems);
			go.transform.localPosition = np;

			MMUSIAMoreGameItem ns = (go.GetComponent<MMUSIAMoreGameItem>());
			ns.title.text = im.title;
			ns.pname = im.pname;
			ns.descr.text = im.free == 0 ? string.Empty : "FREE";
			ns.url = im.urlMarket;
			MMUSIAImgCacheManager.Instance.getImage(im.urlImg,ns.icone);

			// Items stack downward 100 units apart: the first at 0, the next at -100, and so on.
			np += Vector3.down * 100;
		}

		mmusia.Instance.broadcastOpenList();
	}

	public void DisplayNews()
	{
		this.clean();
		this.checkUIRoot();

		MMUSIANewsBase news = Instantiate(this.MMUSIANews).GetComponent<MMUSIANewsBase>();
		news.transform.SetParent(Panel);
		news.name = "MMUSIANews";

		if ( mmusia.Instance.api.news.Count > 0 ) Destroy(news.LoadingObj);

		this.ScreenWidthStr = string.Empty;

		Vector3 np = Vector3.zero;
		foreach ( ItemNews i in mmusia.Instance.api.news ) 
		{
			GameObject go = Instantiate(this.newsPrefab);
			go.transform.SetParent(news.PanelItems);
			go.transform.localPosition = np;

			MMUSIANewsItem ns = (go.GetComponent<MMUSIANewsItem>());
			ns.title.text = i.NewsTitle;
			ns.descr.text = i.NewsDesc;
			ns.id = i.NewsID;
			ns.url = i.NewsUrlLink;
			// A news item without its own link falls back to the market url.
			if ( ns.url == string.Empty ) ns.url = i.NewsUrlMarket;
			MMUSIAImgCacheManager.Instance.getImage(i.imgUrl,ns.icone);

			np += Vector3.down * 100;
		}

		mmusia.Instance.broadcastOpenList();
	}

	public void DisplayPromoDialog()
	{
		this.clean();
		this.checkUIRoot();

		MMUSIAPromoDialogBase dialog = Instantiate(this.MMUSIAPromoDialog).GetComponent<MMUSIAPromoDialogBase>();
		dialog.transform.SetParent(Panel);
		dialog.name = "MMUSIAPromoDialog";

		this.ScreenWidthStr = string.Empty;
		dialog.setDialogDisplay();
		dialog.PanelUI = this.Panel;
		mmusia.Instance.broadcastOpenList();
	}

	public void checkUIRoot()
	{
		if ( mmusia.Instance.uirootMmusia == null )
		{
			mmusia.Instance.loadUIRoot();
		}
	}

	/// <summary>
	/// Destroys every child of Panel and clears mmusia's loaded flags, so showNews and
	/// showMoreGames can build again; it does nothing while mmusia has no UI root.
	/// </summary>
	public void clean()
	{
		if ( mmusia.Instance.uirootMmusia == null )
		{
			return;
		}

		// Destroy is deferred to the end of the frame, so the children stay in place and indexing
		// up to the original count reaches each one.
		int max = Panel.transform.childCount;
		for ( int i = 0; i < max; i++ ) 
		{
			Destroy(Panel.transform.GetChild(i).gameObject);
		}
		mmusia.Instance.moreGamesLoaded = false;
		mmusia.Instance.newsLoaded = false;
	}

}
