/*
 * Fills a character icon from an MBInfoCharacterData: background colour, frame, thumbnail, flag,
 * level label and grade badge, chosen from the character's grade and nation. The stored info also
 * backs ID, which gives -1 while no info is set.
 */
using UnityEngine;

public class MBCharacterIcon : MonoBehaviour
{
    [SerializeField] UISprite m_bg;
    [SerializeField] UISprite m_img;
    [SerializeField] UISprite m_frame;

    [SerializeField] UISprite m_gradeBG;
    [SerializeField] UILabel m_labelGrade;
    [SerializeField] UISprite m_flag;               //국기

    [SerializeField] UILabel m_labelLv;

    [SerializeField] GameObject m_closeBT;

    public GameObject Flag { get { return m_flag.gameObject; } }

    private MBInfoCharacterData m_characterCardInfo = null;
    public long ID
    {
        get
        {
            if (m_characterCardInfo != null)
                return m_characterCardInfo.m_i64InvenId;
            else
                return -1;
        }
    }
    public void SetCardCharacterNew(MBInfoCharacterData characterCardInfo, float scale = 1f)
    {
        // The info is stored and the scale applied before the null checks, so a null argument
        // still sets ID to -1 and rescales the icon, but leaves its visuals and active state as
        // they were.
        m_characterCardInfo = characterCardInfo;

        transform.localScale = Vector3.one * scale;

        if (characterCardInfo == null)
            return;

        gameObject.SetActive(true);

        MBCharacterData characterData = characterCardInfo.GetCharacterData();

        // On this return the object is already active, but its sprites and labels keep whatever
        // they showed before.
        if (characterData == null)
            return;

        m_bg.color = MBUtil.GetCharBg1ColorByIdx(characterData.m_eGrade);
        m_frame.spriteName = string.Format("cha_border_{0}", MBUtil.GetUserColorName(characterData.m_eGrade));
        m_img.spriteName = characterData.m_strThumbFile;
        m_flag.spriteName = string.Format("{0}", MBNationData.GetNationSpriteName(characterCardInfo.m_eNation));

        // The level label is optional; all other serialized UI fields are used without a null
        // check.
        if (m_labelLv != null)
        {
            if (characterCardInfo.IsLevelMax)
            {
                m_labelLv.text = "MAX";
                m_labelLv.applyGradient = true;
                m_labelLv.gradientBottom = MBConstUI.characterMaxLevelLabel_gradientBottom;
                m_labelLv.gradientTop = MBConstUI.characterMaxLevelLabel_gradientTop;
            }
            else
            {
                // The stored level is shown plus one, so m_nLevel 0 reads "Lv.1".
                m_labelLv.text = string.Format("Lv.{0}", characterCardInfo.m_nLevel + 1);
                // Turning the gradient off and setting a plain colour undoes a MAX look left from
                // an earlier call on the same icon.
                m_labelLv.applyGradient = false;
                m_labelLv.color = MBConstUI.characterLevelLabel_color;
            }
        }

        m_gradeBG.spriteName = string.Format("cha_grade_{0}", MBUtil.GetUserColorName(characterData.m_eGrade));
        MBNGUIUtil.SetLabelText(m_labelGrade, characterCardInfo.GetCharacterData().gradeString);
        MBNGUIUtil.SetOutlineColor(m_labelGrade, MBUtil.GetCharGradeColor(characterData.m_eGrade));
    }

    /// <summary>
    /// The close button is optional; nothing happens when it is not assigned.
    /// </summary>
    public void CloseBT(bool onoff)
    {
        if (m_closeBT != null)
        {
            m_closeBT.SetActive(onoff);
        }
    }
}
