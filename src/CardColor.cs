using UnityEngine;

/// <summary>
/// Card 등급에 따른 색 값을 모아둔 클래스
/// </summary>
public class CardColor : MonoBehaviour 
{
    /// <summary>
    /// 카드 등급별 프레임 스프라이트 이름
    /// </summary>
    [SerializeField]
    string[] mainFrameName = new string[10];
    
    /// <summary>
    /// 카드 등급별 메달 스프라이트 이름
    /// </summary>
    [SerializeField]
    string[] medalName = new string[10];
    
    /// <summary>
    /// 카드 등급별 프레임 모퉁이 색상
    /// </summary>
    [SerializeField]
    Color32[] frameCornerColor = new Color32[10];
    
    /// <summary>
    /// 카드 등급별 가격 백그라운드 색상
    /// </summary>
    [SerializeField]
    Color32[] priceBGColor = new Color32[10];
    
    /// <summary>
    /// 카드 등급별 등급 그림자 색상
    /// </summary>
    [SerializeField]
    Color32[] gradeShadowColor = new Color32[10];
    
    /// <summary>
    /// 카드 등급별 프레임 무늬 색상
    /// </summary>
    [SerializeField]
    Color32[] pattenColor = new Color32[10];

    /// <summary>
    /// Card 등급에 따른 프레임 이름을 검색한다.
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public string GetMainFrameNameByGrade(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_1:
            case MB_CARD_GRADE.LV_2:
            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4:
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6:
                // The enum arithmetic happens before the cast, so the index is the grade's
                // underlying value plus one. The serialized array must be longer than that index,
                // or this throws IndexOutOfRangeException.
                return mainFrameName[(int)(grade + 1)];
        }

        // Every grade outside LV_1 to LV_6 shares slot 0, so that entry must be filled in the
        // inspector too.
        return mainFrameName[0];
    }
    
    /// <summary>
    /// Card 등급에 따른 메달 이름을 검색한다.
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public string GetMedalNameByGrade(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_1:
            case MB_CARD_GRADE.LV_2:
            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4:
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6:
                // This uses the same mapping as GetMainFrameNameByGrade. All six arrays are
                // indexed alike, so their entries must line up per grade.
                return medalName[(int)(grade + 1)];
        }

        return medalName[0];
    }
    
    /// <summary>
    /// Card 등급에 따른 프레임 모퉁이 색상을 검색한다.
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public Color32 GetFrameCornerColorByGrade(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_1:
            case MB_CARD_GRADE.LV_2:
            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4:
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6:
                // This is indexed like the other five arrays, with slot 0 as the fallback.
                return frameCornerColor[(int)(grade + 1)];
        }

        return frameCornerColor[0];
    }
    
    /// <summary>
    /// Card 등급에 따른 가격 백그라운드 색상을 검색한다.
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public Color32 GetPriceBGColorByGrade(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_1:
            case MB_CARD_GRADE.LV_2:
            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4:
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6:
                // This is indexed like the other five arrays, with slot 0 as the fallback.
                return priceBGColor[(int)(grade + 1)];
        }

        return priceBGColor[0];
    }
    
    /// <summary>
    /// Card 등급에 따른 등급 그림자 색상을 검색한다.
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public Color32 GetGradeShadowColorByGrade(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_1:
            case MB_CARD_GRADE.LV_2:
            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4:
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6:
                // This is indexed like the other five arrays, with slot 0 as the fallback.
                return gradeShadowColor[(int)(grade + 1)];
        }

        return gradeShadowColor[0];
    }
    
    /// <summary>
    /// Card 등급에 따른 프레임 무늬 색상을 검색한다.
    /// </summary>
    /// <param name="grade"></param>
    /// <returns></returns>
    public Color32 GetPattenColor(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_1:
            case MB_CARD_GRADE.LV_2:
            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4:
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6:
                // This is indexed like the other five arrays, with slot 0 as the fallback.
                return pattenColor[(int)(grade + 1)];
        }

        return pattenColor[0];
    }
}
