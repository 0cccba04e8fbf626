/*
 * Sets up a card shown in the roulette. SetCard hands the base setup to the MBCardFrame2 on the
 * same object and caches it. It then loads the building or character image for a chessman and
 * adjusts price, grade, level and multi-tag widgets. SetBackImg and BuffEffect use that cached
 * component, so SetCard must run first. BuffEffect plays a move animation and sound, sets the buff
 * flag after a delay, and keeps one spawned effect in m_buffEff, which is destroyed on replay or
 * when the object is disabled.
 */
using UnityEngine;

public class MBRouletteFrame : MonoBehaviour
{
    private MBCardFrame2 m_frameComponent;
    /// <summary>
    /// At most one buff effect exists per frame.
    /// </summary>
    private GameObject m_buffEff = null;

    private MBRouletteFrame()
    {
    }

    /// <summary>
    /// MBInfoCard를 넘겨줘야함. 
    /// </summary>
    public void SetCard(MBInfoCard infoCard, int depth = 20, bool showExp = false, MB_CardFrame_Type cardType = MB_CardFrame_Type.NULL, double dPrice = 0, MB_CHESSMAN e_order = MB_CHESSMAN.NULL, bool levelVisible = false, bool isGray = false)
    {
        m_frameComponent = gameObject.GetComponent<MBCardFrame2>();

		m_frameComponent.SetCard(infoCard, depth, showExp);

        // Stays 0 when no order is given and no current chessman exists.
        int imgNo = 0;
        if (e_order == MB_CHESSMAN.NULL)
        {

            if (MBGamePlayManager.Instance().GetCurrentChessMan() != null)
            {
                imgNo = MBUtil.GetBuildingImageNumFromChessman(MBChessManManager.Instance().GetChessManByOrder(MBGamePlayManager.Instance().GetCurrentChessMan().e_Order));
            }
        }
        else
        {
            imgNo = MBUtil.GetBuildingImageNumFromChessman(MBChessManManager.Instance().GetChessManByOrder(e_order));
        }

        // 건물 캐릭터 카드인경우
        if (infoCard.GetCard().GetCardType() == 0)
        {
            MBUtil.LoadCardImgTextureBundleOrPath(m_frameComponent.m_texBuilding, infoCard.GetCard().GetCardImgType(imgNo)
              , MBResConst.sprites_building);
        }
        else    // 캐릭터만 있는 카드인경우
        {
            imgNo = isGray ? 0 : imgNo;
            MBUtil.LoadCardImgTextureBundleOrPath(m_frameComponent.m_texBuilding, infoCard.GetCard().GetCardImgType(imgNo)
            , string.Format(MBResConst.sprites_player, imgNo));
        }

        // Land cards lose their root panel and the root's Rigidbody.
        if (cardType == MB_CardFrame_Type.LAND_CARD && m_frameComponent.RootPanel != null)
        {
            Destroy(m_frameComponent.RootPanel);
            Destroy(m_frameComponent.m_root.GetComponent<Rigidbody>());
        }

        // A land card shows its price even when it is 0; other cards only when it is non-zero.
        if (dPrice != 0 || cardType == MB_CardFrame_Type.LAND_CARD)
            m_frameComponent.m_lbPrice.text = MBUtil.GetMoneyStringTwoLayer(dPrice);

        bool b = MBUtil.IsDefaultBuilding(infoCard.m_objCard);

        // Grade widgets appear only for colorUse images that are not default buildings.
        if (infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorUse)
        {
            m_frameComponent.m_lbGrade.enabled = !b;
            m_frameComponent.m_lbShadowGrade.enabled = !b;
            m_frameComponent.m_sprGrade.enabled = !b;
        }
        else
        {
            m_frameComponent.m_lbGrade.enabled = false;
            m_frameComponent.m_lbShadowGrade.enabled = false;
            m_frameComponent.m_sprGrade.enabled = false;
        }

        if (m_frameComponent.m_objBuff != null)
            m_frameComponent.m_objBuff.gameObject.SetActive(false);

        m_frameComponent.m_lbLevel.gameObject.SetActive(levelVisible);
        // Visible levels sit left-pivoted at x -360; hidden ones are reset to the origin with a
        // right pivot.
        m_frameComponent.m_lbLevel.transform.localPosition = levelVisible ? new Vector3(-360.0f, 0.0f, 0.0f) : Vector3.zero;
        m_frameComponent.m_lbLevel.rawPivot = levelVisible ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;

        if (levelVisible)
            m_frameComponent.SetMultyTag(infoCard.m_nMultyCount);
        else
            m_frameComponent.SetMultyTag(infoCard.m_nMultyCount, false);
    }



    public void SetBackImg(bool bActive, bool bSlotResult = false)
    {
        // Falls back to the child named "InfoOver" when the reference is unset, logging an error.
        if (m_frameComponent.m_objCardBack == null)
        {
            Debug.LogError("m_objCardBack Null");
            m_frameComponent.m_objCardBack = this.transform.Find("InfoOver").gameObject;
        }

		// All card-back children are hidden so that only "Card Back Texture" is shown below.
		for (var i = 0; i < m_frameComponent.m_objCardBack.transform.childCount; ++i)
		{
			m_frameComponent.m_objCardBack.transform.GetChild(i).gameObject.SetActive(false);
		}

        var go = m_frameComponent.m_objCardBack.transform.Find("Card Back Texture").gameObject;
        go.SetActive(true);
        UITexture texture = go.GetComponent<UITexture>();
        UISprite sprite = go.GetComponent<UISprite>();
        sprite.enabled = false;

        string textureName;
        textureName = bSlotResult ? "card_back_06" : "card/gold";
		var fileName = "gold";

        // The texture always loads "gold", with the sprite disabled in favour of the texture.
        MBUtil.LoadCardImgTextureBundleOrPath(texture, fileName, MBResConst.sprites_card);
        texture.enabled = true;

        // bActive false hides both the texture object and the whole card back.
        go.SetActive(bActive);
        m_frameComponent.m_objCardBack.SetActive(bActive);
    }

    public void ChanceFlip()
    {
    }

	public void BuffEffect()
    {
        var animator = this.gameObject.transform.GetComponent<Animator>();
        animator.enabled = true;
       
        animator.Play("100_Card_Move");

        // 효과음
        MBSoundManager.Instance().PlayOneEffect("100buy_popup");

        MBGlobal.Instance().DelayFunc(0.5f, () =>
        {
            // The buff flag is set 0.5 s after the move animation starts.
            m_frameComponent.SetCardBuff(true);
        });

        // The previous effect is destroyed immediately so repeated calls do not stack effects.
        if(m_buffEff != null)
            DestroyImmediate(m_buffEff);
            
        m_buffEff = MBUtil.LoadPrefabInitTransform(MBResConst.BUNDLE_INGAME_PATH + "100_Create_FX", m_frameComponent.m_root.gameObject); 

        m_buffEff.transform.localPosition = new Vector3(-131.96f, -12.0f, 1.0f);

        var mesh1 = m_buffEff.transform.Find("Card_In_Reflection").GetComponent<MeshRenderer>();
        var mesh2 = m_buffEff.transform.Find("Card_Glow_Highlight").GetComponent<MeshRenderer>();
            
        // Draws the reflection mesh above the glow mesh.
        mesh1.sortingOrder = 2;
        mesh2.sortingOrder = 0;
    }

    private void OnDisable()
    {
        if (m_buffEff != null)
            DestroyImmediate(m_buffEff);
    }
}
