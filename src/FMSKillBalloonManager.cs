/*
 * Shows speech-balloon prefabs for players' skill use in four screen corners. MakeBalloon stores
 * the skill details in fields and picks the corner from the player's order; GetPosition then
 * shifts balloons already in that corner. MakeBalloon then either instantiates a new balloon with
 * MakeObj or reuses an idle balloon of the same side with RecycleObj. Each balloon gets a
 * completion callback that hides it and marks its slot idle, which makes it reusable.
 * m_listBalloon keeps every balloon created until AllDestoryObj destroys them all and empties it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FMSKillBalloonManager : Singleton<FMSKillBalloonManager>
{
    /// <summary>
    /// Slot record for one balloon. m_bUse is true while it is shown, and eBalloonPos is its
    /// corner, reset to Null once it is idle. eDirection is the prefab side and stays set after the
    /// balloon goes idle, so the reuse search can match it.
    /// </summary>
    public class FMSkillBalloonClass
    {
        public GameObject                      m_objBalloon;
        public bool                            m_bUse;
        public BalloonPos                      eBalloonPos;
        public DirectionPos                    eDirection;
        public bool                            m_bWarring;

        public FMSkillBalloonClass()
        {
            m_objBalloon = null;
            m_bUse = false;
            eBalloonPos = BalloonPos.Null;
            eDirection  = DirectionPos.Null;
            m_bWarring = false;
        }
    }

    /// <summary>
    /// GetPosition returns Vector3.zero for Null or Max.
    /// </summary>
    public enum BalloonPos
    {
        Null = -1,
        LeftTop,
        LeftBottom,
        RightTop,
        RightBottom,
        Max,
    }

    public enum DirectionPos
    {
        Null = 0,
        Left,
        Right,
    }

    public enum BalloonShowType
    {
        Null = 0,
        Character = 1,    //캐릭터 기준
        Building = 2,      //건물 기준
        Lucky = 3,        //LuckyMoney
    }

    public enum BalloonSkillType
    {
        Null = 0,
        Bankrupt = 1,        //파산계획서
        MyBuildingUp = 2,      //건설계획서
        AllyBuildingUp = 3,      //개발계획서
        Max = 4,
    }

    /// <summary>
    /// Holds the callback built by the latest MakeObj or RecycleObj. Clearing it after SetPos does
    /// not cancel the callback, since SetPos already holds its own reference.
    /// </summary>
    Action                                  m_CompleteAction;
    List< FMSkillBalloonClass >             m_listBalloon;
    
    /// <summary>
    /// Set by MakeBalloon and read by MakeObj and RecycleObj, which therefore use the latest
    /// MakeBalloon's values.
    /// </summary>
    MBChessMan                              m_chessman;
    BalloonShowType                         m_eShowType;
    BalloonSkillType                        m_eSkillType;
    int                                     m_nSkillIdx;
    bool                                    m_bExpire;
    FMSkillBalloon                          m_skillScript;

    /// <summary>
    /// m_listBalloon is always null when this private constructor runs, so the first branch creates
    /// the list.
    /// </summary>
    private FMSKillBalloonManager()
    {
        if (null == m_listBalloon)
        {
            m_listBalloon = new List<FMSkillBalloonClass>();
        }
        else
        {
            m_listBalloon.Clear();
        }
    }

    #region override
    //캐릭터 order로 위치 반환
    public BalloonPos GetPos(MBChessMan chessman)
    {
        // Order 0 maps to top left, 1 to bottom right, 2 to top right and 3 to bottom left; any
        // other order keeps the top-left default.
        BalloonPos ePos = BalloonPos.LeftTop;
        switch (chessman.e_UserInfoOrder)
        {
            case MB_CHESSMAN_USERINFO.ORDER_0:
                ePos = BalloonPos.LeftTop;
                break;
            case MB_CHESSMAN_USERINFO.ORDER_1:
                ePos = BalloonPos.RightBottom;
                break;
            case MB_CHESSMAN_USERINFO.ORDER_2:
                ePos = BalloonPos.RightTop;
                break;
            case MB_CHESSMAN_USERINFO.ORDER_3:
                ePos = BalloonPos.LeftBottom;
                break;
        }

        return ePos;
    }

    /// <summary>
    /// Returns the base local position for a new balloon in the given corner. As a side effect, it
    /// moves every in-use balloon already in that corner by 165 toward the vertical middle, so the
    /// newest balloon takes the corner spot.
    /// </summary>
    public Vector3 GetPosition(BalloonPos _ePos, bool _bWarring)
    {
        Vector3 vPos = Vector3.zero;

        //활성화 된 풍선 개수 체크
        List<FMSkillBalloonClass> listTemp = new List<FMSkillBalloonClass>();

        for (int i = 0; i < m_listBalloon.Count ; ++i)
        {
            FMSkillBalloonClass temp = m_listBalloon[i];
            if(null != temp &&
               null != temp.m_objBalloon &&
               true == temp.m_bUse)
            {
                listTemp.Add(m_listBalloon[i]);
            }
        }

        for (int i = listTemp.Count - 1; i >= 0;  --i)
        {
            FMSkillBalloonClass temp = listTemp[i];
            
            // 같은 방향의 오브젝트가 있으면 최근꺼의 오프셋값보다 높게배치
            if(temp.eBalloonPos == _ePos)
            {
                Vector3 tempPos = temp.m_objBalloon.transform.localPosition;
                float fY = 0f;
                // Top corners push older balloons down and bottom corners push them up. For
                // example, with one LeftTop balloon at y 272, a new LeftTop call moves it to 107
                // and returns (-456, 272, 0); a third call moves those two to 107 and -58.
                if (BalloonPos.LeftTop == _ePos || BalloonPos.RightTop == _ePos)
                {
                    fY = -165f;
                }
                else
                {
                    fY = 165f;
                }

                temp.m_objBalloon.transform.localPosition = new Vector3(tempPos.x, tempPos.y + fY, tempPos.z);
            }
        }
            switch (_ePos)
            {
                case BalloonPos.LeftTop:
                    vPos = new Vector3(-456f, 272f, 0f);
                    break;
                case BalloonPos.LeftBottom:
                    vPos = new Vector3(-456f, -288f, 0f);
                    break;
                case BalloonPos.RightTop:
                    vPos = new Vector3(452f, 272f, 0f);
                    break;
                case BalloonPos.RightBottom:
                    vPos = new Vector3(452f, -288f, 0f);
                    break;
            }


        return vPos;
    }
    #endregion
    /// <summary>
    /// Fields are set first because MakeObj and RecycleObj read m_eShowType, m_eSkillType and
    /// m_bExpire from them. GetPosition runs before the reuse search, so the corner is shifted on
    /// both paths.
    /// </summary>
    public void MakeBalloon(MBChessMan chessman, BalloonShowType eShowType, BalloonSkillType eSkillType, int nBuildingSkill, bool bExpire = false, int skillExp = 0, bool _bWarring = false)
    {
        string                                  strCharName = MBGameUserInfoManager.Instance().GetUserInfoStringSubfix(chessman.e_UserInfoOrder);
        m_chessman                      = chessman;
        m_eShowType                     = eShowType;
        m_eSkillType                    = eSkillType;
        m_nSkillIdx                     = nBuildingSkill;
        m_bExpire                       = bExpire;

        BalloonPos ePos                 = BalloonPos.LeftTop;;
        ePos                            = this.GetPos(chessman);
        Vector3 vDestPos                = this.GetPosition(ePos, _bWarring);

        // bCanRecycle stays true when no idle balloon fits, and true leads to MakeObj creating a
        // new prefab. An idle balloon with direction Left fits the left corners, and any other
        // direction fits the right corners. The first fit in list order sets it false and passes
        // its index to RecycleObj.
        bool bCanRecycle = true;
        int nIdx = 0;
        for (int i = 0; i < m_listBalloon.Count; ++i)
        {
            FMSkillBalloonClass     temp = m_listBalloon[i];
            if(null != temp &&
               null != temp.m_objBalloon &&
               false == temp.m_bUse)
            {
                if(DirectionPos.Left == temp.eDirection)
                {
                    if (BalloonPos.LeftBottom == ePos || BalloonPos.LeftTop == ePos)
                    {
                        bCanRecycle = false;
                        nIdx = i;
                        break;
                    }
                }
                else
                {
                    if (BalloonPos.RightBottom == ePos || BalloonPos.RightTop == ePos)
                    {
                        bCanRecycle = false;
                        nIdx = i;
                        break;
                    }
                }
            }
        }

        Debug.Log("#### 유저스킬 이팩트, MakePrefab:" + bCanRecycle);
        if(true == bCanRecycle)
        {
            this.MakeObj(ePos, vDestPos, eShowType, m_nSkillIdx, skillExp, _bWarring);
        }
        else
        {
            this.RecycleObj(nIdx, ePos, vDestPos, eShowType, m_nSkillIdx, skillExp, _bWarring);
        }
    }




    /// <summary>
    /// Instantiates the left or right prefab, initializes its FMSkillBalloon and places it under
    /// the corner's UI object, with bStretch always false here. Nothing is added to the list if the
    /// prefab fails to load.
    /// </summary>
    public void MakeObj(BalloonPos ePos, Vector3 vPos, BalloonShowType eShowType, int nskillIdx, int skillExp = 0, bool _bWarring = false)
    {
        GameObject      objParentObj    = null;
        m_skillScript   = null;
        bool bStretch   = false;
        switch (ePos)
        {
            case BalloonPos.LeftTop:
                objParentObj = MBGamePlayManager.Instance().m_SceneGame.m_objUiLeftTop;
                break;
            case BalloonPos.LeftBottom:
                objParentObj = MBGamePlayManager.Instance().m_SceneGame.m_objUiLeftBottom;
                break;
            case BalloonPos.RightTop:
                objParentObj = MBGamePlayManager.Instance().m_SceneGame.m_objUiRightTop;
                break;
            case BalloonPos.RightBottom:
                objParentObj = MBGamePlayManager.Instance().m_SceneGame.m_objUiRightBottom;
                break;
        }

        FMSkillBalloonClass balloonClass = new FMSkillBalloonClass();

        string strBalloon = "CharSkillBalloon_L";
        if(BalloonPos.LeftBottom == ePos || BalloonPos.LeftTop == ePos)
        {
            strBalloon = "CharSkillBalloon_L";
        }
        else
        {
            strBalloon = "CharSkillBalloon_R";
        }

        balloonClass.m_objBalloon = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + strBalloon);


        if (null != balloonClass.m_objBalloon)
        {
            m_skillScript   = balloonClass.m_objBalloon.GetComponent<FMSkillBalloon>();
            m_skillScript.Init(m_eShowType, m_eSkillType, nskillIdx, m_bExpire, skillExp, _bWarring);

            // Captures this slot object, so when the balloon finishes it hides itself and goes
            // idle for MakeBalloon's reuse search.
            m_CompleteAction = () =>
            {
                balloonClass.m_bUse         = false;
                balloonClass.m_objBalloon.SetActive(false);
                balloonClass.eBalloonPos    = BalloonPos.Null;
                balloonClass.m_bWarring = false;
            };

            m_skillScript.SetPos(objParentObj.transform, vPos, m_chessman, bStretch, m_CompleteAction, eShowType);
            // Marked in use and stored after SetPos, so later GetPosition calls shift it and later
            // MakeBalloon calls can reuse it.
            balloonClass.m_bUse = true;
            balloonClass.eBalloonPos = ePos;
            balloonClass.m_bWarring = _bWarring;
            if (BalloonPos.LeftBottom == ePos || BalloonPos.LeftTop == ePos)
            {
                balloonClass.eDirection = DirectionPos.Left;
            }
            else
            {
                balloonClass.eDirection = DirectionPos.Right;
            }
            m_listBalloon.Add(balloonClass);
            

            if(null != m_CompleteAction)
            {
                m_CompleteAction = null;
            }

        }
    }

    /// <summary>
    /// Reuses the idle balloon at nIdx under the same corner parents as MakeObj, but bStretch is
    /// true for the two left corners and false for the right ones.
    /// </summary>
    public void RecycleObj(int nIdx, BalloonPos ePos, Vector3 vPos, BalloonShowType eShowType, int nSkillIdx, int skillExp = 0, bool _bWarring = false)
    {
        GameObject      objParentObj    = null;
        m_skillScript                   = null;
        bool bStretch = false;
        switch (ePos)
        {
            case BalloonPos.LeftTop:
                objParentObj = MBGamePlayManager.Instance().m_SceneGame.m_objUiLeftTop;
                bStretch = true;
                break;
            case BalloonPos.LeftBottom:
                objParentObj = MBGamePlayManager.Instance().m_SceneGame.m_objUiLeftBottom;
                bStretch = true;
                break;
            case BalloonPos.RightTop:
                objParentObj = MBGamePlayManager.Instance().m_SceneGame.m_objUiRightTop;
                break;
            case BalloonPos.RightBottom:
                objParentObj = MBGamePlayManager.Instance().m_SceneGame.m_objUiRightBottom;
                break;
        }

        m_skillScript = m_listBalloon[nIdx].m_objBalloon.GetComponent<FMSkillBalloon>();

        if (null != m_skillScript)
        {
            m_skillScript.Init(m_eShowType, m_eSkillType, nSkillIdx, m_bExpire, skillExp, _bWarring);
            
            if(null != m_CompleteAction)
            {
                m_CompleteAction = null;
            }

            // Unlike MakeObj's callback, this one looks the slot up by index when it runs, so it
            // resets whatever slot sits at nIdx at that time.
            m_CompleteAction = () =>
            {
                m_listBalloon[nIdx].m_bUse                  = false;
                m_listBalloon[nIdx].m_objBalloon.SetActive(false);
                m_listBalloon[nIdx].eBalloonPos             = BalloonPos.Null;
                m_listBalloon[nIdx].m_bWarring = false;
            };

            m_skillScript.SetPos(objParentObj.transform, vPos, m_chessman, bStretch, m_CompleteAction, eShowType);

            if(null != m_listBalloon[nIdx])
            {
                // Records the corner so GetPosition counts this balloon; eDirection already fits,
                // since reuse only picks a slot of the matching side.
                m_listBalloon[nIdx].m_bUse          = true;
                m_listBalloon[nIdx].eBalloonPos     = ePos;
                m_listBalloon[nIdx].m_bWarring = _bWarring;
            }
        }
    }

    /// <summary>
    /// Destroys every balloon object and empties the list, so the next MakeBalloon finds nothing to
    /// reuse and instantiates a fresh prefab.
    /// </summary>
    public void AllDestoryObj()
    {
        if(null != m_listBalloon)
        {
            for (int i = 0; i < m_listBalloon.Count; ++i)
            {
                FMSkillBalloonClass temp = m_listBalloon[i];
                if (null != temp &&
                    null != temp.m_objBalloon)
                {
                    MBUtil.DestroyObject(temp.m_objBalloon);
                    temp.m_bUse = false;
                    temp.eBalloonPos = BalloonPos.Null;
                }
            }
            m_listBalloon.Clear();
        }
    }

}
