/*
 * Holds one cross-promotion ad, made of a target url and a sprite built from an image downloaded
 * from imageUrl. isAvailable starts false and turns true only after DownloadImage creates a
 * non-null sprite. OnTouched returns the url only in that state and an empty string otherwise. The
 * download calls its callback whether it succeeded or failed, so callers must check isAvailable
 * themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AlbeTix.CrossPromotion
{

    public class CrossPromotionAd
{
	private Sprite _image;
	private string _url;
	private string _imageUrl;
	private bool _available;
	
	public delegate void ImageDownloadDelegate();
	
	public CrossPromotionAd ( string url, string imageUrl ) {
		
		_image = null; 
		_url = url;
		_imageUrl = imageUrl;
		_available = false;
	}
	
	public Sprite sprite {
		get { return _image; }
		set { _image = value; }
	}
	
	public string url {
		get { return _url; }
		set { _url = value; }
	}

	public bool isAvailable {
		get { return IsAvailable(); }
	}

	public bool isShowed { get; set; }

	public AdType adType { get; set; }

	/// <summary>
	/// The same download for a callback that takes the ad.
	/// </summary>
	public IEnumerator DownloadImage( Action<CrossPromotionAd> callback) {

		// Wraps the callback so that it receives this ad once the download ends.
		return DownloadImage(delegate () { callback(this); });
	}

	public IEnumerator DownloadImage( CrossPromotionAd.ImageDownloadDelegate callback) {

		Debug.Log("IxviRo image download starting from " + _imageUrl + " ...");

		WWW www = new WWW(_imageUrl);
		
		yield return www;
		
		if(www.error == null)  {


			Debug.Log ("IxviRo image download finished");
				
			try {
				// The pivot is at the centre and there are 56 pixels per world unit. For example,
				// a 112-pixel-wide image spans 2 units.
				_image = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.one * 0.5f, 56);

				Debug.Log ("IxviRo image creation");
					
				if (_image != null) {
                    _available = true;						
				}
			}
			catch (Exception ex) {
				// A thrown exception is only logged. _available stays false, and the callback
				// below still runs.
				Debug.Log("IxviRo image download error: " + ex.ToString()); 
			}
				
            if (_available) 
			Debug.Log ("IxviRo image download correctly done");
		} 
		else  {

			Debug.Log ("IxviRo image download error");
		}

		if (callback != null) {
			callback ();
		}
		
	}

	public string OnTouched() {

		if (IsAvailable()) {

			return _url;

		}

		return string.Empty;
	}
	
	public bool IsAvailable() {
  
		return ( _available);
	}
}
}
