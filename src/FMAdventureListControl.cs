/*
 * Drives the adventure list grid from FMAdventureData.ShowAdventureInfoList, the shared list that
 * every method here reads. InitAdventureList and RefreshList map each entry to grid element type 0
 * (State value 0) or type 1 (any other state), and add up a height from those types. They then
 * show CoverDescObj when that height is below a threshold chosen from MBCameraScale.AspectPerBase.
 * The grid calls OnElementDetailUpdate so each FMAdventureListItemInfo initialises itself from the
 * matching entry. Selection and per-item refreshes find elements by AdventureIdx rather than by
 * grid position.
 */
using UnityEngine;

public class FMAdventureListControl : MonoBehaviour
{
    public MBGridOptimized AdventureGrid;
    public UIScrollView AdventureScrollView;

    public GameObject EmptyObj;

    public GameObject CoverDescObj;

    /// <summary>
    /// A value of 0 means nothing is selected, which is what DeselectedItem sets.
    /// </summary>
    int m_nSelectedAdventureIndex = 0;  //어떤 그리드가 선택되었는지 인덱스도 보관(인덱스가 없어서..)



    // 리스트 초기화
    public void InitAdventureList()
    {
        if (FMAdventureData.ShowAdventureInfoList.Count > 0)
        {
            int currentH = 0;

            // The callback is registered before any element is set or inserted.
            AdventureGrid.OnElementDetailUpdate = OnElementDetailUpdate;
            for (int i = 0; i < FMAdventureData.ShowAdventureInfoList.Count; ++i)
            {
                // Type 0 elements add 256 to the height and pass 0 as the grid's last argument,
                // while type 1 elements add 318 and pass 62. For example, entries of type 0, 1, 1
                // total 256 + 318 + 318 = 892.
                int type = (int)FMAdventureData.ShowAdventureInfoList[i].State == 0 ? 0 : 1;
                // Existing grid elements are reused through SetObject, and only indexes past the
                // current element count are inserted.
                if (i < AdventureGrid.Elements.Count)
                    AdventureGrid.SetObject(i, type, i, (type == 0 ? 0 : 62));
                else
                    AdventureGrid.InsertObject(i, type, i, false, (type == 0 ? 0 : 62));

                currentH += (type == 0 ? 256 : 318);
            }

            // 리셋 위치
            AdventureGrid.resetPosAll();
            AdventureScrollView.ResetPosition();

            EmptyObj.SetActive(false);

            // The threshold is 769 when AspectPerBase is at least 1, 893 at 0.9 or below, and 1087
            // in between. With the 892 above, the cover shows at 0.9 but not at 1.0.
            if(MBCameraScale.AspectPerBase >= 1f)
            {
                //  기본
                CoverDescObj.SetActive( currentH < 769 );
            }
            else if(MBCameraScale.AspectPerBase <= 0.9f && MBCameraScale.AspectPerBase < 1f)
            {
                //  아이폰
                CoverDescObj.SetActive( currentH < 893 );
            }
            else
            {
                //  트랜스포머들
                CoverDescObj.SetActive( currentH < 1087 );
            }

        }
        else if (FMAdventureData.ShowAdventureInfoList.Count == 0)   // 이게 빈(카카오x, 캐릭터x)
        {
            // With no entries, the scroll view itself is hidden and the empty placeholder is
            // shown.
            AdventureScrollView.gameObject.SetActive(false);
            EmptyObj.SetActive(true);

            CoverDescObj.SetActive(false);
        }
        Debug.Log1("insert");
    }


    public void SelectedItem( int _nInfoListIndex )
    {
        // The argument is a position in ShowAdventureInfoList, not a grid index; the entry's
        // AdventureIdx is what gets stored.
        m_nSelectedAdventureIndex = FMAdventureData.ShowAdventureInfoList[_nInfoListIndex].AdventureIdx;
    }
    public void DeselectedItem()
    {
        m_nSelectedAdventureIndex = 0;
    }
    public FMAdventureListItemInfo GetSelectedItemInfo()
    {
        for( int i = 0; i < AdventureGrid.Elements.Count; ++i)
        {
            // Elements without a live object are skipped. Null is returned when no element's
            // AdventureIdx matches.
            if( AdventureGrid.Elements[i].gameObject != null && AdventureGrid.Elements[i].gameObject.GetComponent<FMAdventureListItemInfo>().AdventureIdx == m_nSelectedAdventureIndex)
            {
                return AdventureGrid.Elements[i].gameObject.GetComponent<FMAdventureListItemInfo>();
            }
        }
        return null;
    }



