// Stand-in for the Unity engine: Time, Debug (printing to the console), Application (paths, level
// loading, quit), Screen, SystemInfo, QualitySettings and Handheld.
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Time
	{
		internal static int _frameCount;
		// Clocks are summed in double so that long runs do not drift.
		internal static double _time, _unscaledTime, _fixedTime, _levelLoadTime;
		internal static float _deltaTime, _unscaledDeltaTime;
		internal static float _timeScale = 1f;

		internal static void ResetClock()
		{
			_frameCount = 0;
			_time = _unscaledTime = _fixedTime = _levelLoadTime = 0.0;
			_deltaTime = _unscaledDeltaTime = 0f;
			_timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}

		public static float time { get { return (float)_time; } }
		public static float deltaTime { get { return _deltaTime; } }
		public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
		public static float timeSinceLevelLoad { get { return (float)(_time - _levelLoadTime); } }
		public static float fixedDeltaTime = 0.02f;

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}

		// Real seconds since start-up; never behind the frames' own clock, so that frames run
		// faster than real time still see their time pass.
		public static float realtimeSinceStartup
		{
			get { return (float)Math.Max(Engine.RealSeconds, _unscaledTime); }
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		static void Write(LogType type, string text)
		{
			if (type == LogType.Log)
				Console.Out.WriteLine(text);
			else
				Console.Error.WriteLine((type == LogType.Warning ? "Warning: " : "Error: ") + text);
			Engine.Log(type, text);
		}

		public static void Log(object message) { Write(LogType.Log, Text(message)); }
		/// <summary>
		/// The context object is ignored here; in the Unity editor it is the object highlighted
		/// when the logged message is selected.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, Text(message)); }
		public static void LogWarning(object message) { Write(LogType.Warning, Text(message)); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, Text(message)); }
		public static void LogError(object message) { Write(LogType.Error, Text(message)); }
		public static void LogError(object message, Object context) { Write(LogType.Error, Text(message)); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString()); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception.ToString()); }
	}

	public enum SystemLanguage
	{
		Chinese, English, French, German, Japanese, Korean, Portuguese, Russian, Spanish, Thai, Vietnamese,
		ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		internal static string _loadedLevelName = "";
		internal static int _loadedLevel;

		public static int targetFrameRate = -1;

		/// <summary>
		/// Always true here; Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath
		{
			get
			{
				System.IO.Directory.CreateDirectory(Engine.PersistentDataPath);
				return Engine.PersistentDataPath;
			}
		}

		public static string dataPath { get { return Engine.DataPath; } }
		public static string loadedLevelName { get { return _loadedLevelName; } }
		public static int loadedLevel { get { return _loadedLevel; } }

		// The device's language, from the culture the process runs in.
		public static SystemLanguage systemLanguage
		{
			get
			{
				switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
				{
					case "ko": return SystemLanguage.Korean;
					case "ja": return SystemLanguage.Japanese;
					case "zh": return SystemLanguage.Chinese;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "es": return SystemLanguage.Spanish;
					case "ru": return SystemLanguage.Russian;
					case "pt": return SystemLanguage.Portuguese;
					case "th": return SystemLanguage.Thai;
					case "vi": return SystemLanguage.Vietnamese;
					default: return SystemLanguage.English;
				}
			}
		}

		// No scene files: the objects not kept are destroyed at the end of the frame and the host
		// builds the level (Engine.LevelLoaded).
		public static void LoadLevel(string name)
		{
			Engine.RequestLevel(name);
		}

		public static void LoadLevel(int index)
		{
			Engine.RequestLevel(index >= 0 && index < Engine.LevelNames.Count ? Engine.LevelNames[index] : index.ToString());
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return Engine.RequestLevel(name);
		}

		public static void Quit()
		{
			Engine.QuitRequested = true;
		}

		// No browser is opened.
		public static void OpenURL(string url)
		{
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, whatever the window; Unity reports the real screen size, so
		/// any code comparing height with width here always sees landscape.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout = -2;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Hashed from the machine and user names here, so it stays the same between runs
				// for one account on one machine.
				byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}

		public static string deviceName { get { return Environment.MachineName; } }
		public static string deviceModel { get { return "PC"; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}

	public static class QualitySettings
	{
		static int _level;

		public static void SetQualityLevel(int index) { _level = index; }
		public static int GetQualityLevel() { return _level; }
	}

	public static class Handheld
	{
		/// <summary>
		/// Does nothing here; on a handheld device Unity makes it vibrate.
		/// </summary>
		public static void Vibrate() { }
	}
}
