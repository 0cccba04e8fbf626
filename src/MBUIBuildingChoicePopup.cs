/*
 * Shows one chosen building card next to the placed cards of the same nation, and lets the user
 * swap one placed card for the chosen one. Awake caches the card frames under Root/Change and
 * Root/Choice, and SetData fills them. A click on a change frame goes to OnClickedEquip, which
 * builds the new deck list and saves it in a coroutine. UpdateClose then refreshes the land tab if
 * a save happened and hides the popup. m_bUpdateInfo carries that "a save happened" state from the
 * save coroutine to UpdateClose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MBUIBuildingChoicePopup : MonoBehaviour
{
   public GameObject m_objController;

   private MBCardFrame2 m_choiceCardFrame;
   /// <summary>
   /// Keyed by child index under Change. Children without an MBCardFrame2 are skipped, so keys can
   /// have gaps: frames on children 0, 1 and 3 give keys 0, 1 and 3.
   /// </summary>
   private Dictionary<int, MBCardFrame2> m_listChangeCardFrame = new Dictionary<int, MBCardFrame2 > ();

   MB_NATION m_emNation;
   /// <summary>
   /// Set to true only after a save finishes; UpdateClose reads it to decide whether to reload the
   /// inventory.
   /// </summary>
   bool m_bUpdateInfo;
   private Transform m_root;

   void Awake()
   {
		m_root = this.transform.Find("Root");
		Transform trans_change_panel = m_root.Find("Change");
		Transform trans_choice_panel = m_root.Find("Choice");

		for (int i = 0; i < trans_change_panel.childCount; i++)
		{
          MBCardFrame2 card_frame = MBUtil.GetComponent<MBCardFrame2>(trans_change_panel.GetChild(i).gameObject);
          if (card_frame == null)
              continue;

          m_listChangeCardFrame.Add(i, card_frame);
       }

       // Only the first child of the Choice panel is used as the chosen-card frame.
       m_choiceCardFrame = MBUtil.GetComponent<MBCardFrame2>(trans_choice_panel.GetChild(0).gameObject);


        m_bUpdateInfo = false;
    }

    void OnEnable()
    {
        if(m_root != null)
        {
            // Stopping first keeps a tween from an earlier enable from competing with the new one.
            iTween.Stop(m_root.gameObject);
            // The panel starts 1000 units below its place and eases to the local origin over 0.5
            // seconds.
            m_root.localPosition = new Vector3(0, -1000, 0);
            iTween.MoveTo(m_root.gameObject, iTween.Hash("position", Vector3.zero, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
        }
    }

    public void SetData(MBInfoCard selectCard)
    {
        m_choiceCardFrame.SetCard(selectCard, 120, false, MBCardFrame2.eFrameType.Normal, false, 1, false, 0, false);

       m_emNation = selectCard.nationCode;

       // Matching placed cards fill frames 0, 1, 2 in order. count only advances when a frame
       // exists, so with keys 0, 1 and 3 the third card finds no key 2 and no later card is shown.
       int count = 0;
       for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
       {
          MBInfoCard cardInfo = MBUserInfo.Instance.listCard[i];
          if (m_emNation == cardInfo.nationCode)
          {
                // Cards with deck nation 0 are not placed in any deck and are not offered for
                // swapping.
                if (cardInfo.m_deckNation == 0)
                    continue;

                if ( m_listChangeCardFrame.ContainsKey(count))
                {
                    m_listChangeCardFrame[count].SetCard(cardInfo, 120, false, MBCardFrame2.eFrameType.Normal, false, 1, false, 0, false);
                    count++;
                }
            }
       }

    }

    IEnumerator UpdateClose()
    {
       if (m_bUpdateInfo)
       {
          // Waits for the inventory request to finish before the land tab reads its data.
          yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuildingInven());

          MBUIBuildingTabLand landTap = m_objController.GetComponent<MBUIBuildingTabLand>();
          if (landTap != null)
          {
              landTap.ResetElements();
              landTap.UpdateElementData();
          }
          else
          {
              Debug.LogError("### Not Found MBUIBuildingTabLand.");
          }
        }
        else
        {
            // Waits one frame so both branches reach the arrangement and hide steps only after
            // yielding.
            yield return null;
        }

        MBUtilBuilding.ArrangementSolt_V2();
        // Hiding this object is the last step; it also ends any coroutines running on it.
        this.gameObject.SetActive(false);
    }

    public void OnClickX()
    {
        StartCoroutine(UpdateClose());
    }


    IEnumerator UpdateSaveBuildingDeck(List<MBInfoCard> equipList)
    {
       // The flag and the close run only after the save coroutine completes.
       yield return StartCoroutine(MBUtilBuilding.PlaySaveBuildingDeck2(this, equipList));

       m_bUpdateInfo = true;
       OnClickX();
   }

    public void OnClickedEquip(GameObject frame)
   {
       MBCardFrame2 clickFrame = MBUtil.GetComponent<MBCardFrame2>(frame);
       if(clickFrame != null)
       {
            // The new list holds every placed card except the clicked one, plus the chosen card
            // tagged with this popup's nation. The result is that the chosen card replaces the
            // clicked one.
            List<MBInfoCard> equipList = new List<MBInfoCard>();

            for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
            {
                MBInfoCard _card = MBUserInfo.Instance.listCard[i];
                if (_card == null)
                    continue;

                if (_card.m_deckNation == 0)
                {
                    // Among unplaced cards, only the one shown in the choice frame is added to the
                    // list.
                    if (m_choiceCardFrame.m_infoCard.m_i64InvenId == _card.m_i64InvenId)
                    {
                        _card.m_deckNation = (int)m_emNation;
                        equipList.Add(_card);
                    }
                }
                else
                {
                    if (clickFrame.m_infoCard.m_i64InvenId == _card.m_i64InvenId)
                    {
                        continue;
                    }
                    
                    equipList.Add(MBUserInfo.Instance.listCard[i]);
                }
            }

           // Arrangement runs before the save coroutine starts, and UpdateClose runs it again at
           // the end.
           MBUtilBuilding.ArrangementSolt_V2();
           StartCoroutine(UpdateSaveBuildingDeck(equipList));
       }
   }
}
