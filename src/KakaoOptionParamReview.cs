/// <summary>
/// The review request option: on or off, the level range it is asked in, its text and the store url.
/// </summary>
public class KakaoOptionParamReview
{
    public bool bActive = false;
    public int nLvMin = 0;
    public int nLvMax = 0;
    public string desc = string.Empty;
    public string url = string.Empty;
}
