/*
 * Maps package icon ids to an icon sprite name and an effect sprite name. These are loaded from
 * the packageicon JSON array into two static dictionaries, which LoadData always fills with the
 * same keys.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class FMPackageIconData
{
    private static Dictionary<int, string> s_dicData = new Dictionary<int, string>();
    private static Dictionary<int, string> s_dicEffectData = new Dictionary<int, string>();
    public FMPackageIconData() {

    }

    public static void LoadData(JSONNode jsonData)
    {
        int nIdx = 0;
        string iconText = string.Empty;
        string effectText = string.Empty;
        JSONArray jsonArr = jsonData["packageicon"].AsArray;

        if (s_dicData != null)
            s_dicData.Clear();
        else
            s_dicData = new Dictionary<int, string>();

        if (s_dicEffectData != null)
            s_dicEffectData.Clear();
        else
            s_dicEffectData = new Dictionary<int, string>();

        for (int i = 0; i < jsonArr.Count; ++i)
        {
            JSONClass node = jsonArr[i].AsObject;

            nIdx = node["icon_id"].AsInt;
            // Only the first entry for an icon_id is kept. Later duplicates are skipped, so
            // neither dictionary's Add throws.
            if (!s_dicData.ContainsKey(nIdx))
            {
                iconText = node["img_sprites"];
                s_dicData.Add(nIdx, iconText);
                effectText = node["effect_sprite"];
                s_dicEffectData.Add(nIdx, effectText);
            }
        }
    }

    /// <summary>
    /// Checks s_dicData because both dictionaries hold the same ids. An unknown id returns
    /// string.Empty instead of throwing.
    /// </summary>
    public static string GetEffectSpriteNameById(int nID)
    {
        if (!s_dicData.ContainsKey(nID))
            return string.Empty;

        return s_dicEffectData[nID];
    }

    /// <summary>
    /// Returns string.Empty for an id that was never loaded.
    /// </summary>
    public static string GetIconSpriteNameById(int nID)
    {
        if (!s_dicData.ContainsKey(nID))
            return string.Empty;

        return s_dicData[nID];
    }
}
