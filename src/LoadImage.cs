/*
 * Loads an image into the UITexture behind a DownloadTexture added to this object, sized to a
 * requested width and height. SetTexture adds the DownloadTexture once and starts
 * GetDownLoadTexture. That coroutine reads from the local path given by TownLobbyUI.GetPath when a
 * file already exists there, and from the url otherwise. While a load runs, it raises
 * JapanDrawUI's loadingCount and sets isLoading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadImage : MonoBehaviour
{
	DownloadTexture _dlTexture;
	public string _url = "";
	public string path = "";
	public int id;
	public void SetTexture(string url,Vector2 size,int id = 0)
	{
		if(_dlTexture == null)
		{
			_dlTexture = gameObject.AddComponent<DownloadTexture> ();
		}
		// Each call starts its own coroutine; the url check inside it drops repeats.
		StartCoroutine( GetDownLoadTexture (url,size,id));
	}

	void DefaultPic ()
	{

	}
	
	IEnumerator GetDownLoadTexture(string url,Vector2 size,int id = 0)
	{
		// The same url as the last request is ignored, so repeated calls do not reload or bump the
		// loading count twice. A failed request clears _url so it can be retried.
		if(url.Equals(_url))
		{
			yield break;
		}
		// loadingCount is decremented on every exit after this point.
		JapanDrawUI.Instance.loadingCount++;
		JapanDrawUI.Instance.isLoading = true;
		_url = url;
		_dlTexture.url = url;
		path = TownLobbyUI.Instance.GetPath (url,id);
		// Makes sure the JapanDraw folder under persistentDataPath exists.
		if (!System.IO.Directory.Exists(Application.persistentDataPath + "/JapanDraw/"))
		{
			System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/JapanDraw/");
		}
		if (System.IO.File.Exists (path)) 
		{
			url = "file:///" + path;	
		}
		WWW www = new WWW(url);
		yield return www;
		
		if(!string.IsNullOrEmpty(www.error))
		{
			DefaultPic ();
			www.Dispose();
			_url = "";
			JapanDrawUI.Instance.loadingCount--;
			yield break;
		}
				
		Texture2D	mTex        = null;
		mTex = www.texture;
		
		if(mTex != null)
		{
			if(_dlTexture == null)
			{
				www.Dispose();
				JapanDrawUI.Instance.loadingCount--;
				yield break;
			}
			UITexture	uiTexture;
			if(_dlTexture.UITexture == null)
			{
				uiTexture = _dlTexture.gameObject.GetComponent<UITexture>();
			}
			else
			{
				uiTexture = _dlTexture.UITexture;

			}

			Material	        mMat        = null;
			// Creates a material with the Unlit/Transparent Colored shader when the texture has
			// none.
			if(uiTexture.material == null) {
				Shader	shader = Shader.Find("Unlit/Transparent Colored");
				mMat = new Material(shader);
				uiTexture.material = mMat;
			} else {
				mMat = uiTexture.material;
			}
			
			// Destroys the previous main texture before the new one is set, so reloads do not
			// leave old textures alive.
			if(uiTexture.material.mainTexture != null) {
				Destroy(uiTexture.material.mainTexture);
				uiTexture.material.mainTexture = null;
			}

			uiTexture.material.mainTexture = mTex;
			uiTexture.MakePixelPerfect();
			_dlTexture.transform.localScale = new Vector3(1,1,1);
			_dlTexture.mMat = mMat;
			_dlTexture.mTex = mTex;
			uiTexture.mainTexture = mTex;
			// Width and height from size override the native size set by MakePixelPerfect; for
			// example, size (256, 128) gives a 256 by 128 texture.
			uiTexture.width = (int)size.x;
			uiTexture.height = (int)size.y;
		}
		
		www.Dispose ();
		JapanDrawUI.Instance.loadingCount--;
		yield break;
	}
}
