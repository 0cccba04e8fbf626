/*
 * Inspector-tuned settings for building visuals: shaders for matched and unmatched nations,
 * per-grade text and shadow colors, and curves and timings for the level-up and rearrangement
 * effects. The four color getters index their arrays by the grade's integer value and return black
 * when that value is out of range.
 */
using UnityEngine;

public class MBConfigBuilding : MonoBehaviour
{
	[HeaderAttribute("일반")]
	public Shader shaderNationMatched;

	/// <summary>
	/// Each color array is indexed by (int)MB_CARD_GRADE; an array shorter than the number of
	/// grades leaves the higher grades black.
	/// </summary>
	public UnityEngine.Color[] listColorGradeText;
	public UnityEngine.Color[] listColorGradeTextShadow;
	public UnityEngine.Color[] listColorGradeTextUnMatched;
	public UnityEngine.Color[] listColorGradeTextShadowUnMatched;

	public Shader shaderNationUnmatched;

	[HeaderAttribute("레벨업 연출")]
	public AnimationCurve animationCurveLevelUp;
	public AnimationCurve animationCurveScalePriceLevelUpComplete;

	public float levelUpEffect_durationLevelupScroll = 1.5f;
	
	public float levelUpEffect_delayTweenScalePrice = 0.3f;
	public float levelUpEffect_durationTweenScalePrice = 0.2f;
	public float levelUpEffect_toScaleTweenScalePrice = 1.5f;
	public float levelUpEffect_delayFinished = 0.2f;

	[HeaderAttribute("전체 빌딩 최강 구성 연출")]
	public float rearrangementWorld_delayFlyOut = 0.1f;
	public float rearrangementWorld_delayFlyIn = 0.7f;
	public float rearrangementWorld_durationEffect = 3f;
	public float rearrangementWorld_durationEffectTotal = 1.5f;

	[HeaderAttribute("지역 빌딩 최강 구성 연출")]
	public float rearrangementLand_delayFlyOutEach = 0.01f;
	public float rearrangementLand_delayFlyInEach = 0.01f;
	public float rearrangementLand_delayFlyInEachCompleteEffect = 0.2f;
	public float rearrangementLand_delayFlyOut = 0.2f;
	public float rearrangementLand_delayFlyIn = 0.1f;
	public float rearrangementLand_durationFlyOut = 0.5f;
	public float rearrangementLand_durationFlyIn = 0.5f;

	/// <summary>
	/// Example: a grade value of 2 with a three-entry array returns element 2, while a value of 3
	/// returns black.
	/// </summary>
	public Color GetColorGradeText(MB_CARD_GRADE grade)
	{
		int findGrade = (int)grade;
		
		// The lower bound also turns negative grade values into black.
		if(0 <= findGrade && findGrade < listColorGradeText.Length)
		{
			return listColorGradeText[findGrade];
		}
		
		return Color.black;
	}
	
	public Color GetColorGradeTextShadow(MB_CARD_GRADE grade)
	{
		int findGrade = (int)grade;
		
		if(0 <= findGrade && findGrade < listColorGradeTextShadow.Length)
		{
			return listColorGradeTextShadow[findGrade];
		}

		return Color.black;
	}

	public Color GetColorGradeTextUnmatched(MB_CARD_GRADE grade)
	{
		// Unlike the two getters above, this one and the next also return black when their array
		// is not assigned.
		if(listColorGradeTextUnMatched == null) {
			return Color.black;
		}
		int findGrade = (int)grade;
		
		if(0 <= findGrade && findGrade < listColorGradeTextUnMatched.Length)
		{
			return listColorGradeTextUnMatched[findGrade];
		}
		
		return Color.black;
	}
	
	public Color GetColorGradeTextShadowUnmatched(MB_CARD_GRADE grade)
	{
		if(listColorGradeTextShadowUnMatched == null) {
			return Color.black;
		}
		int findGrade = (int)grade;
		
		if(0 <= findGrade && findGrade < listColorGradeTextShadowUnMatched.Length)
		{
			return listColorGradeTextShadowUnMatched[findGrade];
		}
		
		return Color.black;
	}
}
