using UnityEngine;

/// <summary>
/// UI 상수 (색상, 버튼).
/// </summary>
public class MBConstUI
{
	// 가격이 부족할 때의 빨간 글자와 외곽선
	public static readonly Color GoldRedTextColor					= new Color(1.0f, 60.0f / 255.0f, 60.0f / 255.0f, 1.0f);
	public static readonly Color GoldRedTextColor_Outline			= new Color(90.0f / 255.0f, 0.0f, 0.0f, 1.0f);

	// 레벨 라벨. 최대 레벨은 그라데이션으로 보인다.
	public static readonly Color characterLevelLabel_color			= new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public static readonly Color characterMaxLevelLabel_gradientTop	= new Color(1.0f, 240.0f / 255.0f, 120.0f / 255.0f, 1.0f);
	public static readonly Color characterMaxLevelLabel_gradientBottom = new Color(1.0f, 170.0f / 255.0f, 30.0f / 255.0f, 1.0f);
	public static readonly Color diceMaxLevelLabel_gradientTop		= new Color(1.0f, 240.0f / 255.0f, 120.0f / 255.0f, 1.0f);
	public static readonly Color diceMaxLevelLabel_gradientBottom	= new Color(1.0f, 170.0f / 255.0f, 30.0f / 255.0f, 1.0f);

	// 1버튼 팝업의 글 정렬 (NGUIText.Alignment 값)
	public static class BtnType
	{
		public const int Ok = (int)NGUIText.Alignment.Center;
	}
}
