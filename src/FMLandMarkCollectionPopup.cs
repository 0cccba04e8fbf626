/*
 * Opens the landmark collection by hiding the card deck scene's land tab, grouping nations into
 * four lines and open cards by nation, then handing both maps to the nation selector. Closing or
 * disabling shows the land tab again and destroys its background texture.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMLandMarkCollectionPopup : MBPopupLayer
{
    [Header("FMLandMarkCollectionPopup")]
    public UILabel Title;
    public FMLandMarkCollectionNationSelect NationSelect;
    public FMLandMarkCollectionNationList NationList;
    private Dictionary<MB_NATION_GROUP, List<MB_NATION>> m_lineDic = new Dictionary<MB_NATION_GROUP, List<MB_NATION>>();
    private Dictionary<MB_NATION, List<MBCard>> m_nationDic = new Dictionary<MB_NATION, List<MBCard>>();

    private void OnDisable()
    {
        Scene021CardDeck pCurState = (Scene021CardDeck)MBSceneManager.Instance().GetCurrentSceneState();
        pCurState.m_landTab.gameObject.SetActive(true);
        pCurState.m_landTab.DestroyBGTexture();
    }

    public void InitLandMarkCollection()
    {
        Scene021CardDeck pCurState = (Scene021CardDeck)MBSceneManager.Instance().GetCurrentSceneState();
        pCurState.m_landTab.gameObject.SetActive(false);
        this.SetString();
        // The maps are filled with Add and never cleared, so initialization must run once per
        // popup instance; repeating it would throw on duplicate keys.
        m_lineDic.Add(MB_NATION_GROUP.FIRST_LINE, new List<MB_NATION>());
        m_lineDic.Add(MB_NATION_GROUP.SECOND_LINE, new List<MB_NATION>());
        m_lineDic.Add(MB_NATION_GROUP.THIRD_LINE, new List<MB_NATION>());
        m_lineDic.Add(MB_NATION_GROUP.FOURTH_LINE, new List<MB_NATION>());


        for (int i = 0; i < FMLandInfoData.l_landInfoData.Count; i++)
        {
           
            // Entries with a nation code of zero or less are skipped; each positive code must be
            // unique or Add throws.
            if(FMLandInfoData.l_landInfoData[i].nNationCode > 0)
            {
                m_nationDic.Add((MB_NATION)FMLandInfoData.l_landInfoData[i].nNationCode, new List<MBCard>());
                m_lineDic[FMLandInfoData.l_landInfoData[i].m_objNation.m_eGroup].Add(FMLandInfoData.l_landInfoData[i].m_objNation.m_eNation);
            }

        }
        List<MBCard> openCard = MBCard.s_listOpenCard;
        for (int i = 0; i < openCard.Count; i++)
        {
            MBCard pCard = openCard[i];
            if (m_nationDic.ContainsKey(pCard.m_objNation.m_eNation))
            {
                // Skips cards already listed. Nations with open cards but no land info get their
                // own entry, which no line list refers to, so OnClickLine never shows them.
                if (!m_nationDic[pCard.m_objNation.m_eNation].Contains(pCard))
                {
                    m_nationDic[pCard.m_objNation.m_eNation].Add(pCard);
                }
            }
            else
            {
                m_nationDic.Add(pCard.m_objNation.m_eNation, new List<MBCard>() { pCard });
            }
        }


            NationSelect.InitNationSelect(m_lineDic, m_nationDic);
    }



    public void OnClickClose()
    {
        // Begins the close, then shows the land tab that the popup hid on init.
        CloseStart();

        Scene021CardDeck pCurState = (Scene021CardDeck)MBSceneManager.Instance().GetCurrentSceneState();
        pCurState.m_landTab.gameObject.SetActive(true);
        pCurState.m_landTab.DestroyBGTexture();
    }
    public override void OnClickedBackKey()
    {
        OnClickClose();
    }
    private void SetString()
    {
        Title.text = MBText.landmark_collection;    // 랜드마크 컬렉션
    }
}
