using UnityEngine;

/// <summary>
/// Wraps Debug so output follows ClientSocket.Instance.isDebug. The flag is read on every call,
/// never cached, so toggling it takes effect at once; the socket's threads may call after the
/// ClientSocket is gone (a restart or a quit), which reads as off.
/// </summary>
public class NativeDebug
{		
	public static bool EnableLog
	{ 
		get
		{
			return ClientSocket.Instance != null && ClientSocket.Instance.isDebug;
		}
	}
	
	public static bool CheckRecvTime
	{
		get
		{
			return ClientSocket.Instance != null && ClientSocket.Instance.isCheckRecvTime;
		}
	}
	
	public static void Log(object message)
	{
		// Passes a null context, so no object is linked to the log entry.
		Log(message, null);
	}

	public static void Log(object message, Object context)
	{
		if (EnableLog)
		{
            Debug.Log(message, context);
		}
	}

    public static void LogError(object message)
    {
        LogError(message, null);
    }

    public static void LogError(object message, Object context)
    {
        if (EnableLog)
        {
            Debug.LogError(message, context);
        }
    }

    public static void LogWarning(object message)
    {
        LogWarning(message, null);
    }

    public static void LogWarning(object message, Object context)
    {
        if (EnableLog)
        {
            Debug.LogWarning(message, context);
        }
    }

	/// <summary>
	/// Gated by isCheckRecvTime rather than EnableLog. It is written at error level, so it prints
	/// even when regular logging is off.
	/// </summary>
	public static void LogMsgRecvTime(object message)
	{
		if (CheckRecvTime)
		{
			Debug.LogError(message);
		}
	}
}
