// Stand-in for the Unity engine: Resources (loading from the folder Engine.ResourcesPath), the
// asset types (TextAsset; art loads as a blank placeholder) and AssetBundle (read from a zip).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Turns a path into a lower-case key and returns Engine's cached asset when it fits the asked
	/// type. Otherwise it walks the folders case-insensitively and builds an asset from the first
	/// matching file of that type, then caches it.
	/// </summary>
	public static class Resources
	{
		internal static string Key(string path)
		{
			return path.Replace('\\', '/').Trim('/').ToLowerInvariant();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// Paths are relative to the Resources folder, without extension, in any letter case.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = Key(path);
			Dictionary<string, Object> cache = Engine.ResourceCache;
			Object asset;
			if (cache.TryGetValue(key, out asset) && asset != null && systemTypeInstance.IsInstanceOfType(asset))
				return asset;
			foreach (string file in FindFiles(key))
			{
				asset = FromBytes(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), () => File.ReadAllBytes(file));
				if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
				{
					cache[key] = asset;
					return asset;
				}
			}
			return null;
		}

		static IEnumerable<string> FindFiles(string key)
		{
			string dir = Engine.ResourcesPath;
			string[] parts = key.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir))
					yield break;
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
						next = d;
				if (next == null)
					yield break;
				dir = next;
			}
			if (!Directory.Exists(dir))
				yield break;
			string[] files = Directory.GetFiles(dir);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
				if (string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase))
					yield return f;
		}

		// An asset from a file's bytes: text for text files; a blank object of the right type for art.
		internal static Object FromBytes(string name, string extension, Func<byte[]> read)
		{
			Object asset;
			switch (extension.ToLowerInvariant())
			{
				case ".txt": case ".xml": case ".json": case ".bytes": case ".csv": case ".html": case ".htm": case ".yaml": case ".fnt":
					asset = new TextAsset(read());
					break;
				case ".prefab":
					asset = new GameObject(name, true);
					break;
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": case ".bmp": case ".gif":
					asset = new Texture2D(read());
					break;
				case ".wav": case ".mp3": case ".ogg":
					// Audio and animation clips are not decoded, so their length stays 0. A played
					// non-looping state therefore stops counting as playing at once.
					asset = new AudioClip();
					break;
				case ".anim":
					asset = new AnimationClip();
					break;
				case ".mat":
					asset = new Material((Shader)null);
					break;
				case ".ttf": case ".otf":
					asset = new Font();
					break;
				case ".meta":
					return null;
				default:
					asset = new Object();
					break;
			}
			asset.name = name;
			return asset;
		}

		/// <summary>
		/// Does nothing here, where Unity releases the asset's loaded data.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op._isDone = true;
			return op;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] _bytes;

		internal TextAsset(byte[] bytes) { _bytes = bytes; }

		public byte[] bytes { get { return _bytes; } }

		// UTF-8, without a byte-order mark.
		public string text
		{
			get
			{
				string s = new UTF8Encoding(false).GetString(_bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	// Pixels are not decoded: the size comes from a PNG header, and EncodeToPNG gives back the
	// bytes it was made from.
	public class Texture2D : Texture
	{
		readonly byte[] _data;

		internal Texture2D(byte[] data)
		{
			_data = data ?? new byte[0];
			// Only a PNG gives a size. Any other image stays 0 by 0, where Unity would decode it.
			if (_data.Length >= 24 && _data[1] == 'P' && _data[2] == 'N' && _data[3] == 'G')
			{
				width = (_data[16] << 24) | (_data[17] << 16) | (_data[18] << 8) | _data[19];
				height = (_data[20] << 24) | (_data[21] << 16) | (_data[22] << 8) | _data[23];
			}
		}

		public byte[] EncodeToPNG() { return _data; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class Font : Object
	{
	}

	// Holds the assets of a zip archive (the stand-in's bundle format), loaded as Resources loads files.
	public class AssetBundle : Object
	{
		readonly List<Object> _all = new List<Object>();

		internal AssetBundle(byte[] data)
		{
			if (data == null || data.Length < 4 || data[0] != 'P' || data[1] != 'K')
				return;
			using (ZipArchive zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
				foreach (ZipArchiveEntry entry in zip.Entries)
				{
					if (entry.Name.Length == 0)
						continue;
					ZipArchiveEntry e = entry;
					Object asset = Resources.FromBytes(Path.GetFileNameWithoutExtension(e.Name), Path.GetExtension(e.Name), () =>
					{
						using (Stream s = e.Open())
						using (MemoryStream m = new MemoryStream())
						{
							s.CopyTo(m);
							return m.ToArray();
						}
					});
					if (asset != null)
						_all.Add(asset);
				}
		}

		public Object Load(string name, Type type)
		{
			foreach (Object asset in _all)
				if (string.Equals(asset.name, name, StringComparison.OrdinalIgnoreCase) && type.IsInstanceOfType(asset))
					return asset;
			return null;
		}

		public Object[] LoadAll()
		{
			return _all.ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (Object asset in _all)
					asset._destroyed = true;
			_destroyed = true;
		}
	}
}
