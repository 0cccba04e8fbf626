using UnityEngine;

/// <summary>
/// Network action codes exchanged with the server. The enum is a byte, so each value fits in one
/// byte and must match the server's numbering. Inserting or removing a member in an implicitly
/// numbered run shifts every later value in that run, so new members are appended or given explicit
/// values.
/// </summary>
public enum MB_GAME_ACTION : byte
{
    // 서버 -> 클라 (+ 클라 -> 서버)
    // 게임 시작전 블록 개수 정보
    BLOCK_NUMBER = 0,
    // 게임 로딩 완료 (서버)
    LOAD_FINISHED,
    // 클라 유저 카드 정보 (973 버젼 필요없음)
    USER_CARD_INFO,
    // 주사위 순서 선택 요청
    SELECT_ORDER_DICE,
    // 턴 개시 순서 선택 요청
    SELECT_ORDER,
    // 게임 시작전 땅 오픈 명령
    LAND_OPEN,
    // 게임 시작전 땅 오픈 정보
    LAND_DATA,
    // 게임 시작전 땅 오픈 끝
    LAND_OPEN_FINISHED,
    // 턴 개시 (+ 턴 종료여부)
    TURN_START,
    // 감옥 탈탈 요청(703 버젼)
    PRISON_EXIT_SELECT,
    // 여행지 이동 선택 요청
    TRAVEL_SELECT,
    // 주사위 (or 스킬, 슬롯에 의한 주사위 값) 굴리기
    DICE_ROLL,
    // 땅 도착(마지막 혹은 감옥, 여행지 선정)
    LAND_ARRIVAL,
    // 땅 정보조회 팝업 확인 특정 이벤트 대체용(705 버젼)
    LAND_ARRIVAL_INFOPOPUP_RESULT,
    // 시작지점 도착: 땅만들기 요청
    LAND_ARRIVAL_START_SELECT,
    // 올림픽 땅 도착
    LAND_ARRIVAL_OLYMPIC_SELECT,
    // No owner 땅 도착
    LAND_ARRIVAL_NO_OWNER,
    // 본인 땅도착
    // 본인 빌딩 셀렉 땅 도착
    LAND_ARRIVAL_MINE_BUILDING_SELECT,
    // 타인 땅 도착
    // 타유저 파산
    LAND_ARRIVAL_OTHERS_BANKRUPT,
    // 타유저 판매 선택
    LAND_ARRIVAL_OTHERS_SELL_SELECT,
    // 타유저 통행료
    LAND_ARRIVAL_OTHERS_PASSAGE_DIRECT,
    // 타유저 강제매각
    LAND_ARRIVAL_OTHERS_TO_MINE_SELECT,
    // 타유저 강제매각 통행료 납부
    LAND_ARRIVAL_OTHERS_PASSAGE_BY_SELL,
    // 감옥탈출 요청 응답
    PRISON_EXIT_SELECTING,
    // 여행이동 요청 응답
    TRAVEL_SELECTING,
    // 시작지점 도착: 땅만들기 - 요청 응답
    LAND_ARRIVAL_START_SELECTING,
    // 올림픽 땅 도착 - 요청 응답
    LAND_ARRIVAL_OLYMPIC_SELECTING,
    /// <summary>
    /// Reply counterpart of LAND_ARRIVAL_MINE_BUILDING_SELECT. It keeps its place in the run so
    /// that the reply codes after it keep their values.
    /// </summary>
    LAND_ARRIVAL_MINE_BUILDING_SELECTING,
    // 타유저 판매 - 요청 응답
    LAND_ARRIVAL_OTHERS_SELL_SELECTING,
    // 타유저 강제매각 요청 응답
    LAND_ARRIVAL_OTHERS_TO_MINE_SELECTING,

    // 부루마블 시작 (+ 부루마블 유저, 카드 종류)
    GOLDKEY_START,
    // 부루마블(이벤트)-이동선택 (이벤트)
    GOLDKEY_MOVE_SELECT,
    // 부루마블(이벤트)-축제이동선택 (이벤트)
    GOLDKEY_MOVE_FESTIVAL_SELECT,
    // 부루마블(이벤트)-지역 공개 (이벤트)
    GOLDKEY_LAND_OPEN_SELECT,
    // 부루마블(이벤트)-타유저 강제 땅 매수매각 (이벤트)
    GOLDKEY_OTHERS_LAND_BUY_SALE_SELECT,
    // 부루마블(선택)-건물 교체
    GOLDKEY_EXCHANGE_SELECT,
    // 부루마블(선택)-가장 비싼 땅 바로매각
    GOLDKEY_MOST_EXPENSIVE_SELL_RESULT,
    // 부루마블(선택)-땅매각자금사용
    GOLDKEY_USE_MONEY_BY_LAND_SELL,
    // 부루마블(선택)-지인전용 카드 (이벤트)
    GOLDKEY_CARD_THROW_SELECT,
    // 부루마블(선택)-지인전용 카드 - 지인 공격 요청 결과 (이벤트)
    GOLDKEY_CARD_THROW_COMPLETE,
    // 부루마블(선택)
    // 킹콩 이벤트
    GOLDKEY_KINGKONG_SELECT,

    // 부루마블 시작 - 요청 응답(부루마블 유저)
    GOLDKEY_KINGKONG_SELECTING,
    //  부루마블 종료 (부루마블 유저)
    GOLDKEY_FINISH,
    // 부루마블(이벤트)-이동선택 - 요청 응답(부루마블 유저)
    GOLDKEY_MOVE_SELECTING,
    // 부루마블(이벤트)-축제이동선택 - 요청 응답(부루마블 유저)
    GOLDKEY_MOVE_FESTIVAL_SELECTING,
    // 부루마블(이벤트)-지역 공개 - 요청 응답(부루마블 유저)
    GOLDKEY_LAND_OPEN_SELECTING,
    // 부루마블(이벤트)-타유저 과세 땅 매각 - 요청 응답(부루마블 유저)
    GOLDKEY_OTHERS_LAND_BUY_SALE_SELECTING,
    // 부루마블(선택)-건물 교체 - 요청 응답(부루마블 유저)
    GOLDKEY_EXCHANGE_SELECTING,
    // 지인전용 공격발동 결과 요청 응답 (이벤트)
    GOLDKEY_CARD_THROW_SELECTING,

    // 부루마블 정보 - 보유 상황(추후 모든 부루마블 정보는 이것만 사용 해야 한다)
    LAND_OCCUPY_STATUS,

    // 게임 결과 점수(서버/클라 패킷 설계상 부루마블보다 뒤에 있어야 한다.)
    GAME_RESULT,
    // 게임 중도에 유저 랭크 정보 갱신
    USER_RANK_UPDATE,
    // 턴 종료 (+ 턴 종료 사유)
    TURN_FINISHED,

