/*
 * Tracks the player's one-time start item choice for the waiting room, plus a separate "Com"
 * choice, and stores each as an integer in PlayerPrefs under a key built from the current user's
 * UID. The getters treat 0 as "nothing selected" and reload from PlayerPrefs when they see it.
 * SetSelectStartitem marks the matching entry in the UI item list and shows its info text. Outside
 * tutorial mode it also records the item's gold or diamond price, refreshes the top bar and saves
 * the choice.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 대기실 시작아이템
/// 1회성 아이템입니다.
/// </summary>
public class FMStartItemManager : Singleton<FMStartItemManager> {
   private static FMStartItemManager _instance;
   /// <summary>
   /// Selected start item id. 0 means none, and it is also the value a missing PlayerPrefs key
   /// yields.
   /// </summary>
   public int m_nSelectItem = 0;
   public int m_nSelectItemCom = 0;
   public int m_nItemPriceCon = 0;
   public int m_nItemPriceRuby = 0;
   
   public List<FMStartItem> m_listStartItem;
   public UILabel m_labelItemInfo;

   bool m_bTutorial = false;

   // 스타트 아이템 한번만 선택할 수 있도록 셋팅
   public bool StopStartItemSelect = false;

   // 다시 매칭인지 체크함
   bool m_bReMatch = false;

   FMStartItemManager()
   {
   }

   public static FMStartItemManager Instance()
   {
      if (_instance == null) {
         _instance = new FMStartItemManager();
      }
      return _instance;
   }

   public bool IsReMatch
   {
       get { return m_bReMatch; }
       set { m_bReMatch = value; }
   }

   int m_nTutoIdx = -1;

   public int TutoIdx
   {
       get { return m_nTutoIdx; }
       set { m_nTutoIdx = value; }
   }

   public bool IsTutorial
   {
       get { return m_bTutorial; }
       set { m_bTutorial = value; }
   }

   public int StartItemPriceCon
   {
       get { return m_nItemPriceCon; }
       set { m_nItemPriceCon = value; }
   }

   public int StartItemPriceRuby
   {
       get { return m_nItemPriceRuby; }
       set { m_nItemPriceRuby = value; }
   }

   public void SetItemIdCom(int _itemId)
   {
      m_nSelectItemCom = _itemId;
   }

   public void SetItemId( int _itemId )
   {
      m_nSelectItem = _itemId;
   }

   public int GetItemIdCom()
   {
      // A cached 0 forces a reload; if the stored value is also 0, every call reads PlayerPrefs
      // again.
      if (m_nSelectItemCom == 0) {
         LoadStartItemCom();
      }
      return m_nSelectItemCom;
   }
   public int GetItemId()
   {
       if (m_nSelectItem == 0)
       {
           LoadStartItem();
       }

      return m_nSelectItem;
   }

   public void SaveStartItemCom()
   {
      // For UID "abc" the key is "abc_StartITemCom". Load builds the same string, so both must
      // change together.
      string strKey = string.Format("{0}_StartITemCom", MBUserInfo.Instance.strUID);
      PlayerPrefs.SetInt(strKey, m_nSelectItemCom);
   }

   public int LoadStartItemCom()
   {
      string strKey = string.Format("{0}_StartITemCom", MBUserInfo.Instance.strUID);
      // Returns 0 when the key has never been saved for this UID.
      m_nSelectItemCom = PlayerPrefs.GetInt(strKey, 0);
      return m_nSelectItemCom;
   }

   public void SaveStartItem()
   {
      string strKey = string.Format("{0}_StartITem", MBUserInfo.Instance.strUID);
      PlayerPrefs.SetInt(strKey, m_nSelectItem);
   }

   public int LoadStartItem()
   {
      string strKey = string.Format("{0}_StartITem", MBUserInfo.Instance.strUID);
      m_nSelectItem = PlayerPrefs.GetInt(strKey, 0);

      return m_nSelectItem;
   }

   public void SetSelectStartitem()
   {
      if (m_listStartItem == null)
      {
         return;
      }

      // Prices are reset first, so if nothing matches, or in tutorial mode, both stay 0.
      ClearConRuby();

      for (int i = 0; i < Instance().m_listStartItem.Count; i++)
      {
         FMStartItem item = Instance().m_listStartItem[i];
         if( item != null)
         {
            // Each entry is unchecked before the id comparison, so only entries whose id equals
            // m_nSelectItem end up checked.
            item.SetCheckVisible(false);

            if (m_nSelectItem == item.GetItemId() )
            {
               item.SetCheckVisible(true);

               if (m_labelItemInfo != null)
               {
                  m_labelItemInfo.text = item.GetItemInfo();
               }

               if (IsTutorial == false)
               {
                   // 가격표시
                   MB_SHOP_TYPE_PRICE pricetpe = item.GetPriceType();
                   double dPrice = item.GetPrice();
                   // Only one price field is set per item and the other keeps its 0 from
                   // ClearConRuby. A diamond item priced 30.0 gives Ruby 30 and Con 0; the int
                   // cast drops any fraction.
                   if (pricetpe == MB_SHOP_TYPE_PRICE.GOLD)
                   {
                       m_nItemPriceCon = (int)dPrice;
                   }
                   else if (pricetpe == MB_SHOP_TYPE_PRICE.DIAMOND)
                   {
                       m_nItemPriceRuby = (int)dPrice;
                   }
                   
                   RefreshConRuby();
               }

            }
         }
      }

      // With no selection, the label shows the random-buff prompt instead of item info.
      if (m_nSelectItem == 0 )
      {
         if (m_labelItemInfo != null)
         {
            m_labelItemInfo.text = MBText.waiting_room_randombuff_choice;
         }
      }

      // 저장
      if (IsTutorial == false)
      {
          SaveStartItem();
      }
   }



   ///////////////////////////////////////////////////////////
   // 선택된 스타트아이템 가격 표시
   // 골드 , 루비

   public void ClearConRuby()
   {
      m_nItemPriceCon = 0;
      m_nItemPriceRuby = 0;
      RefreshConRuby();
   }

   public void RefreshConRuby()
   {
       // Redraws the top bar from the user's current diamond and gold totals; the price fields are
       // not read here.
       MBTopInfomation.Instance.RefreshDiamond(MBUserInfo.Instance.nDiamond.Val);
       MBTopInfomation.Instance.RefreshGold(MBUserInfo.Instance.nGold.Val);
   }
}
