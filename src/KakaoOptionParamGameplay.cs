/// <summary>
/// One entry of a gameplay event option: where it shows (m_strKey, e.g. "result",
/// "playmodeselect") and the image url shown there.
/// </summary>
public class KakaoOptionParamGameplay
{
    public string m_strKey = string.Empty;
    public string m_strUrl = string.Empty;
}
