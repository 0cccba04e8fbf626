using System;

/// <summary>
/// Coloured log: the message is wrapped in a rich text colour tag before it goes to the console.
/// </summary>
public class MBDebug
{
	public enum TEXT_COLOR
	{
		WHITE,
		RED,
		GREEN,
		BRIGET_BLUE,
		YELLOW,
		ORANGE,
		DARK_PUPLE,
	}

	public static string GetColorCode(TEXT_COLOR eColor)
	{
		switch (eColor)
		{
			case TEXT_COLOR.RED:			return "ff0000";
			case TEXT_COLOR.GREEN:			return "00ff00";
			case TEXT_COLOR.BRIGET_BLUE:	return "00ffff";
			case TEXT_COLOR.YELLOW:			return "ffff00";
			case TEXT_COLOR.ORANGE:			return "ffa500";
			case TEXT_COLOR.DARK_PUPLE:		return "800080";
		}
		return "ffffff";
	}

	public static void log(TEXT_COLOR eColor, object message)
	{
		UnityEngine.Debug.Log(string.Format("<color=#{0}>{1}</color>", GetColorCode(eColor), message));
	}
}
