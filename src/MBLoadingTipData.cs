/*
 * Holds one tip's title, text and image URL, copied by Set from the JSON keys "title", "text" and
 * "img_url".
 */
using UnityEngine;
using SimpleJSON;

public class MBLoadingTipData
{
    public string title;
    public string desc;
    public string imageUrl;   

    public MBLoadingTipData(JSONNode json) {
        Set (json);
    }

    public void Set(JSONNode json) {
        title = (string)json["title"];
        // The description is read from the "text" key, not "desc".
        desc = (string)json["text"];
        imageUrl = (string)json["img_url"];
    }
}
