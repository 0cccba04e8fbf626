/*
 * Runs the in-game mission popup. It builds the panel for the current mission type from child
 * objects, fills land images, names and reward texts from the mission land list, and tracks which
 * chess piece owns each mission land. Start hides every child and prepares the component lists.
 * SetObjMainMission must then run before SetNation, which calls SetMissionImg and SetObj to bind
 * UI slots. SetContensMissionNew copies owners into m_listGroupOrder, rebuilds the shared mission
 * key id list and calls SetMainMission, which places or recolours keys, updates molds, completion
 * marks and per-player mission icons, then either finishes the action at once on reconnect or runs
 * the timed PlayMainMision sequence. Most visual changes are scheduled through MBGlobal.DelayFunc,
 * and bMissionEffecting blocks the open and close handlers while that sequence runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Expects a child hierarchy with MissionBtn, X_btn, Bg_Black, Title/text, Fx-Get and
/// MissionType{n} objects. Most lookups call .gameObject or GetComponent on the result of
/// transform.Find with no null check, so a missing child throws at that point.
/// </summary>
public class MBInGameMission : MonoBehaviour
{
    public class SuccessMission
    {
        public int nOrder;
        public int nLandId;
    }
    /// <summary>
    /// One entry per mission group. In each entry a land id of 0 marks an empty slot, and an owner
    /// or result order of 255 means nobody holds it. The list is replaced by reference in
    /// ChangeData and read by SetNation, SetRewardText, SetContensMissionNew,
    /// SetMissionSuccessCheck and GetMissionValue.
    /// </summary>
    public List<MissionLandInfo> m_listLandInfo;

    /// <summary>
    /// The MissionType{n} child chosen by m_nCurType. PlaySubMission shows or hides it along with
    /// the popup, and skips it while it is still null.
    /// </summary>
    private GameObject m_objMainMissionParent;
    /// <summary>
    /// The MainMission child under m_objMainMissionParent. All slot paths in SetObj, SetMissionImg,
    /// SetContentsText and SetRewardText are resolved relative to it, so SetObjMainMission must
    /// have run first.
    /// </summary>
    private GameObject m_objMainMission;
    private GameObject m_objSubMission;

    /// <summary>
    /// Cached in Start and then moved under this object's parent. After that,
    /// transform.Find("MissionBtn") on this object no longer finds it, so only this reference
    /// reaches it.
    /// </summary>
    private GameObject m_objMissionBtn;
    private GameObject m_objCloseBtn = null;

    /// <summary>
    /// Chooses the layout. When false, one shared panel uses slot paths such as
    /// MissionImg/Mission{j}, with j being the land slot. When true, each group has its own
    /// Group{i} subtree and one mold and completion slot per group.
    /// </summary>
    public bool m_bIndividualMission = false;
    /// <summary>
    /// In speed mode, a true value keeps the close-mission object hidden whenever PlaySubMission
    /// runs.
    /// </summary>
    private bool bReadyMission = false;
    public bool IsReadyMission { get => bReadyMission; set => bReadyMission = value; }

    /// <summary>
    /// Selects the MissionType{n} subtree, and 0 is turned into 1 by SetObjMainMission. Types 1 and
    /// 2 use the shared slot paths, type 3 uses Group paths, types 4, 7, 8 and 9 pick content
    /// texts, and any value other than 1 to 3 gets the fallback title.
    /// </summary>
    public int m_nCurType;

    /// <summary>
    /// Number of groups SetNation and SetObjMainMission walk. It must not exceed
    /// m_listLandInfo.Count, or the list indexer in SetNation throws, and the hierarchy must
    /// contain Group1 up to Group{m_nGroupCnt} for the individual layout.
    /// </summary>
    public int m_nGroupCnt = 0;

    public int m_nMissionId = 0;
    public int m_nRewardType = 0;
    public double m_dRewardAmount = 0;
    public int m_nRewardOrder = 0;

    public bool m_bMissionEnd = false;

    /// <summary>
    /// For each group, one owner entry per non-zero land id, in slot order. SetNation creates the
    /// entries as NULL and SetContensMissionNew overwrites them with the current owners.
    /// </summary>
    public List<List<MB_CHESSMAN>> m_listGroupOrder;
    /// <summary>
    /// Only assigned in Start when the scene game exists. PlaySubMission uses it without a null
    /// check when the popup is shown automatically.
    /// </summary>
    private Animator m_AnimPopup;

    /// <summary>
    /// Passed to MissionKeySet. Only Default also applies the land tile texture to each newly
    /// placed key, and the other two values place keys without recolouring.
    /// </summary>
    public enum FM_Mission_State
    {
        Default,
        FirstOn,
        FirstOff,
    }

    /// <summary>
    /// In speed mode it is filled from the Mission_Close child if nothing was assigned.
    /// SetCloseMission ignores it while it is null.
    /// </summary>
    public GameObject m_objCloseMission = null;
    /// <summary>
    /// Set at the start of PlayMainMision and cleared 2 seconds after the popup closes. While it is
    /// true, both click handlers return without doing anything.
    /// </summary>
    private bool bMissionEffecting = false;
    public bool IsMissionEffecting { get => bMissionEffecting; set => bMissionEffecting = value; }

    /// <summary>
    /// The six lists below are filled in parallel by SetObj, and an index means a mold slot. In the
    /// shared layout that is the land slot within a group, and in the individual layout it is the
    /// group number. SetObj only appends, so calling SetNation again grows them with duplicates
    /// while indices 0 onward keep pointing at the first bound objects.
    /// </summary>
    private List<UILabel> m_listLabelNationName;
    private List<UISprite> m_listSprNationMold;
    private List<UISprite> m_listSprSuccessMold;
    private List<Animator> m_listAniSuccessMold;
    private List<GameObject> m_listObjComplete;
    private List<Animator> m_listAniComplete;

    // Use this for initialization
    void Start()
    {
        bReadyMission = false;
        // Finds the mission button and puts its UIPanel at depth 10, so it draws above panels with
        // lower depth.
        m_objMissionBtn = transform.Find("MissionBtn").gameObject;
        m_objMissionBtn.GetComponent<UIPanel>().depth = 10;

        // The close button stays hidden until PlaySubMission opens the popup from a click.
        m_objCloseBtn = this.transform.Find("X_btn").gameObject;
        m_objCloseBtn.SetActive(false);

        // The field is public and may hold serialized data, so it is reset here before SetNation
        // rebuilds it.
        if (m_listGroupOrder == null)
        {
            m_listGroupOrder = new List<List<MB_CHESSMAN>>();
        }
        else
        {
            m_listGroupOrder.Clear();
        }

        m_listSprNationMold = new List<UISprite>();
        m_listSprSuccessMold = new List<UISprite>();
        m_listAniSuccessMold = new List<Animator>();
        m_listObjComplete = new List<GameObject>();
        // Starts with two NULL result owners. SetMissionSuccessCheck grows the array to the group
        // count before indexing it in the individual layout.
        m_successOrderArr = new MB_CHESSMAN[] { MB_CHESSMAN.NULL, MB_CHESSMAN.NULL };
        m_listAniComplete = new List<Animator>();
        m_listLabelNationName = new List<UILabel>();

        // Hiding every child closes the popup at start. Because Bg_Black is hidden too,
        // isOpenMissionPopup returns false until PlaySubMission shows it.
        for (int i = 0; i < transform.childCount; ++i)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        // Only speed mode looks for a Mission_Close child, and only when no object was assigned.
        if (MBGlobal.Instance().IsSpeed && m_objCloseMission == null)
        {
            Transform tmDbg = transform.Find("Mission_Close");
            if (tmDbg != null)
            {
                m_objCloseMission = tmDbg.gameObject;
            }
        }

        // m_AnimPopup stays null when there is no scene game, so automatic popup opens depend on
        // this having succeeded.
        if (MBGamePlayManager.Instance().m_SceneGame != null)
        {
            m_AnimPopup = MBGamePlayManager.Instance().m_SceneGame.m_objPopupMission.transform.GetComponent<Animator>();
        }

        // alignment 변경으로 인해..
        m_objMissionBtn.transform.parent = transform.parent;
        // Starts with the close-mission object hidden, whatever its serialized state was.
        SetCloseMission(false);
    }

    public void SetCloseMission(bool _bVisible)
    {
        // Null-safe toggle. When no close-mission object exists, the call does nothing.
        if (m_objCloseMission != null)
        {
            m_objCloseMission.SetActive(_bVisible);
        }
    }

    public void ShowTutorialBalloon(bool bShow)
    {
        // Creates the shared balloon under the game UI on first use, even for a hide request, and
        // then resets its local position to the origin. It is shown or hidden, and animated only
        // when shown, only if the prefab carries FMBalloonEventTutorial.
        string sRes = MBGameDiceButton.GetEventTutorialResName();

        // 생성
        if (MBGamePlayManager.Instance().m_objEventTutorial == null)
            MBGamePlayManager.Instance().m_objEventTutorial = MBUtil.LoadPrefabInitTransform(sRes, MBGamePlayManager.Instance().m_SceneGame.m_objGameUI);

        // 위치 설정
        Vector3 pos = new Vector3(0, 0, 0);
        MBGamePlayManager.Instance().m_objEventTutorial.transform.localPosition = pos;

        FMBalloonEventTutorial fmEventTutorial = MBGamePlayManager.Instance().m_objEventTutorial.GetComponent<FMBalloonEventTutorial>();

        // 플레이
        if (fmEventTutorial != null)
        {
            MBGamePlayManager.Instance().m_objEventTutorial.SetActive(bShow);
            if (bShow)
                fmEventTutorial.PlayAnim(MB_POPUP_TYPE.NULL, index: 0);
        }
    }

    public void SetObjMainMission()
    {
        // Type 0 is treated as type 1, so the lookup becomes "MissionType1".
        if (m_nCurType == 0)
        {
            m_nCurType = 1;
        }

        string missionType = string.Format("MissionType{0}", m_nCurType);
        m_objMainMissionParent = transform.Find(missionType).gameObject;

        m_objMainMission = transform.Find(missionType + "/MainMission").gameObject;

        // Shared layout: turns on every direct child of MainMission, then hides the children of
        // MissionSuccess, MissionComplete and MissionImg. Slots stay off until SetMissionImg,
        // SetMoldImg or the completion steps turn them back on.
        if (m_bIndividualMission == false)
        {
            for (int i = 0; i < m_objMainMission.transform.childCount; ++i)
            {
                m_objMainMission.transform.GetChild(i).gameObject.SetActive(true);
            }

            GameObject objMissionSuccess = m_objMainMission.transform.Find("MissionSuccess").gameObject;
            GameObject objMissionComplete = m_objMainMission.transform.Find("MissionComplete").gameObject;

            for (int i = 0; i < objMissionSuccess.transform.childCount; ++i)
            {
                objMissionSuccess.transform.GetChild(i).gameObject.SetActive(false);
            }

            for (int i = 0; i < objMissionComplete.transform.childCount; ++i)
            {
                objMissionComplete.transform.GetChild(i).gameObject.SetActive(false);
            }

            // The MissionComplete container itself is turned back on after its children are
            // hidden, so its Success child can be shown later on its own.
            objMissionComplete.SetActive(true);
            
            GameObject objMissionImg = m_objMainMission.transform.Find("MissionImg").gameObject;

            for (int i = 0; i < objMissionImg.transform.childCount; ++i)
            {
                objMissionImg.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        else
        {
            // Individual layout: the same reset is done per group for MissionImg, MissionText and
            // MissionComplete under Group1 up to Group{m_nGroupCnt}. A missing group path throws
            // when .gameObject is read.
            for (int i = 0; i < m_objMainMission.transform.childCount; ++i)
            {
                m_objMainMission.transform.GetChild(i).gameObject.SetActive(true);
            }

            for (int i = 0; i < m_nGroupCnt; ++i)
            {
                string iter = string.Format("Group{0}", i + 1);

                GameObject objMissionImg = m_objMainMission.transform.Find(iter + "/MissionImg").gameObject;

                for (int j = 0; j < objMissionImg.transform.childCount; ++j)
                {
                    objMissionImg.transform.GetChild(j).gameObject.SetActive(false);
                }
                
                GameObject objMissionText = m_objMainMission.transform.Find(iter + "/MissionText").gameObject;

                for (int j = 0; j < objMissionText.transform.childCount; ++j)
                {
                    objMissionText.transform.GetChild(j).gameObject.SetActive(false);
                }

                GameObject objMissionComplete = m_objMainMission.transform.Find(iter + "/MissionComplete").gameObject;

                for (int j = 0; j < objMissionComplete.transform.childCount; ++j)
                {
                    objMissionComplete.transform.GetChild(j).gameObject.SetActive(false);
                }

            }
        }
    }

    public void ChangeData(List<MissionLandInfo> _missionData)
    {
        // Stores the caller's list by reference, without copying it.
        m_listLandInfo = _missionData;
    }

    public void SetNation()
    {
        // Gathers the non-zero land ids of each group for SetMissionImg. Example: ids 12, 30 and 0
        // give [12, 30], and the matching order list is [NULL, NULL].
        List<List<int>> vListMissionLand = new List<List<int>>();
      
        // Reloads the mission data from the play manager each time, replacing whatever ChangeData
        // stored before.
        ChangeData(MBGamePlayManager.Instance().m_listMissionInfoData);

        if (m_listGroupOrder == null)
        {
            m_listGroupOrder = new List<List<MB_CHESSMAN>>();
        }
        else
        {
            m_listGroupOrder.Clear();
        }

        // Only the first m_nGroupCnt entries are used, so the list must have at least that many.
        for (int i = 0; i < m_nGroupCnt; ++i)
        {
            MissionLandInfo for_info = m_listLandInfo[i];

            List<int> vList2 = new List<int>();
            List<MB_CHESSMAN> vList3 = new List<MB_CHESSMAN>();

            if (for_info.nLandId1 != 0) { vList2.Add(for_info.nLandId1); }
            if (for_info.nLandId2 != 0) { vList2.Add(for_info.nLandId2); }
            if (for_info.nLandId3 != 0) { vList2.Add(for_info.nLandId3); }

            vListMissionLand.Add(vList2);

            for (int j = 0; j < vList2.Count; ++j)
            {
                vList3.Add(MB_CHESSMAN.NULL);
            }

            m_listGroupOrder.Add(vList3);
        }

        // Binds the UI slots and shows the land images and names for the collected ids.
        SetMissionImg(vListMissionLand);        
    }

    public void AllMissionKeyDelete()
    {
        // Clears the shared key id list, then resets every key slot to land 0 and destroys its
        // object. Each part is skipped when its collection is null.
        if (MBGamePlayManager.Instance().m_listMissionKey != null)
        {
            MBGamePlayManager.Instance().m_listMissionKey.Clear();
        }

        if (MBGamePlayManager.Instance().m_missionkeyStructArr != null)
        {
            for (int i = 0; i < MBGamePlayManager.Instance().m_missionkeyStructArr.Length; ++i)
            {
                MBGamePlayManager.Instance().m_missionkeyStructArr[i].SetLandNum(0);
                MBGamePlayManager.Instance().m_missionkeyStructArr[i].DestoryObj();
            }
        }
    }

    public void MissionKeyColorChange()
    {
        // Recolours keys that are already placed. Key list index i maps to key slot i, and only
        // slots still holding that same land id are retextured with the land's current tile. Ids
        // beyond the slot array length are ignored. The key list and the slot array must both be
        // non-null here.
        List<int> vListMissionKey = MBGamePlayManager.Instance().m_listMissionKey;

        for (int i = 0; i < vListMissionKey.Count; ++i)
        {
            int nLandId = vListMissionKey[i];

            if (MBGamePlayManager.Instance().m_missionkeyStructArr.Length > i && MBGamePlayManager.Instance().m_missionkeyStructArr[i].GetLandNum() == nLandId)
            {
                MBLand targetLand = MBLandManager.Instance().GetLandById(nLandId);
                MB_LAND_TILE _landTile = MBLandManager.Instance().GetLandTile(targetLand);
                MBGamePlayManager.Instance().m_missionkeyStructArr[i].SetChangeTexture(_landTile);
            }                     
        }
    }

    public void MissionKeySet(FM_Mission_State _emissionState = FM_Mission_State.Default)
    {        
        // The whole method does nothing when the key id list is null.
        if (MBGamePlayManager.Instance().m_listMissionKey != null)
        {
            if (MBGamePlayManager.Instance().m_missionkeyStructArr != null)
            {
                // Every slot is reset to land 0 before placing keys. This makes the later != check
                // true for every non-zero id, so each listed land within the slot count gets a
                // fresh key.
                for (int i = 0; i < MBGamePlayManager.Instance().m_missionkeyStructArr.Length; ++i)
                {
                    MBGamePlayManager.Instance().m_missionkeyStructArr[i].SetLandNum(0);
                    MBGamePlayManager.Instance().m_missionkeyStructArr[i].DestoryObj();
                }
            }

            List<int> vListMissionKey = MBGamePlayManager.Instance().m_listMissionKey;

            for (int i = 0; i < vListMissionKey.Count; ++i)
            {
                int nLandId = vListMissionKey[i];

                // Example: with 3 slots and 4 ids, the fourth id gets no key. An id of 0 matches
                // the reset slot value and is skipped.
                if (MBGamePlayManager.Instance().m_missionkeyStructArr.Length > i && MBGamePlayManager.Instance().m_missionkeyStructArr[i].GetLandNum() != nLandId)
                {
                    MBGamePlayManager.Instance().m_missionkeyStructArr[i].SetLandNum(nLandId);
                    MBLand targetLand = MBLandManager.Instance().GetLandById(nLandId);
                    MBGamePlayManager.Instance().LoadGoldKeyObject(targetLand, true, nLandId);

                    // Only the Default state applies the land tile texture right away.
                    if (_emissionState == FM_Mission_State.Default)
                    {
                        MB_LAND_TILE _landTile = MBLandManager.Instance().GetLandTile(targetLand);
                        MBGamePlayManager.Instance().m_missionkeyStructArr[i].SetChangeTexture(_landTile);
                    }
                }
            }            
        }
    }

    private void SetObj(List<List<int>> _listLand)
    {
        string missionImg = string.Empty;
        string missionSuccess = string.Empty;
        string missionText = string.Empty;

        // Shared layout: for every group and land slot j, the sprite, success mold and name label
        // at the j-based paths are bound and the sprites reset to the idle mold. Several groups
        // therefore bind the same slot objects again.
        if (m_bIndividualMission == false)
        {
            for (int i = 0; i < _listLand.Count; ++i)
            {
                for (int j = 0; j < _listLand[i].Count; ++j)
                {
                    missionImg = string.Format("MissionImg/Mission{0}/mold_1", j + 1);
                    missionSuccess = string.Format("MissionSuccess/MissionSuccess{0}", j + 1);
                    missionText = string.Format("MissionImg/MissionText{0}", j + 1);

                    Transform tfMissionImg = m_objMainMission.transform.Find(missionImg);
                    // A missing path is skipped without error, so the lists can end up shorter
                    // than the land count and later indices can shift.
                    if (tfMissionImg != null)
                    {
                        UISprite uiSprMissionImg = tfMissionImg.GetComponent<UISprite>();

                        string sResName = string.Format("img_nation_mold_idle");
                        uiSprMissionImg.spriteName = sResName;
                        m_listSprNationMold.Add(uiSprMissionImg);
                    }

                    Transform tfMissionSuccess = m_objMainMission.transform.Find(missionSuccess);
                    if (tfMissionSuccess != null)
                    {
                        UISprite uiSprMissionSuccess = tfMissionSuccess.GetComponent<UISprite>();

                        string sResName = string.Format("img_nation_mold_idle");
                        uiSprMissionSuccess.spriteName = sResName;
                        m_listSprSuccessMold.Add(uiSprMissionSuccess);

                        Animator aniMissionSuccess = tfMissionSuccess.GetComponent<Animator>();
                        m_listAniSuccessMold.Add(aniMissionSuccess);
                    }

                    Transform tfMissionText = m_objMainMission.transform.Find(missionText);
                    if (tfMissionText != null)
                    {
                        UILabel uiMissionText = tfMissionText.GetComponent<UILabel>();
                        m_listLabelNationName.Add(uiMissionText);
                    }
                }
            }


       
            
            // The shared layout has one completion object, added once after all groups.
            string missionComplete = string.Format("MissionComplete/Success");

            Transform tfMissionComplete = m_objMainMission.transform.Find(missionComplete);
            if (tfMissionComplete != null)
            {
                GameObject objMissionComplete = tfMissionComplete.gameObject;
                m_listObjComplete.Add(objMissionComplete);
                m_listAniComplete.Add(objMissionComplete.GetComponent<Animator>());
            }

            // MissionSuccess is turned on while its children stay hidden, so SetMoldImg can reveal
            // single success molds later.
            Transform _AllLand = m_objMainMission.transform.Find("MissionSuccess");
            if (_AllLand != null)
            {
                _AllLand.gameObject.SetActive(true);

                for (int i = 0; i < _AllLand.childCount; ++i)
                {
                    _AllLand.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Individual layout: one mold, success mold, completion object and name label per
            // group, found under Group{i+1}. Only the group count matters here, not the number of
            // lands in each group.
            for (int i = 0; i < _listLand.Count; ++i)
            {
                missionImg = string.Format("Group{0}/MissionImg/Mission/mold_1", i + 1);
                missionSuccess = string.Format("Group{0}/MissionComplete/MissionSuccess1", i + 1);
                missionText = string.Format("Group{0}/MissionText/NationName", i + 1);

                Transform tfMissionImg = m_objMainMission.transform.Find(missionImg);
                if (tfMissionImg != null)
                {
                    UISprite uiSprMissionImg = tfMissionImg.GetComponent<UISprite>();

                    string sResName = string.Format("img_nation_mold_idle");
                    uiSprMissionImg.spriteName = sResName;
                    m_listSprNationMold.Add(uiSprMissionImg);
                }

                Transform tfMissionSuccess = m_objMainMission.transform.Find(missionSuccess);
                if (tfMissionSuccess != null)
                {
                    UISprite uiSprMissionSuccess = tfMissionSuccess.GetComponent<UISprite>();

                    string sResName = string.Format("img_nation_mold_idle");
                    uiSprMissionSuccess.spriteName = sResName;
                    m_listSprSuccessMold.Add(uiSprMissionSuccess);

                    Animator aniMissionSuccess = tfMissionSuccess.GetComponent<Animator>();
                    m_listAniSuccessMold.Add(aniMissionSuccess);
                }

                string missionComplete = string.Format("Group{0}/MissionComplete/Success", i + 1);

                Transform tfMissionComplete = m_objMainMission.transform.Find(missionComplete);
                if (tfMissionComplete != null)
                {
                    GameObject objMissionComplete = tfMissionComplete.gameObject;
                    m_listObjComplete.Add(objMissionComplete);
                    m_listAniComplete.Add(objMissionComplete.GetComponent<Animator>());
                }

                Transform tfMissionText = m_objMainMission.transform.Find(missionText);
                if (tfMissionText != null)
                {
                    UILabel uiMissionText = tfMissionText.GetComponent<UILabel>();
                    m_listLabelNationName.Add(uiMissionText);
                }
            }
        }
    }

    public void SetMissionImg(List<List<int>> listLand)
    {
        // SetObj must run first so the mold and label lists exist before the images are set.
        SetObj(listLand);

        // Replaces the shared key id list with a new empty one. The loop below does not add to it.
        MBGamePlayManager.Instance().m_listMissionKey = new List<int>();

        for (int i = 0; i < listLand.Count; ++i)
        {
            for (int j = 0; j < listLand[i].Count; ++j)
            {
                MBLand curLand = MBLandManager.Instance().GetLandById(listLand[i][j]);

                string missionImg = string.Empty;
                string missionText = string.Empty;

                // Example: type 1, group 0, slot 1 gives MissionImg/Mission2 and
                // MissionImg/MissionText2. Type 3, group 1 gives Group2/MissionImg/Mission, where
                // the slot index is not part of the path, so several lands in one group write the
                // same slot and the last one wins.
                if (m_nCurType == 1 || m_nCurType == 2)
                {
                    missionImg = string.Format("MissionImg/Mission{0}", j + 1);
                    missionText = string.Format("MissionImg/MissionText{0}", j + 1);
                }
                else if (m_nCurType == 3)
                {
                    missionImg = string.Format("Group{0}/MissionImg/Mission", i + 1);
                    missionText = string.Format("Group{0}/MissionText/NationName", i + 1);
                }
                
                // Shows the slot and sets the land's nation sprite and board name. GetLandById
                // must return a land for every listed id, because its fields are read directly.
                m_objMainMission.transform.Find(missionImg).gameObject.SetActive(true);
                UISprite uiSprMissionImg = m_objMainMission.transform.Find(missionImg).GetComponent<UISprite>();
                uiSprMissionImg.spriteName = curLand.obj_LandData.m_objNation.m_strSpriteName;

                UILabel uiMissionText = m_objMainMission.transform.Find(missionText).GetComponent<UILabel>();
                uiMissionText.text = curLand.obj_LandData.str_BoardName;
                uiMissionText.gameObject.SetActive(true);

                // Types 1 and 2 also show the shared image background.
                if (m_nCurType == 1 || m_nCurType == 2)
                {
                    m_objMainMission.transform.Find("MissionImg/bg1").gameObject.SetActive(true);
                }
            }
        }              
    }

    public void OnclickedMissionOff()
    {
        if (bMissionEffecting)
            return;

        // Raises the close-clicked flag for 1 second through a delayed reset, then hides the popup
        // without automatic effects.
        MBGamePlayManager.Instance().m_bMissionCloseClicked = true;
        MBGlobal.Instance().DelayFunc(1f, () =>
        {
            MBGamePlayManager.Instance().m_bMissionCloseClicked = false;
        });

        PlaySubMission(false, false, false);        
    }

    public void OnclickedMissionOn()
    {
        if (bMissionEffecting)
            return;

        // Acts as a toggle. If Bg_Black shows the popup is open, it closes; otherwise it opens as
        // a clicked popup with the close button visible.
        if (isOpenMissionPopup())
            OnclickedMissionOff();        
        else        
            PlaySubMission(true, false, true);        
    }

    public void SetContentsText(int nTotalRewardType, int nTargetCnt)
    {
        string sText = string.Empty;
        string sCountText = string.Empty;

        // Picks the body text and count format by mission type. Types not listed leave both
        // strings empty, and type 9 has no count text.
        switch (m_nCurType)
        {
            case 4://3그룹미션
                {
                    sText = MBText.ingame_popup_mission_content4;
                    sCountText = MBText.ingame_popup_mission_content_count4;
                }
                break;
            case 7://같은수도그룹병합
                {
                    sText = MBText.ingame_popup_mission_content7;
                    sCountText = MBText.ingame_popup_mission_content_count7;
                }
                break;
            case 8://서로다른종류그룹병합
                {
                    sText = MBText.ingame_popup_mission_content8;
                    sCountText = MBText.ingame_popup_mission_content_count8;
                }
                break;
            case 9://완성된3수도그룹
                {
                    sText = MBText.ingame_popup_mission_content9;
                }
                break;
        }

        // Reward type 9 uses MissionContents_2 with no number. Any other reward type uses
        // MissionContents_1 and formats nTargetCnt into its number label, which with an empty
        // count format prints an empty string.
        if (nTotalRewardType == 9)
        {
            Transform tfContents = m_objMainMission.transform.Find("MissionText/MissionContents_2");
            UILabel uiContents = tfContents.GetComponent<UILabel>();
            uiContents.text = sText;
            uiContents.gameObject.SetActive(true);
        }
        else
        {
            Transform tfContents = m_objMainMission.transform.Find("MissionText/MissionContents_1");
            UILabel uiContents = tfContents.GetComponent<UILabel>();
            uiContents.text = sText;
            uiContents.gameObject.SetActive(true);

            Transform tfNumber = m_objMainMission.transform.Find("MissionText/MissionContents_1/MissionContents_number");
            UILabel uiNumber = tfNumber.GetComponent<UILabel>();
            uiNumber.text = string.Format(sCountText, nTargetCnt);
            uiNumber.gameObject.SetActive(true);
        }
    }

    public void SetTitleText()
    {
        string sText = string.Empty;

        // Types 1 to 3 have their own titles, and every other type, including 0, shares title5.
        // The label is found under this object's own Title/text, not under the mission subtree.
        switch (m_nCurType)
        {
            case 1:
                {
                    sText = MBText.ingame_popup_mission_title1;
                }
                break;
            case 2:
                {
                    sText = MBText.ingame_popup_mission_title2;
                }
                break;
            case 3:
                {
                    sText = MBText.ingame_popup_mission_title3;
                }
                break;
            default:
                {
                    sText = MBText.ingame_popup_mission_title5;
                }
                break;
        }

        Transform tfTitle = transform.Find("Title").Find("text");
        UILabel uiTitle = tfTitle.GetComponent<UILabel>();
        uiTitle.text = sText;
    }

    public void SetRewardText()
    {
        GameObject objMissionText = null;

        // Types 1 and 2 hide every MissionText child and then show only the reward label and bg2.
        // Other types hide each group's MissionText children and show only NationName, which needs
        // a Group{i+1} subtree for every land info entry.
        if (m_nCurType == 1 || m_nCurType == 2)
        {
            objMissionText = m_objMainMission.transform.Find("MissionText").gameObject;

            for (int i = 0; i < objMissionText.transform.childCount; ++i)
            {
                objMissionText.transform.GetChild(i).gameObject.SetActive(false);
            }

            m_objMainMission.transform.Find("MissionText/reward").gameObject.SetActive(true);
            m_objMainMission.transform.Find("MissionText/bg2").gameObject.SetActive(true);
        }
        else
        {
            for (int i = 0; i < m_listLandInfo.Count; ++i)
            {
                objMissionText = m_objMainMission.transform.Find("Group" + (i + 1) + "/MissionText").gameObject;

                for (int j = 0; j < objMissionText.transform.childCount; ++j)
                {
                    objMissionText.transform.GetChild(j).gameObject.SetActive(false);
                }

                objMissionText.transform.Find("NationName").gameObject.SetActive(true);
            }
        }

        // Types 1 and 2 read entry 0 on every pass, so the shared reward label gets the same text
        // once per group. Type 3 fills each group's own labels. Other types add no reward text.
        for (int i = 0; i < m_listLandInfo.Count; ++i)
        {
            if (m_nCurType == 1 || m_nCurType == 2)
            {
                // Reward type 1 uses the first reward label plus a number formatted from
                // dRewardAmount. Types 2 to 4 use the second label, and any other type sets it to
                // an empty string.
                if (m_listLandInfo[0].nRewardType == 1)
                {
                    UILabel uiRewardText = m_objMainMission.transform.Find("MissionText/MissionReward_1").GetComponent<UILabel>();
                    uiRewardText.gameObject.SetActive(true);
                    uiRewardText.text = MBText.ingame_popup_mission_reward_text1;

                    UILabel uiRewardNumber = m_objMainMission.transform.Find("MissionText/MissionReward_1/MissionReward_number").GetComponent<UILabel>();
                    uiRewardNumber.gameObject.SetActive(true);
                    uiRewardNumber.text = string.Format(MBText.ingame_popup_mission_reward_count1, m_listLandInfo[0].dRewardAmount);
                }
                else
                {
                    UILabel uiRewardText = m_objMainMission.transform.Find("MissionText/MissionReward_2").GetComponent<UILabel>();
                    uiRewardText.gameObject.SetActive(true);

                    string text = string.Empty;

                    switch (m_listLandInfo[0].nRewardType)
                    {
                        case 2:
                            // For reward type 2, dRewardAmount holds a land id, cast by
                            // truncation. For example, 15.0 names land 15. GetLandById must return
                            // a land for it.
                            MBLand clearLand = MBLandManager.Instance().GetLandById((int)m_listLandInfo[0].dRewardAmount);
                            string sLandName = clearLand.obj_LandData.str_BoardName;
                            text = string.Format(MBText.ingame_popup_mission_reward_text2, sLandName);
                            break;
                        case 3:
                            // Reward type 3 formats the amount as money and appends the count text
                            // to the reward text before formatting.
                            string moneyString = MBUtil.GetMoneyStringTwoLayer(m_listLandInfo[0].dRewardAmount);
                            text = string.Format(MBText.ingame_popup_mission_reward_text3 + MBText.ingame_popup_mission_reward_count3, moneyString);
                            break;
                        case 4:
                            text = string.Format(MBText.ingame_popup_mission_reward_text4, m_listLandInfo[0].dRewardAmount);
                            break;
                    }

                    uiRewardText.text = text;
                }
            }
            else if (m_nCurType == 3)
            {
                UILabel uiRewardText_2 = m_objMainMission.transform.Find("Group" + (i + 1) + "/MissionText/RewardText_2").GetComponent<UILabel>();
                UILabel uiRewardText_1 = m_objMainMission.transform.Find("Group" + (i + 1) + "/MissionText/RewardText_1").GetComponent<UILabel>();

                // Both labels are hidden first, so only the one matching this group's reward type
                // ends up visible.
                uiRewardText_2.gameObject.SetActive(false);
                uiRewardText_1.gameObject.SetActive(false);

                if (m_listLandInfo[i].nRewardType == 1)
                {
                    uiRewardText_1.gameObject.SetActive(true);
                    uiRewardText_1.text = MBText.ingame_popup_mission_reward_text1;

                    UILabel uiRewardNumber = m_objMainMission.transform.Find("Group" + (i + 1) + "/MissionText/RewardText_1/MissionReward_number").GetComponent<UILabel>();
                    uiRewardNumber.gameObject.SetActive(true);
                    uiRewardNumber.text = string.Format(MBText.ingame_popup_mission_reward_count1, m_listLandInfo[i].dRewardAmount);
                }
                else
                {
                    uiRewardText_2.gameObject.SetActive(true);

                    string text = string.Empty;

                    switch (m_listLandInfo[i].nRewardType)
                    {
                        case 2:
                            MBLand clearLand = MBLandManager.Instance().GetLandById((int)m_listLandInfo[i].dRewardAmount);
                            string sLandName = clearLand.obj_LandData.str_BoardName;
                            text = string.Format(MBText.ingame_popup_mission_reward_text2, sLandName);
                            break;
                        case 3:
                            string moneyString = MBUtil.GetMoneyStringTwoLayer(m_listLandInfo[i].dRewardAmount);
                            text = string.Format(MBText.ingame_popup_mission_reward_text3 + MBText.ingame_popup_mission_reward_count3, moneyString);
                            break;
                        case 4:
                            text = string.Format(MBText.ingame_popup_mission_reward_text4, m_listLandInfo[i].dRewardAmount);
                            break;
                    }

                    uiRewardText_2.text = text;
                }
            }
        }
    }

    public void PlayMainMision(bool bInit, MB_GAME_ACTION stopType = MB_GAME_ACTION.NONE)
    {
        // Timeline: the popup opens at once, or after 0.1 s when bInit is true. It closes at
        // fOpenDelay, which is 3.0 s, or 3.3 s with bInit. bMissionEffecting clears 2 s after
        // that, at 5.0 s or 5.3 s.
        bMissionEffecting = true;

        Vector3 vPos = gameObject.transform.position;

        // Outside speed mode, the mission lands are highlighted and the rest dimmed for the time
        // the popup is open.
        if (!MBGlobal.Instance().IsSpeed)
        {
            PlayBrightEffect();
        }

        if (bInit)
        {
            // On the first showing, the camera zooms in and the popup opens 0.1 s later. In speed
            // mode the panel is also moved to local x 74 before opening.
            MBGamePlayManager.Instance().GetObjCameraGame().OlympicZoomIn(MBConst.SELECTING_ZOOMIN_TIME, 0.85f);
            
            MBGlobal.Instance().DelayFunc(0.1f, () =>
            {
                if(MBGlobal.Instance().IsSpeed)
                    gameObject.transform.localPosition = new Vector3(74, 70, vPos.z);                

                // bAuto equals bInit, so the popup animation, narration and possible tutorial play
                // only on the first showing.
                PlaySubMission(true,bInit, false);
            });
        }
        else
        {
            PlaySubMission(true,bInit, false);
        }

        float fOpenDelay = 3.0f;

        if (bInit)
            fOpenDelay += 0.3f;

        MBGlobal.Instance().DelayFunc(fOpenDelay, () =>
        {
            MBGlobal.Instance().DelayFunc(2.0f, () =>
            {
                bMissionEffecting = false;
            });

            if (bInit)
            {
                // On the first showing, the mission button appears and the camera is reset when
                // the popup closes. In speed mode the panel moves back to local x 0 after 0.1 s
                // more.
                MissionBtnOnOff(true);

                MBGamePlayManager.Instance().GetObjCameraGame().ResetCompulsionCamera(1.6f);
            }

            if (bInit && MBGlobal.Instance().IsSpeed)
            {
                MBGlobal.Instance().DelayFunc(0.1f, () =>
                {                                        
                    gameObject.transform.localPosition = new Vector3(0, 70, vPos.z);
                });
            }

            // Closing the popup, restoring normal blocks and clearing the action state all happen
            // together at fOpenDelay. stopType is passed to ActionFinish only if an action is
            // still current.
            PlaySubMission(false, bInit, false);
            MBLandManager.Instance().ChangeBlockToNormal();

            MBGamePlayManager.Instance().SetActionState(MB_ACTION_STATE.NULL);

            if (MBGamePlayManager.Instance().m_CurAction != null)
            {
                MBGamePlayManager.Instance().ActionFinish(stopType);
            }


        });
    }
    void AnimatorOnOff(Animator _ani, float _fDelayTime,bool _bEnable)
    {
        // Sets the animator's enabled state after the delay. The animator is captured, so it must
        // still exist when the callback runs.
        MBGlobal.Instance().DelayFunc(_fDelayTime,()=> 
        {
            _ani.enabled = _bEnable;
        });
    }

    public void SetContensMissionNew(bool bInit)
    {
        // The shared key id list is rebuilt here in group order and then slot order, which
        // MissionKeySet later maps index by index onto key slots.
        if (MBGamePlayManager.Instance().m_listMissionKey == null)
        {
            MBGamePlayManager.Instance().m_listMissionKey = new List<int>();
        }
        else
        {
            MBGamePlayManager.Instance().m_listMissionKey.Clear();
        }

        // m_listGroupOrder must already be sized by SetNation. Its group count drives this loop
        // and indexes m_listLandInfo, and each inner count decides how many slots are read.
        for (int i = 0; i < m_listGroupOrder.Count; ++i)
        {
            for (int j = 0; j < m_listGroupOrder[i].Count; ++j)
            {
                MissionLandInfo mission_land_info = m_listLandInfo[i];
                MBLand targetLand = null;
                MB_CHESSMAN order = MB_CHESSMAN.NULL;

                // Slot j reads owner and land id j+1 from the entry, and an owner of 255 stays
                // NULL. Example: owners 2 and 255 give [(MB_CHESSMAN)2, NULL]. Since SetNation
                // keeps at most three ids per group, j stays between 0 and 2.
                switch (j)
                {
                    case 0:
                    {
                        order = MB_CHESSMAN.NULL;

                        if (mission_land_info.nLandOwner1 != 255)
                        {
                            order = (MB_CHESSMAN)mission_land_info.nLandOwner1;
                        }

                        m_listGroupOrder[i][j] = order;

                        targetLand = MBLandManager.Instance().GetLandById(mission_land_info.nLandId1);
                        break;
                    }
                    case 1:
                    {
                        order = MB_CHESSMAN.NULL;

                        if (mission_land_info.nLandOwner2 != 255)
                        {
                            order = (MB_CHESSMAN)mission_land_info.nLandOwner2;
                        }

                        m_listGroupOrder[i][j] = order;

                        targetLand = MBLandManager.Instance().GetLandById(mission_land_info.nLandId2);
                        break;
                    }
                    case 2:
                    {
                        order = MB_CHESSMAN.NULL;

                        if (mission_land_info.nLandOwner3 != 255)
                        {
                            order = (MB_CHESSMAN)mission_land_info.nLandOwner3;
                        }

                        m_listGroupOrder[i][j] = order;

                        targetLand = MBLandManager.Instance().GetLandById(mission_land_info.nLandId3);
                        break;
                    }
                }
                // targetLand comes from GetLandById and is dereferenced here, so every mission
                // land id must resolve to a land.
                MBGamePlayManager.Instance().m_listMissionKey.Add(targetLand.n_Id);

            }
        }

        // SetMainMission reads the key list just built, so this call must come after the loop.
        SetMainMission(bInit);
    }

    void SetMoldImg(int _nIdx,MB_CHESSMAN _eOrder,bool _bReconnect)
    {
        // All changes run 0.25 s later. The mold sprite name comes from the owner's team colour in
        // team play or from the player's colour otherwise, and an owner of NULL gives the idle
        // mold.
        MBGlobal.Instance().DelayFunc(0.25f, () =>
        {
            string sIconName = string.Empty;

            if (_eOrder != MB_CHESSMAN.NULL)
            {
                MBChessMan chess_man = MBChessManManager.Instance().GetChessManByOrder(_eOrder);
                int n_UserIndex = chess_man.nUserInfoIndex;
                string user_color = string.Empty;

                if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                {
                    user_color = MBUtil.GetUserTeamColorName(chess_man.e_Team);
                }
                else
                {
                    user_color = MBUtil.GetUserColorName(n_UserIndex);
                }

                sIconName = string.Format("img_nation_mold_{0}", user_color);
            }
            else
            {
                sIconName = string.Format("img_nation_mold_idle");
            }

            // Name labels are tinted with the owner's colours. An unowned slot gets white text
            // with an outline of RGB 31, 51, 73 at full alpha.
            if (m_listLabelNationName.Count > _nIdx && m_listLabelNationName[_nIdx] != null)
            {
                if (_eOrder != MB_CHESSMAN.NULL)
                {
                    MBChessMan curChessMan = MBChessManManager.Instance().GetChessManByOrder(_eOrder);

                    if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                    {
                        m_listLabelNationName[_nIdx].color = MBUtil.GetMissionNationTextTeamColor(curChessMan.e_Team);
                        m_listLabelNationName[_nIdx].effectColor = MBUtil.GetMissionLineTextTeamColor(curChessMan.e_Team);
                    }
                    else
                    {
                        m_listLabelNationName[_nIdx].color = MBUtil.GetMissionNationTextColor(curChessMan.nUserInfoIndex);
                        m_listLabelNationName[_nIdx].effectColor = MBUtil.GetMissionLineTextColor(curChessMan.nUserInfoIndex);
                    }
                }
                else
                {
                    m_listLabelNationName[_nIdx].color = Color.white;
                    m_listLabelNationName[_nIdx].effectColor = new Color(31 / 255.0f, 51 / 255.0f, 73 / 255.0f, 255 / 255.0f);
                }
            }

            // The bounds check is against the success mold list, yet the nation mold list is
            // updated at the same index, so both lists must have matching lengths.
            if (m_listSprSuccessMold.Count > _nIdx && m_listSprSuccessMold[_nIdx] != null)
            {
                m_listSprNationMold[_nIdx].spriteName = sIconName;

                if (_eOrder != MB_CHESSMAN.NULL)
                {
                    // The success mold is revealed and animated only when its sprite differs from
                    // the new colour, so repeated calls with the same owner do not replay it. On
                    // reconnect the animator is disabled instead of rebound.
                    if (m_listSprSuccessMold[_nIdx].spriteName != sIconName)
                    {
                        if (_bReconnect == false && m_listAniSuccessMold[_nIdx] != null)
                        {
                            m_listAniSuccessMold[_nIdx].Rebind();
                            m_listAniSuccessMold[_nIdx].enabled = true;
                        }
                        else
                        {
                            m_listAniSuccessMold[_nIdx].enabled = false;
                        }

                        m_listSprSuccessMold[_nIdx].gameObject.SetActive(true);
                        m_listSprSuccessMold[_nIdx].spriteName = sIconName;
                    }

                    // Scheduled for every owned slot, changed or not, and stops the success
                    // animation 3 s later, about 3.25 s after the call.
                    MBGlobal.Instance().DelayFunc(3.0f, () =>
                    {
                        m_listAniSuccessMold[_nIdx].enabled = false;
                    });
                }
                else
                {
                    m_listSprSuccessMold[_nIdx].gameObject.SetActive(false);
                }
            }
        });
    }

    void SetCheckUserMissionIcon()
    {
        List<int> vListUserMissionCnt = new List<int>();

        // A group counts as completed by the owner of slot 1 only when every other slot with a
        // non-zero land id has that same owner. Groups whose slot 1 is unowned (255) are skipped.
        for (int i = 0; i < m_listLandInfo.Count; ++i)
        {
            MissionLandInfo iter = m_listLandInfo[i];

            bool bSameOrder = true;

            int nOrder = iter.nLandOwner1;
            if (nOrder == 255)
                continue;

            if(iter.nLandId2 != 0 && iter.nLandOwner2 != nOrder)
            {
                bSameOrder = false;
            }
            if (iter.nLandId3 != 0 && iter.nLandOwner3 != nOrder)
            {
                bSameOrder = false;
            }

            if (bSameOrder)
            {
                vListUserMissionCnt.Add(nOrder);
            }
        }

        // Counts completed groups per chess piece. Example: groups with owners (2,2,2) and (2,3)
        // give piece 2 a count of 1, because the second group has a different owner in slot 2.
        List<MBChessMan> vListChessMan = MBChessManManager.Instance().GetChessManList();

        Dictionary<MB_CHESSMAN, int> vCountMap = new Dictionary<MB_CHESSMAN, int>();

        for (int i = 0; i < vListChessMan.Count; ++i)
        {
            int nCount = 0;
            for (int j = 0; j < vListUserMissionCnt.Count; ++j)
            {
                if ((int)vListChessMan[i].e_Order == vListUserMissionCnt[j])
                {
                    ++nCount;
                }

            }
            // Dictionary.Add throws on a repeated key, so each chess piece in the list must have a
            // distinct e_Order.
            vCountMap.Add(vListChessMan[i].e_Order, nCount);
        }

        Dictionary<MB_CHESSMAN, int>.Enumerator    iter_user_mission_map = vCountMap.GetEnumerator();
        while (iter_user_mission_map.MoveNext())
        {
            MB_CHESSMAN order = iter_user_mission_map.Current.Key;
            int user_mission_count = iter_user_mission_map.Current.Value;

            MBChessMan curChessMan = MBChessManManager.Instance().GetChessManByOrder(order);

            int currenet_mission_count = curChessMan.obj_UserInfo.GetNormalActMissionCnt();

            // Brings each piece's displayed mission icons to the computed count one icon at a
            // time. Example: 3 shown but 1 earned gives two SetActiveMissionIcon(false) calls.
            if (user_mission_count != currenet_mission_count)
            {
                if (currenet_mission_count > user_mission_count)
                {
                    int n = (currenet_mission_count - user_mission_count);
                    for (int i = 0; i < n; ++i)
                    {
                        curChessMan.obj_UserInfo.SetActiveMissionIcon(false, true);
                    }
                }
                else
                {
                    int n = (user_mission_count - currenet_mission_count);
                    for (int i = 0; i < n; ++i)
                    {
                        curChessMan.obj_UserInfo.SetActiveMissionIcon(true, true);
                    }
                }
            }
        }
     }

    void SetCompleteAction(int _idx, bool _bReconnect)
    {
        // After 2 s the completion object is shown. On reconnect its animator is disabled and no
        // narration plays; otherwise narration and animation start. The animator is stopped again
        // 2 s later, 4 s after the call.
        MBGlobal.Instance().DelayFunc(2.0f, () =>
        {
            m_listObjComplete[_idx].SetActive(true);

            if (_bReconnect)
            {
                m_listAniComplete[_idx].enabled = false;
            }
            else
            {
                MBSoundManager.Instance().PlayOneShot("nar_mission_complete", 1.0f);
                m_listAniComplete[_idx].enabled = true;
            }

            MBGlobal.Instance().DelayFunc(2.0f, () =>
            {
                m_listAniComplete[_idx].enabled = false;
            });
        });
    }
    /// <summary>
    /// Individual layout only: the result owner last seen for each group, compared with the new one
    /// to tell a fresh completion from one already shown.
    /// </summary>
    MB_CHESSMAN[] m_successOrderArr;
    /// <summary>
    /// In team mode only index 0 is ever used per group, but the individual branch indexes by group
    /// number, so the owner array is grown to the group count before use.
    /// </summary>
    void SetMissionSuccessCheck()
    {
        // Read once and passed to every delayed step, so the whole refresh uses one reconnect
        // state even though SetMainMission clears the flag right afterwards.
        bool _bReconnect = MBGamePlayManager.Instance().ReconnectMission;
        if (m_bIndividualMission == false)
        {
            // Shared layout: every group writes the same mold slots 0 to 2 and completion slot 0.
            // An owner of 255 is mapped to -1 before the cast to mark the slot unowned.
            for (int i = 0; i < m_listLandInfo.Count; ++i)
            {
                MissionLandInfo for_info = m_listLandInfo[i];
                
                if (for_info.nLandId1 != 0)
                {
                    MB_CHESSMAN order_1 = (MB_CHESSMAN)((for_info.nLandOwner1 != 255) ? for_info.nLandOwner1 : -1);
                    SetMoldImg(0, order_1, _bReconnect);
                }

                if (for_info.nLandId2 != 0)
                {
                    MB_CHESSMAN order_2 = (MB_CHESSMAN)((for_info.nLandOwner2 != 255) ? for_info.nLandOwner2 : -1);
                    SetMoldImg(1, order_2, _bReconnect);
                }

                if (for_info.nLandId3 != 0)
                {
                    MB_CHESSMAN order_3 = (MB_CHESSMAN)((for_info.nLandOwner3 != 255) ? for_info.nLandOwner3 : -1);
                    SetMoldImg(2, order_3, _bReconnect);
                }

                // A result order other than 255 means the group is completed, and the completion
                // effect is scheduled. Otherwise the completion object is hidden and its animator
                // stopped at once.
                if (for_info.nResultOrder != 255)
                {
                    if (m_listObjComplete != null && m_listObjComplete[0] != null)
                    {
                        SetCompleteAction(0, _bReconnect);
                    }
                }
                else
                {
                    // The shared layout has a single completion object, so slot 0 is used for
                    // every group.
                    if (m_listObjComplete != null && m_listObjComplete[0] != null)
                    {
                        m_listObjComplete[0].SetActive(false);
                        m_listAniComplete[0].enabled = false;
                    }
                }
            }
        }
        else
        {
            // Grows the array to the group count and fills new entries with NULL, keeping existing
            // entries.
            if (m_successOrderArr.Length < m_listLandInfo.Count)
            {
                int nOldLen = m_successOrderArr.Length;
                System.Array.Resize(ref m_successOrderArr, m_listLandInfo.Count);
                for (int k = nOldLen; k < m_successOrderArr.Length; ++k)
                {
                    m_successOrderArr[k] = MB_CHESSMAN.NULL;
                }
            }

            // Individual layout: group i uses mold slot i and completion slot i. Only slot 1's
            // owner decides the mold colour.
            for (int i = 0; i < m_listLandInfo.Count; ++i)
            {
                MissionLandInfo info = m_listLandInfo[i];
                if (info.nLandId1 != 0)
                {
                    MB_CHESSMAN order = (MB_CHESSMAN)((info.nLandOwner1 != 255) ? info.nLandOwner1 : -1);
                 
                    SetMoldImg(i, order,_bReconnect);
                }

                if (info.nResultOrder != 255)
                {
                    if (m_listObjComplete != null && m_listObjComplete[i] != null)
                    {
                        bool bSameOrder = false;
                        // True when the group was already completed by the same piece on an
                        // earlier refresh. CompleteEffectDelay then skips the hide-and-replay
                        // step.
                        if (m_successOrderArr[i] == (MB_CHESSMAN)info.nResultOrder)
                            bSameOrder = true;

                        // Stored after the comparison, so the next refresh compares against this
                        // result.
                        m_successOrderArr[i] = (MB_CHESSMAN)info.nResultOrder;
                        CompleteEffectDelay(i, bSameOrder);
                    }
                }
                else
                {
                    if (m_listObjComplete != null && m_listObjComplete[0] != null)
                    {
                        m_listObjComplete[i].SetActive(false);
                        m_listAniComplete[i].enabled = true;
                    }
                }
            }
        }
    }

    void CompleteEffectDelay(int _idx,bool bSameOrder)
    {
        // Same winner as before: after 2.1 s the animator is disabled, the completion object shown
        // and narration played, with no replay.
        if (bSameOrder)
        {
            MBGlobal.Instance().DelayFunc(2.1f, () =>
            {
                m_listAniComplete[_idx].enabled = false;
                m_listObjComplete[_idx].SetActive(true);
                MBSoundManager.Instance().PlayOneShot("nar_mission_complete", 1.0f);
            });
        }
        else
        {
            // New or changed winner: the object is hidden and animated at once, shown with
            // narration at 2.1 s, and the animation stopped 2 s later, at 4.1 s.
            m_listObjComplete[_idx].SetActive(false);
            m_listAniComplete[_idx].enabled = true;

            MBGlobal.Instance().DelayFunc(2.1f, () =>
            {
                m_listObjComplete[_idx].SetActive(true);
                MBSoundManager.Instance().PlayOneShot("nar_mission_complete", 1.0f);

                MBGlobal.Instance().DelayFunc(2.0f, () =>
                {
                    m_listAniComplete[_idx].enabled = false;
                });
            });
        }
    }

    // 미션 세팅및 시작
    void SetMainMission(bool binit)
    {
        float fSPMissionStartDelay = 0f;

        // On the first showing with mission lands, the key slots are created if needed, then keys
        // are placed after the show delay. A sound plays unless the login was direct, and in speed
        // mode the SP mission icon is set and renewed with the inverse of the direct-login flag.
        // Without mission lands only the speed-mode SP step runs.
        if (binit)
        {
            bool bDirect = MBGamePlayManager.Instance().bMissionDirectLogin;
            float fShowDelay = 0;
            if (MBGamePlayManager.Instance().m_listMissionKey.Count > 0)
            {                
                if (MBGamePlayManager.Instance().m_missionkeyStructArr == null) //미션키가 없을 경우 초기화 해준다. (재접속시 key가 없을수있음)
                {
                    MBGamePlayManager.Instance().InitMissionKeyList(MBConst.INGAME_MISSON_TOTALCNT);
                }

                if (MBGamePlayManager.Instance().bMissionDirectLogin)
                    fShowDelay = 0;

                if (MBGlobal.Instance().IsSpeed)
                    fShowDelay = 0;

                MBGlobal.Instance().DelayFunc(fShowDelay, () =>
                {
                    if(MBGamePlayManager.Instance().bMissionDirectLogin == false)
                        MBSoundManager.Instance().PlayOneShot("misson_position", 1.0f);

                    MissionKeySet();

                    if (MBGlobal.Instance().IsSpeed && MBGamePlayManager.Instance().m_SPMissionClass != null)
                    {
                        MBGamePlayManager.Instance().m_SPMissionClass.SetIcon();
                        MBGlobal.Instance().DelayFunc(fSPMissionStartDelay, () =>
                        {
                            MBGamePlayManager.Instance().m_SPMissionClass.SetMissionRenewal(!bDirect);
                        });
                    }
                });
            }
            else
            {
                if (MBGlobal.Instance().IsSpeed && MBGamePlayManager.Instance().m_SPMissionClass != null)
                {
                    MBGamePlayManager.Instance().m_SPMissionClass.SetIcon();
                    MBGlobal.Instance().DelayFunc(fSPMissionStartDelay, () =>
                    {
                        MBGamePlayManager.Instance().m_SPMissionClass.SetMissionRenewal(!bDirect);
                    });
                }
            }
        }
        else
        {
            // On later refreshes the keys stay where they are and are only recoloured to the
            // lands' current tiles.
            MissionKeyColorChange();
        }

        // Mold and completion updates are scheduled 0.25 s and about 2 s ahead, so they land while
        // the popup is opening.
        SetMissionSuccessCheck();

        SetCheckUserMissionIcon();

        // On reconnect the popup sequence is skipped: the button is shown and the mission info
        // action finishes at once.
        if (MBGamePlayManager.Instance().ReconnectMission)
        {
            MissionBtnOnOff(true);
            MBGamePlayManager.Instance().ActionFinish(MB_GAME_ACTION.INGAME_MISSION_INFO);
        }
        else
        {
            PlayMainMision(binit,MB_GAME_ACTION.INGAME_MISSION_INFO);
        }

        // Cleared last, because SetMissionSuccessCheck has already read it, so the next refresh
        // animates normally.
        MBGamePlayManager.Instance().ReconnectMission = false;
    }

    public void MissionBtnOnOff(bool _bVisible)
    {
        if (m_objMissionBtn != null)
        {
            m_objMissionBtn.SetActive(_bVisible);
        }
    }

    public void PlayBrightEffect()
    {
        // Marks every mission key land as bright and then dims the other lands. PlayMainMision
        // calls ChangeBlockToNormal when the popup closes.
        for (int i = 0; i < MBGamePlayManager.Instance().m_listMissionKey.Count; ++i)
        {
            int nLandId = MBGamePlayManager.Instance().m_listMissionKey[i];

            MBLandManager.Instance().AddBirghtLand(nLandId);
        }

        MBLandManager.Instance().ChangeLandColorExceptBirghtLand(false);
    }

    public int GetMissionValue(MBLand curLand)
    {

        // With no mission data the multiplier is 1, so callers can multiply by it unconditionally.
        if (m_listLandInfo == null || m_listLandInfo.Count == 0)
        {
            return 1;
        }

        int nMultiple = 1;

        MBChessMan curChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

        // Multiplies the amounts of every reward-type-1 group whose result order is the current
        // chess piece. Example: amounts 2 and 3 both won give 6, and 2.5 truncates to 2. The
        // current chess piece must be non-null when the list is non-empty.
        for (int i = 0; i < m_listLandInfo.Count; ++i)
        {
            if (m_listLandInfo[i].nRewardType == 1 && m_listLandInfo[i].nResultOrder == (int)curChessMan.e_Order)
            {
                nMultiple *= (int)m_listLandInfo[i].dRewardAmount;
            }
        }

        return nMultiple;
    }

    public void PlaySubMission(bool _bVisible, bool bAuto, bool bClcked = false)
    {
        if (_bVisible)
        {
            // Any open selection popup is closed before the mission popup shows.
            MBPopupManager.Instance().CloseSelectPopup(MB_POPUP_TYPE.NULL);
        }

        if (_bVisible && bAuto)
        {
            // Rebind resets the animator so popup_mission plays from its first frame. This needs
            // m_AnimPopup from Start.
            m_AnimPopup.Rebind();
            m_AnimPopup.Play("popup_mission");
            MBSoundManager.Instance().PlayOneShot("nar_mission_gen", 1.0f);

            int nTutorial = PlayerPrefs.GetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_EVENT_TUTORIAL.Mission), 0);
            // The tutorial state used is the completion check. On the first automatic showing it
            // is saved as done, both in user info with step -1 and in PlayerPrefs, and the balloon
            // appears. Every other path hides it.
            nTutorial = MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.Mission) == true ? 1 : 0;

            if (MBConst.EVENT_TUTORIAL_ENABLE && nTutorial == 0)
            {
                MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.Mission, -1);
                PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_EVENT_TUTORIAL.Mission), 1);
                ShowTutorialBalloon(true);
            }
            else
            {
                ShowTutorialBalloon(false);
            }
        }
        else
        {
            ShowTutorialBalloon(false);
        }

        // The active state of Bg_Black is the open flag read by isOpenMissionPopup.
        transform.Find("Bg_Black").gameObject.SetActive(_bVisible);
        transform.Find("Title").gameObject.SetActive(_bVisible);


        if (m_objMainMissionParent != null)
        {
            m_objMainMissionParent.SetActive(_bVisible);
        }

        // In speed mode the SP mission object follows the popup's visibility. m_SceneGame must
        // exist here.
        if (MBGlobal.Instance().IsSpeed && MBGamePlayManager.Instance().m_SceneGame.m_objSPMission != null)
        {
            MBGamePlayManager.Instance().m_SceneGame.m_objSPMission.gameObject.SetActive(_bVisible);
        }

        // The Fx-Get effect appears only on automatic openings, and the close button only on
        // clicked ones.
        if (bAuto && _bVisible)
        {
            transform.Find("Fx-Get").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Fx-Get").gameObject.SetActive(false);
        }

        if (bClcked && _bVisible)
        {
            m_objCloseBtn.SetActive(true);
        }
        else
        {
            m_objCloseBtn.SetActive(false);
        }

        // In speed mode, the close-mission object follows the popup's visibility except while
        // IsReadyMission is true.
        if(MBGlobal.Instance().IsSpeed)
        {
            if (IsReadyMission)
            {
                SetCloseMission(false);
            }
            else
            {
                SetCloseMission(_bVisible);
            }
        }
    }

    public bool isOpenMissionPopup()
    {
        // Open means Bg_Black is active itself, whatever the state of its parents.
        return transform.Find("Bg_Black").gameObject.activeSelf;
    }

    public int GetMultipleValue(int landID)
    {
        return 0;
    }
}
