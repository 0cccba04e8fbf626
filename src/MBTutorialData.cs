/*
 * Parses tutorial settings from the JSON "common" array of key/value rows into static tables: fake
 * building card IDs, finger offsets and text-popup heights by UI position. LoadData clears all
 * three tables and refills them. The getters return 0 or Vector2.zero for positions never loaded,
 * and LoadData fills only the DEFAULT offset and the BOTTOM height.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class MBTutorialData
{
    public enum UI_POS_TYPE { DEFAULT = 0, TOP, BOTTOM, LEFT, RIGHT, MAX_COUNT, };
    public static List<int> listBuildingFakeCardID = new List<int>();

    private static Dictionary<UI_POS_TYPE, Vector2> dicFingerOffset = new Dictionary<UI_POS_TYPE, Vector2>();
    private static Dictionary<UI_POS_TYPE, int> dicTextHeight = new Dictionary<UI_POS_TYPE, int>();
    

    public MBTutorialData()
    {

    }

    public static int GetTextPopupHeight(UI_POS_TYPE type)
    {
        if (dicTextHeight.ContainsKey(type))
        {
            return dicTextHeight[type];
        }
        return 0;
    }

    public static Vector2 GetFingerOffset(UI_POS_TYPE type)
    {
        if (dicFingerOffset.ContainsKey(type))
        {
            return dicFingerOffset[type];
        }
        return Vector2.zero;
    }


    public static void LoadData(JSONNode jsonData)
    {
        var arrayData = jsonData["common"].AsArray;

        if (listBuildingFakeCardID != null)
        {
            listBuildingFakeCardID.Clear();
        }

        if (dicFingerOffset != null)
        {
            dicFingerOffset.Clear();
        }

        if (dicTextHeight != null)
        {
            dicTextHeight.Clear();
        }

        for (int i = 0; i < arrayData.Count; ++i)
        {
            var childData = arrayData[i].AsObject;

            string key = childData["key"];
             // Keys are matched after ToUpper, so letter case in the data does not matter.
             // Unmatched keys are ignored.
             if (key.ToUpper().CompareTo("FAKE_BUILDING_CARD_ID") == 0)
            {
                string value = childData["value"];
                string[] StrToNum;

                // For example, "101, 102/101" splits into 101, 102 and 101, and the repeated 101
                // is skipped. A non-numeric piece makes Convert.ToInt32 throw.
                StrToNum = value.Split(new char[] { ',', ' ', '/' }, StringSplitOptions.RemoveEmptyEntries);

                for(int count = 0; count < StrToNum.Length; count++){
                    int num = Convert.ToInt32(StrToNum[count]);
                    if (!listBuildingFakeCardID.Contains(num))
                        listBuildingFakeCardID.Add(num);
                }
            }
            else if (key.ToUpper().CompareTo("FINGER_OFFSET_DEFAULT") == 0)
            {
                string value = childData["value"];
                // When a key repeats, the first row wins.
                if (!dicFingerOffset.ContainsKey(UI_POS_TYPE.DEFAULT))
                {
                    dicFingerOffset.Add(UI_POS_TYPE.DEFAULT, MBUtil.StringToVector2(value));
                }                
            }
            else if (key.ToUpper().CompareTo("TEXT_HEIGHT_BOTTOM") == 0)
            {
                if (!dicTextHeight.ContainsKey(UI_POS_TYPE.BOTTOM))
                {
                    dicTextHeight.Add(UI_POS_TYPE.BOTTOM, childData["value"].AsInt);
                }
            }
        }
    }
}
