using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads one picture into a DownloadTexture on the same object, reading a cached local file instead
/// of the network once that file exists.
/// </summary>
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
			UITexture	ut;
			if(_dlTexture.UITexture == null)
			{
				ut = _dlTexture.gameObject.GetComponent<UITexture>();
			}
			else
			{
				ut = _dlTexture.UITexture;

			}

			Material	        mMat        = null;
			if(ut.material == null) {
				Shader	shader = Shader.Find("Unlit/Transparent Colored");
				mMat = new Material(shader);
				ut.material = mMat;
			} else {
				mMat = ut.material;
			}
			
			// The previous texture is destroyed before replacing it, so each reload does not leak
			// the old one.
			if(ut.material.mainTexture != null) {
				Destroy(ut.material.mainTexture);
				ut.material.mainTexture = null;
			}

			ut.material.mainTexture = mTex;
			ut.MakePixelPerfect();
			_dlTexture.transform.localScale = new Vector3(1,1,1);
			_dlTexture.mMat = mMat;
			_dlTexture.mTex = mTex;
			ut.mainTexture = mTex;
			// Size is applied after MakePixelPerfect, so the given size wins over the texture's
			// own pixel size.
			ut.width = (int)size.x;
			ut.height = (int)size.y;
		}
		
		www.Dispose ();
		JapanDrawUI.Instance.loadingCount--;
		yield break;
	}
}
