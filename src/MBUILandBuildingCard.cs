/*
 * Displays one building slot of a land card in one of three states: empty, holding a card that
 * matches the land's nation, or holding one that doesn't. SetBuildingCard stores the card, then
 * toggles the state objects, grade labels and max-level markers. hasCard and isMatchedNation read
 * the stored card. Setting cardInfo changes that card without redrawing.
 */
using UnityEngine;

/// <summary>
/// Land 화면에서 쓰는 건물 카드.
/// </summary>
public class MBUILandBuildingCard : MonoBehaviour
{
    #region PUBLIC_MEMBER_VARIABLES
    public UILabel uiMatchedGradeLabel;
    public UILabel uiUnmatchedGradeLabel;
    public GameObject matchedGameObject;
    public GameObject unmatchedGameObject;
    public GameObject emptyGameObject;

    public GameObject maxLevelEffectObject;
    public GameObject matchedMaxLevelObject;
    public GameObject unmatchedMaxLevelObject;
    #endregion PUBLIC_MEMBER_VARIABLES

    #region PRIVATE_MEMBER_VARIABLES

    /// <summary>
    /// null means an empty slot, and every property reads from this field.
    /// </summary>
    private MBInfoCard _cardInfo = null;
    #endregion PRIVATE_MEMBER_VARIABLES

    #region PUBLIC_MEMBER_FUNCTION

    /// <summary>
    /// 국적 매칭 여부.
    /// </summary>
    public bool isMatchedNation
    {
        get { return _cardInfo == null ? false : _cardInfo.isMatchedNation; }
    }

    /// <summary>
    /// 카드 보유 여부.
    /// </summary>
    public bool hasCard
    {
        get { return _cardInfo == null ? false : true; }
    }

    public MBInfoCard cardInfo
    { get { return _cardInfo; } set { _cardInfo = value; } }

    /// <summary>
    /// Any index outside the inventory, negative ones included, gives an empty slot.
    /// </summary>
    public void SetBuildingCard(int inventoryIndex)
    {
        if (0 <= inventoryIndex && inventoryIndex < MBUserInfo.Instance.listCard.Count)
        {
            SetBuildingCard(MBUserInfo.Instance.listCard[inventoryIndex]);
        }
        else
        {
            SetBuildingCard(null);
        }
    }

    public void SetBuildingCard(MBInfoCard info)
    {
        _cardInfo = info;

        // Empty state: only the empty object shows, and both max-level markers and the effect are
        // hidden.
        if( info == null )
        {
            emptyGameObject.SetActive(true);
            matchedGameObject.SetActive(false);
            unmatchedGameObject.SetActive(false);

            matchedMaxLevelObject.SetActive( false );
            unmatchedMaxLevelObject.SetActive( false );

            if( maxLevelEffectObject != null )
                maxLevelEffectObject.SetActive( false );

            return;
        }

        if (info.isMatchedNation)
        {
            emptyGameObject.SetActive(false);
            matchedGameObject.SetActive(true);
            unmatchedGameObject.SetActive(false);

            // Grade is shown one-based, so grade value 0 displays as "1". Both labels get the
            // text, but only the label for the current state is recolored.
            uiMatchedGradeLabel.text = ((int)info.grade + 1).ToString();
            uiUnmatchedGradeLabel.text = ((int)info.grade + 1).ToString();

            uiMatchedGradeLabel.color = MBGlobal.Instance().config.configBuilding.GetColorGradeText(info.grade);
            uiMatchedGradeLabel.effectColor = MBGlobal.Instance().config.configBuilding.GetColorGradeTextShadow(info.grade);

            UISprite sprite = matchedGameObject.GetComponent<UISprite>();
            if (sprite != null)
            {
                // The matched sprite is reset to a fixed name on each draw.
                sprite.spriteName = "Card_S01_Matching_1";
            }
        }
        else
        {
            emptyGameObject.SetActive(false);
            matchedGameObject.SetActive(false);
            unmatchedGameObject.SetActive(true);
            uiMatchedGradeLabel.text = ((int)info.grade + 1).ToString();
            uiUnmatchedGradeLabel.text = ((int)info.grade + 1).ToString();
            uiUnmatchedGradeLabel.color = MBGlobal.Instance().config.configBuilding.GetColorGradeTextUnmatched(info.grade);
            uiUnmatchedGradeLabel.effectColor = MBGlobal.Instance().config.configBuilding.GetColorGradeTextShadowUnmatched(info.grade);
        }
        
        // In both states, every max-level marker follows IsLevelMax regardless of matching, and
        // each marker is optional.
        if( matchedMaxLevelObject != null )
        {
            matchedMaxLevelObject.SetActive(info.IsLevelMax());
        }
    
        if( unmatchedMaxLevelObject != null )
        {
            unmatchedMaxLevelObject.SetActive(info.IsLevelMax());
        }

        if (maxLevelEffectObject != null)
        {
            maxLevelEffectObject.SetActive(info.IsLevelMax());
        }
    }



    #endregion PUBLIC_MEMBER_FUNCTION
}
