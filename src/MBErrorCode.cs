/*
 * Maps numeric error codes to message text, loaded from the "errorcodelist" array of a JSON
 * document and looked up with ToString.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public static class MBErrorCode
{
    private static Dictionary<int, string> errorCodeTextList = new Dictionary<int, string>();

    public static void LoadData(JSONNode jsonAsset)
    {
        JSONArray array = jsonAsset["errorcodelist"].AsArray;
        // Clearing first means a reload replaces the earlier entries instead of merging with them.
        if (errorCodeTextList != null) errorCodeTextList.Clear();
        else errorCodeTextList = new Dictionary<int, string>();

        for (int i = 0; i < array.Count; i++)
        {
            JSONClass data = array[i].AsObject;
            int nCode = data["code"].AsInt;
            string strText = data["message"]; 
            // When a code appears more than once, the later entry wins.
            if (!errorCodeTextList.ContainsKey(nCode))
                errorCodeTextList.Add(nCode, strText);
            else errorCodeTextList[nCode] = strText;       
        }
    }

    /// <summary>
    /// A code not in the table gives string.Empty.
    /// </summary>
    public static string ToString(int errorCode)
    {
        string strTemp = string.Empty;
        
        if (errorCodeTextList.ContainsKey(errorCode))
        {
            strTemp = errorCodeTextList[errorCode];
        }

        return strTemp;
    }
}
