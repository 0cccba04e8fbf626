/*
 * Shows up to ten reward cards in a grid, five per page over at most two pages, revealing them one
 * at a time with a sound and then turning the page on its own. InitCard builds the pages and one
 * set of reusable card frames. OnClickPageChangeButton refills those same frames for another page.
 * The appear coroutines chain into CoShowProggressBar, which either advances to the next page or,
 * on the last page, calls the open-pack popup's PostAppear once. InitCard only appends to the page
 * and frame collections, so Clear resets them between uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class FMPackCardControl : MonoBehaviour
{
    public UIButton PrePageButton;
    public UIButton NextPageButton;
    public UIGrid CardGrid;
    private bool m_bNew;
    private bool m_bAppearComplete;

    private int m_nPage;
    /// <summary>
    /// Counts appear coroutines started on the current page; each coroutine waits m_fCardInterval
    /// times this count.
    /// </summary>
    private int m_nTimeCount;
    /// <summary>
    /// Counts cards revealed on the current page; when it reaches the page's card count,
    /// CoShowProggressBar starts.
    /// </summary>
    private int m_nAppearCount;

    private float m_fCardInterval = 0.18f;
    private float m_fPageInterval = 0.25f;

    /// <summary>
    /// Pages already shown. A page in this list is redrawn with its animations skipped rather than
    /// replayed.
    /// </summary>
    private List<int> m_visitPageList = new List<int>();
    private List<FMResultCardFrame> m_frameCardList = new List<FMResultCardFrame>();
    /// <summary>
    /// Maps a page number to the cards on it. Only InitCard fills it, and its keys run from 0 with
    /// no gaps.
    /// </summary>
    private Dictionary<int, List<MBInfoCard>> m_pageDic = new Dictionary<int, List<MBInfoCard>>();
    /// <summary>
    /// Frames recorded per page the first time each page is shown, through AddFramePage.
    /// </summary>
    private Dictionary<int, List<FMResultCardFrame>> m_framePageDic = new Dictionary<int, List<FMResultCardFrame>>();

    public void InitCard(Dictionary<int, MBInfoCard> _cardDic, bool _bNew)
    {
        m_bNew = _bNew;

        int nCount = 0;
        int nPageNum = 0;
        string strResource = string.Format("{0}Building_Card_01_reward", MBResConst.UI_PREFAB_PATH);
        // Cards go five to a page in dictionary order, and the loop stops once two pages are full,
        // so only the first ten cards are used. With 7 cards, page 0 gets 5 and page 1 gets 2.
        // With exactly 5, nPageNum reaches 1 but no page 1 is ever created.
        foreach (KeyValuePair<int, MBInfoCard> kvp in _cardDic)
        {
            if (m_pageDic.ContainsKey(nPageNum))
            {
                m_pageDic[nPageNum].Add(kvp.Value);
            }
            else
            {
                m_pageDic.Add(nPageNum, new List<MBInfoCard>() { kvp.Value });
            }

            nCount++;

            if (nCount == 5)
            {
                nCount = 0;
                nPageNum++;
                if (nPageNum == 2) break;
            }
        }

        m_nPage = 0;
        // Needs at least one card, since page 0 must exist. Frames are made only for page 0's
        // cards and later pages reuse them, so a second page never shows more cards than the
        // first.
        for (int i = 0; i < m_pageDic[0].Count; ++i)
        {
            GameObject objCard = MBUtil.LoadPrefabOrigTransform(strResource, CardGrid.gameObject);
            FMResultCardFrame frameCard = objCard.GetComponent<FMResultCardFrame>();
            // Stays hidden until its CoCardAppear delay ends.
            frameCard.gameObject.SetActive(false);
            frameCard.transform.localScale = new Vector3(0.55f, 0.55f);
            frameCard.SetCard(m_pageDic[0][i], 20, true, MBCardFrame2.eFrameType.Normal, false);

            StartCoroutine(CoCardAppear(frameCard, 0, i));

            m_frameCardList.Add(frameCard);
            AddFramePage(frameCard);
        }
        // Marked visited only after the loop, so that AddFramePage above still records page 0's
        // frames.
        m_visitPageList.Add(0);

        CardGrid.Reposition();
    }

    public void OnClickPageChangeButton(int _nButtonIndex)
    {
        //이전버튼: 0
        //다음버튼: 1
        //페이지 순서(인덱스): 0 -> 1        
        if (_nButtonIndex == 0)
        {
            m_nPage--;
        }
        else if (_nButtonIndex == 1)
        {
            m_nPage++;
        }
        // These visibility rules assume exactly two pages, 0 and 1.
        PrePageButton.gameObject.SetActive(m_nPage > 0);
        NextPageButton.gameObject.SetActive(m_nPage == 0);

        CardGrid.maxPerLine = m_pageDic[m_nPage].Count;

        // A page not yet seen restarts the stagger, so its first card again waits a single
        // interval.
        if (m_visitPageList.Contains(m_nPage) == false)
        {
            m_nTimeCount = 0;
            m_nAppearCount = 0;
        }

        for (int i = 0; i < m_frameCardList.Count; ++i)
        {
            // Every frame is hidden first; frames past this page's card count stay hidden.
            m_frameCardList[i].gameObject.SetActive(false);
            if (i < m_pageDic[m_nPage].Count)
            {
                m_frameCardList[i].SetCard(m_pageDic[m_nPage][i], 20, true, MBCardFrame2.eFrameType.Normal, false);
                if (m_visitPageList.Contains(m_nPage))
                {
                    m_frameCardList[i].gameObject.SetActive(true);
                    // A revisited page appears at once, with its animations driven to their end by
                    // the huge speed instead of replayed.
                    DisableAnim(m_frameCardList[i].gameObject);
                    DisableAnim(m_frameCardList[i].m_objMaxCon);
                }
                else
                {
                    EnableAnim(m_frameCardList[i]);
                    StartCoroutine(CoCardAppear(m_frameCardList[i], m_nPage, i));
                }

                AddFramePage(m_frameCardList[i]);
            }
        }
        CardGrid.Reposition();

        // Added after the loop because the visited checks inside it, and in AddFramePage, must
        // still treat the page as new.
        if (m_visitPageList.Contains(m_nPage) == false)
        {
            m_visitPageList.Add(m_nPage);
        }
    }

    public void DisableAllCardAnim()
    {
        for (int i = 0; i < m_frameCardList.Count; ++i)
        {
            Animator[] arrAnimator = m_frameCardList[i].GetComponentsInChildren<Animator>();
            for (int j = 0; j < arrAnimator.Length; ++j)
            {
                // Animators on objects named Sprite Buff_FX keep their normal speed.
                if (arrAnimator[j].gameObject.name.Equals("Sprite Buff_FX") == false)
                {
                    // A speed of 1000000 carries the animation to its end within one frame.
                    arrAnimator[j].speed = 1000000;
                }
            }
        }
    }

    public void Clear()
    {
        m_bAppearComplete = false;
        m_nAppearCount = 0;
        m_nTimeCount = 0;
        m_nPage = 0;
        CardGrid.maxPerLine = 5;
        PrePageButton.gameObject.SetActive(false);
        NextPageButton.gameObject.SetActive(false);

        m_visitPageList.Clear();

        m_pageDic.Clear();

        // Destroyed from the last index down to the first.
        int nFrmeCardCount = m_frameCardList.Count;
        while (nFrmeCardCount-- > 0)
        {
            DestroyImmediate(m_frameCardList[nFrmeCardCount].gameObject);
        }

        m_frameCardList.Clear();

        // Keys are visited as 0 through Count-1, matching the page numbers AddFramePage uses.
        for (int key = 0; key < m_framePageDic.Count; ++key)
        {
            int nFramPageCount = m_framePageDic[key].Count;
            while (nFramPageCount-- > 0)
            {
                DestroyImmediate(m_framePageDic[key][nFramPageCount]);
            }
        }
        m_framePageDic.Clear();
    }

    private void AddFramePage(FMResultCardFrame _frame)
    {
        // Nothing is recorded for a page already visited, so each page's frames are stored only
        // once.
        if (m_visitPageList.Contains(m_nPage))
        {
            return;
        }

        if (m_framePageDic.ContainsKey(m_nPage))
        {
            m_framePageDic[m_nPage].Add(_frame);
        }
        else
        {
            m_framePageDic.Add(m_nPage, new List<FMResultCardFrame>() { _frame });
        }
    }

    private void EnableAnim(FMResultCardFrame _frame)
    {
        Animator[] arrAnimator = _frame.GetComponentsInChildren<Animator>();
        for (int i = 0; i < arrAnimator.Length; ++i)
        {
            arrAnimator[i].enabled = true;
        }
    }

    private void DisableAnim(GameObject _frame)
    {
        Animator[] arrAnimator = _frame.GetComponentsInChildren<Animator>();
        for (int i = 0; i < arrAnimator.Length; ++i)
        {
            if (arrAnimator[i].gameObject.name.Equals("Sprite Buff_FX") == false)
            {
                arrAnimator[i].speed = 1000000;
            }
        }
    }

    IEnumerator CoCardAppear(FMResultCardFrame _frame, int _nPage, int _nIndex)
    {
        // Incremented before the first yield, which runs as soon as StartCoroutine is called. In a
        // loop of five, the waits are 0.18, 0.36, 0.54, 0.72 and 0.90 seconds.
        ++m_nTimeCount;
        yield return new WaitForSeconds(m_fCardInterval * m_nTimeCount);

        ++m_nAppearCount;

        MBSoundManager.Instance().PlayOneShot("evolution_2");
        _frame.gameObject.SetActive(true);
        _frame.UpdateGauge(m_pageDic[_nPage][_nIndex], true);

        // Only the page's last card to appear starts the next step.
        if (m_nAppearCount == m_pageDic[_nPage].Count)
        {
            StartCoroutine(CoShowProggressBar());
        }
    }

    IEnumerator CoShowProggressBar()
    {
        yield return new WaitForSeconds(0.5f);
        if (m_bNew)
        {
            MBGlobal.Instance().m_MainFrame.BuffAlert = m_bNew;
            MBGlobal.Instance().m_MainFrame.BuffAlertText = MBText.Popup_newcard_get;
            MBGlobal.Instance().m_MainFrame.SetNewTickerPos(0);
        }

        // Reads the current page at this moment, not the page of the card that finished. A
        // non-last page leads to an automatic turn; the last page leads to CoPostAppear.
        if (m_nPage < (m_pageDic.Count - 1))
        {
            StartCoroutine(CoNextPage());
        }
        else if (m_nPage == (m_pageDic.Count - 1))
        {
            StartCoroutine(CoPostAppear());
        }
    }

    IEnumerator CoNextPage()
    {
        yield return new WaitForSeconds(m_fPageInterval);
        // Takes the same path as the next button, so the new page's cards appear in turn and the
        // chain repeats.
        OnClickPageChangeButton(1);
    }

    IEnumerator CoPostAppear()
    {
        yield return new WaitForSeconds(0.5f);
        // This flag keeps PostAppear to a single call until Clear resets it.
        if (m_bAppearComplete == false)
        {
            string strPopupPath = string.Format("{0}Popup_OpenPack", MBResConst.UI_POPUP_PATH);
            FMOpenLandMarkPackPopup popup = MBUIStateManager.Instance.GetLoadedPopup(strPopupPath) as FMOpenLandMarkPackPopup;

            popup.PostAppear();
            if (m_pageDic.Count > 1)
            {
                // The previous button returns only after every page has been revealed.
                PrePageButton.gameObject.SetActive(true);
            }
            m_bAppearComplete = true;
        }
    }
}
