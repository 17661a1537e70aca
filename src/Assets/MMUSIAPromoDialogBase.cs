using UnityEngine;
using UnityEngine.UI;

public class MMUSIAPromoDialogBase : MonoBehaviour {

	public Text title;
	public Text descr;
	public RawImage icone;

	public RectTransform PanelUI;

	// shows the promo that mmusia chose
	public void setDialogDisplay()
	{
		// Reads promoInfo, which notifPromoDialogThread fills before starting the delayed display.
		mmusia.PromoInfo info = mmusia.Instance.promoInfo;
		title.text = info.title;
		descr.text = info.description;
		MMUSIAImgCacheManager.Instance.getImage(info.iconUrl, icone);
	}

	// the dialog's download button
	public void Download()
	{
		mmusia.Instance.DialogDownload();
	}
}
