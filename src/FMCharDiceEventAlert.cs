using System.Collections.Generic;

/// <summary>
/// Title and subtitle of a character and dice event balloon, by text index (app option
/// "char_dice_set_event", "SettextList").
/// </summary>
public class FMCharDiceEventAlert
{
	static Dictionary<int, FMCharDiceEventAlert> s_dicAlert = new Dictionary<int, FMCharDiceEventAlert>();

	private int m_nTextID;
	private string m_strTitle;
	private string m_strSubTitle;

	public FMCharDiceEventAlert(int nTextID, string strTitle, string strSubTitle)
	{
		m_nTextID = nTextID;
		m_strTitle = strTitle;
		m_strSubTitle = strSubTitle;
	}

	public string Title
	{
		get { return m_strTitle; }
	}

	public string SubTitle
	{
		get { return m_strSubTitle; }
	}

	public static void Clear()
	{
		s_dicAlert.Clear();
	}

	/// <summary>
	/// A text index given twice keeps the later texts.
	/// </summary>
	public static void Add(FMCharDiceEventAlert alert)
	{
		s_dicAlert[alert.m_nTextID] = alert;
	}

	public static FMCharDiceEventAlert Get(int nTextID)
	{
		FMCharDiceEventAlert alert = null;
		s_dicAlert.TryGetValue(nTextID, out alert);
		return alert;
	}
}
