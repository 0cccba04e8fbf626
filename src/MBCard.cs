/*
 * Builds the card catalogue and its static lookup tables from two JSON sources, then answers
 * random-selection, experience, level and price queries over them. LoadData must run before any
 * query. It first builds description entries keyed by group id from the asset JSON. It then
 * creates each card from the data JSON, gives it its own copy of the matching description with a
 * nation looked up by nation code, and finally fills the level list and the experience table. Open
 * flags must be registered through SetCardOpen before LoadData, because SetData reads them while
 * each card is parsed.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MBCard
{
    public static MB_CARD_GRADE s_OpenGradeMax = MB_CARD_GRADE.MAX;
    public static MB_CARD_GRADE s_CharGradeMax = MB_CARD_GRADE.LV_6;
    /// <summary>
    /// Each card loaded by LoadData gets its own instance. The properties below return empty
    /// strings, 0 or null when it is unset.
    /// </summary>
    public MBCard.CardDesciption m_description;

    public int m_nId;
    public int m_descriptionID;
    public MB_CARD_GRADE m_eGrade;
    public MB_CARD_GRADE m_eStartGrade;
    public MB_CARD_GRADE m_eMaxGrade;    
    public MB_CARD_GRADE m_eBeforeGrade;
    public int m_nNationCode;
    public bool m_isOpen = true;
    public int m_nLvMax;
    public bool m_isMaterial;
    public int m_nBuildingType;
    public int m_nExpType;
    public int m_sorting;
    public FM_IMG_TYPE m_imgType;    
    public double m_dDefaultPrice;

    private MB_CARD_TYPE m_nCardType;

    /// <summary>
    /// Every card created by the last LoadData, in data JSON order. The random pickers and lookups
    /// below scan this list.
    /// </summary>
    public static List<MBCard> s_listCard = new List<MBCard>();
    /// <summary>
    /// Subset of s_listCard chosen in LoadData: open cards whose id modulo 100 is below 90 and
    /// whose description image type is 0.
    /// </summary>
    public static List<MBCard> s_listOpenCard = new List<MBCard>();
    public static List<MBDataLv> s_listLvData = new List<MBDataLv>();
    /// <summary>
    /// Keyed by experience type shifted left 16 bits plus the grade value; see GetExpData.
    /// </summary>
    public static Dictionary<int, MBDataExp> s_dicExpData = new Dictionary<int,MBDataExp>();
    public static Dictionary<int, MBCard.CardDesciption> s_dicDescription = new Dictionary<int, MBCard.CardDesciption>();
    /// <summary>
    /// Filled only by SetCardOpen and read by SetData, so it must be populated before LoadData for
    /// m_isOpen to be true.
    /// </summary>
    public static Dictionary<int, bool> s_dicIsOpen = new Dictionary<int, bool>();

    public string StrName
    {
        get
        {
            if (this.m_description == null)
            {
                return string.Empty;
            }
            return this.m_description.m_strName;
        }
    }

    public string StrInfo
    {
        get
        {
            if (this.m_description == null)
            {
                return string.Empty;
            }
            return this.m_description.m_strInfo;
        }
    }

    public string StrCardImgName
    {
        get
        {
            if (this.m_description == null)
            {
                return string.Empty;
            }
            return this.GetCardImgType(0);
        }
    }

    /// <summary>
    /// Returns the description's image type, or 0 with no description; it does not read m_nCardType
    /// or CardType.
    /// </summary>
    public int GetCardType()
    {
        if (this.m_description == null)
        {
            return 0;
        }
        return this.m_description.m_nImgType;
    }

    /// <summary>
    /// Requires m_description to be set. With image type 0 the stored image name is returned
    /// unchanged. Otherwise nChessman is appended as text, so name "card" with 2 gives "card2".
    /// </summary>
    public string GetCardImgType(int nChessman = 0)
    {
        string empty = string.Empty;
        if (this.m_description.m_nImgType == 0)
        {
            empty = this.m_description.m_strCardImgName;
        }
        else
        {
            object[] objArray = new object[] { this.m_description.m_strCardImgName, nChessman };
            empty = string.Concat(objArray);
        }
        return empty;
    }

    public MBNationData m_objNation
    {
        get
        {
            if (this.m_description == null)
            {
                return null;
            }
            return this.m_description.m_objNation;
        }
    }
    public MB_CARD_TYPE CardType
    {
        get
        {
            return this.m_nCardType;
        }
        set
        {
            this.m_nCardType = value;
        }
    }

    /// <summary>
    /// Collects non-material cards of the given grade and nation, then draws without replacement,
    /// removing each pick from the pool, so no card repeats. Fewer than num cards come back when
    /// fewer match, and none when none match. Every card must have a non-null nation.
    /// </summary>
    public static List<MBCard> GetRandomCards(int num, MB_CARD_GRADE grade, MB_NATION nationCode)
    {
        List<MBCard> list = new List<MBCard>();
        for (int i = 0; i < MBCard.s_listCard.Count; i++)
        {
            MBCard mBCard = MBCard.s_listCard[i];
            if (mBCard.m_eGrade == grade && !mBCard.m_isMaterial && nationCode == mBCard.m_objNation.m_eNation)
            {
                list.Add(mBCard);
            }
        }
        List<MBCard> list2 = new List<MBCard>();
        while (list.Count > 0 && list2.Count < num)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            list2.Add(list[index]);
            list.RemoveAt(index);
        }
        return list2;
    }

    /// <summary>
    /// Builds two shuffled pools holding every matching card, one for grade and one for grade + 1;
    /// isReverse swaps which grade each pool uses. Even positions take from the first pool and odd
    /// positions from the second, wrapping by modulo. With num 5, positions 0, 2 and 4 take
    /// first-pool cards 0, 1 and 2, and positions 1 and 3 take second-pool cards 0 and 1. A small
    /// pool repeats cards. An empty pool that is needed throws DivideByZeroException.
    /// </summary>
    public static List<MBCard> GetRandomCardsForGradeUp(int num, MB_CARD_GRADE grade, MB_NATION nationCode, bool isReverse = false)
    {
        List<MBCard> randomCards2;
        List<MBCard> randomCards1 = null;
        if (isReverse)
        {
            randomCards2 = MBCard.GetRandomCards(MBCard.s_listCard.Count, grade + 1, nationCode);
            randomCards1 = MBCard.GetRandomCards(MBCard.s_listCard.Count, grade, nationCode);
        }
        else
        {
            randomCards2 = MBCard.GetRandomCards(MBCard.s_listCard.Count, grade, nationCode);
            randomCards1 = MBCard.GetRandomCards(MBCard.s_listCard.Count, grade + 1, nationCode);
        }
        int num2 = 0;
        int num3 = 0;
        List<MBCard> list = new List<MBCard>(num);
        for (int i = 0; i < num; i++)
        {
            if (i % 2 == 0)
            {
                list.Add(randomCards2[num2++ % randomCards2.Count]);
            }
            else
            {
                list.Add(randomCards1[num3++ % randomCards1.Count]);
            }
        }
        return list;
    }

    /// <summary>
    /// Grade NULL and nation 0 act as wildcards, but the material flag must match exactly. Grade
    /// MAX returns null at once. When no card matches, Random.Range(0, 0) returns 0 and indexing
    /// the empty list throws ArgumentOutOfRangeException.
    /// </summary>
    public static MBCard GetRandomCard(MB_CARD_GRADE grade = MB_CARD_GRADE.NULL, bool isMaterialCard = false, MB_NATION nationCode = MB_NATION.NULL)
    {
        if (grade == MB_CARD_GRADE.MAX)
        {
            return null;
        }
        MBCard card = null;
        List<MBCard> card2 = new List<MBCard>();

        for (int i = 0; i < MBCard.s_listCard.Count; i++)
        {
            if (grade == MB_CARD_GRADE.NULL || grade == MBCard.s_listCard[i].m_eGrade)
            {
                if (nationCode == 0 || nationCode == MBCard.s_listCard[i].m_objNation.m_eNation)
                {
                    if (MBCard.s_listCard[i].m_isMaterial == isMaterialCard)
                    {
                        card2.Add(MBCard.s_listCard[i]);
                    }
                }
            }
        }
        card = card2[UnityEngine.Random.Range(0, card2.Count)];

        card2.Clear();

        return card;
    }

    /// <summary>
    /// Unlike the overload above, the nation is always compared, so MB_NATION.NULL matches only
    /// cards whose nation is NULL. Only grade NULL is treated as a wildcard. An empty match throws
    /// the same way as above.
    /// </summary>
    public static MBCard GetRandomCard( MB_NATION nationCode, MB_CARD_GRADE grade = MB_CARD_GRADE.NULL, bool isMaterialCard = false)
    {
        if(grade == MB_CARD_GRADE.MAX)
        {
            return null;
        }
        MBCard card = null;

        
        if (grade == MB_CARD_GRADE.NULL)
        {
            List<MBCard> card2 = new List<MBCard>();
            foreach (MBCard cardData in MBCard.s_listCard)
            {
                if (cardData.m_objNation.m_eNation == nationCode)
                {
                    if (cardData.m_isMaterial == isMaterialCard)
                    {
                        card2.Add(cardData);
                    }
                }
            }
            card = card2[UnityEngine.Random.Range(0, card2.Count)];

            card2.Clear();
        }
        else
        {
            List<MBCard> card2 = new List<MBCard>();
            for (int i = 0; i < MBCard.s_listCard.Count; i++)
            {
                if (MBCard.s_listCard[i].m_objNation.m_eNation == nationCode && MBCard.s_listCard[i].m_eGrade == grade)
                {
                    if (MBCard.s_listCard[i].m_isMaterial == isMaterialCard)
                    {
                        card2.Add(MBCard.s_listCard[i]);
                    }
                }
            }
            card = card2[UnityEngine.Random.Range(0, card2.Count)];

            card2.Clear();
        }

        return card;
    }

    /// <summary>
    /// Prefixes "66" to the id text and parses it, so "5" becomes 665. It returns true when any
    /// card has that building type and image type colorNotUse. A string that fails to parse, such
    /// as non-digits or an int overflow, returns false.
    /// </summary>
    public static bool IsSpecialCard(string strId)
    {
        bool isSpecial = false;

        string buildingType = string.Format("66{0}", strId);
        int nCardId = 0;
        if (int.TryParse(buildingType, out nCardId))
        {
            for (int i = 0; i < s_listCard.Count; i++)
            {
                if (s_listCard[i].m_nBuildingType == nCardId && s_listCard[i].m_imgType == FM_IMG_TYPE.colorNotUse)
                {
                    isSpecial = true;
                    return isSpecial;
                }
            }
            return isSpecial;
        }

        return isSpecial;       
    }

    /// <summary>
    /// Returns the name from the first card whose nation matches, or an empty string when none
    /// does.
    /// </summary>
    public static string GetNationNameByCode(MB_NATION _eCode )
    {
        for ( int i = 0; i < MBCard.s_listCard.Count; ++i )
        {
            if ( _eCode == MBCard.s_listCard[i].m_objNation.m_eNation )
            {
                return MBCard.s_listCard[i].m_objNation.m_strName;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Linear scan of s_listCard. A miss logs an error and returns null.
    /// </summary>
    public static MBCard GetCardById(int nId)
    {
        for (int i = 0; i < MBCard.s_listCard.Count; ++i)
        {
            if (MBCard.s_listCard[i].m_nId == nId)
            {
                return MBCard.s_listCard[i];
            }
        }
        Debug.LogError(string.Format("### Not Found Card ID:{0}", nId));
        return null;
    }

    /// <summary>
    /// Compares description names and returns the first match. A miss returns null without logging.
    /// </summary>
    public static MBCard GetCardByName(string strName)
    {
        for (int i = 0; i < MBCard.s_listCard.Count; ++i)
        {
            if (MBCard.s_listCard[i].StrName == strName)
            {
                return MBCard.s_listCard[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same key scheme as LoadData but with the maximum grade. Experience type 3 and grade
    /// 2 give 3 &lt;&lt; 16 + 2 = 196610. A missing key returns null.
    /// </summary>
    public MBDataExp GetExpMaxData()
    {

        int nKey = this.m_nExpType;
        nKey = nKey << 16;
        nKey += (int)this.m_eMaxGrade;
        if (MBCard.s_dicExpData.ContainsKey(nKey))
        {
            return MBCard.s_dicExpData[nKey];
        }
        return null;
    }

    public MBDataExp GetExpData()
    {

        int nKey = this.m_nExpType;
        nKey = nKey << 16;
        nKey += (int)this.m_eGrade;
        if (MBCard.s_dicExpData.ContainsKey(nKey))
        {
            return MBCard.s_dicExpData[nKey];
        }
        return null;
    }

    /// <summary>
    /// Returns the first level entry with this card's grade, or null.
    /// </summary>
    public MBDataLv GetLVData()
    {        
        for ( int i = 0; i < s_listLvData.Count; ++i)
        {
            MBDataLv objData = s_listLvData[i];
            if (objData.m_eGrade == this.m_eGrade)
            {
                return objData;
            }
        }
        return null;
    }

    public static MBDataExp GetExpData(int expType, MB_CARD_GRADE grade)
    {
        int nKey = expType;
        nKey = nKey << 16;
        nKey += (int)grade;
        if (s_dicExpData.ContainsKey( nKey ) )
        {
            return s_dicExpData[nKey];
        }
        return null;
    }

    public static MBDataLv GetLVData( MB_CARD_GRADE grade)
    {
        foreach (MBDataLv cloData in s_listLvData)
        {
            if (cloData.m_eGrade == grade)
            {
                return cloData;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns false for any id never passed to SetCardOpen.
    /// </summary>
    public static bool CheckOpenCard(int nId)
    {
        if (s_dicIsOpen != null)
        {
            if (s_dicIsOpen.ContainsKey(nId))
            {
                return s_dicIsOpen[nId];
            }
        }
        return false;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException if the id is already registered.
    /// </summary>
    public static void SetCardOpen(int nId, bool bIsOpen)
    {
        s_dicIsOpen.Add(nId, bIsOpen);
    }

    /// <summary>
    /// Rebuilds every static table in a fixed order. Descriptions come first because cards copy
    /// from them. The level list is sorted last because the price methods index it by grade.
    /// </summary>
    public static void LoadData(JSONNode jsonAsset, JSONNode jsonData)
    {
        JSONArray arrBdCardList = jsonAsset["bdcardlist"].AsArray;

        if (s_dicDescription != null)
        {
            s_dicDescription.Clear();
        }
        else
        {
            s_dicDescription = new Dictionary<int, MBCard.CardDesciption>();
        }

        for (int i = 0; i < arrBdCardList.Count; i++)
        {
            JSONClass jsonCard = arrBdCardList[i].AsObject;

            int nGroup = jsonCard["group_id"].AsInt;

            // Entries sharing a group_id overwrite the earlier description's fields, so the last
            // entry of a group wins.
            if (s_dicDescription.ContainsKey(nGroup))
            {
                s_dicDescription[nGroup].SetData(jsonCard);
            }
            else
            {
                MBCard.CardDesciption data = new MBCard.CardDesciption();
                data.SetData(jsonCard);
                s_dicDescription.Add(nGroup, data);
            }
        }


        if (s_listCard != null)
        {
            s_listCard.Clear();
        }
        else
        {
            s_listCard = new List<MBCard>();
        }

        if (s_listOpenCard != null)
        {
            s_listOpenCard.Clear();
        }

        JSONArray arrCardData = jsonData["bdcardlist"].AsArray;
        for (int i = 0; i < arrCardData.Count; i++)
        {
            int id = arrCardData[i]["id"].AsInt;
            int millid = arrCardData[i]["nation_code"].AsInt;

            MBCard data = null;
            if (data == null)
            {
                data = new MBCard();
                data.SetData(arrCardData[i]);

                // Copies the shared description field by field into a new object, because each
                // card carries its own nation from GetNationData.
                if (s_dicDescription.ContainsKey(data.m_descriptionID))
                {
                    data.m_description = new MBCard.CardDesciption();
                    data.m_description.m_nGroupId = s_dicDescription[data.m_descriptionID].m_nGroupId;
                    data.m_description.m_nImgType = s_dicDescription[data.m_descriptionID].m_nImgType;
                    data.m_description.m_objNation = MBNationData.GetNationData(millid);
                    data.m_description.m_strCardImgName = s_dicDescription[data.m_descriptionID].m_strCardImgName;
                    data.m_description.m_strInfo = s_dicDescription[data.m_descriptionID].m_strInfo;
                    data.m_description.m_strName = s_dicDescription[data.m_descriptionID].m_strName;
                }
                else
                {
                    // Cards without a description still get an empty one with a new nation object.
                    // Code that reads m_objNation.m_eNation then gets a default nation instead of
                    // a null reference.
                    data.m_description = new MBCard.CardDesciption();
                    data.m_description.m_objNation = new MBNationData();
                }

                s_listCard.Add(data);

                // Id 1205 gives 5 and qualifies; id 1295 gives 95 and is left out.
                if (data.m_isOpen && (data.m_nId % 100) < 90 && data.m_description.m_nImgType == 0)
                {
                    s_listOpenCard.Add(data);
                }
            }
            else
            {
                data.SetData(arrCardData[i]);
            }
        }


        if (s_listLvData != null)
        {
            s_listLvData.Clear();
        }

        JSONArray arrLvData = jsonData["bdcard_grade_info"].AsArray;
        // After the clear above, each entry is appended in JSON order.
        for (int i = 0; i < arrLvData.Count; i++)
        {
            if (s_listLvData.Count <= i)
            {
                MBDataLv data = new MBDataLv(arrLvData[i]);
                s_listLvData.Add(data);
            }
        }

        if (s_dicExpData != null)
        {
            s_dicExpData.Clear();
        }
        JSONArray arrExpData = jsonData["bdexp_type"].AsArray;
        for (int i = 0; i < arrExpData.Count; i++)
        {
            MBDataExp data = new MBDataExp(arrExpData[i]);

            int nKey = data.m_nType;
            nKey = nKey << 16;
            nKey += (int)data.m_eGrade;
            // A duplicate key keeps the first entry read.
            if (s_dicExpData.ContainsKey(nKey) == false)
            {                
                s_dicExpData.Add(nKey, data);
            }
        }

        // GetPrice and GetLevelGardeValue use the grade's numeric value as an index into this
        // list, so they rely on this ordering.
        s_listLvData.Sort( (obj_1,obj_2)=> {
            return obj_1.m_eGrade.CompareTo( obj_2.m_eGrade);
        });
    }

    /// <summary>
    /// A level past m_nLvMax moves to the next grade at level 0. With m_nLvMax 10, grade 1 and lv
    /// 11, the lookup uses grade 2, level 0. The result is curPrice plus the step for that grade
    /// and level. Image type 0 reads the normal price table, and any other type reads the special
    /// one. An out-of-range grade or level returns 0, not curPrice.
    /// </summary>
    public double GetPrice(double curPrice, int grade, int lv, FM_IMG_TYPE imgType)
    {
        if (lv > m_nLvMax)
        {
            grade++;
            lv = 0;
        }

        if (imgType == 0)
        {
            if (grade >= s_listLvData.Count)
            {
                return 0;
            }

            if (lv >= s_listLvData[grade].m_listPrice.Count)
            {
                return 0;
            }

            return curPrice + s_listLvData[grade].m_listPrice[lv];
        }
        else
        {
            if (grade >= s_listLvData.Count)
            {
                return 0;
            }

            if (lv >= s_listLvData[grade].m_listPrice.Count)
            {
                return 0;
            }

            return curPrice + s_listLvData[grade].m_listSpeicalPrice[lv];
        }
    }

    /// <summary>
    /// Returns 0 for a grade past the list or a negative or out-of-range level. Otherwise it
    /// returns the price step at that level.
    /// </summary>
    public static double GetLevelGardeValue(MB_CARD_GRADE emGrade, int nLevel)
    {
        int nGrade = (int)emGrade;

        if (nGrade >= s_listLvData.Count)
        {
            return 0;
        }

        if (nLevel < 0)
        {
            return 0;
        }

        if (nLevel >= s_listLvData[nGrade].m_listPrice.Count)
        {
            return 0;
        }

        return s_listLvData[nGrade].m_listPrice[nLevel];
    }

    /// <summary>
    /// Returns the grade of the first entry whose inclusive base-price range holds the price, or
    /// NULL when none does.
    /// </summary>
    public static MB_CARD_GRADE GetGradeByPrice(int price)
    {        
        for( int i = 0; i < s_listLvData.Count; ++i)
        {
            if( s_listLvData[i].m_basePriceMin <= price && price <= s_listLvData[i].m_basePriceMax )
            {
                return s_listLvData[i].m_eGrade;
            }
        }
        return MB_CARD_GRADE.NULL;
    }

    /// <summary>
    /// Requires other.m_description to be set. It gives this card a new description and a new
    /// nation object, then copies into them. m_objNation reads the new description, so Set fills
    /// the fresh nation and not the other card's.
    /// </summary>
    public void SetData(MBCard other)
    {
        m_nId = other.m_nId;
        m_descriptionID = other.m_descriptionID;
        m_eGrade = other.m_eGrade;
        m_nLvMax = other.m_nLvMax;
        m_isOpen = other.m_isOpen;
        m_isMaterial = other.m_isMaterial;
        m_eStartGrade = other.m_eStartGrade;
        m_eMaxGrade = other.m_eMaxGrade;
        m_nNationCode = other.m_nNationCode;
        m_dDefaultPrice = other.m_dDefaultPrice;
        m_nBuildingType = other.m_nBuildingType;
        m_nExpType = other.m_nExpType;
        m_sorting = other.m_sorting;
        m_imgType = other.m_imgType;

        m_description = new CardDesciption();
        m_description.m_nGroupId = other.m_description.m_nGroupId;
        m_description.m_nImgType = other.m_description.m_nImgType;
        m_description.m_objNation = new MBNationData();
        m_objNation.Set(other.m_description.m_objNation);
        m_description.m_strCardImgName = other.m_description.m_strCardImgName;
        m_description.m_strInfo = other.m_description.m_strInfo;
        m_description.m_strName = other.m_description.m_strName;
    }

    /// <summary>
    /// LoadData keeps one per group id, keyed in s_dicDescription, and each card gets a
    /// field-by-field copy.
    /// </summary>
    public class CardDesciption
    {
        public int m_nGroupId;
        public int m_nImgType;
        public string m_strName;
        public string m_strInfo;
        public string m_strCardImgName;
        public MBNationData m_objNation;

        /// <summary>
        /// The nation is not read here; LoadData assigns it per card from the card's nation code.
        /// </summary>
        public void SetData(JSONNode jsonData)
        {
            m_nGroupId = jsonData["group_id"].AsInt;
            m_strName = jsonData["name"];
            m_strInfo = jsonData["text_info"];
            m_nImgType = jsonData["imgtype"].AsInt;
            m_strCardImgName = jsonData["img"];
        }
    }

    public void SetData(JSONNode jsonData)
    {
        m_nId = jsonData["id"].AsInt;
        m_descriptionID = jsonData["card_group"].AsInt;
        // JSON grades start at 1 and the enum at 0, so "grade": 3 gives enum value 2. The start
        // and max grades below are shifted the same way.
        m_eGrade = (MB_CARD_GRADE)jsonData["grade"].AsInt - 1;
        m_nLvMax = jsonData["max_level"].AsInt;
        // False unless SetCardOpen registered this id as open.
        m_isOpen = MBCard.CheckOpenCard(m_nId);
        // When the key is absent, the flag keeps its current value, which is false for a new card.
        if (jsonData["material"] != null)
        {
            m_isMaterial = jsonData["material"].AsInt == 1;
        }
        m_eStartGrade = (MB_CARD_GRADE)jsonData["start_grade"].AsInt - 1;
        m_eMaxGrade = (MB_CARD_GRADE)jsonData["max_grade"].AsInt - 1;
        m_nNationCode = jsonData["nation_code"].AsInt;
        m_dDefaultPrice = jsonData["price"].AsDouble;
        m_nBuildingType = jsonData["mini"].AsInt;
        m_nExpType = jsonData["exp_type"].AsInt;
        m_sorting = jsonData["sort"].AsInt;
        m_imgType = (FM_IMG_TYPE)jsonData["img_type"].AsInt;
    }
}
