// Stand-in for the Unity engine: WWW and WWWForm, fetching http(s) and file:// URLs for real in the
// background (System.Net.Http), and Caching (no download cache is kept).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient _http = new HttpClient();

		readonly string _url;
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		volatile bool _isDone;
		byte[] _bytes = new byte[0];
		string _error;
		AssetBundle _assetBundle;
		Texture2D _texture;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			_url = url;
			Task.Run(() => Fetch(form == null ? null : form.data));
		}

		/// <summary>
		/// The version is ignored and nothing is cached, so each call downloads anew, unlike Unity,
		/// which keeps the download in its cache under that version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		async Task Fetch(byte[] postData)
		{
			try
			{
				Uri uri = new Uri(_url);
				if (uri.IsFile)
					_bytes = File.ReadAllBytes(uri.LocalPath);
				else
				{
					HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
					}
					using (HttpResponseMessage response = await _http.SendAsync(request, _cancel.Token))
					{
						_bytes = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode)
							_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				_error = e is AggregateException && e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			_isDone = true;
		}

		public string url { get { return _url; } }
		public bool isDone { get { return _isDone; } }
		/// <summary>
		/// Progress jumps from 0 to 1 when the fetch ends, unlike Unity, which reports the fraction
		/// downloaded so far.
		/// </summary>
		public float progress { get { return _isDone ? 1f : 0f; } }
		public string error { get { return _isDone ? _error : null; } }
		public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }
		public string text { get { return _isDone ? Encoding.UTF8.GetString(_bytes) : ""; } }

		public Texture2D texture
		{
			get
			{
				if (_texture == null && _isDone)
					_texture = new Texture2D(_bytes);
				return _texture;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (_assetBundle == null && _isDone && _error == null)
					_assetBundle = new AssetBundle(_bytes);
				return _assetBundle;
			}
		}

		public void Dispose()
		{
			_cancel.Cancel();
		}
	}

	public sealed class WWWForm
	{
		readonly StringBuilder _fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (_fields.Length > 0)
				_fields.Append('&');
			_fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		public byte[] data { get { return Encoding.UTF8.GetBytes(_fields.ToString()); } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }

		public static bool CleanCache() { return true; }
	}
}