    // 주사위 던지기 타입 (개인 턴 제한 시간 연장)
    TURN_PING,
    // 유저 파산
    BANKRUPT,
    // 유저 정보 갱신
    USER_INFO_UPDATE,
    // 부루마블 - 공개 (서버 --> 클라), 단독 지역 노출
    OPEN_CARD_INFO,
    // 지역 정보 갱신 (+ 땅을 소유했는지 여부, + 지역 점령 상태)
    LAND_INFO_UPDATE,
    // ~ 07.15 (inGame Ver 5.63) 지역 정보 갱신 -> 올림픽 땅 정보 갱신
    // 07.15 ~ (inGame Ver 5.64) DataManager.cs를 통한 지역 정보 갱신
    LAND_OLYMPIC_LAND_INFO,
    // 서버 -> 클라 / 유저 AI 전환
    CHANGE_AI,

    // Code 톡 추가
    REPEAT_DOUBLE,  // 반복 더블
    BUILD_SKILL,    // 건물 스킬
    BUILD_SKILL_MOVE, // 건물 스킬(이동)
    BUILDING_ROULETTE_SELECT,   // 건물 룰렛 선택 요청
    BUILDING_ROULETTE_SELECTING,    // 건물 룰렛 선택 응답
    /// <summary>
    /// A value of 0 in this packet means there is no price-rise event, so 0 cannot carry a real
    /// rate.
    /// </summary>
    PRICE_RISE_VALUE,   // 서버->클라 : 시세, (0이면 시세 상승 이벤트 없음)
    PRICE_RISE,     // 서버<->클라 : 시세 상승 응답 & 요청
    BUILDING_REFILL_SELECT,     // 건물 뽑기통 선택 요청 (보유 황금건물 교체 요청으로 추정)
    BUILDING_REFILL_SELECTING,    // 건물 뽑기통 선택 응답
    DICE_POINT_SELECT,  // 주사위 지점 선택 요청
    DICE_POINT_SELECTING,   // 주사위 지점 선택 응답
    DICE_ODDEVEN_SELECT,    // 주사위 홀짝 선택 요청
    DICE_ODDEVEN_SELECTING, // 주사위 홀짝 선택 응답
    ROOM_ITEM,
    INGAME_BUFF_ITEM,
    ONLINE_AUTO_PLAY,
    BD_SKILL_INFO_UPDATE,   // 유저 스킬 정보 갱신

    GOLD_KEY_LAND_UPDATE,

    // 급여
    SALARY_BONUS,

    // 보물감지기 (V688)
    BD_SKILL_RESERVATION,
    BD_SKILL_MAGNET_MONEY,
    GAME_COMBO_LAND,    // 클라 > 서버 : 테스트용, 서버 > 클라 : 콤보 정보 갱신
    USER_SKILL_ACTIVE,  // 서버 > 클라 : 유저 스킬 발동
    BD_SKILL_MAGNET_ACTIVE, // 서버 > 클라 : 보물감지기 스킬 발동 리스트 (테스트용) (V697~)
    LAND_MISSION_ACTIVE,    // 미션 이벤트 (V697~)
    LAND_MISSION_ACTIVE_MOVE,   // 미션 이벤트 이동지점 항목 (V701~)
    TURN_FINISHED_AND_NEXTPLAY,
    ROULLET_OPEN_CARD_INFO,

    ADD_BD_PARTS,   // 클라 > 서버 : 보물 조각 추가 (P2P 임시 구현) (V700)
    USER_CASH_UPDATE,   // 서버 > 클라 : 유저 캐시 갱신 (V715)

    DICE_READY, // 클라 > 서버 : 주사위 굴림 직전 (V716)
    CHARACTER_NATION_BONUS, // 서버 > 클라 : 캐릭터 국가 보너스 이벤트 (V701~)

    TRAVEL_SELECT_RESULT,
    GOLDKEY_MOVE_SELECT_RESULT,
    GOLDKEY_MOVE_FESTIVAL_SELECT_RESULT,

    BURST_MODE, // 서버 > 클라 : 폭파 모드 진입 (V726~)

    SUPER_ROULLET_LAND_UPDATE,  // 서버 > 클라 : 슈퍼 룰렛 (V730~)
    SUPER_ROULLET_LAND_START,   // 클라 > 서버 : 슈퍼 룰렛 (V730~)
    BANK_LAND_ARRIVAL,  // 서버 > 클라 : 은행으로 이벤트 발동 (V768~)
    LAND_TAX_ADD_MONEY,     // 서버 > 클라 : 세금 누적치 추가됨 (V768~)
    LAND_REFUND_TAX_MONEY, // 서버 > 클라 : 얻은 세금 총액 (V768~)

    LAND_INFO_UPDATE_BURST, // 서버 > 클라 : 땅 정보 갱신 (폭파 모드 끝날때 돈 갱신) (V723~)
    USER_TOTAL_MONEY_UPDATE,    // 서버 > 클라 : 유저 총 자산 갱신 (V723~)
    GOLDKEY_DICE_DOUBLE_NEXT_TURN_ACTIVE, // 서버 > 클라 : 다음 턴 주사위 더블 스킬 발동 (V723~)
    // (클라에서 스킬 처리 => 주사위 굴림값이 2배가 되앙ㅇ 하는 것, 클라로 패킷을 받아서 지정 배율 변경)

    GOLDKEY_FREE_PASSAGE_SELECTING,  // 서버 > 클라 : 다음 통행료 面除 부루마블 선택 응답 (V723~)
    GOLDKEY_FREE_PASSAGE_SELECT,     // 클라 > 서버 : 다음 통행료 面除 부루마블 선택 요청 (V723~)
    USER_EMOTICON,  // 서버 -> 클라 : 유저 이모티콘 (V737~)

    LAND_ARRIVAL_NO_OWNER_SELECTING,      // 서버 > 클라 : 唯一 점유 랜드 도착 이벤트 선택 (V741~)
    LAND_ARRIVAL_NO_OWNER_SELECT,         // 클라 > 서버 : 唯一 점유 랜드 도착 이벤트 선택 (V741~)

    BD_SKILL_USER_LAND_SELECTING,       // 서버 > 클라 : 유저 땅 변경 합성 선택 (V741~)
    BD_SKILL_USER_LAND_SELECT,          // 클라 > 서버 : 유저 땅 변경 합성 선택 응답 (V741~)

    ROULLET_OPEN_CARD_INFO_V2,    // 서버 > 클라 : 부루마블 승리 결과 (V751~)

    LADDER_GAME_INFO,   // 서버 > 클라 : 사다리 타기 게임 혹승 상황 정보 통신  (V772~)
    LADDER_GAME_SELECT,     // 클라 > 서버 : 사다리 타기 게임 선택 통신 (V772~)
    LADDER_GAME_SELECT_FAIL,    // 서버 > 클라 : 사다리 타기 게임 선택 실패 (V772~)
    LADDER_GAME_RESULT,     // 서버 > 클라 : 사다리 타기 게임 결과 (V772~)
    LADDER_CREATE,  // 클라 > 서버 : 사다리 타기 게임 생성 (V772~)

    LAND_INFO_UPDATE_COMBO, // 서버 > 클라 : 콤보 이벤트 땅갱신 (V781~)

    /// <summary>
    /// Only the slot index comes from the server. The reel motion toward that slot is computed
    /// locally.
    /// </summary>
    ROULLET_REEL_INFO, // 서버 > 클라 : 황금룰렛의 몇번째 슬롯에 멈출건지(서버로 부터 슬롯 번호를 받은 후.. 알아서 보간 -> 킹콩의 크기를 통한 연출)

