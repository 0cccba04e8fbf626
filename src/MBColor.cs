/*
 * Maps chessman orders and board lands to display colours for land, UI and name labels. Land-name
 * colours come from the owner's user-info index in single play and from the owner's team
 * otherwise. Unowned lands, or owners with no chessman, get a fixed grey, and price colours are
 * fixed per call.
 */
using UnityEngine;

public class MBColor
{
	/// <summary>
	/// Every listed order, and any other value, yields opaque white, so the UI and chessman
	/// variants below are only scaled versions of that white.
	/// </summary>
	public static Color ChessManLand(MB_CHESSMAN e_Order)
	{
		switch(e_Order)
		{
		case MB_CHESSMAN.ORDER_0 :
			return new Color(1, 1, 1 ,1);
		case MB_CHESSMAN.ORDER_1 :
			return new Color(1, 1, 1 ,1);
		case MB_CHESSMAN.ORDER_2 :
			return new Color(1, 1, 1 ,1);
		case MB_CHESSMAN.ORDER_3 :
			return new Color(1, 1, 1 ,1);
		case MB_CHESSMAN.ORDER_4 :
			return new Color(1, 1, 1 ,1);
		case MB_CHESSMAN.ORDER_5 :
			return new Color(1, 1, 1 ,1);
		}

		return new Color(1, 1, 1 ,1);
	}
	public static Color ChessManUI(MB_CHESSMAN e_Order)
	{
		// Unity multiplies all four channels, alpha included, so white becomes (0.5, 0.5, 0.5,
		// 0.5), a half-transparent grey.
		return ChessManLand(e_Order) * 0.5f;
	}
	public static Color ChessMan(MB_CHESSMAN e_Order)
	{
		// The multiplication is not clamped, so white becomes (1.5, 1.5, 1.5, 1.5), with every
		// channel above 1.
		return ChessManLand(e_Order) * 1.5f;
	}

	public static Color Land()
	{
		return new Color(1, 1, 1 ,1);
	}
	public static Color LandName(MBLand obj_Land, bool defaultColor = false)
	{
		if(obj_Land.FestivalTileFlag == false && obj_Land.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
		{
			//축제도시 지도에는 이름 출력 없으니 이렇게 해프닝에러 방지용
			return Color.white;
		}

		// Unowned lands get a muted grey of about (0.60, 0.52, 0.52). The same grey is the
		// fallback when the owner order resolves to no chessman.
		if (obj_Land.e_Owner == MB_CHESSMAN.NULL)
			return new Color(153 / 255.0f, 133 / 255.0f, 133 / 255.0f, 1);

		MBChessMan _chessman = MBChessManManager.Instance().GetChessManByOrder(obj_Land.e_Owner);
		if (_chessman != null)
		{
			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
				return MBUtil.GetLandNameColor(_chessman.nUserInfoIndex);
			else
				return MBUtil.GetLandNameColor(_chessman.e_Team);
		}

		return new Color(153 / 255.0f, 133 / 255.0f, 133 / 255.0f, 1);
	}

	public static Color DarkLandName(MBLand obj_Land)
	{
		if(obj_Land.FestivalTileFlag == false && obj_Land.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
		{
			//축제도시일때
			return MBUtil.GetFestivalNationNameDarkColor();
		}

		// This is the darker counterpart of LandName's unowned grey, about (0.25, 0.23, 0.23), and
		// it is also the fallback below.
		if (obj_Land.e_Owner == MB_CHESSMAN.NULL)
			return new Color(63f / 255, 58f / 255, 58f / 255, 1);

		MBChessMan _chessman = MBChessManManager.Instance().GetChessManByOrder(obj_Land.e_Owner);
		if (_chessman != null)
		{
			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
				return MBUtil.GetLandNameDarkColor(_chessman.nUserInfoIndex);
			else
				return MBUtil.GetLandNameDarkColor(_chessman.e_Team);
		}

		return new Color(63f / 255, 58f / 255, 58f / 255, 1);
	}

	public static Color GetPriceColor(bool bMultiple = false)
	{
		bMultiple = false ;
		if (bMultiple)
			return new Color(1, 250.0f/255.0f, 119.0f/255.0f, 1);
		else
			return new Color(1, 1, 1, 1);
	}
	
	public static Color GetPriceOutLineColor(bool bMultiple = false)
	{
		bMultiple = false ;
		if (bMultiple)
			return new Color (200.0f / 255.0f, 56.0f / 255.0f, 0.0f, 0.65f);
		else
			return new Color (0, 0, 0, 15.0f / 255.0f);
	}
}
