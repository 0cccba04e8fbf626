/*
 * Fills the detail panel for one collection entry: name, type, acquisition text, the effect at
 * maximum level, an icon with owned or equipped status, and optional line-type and deck-limit
 * rows. The icon is loaded from a prefab on the first call and reused afterwards.
 */
using UnityEngine;

public class FMNationSkillCollectionViewControl : MonoBehaviour
{
    public UILabel Name;
    public UILabel TypeTitle;
    public UILabel AcquisitionTitle;
    public UILabel MaxGuideTitle;
    public UILabel Type;
    public UILabel Acquisition;
    public UILabel MaxGuide;
    public UILabel LineType;
    public UILabel EquipLimit;
    public GameObject LineTypeObj;
    public GameObject EquipLimitObj;

    FMShopSkillListItem m_selectSkillItem;

    public void InitSkillView(FMNationSkillDesignData _designData, FMNationSkillServerData _serverData)
    {
        SetString();

        Name.text = _designData.name;
        Type.text = _designData.skill_type_name;
        Acquisition.text = _designData.description_2;
        // The guide shows the percentage at the design's max_level for this entry's grade, placed
        // into the description's format placeholder.
        int max = MBDesignData.GetSkillActivePctData(_designData.skill_variety, _serverData.grade, _designData.max_level);
        MaxGuide.text = string.Format(_designData.description, max);

        if(m_selectSkillItem != null)
        {
            m_selectSkillItem.SetData(FMShopSkillListItem.eViewType.ViewType_Normal, _serverData);
        }
        else
        {
            // Placed 220 units below the panel's origin at unit scale.
            FMShopSkillListItem skillItem = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_POPUP_PATH + "SkillIcon", gameObject).GetComponent<FMShopSkillListItem>();
            skillItem.transform.localPosition = new Vector3(0f, -220f);
            skillItem.transform.localScale = Vector3.one;
            skillItem.SetData(FMShopSkillListItem.eViewType.ViewType_Normal, _serverData);
            m_selectSkillItem = skillItem;
        }

        bool bHave = MBUserInfo.Instance.HasSkill(_serverData.id, _serverData.grade);
        bool bEquip = MBUserInfo.Instance.IsEquipSkill(_serverData.id, _serverData.grade);

        // Uses the same status rule as the list: shown when owned or equipped, with equipped
        // taking the yellow use text.
        m_selectSkillItem.CollectionStatObj.SetActive(bHave || bEquip == true);
        if (m_selectSkillItem.CollectionStatObj.activeSelf == true)
        {
            m_selectSkillItem.CollectionDesc.color = bEquip ? MBUtil.ColorBy256(255, 226, 32, 255) : Color.white;
            m_selectSkillItem.CollectionDesc.text = bEquip ? MBText.menu_skill_use : MBText.menu_skill_have; 
        }

        // A description_6 of "0" means there is no line type, so the row is hidden.
        LineTypeObj.SetActive(_designData.description_6.Equals("0") == false);
        if(LineTypeObj.activeSelf == true)
        {
            LineType.text = _designData.description_6;
        }

        // The limit row appears only for a positive deck_limit, which is formatted into the limit
        // text.
        EquipLimitObj.SetActive(_designData.deck_limit > 0);
        if(EquipLimitObj.activeSelf == true)
        {
            EquipLimit.text = string.Format(MBText.menu_landmark_skill_limit, _designData.deck_limit);
        }
    }

    private void SetString()
    {
        TypeTitle.text = MBText.menu_skill_popup_guidebook_type;
        AcquisitionTitle.text = MBText.menu_skill_popup_guidebook_get;
        MaxGuideTitle.text = MBText.menu_skill_popup_guidebook_max;
    }
}
