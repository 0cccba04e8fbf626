/*
 * Fills one nation cell with the nation's name and a grid of card frames. Each frame shows a
 * landmark at its top level and grade, its price, and whether the user has it or equips it. Frames
 * are kept in m_cardFrameList and reused across calls; new ones are created only when a list is
 * longer than any seen before, and surplus ones are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMLandMarkCollectionNationListItem : MonoBehaviour
{
    public UILabel Name;
    public UIGrid LandMarkGrid;
    private List<MBCardFrame2> m_cardFrameList = new List<MBCardFrame2>();
    public void InitListItem(int _nInfoIndex, List<MBCard> _cardList)
    {
        // The name comes from the first card, so _cardList must hold at least one entry.
        Name.text = _cardList[0].m_objNation.m_strName;
        var strPath = MBResConst.UI_COMMON_PATH + "Building_Card_00_0614";

        for (int i = 0; i < _cardList.Count; i++)
        {
            var info = new MBInfoCard(_cardList[i].m_nId);
            // Shows each card at m_nLvMax - 1, the same level used for its price.
            info.m_nLevel = _cardList[i].m_nLvMax - 1;
            info.grade = _cardList[i].m_eMaxGrade;
            info.m_objCard = _cardList[i];
            if (i < m_cardFrameList.Count)
            {
                m_cardFrameList[i].gameObject.SetActive(true);
                m_cardFrameList[i].SetCard(info, 20, false, MBCardFrame2.eFrameType.Normal);
                m_cardFrameList[i].m_objBuff.SetActive(false);
                m_cardFrameList[i].SetPrice(info.GetTotalPrice((int)_cardList[i].m_eMaxGrade, _cardList[i].m_nLvMax - 1, _cardList[i].m_imgType));
            }
            else
                m_cardFrameList.Add(CreateLandMarkCard(strPath, _cardList[i], info));

            var bDeckHave = MBUserInfo.Instance.HasCardDeck(_cardList[i].m_nId);
            var bEquip = MBUserInfo.Instance.IsEquipCard(_cardList[i].m_nId);
            m_cardFrameList[i].CollectionUseObj.SetActive(true);
            // An equipped card shows the use text in yellow; a deck card that is not equipped
            // shows the have text; a card absent from the deck shows the miss text.
            if (bDeckHave)
            {
                m_cardFrameList[i].UseState.text = bEquip ? MBText.landmark_use : MBText.landmark_have;
                m_cardFrameList[i].UseState.color = bEquip ? MBUtil.ColorBy256(255, 226, 32, 255) : Color.white;
            }
            else
            {
                m_cardFrameList[i].UseState.text = MBText.landmark_miss;
                m_cardFrameList[i].UseState.color = Color.white;
            }
        }
        if (m_cardFrameList.Count > _cardList.Count)
        {
            for (int i = _cardList.Count; i < m_cardFrameList.Count; i++)
            {
                m_cardFrameList[i].gameObject.SetActive(false);
            }
        }
        this.LandMarkGrid.Reposition();
    }

    private MBCardFrame2 CreateLandMarkCard(string _strItemPath, MBCard _card, MBInfoCard _infoCard)
    {
        // Loads the card prefab as a child of the grid, shrinks it to 0.45 scale and sets the same
        // card data and price that the reuse path applies.
        var cardFrame2 = MBUtil.LoadPrefabOrigTransform(_strItemPath, this.LandMarkGrid.gameObject).GetComponent<MBCardFrame2>();
        cardFrame2.SetCard(_infoCard, 20, false, MBCardFrame2.eFrameType.Normal);
        cardFrame2.m_objBuff.SetActive(false);
        cardFrame2.SetScale(0.45f);
        cardFrame2.SetButtonAndDrag(true, new Vector3(250.0f, 350.0f));
        cardFrame2.SetPrice(_infoCard.GetTotalPrice((int)_card.m_eMaxGrade, _card.m_nLvMax - 1, _card.m_imgType));
        return cardFrame2;
    }
}
