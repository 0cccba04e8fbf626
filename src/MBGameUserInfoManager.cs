/*
 * Creates one shared manager on first use that places, links and looks up the user info panels for
 * each chessman in the in-game UI. CreateUserInfo reads the chessman list and maps each chessman's
 * info order to a corner suffix. It finds the "UserInfo_<suffix>" child under UI_InGame, positions
 * it with GetUserInfoPos, activates it and links panel and chessman to each other. The two lists
 * it fills are what the lookups and debug loops later scan, so those find nothing until it has
 * run. The selecting flag is only set and read here; EnableUserInfoSelecting does not use its
 * arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBGameUserInfoManager
{
    static MBGameUserInfoManager _instance = null;

    private List<MBGameUserInfo>   m_listUserInfo = new List<MBGameUserInfo>();    
    private List<GameObject> m_listUserInfoObj = new List<GameObject>();
    public GameObject m_objUserSkill;
    private bool m_bUserInfoSelecting;
   
    public MBGameUserInfoManager()
    {
        // Makes sure the play manager singleton exists, because GetUserInfoPos reaches its UI
        // camera; the returned instance is not kept.
        MBGamePlayManager.Instance();
    }

    public static MBGameUserInfoManager Instance()
    {
        // Built on the first call; every later call returns the same object.
        if( _instance == null ) {
            _instance = new MBGameUserInfoManager();
        }

        return _instance;
    }


    public void EnableUserInfoSelecting(MB_CHESSMAN chessMan, bool bTeam)
    {
        m_bUserInfoSelecting = true;
    }

    public void DisableUserInfoSelecting()
    {
        m_bUserInfoSelecting = false;        
    }

    public bool IsUserInfoSelecting { get { return m_bUserInfoSelecting; } }

    public string GetUserInfoStringSubfix(MB_CHESSMAN_USERINFO e_UIOrder)
    {
        // These suffixes form the panel child names searched in CreateUserInfo; any value not
        // listed falls back to left_bottom, the same as ORDER_3.
        switch (e_UIOrder)
        {
            case MB_CHESSMAN_USERINFO.ORDER_0:
                return "left_top";
            case MB_CHESSMAN_USERINFO.ORDER_1:
                return "right_bottom";
            case MB_CHESSMAN_USERINFO.ORDER_2:
                return "right_top";
            case MB_CHESSMAN_USERINFO.ORDER_3:
                return "left_bottom";
        }

        return "left_bottom";
    }

    public UIWidget.Pivot GetUserInfoPivot(MB_CHESSMAN_USERINFO e_UIOrder)
    {
        switch (e_UIOrder)
        {
            // Each pivot names the same corner as the matching suffix, so a panel grows inward
            // from its own screen corner.
            case MB_CHESSMAN_USERINFO.ORDER_0: return UIWidget.Pivot.TopLeft;            
            case MB_CHESSMAN_USERINFO.ORDER_1: return UIWidget.Pivot.BottomRight;            
            case MB_CHESSMAN_USERINFO.ORDER_2: return UIWidget.Pivot.TopRight;             
            case MB_CHESSMAN_USERINFO.ORDER_3: return UIWidget.Pivot.BottomLeft;            
        }

        return UIWidget.Pivot.BottomLeft;        
    }

    // MB_CHESSMAN_USERINFO Order는 왼쪽에서 오른쪽 순서
    // MB_CHESSMAN는 오른쪽 상단부터 시계방향 순서
    public Vector3 GetUserInfoPos(MB_CHESSMAN_USERINFO e_UIOrder, GameObject gameobject, float fScale = 1f)
    {        
        Camera camera = MBGamePlayManager.Instance().GetObjCameraGame().m_UICameara;
        GameObject objCameraManager = camera.transform.parent.parent.gameObject;
        UIRoot root = objCameraManager.GetComponent<UIRoot>();

        // Half extents of the UI space come from the fixed UIRoot height and the screen aspect:
        // maximumHeight 720 on a 1920x1080 screen gives fw 640 and fh 360.
        float _fratio = (float)Screen.width / (float)Screen.height;
        float fw = root.maximumHeight * _fratio * 0.5f;
        float fh = root.maximumHeight * 0.5f;

        // Starts at the bottom-left corner and moves inward by 49% of the scaled BoxCollider size,
        // so the panel sits just inside the edge; the object must carry a BoxCollider. A 200x100
        // collider at scale 1 gives (-542, -311), and z is dropped in the conversion to Vector2.
        Vector2 vec2AnchorPos = new Vector3(-fw, -fh, 0) + ((gameobject.GetComponent<Collider>() as BoxCollider).size * 0.49f * fScale);


        // Each order mirrors x and/or y of the bottom-left anchor to reach its corner, then nudges
        // left corners 5 left, right corners 15 right, top corners 4 down and bottom corners 5 up;
        // ORDER_0 in the example above gives (-547, 307).
        switch (e_UIOrder)
        {
            case MB_CHESSMAN_USERINFO.ORDER_0: return new Vector2(vec2AnchorPos.x - 5, -vec2AnchorPos.y - 4);
            case MB_CHESSMAN_USERINFO.ORDER_1: return new Vector2(-vec2AnchorPos.x + 15, vec2AnchorPos.y + 5);
            case MB_CHESSMAN_USERINFO.ORDER_2: return new Vector2(-vec2AnchorPos.x + 15, -vec2AnchorPos.y - 4);
            case MB_CHESSMAN_USERINFO.ORDER_3: return new Vector2(vec2AnchorPos.x - 5, vec2AnchorPos.y + 5);
        }
        
        // An unlisted order puts the panel at its parent's origin.
        return Vector2.zero;
    }

    //Vector2가 아이콘의 ARROW 위치 표시.
    //MB_CHESSMAN는 오른쪽 상단부터 시계방향 순서
    public static Vector2 GetUIDirection(MB_CHESSMAN e_UIOrder)
    {
        switch(e_UIOrder)
        {
            case MB_CHESSMAN.ORDER_0: return new Vector2(-1, 1);
            case MB_CHESSMAN.ORDER_1: return new Vector2(1, -1);
            case MB_CHESSMAN.ORDER_2: return new Vector2(1, 1);
            case MB_CHESSMAN.ORDER_3: return new Vector2(-1, -1);            
        }

        // Unlisted orders get the same direction as ORDER_2.
        return new Vector2(1, 1);
    }

    /// <summary>
    /// For each chessman, finds its corner panel, places it, activates it and links panel and
    /// chessman to each other. Both panel lists are cleared first.
    /// </summary>
    public void CreateUserInfo()
    {
        GameObject   objUserInfo;
        GameObject   gameObject_InGameUi = MBUtil.GetGameObjectUi("UI_InGame");        
        List<MBChessMan> lstChessMan = MBChessManManager.Instance().GetChessManList();

        // On a null list both panel lists keep the contents of the previous call.
        if (lstChessMan == null)
        {
            Debug.LogError("CreateUserInfo - ChessMan List is NULL.");
            return;
        }
   
        // Clearing first keeps repeated calls from adding the same panels twice.
        m_listUserInfoObj.Clear();
        m_listUserInfo.Clear();
                
        for (int i = 0; i < lstChessMan.Count; i++)
        {
            string kStrUserInfo = GetUserInfoStringSubfix(lstChessMan[i].e_UserInfoOrder);

            // ORDER_1, for example, looks up "UserInfo_right_bottom"; chessmen that share an info
            // order resolve to the same panel.
            objUserInfo = gameObject_InGameUi.transform.Find("UserInfo_" + kStrUserInfo ).gameObject;
            // The panel's x scale, passed through MBGlobal's GetScale, becomes fScale for the
            // collider offset in GetUserInfoPos.
            float xScale = MBGlobal.Instance().GetScale(objUserInfo.transform.localScale.x);

            //Scale에 맞게 오브젝트 위치를 잡음.
            objUserInfo.transform.localPosition = GetUserInfoPos(lstChessMan[i].e_UserInfoOrder , objUserInfo, xScale);  

            objUserInfo.SetActive(true);
            MBGameUserInfo userInfo = objUserInfo.GetComponent<MBGameUserInfo>();            
            userInfo.InitUserInfo(lstChessMan[i]);

            // User Info Add
            m_listUserInfo.Add(userInfo);
            // Both lists grow together, so index i refers to the same panel in each.
            lstChessMan[i].obj_UserInfo = userInfo;
            m_listUserInfoObj.Add(objUserInfo);
        }
    }

    private void SetAnchors(GameObject obj)
    {
        UIWidget widget = obj.GetComponent<UIWidget>();
        // Anchors the widget to its grandparent, so the object needs a UIWidget component and two
        // ancestors.
        widget.SetAnchor(obj.transform.parent.parent);
    }

    public List<MBGameUserInfo> GetUserInfoList()
    {
        // Returns the live list, so changes made by a caller show up in this manager.
        return m_listUserInfo;
    }

    public List<GameObject> GetUserInfoListObj()
    {
        return m_listUserInfoObj;
    }

    public void HideUserInfo()
    {
        GameObject gameObject_InGameUi = MBUtil.GetGameObjectUi("UI_InGame");
        // Hides the whole UI_InGame root, so everything under it goes, not just the panels.
        gameObject_InGameUi.SetActive(false);
    }

    public void ShowUserInfo()
    {
        GameObject gameObject_InGameUi = MBUtil.GetGameObjectUi("UI_InGame");
        gameObject_InGameUi.SetActive(true);
    }

    public MBGameUserInfo GetUserInfo(MB_CHESSMAN emChessMan)
    {
        foreach (MBGameUserInfo userInfo in m_listUserInfo)
        {
            // Matches on the chessman's board order, not its info order; the first match wins.
            if (userInfo.UserChessMan.e_Order == emChessMan)
                return userInfo;
        }

        return null;
    }

    public GameObject GetUserMoneyUpDown(MB_CHESSMAN_USERINFO emUserInfoOrder, bool bIsUp, bool bundleType = false)
    {
        foreach (MBGameUserInfo userInfo in m_listUserInfo)
        {
            // Skips panels that are gone or inactive, then matches on the info order.
            if (userInfo == null || userInfo.gameObject == null || userInfo.gameObject.activeSelf == false)
                continue;

            if (userInfo.UserChessMan.e_UserInfoOrder == emUserInfoOrder)
            {
                GameObject obj = userInfo.GetMoneyWrapperUI(bIsUp);
                return obj;
            }
        }

        return null;
    }

    public GameObject GetUserInfoUI(string name)
    {
        for (int i = 0; i < m_listUserInfoObj.Count; i++)
        {
            if (m_listUserInfoObj[i] == null)
                continue;

            // Needs an exact name match; the first panel with that name is returned.
            if (m_listUserInfoObj[i].name == name)
                return m_listUserInfoObj[i];
        }

        return null;
    }

    public GameObject GetUserInfoUI(MBChessMan chessman)
    {
        MB_CHESSMAN_USERINFO UserInfoOrder = chessman.e_UserInfoOrder;
        GameObject obj = null;
        // These names must match the suffixes from GetUserInfoStringSubfix; here an unlisted order
        // returns null instead of falling back to left_bottom.
        switch (UserInfoOrder)
        {
            case MB_CHESSMAN_USERINFO.ORDER_0:
                obj = Instance().GetUserInfoUI("UserInfo_left_top");
                break;
            case MB_CHESSMAN_USERINFO.ORDER_1:
                obj = Instance().GetUserInfoUI("UserInfo_right_bottom");
                break;
            case MB_CHESSMAN_USERINFO.ORDER_2:
                obj = Instance().GetUserInfoUI("UserInfo_right_top");
                break;
            case MB_CHESSMAN_USERINFO.ORDER_3:
                obj = Instance().GetUserInfoUI("UserInfo_left_bottom");
                break;
        }

        return obj;
    }


    public void HideAllUserDebugSkillValue()
    {
        // Null entries are skipped; this loop and the two debug loops below act only on panels
        // registered by CreateUserInfo.
        for (int i = 0; i < m_listUserInfo.Count; i++)
        {
            if (m_listUserInfo[i] == null)
                continue;

            m_listUserInfo[i].HideDebugSkillValue();
        }
    }

    public void ShowAllUserDebugCharSkillValue()
    {
        for (int i = 0; i < m_listUserInfo.Count; i++)
        {
            if (m_listUserInfo[i] == null)
                continue;

            m_listUserInfo[i].ShowDebugCharSkillValue();
        }
    }

    public void ShowAllUserDebugDiceSkillValue()
    {
        for (int i = 0; i < m_listUserInfo.Count; i++)
        {
            if (m_listUserInfo[i] == null)
                continue;

            m_listUserInfo[i].ShowDebugDiceSkillValue();
        }
    }
}