    // 리스트 정보 갱신
    public void RefreshList()
    {
        // Only existing elements are updated or removed here; the loop never inserts, so entries
        // beyond the current element count are not added by this method.
        int currentH = 0;

        for (int i = 0; i < AdventureGrid.Elements.Count; ++i)
        {
            if (i < FMAdventureData.ShowAdventureInfoList.Count)
            {
                int type = (int)FMAdventureData.ShowAdventureInfoList[i].State == 0 ? 0 : 1;
                AdventureGrid.SetObject(i, type, i, (type == 0 ? 0 : 62));
                currentH += (type == 0 ? 256 : 318);
            }
            else
            {
                // Extra elements are removed; the index steps back to the element shifted into its
                // place.
                AdventureGrid.RemoveObject(i, true);
                --i;
            }
        }

        // After removals, the grid refreshes its scroll elements and repositions them all; the
        // scroll view position is not reset here.
        AdventureGrid.RefreshScrollElement();
        AdventureGrid.resetPosAll();

        EmptyObj.SetActive(FMAdventureData.ShowAdventureInfoList.Count == 0);

        if (MBCameraScale.AspectPerBase >= 1f)
        {
            //  기본
            CoverDescObj.SetActive(currentH < 769);
        }
        else if (MBCameraScale.AspectPerBase <= 0.9f && MBCameraScale.AspectPerBase < 1f)
        {
            //  아이폰
            CoverDescObj.SetActive(currentH < 893);
        }
        else
        {
            //  트랜스포머들
            CoverDescObj.SetActive(currentH < 1087);
        }
    }

    // 리스트 정보 갱신
    public void RefreshAdventureItem(AdventureInfo _info)
    {
        // Updates only the first element whose AdventureIdx matches; elements without a live
        // object are skipped.
        for (int i = 0; i < AdventureGrid.Elements.Count; ++i)
        {
            GameObject obj = AdventureGrid.Elements[i].gameObject;
            if (obj != null && obj.GetComponent<FMAdventureListItemInfo>().AdventureIdx == _info.AdventureIdx)
            {
                obj.GetComponent<FMAdventureListItemInfo>().RefreshAdventureItem(_info);
                break;
            }
        }
    }


    public void RefreshRemainTime()
    {
        // With no entries nothing is refreshed; otherwise each live element updates its own
        // remaining time.
        if (FMAdventureData.ShowAdventureInfoList.Count == 0) return;

        for (int i = 0; i < AdventureGrid.Elements.Count; ++i)
        {
            GameObject obj = AdventureGrid.Elements[i].gameObject;
            if (obj != null)
            {
                obj.GetComponent<FMAdventureListItemInfo>().RefreshRemainTime();
            }
        }
    }





    int OnGetItemCount()
    {
        return FMAdventureData.ShowAdventureInfoList.Count;
    }

    void OnElementDetailUpdate(int _nIndex, int _nType, GameObject _obj, int _nObjIndex)
    {
        // _nIndex indexes ShowAdventureInfoList, so grid and data indexes must stay in step. The
        // Init and Refresh loops keep them in step by passing i for both.
        _obj.GetComponent<FMAdventureListItemInfo>().InitAdventureItem(_nIndex, _nType,FMAdventureData.ShowAdventureInfoList[_nIndex]);
    }




    // 첫 번째 모험 리스트 아이템 오브젝트 반환
    public GameObject GetAdventureBtn()
    {
        GameObject obj = null;

        Debug.Log1("AdventureGrid.Elements.Count : " + AdventureGrid.Elements.Count);
        // Only the element at index 0 can be returned, because the loop breaks on i == 0 and never
        // accepts a later index.
        for (int i = 0; i < AdventureGrid.Elements.Count; ++i)
        {
            GameObject tparent = AdventureGrid.Elements[i].gameObject;
            Debug.Log1("element" + tparent.name);
            if (tparent != null)
            {
                if (i == 0)
                {
                    Debug.Log1("element : " + tparent.name);
                    obj = tparent;
                    break;
                }

            }
        }

        return obj;
    }
}
