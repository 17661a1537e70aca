/*
 * Fetches an image by URL and hands it to a callback or a RawImage. It reads a copy kept in the
 * persistent data folder when one exists; otherwise it downloads the image and writes the bytes
 * there first. The Instance getter creates an object that survives scene loads to run the
 * coroutines, so callers need no MonoBehaviour of their own.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class MMUSIAImgCacheManager : MonoBehaviour {

	static MMUSIAImgCacheManager instance = null;

	public static MMUSIAImgCacheManager Instance
	{
		get
		{
			if ( instance == null )
			{
				GameObject go = new GameObject("MMUSIAImgCacheManager");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<MMUSIAImgCacheManager>();
			}
			return instance;
		}
	}

	public void getImage(string url, Action<Texture> onLoaded)
	{
		StartCoroutine(loadImage(url, onLoaded));
	}

	public void getImage(string url, RawImage img)
	{
		getImage(url, (t) => { if ( img != null ) img.texture = t; });
	}

	// the kept file of an url: its name made from the url's hash
	static string cachePath(string url)
	{
		byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(url));
		return Application.persistentDataPath + "/mmusiaimg_" + BitConverter.ToString(hash).Replace("-", string.Empty);
	}

	IEnumerator loadImage(string url, Action<Texture> onLoaded)
	{
		string path = cachePath(url);
		byte[] bytes;
		if ( File.Exists(path) )
		{
			bytes = File.ReadAllBytes(path);
		}
		else
		{
			WWW www = new WWW(url);
			yield return www;
			// A failed download stops here without calling onLoaded, so the target keeps its old
			// texture and nothing is written to the cache.
			if ( www.error != null ) yield break;
			bytes = www.bytes;
			File.WriteAllBytes(path, bytes);
		}

		Texture2D tex = new Texture2D(2,2,TextureFormat.ARGB32,false);
		tex.LoadImage(bytes);
		onLoaded(tex);
	}
}
