/*
 * Represents one owned card instance. Server JSON fills its ids, level, exp, five skill slots and
 * deck nation, while the static card definition is looked up by id through GetCard and cached in
 * m_objCard. Most grade, price, exp and eligibility queries read that definition together with the
 * static per-grade tables on MBCard. New and level-up tags are kept both as instance flags and in
 * two static time records keyed by inventory id, and setting one tag clears the other. Static
 * helpers total the exp gained from material cards and walk that exp across grade tables to
 * predict the resulting grade and level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class MBInfoCard {
    const int NOT_FOUND_ID = -1;
    public enum QUEUE {
        NEW,
        NEW_PARTS,
        NEW_PARTS_COMPLETE,
        LVUP,
        ARRANGEMENT_MY_BUILDING
    };

    public int m_nId = -1;

    public int m_nLevel;
    public int m_nSlotNum;
    public int m_nInitNum;
    public int m_nCardGroup;
    /// <summary>
    /// Five slots; SetData reads skill1 through skill5 into them, and SetRandomSkill caps its slot
    /// count at the same five.
    /// </summary>
    public MBCardSkill[] m_cardSkill = new MBCardSkill[5];
    public bool m_blnFriendCard;
    public int m_deck;
    public Int64 m_i64InvenId;
    public int m_nMailId = NOT_FOUND_ID;
    public double m_basePrice;
    public double m_totalPrice;
    public byte m_blnChanceCard;            // 카드키
    public int m_nMultyCount = 1;
    public byte m_currentCardID;
    public int m_nRouletteType;
    public int m_nRouletteStartBtnType;

    //// deck
    public int m_deckNation;     // 출전한 무기설정의 nation code (이 정보는 서버에서 받아와 세팅함)
    public int m_deckNationSlotIndex = -1;

    public int partsCount = 0;
    public int partsMaxCount = 0;
    /// <summary>
    /// True for any card with parts progress or a parts target; CanMakeBuilding then compares the
    /// two counts.
    /// </summary>
    public bool isPartsCard {
        get { return partsCount > 0 || partsMaxCount > 0; }
    }

    /// <summary>
    /// Only a positive deck nation code counts as in use, whereas hasDeckNation compares against
    /// MB_NATION.NULL.
    /// </summary>
    public bool m_bUsing {
        get { return m_deckNation > 0; }
    }

    public bool isMaterial {
        get {
            if (GetCard() != null) {
                return GetCard().m_isMaterial;
            }

            return false;
        }
    }
    
    public int m_nSelectCard;       // 카드 보상에서 선택된 카드가 array[index] 형식
    public bool m_bSuperCard;       // Super File

    public MBCard m_objCard = null;

    private bool _isNewTag = false;
    private bool _isLVUPTag = false;
    private bool _isBuffTag = false;

    public bool tagEventQueueNew = false;
    public int tagEventQueueNewParts = 0;
    public bool tagEventQueueNewPartsComplete = false;
    public bool tagEventQueueLevelUp = false;
    public int tagEventQueueLevelUpExpFrom = 0;
    public bool tagEventQueueArrangement = false;

    public MB_SHOP_TYPE_ITEM m_eMaxRewardType = MB_SHOP_TYPE_ITEM.NONE;
    public int m_nMaxRewardAmount = 0;

    public bool isVIPcard = false;

    /// <summary>
    /// Shared by all cards and keyed by inventory id; each is constructed with a file name and a
    /// span of 12*60*60 = 43200.
    /// </summary>
    static TimeRecord _TimeRecordNewTag = new TimeRecord("cardNewTagRecord,dat", 12 * 60 * 60);
    static TimeRecord _TimeRecordLVUPTag = new TimeRecord("cardLVUPTagRecord,dat", 12 * 60 * 60);

    /// <summary>
    /// Empties both stored records, then clears the new, level-up and buff flags of every card in
    /// the user's card list so the in-memory flags agree with the emptied records.
    /// </summary>
    public static void RecordClear() {
        _TimeRecordNewTag.Clear();
        _TimeRecordLVUPTag.Clear();

        foreach (MBInfoCard card in MBUserInfo.Instance.listCard) {
            card._isNewTag = false;
            card._isLVUPTag = false;
            card._isBuffTag = false;
        }
    }

    /// <summary>
    /// Only the locally set flag, without the user-level new-card list that isNewTag also checks.
    /// </summary>
    public bool isNewTagForServer {
        get { 
            return _isNewTag; 
        }
    }

    /// <summary>
    /// Reads true if the local flag is set or the card's data id is in the user's new-card list.
    /// Setting true first clears the level-up tag, then stores a record keyed by inventory id with
    /// the login time; setting false removes the record. The two setters do not call each other in
    /// a loop, because clearing a tag never sets the other.
    /// </summary>
    public bool isNewTag
    {
        get { return _isNewTag || (MBUserInfo.Instance.m_NewCardList.Contains(m_nId));}
        set { 
            if (value == true) {
                isLVUPTag = false;
            }

            _isNewTag = value;
            if (value == true) {
                _TimeRecordNewTag.Record(m_i64InvenId + "", MBUserInfo.Instance.loginTime);
            }
            else {
                _TimeRecordNewTag.Remove(m_i64InvenId);
            }
        }
    }

    public bool isBuffTag {
        get { return _isBuffTag; }
        set { _isBuffTag = value; }
    }
    
    /// <summary>
    /// Mirrors isNewTag: setting true clears the new tag and records the inventory id without a
    /// time argument; setting false removes the record.
    /// </summary>
    public bool isLVUPTag
    {
        get { return _isLVUPTag; }
        set { 
            if (value == true) {
                isNewTag = false;
            }

            _isLVUPTag = value;
            if (value == true) {
                _TimeRecordLVUPTag.Record("" + m_i64InvenId);
            }
            else {
                _TimeRecordLVUPTag.Remove(m_i64InvenId);
            }
        }
    }

    /// <summary>
    /// Compares the deck nation with the card's own nation through EqualsNation, so a card without
    /// a nation always matches.
    /// </summary>
    public bool isMatchedNation {
        get {
            return EqualsNation((MB_NATION)m_deckNation);
        }
    }

    /// <summary>
    /// Falls back to MB_NATION.NULL when the definition or its nation object is missing.
    /// </summary>
    public MB_NATION nationCode {
        get {
            if (GetCard() != null && GetCard().m_objNation != null) {
                return GetCard().m_objNation.m_eNation;
            }

            return MB_NATION.NULL;
        }
    }

    public MB_NATION deckNationCode { 
        get {
            return (MB_NATION)m_deckNation;
        }
    }

    public bool hasDeckNation {
        get {
            return m_deckNation != (int)MB_NATION.NULL;
        }
    }

    bool m_bUseDefaultGrade = false;
    MB_CARD_GRADE m_eDefaultGrade = MB_CARD_GRADE.NULL;

    public bool UseDefaultGrade {
        get { return m_bUseDefaultGrade; }
        set { m_bUseDefaultGrade = value; }
    }

    /// <summary>
    /// 사용 목적에 따라서 UseDefaultGrade 를 정확히 정해서 사용해야 함.
    /// </summary>
    public MB_CARD_GRADE grade {
        // With UseDefaultGrade set, this returns the instance's own grade and calls GetCard only
        // to fill the cache; otherwise it returns the grade held on the definition, or NULL when
        // there is no definition.
        get {
            if (m_bUseDefaultGrade == true) {
                if (m_objCard == null) {
                    GetCard();
                }

                return m_eDefaultGrade;
            }
            else {
                MBCard card = GetCard();
                if (card != null) {
                    return card.m_eGrade;
                }
            }

            return MB_CARD_GRADE.NULL;
        }
        // Without UseDefaultGrade the value is written to the definition object, and only when it
        // lies between the definition's start and max grade; other values are dropped. For
        // example, with start 1 and max 4, setting 5 leaves the grade unchanged.
        set {
            if (m_bUseDefaultGrade == true) {
                if (m_objCard == null) {
                    GetCard();
                }

                m_eDefaultGrade = value;
            }
            else {
                MBCard card = GetCard();
                if (card != null) {
                    if (card.m_eStartGrade <= value && card.m_eMaxGrade >= value && card.m_eGrade != value) {
                        card.m_eGrade = value;
                    }
                }
            }
        }
    }

    public MB_CARD_GRADE GetDefaultGrade() {
        return m_eDefaultGrade;
    }

    /// <summary>
    /// Empty when the definition is missing; otherwise formats the grade property, so the text
    /// follows UseDefaultGrade.
    /// </summary>
    public string GradeString { 
        get {
            if (GetCard() != null) {
                return MBUtilBuilding.GradeToString(grade);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// -1 when the definition is missing, otherwise the numeric grade.
    /// </summary>
    public int GradeInt {
        get {
            if (GetCard() != null) {
                return (int)grade;
            }

            return -1;
        }
    }

    /// <summary>
    /// Restores both tag flags from the static records by writing the backing fields, which
    /// bypasses the setters, so no record is rewritten or removed.
    /// </summary>
    public void CheckTagsTime() {
        _isNewTag = _TimeRecordNewTag.HasRecord(m_i64InvenId);
        _isLVUPTag = _TimeRecordLVUPTag.HasRecord(m_i64InvenId);
    }

    int _nExp = 0;
    public int m_nExp
    {
        get { return _nExp; }
        set { _nExp = value;}
    }

    public int m_nAddExpValue = 0;

    /// <summary>
    /// One less than the level data's m_nMaxLv, which is the highest zero-based level; throws if
    /// the definition or its level data is missing.
    /// </summary>
    public int maxLevel {
        get {
            return GetCard().GetLVData().m_nMaxLv - 1;
        }
    }

    public MBInfoCard() {
        for (int i = 0; i < m_cardSkill.Length; ++i) {
            m_cardSkill[i] = new MBCardSkill();
        }
    }

    public MBInfoCard(JSONNode jsonData) {
        for (int i = 0; i < m_cardSkill.Length; ++i) {
            m_cardSkill[i] = new MBCardSkill();
        }

        SetData(jsonData);
    }

    /// <summary>
    /// Sets only the data id, so that GetCard can resolve the definition; every other field keeps
    /// its default.
    /// </summary>
    public MBInfoCard(int dataId) {
        for (int i = 0; i < m_cardSkill.Length; ++i) {
            m_cardSkill[i] = new MBCardSkill();
        }

        m_nId = dataId;
    }

    /// <summary>
    /// Skips the slot allocation loop because SetData fills the array with the source's slot
    /// objects by reference, so both cards share the same MBCardSkill instances; if the source is
    /// null, every slot stays null.
    /// </summary>
    public MBInfoCard(MBInfoCard infoCard) {
        SetData(infoCard);
    }

    /// <summary>
    /// For example, 3 of 5 parts gives false and 5 of 5 gives true; a card that is not a parts card
    /// gives false.
    /// </summary>
    public bool CanMakeBuilding {
        get {
            if (isPartsCard) {
                return partsMaxCount <= partsCount;
            }

            return false;
        }
    }

    public bool IsNationBuilding {
        get {
            return nationCode != MB_NATION.NULL;
        }
    }

    public bool IsNoNationBuilding {
        get {
            return nationCode == MB_NATION.NULL;
        }
    }

    /// <summary>
    /// Equipping needs a real target nation, a non-material card not yet assigned to a deck nation
    /// and, for a nation-bound card, a nation equal to the target.
    /// </summary>
    public bool CanEquipDeck(MB_NATION target) {
        if (target == MB_NATION.NULL) {
            return false;
        }

        if (isMaterial == true) {
            return false;
        }

        if (m_deckNation != (int)MB_NATION.NULL) {
            return false;
        }

        if (IsNationBuilding == true && nationCode != target) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Throws if the definition or its level data is missing, whereas SetRandomPrice logs and
    /// zeroes the price in that case.
    /// </summary>
    public void SetMinPrice()
    {
        m_basePrice = GetCard().GetLVData().m_basePriceMin;
    }

    /// <summary>
    /// Builds a pool by drawing from each base skill set zero or one skill with an id above 0,
    /// skipping ids already drawn from earlier sets. It then fills up to the capped slot count from
    /// that pool, giving each slot a level from Random.Range(1, skill level), whose upper bound is
    /// exclusive. Slots beyond the pool's size keep their previous contents.
    /// </summary>
    public void SetRandomSkill(int skillSlot, List<MBCardSkill[]> baseSkills)
    {
        skillSlot = Math.Min(skillSlot, 5);
        m_nSlotNum = skillSlot;

        List<MBCardSkill> RandomSkills = new List<MBCardSkill>();
        foreach(MBCardSkill[] objCardSkills in baseSkills)
        {
            List<MBCardSkill> SkillForRandom = new List<MBCardSkill>();

            // 2 랜덤스킬
            for(int i = 0; i < objCardSkills.Length; i++) {
                if(objCardSkills[i].m_nSkill > 0) {
                    SkillForRandom.Add(objCardSkills[i]);
                }
            }

            // Random.Range(0, 2) yields 0 or 1, so each set contributes at most one skill.
            int Range = Math.Min(UnityEngine.Random.Range(0, 2), SkillForRandom.Count);
            for(int i = 0; i < Range; i++)
            {

                if(SkillForRandom.Count == 0) { break; }
                int nselected = UnityEngine.Random.Range(0, SkillForRandom.Count);

                bool bAleadyDrew = false;
                foreach(MBCardSkill objCardSkill in RandomSkills)
                {
                    if(objCardSkill.m_nSkill == SkillForRandom[nselected].m_nSkill) { bAleadyDrew = true; }
                }

                // A duplicate id is removed from this set's candidates and still uses up the draw.
                if(bAleadyDrew)
                {
                    SkillForRandom.RemoveAt(nselected);
                    continue;
                }

                MBCardSkill skill = SkillForRandom[nselected];
                RandomSkills.Add(skill);
                SkillForRandom.Remove(skill);
            }
        }

        for(int i = 0; i < m_nSlotNum; i++)
        {
            if(RandomSkills.Count == 0) { break; }

            MBCardSkill objCardSkill = RandomSkills[UnityEngine.Random.Range(0, RandomSkills.Count - 1)];
            RandomSkills.Remove(objCardSkill);
            
            m_cardSkill[i].m_nSkill = objCardSkill.m_nSkill;
            m_cardSkill[i].m_nLv = UnityEngine.Random.Range(1, objCardSkill.m_nLv);
        }
    }

    /// <summary>
    /// The base price becomes a whole multiple of 10000 chosen between the level data's minimum and
    /// maximum, each divided by 10000, with the upper bound exclusive. For example, min 25000 and
    /// max 58000 give Range(2, 5), so the price is 20000, 30000 or 40000.
    /// </summary>
    public void SetRandomPrice()
    {
        MBCard objCard = GetCard();
        if(objCard == null)
        { 
            Debug.LogError("GetCard() == null");
	        m_basePrice = 0;
	        return;
		}

        if(objCard.GetLVData() == null)
        {
            Debug.LogError("GetLVData() == null");
	        m_basePrice = 0;
	        return;
		}

        // nMax holds the lower bound and nMin the upper one.
        int nMax = objCard.GetLVData().m_basePriceMin / 10000;
        int nMin = objCard.GetLVData().m_basePriceMax / 10000;
        m_basePrice = UnityEngine.Random.Range(nMax, nMin) * 10000;
    }

    /// <summary>
    /// Reads either the node itself or its nested "card_info" object. Grade, card group, new tag,
    /// added exp, deck nation, mail id and deck change only when their keys are present, while the
    /// two max-reward fields reset to their defaults when absent.
    /// </summary>
    public void SetData(JSONNode jsonData) {
        if (jsonData == null) {
            return;
        }

        if (jsonData["card_info"] != null) {
            jsonData = jsonData["card_info"];
        }

        // Convert.ToInt64 throws if mycard_id is not a numeric string.
        m_i64InvenId = System.Convert.ToInt64((string)jsonData["mycard_id"]);
        m_nId = jsonData["card_id"].AsInt;
        m_nLevel = jsonData["level"].AsInt;
        m_nExp = jsonData["exp"].AsInt;
        m_nSlotNum = jsonData["slot"].AsInt;

        // Each slot is reset, then filled from the keys skill1 and skill1_level through skill5 and
        // skill5_level.
        for (int i = 0; i < m_cardSkill.Length; ++i) {
            string textSkill = "skill" + (i + 1);

            m_cardSkill[i].InitCard();
            m_cardSkill[i].m_nSkill = jsonData[textSkill].AsInt;
            m_cardSkill[i].m_nLv = jsonData[textSkill + "_level"].AsInt;
        }

        m_nInitNum = jsonData["reset"].AsInt;
        m_basePrice = jsonData["price"].AsDouble;

        // The JSON grade is one higher than the enum value: 3 becomes (MB_CARD_GRADE)2. The
        // assignment goes through the grade setter, so it lands on the instance or on the
        // definition according to UseDefaultGrade.
        if (jsonData["grade"] != null) {
            int grade = jsonData["grade"].AsInt - 1;
            this.grade = (MB_CARD_GRADE)grade;
        }

        if (jsonData["card_group"] != null) {
            m_nCardGroup = jsonData["card_group"].AsInt;
        }

        // Goes through the setter, so a value of 1 also clears the level-up tag and records a
        // time, and any other value removes the new-tag record.
        if (jsonData["is_new"] != null) {
            isNewTag = jsonData["is_new"].AsInt == 1 ? true : false;
        }

        if (jsonData["add_cnt"] != null) {
            m_nAddExpValue = jsonData["add_cnt"].AsInt;
        }

        if (jsonData["deck_nation"] != null) {
            m_deckNation = jsonData["deck_nation"].AsInt;
        }

        if (jsonData["mail_idx"] != null) {
            m_nMailId = jsonData["mail_idx"].AsInt;
        }

        if (jsonData["deck"] != null) {
            m_deck = jsonData["deck"].AsInt;
        }

        if (jsonData["bd_reward_amount"] != null) {
            m_nMaxRewardAmount = jsonData["bd_reward_amount"].AsInt;
        }
        else {
            m_nMaxRewardAmount = 0;
        }

        if (jsonData["bd_reward_type"] != null) {
            m_eMaxRewardType = (MB_SHOP_TYPE_ITEM)jsonData["bd_reward_type"].AsInt;
        }
        else {
            m_eMaxRewardType = MB_SHOP_TYPE_ITEM.NONE;
        }
    }

    /// <summary>
    /// Copies only identity, slots, reset count, exp, price, multi count and deck fields. Level,
    /// grade, card group, tags and the cached definition are not copied, and the roulette button
    /// type is reset to 0.
    /// </summary>
    public void SetData(MBInfoCard objToCopy) {
        if(objToCopy == null) { return; }

        this.m_nId = objToCopy.m_nId;
        this.m_nSlotNum = objToCopy.m_nSlotNum;
        for(int i = 0; i < m_cardSkill.Length; ++i)
        {
            this.m_cardSkill[i] = objToCopy.m_cardSkill[i];
        }
        this.m_nInitNum = objToCopy.m_nInitNum;
        this.m_blnFriendCard = objToCopy.m_blnFriendCard;
        this.m_blnChanceCard = objToCopy.m_blnChanceCard;
        this.m_i64InvenId = objToCopy.m_i64InvenId;
        this.m_nExp = objToCopy.m_nExp;
        this.m_basePrice = objToCopy.m_basePrice;
        this.m_deckNation = objToCopy.m_deckNation;
        this.m_deck = objToCopy.m_deck;
        this.m_nMultyCount = objToCopy.m_nMultyCount;
        this.m_nRouletteStartBtnType = 0;
    }

    public double GetPriceValueTotal()
    {
        return m_totalPrice;
    }

    public double GetPriceValue(MBCard objCard)
    {
        if(objCard == null) { return 0d; }

        return this.GetPriceValue(objCard, m_nLevel);
    }

    /// <summary>
    /// Uses the level table only as a range check: within range it returns the stored m_basePrice,
    /// and out of range it returns 0.
    /// </summary>
    public double GetPriceValue(MBCard objCard, int nLevel)
    {
        if(objCard == null) { return 0d; }

        if(nLevel < 0) { return 0d; }

        int nGrade = (int)objCard.m_eGrade;
        if(nGrade < 0) {return 0d; }

        if(nGrade >= MBCard.s_listLvData.Count) { return 0d; }

        if(nLevel >= MBCard.s_listLvData[nGrade].m_listPrice.Count) { return 0d; }

        return m_basePrice;
    }

    /// <summary>
    /// Adds the grade's minimum base price to the price entries from level 0 through nLevel; for
    /// example, nLevel 2 returns min + price[0] + price[1] + price[2].
    /// </summary>
    public static double GetPriceValue(MB_CARD_GRADE grade, int nLevel)
    {
        if(grade == MB_CARD_GRADE.NULL) { return 0d; }

        if(nLevel < 0) { return 0d; }

        int nGrade = (int)grade;
        if(nGrade >= MBCard.s_listLvData.Count) { return 0d; }

        if(nLevel >= MBCard.s_listLvData[nGrade].m_listPrice.Count) { return 0d; }

        double d = MBCard.GetLVData(grade).m_basePriceMin;
        for(int i=0; i<=nLevel && i<MBCard.s_listLvData[nGrade].m_listPrice.Count; ++i)
        {
            d += MBCard.s_listLvData[nGrade].m_listPrice[i];
        }
        
        return d;
    }

    /// <summary>
    /// Applies the same range checks as GetPriceValue(MBCard, int) to this card's own definition
    /// and level, except that a negative grade is not rejected.
    /// </summary>
    public double GetPriceValue2()
    {
        MBCard objCard = GetCard();
        int nLevel = m_nLevel;

        if(objCard == null) { return 0d; }

        if(nLevel < 0) { return 0d; }

        int nGrade = (int)objCard.m_eGrade;
        if(nGrade >= MBCard.s_listLvData.Count) { return 0d; }

        if(nLevel >= MBCard.s_listLvData[nGrade].m_listPrice.Count) { return 0d; }

        return m_basePrice;
    }

    public double GetPriceValue () {
        return GetPriceValue(GetCard());
    }

    /// <summary>
    /// Once a lookup returns non-null the result is kept, so a later change to m_nId is not
    /// reflected; a null result is looked up again on the next call.
    /// </summary>
    public MBCard GetCard()
    {
        if(m_objCard == null)
        {
            m_objCard = MBCard.GetCardById(m_nId);
        }
        return m_objCard;
    }

    /// <summary>
    /// Starts from the definition's default price and, for each grade tier from the card's start
    /// grade up to grade, adds m_nMaxLv price entries for tiers passed through and level + 1
    /// entries for the final tier. A tier is added only when its price list is longer than the tier
    /// index. For example, start 0, grade 1, level 2 and m_nMaxLv 10 give default + tier 0 entries
    /// 0 to 9 + tier 1 entries 0 to 2. Other image types use the special price lists in the same
    /// way.
    /// </summary>
    public double GetTotalPrice(int grade, int level, FM_IMG_TYPE imgType = FM_IMG_TYPE.colorUse) {
        // grade must be below the table count, and the next two checks reject values below -1.
        if (MBCard.s_listLvData.Count < grade + 1) {
            return 0;
        }

        if (grade + 1 < 0) {
            return 0;
        }

        if (level + 1 < 0) {
            return 0;
        }

        double price = GetCard().m_dDefaultPrice;
        int startLevel = (int)GetCard().m_eStartGrade;
        int endLevel = grade;
        int curLevel = level + 1;
        // maxLevel is one below m_nMaxLv, so this equals m_nMaxLv, taken from this card's own
        // level data for every tier.
        int maxLevel = this.maxLevel + 1;

        if (imgType == FM_IMG_TYPE.colorUse) {
            for (int i = startLevel; i <= endLevel; i++) {
                if (MBCard.s_listLvData[i].m_listPrice.Count > i) {
                    if (i == endLevel) {
                        for (int j = 0; j < curLevel; j++) {
                            price += MBCard.s_listLvData[i].m_listPrice[j];
                        }
                    }
                    else {
                        for (int j = 0; j < maxLevel; j++) {
                            price += MBCard.s_listLvData[i].m_listPrice[j];
                        }
                    }
                }
            }
        }
        else {
            for (int i = startLevel; i <= endLevel; i++) {
                if (MBCard.s_listLvData[i].m_listSpeicalPrice.Count > i) {
                    if (i == endLevel) {
                        for (int j = 0; j < curLevel; j++) {
                            price += MBCard.s_listLvData[i].m_listSpeicalPrice[j];
                        }
                    }
                    else {
                        for (int j = 0; j < maxLevel; j++) {
                            price += MBCard.s_listLvData[i].m_listSpeicalPrice[j];
                        }
                    }
                }
            }
        }

        return price;
    }

    /// <summary>
    /// Adds to the default price only the first price entry of tier grade - 1, and only when that
    /// tier's list is longer than maxLevel. For example, grade 3 adds tier 2 entry 0, and grade 0
    /// returns the default price.
    /// </summary>
    public double GetPriceEmptyCard(int grade)
    {
        if(MBCard.s_listLvData.Count < grade)
        {
            return 0;
        }

        double price = GetCard().m_dDefaultPrice;
        for(int i=0; i<grade ; i++)
        {
            if (MBCard.s_listLvData[i].m_listPrice.Count > maxLevel && i == grade-1)
            {
                for (int j = 0; j < 1; j++)
                {
                    price += MBCard.s_listLvData[i].m_listPrice[j];
                }
            }
            else
            {
                continue;
            }
        }

        return price;
    }

    /// <summary>
    /// Returns the exp for the definition's top level in the exp table of its maximum grade, or -1
    /// after logging when the definition or the table is missing.
    /// </summary>
    public int GetMaxExp()
    {
        MBCard objCard = GetCard();
        if(objCard != null)
        {
            MBDataExp objExp = MBCard.GetExpData(objCard.m_nExpType, objCard.m_eMaxGrade);
            if(objExp != null)
            {
                return objExp.GetExp(objCard.m_nLvMax);
            }
            else
            {
                Debug.Log4("Not Found MBDataLv.");	
            }
        }
        else
        {
            Debug.Log4("Not Found MBCard.");
        }

        return -1;			
    }

    /// <summary>
    /// Counts slots with a skill id above 0, whereas MBCardSkill.GetSkillCount also counts id 0.
    /// </summary>
    public int GetSkillNumber()
    {
        int nCount = 0;

        for(int i = 0; i < m_cardSkill.Length; ++i)
        {
            if(m_cardSkill[i].m_nSkill > 0)
            {
                ++nCount;
            }
        }

        return nCount;
    }

    /// <summary>
    /// skillIdx must be 0 to 4; larger values throw.
    /// </summary>
    public MBCardSkill GetSkillData(int skillIdx = 0) {
        if (m_cardSkill != null && m_cardSkill.Length > 0) {
            return m_cardSkill[skillIdx];
        }

        return null;
    }

    /// <summary>
    /// Like the two methods after it, returns -1 after logging when the definition or its exp table
    /// is missing.
    /// </summary>
    public int GetExpToLv(int lv)
    {
        MBCard objCard = GetCard();
        if(objCard != null)
        {
            MBDataExp objExp = objCard.GetExpData();
            if(objExp != null)
            {
                return objExp.GetExp(lv);
            }
            else
            {
                Debug.Log4("Not Found MBDataLv.");
            }
        }
        else
        {
            Debug.Log4("Not Found MBCard.");
        }

        return -1;
    }

    /// <summary>
    /// Returns the exp from the current level to the next, taken from the definition's exp table.
    /// </summary>
    public int GetExpToNextLv()
    {
        MBCard objCard = GetCard();
        if(objCard != null)
        {
            MBDataExp objExp = objCard.GetExpData();
            if(objExp != null)
            {
                return objExp.GetExpToNext(m_nLevel);
            }
            else
            {
                Debug.Log4("Not Found MBDataLv.");
            }
        }
        else
        {
            Debug.Log4("Not Found MBCard.");
        }

        return -1;
    }

    public int GetExpCurentLv()
    {
        MBCard objCard = GetCard();
        if(objCard != null)
        {
            MBDataExp objExp = objCard.GetExpData();
            if(objExp != null)
            {
                return objExp.GetExp(m_nLevel);
            }
            else
            {
                Debug.Log4("Not Found MBDataLv.");
            }
        }
        else
        {
            Debug.Log4("Not Found MBCard.");
        }

        return -1;
    }

    /// <summary>
    /// Each material adds (grade + 1) cubed plus 20% of the exp its level needs; for example, grade
    /// 2 with a level exp of 500 gives 27 + 100 = 127. Throws if a material has no definition or
    /// exp table.
    /// </summary>
    public int GetGrowthUPExp(List<MBInfoCard> cards)
    {
        int exp = 0;
        foreach (MBInfoCard card in cards)
        {
            int gradeExp = (int)card.grade + 1;
            gradeExp = (int)Math.Pow(gradeExp, 3d);

            int curExp = card.GetCard().GetExpData().GetExp(card.m_nLevel);
            int specialExp = (int)(curExp * 0.2f);

            exp += (gradeExp + specialExp);
        }

        return exp;
    }

    /// <summary>
    /// Computes the same sum as GetGrowthUPExp, but doubles a material's share when the main card
    /// has a nation and the material has the same one; nationless materials get no bonus.
    /// </summary>
    public static int GetLevelUpExp(MBInfoCard main, List<MBInfoCard> cards) {
        int exp = 0;
        foreach (MBInfoCard card in cards) {
            int gradeExp = (int)card.grade + 1;
            gradeExp = (int)Math.Pow(gradeExp, 3d);

            int curExp = card.GetCard().GetExpData().GetExp(card.m_nLevel);
            int specialExp = (int)(curExp * 0.2f);

            int addedExp = (gradeExp + specialExp);
            if (main.nationCode != MB_NATION.NULL) {
                if (main.nationCode == card.nationCode) {
                    addedExp *= 2;
                }
            }

            exp += addedExp;
        }

        return exp;
    }

    /// <summary>
    /// Predicted outcome of feeding materials to a card: the final grade and level, the remaining
    /// exp and the progress within that level.
    /// </summary>
    public struct LevelAndGradeUpResult
    {
        public MB_CARD_GRADE grade;
        public int level;
        public int maxLevel;
        public int exp;
        public int levelExp;
        public int levelMaxExp;
        public int expType;

        /// <summary>
        /// Progress through the current level, clamped at 1; with levelMaxExp 0, a positive
        /// levelExp gives infinity, which clamps to 1.
        /// </summary>
        public float ExpScale{
            get {
                float value = (float)levelExp / (float)levelMaxExp;

                if (value > 1.0f) {
                    value = 1.0f;
                }

                return value;
            }
        }
        
        /// <summary>
        /// maxLevel holds m_nMaxLv, so the top zero-based level is maxLevel - 1.
        /// </summary>
        public bool IsMaxLevel {
            get {
                return level >= maxLevel - 1;
            }
        }

        public bool IsMaxGrade {
            get {
                return grade >= MBCard.s_OpenGradeMax - 1;
            }
        }
    }

    /// <summary>
    /// Adds the material exp to the main card's exp, then walks the grades. While the card is below
    /// the last open grade and the exp exceeds that grade's top-level exp, it subtracts that amount
    /// and moves up a grade; otherwise it resolves the level within the grade and stops. For
    /// example, 1500 exp against a grade 0 top of 1000 moves to grade 1 with 500 left, and
    /// GetLevel(500) then picks the level. Exp exactly at the threshold stays in the current grade.
    /// Null input returns a default result.
    /// </summary>
    public static LevelAndGradeUpResult GetLevelAndGradeUp(MBInfoCard main, List<MBInfoCard> cards) {
        if (main == null || cards == null) {
            return default(LevelAndGradeUpResult);
        }

        int exp = main.m_nExp + GetLevelUpExp(main, cards);
        LevelAndGradeUpResult info;
        info = new LevelAndGradeUpResult();
        info.grade = main.grade;
        info.level = main.m_nLevel;
        info.exp = exp;
        info.expType = main.GetCard().m_nExpType;

        // When the main card's grade already reaches s_OpenGradeMax, the loop is skipped: level
        // keeps the main card's level, and maxLevel and both level exp fields stay 0.
        while (info.grade < MBCard.s_OpenGradeMax) {
            MBDataExp expData = MBCard.GetExpData(info.expType, info.grade);

            if (info.grade < MBCard.s_OpenGradeMax - 1 && info.exp > expData.GetExp(expData.m_nMaxLv - 1)) {
                info.level = expData.m_nMaxLv - 1;
                info.exp -= expData.GetExp(expData.m_nMaxLv - 1);
                info.grade++;
            }
            else {
                info.level = expData.GetLevel(info.exp);
                info.maxLevel = expData.m_nMaxLv;
                info.levelExp = info.exp - expData.GetExp(info.level);
                info.levelMaxExp = expData.GetExpToNext(info.level);
                break;
            }
        }

        return info;
    }

    /// <summary>
    /// Each material costs (grade + 1) * 100 plus the building level-up factor times a truncated
    /// tenth of its exp. For example, grade 1, exp 250 and factor 3 give 200 + 75 = 275. The total
    /// is then adjusted by the day event and truncated to int.
    /// </summary>
    public int GetGrowthUPPrice(List<MBInfoCard> cards)
    {
        double totalPrice = 0;
        for(int i=0; i<cards.Count; ++i)
        {
            MBCard objCard = cards[i].GetCard();
            double buildingPrice = MBDesignData.GetBuildingLevelUp((int)objCard.m_eGrade);
            int curExp = (int)(cards[i].m_nExp * 0.1);
            int specialExp = (int)(buildingPrice * curExp);
            totalPrice += (((int)objCard.m_eGrade + 1) * 100) + specialExp;
        }
        
        totalPrice = MBDayEvent.CalcValue(MB_DAY_EVENT_ID.MENU_BD_AND_CR_LEVEL_MONEY, (int)totalPrice);
        return (int)totalPrice;
    }

    /// <summary>
    /// Only the first card counts: the grade-up cost applies when its grade equals this card's
    /// grade, otherwise the base is 0. The day event adjustment runs in both cases.
    /// </summary>
    public int GetEvolutionPrice(List<MBInfoCard> cards)
    {
        double totalPrice = 0;
        if(cards.Count >= 1)
        {
            // 1카드 기준
            // 대표 카드의 등급이 같은 등급이어야 함.
            if(this.grade == cards[0].grade)
            {
                totalPrice = MBDesignData.GetBuildingGradeUp((int)this.grade);
            }
        }

        totalPrice = MBDayEvent.CalcValue(MB_DAY_EVENT_ID.MENU_BD_AND_CR_GRADE_MONEY, (int)totalPrice);
        return (int)totalPrice;
    }

    /// <summary>
    /// Compounds the starting price by 10% for each reset in m_nInitNum, rounds down to a multiple
    /// of 10 and caps the result at the maximum; for example, 1000 with 3 resets gives 1331, which
    /// becomes 1330.
    /// </summary>
    public int GetSkillUpPriceNormal()
    {
        double totalPrice = 0;
        double priceStart = MBDesignData.buildingSkillUpPerGold;
        double priceMax = MBDesignData.buildingSkillUpPerGoldMax;
        totalPrice = priceStart;
        for(int i=0; i<this.m_nInitNum; ++i) {
            totalPrice = totalPrice + (totalPrice * 0.1);
        }
       
        totalPrice = totalPrice - (totalPrice % 10);
        totalPrice = Math.Min(totalPrice, priceMax);
        return (int)totalPrice;
    }

    public int GetSkillUpPricePremium()
    {
        return MBDesignData.buildingSkillUpPerLucky;
    }

    /// <summary>
    /// A card without a nation matches any nation code.
    /// </summary>
    public bool EqualsNation(MB_NATION nationCode) {
        if (this.nationCode == MB_NATION.NULL) {
            return true;
        }

        if (this.nationCode == nationCode) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// False for material cards and for a card already at both the last open grade and its top
    /// level.
    /// </summary>
    public bool CanLevelAndGradeUp() {
        if (GetCard().m_isMaterial) {
            return false;
        }

        if (grade == MBCard.s_OpenGradeMax - 1 && IsLevelMax() == true) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Uses the definition's m_nLvMax, whereas IsLevelMax uses the exp table's m_nMaxLv.
    /// </summary>
    public bool CanLevelUp()
    {
        if(GetCard().m_isMaterial) { return false; }

        if(m_nLevel < GetCard().m_nLvMax - 1) { return true; }
        return false;
    }

    /// <summary>
    /// Passing isMain as false skips the material check, so a material card can pass as the second
    /// card.
    /// </summary>
    public bool CanGradeUp(bool isMain = true) {
        if (isMain) {
            if (GetCard().m_isMaterial) {
                return false;
            }
        }

        if (m_nLevel < GetCard().m_nLvMax - 1) {
            return false;
        }
        
        if (MBCard.s_OpenGradeMax - 1 <= grade) {
            return false;
        }

       
        return true;
    }

    /// <summary>
    /// Both cards need the same grade, and each must be at its top level and below the last open
    /// grade; only this card must be non-material.
    /// </summary>
    public bool CanGradeUp(MBInfoCard sub) {
        if (sub == null) {
            return false;
        }

        if (this.grade != sub.grade) {
            return false;
        }

        if (CanGradeUp(true) == false) {
            return false;
        }

        if (sub.CanGradeUp(false) == false) {
            return false;
        }

        return true;
    }

    public bool CanSkillUp()
    {
        if(GetCard().m_isMaterial) { return false; }

        if(m_nSlotNum > 0)
        {
            return true;
        }
        return false;
    }

    public bool IsLevelMax() {
        return IsLevelMax(m_nLevel);
    }

    /// <summary>
    /// False when the definition is missing; otherwise compares the level with the top level of the
    /// definition's exp table.
    /// </summary>
    public bool IsLevelMax(int level) {
        if (GetCard() != null) {
            if (level >= this.GetCard().GetExpData().m_nMaxLv - 1) {
                return true;
            }
        }

        return false;
    }

    public bool IsMaxGrade() {
        if (this.grade >= MBCard.s_OpenGradeMax - 1) {
            return true;
        }

        return false;
    }

    public static int GetPartsNeedCount(MB_CARD_GRADE grade) {
        return MBDesignData.GetBuildingMaterialNeedCount((int)grade);
    }
}
