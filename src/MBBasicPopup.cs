/// <summary>
/// Basic popup settings passed as the alignment of the description text (NGUIText.Alignment
/// values).
/// </summary>
public class MBBasicPopup
{
	public static class eTEXT_ALIGN
	{
		public const int Left = (int)NGUIText.Alignment.Left;
	}
}
