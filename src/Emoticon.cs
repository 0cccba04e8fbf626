/*
 * Builds an emoticon picker for one character index, fixed at 2: it groups that character's
 * enabled entries from MBEmoticonData.l_EmoData by balloon type 0 to 3, then creates a grid of
 * buttons per type under m_objEmoticonScroll. Types 0 to 2 become icon grids of four columns, and
 * type 3 becomes two columns of text phrases taken from m_EmoStr. Each section is padded to a full
 * row and followed by a divider line. The sections are stacked top to bottom through the shared
 * pos_y, each starting below where the previous one ended. Start builds the picker, then slides
 * the panel in and records its visibility on MBGamePlayManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class Emoticon : MonoBehaviour
{
    /// <summary>
    /// Balloon type 0 to 3 mapped to the animation names of the matching entries, in data order.
    /// </summary>
    private Dictionary<int, List<string>> m_dicCharAniName;
    public GameObject m_objEmoticonScroll;
    public GameObject m_objEmoticonTotal;
    public GameObject m_objEmoBalloonIcon;

    /// <summary>
    /// Phrase texts for type 3 cells; entries from the data are appended after these ten, and
    /// phrase cell i shows entry i.
    /// </summary>
    List<string> m_EmoStr = new List<string>() { "빨리해요오~", "ㅋㅋㅋㅋㅋ", "아놔ㅜㅜ", "아싸~", "대애박악~", "잘가요~~", "감사~", "우승은나지롱!", "좀 그래", "그렙에잠이오냐" };

	// Use this for initialization
	void Start () {
        EmoticonSet();
        // EmoticonSet leaves the panel inactive at x 667, so this call must follow it to move the
        // panel to 1400 and slide it in.
        EmoTiconView(true);
	}

    void EmoTiconView(bool _visible)
    {
        // Showing sets the flag at once, snaps the panel to x 1400 and tweens it to 667 over 0.2
        // seconds.
        if (_visible)
        {
            MBGamePlayManager.Instance().m_emoTiconView = _visible;
            m_objEmoticonTotal.transform.localPosition = new Vector3(1400f, 50f, 1f);
            m_objEmoticonTotal.SetActive(_visible);
            iTween.MoveTo(m_objEmoticonTotal, iTween.Hash("x", 667, "islocal", true, "time", 0.2f, "easytype", iTween.EaseType.linear));
        }
        else
        {
            // Hiding tweens the panel back to 1400 and, after the same 0.2 seconds, clears the
            // flag and deactivates the panel, so it stays visible while sliding out.
            MBGlobal.Instance().DelayFunc(0.2f, () =>
            {
                MBGamePlayManager.Instance().m_emoTiconView = _visible;
            }
            );
            iTween.MoveTo(m_objEmoticonTotal, iTween.Hash("x", 1400, "islocal", true, "time", 0.2f, "easytype", iTween.EaseType.linear));
            MBGlobal.Instance().DelayFunc(0.2f, () =>
                m_objEmoticonTotal.SetActive(_visible)
            );
        }
        // The balloon icon is shown exactly when the panel is hidden.
        m_objEmoBalloonIcon.SetActive(!_visible);
    }

    public void EmoticonSet()
    {
        // Clearing lets a repeated call rebuild the groups; the four keys are added again below.
        if (m_dicCharAniName == null)
        {
            m_dicCharAniName = new Dictionary<int, List<string>>();
        }
        else
        {
            m_dicCharAniName.Clear();
        }
        // Cell counts per type. Type 0 starts at 5 and type 3 at 10, which matches the ten
        // built-in phrases, so these two sections are always built.
        int loop_count0 = 5;
        int loop_count1 = 0;
        int loop_count2 = 0;
        int loop_count3 = 10;
        List<MBChessMan> ChessMan = MBChessManManager.Instance().GetChessManList();

        int chess_index = 2;
        List<MbEmoData> m_EmoData = MBEmoticonData.l_EmoData;
        m_dicCharAniName.Add(0, new List<string>());
        m_dicCharAniName.Add(1, new List<string>());
        m_dicCharAniName.Add(2, new List<string>());
        m_dicCharAniName.Add(3, new List<string>());
        // Only entries for chess_index that have m_bUse set are counted, and any other balloon
        // type falls into default and is dropped.
        for (int i = 0; i < m_EmoData.Count; i++)
        {
            if (m_EmoData[i].m_charIdx == chess_index)
            {
                if (m_EmoData[i].m_bUse)
                {
                    switch (m_EmoData[i].m_balloonType)
                    {
                        case 0:
                            m_dicCharAniName[0].Add(m_EmoData[i].m_aniName);
                            loop_count0 += 1;
                            break;
                        case 1:
                            m_dicCharAniName[1].Add(m_EmoData[i].m_aniName);
                            loop_count1 += 1;
                            break;
                        case 2:
                            m_dicCharAniName[2].Add(m_EmoData[i].m_aniName);
                            loop_count2 += 1;
                            break;
                        case 3:
                            m_dicCharAniName[3].Add(m_EmoData[i].m_aniName);
                            // Type 3 also appends its text, which keeps m_EmoStr in the same order
                            // as the phrase cells.
                            m_EmoStr.Add(m_EmoData[i].m_text);
                            loop_count3 += 1;
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        // Rough row count, at four icons or two phrases per row. With no data it is 5/4 + 0 + 0 +
        // 10/2 = 6, which is under 8, so scrolling is turned off; eight or more rows turn it on.
        int add_scroll = 0;
        add_scroll += (loop_count0 / 4);
        add_scroll += (loop_count1 / 4);
        add_scroll += (loop_count2 / 4);
        add_scroll += (loop_count3 / 2);
        Transform scollview = m_objEmoticonScroll.transform.parent;
        if (add_scroll < 8)
        {
            scollview.transform.GetComponent<UIScrollView>().enabled = false;
        }
        else
        {
            scollview.transform.GetComponent<UIScrollView>().enabled = true;
        }

        // The panel is parked hidden at its shown position, and EmoTiconView then moves it.
        m_objEmoticonTotal.transform.localPosition = new Vector3(667f, 50f, 1f);
        m_objEmoticonTotal.gameObject.SetActive(false);
        GameObject EmoObj_Btn;
        GameObject EmoObj_Line;
        float pos_x = 0f;
        float pos_y = 0f;
        // Icon grid origin and spacing: columns sit at x -67.5, 67.5, 202.5 and 337.5, and rows
        // run 136 apart downward from y 135.
        float startx = -67.5f;
        float starty = 135f;

        float dist_x = 135f;
        float dist_y = -136f;

        int divid;
        int yy;
        int xx;
        int loop_count;
        // Gap added below a section's last row to place the divider, and again to start the next
        // section.
        float set_ty_temp = -84f;

        UIButton kUIbtn;
        if (loop_count0 > 0)
        {
            loop_count = 0;
            // Pads the count to a multiple of four: 5 cells gives divid 1 and three padding cells,
            // so 8 cells in two rows.
            divid = loop_count0 % 4;
            if (divid > 0)
            {
                loop_count = 4 - divid;
            }
            loop_count += loop_count0;
            for (int i = 0; i < loop_count; i++)
            {
                yy = i / 4;
                xx = i % 4;
                pos_x = startx + (xx * dist_x);
                pos_y = starty + (yy * dist_y);
                EmoObj_Btn = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticon_Btn", m_objEmoticonScroll, true);
                EmoObj_Btn.transform.localPosition = new Vector3(pos_x, pos_y, 1f);
                // Each cell passes drags to the scroll view that parents m_objEmoticonScroll, the
                // same one enabled or disabled above.
                EmoObj_Btn.transform.GetComponent<UIDragScrollView>().scrollView = m_objEmoticonScroll.transform.parent.GetComponent<UIScrollView>();
                // The name is chess index, type and cell index, such as 2_0_3, and filled cells
                // use the same string as their sprite name.
                EmoObj_Btn.name = chess_index + "_" + 0 + "_" + i;
                UISprite sp = EmoObj_Btn.transform.GetChild(0).GetComponent<UISprite>();
                sp.width = 80;
                sp.height = 80;
                // Cells below the real count get a sprite and the lighter tint; padding cells hide
                // the icon, flip vertically and take the darker tint.
                if (i < loop_count0)
                {
                    EventDelegate.Parameter param = new EventDelegate.Parameter();
                    kUIbtn = EmoObj_Btn.transform.GetComponent<UIButton>();
                    param.obj = EmoObj_Btn;
                    sp.spriteName = chess_index + "_" + 0 + "_" + i;
                    EmoObj_Btn.transform.GetComponent<UISprite>().color = new Color(253f/255f, 244f/255f, 211f/255f);
                    EmoObj_Btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
                }
                else
                {
                    sp.gameObject.SetActive(false);
                    EmoObj_Btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Vertically;
                    EmoObj_Btn.transform.GetComponent<UISprite>().color = new Color(154f/255f, 102f/255f, 14f/255f);
                }
            }
            // pos_y still holds the last row's y; with two rows that is 135 - 136 = -1, so the
            // line sits at -85.
            set_ty_temp = -84f;
            pos_y += set_ty_temp;
            EmoObj_Line = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticonline", m_objEmoticonScroll, true);
            EmoObj_Line.transform.localPosition = new Vector3(140f, pos_y, 1f);
        }

        if (loop_count1 > 0)
        {
            if (loop_count0 > 0)
            {
                // The next section starts another 84 below the line, at -85 - 84 = -169 in the
                // example above.
                starty = set_ty_temp + pos_y;
            }
            loop_count = 0;
            divid = loop_count1 % 4;
            if (divid > 0)
            {
                loop_count = 4 - divid;
            }
            loop_count += loop_count1;
            for (int i = 0; i < loop_count; i++)
            {
                yy = i / 4;
                xx = i % 4;
                pos_x = startx + (xx * dist_x);
                pos_y = starty + (yy * dist_y);
                EmoObj_Btn = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticon_Btn", m_objEmoticonScroll, true);
                EmoObj_Btn.transform.localPosition = new Vector3(pos_x, pos_y, 1f);
                EmoObj_Btn.transform.GetComponent<UIDragScrollView>().scrollView = m_objEmoticonScroll.transform.parent.GetComponent<UIScrollView>();
                EmoObj_Btn.name = chess_index + "_" + 1 + "_" + i;
                UISprite sp = EmoObj_Btn.transform.GetChild(0).GetComponent<UISprite>();
                // Type 1 and type 2 icons are drawn at 115 instead of 80.
                sp.width = 115;
                sp.height = 115;
                if (i < loop_count1)
                {
                    EventDelegate.Parameter param = new EventDelegate.Parameter();
                    kUIbtn = EmoObj_Btn.transform.GetComponent<UIButton>();
                    param.obj = EmoObj_Btn;
                    sp.spriteName = chess_index + "_" + 1 + "_" + i;
                    EmoObj_Btn.transform.GetComponent<UISprite>().color = new Color(253f / 255f, 244f / 255f, 211f / 255f);
                    EmoObj_Btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
                }
                else
                {
                    sp.gameObject.SetActive(false);
                    EmoObj_Btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Vertically;
                    EmoObj_Btn.transform.GetComponent<UISprite>().color = new Color(154f / 255f, 102f / 255f, 14f / 255f);
                }
            }
            pos_y += set_ty_temp;
            EmoObj_Line = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticonline", m_objEmoticonScroll, true);
            EmoObj_Line.transform.localPosition = new Vector3(140f, pos_y, 1f);
        }

        if (loop_count2 > 0)
        {
            // No check on earlier sections is needed, because section 0 always builds and pos_y
            // holds the last line's y.
            starty = set_ty_temp + pos_y;
            loop_count = 0;
            divid = loop_count2 % 4;
            if (divid > 0)
            {
                loop_count = 4 - divid;
            }
            loop_count += loop_count2;
            for (int i = 0; i < loop_count; i++)
            {
                yy = i / 4;
                xx = i % 4;
                pos_x = startx + (xx * dist_x);
                pos_y = starty + (yy * dist_y);
                EmoObj_Btn = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticon_Btn", m_objEmoticonScroll, true);
                EmoObj_Btn.transform.localPosition = new Vector3(pos_x, pos_y, 1f);
                EmoObj_Btn.transform.GetComponent<UIDragScrollView>().scrollView = m_objEmoticonScroll.transform.parent.GetComponent<UIScrollView>();
                EmoObj_Btn.name = chess_index + "_" + 2 + "_" + i;
                UISprite sp = EmoObj_Btn.transform.GetChild(0).GetComponent<UISprite>();
                sp.width = 115;
                sp.height = 115;
                if (i < loop_count2)
                {
                    EventDelegate.Parameter param = new EventDelegate.Parameter();
                    kUIbtn = EmoObj_Btn.transform.GetComponent<UIButton>();
                    param.obj = EmoObj_Btn;
                    sp.spriteName = chess_index + "_" + 2 + "_" + i;
                    EmoObj_Btn.transform.GetComponent<UISprite>().color = new Color(253f / 255f, 244f / 255f, 211f / 255f);
                    EmoObj_Btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
                }
                else
                {
                    sp.gameObject.SetActive(false);
                    EmoObj_Btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Vertically;
                    EmoObj_Btn.transform.GetComponent<UISprite>().color = new Color(154f / 255f, 102f / 255f, 14f / 255f);
                }
            }
            pos_y += set_ty_temp;
            EmoObj_Line = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticonline", m_objEmoticonScroll, true);
            EmoObj_Line.transform.localPosition = new Vector3(140f, pos_y, 1f);
        }

        if (loop_count3 > 0)
        {
            // Phrase grid: two columns at x 3 and 270, rows 105 apart, starting 10 higher than the
            // usual gap below the previous line.
            starty = set_ty_temp + pos_y + 10f;
            dist_x = 267f;
            startx = 3f;
            divid = 2;
            dist_y = -105f;
            loop_count = 0;
            // Pads the count to an even number: 11 phrases become 12 cells in six rows.
            int loop_temp = loop_count3 % divid;
            if (loop_temp > 0)
            {
                loop_count = divid - loop_temp;
            }
            loop_count += loop_count3;
            // Phrase cells are built for every phrase, padded to a full row.
            for (int i = 0; i < loop_count; i++)
            {
                yy = i / divid;
                xx = i % divid;
                pos_x = startx + (xx * dist_x);
                pos_y = starty + (yy * dist_y);
                // Phrase cells use a text prefab whose first child holds the label.
                EmoObj_Btn = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Emoticon_text", m_objEmoticonScroll, true);
                EmoObj_Btn.transform.localPosition = new Vector3(pos_x, pos_y, 1f);
                EmoObj_Btn.transform.GetComponent<UIDragScrollView>().scrollView = m_objEmoticonScroll.transform.parent.GetComponent<UIScrollView>();
                EmoObj_Btn.name = chess_index + "_" + 3 + "_" + i;
                UILabel EmoLabel = EmoObj_Btn.transform.GetChild(0).GetComponent<UILabel>();
                if (i < loop_count3)
                {
                    EventDelegate.Parameter param = new EventDelegate.Parameter();
                    kUIbtn = EmoObj_Btn.transform.GetComponent<UIButton>();
                    param.obj = EmoObj_Btn;
                    // m_EmoStr has at least loop_count3 entries: the ten built-in ones plus one
                    // for each type 3 entry added above.
                    EmoLabel.text = m_EmoStr[i];
                    EmoObj_Btn.transform.GetComponent<UISprite>().color = new Color(253f / 255f, 244f / 255f, 211f / 255f);
                    EmoObj_Btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
                }
                else
                {
                    // A padding cell hides its label and shows no text.
                    EmoLabel.gameObject.SetActive(false);
                    EmoObj_Btn.transform.GetComponent<UISprite>().flip = UIBasicSprite.Flip.Vertically;
                    EmoObj_Btn.transform.GetComponent<UISprite>().color = new Color(154f / 255f, 102f / 255f, 14f / 255f);
                }
            }
        }
    }

    public void OnClickEmoTiconBalloon()
    {
    }
}