    GOLDKEY_GOLDKEY_MYLAND_INVITE_SELECTING,  // 서버 > 클라 : 나의 땅으로 초대하기 바로 직전, 클라에서 무슨 내용으로 바로 갈지 선택할 수 있게 처리
    GOLDKEY_GOLDKEY_MYLAND_INVITE_SELECT, // 클라 > 서버 : 바로 갈 내용을 선택
    GOLDKEY_GOLDKEY_MYLAND_INVITE_RESULT, // 서버 > 클라 : 결과
    GOLDKEY_TOP_GAMEMONEY_TAKE_RESULT, // 서버 > 클라 : 결과

    GOLDKEY_SAME_DICE_TURN_ACTIVE,  // 서버 -> 클라 : 반드시 같은 주사위 굴리기 스킬 발동
    INGAME_MISSION_INFO,
    LAST_PANG_STATE,    // 서버 -> 클라 : 라스트 팡 상태
    LAST_PANG_ANSWER,   // 클라 -> 서버 : 라스트 팡 상태
    /// <summary>
    /// Kept separate from ROULLET_OPEN_CARD_INFO and ROULLET_OPEN_CARD_INFO_V2 rather than merged.
    /// Each version keeps its own code.
    /// </summary>
    ROULLET_OPEN_CARD_INFO_V3,    // 서버 > 클라 : 부루마블 승리 결과 (V792~) // 1페이즈랑 1개 안합침, 안합치기로..
    LADDER_RETRY_SELECT,   // 사다리 타기 게임 계속하기 선택  (V788~)
    LADDER_GAME_DESTROY,    // 사다리 타기 게임 랜드 파괴 이벤트 (V792~)

    /// <summary>
    /// Accepted only when the player owns no land at all.
    /// </summary>
    GOLDKEY_PREV_SELECT, // 부루마블 전 단계로 가기. 075/단 한 땅도 갖고 있지 않은 경우에만 사용처리됨

    /// <summary>
    /// The value is pinned at 132, so the implicit run above must stay below 132 to avoid two names
    /// sharing a code. Members after this one continue from it: COUPLE_PAYFOR_SELECT is 133,
    /// COUPLE_PAYFOR_MONEY_FLOW is 134, and so on.
    /// </summary>
    COUPLE_PAYFOR_SELECTING = 132,  // 서버 -> 클라 : 커플 대신 내줌, 한 턴에 한 번만 가능
    /// <summary>
    /// The pay-for flow allows one use per turn. Both the select request and the money flow are
    /// bound by this.
    /// </summary>
    COUPLE_PAYFOR_SELECT, // 클라 -> 서버 : 커플 대신 내줌, 한 턴에 한 번만 가능
    COUPLE_PAYFOR_MONEY_FLOW,   // 서버 -> 클라 : 커플 대신 내줌, 한 턴에 한 번만 가능

    IS_FIRST_DICE,  // 클라 -> 서버 : 첫 주사위 굴림 (V902~)
    SPEED_SELECTING,    // 서버 -> 클라 : 신속 배송 선택 요청 (V884~)
    SPEED_SELECT,   // 클라 -> 서버 : 신속 배송 선택 응답 (V884~)
    FEVER_GAUGE,    // 서버 -> 클라 : 피버 게이지 갱신 (V893~)
    FEVER_ACTION_REQ,   // 클라 -> 서버 : 피버 행동 요청 (V893~)
    FEVER_ACTION_RES,   // 서버 -> 클라 : 피버 행동 응답 (V893~)
    SPECIAL_MISSION_INFO,   // 서버 -> 클라 : 특수 미션 정보 (V893~)
    SPECIAL_MISSION_ACTION_MOVE,   // 클라 -> 서버 : 특수 미션 액션, 이동 (V893~)
    SPECIAL_MISSION_ACTION_MONEY,   // 클라 -> 서버 : 특수 미션 액션, 자금 (V893~)
    SPECAIL_MISSION_ACTION_FIN,   // 서버 -> 클라 : 특수 미션 액션 종료 (V893~)
    LAND_BUILD_BUILDING,  // 서버 -> 클라 : 랜드에 건물 즉시 건축 (V893~)
    SPECAIL_MISSION_ACTION_REWARD_NONE,   // 서버 -> 클라 : 특수 미션 액션 미션 보상금 없음 (V893~)
    SPECIAL_MISSION_SELECTING,   // 서버 -> 클라 : 특수 미션 선택 요청 (V893~)
    SPECIAL_MISSION_SELECT,    // 클라 -> 서버 : 특수 미션 선택 응답 (V893~)
    EVENT_COLLECTION_OBJECT,    // 서버 -> 클라 : 이벤트 수집 컬렉션 (V893~)

    LANDITEM_ACTION,    // 서버 -> 클라 : 랜드 아이템 (V893~)
    LANDITEM_SELECTING,   // 서버 -> 클라 : 랜드 아이템 선택 요청 (V893~)
    LANDITEM_SELECT,    // 클라 -> 서버 : 랜드 아이템 선택 응답 (V893~)
    LANDITEM_PASSIVE_UPDATE,   // 서버 -> 클라 : 랜드 아이템 패시브 갱신 (V893~)
    LANDITEM_PASSIVE_EXPIRE,    // 서버 -> 클라 : 랜드 아이템 패시브 만료 (V893~)
    LANDITEM_ACTIVE_COUNT_INFO,    // 서버 -> 클라 : 랜드 아이템 발동 정보 (V893~)

    TAX_N_FINAL_INCOME,    // 서버 -> 클라 : 자금 소득 : 세금 (V893~)
    NATION_LINK_INFO,    // 서버 -> 클라 : 국가 재배치 정보 (V893~)
    NATION_LINK_ACTIVE,    // 서버 -> 클라 : 국가 재배치 액션 정보 (V893~)

    COMPETITION_MISSION_INFO,    // 서버 -> 클라 : 승부 미션 정보 (V893~)
    CHANGE_LAND_OWNER,    // 서버 -> 클라 : 소유권 이전 (V893~)

    GAME_RESULT_COMPETITION,    // 앗.. (V893~)
    COMPETITION_MISSION_INFO_COMBO,
    ORDER_SHUFFLE_FINISHED,
    ORDER_CHOICE_CARD_GO,
    ACTION_MONEY_FLOW,      // 서버 -> 클라 : 자금 발생 (V903~) (세금으로 나갔--> 이펙트가 건물 다 넘어간 후에 표시

    LANDITEM_PASSIVE_EXPIRE_V2,    // 서버 -> 클라 : 랜드 아이템 패시브 만료, 클라 단독 이벤트 확장성 (V903~)

    LAND_INFO_UPDATE_SYNC,    // 서버 -> 클라 : 땅 정보 갱신 (V905~)
    DICE_GO,    // 서버 -> 클라 : 주사위 출력 (V905~)

