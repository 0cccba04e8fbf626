using System;

/// <summary>
/// Project log wrapper. It shadows UnityEngine.Debug in the global namespace, so the plain
/// Log/LogError/LogWarning calls are forwarded, and the numbered and coloured logs are added.
/// </summary>
public class Debug
{
	// Log1..Log5 are detail levels: a message is written when its level is at or below this one.
	public static int s_nLogLevel = 5;

	public static void Log(object message)
	{
		UnityEngine.Debug.Log(message);
	}

	public static void Log(object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.Log(message, context);
	}

	public static void Log(MBDebug.TEXT_COLOR eColor, object message)
	{
		MBDebug.log(eColor, message);
	}

	public static void LogError(object message)
	{
		UnityEngine.Debug.LogError(message);
	}

	public static void LogError(object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogError(message, context);
	}

	public static void LogWarning(object message)
	{
		UnityEngine.Debug.LogWarning(message);
	}

	public static void LogWarning(object message, UnityEngine.Object context)
	{
		UnityEngine.Debug.LogWarning(message, context);
	}

	public static void Log1(object message)
	{
		LogLevel(1, message);
	}

	public static void Log3(object message)
	{
		LogLevel(3, message);
	}

	public static void Log4(object message)
	{
		LogLevel(4, message);
	}

	public static void Log5(object message)
	{
		LogLevel(5, message);
	}

	public static void LogRed(object message)
	{
		MBDebug.log(MBDebug.TEXT_COLOR.RED, message);
	}

	public static void LogDarkPuple(object message)
	{
		MBDebug.log(MBDebug.TEXT_COLOR.DARK_PUPLE, message);
	}

	// 디바이스에서 확인용 로그. 시간을 붙여서 남긴다.
	public static void DeviceLog(object message)
	{
		UnityEngine.Debug.Log(string.Format("[Device {0:HH:mm:ss.fff}] {1}", DateTime.Now, message));
	}

	static void LogLevel(int nLevel, object message)
	{
		if (nLevel > s_nLogLevel)
			return;

		UnityEngine.Debug.Log(message);
	}
}
