/*
 * Downloads an image from a URL and shows it on the UITexture of a DownloadTexture component added
 * to the same object. SetTexture adds that component once and starts a coroutine for each request.
 * The coroutine ignores a URL equal to the last one requested, fetches it with WWW, and on success
 * swaps the material's main texture and sizes the widget. Failed downloads call DefaultPic, which
 * does nothing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 다운로드 완료되면 스프라이트를 셋팅해준다
/// </summary>
public class DownloadSprite : MonoBehaviour 
{
	//텍스쳐를 셋팅해준다
	private DownloadTexture _dlTexture;
	//url이 중복이면 처리 안함
	private string _url = string.Empty;

	public void SetTexture(string url, Vector2 size)
	{
		if (_dlTexture == null)
		{
			_dlTexture = gameObject.AddComponent<DownloadTexture>();
		}

		StartCoroutine(GetDownLoadTexture(url, size));
	}

	/// <summary>
	/// 다운로드 실패 시 호출된다
	/// </summary>
	private void DefaultPic()
	{
	}

	/// <summary>
	/// 텍스쳐를 다운로드해서 셋팅한다
	/// </summary>
	/// <param name='url'>
	/// Url.
	/// </param>
	private IEnumerator GetDownLoadTexture(string url, Vector2 size)
	{
		if(url.Equals(_url))
		{
			yield break;
		}

		// _url is stored before the download finishes, so a repeated request during the download
		// is skipped, and so is a retry of a failed URL.
		_url = url;
		_dlTexture.url = url;
		WWW www = new WWW(url);
		yield return www;
		
		if (www.error != null && www.error.Length > 0)
		{
			DefaultPic();
			www.Dispose();
			yield break;
		}
		
		Texture2D mTex = www.texture;
		if (mTex != null)
		{
			if (_dlTexture == null)
			{
				www.Dispose();
				yield break;
			}

			UITexture ut;
			if(_dlTexture.UITexture == null)
			{
				ut = _dlTexture.gameObject.GetComponent<UITexture>();
			}
			else
			{
				ut = _dlTexture.UITexture;
			}
			
			Material mMat;
			if(ut.material == null)
			{
				Shader shader = Shader.Find("Unlit/Transparent Colored");
				mMat = new Material(shader);
				ut.material = mMat;
			}
			else
			{
				mMat = ut.material;
			}
			
			if(ut.material.mainTexture != null)
			{
				// The previous texture is destroyed before it is replaced.
				Destroy(ut.material.mainTexture);
				ut.material.mainTexture = null;
			}
			
			ut.material.mainTexture = mTex;
			ut.MakePixelPerfect();
			_dlTexture.transform.localScale = new Vector3(1f, 1f, 1f); 
			
			_dlTexture.mMat = mMat;
			_dlTexture.mTex = mTex;

			ut.mainTexture = mTex;
			// These follow MakePixelPerfect, so the given size overrides the size it set.
			ut.width = (int)size.x;
			ut.height = (int)size.y;
		}
		
		www.Dispose();
		
		yield break;
	}
}