    LANDITEM_SELECTING_V2,   // 서버 -> 클라 : 랜드 아이템 선택 요청 v2 (V906~)
    LANDITEM_SELECT_V2,    // 클라 -> 서버 : 랜드 아이템 선택 응답 v2 (V906~)
    LANDITEM_DISABLE_INFO,        // 서버 -> 클라 : 랜드 아이템 현재 사용 가능 여부 정보 (V908~)
    LANDITEM_SELECTING_V2_INFO,    // 서버 -> 클라 : 랜드 아이템 선택 요청 v2 (V906~), 컨설팅에 쓰일 (V908~)

    USER_INFO_LANDITEM,    // 서버 -> 클라 : 제휴사 랜드 아이템의 사용가능 여부가 포함된 유저 정보 (V911~)
    /// <summary>
    /// Same slot-index contract as ROULLET_REEL_INFO, but as a separate code, so both must stay
    /// distinct.
    /// </summary>
    ROULLET_SET_REEL, // 서버 > 클라 : 황금룰렛의 몇번째 슬롯에 멈출건지(서버로 부터 슬롯 번호를 받은 후.. 알아서 보간 -> 킹콩의 크기를 통한 연출) (V913~)
    LAND_ARRIVAL_DENY,  // 서버 -> 클라 : 외부 지형지물에 의한 랜드 도착 거부 (V913~)
    GAME_RESULT_RANK, // 서버 -> 클라 : 게임 결과 : 랭킹 (V913~)
    GAME_RESULT_FRIENDLY, // 서버 -> 클라 : 게임 결과 : 친선 (V913~)

    GOLDKEY_SELECTING_NATION, // 부루마블(선택)-국가 선택 (V929~)
    GOLDKEY_SELECT_NATION, // 부루마블(선택)-국가 선택에 대한 응답 (V929~)

    LUCKY_SELECTING,  // 서버 -> 클라 : 국가 스킬 선택 응답 (V929~)
    LUCKY_SELECT,   // 클라 -> 서버 : 국가 스킬 선택 응답 (V929~)

    GOLDKEY_TRANSFER_FREEPASS,  // 서버 -> 클라 : 프리패스권 전달, (V929~)

    LUCKY_EFFECT,   // 서버 -> 클라 : 국가 스킬 효과 (V929~)

    REWARD_BD_PACK, // 서버 -> 클라 : 30 이상 랜드에 부루마블 승리 혹은 구매하고 승리했을때 팩 한간을 주는데... 땅이 이미 소유된 상태인 경우 해당 정보를 뿌리도록 처리

    GAME_RESULT_FINISH, // 서버 -> 클라 : 전광판

    /// <summary>
    /// Explicit value near the top of the byte range, kept apart from the implicitly numbered
    /// codes. That run must never grow far enough to reach 254.
    /// </summary>
    PASS_ACTION = 254,

    /// <summary>
    /// NONE and ERROR share the value 255. A switch cannot list both as separate cases, and
    /// converting 255 back to a name may give either one.
    /// </summary>
    NONE = 255,
    ERROR = 255,
}

/// <summary>
/// Starting-point modes. MAX is 3 and equals the number of real modes.
/// </summary>
public enum MB_GAME_LAND
{
    ORIGIN = 0,
    RAND,
    RAND_IN_LINE,
    MAX,
}

/// <summary>
/// Turn and phase states driven by the client. NULL is -1 and marks "no state", so the first real
/// state, SCENE_LOAD, is 0. MAX sits past the last state and works as an upper bound for range
/// checks.
/// </summary>
public enum MB_GAME_STATE
{
    NULL = -1,
    SCENE_LOAD = 0, // 씬 로드 중
    DIRECT_SCENE_READY, // 씬 로딩 직전
    DIRECT_SCENE_LOAD, // 강제 종료 후 로드 중
    DIRECT_SCENE_FINISHED, // 강제 종료 후 로드 완료
    SCENE_LOAD_FINISHED, // 씬 로드 중
    RECONNECT_READY, // 재접속 씬 로딩 직전
    RECONNECT_LOAD, // 재접속 씬 로드 중
    RECONNECT_FINISHED, // 재접속 씬 로드 완료
    READY, // 유저 로드 완료 + geo 송신 완료
    GAME_START,
    NETWORK_WAIT, // 턴 시작 전에 네트워크 패킷 대기하는 Phase
    SHOW_OPEN_LAND, 
    TURN_OVER, // 이펙트 처리 - 미사용..
    COMEBACK_CAMERA, // 카메라 원위치로 돌아옴
    NOTICE_GOLDCARD,
    DICE_START, // 희망조건 선택 대기 중
    DICE,
    DICE_PRESSED, // 스킬 사용 대기 시작
    DICE_ROLL, // 스킬 사용 대기 시작 & 완료
    BUY_CARD_BUILDING_SELECT,
    BUY_CARD_BUILDING_SELECTING,
    TRANSFERING,
    TRANSFER_SELECT,
    TRANSFER_SELECTING,
    SELL_OR_FINISH,
    SELL_OR_FINISH_SELECTING,
    /// <summary>
    /// Entered at the end of the dice step only when a building has a price rise pending. Otherwise
    /// the flow skips straight past it.
    /// </summary>
    PRICE_RISE_EFFECT,    // (V110) 주사위 종료시점에 시세상승이 걸린 건물이 있으면 PRICE_RISE_EFFECT 처리함 (170123)
    PRICE_RISE_EFFECT_FINISHED, // 시세 상승 이펙트 처리 후 시점 (V110)
    OLYMPIC_SELECT,
    OLYMPIC_SELECTING,
    START_SELECT,
    START_SELECTING,
    TRAVEL_SELECT, // V99 - 전진 관련 변경
    TRAVEL_SELECTING,
    PRISON_SELECT,
    PRISON_SELECTING,
    SHOW_ROULETTE, // V99 - 전진 관련 변경 2차 룰렛
    SHOW_ROULETTE_CARD, // V99 전진 관련 변경 2차 부루마블 (결과)
    SHOW_BONDCARD, // V99 전진 관련 변경 2차 부루마블 (결과)
    CARD_RESULT, // V99 전진 관련 변경 2차 부루마블 (결과)
    CARD_RESULT_FINISHED, // V99 전진 관련 변경 2차 부루마블 (결과) 끝
    PLAY_TRAVEL,
    GET_BUILDING_PARTS,
    GOLDKEY,
    MOVING,
    MOVE_FINISHED,
    THROW_SELECT,
    THROW_SELECTING,
    CARD_REFILL_SELECT, // 카드 뽑기통 선택 시간
    CARD_REFILL_SELECTING, // 카드 뽑기통 선택 시간
    RESULT,
    SKILL, // 스킬 사용 단계
    SKILL_TUTO, // 튜토리얼 건물 관련 스킬보유 상태 시 스킬튤
    SKILL_MOVE, // 스킬 사용(이동) 단계
    BD_SKILL_MOVE_GOOD,
    BD_SKILL_MOVE_BAD,
    STOP, // 횡금 룰렛 중..
    USER_SKILL,     // 유저 스킬 단계
    CHARACTER_BONUS,
    BD_SKILL_MAGNET_ACTIVE,
    GOLD_KEY_TRANSFER_SELECTING,
    LAND_ARRIVAL_NO_OWNER_SELECTING,
    LAND_ARRIVAL_NO_OWNER_SELECT,
    BD_SKILL_INFO_UPDATE,   //V691 유저 스킬 정보 갱신
    BD_SKILL_USER_LAND_SELECTING, // v741 유저 땅 변경 합성 대기
    FIRST_TURN,     // 최초 턴 여부
    COMBO_DELAY,   // 콤보 이벤트 존재여부에 따른 딜레이
    LAND_INFO_EFFECT, // 땅에 도착후 이펙트 효과를 끝내고 땅의 정보상태를 변경하기 위한 딜레이
    FINISH,
    DOUBLE_DICE,
    CHANGEOWNER,
    LANDSELL,
    SPEED_SELECT, // 신속 배송 선택
    SPEED_SELECTING, // 신속 배송 선택중
    MISSION_MOVE, // 변경된 좌표를 이동합니다.
    SPECIAL_MISSION_SELECT, // 특수 미션 선택 - V893~
    SPECIAL_MISSION_SELECTING, // 특수 미션 선택중 - V893~
    LANDITEM_START, // 랜드 아이템 시작 - V893~
    LANDITEM_SELECT, // 랜드 아이템 선택중 - V893~
    REVERSE_MOVE, // 반칙 왕※※ V906~
    LINK_LAND_START, // 연결 지형지물 처리 V906~
    LANDITEM_SELECTING_V2, // 랜드 아이템 선택중 v2 - V906~
    LANDITEM_SELECT_V2, // 랜드 아이템 선택중 v2 - V906~
    GOLDKEY_SELECTING_NATION, // 부루마블 선택 국가 선택 중 - V929~
    GOLDKEY_SELECT_NATION, // 부루마블 선택 국가 선택 중 - V929~
    LUCKY_SELECTING_NATION, // 국가 스킬 선택 중 - V929~
    LUCKY_SELECT_NATION, // 국그 스킬 국가 선택 - V929~

