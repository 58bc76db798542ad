using System;
using UnityEngine;

/// <summary>
/// Time helpers shared by the screens. Times in packets and tables are whole seconds since
/// 1970-01-01 UTC; DateTime values are local. No packet carries the server's clock, so the server
/// time is this device's clock.
/// </summary>
public class GameUtil
{
	static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static DateTime GetServerTime()
	{
		return DateTime.Now;
	}

	public static long GetServerTimeToSeconds()
	{
		return (long)(GetServerTime().ToUniversalTime() - _epoch).TotalSeconds;
	}

	/// <summary>
	/// Day of the week of the server time; Sunday is 0.
	/// </summary>
	public static DayOfWeek GetDayOfWeek()
	{
		return GetServerTime().DayOfWeek;
	}

	public static DateTime IntToDateTime(int seconds)
	{
		return _epoch.AddSeconds(seconds).ToLocalTime();
	}

	public static int ConvertDateTimeInt(DateTime time)
	{
		return (int)(time.ToUniversalTime() - _epoch).TotalSeconds;
	}

	/// <summary>
	/// The clock time in timeString (e.g. "12:30:00") on the day of date.
	/// </summary>
	public static DateTime GetTrueDate(string timeString, DateTime date)
	{
		return date.Date + DateTime.Parse(timeString).TimeOfDay;
	}

	/// <summary>
	/// A duration in seconds as hours:minutes:seconds, e.g. 3725 gives "01:02:05". Hours are not
	/// wrapped at a day; a negative duration reads as zero.
	/// </summary>
	public static string GetTimeString(long seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
	}

	public static string GetTimeString(int seconds)
	{
		return GetTimeString((long)seconds);
	}

	public static string GetTimeString(double seconds)
	{
		return GetTimeString((long)seconds);
	}

	/// <summary>
	/// A duration in seconds as a count of days, a started day counting as one.
	/// </summary>
	public static string GetTimeStringByDay(int seconds)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}
		return ((seconds + 86399) / 86400).ToString();
	}

	/// <summary>
	/// Scales the particles under a UI model by scale / 252, the ratio effects on a UICharacter
	/// use: 252 leaves them as they are, 126 halves them.
	/// </summary>
	public static void SetUICharacterParticleScale(GameObject obj, float scale)
	{
		if (obj == null)
		{
			return;
		}
		float rate = scale / 252f;
		foreach (ParticleEmitter emit in obj.GetComponentsInChildren<ParticleEmitter>())
		{
			emit.minSize *= rate;
			emit.maxSize *= rate;
			emit.worldVelocity *= rate;
			emit.localVelocity *= rate;
			emit.rndVelocity *= rate;
			emit.emitterVelocityScale *= rate;
		}
		foreach (ParticleAnimator animator in obj.GetComponentsInChildren<ParticleAnimator>())
		{
			animator.sizeGrow *= rate;
			animator.force *= rate;
			animator.rndForce *= rate;
		}
		foreach (ParticleRenderer renderer in obj.GetComponentsInChildren<ParticleRenderer>())
		{
			renderer.lengthScale *= rate;
			renderer.velocityScale *= rate;
			renderer.maxPartileSize *= rate;
			renderer.maxParticleSize *= rate;
		}
		foreach (ParticleSystem system in obj.GetComponentsInChildren<ParticleSystem>())
		{
			system.startSize *= rate;
		}
	}
}
