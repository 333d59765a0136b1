/*
 * Downloads an image from a URL and applies it either as a material's main texture or as a UI
 * Image sprite, running the request as a coroutine on the CommonMono host. Both loaders first look
 * up a shared URL-keyed texture dictionary, which only ToUIImage fills.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class DownloadImage
{
	public static Dictionary<string,Texture2D> downloadedImages = new Dictionary<string, Texture2D> ();

	public class ToMaterial
	{
		public Texture2D tex = new Texture2D (1, 1);
		public Material _mat;

		public ToMaterial (string url, Material mat)
		{
			_mat = mat;
			if (downloadedImages.ContainsKey (url)) {
				tex = downloadedImages [url];
				Load ();
			} else
				CommonMono.instance.StartCoroutine (Loading (url));
		}

		IEnumerator Loading (string url)
		{
			WWW req = new WWW (url);
			yield return req;
			if (string.IsNullOrEmpty (req.error)) {
				req.LoadImageIntoTexture (tex);
				Load ();
			}
		}

		void Load ()
		{
			_mat.mainTexture = tex;
		}
	}

	public class ToUIImage
	{
		public Texture2D tex = new Texture2D (1, 1);
		Image uiImg;

		public ToUIImage (string _url, Image _uiImg)
		{
			uiImg = _uiImg;
			if (downloadedImages.ContainsKey (_url)) {
				tex = downloadedImages [_url];
				Load ();
			} else
				CommonMono.instance.StartCoroutine (Loading (_url));
		}

		IEnumerator Loading (string url)
		{
			WWW req = new WWW (url);
			yield return req;
			if (string.IsNullOrEmpty (req.error)) {
				req.LoadImageIntoTexture (tex);
				// More than 20 entries clears the whole cache before the new one is added, so it
				// peaks at 21 textures.
				if (downloadedImages.Count > 20) {
					downloadedImages.Clear ();
				}
				downloadedImages [url] = tex;
				Load ();
			}
		}

		void Load ()
		{
			uiImg.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
			// A disabled Image is switched on once the sprite is set.
			if (!uiImg.enabled) {
				uiImg.enabled = true;
			}
		}
	}
}