    MAX,
}

public enum MB_GIFTBOX_TYPE
{
    BOX_NORMAL = 0, // 일반상자
    BOX_HIGHER,     // 고가상자
    DIA_HIGHER,     // 고가상자(다이아)
}

/// <summary>
/// Chance-card effect codes. NULL is -1. The implicit run gives MOVE_TO 0 through KINGKONG 23.
/// </summary>
public enum MB_GOLDKEY_TYPE
{
    NULL = -1,
    MOVE_TO,
    MOVE,
    MOVE_FESTIVAL,
    BUILDING_PLUS,
    PRISON_EXIT,
    MOVE_NUMBER,
    MOVE_NUMBER2,
    EXCHANGE,
    LAND_OPEN,
    OTHERS_LAND_BUY_SALE,
    MOST_EXPENSIVE_LAND_SELL_SALE,
    GET_MONEY,
    GET_MONEY2,
    GET_MONEY3,
    USE_MONEY,
    USE_MONEY2,
    USE_MONEY3,
    MOVE_OLYMPIC,
    MOVE_PRISON,
    MOVE_TRAVEL,
    BEST_BUILDING,
    THROW_BUILDING,
    HELP_USER,
    KINGKONG,
    /// <summary>
    /// Pinned at 25, which leaves 24 unused. Any code that walks the values from 0 to MAX will hit
    /// 24 with no name.
    /// </summary>
    DICE_DOUBLE_NEXT_TURN = 25,   // V723
    DEFENCE_LAND,   // V723
    PASSAGE_FREE,   // V723
    INVITE_MYLAND,  // V737
    FIRST_TAKEMONEY, // V741
    DOBLE_DICE, // V761
    TAKEAWAY_LAND, // V761
    RANDOM_LAND,// V761
    FINACE_WARING,  // V813
    CHARITY,    // V884
    TRANSFER_FREEPASS,    // V893
    TRANSFER_OLYMPIC,   // V921
    POOR_EVALUATION,     // V825

    /// <summary>
    /// With the gap at 24, MAX is 38 while only 37 members lie below it. It is a bound, not a
    /// count.
    /// </summary>
    MAX,
    START,
}

/// <summary>
/// In-game item indices from 0. MAX is 9 and equals the item count.
/// </summary>
public enum MB_INGAME_ITEM
{
    INGAME_ITEM_DICE_HALF = 0,
    INGAME_ITEM_SALARY_BONUS,
    INGAME_ITEM_DICE_DOUBLE,
    INGAME_ITEM_DICE_HIGHLOW,
    INGAME_ITEM_RANDOM_BUFF,
    INGAME_ITEM_BDCARD_REFILL,
    INGAME_ITEM_LOAN,
    INGAME_ITEM_BONUS_REWARD,
    ITEM_RANDOM_BUFF_REPEAT,
    MAX,
}

/// <summary>
/// Land-use condition codes sent between client and server.
/// </summary>
public enum MB_LAND_COND
{
    NULL = 0,
    OTHERS_LACK_BANKRUPT,
    OTHERS_LACK_PASSAGE,
    OTHERS_LACK_TRANSFER,
    OTHERS_POSSIBLE_TRANSFER,
    SHORTAGE_BUY_MONEY,
    SHORTAGE_CARD_MONEY,
    LEVEL_MAX,
    TEAMS,  // 팀전 카드 사용 불가 이유 자신점령지
    NO_CARD,
    OK_MINE,    // 사용할 수 있는 조건 자신점령지
    OK_NONE,    // 사용할 수 있는 조건 무점령지
    /// <summary>
    /// Conditions from START onward were appended after OK_NONE so that older clients keep the
    /// earlier values. Anything new goes after TRAVEL, before MAX.
    /// </summary>
    START, // 시작지점일 경우 카드 사용 불가   --  179번 버젼 이전에는  호환성 유지를 위해..끝에 추가 하여야함
    PRISON,
    OLYMPIC,
    TRAVEL,
    MAX,
}

// 로컬 점령지 데이터 상태
public enum MB_LAND_DATA_STATE
{
    NULL = 0,
    SENDED, // 바틀에 송신 완료
    FINISHED, // 데이터 수신 완료
    MAX,
}

// 점령지 루트 방향
public enum MB_LAND_DIRECTION
{
    NULL = 0,
    LINE_RIGHT,
    LINE_LEFT,
    MAX,
}

// 랜드 에벤트종류
public enum MB_LAND_EVENT_TYPE
{
    NULL = 0,
    BANK,
    GOLDKEY,
    TAXPAMENT,
    TAXREFUND,
    FESTIVAL,
    MAX,
    SHARE,
}

/// <summary>
/// Building level on a land. NULL is -1 for "no data", which is different from LEVEL_0, an empty
/// land.
/// </summary>
public enum MB_LAND_LEVEL
{
    NULL = -1,
    LEVEL_0 = 0, // 건물 없음
    LEVEL_1, // 캠핑카
    LEVEL_2, // 여관
    LEVEL_3, // 호텔
    LANDMARK, // 랜드마크
    /// <summary>
    /// PARK is an alias of LANDMARK and shares the value 4, so the two cannot be told apart at
    /// runtime.
    /// </summary>
    PARK = LANDMARK, // 기린원
    /// <summary>
    /// Because PARK is 4, MAX follows it as 5. It is still the count of the distinct levels,
    /// LEVEL_0 through LANDMARK.
    /// </summary>
    MAX,    // (시작지점 ID 4)
}

