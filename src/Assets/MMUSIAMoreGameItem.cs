/*
 * Holds an item's texts, icon, package name and url; its click hands the whole item to mmusia.
 */
using UnityEngine;
using UnityEngine.UI;

public class MMUSIAMoreGameItem : MonoBehaviour {

	public Text title;
	public Text descr;
	public RawImage icone;
	public string pname;
	public string url;

	// the item's button
	public void Clicked()
	{
		mmusia.Instance.moreGamesDownload(this);
	}
}
