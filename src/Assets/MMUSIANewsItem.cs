/*
 * Holds a news item's texts, icon, id and url; its click hands the whole item to mmusia.
 */
using UnityEngine;
using UnityEngine.UI;

public class MMUSIANewsItem : MonoBehaviour {

	public Text title;
	public Text descr;
	public RawImage icone;
	public int id;
	public string url;

	// the item's button
	public void Clicked()
	{
		mmusia.Instance.newsDownload(this);
	}
}