public enum MB_LAND_LINE
{
    NULL = 0,
    LINE_1,
    LINE_2,
    LINE_3,
    LINE_4,
    /// <summary>
    /// MAX is 5. LINE_1 through LINE_4 are 1 through 4, so an array indexed by line needs MAX
    /// slots, with slot 0 unused.
    /// </summary>
    MAX,    // (시작지점 ID 4)
}

public enum MB_LAND_OPEN_TYPE
{
    NULL = 0,   // 미확인
    SELL,       // 일반 땅 
    FESTIVAL,   // 축제 이벤트(땅공개 이벤트, 축제 이벤트는 땅 도착 시 처리) -> 땅 공개 이장..
    GOLDKEY,    // 부루마블(땅 공개 이벤트)
    BUY,        // 강제수매/현상금 -> 사용안함? = 땅공개가 아니라 땅도착 강제수매/현상금이 맞음  
    START_OPEN, // 시작지점 재개봉
    MAX
}

// 보드판 상에 위치한 점령지 행동 상태
public enum MB_LAND_POS_STATE
{
    GO_NONE = 0,    // 이동 하지 않음 (가로 라인)
    GO_UP,          // 이동 상승
    GO_DOWN,        // 이동 하강
    GO_DOWN_N_UP,   // 이동 하강 -> 상승
    MAX,
}

public enum MB_LAND_SUB_OPEN_TYPE
{
    NULL = 0,       // 오픈 원인 미확인
    BANK,           // MGP (은행에 의해 땅 공개
    MAX
}

// 점령지 타입별 이미지 인덱스
public enum MB_LAND_TILE
{
    /// <summary>
    /// Image indices for tile types, starting from 0. MAX is 9 and can size an image table.
    /// </summary>
    ID_0 = 0,   // 시작지점
    ID_1, // 화장실 
    ID_2, // 통일부
    ID_3, // 감옥
    ID_4, // 올림픽
    ID_5, // 무대관
    ID_6, // 카 페
    ID_7, // 은 행
    ID_8, // 별 자 리
    MAX,
    NONE,
}

// 점령지 타입
public enum MB_LAND_TYPE
{
    /// <summary>
    /// START is 0, so a default-initialised value reads as START rather than as an unset type.
    /// </summary>
    START = 0, // 개별이벤트 종류
    NORMAL,
    CHANCE, // 부루마블
    PRISON,
    OLYMPIC,
    TRAVEL,
    MAX,
    NULL = -1,
}

// 다국어
public enum MB_LANGUAGE
{
    /// <summary>
    /// Language indices from 0. MAX is 11 and equals the language count.
    /// </summary>
    KOR = 0,
    ENG,
    DEU,
    FRA,
    JPN,
    ZHO_S, // SINGAPORE
    ZHO_T, // TAIWAN
    SPA,
    ITA,
    VIE,
    THA,
    MAX,
}

/// <summary>
/// Result codes of an HTTP call. Only SUCESS, which is 1, is success. Zero is UNKNOWN, and every
/// failure is negative. The transport-level codes are far below the protocol codes, at -100 and
/// -101. MAX is 2.
/// </summary>
public enum MB_NETWORK_HTTP_ERROR
{
    CONDITION_FAIL      = -101,
    HTTP_ERROR          = -100,
    VERSION_CHECK       = -5,           // 버전체크 실패로 skip
    BAN_PLAYER          = -4,           // 서비스 이용제한 유저
    NET_INSPECTION      = -3,           // HTTP 점검시
    PACKET_ERROR        = -2,           // 패킷 이상 오류
    SESSION_EXPIRE      = -1,           // 세션 만료됨
    UNKNOWN             = 0,            // 알 수 없음
    SUCESS              = 1,            // 성공
    MAX,
}

public enum MB_MENU_STATE
{
    NULL = -1,
	NETWORK = 0, // 서버와 연결 완료 상태
    NUMBER_SELECT, // 게임 설정화면
    IN_ROOM, // 방 내부
    MAX,
}

public enum MB_MENU_TUTORIAL_TYPE
{
    NONE = -1,
    BUILDING_DEFAULT = 0,
    BUILDING_LEVELUP,
    BUILDING_SKILLUP,
    BUILDING_SELL,
    CHARACTER_LEVELUP,
    CHARACTER_LEVELUP_BONUS,
    CHARACTER_GRADEUP,
    DICE_LEVELUP_BONUS,
    BUILDING_GRADEUP,
    BUILDINGPARTS_SELL,
    BUILDING_GRADEUP_FIRST,
    MAX,
}

public enum MB_MINIBALLOONTYPE
{
    SALALY = 0,
    TRANSFER,
    DOUBLE,
    CASH,
    TAXADD,
    REFUNDTAX,
    SLOTCASH,
    TAKEOVER,
    OUTPRISON,
}

public enum MB_MISSON_STATE
{
    NULL = 0,
    SUCCESS,
    FAIL,
}

public enum MB_MONOPOLY_TYPE
{
    NULL = -1,
    LINE,   // 세로줄 독점
    FESTIVAL,   // 축제 독점
    COMBO,  // 콤보 건물 조합
    MAX,
}

/// <summary>
/// Nation IDs with explicit values, so reordering the lines does not change them. NULL is 0 for "no
/// nation". MAX is 44 and sits one past Egypt.
/// </summary>
public enum MB_NATION
{
    NULL = 0,
    South_Korea = 1,
    Japan = 2,
    China = 3,
    Taiwan = 4,
    Singapore = 5,
    India = 6,
    Thailand = 7,
    Indonezia = 8,
    Philippines = 9,
    Viet_Nam = 10,
    Malaysia = 11,
    Myanmar = 12,
    Macao = 13,
    Australia = 14,
    UK = 15,
    France = 16,
    Netherlands = 17,
    Belgium = 18,
    Germany = 19,
    Italy = 20,
    VaticanCity = 21,
    Russia = 22,
    Turkey = 23,
    Greece = 24,
    Belarus = 25,
    Norway = 26,
    Wales = 27,
    Sweden = 28,
    Spain = 29,
    Czech = 30,
    Luxembourg = 31,
    Denmark = 32,
    Austria = 33,   
    Finland = 34,
    Swiss = 35,
    USA = 36,
    Brazil = 37,
    Canada = 38,
    Mexico = 39,
    Peru = 40,
    UAE = 41,
    Saudi_Arabia = 42,
    Egypt = 43,
    MAX,
}

// 국가 구가를 할 경우에 대한 그룹
public enum MB_NATION_GROUP
{
    /// <summary>
    /// Group 0 covers every nation. Groups 1 to 4 line up with the board lines LINE_1 to LINE_4.
    /// </summary>
    ALL = 0,  // 전 국가
    FIRST_LINE,   // 1 라인
    SECOND_LINE,   // 2 라인
    THIRD_LINE,   // 3 라인
    FOURTH_LINE,    // 4 라인
    NULL = -1,
}

