using UnityEngine;

/// <summary>
/// Debug GUI controls laid out in game coordinates (GAME_WIDTH x GAME_HEIGHT): each rect is
/// resized to the screen before the GUI control is drawn.
/// </summary>
public class MBGUI
{
	public static bool Button(Rect rect, string text)
	{
		return GUI.Button(MBUtil.GetResizedRect(rect), text);
	}

	public static bool Button(Rect rect, string text, GUIStyle style)
	{
		return GUI.Button(MBUtil.GetResizedRect(rect), text, style);
	}

	public static bool RepeatButton(Rect rect, string text, GUIStyle style)
	{
		return GUI.RepeatButton(MBUtil.GetResizedRect(rect), text, style);
	}

	public static string TextArea(Rect rect, string text)
	{
		return GUI.TextArea(MBUtil.GetResizedRect(rect), text);
	}
}
