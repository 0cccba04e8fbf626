using System.Collections.Generic;

/// <summary>
/// One Kakao app option of the event kind (eKaKaoEventType), split into its values: mapData by
/// key (mode lists, thresholds), keyUrl the url for the same key ("LINK" the page to open), weburl
/// the event's image.
/// </summary>
public class KakaoOptionParam
{
    public Dictionary<string, string> mapData = new Dictionary<string, string>();
    public Dictionary<string, string> keyUrl = new Dictionary<string, string>();
    public string weburl = string.Empty;
}
