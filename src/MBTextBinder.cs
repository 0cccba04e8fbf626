/*
 * Fills a UILabel with localized text looked up by a numeric ID and refreshes it when the language
 * changes. Each instance joins a static list in Awake and leaves it in OnDestroy. SetLanguage runs
 * a coroutine on the main frame that loads the language's assets, then rebinds every listed label
 * and MBLabelSpacing. Arguments stored by Format are reapplied with string.Format on every rebind.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MBTextBinder : MonoBehaviour
{
    /// <summary>
    /// Casts textID both ways, so any int value passes through unchecked.
    /// </summary>
    public MBText.TEXTID textIDName
    {
        get { return (MBText.TEXTID)textID; }
        set { textID = (int)value; }
    }

    void Awake()
    {
        s_listTextBinders.Add(this);
 
        BindText();
    }

    void OnDestroy()
    {
        s_listTextBinders.Remove(this);
    }

    /// <summary>
    /// Static and shared by all instances; entries leave only through OnDestroy.
    /// </summary>
    static List<MBTextBinder> s_listTextBinders = new List<MBTextBinder>();

    public static void SetLanguage(MB_LANGUAGE selectedLang)
    {
        MBGlobal.Instance().m_MainFrame.StartCoroutine(SetLangagueCoroutine(selectedLang));

    }
    public static IEnumerator SetLangagueCoroutine(MB_LANGUAGE selectedLang)
    {
        // Rebinding waits until the asset load finishes, so MBText.Get is read after the new
        // language loads.
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBCommonData.loadAssetProcess(selectedLang));

        BindAllText();
        MBLabelSpacing.BindAllText();
    }

    public static void BindAllText()
    {
        foreach (var item in s_listTextBinders)
        {
            item.BindText();
        }
    }

    public void BindText()
    {
        UILabel lable = GetComponent<UILabel>();
        if (lable != null)
        {
            string text = string.Empty;
            // formatParam persists after Format, so a later language change reapplies the same
            // arguments.
            if (formatParam != null)
            {
                text = string.Format(MBText.Get(this.textIDName), formatParam);
            }
            else
            {
                text = MBText.Get(this.textIDName);
            }

            SetTextVertical(lable, text, IsVerticalWriting);

            Debug.Log5(string.Format("-----BindText, ID: {0}, lable.text: {1}, text: {2}, depth: {3}"
                , this.textIDName, lable.text, text, lable.depth.ToString()));
        }
    }

    /// <summary>
    /// For Japanese, both Chinese variants and Korean, puts each character on its own line with no
    /// trailing newline and resets rotation, so "abc" becomes "a\nb\nc". Other languages keep the
    /// text and rotate the label 90 degrees about z. When bVerticalWriting is false, only the text
    /// is assigned.
    /// </summary>
    public static void SetTextVertical(UILabel label, string text, bool bVerticalWriting)
    {
        if (bVerticalWriting)
        {
            switch (MBGlobal.Instance().SettingData.m_eLanguage)
            {
                case MB_LANGUAGE.JPN:
                case MB_LANGUAGE.ZHO_S:
                case MB_LANGUAGE.ZHO_T:
                case MB_LANGUAGE.KOR:
                    string tempText = text;
                    text = string.Empty;

                    for (int i = 0; i < tempText.Length; i++)
                    {
                        char c = tempText[i];
                        if (i == tempText.Length - 1)
                        {
                            text += c;
                            break;
                        }

                        text = text + c + "\n";
                    }

                    label.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    break;

                default:
                    label.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                    break;
            }
        }

        label.text = text;
    }

    /// <summary>
    /// A call with no arguments stores an empty array, not null, so BindText then takes the
    /// string.Format path.
    /// </summary>
    public void Format(params object[] param)
    {
        formatParam = param;
        this.BindText();
    }

    public bool IsVerticalWriting = false;

    public int textID;
    object[] formatParam;
}
