/*
 * Per-grade character colors, plus static helpers that copy a small-card template's frame, grade
 * background and grade text styling onto a target UI binder. The template is loaded from a prefab
 * on first use and cached in a static field shared by every caller.
 */
using UnityEngine;

public class MBConfigCharacter : MonoBehaviour
{
	[HeaderAttribute("캐릭터 일반 속성")]
	public UnityEngine.Color[] listColorGradeText;
	public UnityEngine.Color[] listColorGradeTextOutline;
	public UnityEngine.Color[] listColorGradeBackground;

	/// <summary>
	/// Loads the template lazily, then copies by element name. A negative grade or a missing
	/// template skips the copy, and any element absent on either side is skipped individually by
	/// the copy helpers.
	/// </summary>
	public static void CopyCharacterSmall(MBUIBinder target, MB_CARD_GRADE grade)
	{
		if(target == null) {
			return;
		}

		if(characterSmall == null) {
			SetUpCharacterSmall();
		}

		if((int)grade < 0) {
			return;
		}
		MBUIBinder uiBinder = characterSmall;
		
		if(uiBinder == null) {
			return;
		}

		CopySpriteColor(target.GetUI<UISprite>("Frame"), uiBinder.GetUI<UISprite>("Frame"));
		CopySpriteColor(target.GetUI<UISprite>("GradeBg"), uiBinder.GetUI<UISprite>("GradeBg"));
		CopyLabelColor(target.GetUI<UILabel>("GradeText"), uiBinder.GetUI<UILabel>("GradeText"));
	}
	public static void CopySpriteColor(UISprite target, UISprite source)
	{
		if(target == null) {
			return;
		}
		if(source == null) {
			return;
		}

		// Copies the atlas before the sprite name so that the name refers to the right atlas.
		target.atlas = source.atlas;
		target.spriteName = source.spriteName;
		target.color = source.color;
	}
	public static void CopyLabelColor(UILabel target, UILabel source)
	{
		if(target == null) {
			return;
		}
		if(source == null) {
			return;
		}

		target.effectColor = source.effectColor;
		target.color = source.color;
	}
	public static MBUIBinder characterSmall;
	/// <summary>
	/// Loads only when nothing is cached yet; later calls return at once.
	/// </summary>
	public static void SetUpCharacterSmall()
	{
		if(characterSmall != null) {
			return;
		}
		characterSmall = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_SCROLL_ELEMENT_PATH + "N_CardCharacter_Small").GetComponent<MBUIBinder>();
	}
}
