/*
 * List button that shows an icon and a label and, when clicked with a non-empty url, opens that
 * url and reports its item to MagmaIntroScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using RenriVan;

public class IntroScreenButton : MonoBehaviour {

	public Text label;
	public RawImage _text;
	public string urlClick = string.Empty;
	public string pname = string.Empty;

	public MagmaIntroScreen.preHome.preHomeItem itemFromApi;

	public void Clicked()
	{
		Debug.Log("click ! ");
		if ( urlClick != string.Empty )
		{
			Application.OpenURL(urlClick);
			MagmaIntroScreen.Instance.preHomeClick(itemFromApi);
		}
	}

	public void cleanImageAndLabelInList()
	{
		label.text = string.Empty;
		urlClick = string.Empty;
		_text.texture = null;
	}

	public void setImageAndLabelInList(byte[] b,string text,string urlMarket)
	{
		
		label.text = text;
		
		if ( b != null )
		{
			// LoadImage resizes the texture to the decoded image, so 75x75 is only the starting
			// size; when b is null the previous texture stays.
			Texture2D myTexture = new Texture2D(75,75,TextureFormat.ARGB32,false);
			myTexture.LoadImage(b);
			_text.texture = myTexture; 
			_text.color = Color.white;
		}
		
		urlClick = urlMarket;
	}
}
