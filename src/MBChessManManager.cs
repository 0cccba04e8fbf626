/*
 * Keeps the match's shared chessman state as a lazily created singleton: the in-game chessman
 * list, one separate UI chessman, per-seat room info, the local user's turn order and chat on/off
 * flags by uid. Room info is sized by SetRoomInfoNumber, which also sets the seat count that the
 * loaders and SetPlayData loop over. LoadInGameChessMan and LoadUIChessMan start coroutines whose
 * callbacks fill the list and ui_ChessMan later, in the order loads finish. SetPlayData then
 * copies each room info entry into the chessman at the same list index, so it must run after every
 * in-game load has finished. The remaining methods are lookups by index, turn order, display
 * order, wait position or rank, plus helpers for animation, activation, rank and gold key flags
 * across the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBChessManManager {
    /// <summary>
    /// Created on first Instance() call. The constructor is public, but every method here reaches
    /// shared state through Instance().
    /// </summary>
    private static MBChessManManager _instance = null;
    /// <summary>
    /// Set only by the LoadUIChessMan callback and kept out of l_ChessMan. It stays null until that
    /// load finishes.
    /// </summary>
    private MBChessMan ui_ChessMan;
    /// <summary>
    /// Entries are appended by LoadInGameChessMan callbacks in load completion order. Every
    /// index-based lookup and SetPlayData relies on that position.
    /// </summary>
    private List<MBChessMan> l_ChessMan;

    /// <summary>
    /// One entry per seat. Seat i here is the seat the loaders and SetPlayData use for index i.
    /// </summary>
    public List<MBChessManRoomInfo> l_ChessManRoomInfo;
    /// <summary>
    /// Both flag lists are rebuilt by InitTurnFinished with MBConst.CHESSMAN_NUMBER false entries,
    /// whatever the real player count.
    /// </summary>
    public List<bool> listLoadFinished;
    public List<bool> listOpenFinished;
    /// <summary>
    /// Reset to zero by InitTurnFinished and not otherwise changed in this class.
    /// </summary>
    public int m_nOpenFinishCnt;

    public bool m_bRoomWaitUpdate = true;

    /// <summary>
    /// A uid with no entry counts as chat on; see GetChattingOn.
    /// </summary>
    public Dictionary<string, bool> dicChattingOnFromUID = new Dictionary<string, bool>();

    public MB_CHESSMAN e_RoomOwner;
    /// <summary>
    /// Calls MBGamePlayManager.Instance() before building the list. l_ChessMan is always null at
    /// this point, so the check always creates it.
    /// </summary>
    public MBChessManManager() {
        MBGamePlayManager.Instance();
        if (l_ChessMan == null) {
            l_ChessMan = new List<MBChessMan>();
        }
    }

    /// <summary>
    /// Set through SetLocalUserOrder. GetLocalUser, GetRoomInfoByOrder and SetPlayData read it to
    /// find the local player.
    /// </summary>
    private MB_CHESSMAN m_eLocalUserOrder;

    public MB_CHESSMAN e_LocalUserOrder {
        get {
            return m_eLocalUserOrder;
        }
    }

    public void SetLocalUserOrder(MB_CHESSMAN chessMan) {
        m_eLocalUserOrder = chessMan;
    }

    /// <summary>
    /// Null until the first SetRoomPositionPlayer call, so GetRoomPosition can return null before
    /// then.
    /// </summary>
    private List<int> l_posRoomPlayer;

    /// <summary>
    /// 로드완료와 오픈완료 체크 리스트를 초기화한다.
    /// </summary>
    public void InitTurnFinished() {
        // The lists are reused rather than replaced, so references held elsewhere stay valid
        // across turns.
        m_nOpenFinishCnt = 0;
        if (listLoadFinished == null) {
            listLoadFinished = new List<bool>();
        }
        if (listOpenFinished == null) {
            listOpenFinished = new List<bool>();
        }
        listLoadFinished.Clear();
        listOpenFinished.Clear();

        for (int i = 0; i < MBConst.CHESSMAN_NUMBER; i++) {
            listLoadFinished.Add(false);
            listOpenFinished.Add(false);
        }
    }

    /// <summary>
    /// 싱글톤객체를 얻는다
    /// </summary>
    /// <returns></returns>
    public static MBChessManManager Instance() {
        if (_instance == null)
            _instance = new MBChessManManager();
        return _instance;
    }

    /// <summary>
    /// 객체를 해제한다.
    /// </summary>
    public void ReleaseAll() {
        // Clears references only. ui_ChessMan, room info and the chessman game objects are left as
        // they are.
        l_ChessMan.Clear();
    }
    /// <summary>
    /// 체스맨 객체 수를 얻는다 
    /// </summary>
    /// <returns></returns>
    public int GetChessManCnt() {
        return l_ChessMan.Count;
    }

    /// <summary>
    /// 입장 순번으로 체스맨 객체를 얻는다.
    /// </summary>
    public MBChessMan GetChessmanByWaitPos(int nWaitPos) {
        // The first chessman with that wait position wins; returns null when none matches.
        for (int i = 0; i < l_ChessMan.Count; i++) {
            if (l_ChessMan[i].nWaitPos == nWaitPos) {
                return l_ChessMan[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 체스맨 객체 리스트를 얻는다.
    /// </summary>
    public List<MBChessMan> GetChessManList() {
        // Returns the live list, not a copy, so callers that add or remove entries change this
        // manager's state.
        return l_ChessMan;
    }

    /// <summary>
    /// 메인 UI용 체스맨을 얻는다
    /// </summary>
    /// <returns></returns>
    public MBChessMan GetUIChessMan() {
        return ui_ChessMan;
    }

    /// <summary>
    /// 체스맨 객체에서 인덱스 번호를 가져온다.
    /// </summary>
    /// <param name="chessMan">체스맨 객체</param>
    /// <returns></returns>
    public int GetChessManIndex(MBChessMan chessMan) {
        // Compares by reference. A miss returns 0, the same value as a match at the first
        // position, so callers cannot tell the two apart.
        for (int i = 0; i < l_ChessMan.Count; i++) {
            if (chessMan == l_ChessMan[i]) {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// 체스맨 인덱스 번호로 체스맨 객체를 얻는다.
    /// </summary>
    /// <param name="n_Idx">체스맨 인덱스 번호</param>	
    /// <returns></returns>
    public MBChessMan GetChessManByIndex(int n_Idx) {
        // Out-of-range indexes, including any index on an empty list, return null instead of
        // throwing.
        if (n_Idx < 0 || n_Idx >= GetChessManCnt())
            return null;
        return l_ChessMan[n_Idx];
    }

    /// <summary>
    /// 체스맨 순서 번호로 체스맨 객체를 얻는다
    /// </summary>
    /// <param name="e_Order">체스맨 순서 번호</param>
    /// <returns></returns>
    public MBChessMan GetChessManByOrder(MB_CHESSMAN e_Order) {
        // MB_CHESSMAN.MAX marks the end of the order range. It and anything outside the range
        // return null without scanning.
        if (e_Order < MB_CHESSMAN.ORDER_0 || e_Order >= MB_CHESSMAN.MAX)
            return null;
        // A null entry ends the scan and returns null, even if a later entry holds the wanted
        // order.
        for (int i = 0; i < l_ChessMan.Count; i++) {
            if (l_ChessMan [i] == null)
                return null;
            if (l_ChessMan[i].e_Order == e_Order)
                return l_ChessMan[i];
        }
        return null;
    }

    /// <summary>
    /// 체스맨 표시순서로 체스맨 객체를 얻는다.
    /// </summary>
    /// <param name="e_Order">MB_CHESSMAN_USERINFO</param>
    /// <returns></returns>
    public MBChessMan GetChessManByUserInfoOrder(MB_CHESSMAN_USERINFO e_Order) {
        // Display order (MB_CHESSMAN_USERINFO) is a separate field from turn order and is
        // range-checked against its own MAX.
        if (e_Order < MB_CHESSMAN_USERINFO.ORDER_0 || e_Order >= MB_CHESSMAN_USERINFO.MAX)
            return null;
        for (int i = 0; i < GetChessManCnt(); i++) {
            if (l_ChessMan[i].e_UserInfoOrder == e_Order)
                return l_ChessMan[i];
        }
        return null;
    }

    /// <summary>
    /// Matches on the rank each chessman reports through GetMyRank(). SetPlayData resets that rank
    /// to ORDER_0 for everyone.
    /// </summary>
    public MBChessMan GetChessManByResultRank(MB_CHESSMAN e_Order) {
        if (e_Order < MB_CHESSMAN.ORDER_0 || e_Order >= MB_CHESSMAN.MAX)
            return null;
        for (int i = 0; i < GetChessManCnt(); i++) {
            if (l_ChessMan[i].GetMyRank() == e_Order)
                return l_ChessMan[i];
        }
        return null;
    }

    /// <summary>
    /// Same display-order match as GetChessManByUserInfoOrder, but returns the chessman's user
    /// bundle.
    /// </summary>
    public MBUserBundle GetUserBundleByUiInfoOrder(MB_CHESSMAN_USERINFO e_Order) {
        if (e_Order < MB_CHESSMAN_USERINFO.ORDER_0 || e_Order >= MB_CHESSMAN_USERINFO.MAX)
            return null;
        for (int i = 0; i < GetChessManCnt(); i++) {
            if (l_ChessMan[i].e_UserInfoOrder == e_Order)
                return l_ChessMan[i].GetUserBundle();
        }
        return null;
    }

    /// <summary>
    /// Same turn-order match as GetChessManByOrder, but nulls are not checked and the user bundle
    /// is returned.
    /// </summary>
    public MBUserBundle GetUserBundleByOrder(MB_CHESSMAN e_Order) {
        if (e_Order < MB_CHESSMAN.ORDER_0 || e_Order >= MB_CHESSMAN.MAX)
            return null;
        for (int i = 0; i < GetChessManCnt(); i++) {
            if (l_ChessMan[i].e_Order == e_Order)
                return l_ChessMan[i].GetUserBundle();
        }
        return null;
    }

    /// <summary>
    /// 체스맨 순서에서 체스맨 인덱스 번호를 가져온다.
    /// </summary>
    /// <param name="order">체스맨 순서 번호</param>
    /// <returns></returns>
    public int GetChessManIndex(MB_CHESSMAN order) {
        // Unlike the reference overload, this one skips null entries and returns -1 on a miss.
        for (int i = 0; i < l_ChessMan.Count; i++) {
            if (l_ChessMan[i] == null)
                continue;
            if (l_ChessMan[i].e_Order == order) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 가장 돈이 많은 체스맨
    /// </summary>
    /// <returns></returns>
    public MB_CHESSMAN GetChessManMostGoldOrder() {
        // The first non-null chessman seeds the maximum, so negative totals still work. Strict <
        // keeps the earlier chessman on ties: totals 500, 800, 800 give the second one's order.
        // Bankrupt chessmen are included. An empty or all-null list returns MB_CHESSMAN.NULL.
        double dMost = 0;
        MB_CHESSMAN e_Order = MB_CHESSMAN.NULL;
        int cnt = 0;

        for (int i = 0; i < l_ChessMan.Count; i++) {
            if (l_ChessMan[i] == null)
                continue;
            double dMony = l_ChessMan[i].GetMoneyTotal();

            if (cnt == 0) {
                dMost = dMony;
                e_Order = l_ChessMan[i].e_Order;
            }
            else if (dMost < dMony) {
                dMost = dMony;
                e_Order = l_ChessMan[i].e_Order;
            }

            cnt++;
        }
        return e_Order;
    }

    /// <summary>
    /// 체스맨의 랭크를 알아온다
    /// </summary>
    /// <param name="tarChessman"></param>
    /// <returns></returns>
    public int GetChessmanRank(MBChessMan tarChessman, bool bankrupt) {
        // Not bankrupt: rank is 1 plus the number of other non-bankrupt chessmen with strictly
        // more money, so equal totals share a rank. Example: target 300, others 500, 300, 100
        // gives rank 2. Bankrupt: rank is the list count minus the other bankrupt chessmen; with 4
        // chessmen and two others already bankrupt the target gets 4 - 2 = 2. The target is
        // recognised by e_Order, not by reference.
        int iRank = 0;
        if (!bankrupt) {
            iRank = 1;
            double tarMoney = tarChessman.GetMoneyTotal();
            for (int i = 0; i < l_ChessMan.Count; i++) {
                if (l_ChessMan[i] == null)
                    continue;
                if (l_ChessMan[i].e_Order == tarChessman.e_Order)
                    continue;
                if (l_ChessMan[i].IsBankrupt)
                    continue;
                double Money = l_ChessMan[i].GetMoneyTotal();
                if (Money > tarMoney)
                    iRank++;
            }
        }
        else {
            // Null entries are still counted in Count here.
            iRank = l_ChessMan.Count;
            for (int i = 0; i < l_ChessMan.Count; i++) {
                if (l_ChessMan[i] == null)
                    continue;
                if (l_ChessMan[i].IsBankrupt && tarChessman.e_Order != l_ChessMan[i].e_Order)
                    iRank--;
            }
        }
        return iRank;
    }

    /// <summary>
    /// 체스맨이 활성화 되었음을 보여준다
    /// </summary>
    /// <param name="_chessman">체스맨 객체</param>
    /// <param name="bActive">활성화/false 비활성화</param>
    public void SetChessManActive(MBChessMan _chessman, bool bActive) {
        // Matches by e_Order. The turn-on flag, character scale and the user info "current" flag
        // are set together so they stay in step.
        for (int i = 0; i < l_ChessMan.Count; i++) {
            if (l_ChessMan[i].e_Order == _chessman.e_Order) {
                l_ChessMan[i].SetChessManTrunOn(bActive);
                l_ChessMan[i].SetCaracterScale(bActive);
                l_ChessMan[i].obj_UserInfo.SetCurrent(bActive);
            }
        }
    }

    /// <summary>
    /// 모든 체스맨을 비활성화 시키는 메서드.
    /// </summary>
    /// <param name="bActive">체스맨의 활성화 여부</param>
    public void SetChessManActiveAllOff(bool bActive = false) {
        // Walks order values from 0 up to the list count and looks each one up by order, not by
        // list position.
        for (int i = 0; i < Instance().GetChessManCnt(); i++) {
            MBChessMan chessMan = Instance().GetChessManByOrder((MB_CHESSMAN)i);
            if(chessMan != null) {    // 대기실 방장의 강제 AI는 순서 입장이 꺼져있으면 null임
                chessMan.SetChessManTrunOn(bActive);
                chessMan.SetCaracterScale(bActive);
                chessMan.obj_UserInfo.SetCurrent(bActive);
            }
        }
    }

    /// <summary>
    /// 로컬체스맨 객체를 얻는다
    /// </summary>
    /// <returns></returns>
    public MBChessMan GetLocalUser() {
        // Returns null when no chessman has the local order or that order is outside the valid
        // range.
        return GetChessManByOrder(e_LocalUserOrder);
    }


    /// <summary>
    /// 대기실 체스맨 정보를 초기화 한다
    /// </summary>
    public void InitReadyRoomInfo() {
        // Empties only the room info; the chessman list is kept. The RemoveAt loop already empties
        // the list, and Clear repeats it.
        if (l_ChessManRoomInfo == null)
            l_ChessManRoomInfo = new List<MBChessManRoomInfo>();
        while (l_ChessManRoomInfo.Count > 0)
            l_ChessManRoomInfo.RemoveAt(0);
        l_ChessManRoomInfo.Clear();
    }
    /// <summary>
    /// 체스맨 정보를 초기화 한다
    /// </summary>
    public void InitRoomInfo() {
        // Unlike InitReadyRoomInfo, this also drops every in-game chessman reference.
        if (l_ChessManRoomInfo == null)
            l_ChessManRoomInfo = new List<MBChessManRoomInfo>();
        while (l_ChessManRoomInfo.Count > 0)
            l_ChessManRoomInfo.RemoveAt(0);
        l_ChessMan.Clear();
        l_ChessManRoomInfo.Clear();
    }

    /// <summary>
    /// 행성위치를 적용한다
    /// </summary>
    /// <param name="l_pos"></param>
    public void SetRoomPositionPlayer(List<int> l_pos) {
        // Copies the values, so later changes to the caller's list do not reach the stored one.
        if (l_posRoomPlayer == null)
            l_posRoomPlayer = new List<int>();
        else
            l_posRoomPlayer.Clear();
        for (int i = 0; i < l_pos.Count; i++) {
            l_posRoomPlayer.Add(l_pos[i]);
        }
    }

    /// <summary>
    /// 행성위치를 얻는다
    /// </summary>
    /// <returns></returns>
    public List<int> GetRoomPosition() {
        return l_posRoomPlayer;
    }

    /// <summary>
    /// 체스맨 정보 생성
    /// </summary>
    public void SetRoomInfoNumber(int n_Number) {
        // l_ChessManRoomInfo must already exist (InitRoomInfo or InitReadyRoomInfo) before this is
        // called. In the in-game tutorial, wait positions are simply the seat indexes 0, 1, 2, …
        l_ChessManRoomInfo.Clear();
        for (int i = 0; i < n_Number; i++) {
            MBChessManRoomInfo info = new MBChessManRoomInfo();
            if (MBTutorialManager.Instance().IsIngameTutorial) {
                info.byWaitPosition = (byte)i;
            }
            l_ChessManRoomInfo.Add(info);
        }
        // The seat count stored here bounds the loops in the loaders, GetRoomOwner and
        // SetPlayData.
        MBGamePlayManager.Instance().n_ChessManNumber = n_Number;
    }


    /// <summary>
    /// 특정 순서의 체스맨 정보를 가져온다
    /// </summary>
    /// <param name="e_Order"></param>
    /// <returns></returns>
    public MBChessManRoomInfo GetRoomInfoByOrder(MB_CHESSMAN e_Order) {
        // Room info is stored with the local user at n_RoomInfoMyIdx. The method steps turn order
        // and index forward together from the local user, wrapping both at n_ChessManNumber.
        // Example: 4 seats, local order ORDER_2 at index 0, target ORDER_1. The walk goes
        // ORDER_3/1, then order 0/2, then ORDER_1/3, so it returns entry 3. The target must be an
        // order below n_ChessManNumber for the walk to reach it.
        int nSelfIdx = MBGamePlayManager.Instance().n_RoomInfoMyIdx;
        MB_CHESSMAN my = e_LocalUserOrder;

        MB_CHESSMAN tar = my;

        int idx = nSelfIdx;

        while (tar != e_Order) {
            tar++;
            if ((int)tar >= MBGamePlayManager.Instance().n_ChessManNumber) {
                tar = MB_CHESSMAN.ORDER_0;
            }
            idx++;
            if (idx >= MBGamePlayManager.Instance().n_ChessManNumber) {
                idx = 0;
            }
        }

        return l_ChessManRoomInfo[idx];
    }

    /// <summary>
    /// The first entry with an equal uid wins; returns null when none matches.
    /// </summary>
    public MBChessManRoomInfo GetRoomInfoByUID(string uid) {
        for (int i = 0; i < l_ChessManRoomInfo.Count; i++) {
            if (l_ChessManRoomInfo[i].str_uid == uid) {
                return l_ChessManRoomInfo[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Adds the uid or overwrites its flag, so repeated calls keep a single entry.
    /// </summary>
    public void SetChattingOnInfo(string uid, bool bOn) {
        if (dicChattingOnFromUID.ContainsKey(uid)) {
            dicChattingOnFromUID[uid] = bOn;
        }
        else {
            dicChattingOnFromUID.Add(uid, bOn);
        }
    }

    /// <summary>
    /// Defaults to chat on for a null or empty dictionary, a null or empty uid, or a uid never set.
    /// </summary>
    public bool GetChattingOn(string uid) {
        if (dicChattingOnFromUID == null || dicChattingOnFromUID.Count <= 0)
            return true;

        if (string.IsNullOrEmpty(uid))
            return true;

        if (dicChattingOnFromUID.ContainsKey(uid)) {
            return dicChattingOnFromUID[uid];
        }
        else
            return true;
    }


    /// <summary>
    /// Checks seats in turn order and returns the chessman for the first one marked OWNER. Returns
    /// null if that chessman is not loaded.
    /// </summary>
    public MBChessMan GetRoomOwner() {
        for (int i = 0; i < MBGamePlayManager.Instance().n_ChessManNumber; i++) {
            MBChessManRoomInfo info = GetRoomInfoByOrder((MB_CHESSMAN)i);
            if (info != null) {
                if (info.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER) {
                    return GetChessManByOrder((MB_CHESSMAN)i);
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 인게임 체스맨을 로드한다
    /// </summary>
    public void LoadInGameChessMan() {

        MBChessMan curChessMan;
        MBCharacterData charData;
        // Starts one load coroutine per seat and returns at once. l_ChessMan fills later, one
        // entry as each load finishes.
        GameObject parentChessman = MBUtil.GetGameObjectChessMan();

        for (int i = 0; i < MBGamePlayManager.Instance().n_ChessManNumber; i++) {
            charData = MBCharacterData.GetCharById(Instance().l_ChessManRoomInfo[i].nCharacterIndex);
            // A C# for loop shares one variable across iterations. Copying it into index makes
            // each callback keep its own seat instead of the value at loop end.
            int index = i;
            
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.LoadChessmanObject(charData, parentChessman.gameObject, (chessMan) => {
                curChessMan = chessMan;
                Debug.Log5("InGame ChessMan Load " + index);
                curChessMan.Init(index);
                curChessMan.SetCharacterData(MBCharacterData.GetCharById(Instance().l_ChessManRoomInfo[index].nCharacterIndex));
                curChessMan.isAi = Instance().l_ChessManRoomInfo[index].bAI;
                curChessMan.str_uid = Instance().l_ChessManRoomInfo[index].str_uid;
                curChessMan.nWaitPos = Instance().l_ChessManRoomInfo[index].byWaitPosition;
                chessMan.LoadChessmanEffect(true, curChessMan.gameObject, Vector3.zero, Vector3.one,
                    new Vector3(3, -26, -6), Vector3.one);
                // 칼라마크
                chessMan.LoadColorMark(Instance().l_ChessManRoomInfo[index]);
                // Added after setup, so lookups never see a half-initialised chessman. List
                // position follows completion order, not necessarily the seat index.
                l_ChessMan.Add(curChessMan);
                curChessMan.CreateSelfCamera();
            }));
        }
    }

    // 인게임에서 사용된 아이템은 판 초기화할때 같이 삭제한다
    public void AllDestroyRandomItem() {
        // Clears the random items on each chessman's user info; null entries are skipped.
        List<MBChessMan> listChessman = MBChessManManager.Instance().GetChessManList();

        for (int i = 0; i < listChessman.Count; i++) {
            MBChessMan chessMan = listChessman[i];

            if (chessMan != null) {
                chessMan.obj_UserInfo.DestroyRandomItem();
            }
        }
    }

    /// <summary>
    /// UI체스맨을 로드한다.
    /// </summary>
    public void LoadUIChessMan() {        
        // charData is declared outside the loop, so the callback reads its value at callback time:
        // the data of the last matching seat.
        MBCharacterData charData;
        GameObject parentChessman = MBUtil.GetGameObjectChessMan();

        for (int i = 0; i < MBGamePlayManager.Instance().n_ChessManNumber; i++) {
            // In the tutorial the seat with eOrder 0 is used; otherwise the seat whose room info
            // IsMe(). If several seats match, the last finished load becomes ui_ChessMan.
            if (MBTutorialManager.Instance().IsIngameTutorial) {
                if (Instance().l_ChessManRoomInfo[i].eOrder != 0) {
                    continue;
                }
            } else if (!Instance().l_ChessManRoomInfo[i].IsMe()) {
                continue;
            }

            charData = MBCharacterData.GetCharById(Instance().l_ChessManRoomInfo[i].nCharacterIndex);
            int index = i;
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.LoadChessmanObject(charData, parentChessman.gameObject, (chessMan) => {
                ui_ChessMan = chessMan;
                ui_ChessMan.Init(index);
                ui_ChessMan.SetCharacterData(charData);
                ui_ChessMan.isAi = Instance().l_ChessManRoomInfo[index].bAI;
                ui_ChessMan.str_uid = Instance().l_ChessManRoomInfo[index].str_uid;
                ui_ChessMan.gameObject.name = "UIChessMan";
                // The UI chessman is placed at a fixed local offset, clear of the board chessmen
                // under the same parent.
                ui_ChessMan.transform.localPosition = new Vector3(0, 2000, 0);
                ui_ChessMan.CreateSelfCamera();
            }));
        }
    }

    /// <summary>
    /// Only the UI chessman is affected. Before LoadUIChessMan finishes this does nothing.
    /// </summary>
    public void SetMyAniState(MB_CHESSMAN_ANI_STATE emAniState) {
        if (ui_ChessMan != null) {
            ui_ChessMan.SetAniState(emAniState, false, false);
        }
    }

    /// <summary>
    /// Unlike SetMyAniState, the effect flag is passed through and the third argument is true.
    /// </summary>
    public void SetAllAniState(MB_CHESSMAN_ANI_STATE emAniState, bool bEffect = true) {
        List<MBChessMan> aChessMan = GetChessManList();
        for (int i = 0; i < Instance().GetChessManCnt(); i++) {
            aChessMan[i].SetAniState(emAniState, bEffect, true);
        }
    }

    /// <summary>
    /// Sets reactions on other chessmen to what e_Order did. With Chessman null, every chessman
    /// except e_Order reacts; otherwise only Chessman does. Teammates get the paired state: BAD and
    /// BAD_BANKRUPT give teammates GOOD and others BAD. BAD_LOOP gives GOOD_LOOP and BAD_LOOP.
    /// GOOD_LOOP gives teammates BAD_LOOP and others GOOD_LOOP. GOOD and PROVOKE give GOOD to
    /// everyone. COLLAPSE and other states do nothing.
    /// </summary>
    public void SetOtherAniState(MB_CHESSMAN e_Order, MB_CHESSMAN_ANI_STATE emAniState, MBChessMan Chessman = null, bool bEffect = true) {
        bool bAll = true;
        bool bSameTeam = false;

        List<MBChessMan> aChessMan = GetChessManList();
        if (Chessman != null)
            bAll = false;

        switch (emAniState) {
            case MB_CHESSMAN_ANI_STATE.BAD:
            case MB_CHESSMAN_ANI_STATE.BAD_BANKRUPT:
                if (bAll) {
                    for (int i = 0; i < Instance().GetChessManCnt(); i++) {
                        if (aChessMan[i].e_Order != e_Order) {
                            // Team checks run only in TEAM play. Otherwise bSameTeam stays false,
                            // so every other chessman gets the non-team state.
                            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM) {
                                bSameTeam = MBUtil.IsSameTeam(e_Order, aChessMan [i].e_Order);
                            }
                            aChessMan [i].SetAniState(bSameTeam ? MB_CHESSMAN_ANI_STATE.GOOD : MB_CHESSMAN_ANI_STATE.BAD, bEffect, true);
                        }
                    }
                } 
                else {
                    // The single-target branch calls IsSameTeam whatever the play type.
                    bSameTeam = MBUtil.IsSameTeam(e_Order, Chessman.e_Order);
                    Chessman.SetAniState(bSameTeam ? MB_CHESSMAN_ANI_STATE.GOOD : MB_CHESSMAN_ANI_STATE.BAD, bEffect, true);
                }
                break;
            case MB_CHESSMAN_ANI_STATE.COLLAPSE:
                break;
            case MB_CHESSMAN_ANI_STATE.BAD_LOOP:
                if (bAll) {
                    for (int i = 0; i < Instance().GetChessManCnt(); i++) {
                        if (aChessMan[i].e_Order != e_Order) {
                            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM) {
                                bSameTeam = MBUtil.IsSameTeam(e_Order, aChessMan[i].e_Order);
                            }
                            aChessMan[i].SetAniState(bSameTeam ? MB_CHESSMAN_ANI_STATE.GOOD_LOOP : MB_CHESSMAN_ANI_STATE.BAD_LOOP, bEffect, true);
                        }
                    }
                }
                else {
                    bSameTeam = MBUtil.IsSameTeam(e_Order, Chessman.e_Order);
                    Chessman.SetAniState(bSameTeam ? MB_CHESSMAN_ANI_STATE.GOOD_LOOP : MB_CHESSMAN_ANI_STATE.BAD_LOOP, bEffect, true);
                }
                break;
            case MB_CHESSMAN_ANI_STATE.GOOD_LOOP:
                if (bAll) {
                    for (int i = 0; i < Instance().GetChessManCnt(); i++) {
                        if (aChessMan[i].e_Order != e_Order) {
                            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM) {
                                bSameTeam = MBUtil.IsSameTeam(e_Order, aChessMan[i].e_Order);
                            }
                            aChessMan[i].SetAniState(bSameTeam ? MB_CHESSMAN_ANI_STATE.BAD_LOOP : MB_CHESSMAN_ANI_STATE.GOOD_LOOP, bEffect, true);
                        }
                    }
                }
                else {
                    bSameTeam = MBUtil.IsSameTeam(e_Order, Chessman.e_Order);
                    Chessman.SetAniState(bSameTeam ? MB_CHESSMAN_ANI_STATE.BAD_LOOP : MB_CHESSMAN_ANI_STATE.GOOD_LOOP, bEffect, true);
                }
                break;
            case MB_CHESSMAN_ANI_STATE.GOOD:
            case MB_CHESSMAN_ANI_STATE.PROVOKE:
                if (bAll) {
                    for (int i = 0; i < Instance().GetChessManCnt(); i++) {
                        if (aChessMan[i].e_Order != e_Order) {
                            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM) {
                                bSameTeam = MBUtil.IsSameTeam(e_Order, aChessMan[i].e_Order);
                            }
                            aChessMan[i].SetAniState(bSameTeam ? MB_CHESSMAN_ANI_STATE.GOOD : MB_CHESSMAN_ANI_STATE.GOOD, bEffect, true);
                        }
                    }
                }
                else {
                    bSameTeam = MBUtil.IsSameTeam(e_Order, Chessman.e_Order);
                    Chessman.SetAniState(bSameTeam ? MB_CHESSMAN_ANI_STATE.GOOD : MB_CHESSMAN_ANI_STATE.GOOD, bEffect, true);
                }
                break;
            default:
                break;
        }
    }

    public void SetPlayData() {
        Debug.Log1("SetPlayData");
        // Pairs list index i with room info i, so all in-game loads must have finished; an index
        // with no chessman yet is skipped.
        for (int i = 0; i < MBGamePlayManager.Instance().n_ChessManNumber; i++) {
            MBChessMan chessMan = GetChessManByIndex(i);
            if (chessMan != null) {
                // 턴 순서
                chessMan.SetChessManOrder(Instance().l_ChessManRoomInfo[i].eOrder);
                chessMan.SetMoneyData(Instance().l_ChessManRoomInfo[i].dTotalMoney, Instance().l_ChessManRoomInfo[i].dCash);
                chessMan.CashMoneyAni(true);
                // 팀 설정
                chessMan.SetTeam(Instance().l_ChessManRoomInfo[i].e_TeamType);
                // 등수 초기화
                chessMan.SetMyRank(MB_CHESSMAN.ORDER_0);
                // 방향 표시(드로잉 라인) 설정한다
                chessMan.LoadArrowObject(MBConst.CHESSMANOVER_DEPTH_START);
                // 턴화살표 초기화. 
                chessMan.LoadTurnArrow();
                //캐릭터 레벨 추가

                chessMan.CharLevel = Instance().l_ChessManRoomInfo[i].nLevel;
                chessMan.CharGrade = Instance().l_ChessManRoomInfo[i].byGrade;
                chessMan.m_nMaxLeve = Instance().l_ChessManRoomInfo[i].byMaxLevel;

                chessMan.m_nNation = Instance().l_ChessManRoomInfo[i].byNation;
                chessMan.m_listAllyNation = Instance().l_ChessManRoomInfo[i].listAllyNation;
                
                chessMan.m_nRatingPoint = Instance().l_ChessManRoomInfo[i].m_nRatingPoint;
                chessMan.m_strFriendNickName = Instance().l_ChessManRoomInfo[i].friendNickName;
                chessMan.m_strFriendURL = Instance().l_ChessManRoomInfo[i].friendPicURL;
                chessMan.m_strUserPicURL = Instance().l_ChessManRoomInfo[i].cUserPicUrl;

                chessMan.CompetitionWinpoint = Instance().l_ChessManRoomInfo[i].nWinPoint;
                chessMan.ComMatchWinPoint = Instance().l_ChessManRoomInfo[i].nIfwinPoint;
                chessMan.ComMatchDefeatPoint = Instance().l_ChessManRoomInfo[i].nIfdefeatpoint;
                //  처음 플레이 하는 체스맨이 있는지
                chessMan.SetFirstPlay(false);

                // Auto play is only switched on here. The local user may have it switched off
                // again below.
                if (Instance().l_ChessManRoomInfo[i].bAutoPlay) {
                    chessMan.SetAutoPlay(true);
                }

                // Seats below m_nNetworkPlayerNumber take their type from the local order, then
                // bAI, then default to a network user, and take their name from room info.
                if (i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber) {
                    // 유저 또는 네트워크 유저
                    if (chessMan.e_Order == Instance().e_LocalUserOrder) {
                        // 유저
                        chessMan.SetUserType(MB_USER_TYPE.LOCAL);

                        // The local seat's nation stat is also copied into the character shared
                        // through MBUserInfo.
                        MBUserInfo.Instance.usingCharacter.m_nNationStat = Instance().l_ChessManRoomInfo[i].byNationStat;

                        // With m_bGameStartAuto set, the local user always starts without auto
                        // play, even if room info asked for it.
                        if (MBGamePlayManager.Instance().m_bGameStartAuto) {
                            chessMan.SetAutoPlay(false);
                        }

                    }
                    else if (Instance().l_ChessManRoomInfo[i].bAI == true) {
                        // AI
                        chessMan.SetUserType(MB_USER_TYPE.DEVICE_AI);
                    }
                    else {
                        // 네트워크 유저
                        chessMan.SetUserType(MB_USER_TYPE.NETWORK);
                    }
                    // 닉네임 
                    chessMan.str_Name = Instance().l_ChessManRoomInfo[i].str_UserName;
                }
                else {
                    // AI
                    chessMan.SetUserType(MB_USER_TYPE.DEVICE_AI);

                    // Seats past the network count are device AI and get the default name for
                    // seats 0–3. The local room-info index keeps whatever name it had.
                    if (i != MBGamePlayManager.Instance().n_RoomInfoMyIdx) {
                        switch (i) {
                            case 0:
                                chessMan.str_Name = MBText.game_PlayerName_0;
                                break;
                            case 1:
                                chessMan.str_Name = MBText.game_PlayerName_1;
                                break;
                            case 2:
                                chessMan.str_Name = MBText.game_PlayerName_2;
                                break;
                            case 3:
                                chessMan.str_Name = MBText.game_PlayerName_3;
                                break;
                        }
                    }
                }
            }
        }

        // 처음 플레이 하는 체스맨이 있는지
        if (Instance().GetLocalUser().IsFirstPlay) {
        }



        // A direct login starts with no current chessman; otherwise play starts at ORDER_0.
        if (MBGlobal.Instance().IsDirectLogin) {
            MBGamePlayManager.Instance().e_ChessManCurrent = MB_CHESSMAN.NULL;
        }
        else {
            MBGamePlayManager.Instance().e_ChessManCurrent = MB_CHESSMAN.ORDER_0;
        }
    }

    /// <summary>
    /// Only the first chessman with that wait position gets the debug skill arrays, set on its user
    /// info UI component.
    /// </summary>
    public void SetDebugSkillValue(byte _byWaitPos, DebugSkillValue[] _debugCharSkillValues, DebugSkillValue[] _debugDiceSkillValues) {
        for (int i = 0; i < l_ChessMan.Count; i++) {
            if (l_ChessMan [i].nWaitPos == _byWaitPos) {
                GameObject uiObj = MBGameUserInfoManager.Instance().GetUserInfoUI(l_ChessMan[i]);
                uiObj.GetComponent<MBGameUserInfo>().DebugCharSkillValues = _debugCharSkillValues;
                uiObj.GetComponent<MBGameUserInfo>().DebugDiceSkillValues = _debugDiceSkillValues;
                break;
            }
        }
    }

    /// <summary>
    /// 체스맨 오버뎁스 업데이트
    /// </summary>
    public void UpdateChessManDepth() {
        // Each chessman recomputes its own draw depth.
        foreach (MBChessMan chessman in l_ChessMan) {
            chessman.UpdateChessManDepth();
        }
    }

    /// <summary>
    /// 누구차례 진행 가운데 인지 설정
    /// </summary>
    /// <param name="e_curChessMan"></param>
    public void DrawOrderCalculate(MB_CHESSMAN e_curChessMan) {
        for (MB_CHESSMAN order = MB_CHESSMAN.ORDER_0; (int)order < MBGamePlayManager.Instance().n_ChessManNumber; order++) {
            MBChessMan chessMan = Instance().GetChessManByOrder(order);
            if (chessMan != null) {
                MBLand land = MBLandManager.Instance().GetLandById(chessMan.n_LandId);
                if (land == null) continue;
                if (order == Instance().e_LocalUserOrder)
                    continue;
            }
        }
    }

    /// <summary>
    /// Falls back to the zero vector when no chessman has that order.
    /// </summary>
    public Vector3 GetMoneyCashUIPos(MB_CHESSMAN e_ChessMan) {
        MBChessMan chessman = GetChessManByOrder(e_ChessMan);
        if (chessman == null) {
            return new Vector3(0f, 0f, 0f);
        }
        return chessman.obj_UserInfo.transform.localPosition;
    }
    /// <summary>
    /// Returns MiddleCenter in both branches.
    /// </summary>
    public TextAnchor GetMoneyCashUIAnchor(MB_CHESSMAN e_ChessMan) {
        MBChessMan chessman = GetChessManByOrder(e_ChessMan);
        if (chessman == null) {
            return TextAnchor.MiddleCenter;
        }
        return TextAnchor.MiddleCenter;

    }
    /// <summary>
    /// Returns the same user info local position as GetMoneyCashUIPos.
    /// </summary>
    public Vector3 GetMoneyCashUISprite(MB_CHESSMAN e_ChessMan) {
        MBChessMan chessman = GetChessManByOrder(e_ChessMan);
        if (chessman == null) {
            return new Vector3(0f, 0f, 0f);
        }
        return chessman.obj_UserInfo.transform.localPosition;
    }

    /// <summary>
    /// Finds the local entry by server id from MBNetworkTCP instead of by n_RoomInfoMyIdx. Returns
    /// null if the list is missing or nothing matches.
    /// </summary>
    public MBChessManRoomInfo GetMyRoomInfo() {
        if (l_ChessManRoomInfo == null) {
            return null;
        }
        for (int i = 0; i < l_ChessManRoomInfo.Count; i++) {
            if (l_ChessManRoomInfo[i].n_ServerId == MBNetworkTCP.GetUserServerID()) {
                return l_ChessManRoomInfo[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Counts chessmen whose current land id matches, so 0 means none are standing there.
    /// </summary>
    public int GetLandOnChessManNumber(int n_LandId) {
        int n = 0;
        foreach (MBChessMan chessman in l_ChessMan) {
            if (chessman.n_LandId == n_LandId) {
                n++;
            }
        }
        return n;
    }
		
	/// <summary>
	/// Wraps to ORDER_0 whenever no chessman holds the next order. With chessmen at ORDER_0 to
	/// ORDER_3, ORDER_3 returns ORDER_0.
	/// </summary>
	public MB_CHESSMAN GetNextChessMan(MB_CHESSMAN emCurrentChessMan){
		MB_CHESSMAN emNextChessMan = emCurrentChessMan + 1;
		if(Instance().GetChessManByOrder(emNextChessMan) == null){
			return MB_CHESSMAN.ORDER_0;
		}else{ // 다음 체스맨 순서가 널이 아닌 경우
			return emNextChessMan;
		}
	}
		
	/// <summary>
	/// Only ORDER_0 wraps, to the value list count minus one; 4 chessmen give order value 3. Other
	/// orders step back by one without checking that a chessman holds the result.
	/// </summary>
	public MB_CHESSMAN GetPrevChessMan(MB_CHESSMAN emCurrentChessMan){
		if(emCurrentChessMan == MB_CHESSMAN.ORDER_0){
			// 순서의 최대값 리턴.
			return (MB_CHESSMAN)(l_ChessMan.Count -1);
		}

		MB_CHESSMAN emPrevChessMan = emCurrentChessMan - 1;
		return emPrevChessMan;
	}

    /// <summary>
    /// Marks each other chessman that is not bankrupt; meChessman is excluded by order. Flags
    /// already set are not cleared here.
    /// </summary>
    public void GoldKeyInVite(MBChessMan meChessman) {
        for (int i = 0; i < l_ChessMan.Count; i++) {
            if (l_ChessMan[i] != null && meChessman.e_Order != l_ChessMan[i].e_Order && !l_ChessMan[i].IsBankrupt)
                l_ChessMan[i].bGoldKeyPossible = true;
        }
    }

    /// <summary>
    /// Resets every flag set by GoldKeyInVite; null entries are skipped.
    /// </summary>
    public void GoldKeyPossibleInit() {
        for (int i = 0; i < l_ChessMan.Count; i++) {
            if (l_ChessMan[i] != null)
                l_ChessMan[i].bGoldKeyPossible = false;
        }
    }
}
