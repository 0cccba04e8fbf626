// Stands in for NGUI's helper classes NGUITools (random range, parent search, layers, the UI root,
// premultiplied alpha, the UI sound volume) and NGUIMath (pixel rectangles to texture coordinates).
using UnityEngine;

public static class NGUITools
{
	/// <summary>Volume of the UI's sounds, 0 to 1.</summary>
	public static float soundVolume = 1f;

	/// <summary>A random whole number from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max) return min;
		return UnityEngine.Random.Range(min, max + 1);
	}

	/// <summary>The object's own T, if it has one (a placeholder object is not given one).</summary>
	internal static T GetOwn<T>(GameObject go) where T : class
	{
		if (go == null) return null;
		T[] all = go.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}

	/// <summary>The nearest T on the object or above it (for a placeholder object, one of its own).</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(Transform t) where T : Component
	{
		if (t == null) return null;
		for (Transform p = t; p != null; p = p.parent)
		{
			T comp = GetOwn<T>(p.gameObject);
			if (comp != null) return comp;
		}
		return t.GetComponent<T>();
	}

	/// <summary>Puts the object and everything under it on the layer.</summary>
	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0, imax = t.childCount; i < imax; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}

	/// <summary>The UIRoot object above go, or else the top of its hierarchy.</summary>
	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (GetOwn<UIRoot>(t.gameObject) == null && t.parent != null) t = t.parent;
		return t.gameObject;
	}

	/// <summary>The colour with its red, green and blue multiplied by its alpha.</summary>
	public static Color ApplyPMA(Color c)
	{
		if (c.a != 1f)
		{
			c.r *= c.a;
			c.g *= c.a;
			c.b *= c.a;
		}
		return c;
	}
}

public static class NGUIMath
{
	/// <summary>A rectangle in pixels of a width x height texture, as texture coordinates (0..1).</summary>
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		Rect final = rect;
		if (width != 0f && height != 0f)
		{
			final.xMin = rect.xMin / width;
			final.xMax = rect.xMax / width;
			final.yMin = 1f - rect.yMax / height;
			final.yMax = 1f - rect.yMin / height;
		}
		return final;
	}
}