public enum MB_NOTICE_SHOW_TYPE
{
    NONE = 0,
    ONCE,       // 한번만 노출하는 공지
    ONCE_OPTION,// 이전에 본 이력이 있는 공지 중 '다시 보지 않기'옵션으로 한번만 노출하도록 했던 공지
    ONE_A_DAY,  // 하루에 한번 노출하는 공지(팝업 내 '오늘 하루 보지 않기' 선택 시 현재 페이지에서 더이상 노출 X)
    ONE_A_WEEK, // 일주일간 한번 노출(날짜 선택 클릭 시~)하는 공지
}

public enum MB_NOTICE_TYPE
{
    NONE = 0,
    NOTICE, // 공지사항 형태
    INDUCE, // 유도 형태
    FORCED, // 강제 이동 형태
}

public enum MB_POPUP_BUTTON_TYPE
{
    NULL = -1,
    CLOSE = 0,
    NO_OR_YES, // 닫기/Yes  or X 
    MAX,
}

public enum MB_PLAYER_POSITION
{
    POS_READY = 0,
    POS_CHARACTER,
    POS_CONNECTION,
    POS_BATTLE_REQ,
    POS_ROOM,					// 방 내부 UI
    POS_PLAYREADY,
    POS_PLAYGAME,
    POS_GAMEEND,				// 게임 종료
    POS_SINGLE,					// AI 데모 플레이가 시작되며, 설정 메뉴 화면 진입 시
};

public enum MB_POPUP_ELEMENT_TYPE
{
    NULL = -1,
    TEXT = 0,
    SPRITE,
    TEXTURE,
    MAX,
}

/// <summary>
/// Popup IDs with explicit values up to BLOCK. Members after BLOCK are implicit and run from 52
/// upward.
/// </summary>
public enum MB_POPUP_INFO
{
    NULL = -1,
    SALARY = 0,         // 월급이 지급되었습니다.
    DEVELOPING = 1,         // 개발완료 건물이 있습니다.
    TRANSFER_SELECTING = 2,         // 점령지 양도 팝업
    TRANSFERING_LAND = 3,         // 점령지 양도 팝업
    SHORTAGE_MONEY = 4,         // 재력 부족
    BUILDING_MAX = 5,         // 건물 최종단계
    NO_CARD = 6,         // 사용 가능한 카드 0개
    SHORTAGE_MONEY_TRANSFER = 7,         // 재력 부족(재력이 양도받은 점령지를 개발하기엔 부족함)
    OLYMPIC_IMPOSSIBLE = 8,         // 올림픽 이용불가(재력 부족)
    START_EVENT_IMPOSSIBLE = 9,         // 시작지점 이용불가(재력 부족)
    LAST_BOOM_EVENT = 10,        // 폭파 미션_마지막 1턴
    TRAVEL_INFO = 11,        // 여행 중일때 팝업
    PRISON_INFO = 12,        // 감옥 이벤트, 3주년 변경하여 사용
    PRISON_FAILED = 13,        // 감옥 실패, 3주년 시점 변경 미사용
    PRISON_SUCCESS = 14,        // 감옥 탈출, 3주년 변경
    NO_LAND_TO_OPEN = 15,        // 부루마블, 오픈 대상 없음
    NO_LAND_TO_EXCHANGE = 16,        // 부루마블, 건물 교체 대상 없음
    NO_LAND_TO_BUY = 17,        // 부루마블, 강제 매수 대상 없음
    NO_LAND_TO_SELL = 18,        // 부루마블, 강제 매수 대상 없음
    PRISON_EXIT_BY_GOLDKEY = 19,        // 부루마블, 감옥 탈출카드 사용
    OLYMPIC_SELECTING = 20,
    START_SELECTING = 21,
    TRAVEL_SELECTING = 22,
    PRISON_SELECTING = 23,
    PRISON_EXIT_GOLDKEY_IMPOSSIBLE = 24,
    BUILDING_SELECTING = 25,
    SELL_LAND_SELECTING = 26,
    LAND_SELECTING = 27, // 1차 선택 점령지 목록
    THROW_SELECTING = 28,  // 1차 공격할 카드 선택
    THROW_TARGETING = 29,  // 2차 공격할 점령자 선택
    REPEAT_DOUBLE = 30,  // 콤보 이벤트, 연속 더블
    CARD_REFILL_NOGOLD = 31,  // 카드 교체 권한, 황금 부족
    CARD_REFILL = 32,  // 건물 뽑기통 조작
    KINGKONG_IMPOSSIBLE = 33,  // 보유 건물 없음
    START_LOGO = 34,   // 블록 게임 시작 로고
    MY_TURN_LOGO = 35,   // 당신의 턴 입니다.
    BANKRUPT = 36,   // 파산 알림, 3주년 변경하여 운영..
    BANK_ENTER = 37,   // 은행 입장 알림
    TAXPAMENT = 38,   // 세금 낸 횟수 알림
    TAXREFUND = 39,   // 환급 받은 세금 돈 알림
    CASH_LACK_MINE = 40,   // 본인 자금 부족(협상 매각, 땅만들기에서 사용)
    CASH_LACK_YOURS = 41,   // 타유저 자금 부족(>< 상동)
    NO_OWNER_SELECTING = 42,   // 양도 받을 땅 선택
    NOTICE_GOLDCARD = 43,   // 부루마블 카드 정보
    MY_TURN_LOGO_LAST = 44,   // 당신의 턴 입니다 last
    ALREADY_BURST = 45,   // 폭파 발동 중 팝업
    BANK_POPUP = 46,     // 은행 팝업
    ANGEL_SELECTING = 47,
    /// <summary>
    /// Takes 48 implicitly. That matches ANGEL_NOT_USE being pinned at 49, and the two must stay
    /// consistent.
    /// </summary>
    ANGEL_SELECT,       // 부루마블 - 지인의 도움 선택
    ANGEL_NOT_USE = 49, // 부루마블 - 지인 없이 진행하기
    ANGEL_GIVEUP = 50,  // 부루마블 - 행운의 기회 포기하고 선택 진행하기
    BLOCK = 51, // 매너모드
    SPEED_SELECT,   // 신속배송 선택
    MISSON_CON,     // 지역 조건 파괴 조건부 미션
    MISSION_NO_OWNER,   // 미션 주인없는 조건부 땅..
    SPMISSION_SELECT,     // 미션 맥스 이상 듀얼 특수미션 선택
    LAST_PANG_END,  // 라스트 팡 승리/패배
    OLYMPIC_MAX,    // 올림픽을 2레벨로 만들 수 없습니다
    NATION_SKILL_SELECT,    // 국가 스킬 선택지원
    TRAVEL_LIMIT,     // 여행 주사위 갯수 제한
    NATION_SKILL_SELECT_V2,    // 국가 스킬 선택지원, 크리스마스
    LAND_ARRIVAL_DENY,  // 불가 도착 랜드 도착
    GOLDKEY_SELECT, // 부루마블 선택
    LUCKY_SELECT, // 부루마블 선택 오행

