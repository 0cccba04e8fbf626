// Stands in for NGUI's UILabel (a text widget), UIFont (a bitmap font) and NGUIText (the text
// printer's settings). A label keeps its text and style; its printed size is worked out from the
// characters (half the font size for narrow ones, the full size for wide ones such as Hangul), with
// wrapping at the widget's width, and the label resizes itself when its overflow says so. No glyph
// is drawn.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] int mSpacingX = 0;
	[SerializeField] int mSpacingY = 0;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public UIFont bitmapFont;
	public Font trueTypeFont;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Vector2 effectDistance = Vector2.one;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
	public bool applyGradient = false;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public bool overflowEllipsis = false;

	string mProcessedText = "";
	Vector2 mPrintedSize = Vector2.zero;
	bool mProcessed = false;
	bool mProcessing = false;

	// NGUI's inline markup ([ff0000] colours, [-], [b], [url=...] ...) takes no room when printed.
	static readonly Regex s_symbols = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bius]|/?sub|/?sup|/?url(?:=[^\]]*)?|c|/c)\]");

	public string text
	{
		get { return mText; }
		set
		{
			string v = value ?? "";
			if (mText == v && mProcessed) return;
			mText = v;
			mChanged = true;
			ProcessText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { if (mFontSize != value) { mFontSize = value; ProcessText(); } }
	}

	public int spacingX
	{
		get { return mSpacingX; }
		set { if (mSpacingX != value) { mSpacingX = value; ProcessText(); } }
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set { if (mSpacingY != value) { mSpacingY = value; ProcessText(); } }
	}

	/// <summary>Most lines shown (0: no limit).</summary>
	public int maxLineCount
	{
		get { return mMaxLineCount; }
		set { if (mMaxLineCount != value) { mMaxLineCount = value; ProcessText(); } }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { if (mOverflow != value) { mOverflow = value; ProcessText(); } }
	}

	/// <summary>The text as printed: markup removed, wrapped into lines.</summary>
	public string processedText
	{
		get { if (!mProcessed) ProcessText(); return mProcessedText; }
	}

	/// <summary>Width and height the printed text takes.</summary>
	public Vector2 printedSize
	{
		get { if (!mProcessed) ProcessText(); return mPrintedSize; }
	}

	internal override void OnSizeChanged()
	{
		if (!mProcessing) ProcessText();
	}

	float CharWidth(char c)
	{
		return (c >= 0x1100 ? mFontSize : mFontSize * 0.5f) + mSpacingX;
	}

	// Wraps the text at the widget's width (unless it resizes freely) and measures it.
	void ProcessText()
	{
		mProcessed = true;
		string plain = s_symbols.Replace(mText ?? "", "");
		bool wrap = mOverflow != Overflow.ResizeFreely;
		float maxWidth = wrap ? Mathf.Max(1, width) : float.MaxValue;

		List<string> lines = new List<string>();
		float widest = 0f;
		foreach (string para in plain.Replace("\r", "").Split('\n'))
		{
			StringBuilder line = new StringBuilder();
			float w = 0f;
			foreach (char c in para)
			{
				float cw = CharWidth(c);
				if (wrap && line.Length > 0 && w + cw > maxWidth)
				{
					lines.Add(line.ToString());
					widest = Mathf.Max(widest, w);
					line.Length = 0;
					w = 0f;
				}
				line.Append(c);
				w += cw;
			}
			lines.Add(line.ToString());
			widest = Mathf.Max(widest, w);
		}
		if (mMaxLineCount > 0 && lines.Count > mMaxLineCount) lines.RemoveRange(mMaxLineCount, lines.Count - mMaxLineCount);

		mProcessedText = string.Join("\n", lines.ToArray());
		mPrintedSize = new Vector2(widest, lines.Count * (mFontSize + mSpacingY) - mSpacingY);

		mProcessing = true;
		if (mOverflow == Overflow.ResizeFreely)
			SetDimensions(Mathf.Max(2, Mathf.CeilToInt(mPrintedSize.x)), Mathf.Max(2, Mathf.CeilToInt(mPrintedSize.y)));
		else if (mOverflow == Overflow.ResizeHeight)
			SetDimensions(width, Mathf.Max(2, Mathf.CeilToInt(mPrintedSize.y)));
		mProcessing = false;
	}

	/// <summary>Gets the text printer ready for this label; no glyphs are laid out here.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.tint = color;
	}

	/// <summary>Moves the vertices printed from 'start' on so the text sits on the pivot; returns the shift.</summary>
	public Vector2 ApplyOffset(BetterList<Vector3> verts, int start)
	{
		Vector2 po = pivotOffset;
		float fx = Mathf.Lerp(0f, -width, po.x);
		float fy = Mathf.Lerp(height, 0f, po.y);
		for (int i = start; i < verts.size; ++i)
		{
			verts.buffer[i].x += fx;
			verts.buffer[i].y += fy;
		}
		return new Vector2(fx, fy);
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
}

public class UIFont : MonoBehaviour
{
	/// <summary>The font's material uses premultiplied alpha.</summary>
	public bool premultipliedAlphaShader;

	/// <summary>The font's glyphs are packed into the texture's colour channels.</summary>
	public bool packedFontShader;
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }

	/// <summary>Colour the next Print uses.</summary>
	public static Color tint = Color.white;

	/// <summary>Prints text into the vertex lists; there are no glyphs here, so none are added.</summary>
	public static void Print(string text, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) { }
}
