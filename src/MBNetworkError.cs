
/// <summary>
/// Holds the title, message text and exit flag (true by default) of a network error.
/// </summary>
public class MBNetworkError
{
    public string m_strTitle;
    public string m_strText;
    public bool m_blnExit;

    public MBNetworkError()
    {
        
    }

    public MBNetworkError(string strTitle, string strText, bool blnExit = true)
    {
        m_strTitle = strTitle;
        m_strText = strText;
        m_blnExit = blnExit;
    }
}