    MAX,
};

public enum MB_POPUP_MAKE_TYPE
{
    NULL = -1,
    COPY = 0,     // 기존 레이어를 복사-사용
    NON_COPY = 1, // 패널 ui 상의 프리팹 레이어를 사용함
    MAX,
}

public enum MB_POPUP_SUB_TYPE
{
    NULL = -1,
    CARD_BUILDING_SELECT = 0,
    CARD_REFILL_SELECT,
    NETWORK_TCP_ERROR,
    NETWORK_TCP_DELAY,
    RESULT_REWARD,
    RESULT_REWARD_ADD_TICKET,
    RESULT_REWARD_ADD_TICKET_FAIL,
    MAX,
}

/// <summary>
/// Popup type IDs. Several members are pinned, and values between them are left unused.
/// </summary>
public enum MB_POPUP_TYPE
{
    NULL = -1,
    OK = 0,         // 확인
    YES_OR_NO = 1,      // Yes or No
    LAND_INFO = 2, // 특정 영역 정보 팝업
    TRANSFER_SELECT = 3, // 양도 선택
    OLYMPIC_SELECT = 4, // 올림픽 선택
    PRISON_SELECT = 5, // 감옥 선택
    START_SELECT = 6, // 시작지점 선택
    TRAVEL_SELECT = 7, // 여행지 선택
    SELL_SELECT = 8, // 협상매각 선택
    SELL_SELECT_LACK = 9, // 협상매각 선택
    WARNING_LAST_BOOM = 10, // 폭파 미션 1턴 미리보기
    RESULT_WIN_2 = 11, // 2인용 게임결과
    RESULT_WIN_3 = 12, // 3인용 게임결과
    RESULT_WIN_4 = 13, // 4인용 게임결과
    RESULT_LOSE_2 = 14, // 2인용 게임결과
    RESULT_LOSE_3 = 15, // 3인용 게임결과
    RESULT_LOSE_4 = 16, // 4인용 게임결과
    INFO = 17, // 내 정보
    SALARY = 18, // 월급 획득
    GOLDKEY_INFO = 19, // 부루마블 사용된 땅 정보
    LOAN_SELECT = 20, // 대출하기
    NETWORK_DELAY = 21, // 네트워크 지연되에 따른 대기 팝업
    PACKET_DELAY = 22, // 패킷 지연되에 따른 대기 팝업
    TARGETUSER_SELECT = 23, // 인터페이스에서 다른 유저 선택 시 해당 리스트 출력
    USER_INFO = 24, // 유저 정보
    GAME_REWARD_RESULT = 25, // 보상팝업 출력
    RESULT_TEAM = 26, // 팀전 결과
    WARNING_PRICE_RISE = 27,    // 시세 상승 미리보기 (V110) (170123)
    BUILD_SKILL = 28,   // 건물별 스킬 설명
    LOADING = 29,   // 대기 팝업
    REMAIN_TURN = 30,
    ERROR = 31,
    // 랜드 연결 - 미사용...
    EVENT_LAND_INFO = 36, // (V99) 부루마블 결과 랜드공개
    // Code톡 추가
    GOLD_REWARD = 40,
    // 3주년 추가
    CON_HOUSE_ENTER = 41, // 콘도
    TRAVEL_ENTER = 42, // 여행
    BANK_ENTER = 43, // 은행
    BAD_INFO = 44, // 민폐사용
    START_LOGO = 45, // 블록 게임 시작 로고
    MY_TURN_LOGO = 46, // 내 턴 로고
    NOTICE_NO_SELECT = 47, // 부루마블 - 족쇄 - 선택할 땅이 없어 사용 포기
    NOTICE_LACK_YOURS = 48, // 타 유저 자금 부족 
    GOLDKEY_TRANSFER_SELECT = 49, // 명의 대여 타겟 선택
    /// <summary>
    /// Pinned at 50. The implicit members after it continue from 51.
    /// </summary>
    TAX_PAYMENT = 50,
    CON_HOUSE_BAD,
    BUSTMODE,
    PRISON_ESCAPE,
    BANKRUPT,
    PRISON_SUCCESS,
    TAXREFUND,
    BUY_LAND,   // (V107+) (170120)
    BUILD_SKILL_SELECT, // (V125+) (170201)
    LADDER_GAME,    // 사다리 타기 게임하기
    PREVIEW_LANDMARK,   // 최종건물 미리보기
    DICE_NUM_SELECT,    // n-1 or 3 선택 처리
    NOTICE_GOLD_CARD,   // 666 월드 공개
    LAST_PANG,  // 라스트 팡
    GOLDKEY_MOVE_FESTIVAL_SELECT,
    MY_TURN_LOGO_LAST,  // 라스트팡 제스처 제거시점 맞춤
    ALREADY_BURST,  // 폭파 발동 중
    PRISON_FAILED,  // 감옥 실패
    BANK_POPUP, //     은행 팝업
    ANGEL_SELECTING_OTHER,   // 지인 부루마블 --> 자신이 부루마블 됨..
    ANGEL_SELECTING_HELPER, // 도와준 사람
    ANGEL_SELECTING_HELPMAN,// 도움받은 사람
    ANGEL_SELECT, // 지인 부루마블 활성화
    ANGEL_NOT_USE, // 지인 없이 진행하기
    ANGEL_GIVEUP, // 행운의 기회 포기하기 팝업
    BLOCK,    // 매너모드
    SPEED_SELECT, // 신속배송 선택
    MISSON_CON,     // 지역 조건 파괴 미션..
    MISSION_NO_OWNER,   // 아무도 비어있는 파괴미션 칸..
    SPMISSION_SELECT,     // 미션 맥스 이상 듀얼 특수미션 선택
    LAST_PANG_END, // 라스트팡 승리패배
    OLYMPIC_MAX,    // 올림픽을 2레벨로 만들 수 없습니다
    NATION_SKILL_SELECT,    // 국가 스킬 선택지원
    REASON_OF_END,  // 게임 종료사유
    LINKMAKE, //       연결시스템 정보 팝업
    // 2072~
    TRAVEL_LIMIT,       // 여행 주사위 갯수 제한
    NATION_SKILL_SELECT_V2,    // 국가 스킬 선택지원, 크리스마스
    LAND_ARRIVAL_DENY,  // 불가 도착 랜드 도착
    GOLDKEY_SELECT,     // 부루마블, 랜덤 국가 선택
    LUCKY_SELECT,
    MAX,
};

public enum MB_RANK_TYPE
{
    Friend,
    World
}

public enum MB_REWARD_TYPE
{
    GOLD,
    ENERGY,
    DIAMOND,
    LUXURY_CARD,
    CHANCE_BUILDING,
    NORMAL_CARD
}

/// <summary>
/// Room user role. ERROR is 0, so a default-initialised value reads as an error rather than as a
/// valid role.
/// </summary>
public enum MB_ROOM_UER_TYPE
{
    ERROR,
    OWNER,
    NORMAL,
    MAX,
}

public enum MB_ROULETTE_TYPE
{
    NORMAL = 0,
    SIMPLE,
}
