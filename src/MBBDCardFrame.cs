using UnityEngine;

/// <summary>
/// Building card frame: name, card image, level, skills, parts count and nation mark of one
/// building card. MBCardFrame builds it and fills it through SetCardImage, or through
/// SetCardImageOptimizeForMainMenu with the light frame of the card's grade.
/// </summary>
public class MBBDCardFrame : MonoBehaviour
{
	public UILabel		labelName;
	public UILabel		labelNameNoNation;		// 국가 없는 건물용 이름
	public UILabel		labelLevel;
	public UILabel		labelPrice;
	public UITexture	texImage;
	public UISprite		spriteGrade;
	public UISprite		spriteNation;
	public UIGrid		skillIconGrid;
	public UIGrid		skillSlotGrid;
	public GameObject	objParts;
	public UILabel		labelPartsCount;
	public UILabel		labelPartsMaxCount;
	public GameObject	objXButton;

	public void SetCardImage(MBInfoCard srcInfoCard, bool isLargeFrame, bool isShowXBtn)
	{
		if (srcInfoCard == null || srcInfoCard.GetCard() == null)
			return;

		SetName(srcInfoCard);

		if (texImage != null)
		{
			MBUtil.LoadCardImgTextureBundleOrPath(texImage, srcInfoCard.GetCard().StrCardImgName, string.Empty);
		}

		if (labelLevel != null)
		{
			labelLevel.text = "Lv." + srcInfoCard.m_nLevel.ToString();
		}

		if (labelPrice != null)
		{
			labelPrice.text = MBUtil.GetMoneyStringTwoLayer(srcInfoCard.GetPriceValue(), false);
		}

		SetSkills(srcInfoCard);
		SetParts(srcInfoCard);

		if (objXButton != null)
		{
			objXButton.SetActive(isShowXBtn);
		}
	}

	/// <summary>
	/// The main menu shows many cards at once: the grade look is taken from the light frame of the
	/// card's grade, the image is loaded only when asked, and the price label shows the total price
	/// when asked (the level otherwise).
	/// </summary>
	public void SetCardImageOptimizeForMainMenu(MBInfoCard srcInfoCard, bool isLargeFrame, bool isShowXBtn, MBBDCardFrame optimizedFrame,
	                                            bool applyCardImage, MB_DECK_SORT_TYPE sortType, bool applyTotalPrice)
	{
		if (srcInfoCard == null || srcInfoCard.GetCard() == null)
			return;

		SetName(srcInfoCard);

		if (spriteGrade != null && optimizedFrame != null && optimizedFrame.spriteGrade != null)
		{
			spriteGrade.spriteName = optimizedFrame.spriteGrade.spriteName;
		}

		if (applyCardImage && texImage != null)
		{
			MBUtil.LoadCardImgTextureBundleOrPath(texImage, srcInfoCard.GetCard().StrCardImgName, string.Empty);
		}

		if (labelLevel != null)
		{
			labelLevel.text = "Lv." + srcInfoCard.m_nLevel.ToString();
		}

		if (labelPrice != null)
		{
			if (applyTotalPrice || sortType == MB_DECK_SORT_TYPE.PASSAGE_PRICE)
				labelPrice.text = MBUtil.GetMoneyStringTwoLayer(srcInfoCard.GetPriceValueTotal(), false);
			else
				labelPrice.text = MBUtil.GetMoneyStringTwoLayer(srcInfoCard.GetPriceValue(), false);
		}

		SetSkills(srcInfoCard);
		SetParts(srcInfoCard);

		if (objXButton != null)
		{
			objXButton.SetActive(isShowXBtn);
		}
	}

	/// <summary>
	/// Sets the labels only; whether the parts panel shows is left to the caller.
	/// </summary>
	public void SetPartsCount(int count, int maxCount)
	{
		if (labelPartsCount != null)
		{
			labelPartsCount.text = count.ToString();
		}

		if (labelPartsMaxCount != null)
		{
			labelPartsMaxCount.text = "/" + maxCount.ToString();
		}
	}

	public void VisiblePartsInfo(bool value)
	{
		if (objParts != null)
		{
			objParts.SetActive(value);
		}
	}

	/// <summary>
	/// A card outside its nation's deck is shown greyed, its image with the unmatched shader.
	/// Parts still loading (no texture yet) are left as they are.
	/// </summary>
	public void SetNationMatched(bool value)
	{
		if (spriteGrade != null && spriteGrade.mainTexture != null)
		{
			spriteGrade.GrayScale(!value);
		}

		if (spriteNation != null && spriteNation.mainTexture != null)
		{
			spriteNation.GrayScale(!value);
		}

		if (texImage != null && texImage.mainTexture != null)
		{
			texImage.shader = value ? MBGlobal.Instance().config.configBuilding.shaderNationMatched
			                        : MBGlobal.Instance().config.configBuilding.shaderNationUnmatched;
		}

		if (skillIconGrid != null)
		{
			UISprite[] sprites = skillIconGrid.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < sprites.Length; i++)
			{
				sprites[i].GrayScale(!value);
			}
		}
	}

	void SetName(MBInfoCard srcInfoCard)
	{
		// 국가 건물은 labelName, 국가 없는 건물은 labelNameNoNation 에 표시
		bool isNoNation = srcInfoCard.IsNoNationBuilding && labelNameNoNation != null;

		if (labelName != null)
		{
			labelName.text = srcInfoCard.GetCard().StrName;
			labelName.gameObject.SetActive(!isNoNation);
		}

		if (labelNameNoNation != null)
		{
			labelNameNoNation.text = srcInfoCard.GetCard().StrName;
			labelNameNoNation.gameObject.SetActive(isNoNation);
		}
	}

	/// <summary>
	/// Icon i shows skill i of the card; slots past the card's skills are hidden.
	/// </summary>
	void SetSkills(MBInfoCard srcInfoCard)
	{
		if (skillIconGrid == null)
			return;

		Transform trans = skillIconGrid.transform;
		for (int i = 0; i < trans.childCount; i++)
		{
			GameObject icon = trans.GetChild(i).gameObject;
			bool hasSkill = srcInfoCard.m_cardSkill != null && i < srcInfoCard.m_cardSkill.Length
			                && srcInfoCard.m_cardSkill[i] != null && srcInfoCard.m_cardSkill[i].m_nSkill > -1;

			icon.SetActive(hasSkill);
			if (hasSkill)
			{
				UISprite sprite = icon.GetComponent<UISprite>();
				if (sprite != null)
				{
					sprite.spriteName = "skill_" + srcInfoCard.m_cardSkill[i].m_nSkill.ToString();
				}
			}
		}

		skillIconGrid.Reposition();
	}

	void SetParts(MBInfoCard srcInfoCard)
	{
		if (objParts == null)
			return;

		objParts.SetActive(srcInfoCard.isPartsCard);
		if (srcInfoCard.isPartsCard)
		{
			SetPartsCount(srcInfoCard.partsCount, srcInfoCard.partsMaxCount);
		}
	}
}
