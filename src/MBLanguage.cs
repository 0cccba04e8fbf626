/*
 * Holds the language table loaded from JSON and works out which language the game should display.
 * Each MBLanguage instance is one row (index, name, code, isUsing), and LoadData rebuilds the
 * static s_langs list from the "language" array. GetCheckUsingLanguage checks a requested language
 * against that list and falls back through the device language, English and Korean, using
 * GetSystemLanguage to map the device's code to MB_LANGUAGE.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBLanguage
{
    #region  members
    public int index;
    public string name;
    public string code;
    public bool isUsing;
    #endregion

    public MBLanguage(SimpleJSON.JSONClass json)
    {
        SetData(json);
    }

    /// <summary>
    /// Copies one JSON row into this instance; isUsing and index are converted with AsBool and
    /// AsInt, and name and code are kept as text.
    /// </summary>
    public void SetData(SimpleJSON.JSONClass json)
    {
        name = json["name"];
        code = json["code"];
        isUsing = json["using"].AsBool;
        index = json["index"].AsInt;
    }

    //=========================
    //data-----------------------------------
    //=========================
    public static List<MBLanguage> s_langs = new List<MBLanguage>();

    public static void LoadData(SimpleJSON.JSONNode json)
    {
        SimpleJSON.JSONArray lang = json["language"].AsArray;

        // s_langs is emptied first, so each row is appended in JSON order and its list position
        // follows that order.
        if (s_langs != null)
        {
            s_langs.Clear();
        }

        for (int i = 0; i < lang.Count; i++)
        {
            if (s_langs.Count <= i)
            {
                s_langs.Add(new MBLanguage(lang[i].AsObject));
            }
            else
            {
                s_langs[i].SetData(lang[i].AsObject);
            }
        }
    }

    /// <summary>
    /// Rows are looked up by the list position equal to the enum's numeric value, not by the index
    /// field, so the JSON rows must be ordered to match MB_LANGUAGE. The fallback order is the
    /// requested language, then the device language, then ENG, then KOR, and KOR is returned even
    /// when its own row is not in use. A list shorter than the enum value makes the lookup throw.
    /// </summary>
    public static MB_LANGUAGE GetCheckUsingLanguage(MB_LANGUAGE lang)
    {
        if (!s_langs[(int)lang].isUsing)
        {
            lang = GetSystemLanguage( );
        }

        if (!s_langs[(int)lang].isUsing)
        {
            lang = MB_LANGUAGE.ENG;
        }

        if (!s_langs[(int)lang].isUsing)
        {
            lang = MB_LANGUAGE.KOR;
        }

        return lang;
    }

    public static MB_LANGUAGE GetSystemLanguage()
    {
        // The native code is lowercased first, so "EN-US" and "en-us" reach the same case; any
        // code that matches no case falls to ENG.
        switch (NativePluginManager.Instance.GetLangagueCode().ToLower())
        {
			// language code
			// ko-kr:kor(한국어), en-us:eng(영어), de-de:deu(독일어), fr-fr:fra(프랑스어), ja-jp:jpn(일본어), zh-CN:zh(중국어 간체), zh-TW:zho(중국어 번체), es-es:spa(스페인어), it-it:ita(이태리어), vi-vn:vie(베트남어), th-th:tha(태국어)
            case "ko":
            case "kor":
            case "ko-kr":
				return MB_LANGUAGE.KOR;
            case "en":
            case "eng":
            case "en-us":
                return MB_LANGUAGE.ENG;
            case "de":
            case "deu":
            case "de-de":
                return MB_LANGUAGE.DEU;
            case "fr":
            case "fra":
            case "fr-fr":
                return MB_LANGUAGE.FRA;
            case "ja":
            case "jpn":
            case "ja-jp":
                return MB_LANGUAGE.JPN;
            // A bare Chinese code carries no script, so the country code decides: Hong Kong or
            // Taiwan codes give traditional Chinese, and every other country gives simplified.
            case "zh":
            case "zho":
                {
                    string cd = NativePluginManager.Instance.GetCountryCode().ToLower();

                    switch (cd)
                    {
                        case "hk":
                        case "hkg":
                        case "tw":
                        case "twn":
                            return MB_LANGUAGE.ZHO_T;
                        case "chn":
                        case "cn":
                            return MB_LANGUAGE.ZHO_S;
                        default:
                            return MB_LANGUAGE.ZHO_S;
                    }
                }
            case "zh-hans":
            case "zh-rcn":
            case "zh-s":
            case "zho-s":
            case "zh-cn":
                return MB_LANGUAGE.ZHO_S;
            case "zh-hant":
            case "zh-hk":
            case "zh-rhk":
            case "zh-rtw":
            case "zh-t":
            case "zho-t":
            case "zh-tw":
                return MB_LANGUAGE.ZHO_T;
            case "es":
            case "spa":
            case "es-es":
                return MB_LANGUAGE.SPA;
            case "it":
            case "ita":
            case "it-it":
                return MB_LANGUAGE.ITA;
            case "vi":
            case "vie":
            case "vi-vn":
                return MB_LANGUAGE.VIE;
            case "th":
            case "tha":
            case "th-th":
                return MB_LANGUAGE.THA;
            default:
                return MB_LANGUAGE.ENG;
        }
    }
}
