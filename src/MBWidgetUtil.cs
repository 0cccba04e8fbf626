/*
 * Static helpers that read or change UIWidget properties on a GameObject: size, color, alpha,
 * depth and pivot. They also pause or resume an NcCurveAnimation. Most single-object helpers do
 * nothing, or return a default such as zero size, depth 0 or white, when the object or its
 * UIWidget is missing. The IncludeChild methods and ParentHasChanged recurse depth-first through
 * the transform hierarchy and touch each descendant that has a UIWidget. SetDimensionSizeSnap
 * reads the atlas sprite's pixel size and passes it to SetDimensionSize.
 */
using UnityEngine;

public class MBWidgetUtil
{
	// 지정한 크기로 조정
	public static void SetDimensionSize(GameObject obj_Src, int n_Width = -1, int n_Height = -1)
	{
		// Exactly -1 keeps the widget's current value for that axis, so SetDimensionSize(obj, 200)
		// on a 100x50 widget gives 200x50; any other negative number is passed straight to
		// SetDimensions.
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget == null)
		{
			return;
		}

		// 정수로 계산
		if (n_Width == -1)
		{
			n_Width = t_Widget.width;
		}

		if (n_Height == -1)
		{
			n_Height = t_Widget.height;
		}

		t_Widget.SetDimensions(n_Width, n_Height);
	}

	// 원래 이미지 크기로 조정
	public static void SetDimensionSizeSnap(GameObject obj_Src)
	{
		// Needs a UIWidget, a UISprite and a resolved atlas sprite on the same object; if any of
		// them is missing, the size stays as it was.
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget		= obj_Src.GetComponent<UIWidget>();
		UISprite t_SmallSprite	= obj_Src.GetComponent<UISprite>();

		if (t_Widget == null)
		{
			return;
		}

		if (t_SmallSprite == null)
		{
			return;
		}

		int n_Width		= -1;
		int n_Height	= -1;

		UISpriteData t_AtlasSprite = t_SmallSprite.GetAtlasSprite();

		if (t_AtlasSprite == null)
		{
			return;
		}

		// The atlas data holds the sprite's own pixel size, so the widget snaps back to the
		// sprite's native dimensions.
		n_Width		= t_AtlasSprite.width;
		n_Height	= t_AtlasSprite.height; // 정수로 계산

		SetDimensionSize(obj_Src, n_Width, n_Height);
	}

	// 크기 받아오기
	public static Vector2 GetDimensionSize(GameObject obj_Src)
	{
		if (obj_Src == null)
		{
			// A missing object or widget gives (0,0), which looks the same as a widget whose size
			// really is zero.
			return new Vector2(0.0f, 0.0f);
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget == null)
		{
			return new Vector2(0.0f, 0.0f);
		}

		return new Vector2(t_Widget.width, t_Widget.height);
	}

	// 특정색을 입힌다
	public static void SetColor(GameObject obj_Src, Color color_Src)
	{
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget == null)
		{
            return;
		}
        
        t_Widget.color = color_Src;
	}

	public static void SetMultiColorbyOrder(GameObject obj_Src, float fValue)
	{
		// Scales the RGB of the root and each active descendant widget, and of each label's effect
		// color, by fValue. The three-argument Color sets alpha to 1, so fValue 0.5 turns
		// (1,0.8,0.6,0.4) into (0.5,0.4,0.3,1). Repeated calls compound, so 0.5 twice gives 0.25.
		UIWidget[] t_Widgets = obj_Src.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < t_Widgets.Length; ++i)
		{
			UILabel t_Label = t_Widgets[i].transform.GetComponent<UILabel>();
			if (t_Label != null)
			{
				t_Label.effectColor
					= new Color(t_Label.effectColor.r*fValue,
								t_Label.effectColor.g*fValue,
								t_Label.effectColor.b*fValue);
			}

			t_Widgets[i].color
				= new Color(t_Widgets[i].color.r*fValue,
							t_Widgets[i].color.g*fValue,
							t_Widgets[i].color.b*fValue);
		}
	}

	public static void SetMultiColor(GameObject obj_Src, Color color_Src)
	{
		// Overwrites the whole color, alpha included, on the root and each active descendant
		// widget.
		UIWidget[] t_Widgets = obj_Src.GetComponentsInChildren<UIWidget>();

		for (int i = 0; i < t_Widgets.Length; ++i)
        {
            t_Widgets[i].color = color_Src;
		}
	}

	public static void SetAlpha(GameObject obj_Src, float f_Alpha)
	{
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget == null)
		{
			return;
		}
        
        t_Widget.alpha = f_Alpha;
	}
	
	public static void SetShadowIncludeChild(GameObject obj_Src, float f_Value)
	{
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget != null)
		{
			// Sets a gray level with alpha 1; for example, 0.3 gives (0.3,0.3,0.3,1).
			t_Widget.color = new Color(f_Value, f_Value, f_Value);
		}

		// 아이 오브젝트 체크
		for (int i = 0; i < obj_Src.transform.childCount; ++i)
		{
			// The recursion continues into children even when this object has no widget, so
			// widgets nested under plain objects are still reached.
			SetShadowIncludeChild(obj_Src.transform.GetChild(i).gameObject, f_Value);
		}
	}

	// 지정한 알파만큼 설정 (아이 오브젝트 포함)
	public static void SetAlphaIncludeChild(GameObject obj_Src, float f_Alpha)
	{
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget != null)
		{
			t_Widget.alpha = f_Alpha;
		}

		// 아이 오브젝트 체크
		for (int i = 0; i < obj_Src.transform.childCount; ++i)
		{
			SetAlphaIncludeChild(obj_Src.transform.GetChild(i).gameObject, f_Alpha);
		}
	}

	// 지정한 뎁스만큼 Depth
	public static void AddDepthIncludeChild(GameObject obj_Src, int n_SrcDepth)
	{
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget != null)
		{
			// Each widget gets the same offset, so relative order is kept: depths 5 and 7 with +10
			// become 15 and 17.
			t_Widget.depth = t_Widget.depth + n_SrcDepth;
		}

		// 아이 오브젝트 체크
		for (int i = 0; i < obj_Src.transform.childCount; ++i)
		{
			AddDepthIncludeChild(obj_Src.transform.GetChild(i).gameObject, n_SrcDepth);
		}
	}

	// 지정한 뎁스만큼 Depth
	public static void SetDepthIncludeChild(GameObject obj_Src, int n_SrcDepth)
	{
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget != null)
		{
			// Unlike AddDepthIncludeChild, this sets every widget in the subtree to the same
			// depth, so their relative ordering is lost.
			t_Widget.depth = n_SrcDepth;
		}

		// 아이 오브젝트 체크
		for (int i = 0; i < obj_Src.transform.childCount; ++i)
		{
			SetDepthIncludeChild(obj_Src.transform.GetChild(i).gameObject, n_SrcDepth);
		}
	}

	// 지정한 뎁스값으로 설정
	public static void SetDepth(GameObject obj_Src, int n_SrcDepth)
	{
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget == null)
		{
			return;
		}

		t_Widget.depth = n_SrcDepth;
	}

	// 지정한 뎁스값 만큼 추가
	public static void SetDepthAdd(GameObject obj_Src, int n_AddDepth)
	{
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget == null)
		{
			return;
		}

		// Only this object's widget changes; children keep their depth.
		t_Widget.depth += n_AddDepth;
	}

	// 뎁스 받아오기
	public static int GetDepth(GameObject obj_Src)
	{
		if (obj_Src == null)
		{
			return 0;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget == null)
		{
			return 0;
		}

		return t_Widget.depth;
	}

	// 색 받아오기
	public static Color GetColor(GameObject obj_Src)
	{
		if (obj_Src == null)
		{
			// White is returned when there is no object or widget, so it cannot be told apart from
			// a widget that really is white.
			return Color.white;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget == null)
		{
			return Color.white;
		}

		return t_Widget.color;
	}

	// Pivot 설정
	public static void SetPivot(GameObject obj_Src, UIWidget.Pivot pivot_Src)
	{
		if (obj_Src == null)
		{
			return;
		}

		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();

		if (t_Widget == null)
		{
			return;
		}

		t_Widget.pivot = pivot_Src;
	}

	public static void PauseAnimation(GameObject gameObject)
	{
		if (gameObject == null)
		{
			return;
		}

		NcCurveAnimation t_CurveAnimation = gameObject.GetComponent<NcCurveAnimation>();

		if (t_CurveAnimation == null)
		{
			return;
		}

		// Silently skipped when the object has no NcCurveAnimation; ResumeAnimation follows the
		// same rule.
		t_CurveAnimation.PauseAnimation();
	}

	public static void ResumeAnimation(GameObject gameObject)
	{
		if (gameObject == null)
		{
			return;
		}

		NcCurveAnimation t_CurveAnimation = gameObject.GetComponent<NcCurveAnimation>();

		if (t_CurveAnimation == null)
		{
			return;
		}

		t_CurveAnimation.ResumeAnimation();
	}

	// 부모 객체 변경시 호출
	public static void ParentHasChanged(GameObject obj_Src)
	{
		// Calls ParentHasChanged on this widget and then on each descendant's widget, depth-first.
		UIWidget t_Widget = obj_Src.GetComponent<UIWidget>();
		if (t_Widget != null)
		{
			t_Widget.ParentHasChanged();
		}

		// 아이 오브젝트 체크
		for (int i = 0; i < obj_Src.transform.childCount; ++i)
		{
			ParentHasChanged(obj_Src.transform.GetChild(i).gameObject);
		}
	}
}
