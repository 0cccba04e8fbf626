/*
 * Renders one landmark card of a gold-label collection in either an owned or a not-owned look.
 * InitCollectionCard stores the card info first, because SetBuildingTexure and SetGrade read it
 * from m_info, and then styles the labels, flag, texture, frame and grade. Not-owned cards are
 * greyed and faded. The two "need" badges appear only on owned cards that the collection data
 * reports as not meeting its grade or level requirement.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMGoldLabelCollectionCard : MonoBehaviour
{
	public UILabel Grade;
	public UILabel GradeEffect;
	public UILabel GoldLabelGrade;

	public UILabel Name;
	public UILabel Level;

	public UILabel NeedGradeUp;
	public UILabel NeedLevelUp;

	public UISprite Border;
	public UISprite Frame;
	public UISprite Pattern;
	public List<UISprite> FrameCorner = new List<UISprite>();

	public UISprite NationFlag;
	public UISprite NationFlagBG;
	public UISprite GradeBG;
	public UISprite GoldLabelGradeBG;
	public UISprite GoldLabelFrame;
	public UISprite GoldLabelDeco;
	public UISprite GoldLabelDecoBG;
	public UITexture BuildingTexture;

	public GameObject GoldLabelObj;
	public GameObject NormalGradeObj;
	public GameObject NeedGradeUpObj;
	public GameObject NeedLevelUpObj;

	public CardColor ColorData;

	/// <summary>
	/// Set by InitCollectionCard; both private setters dereference it, so they must not run before
	/// that call.
	/// </summary>
	MBInfoCard m_info = null;
	
	public void InitCollectionCard( MBInfoCard _info, int _nCollectionIndex, bool _bHas )
	{
		m_info = _info;
		SetString();

		Name.text = _info.GetCard().StrName;
		Name.color = _bHas ? new Color32( 0, 0, 0, 180 ) : new Color32( 0, 0, 0, 80 );

		// The stored level is zero-based: m_nLevel 4 is shown as "LV.5".
		Level.text = string.Format( "LV.{0}", _info.m_nLevel + 1 );
		Level.alpha = _bHas ? 1f : 0.6f;
		Level.effectStyle = _bHas ? UILabel.Effect.Outline : UILabel.Effect.None;

		NationFlag.spriteName = _info.GetCard().m_objNation.GetSpriteName();
		NationFlag.GrayScale( !_bHas );
		NationFlag.alpha = _bHas ? 1f : 0.27f;

		NationFlagBG.enabled = _bHas;

		SetBuildingTexure( _bHas );
		SetGrade( _bHas );

		Border.alpha = _bHas ? 1f : 0.7f;

		Pattern.color = _bHas ? (Color)ColorData.GetPattenColor( _info.grade ) : Color.white;
		// An owned card keeps whatever alpha the pattern already has, while a not-owned card hides
		// the pattern.
		Pattern.alpha = _bHas ? Pattern.alpha : 0f;

		NeedGradeUpObj.SetActive( _bHas && !FMGoldLabelCollectionData.IsGradeAvbailable( _nCollectionIndex, _info.m_nId ) );
		NeedLevelUpObj.SetActive( _bHas && !FMGoldLabelCollectionData.IsLevelAvailable( _nCollectionIndex, _info.m_nId ) );
	}
	
	void SetBuildingTexure( bool _bHas )
	{
		// Buildings load their image from the building sprite path; every other card type uses the
		// player sprite path formatted with 0.
		if( m_info.GetCard().GetCardType() == CARD_TYPE.BUILDING )
		{
			MBUtil.LoadCardImgTextureBundleOrPath( BuildingTexture, m_info.GetCard().GetCardImgType( 0 ), MBResConst.sprites_building );
		}
		else
		{
			MBUtil.LoadCardImgTextureBundleOrPath( BuildingTexture, m_info.GetCard().GetCardImgType( 0 ), string.Format( MBResConst.sprites_player, 0 ) );
		}

		// The gray-shader material is created once and reused on later calls; _EffectAmount is
		// then set to 1 for not-owned cards and 0 for owned ones, matching the greyed flag.
		if( BuildingTexture.material == null )
		{
			Shader _shader = Shader.Find( "Unlit/Transparent Colored (Gray)" );
			if( null != _shader )
			{
				BuildingTexture.material = new Material( _shader );
			}
		}
		BuildingTexture.material.SetFloat( "_EffectAmount", _bHas ? 0f : 1f );
		BuildingTexture.alpha = _bHas ? 1f : 0.27f;
	}
	
	void SetGrade( bool _bHas )
	{
		Frame.spriteName = _bHas ? ColorData.GetMainFrameNameByGrade( m_info.grade ) : "card_frame_7";
		for( int i = 0; i < FrameCorner.Count; i++ )
		{
			FrameCorner[ i ].color = _bHas ? (Color)ColorData.GetFrameCornerColorByGrade( m_info.grade ) : MBUtil.ColorBy256(215, 225, 230, 255);
		}

		// Exactly one grade display is shown for the two image types; any other image type leaves
		// both hidden and still takes the gold-label branch below.
		NormalGradeObj.SetActive( m_info.GetCard().m_imgType == FM_IMG_TYPE.colorUse );
		GoldLabelObj.SetActive( m_info.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse );

		if( m_info.GetCard().m_imgType == FM_IMG_TYPE.colorUse )
		{
			GradeBG.spriteName = _bHas ? ColorData.GetMedalNameByGrade( m_info.grade ) : "card_grade_7";
			// Grades are shown one-based, so grade value 2 is drawn as "3".
			MBUtil.SetTextMultiLabel( Grade, ((int)m_info.grade + 1).ToString(), Color.white, ColorData.GetGradeShadowColorByGrade( m_info.grade ) );
			Grade.alpha = _bHas ? 1f : 0.5f;
			Grade.effectStyle = _bHas ? UILabel.Effect.Shadow : UILabel.Effect.None;
			GradeEffect.enabled = _bHas;
		}
		else
		{
			GoldLabelFrame.spriteName = _bHas ? "card_frame_01" : "card_frame_01_off";
			GoldLabelDeco.spriteName = _bHas ? "card_frame_02" : "card_frame_02_off";
			GoldLabelGradeBG.spriteName = _bHas ? "card_frame_grade" : "card_frame_grade_off";
			GoldLabelDecoBG.color = _bHas ? MBUtil.GetGradeSpecialCircleColor( m_info.grade ) : MBUtil.ColorBy256( 134f, 134f, 134f, 255f );

			// The gold-label grade text keeps a white fill and only switches its second color
			// between brown when owned and grey when not.
			Color32 _rGradeColor = _bHas ? new Color32( 142, 80, 23, 255 ) : new Color32( 146, 146, 146, 255 );
			MBUtil.SetTextMultiLabel( GoldLabelGrade, ( (int)m_info.grade + 1 ).ToString(), Color.white, _rGradeColor );
		}
	}
	
	void SetString()
	{
		NeedGradeUp.text = MBText.goldlabel_grade;
		NeedLevelUp.text = MBText.goldlabel_lv;
	}
}
