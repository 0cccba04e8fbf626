/*
 * Builds the vertex data for an NGUI label, adding shadow or outline copies of the text unless the
 * bitmap font uses a packed shader. OnFill prints the glyphs into the shared lists, then calls
 * ApplyShadow on one block of vertices after another.
 */
using UnityEngine;

public class MBLabel : UILabel {
	private bool isValid {
		get { return bitmapFont != null || trueTypeFont != null; }
	}
	
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols) {
		if (!isValid) return;
		
		// The lists may already hold other geometry, so start marks the first vertex this label
		// adds.
		int start = verts.size;
		Color c = color;
		c.a = finalAlpha;
		if (bitmapFont != null && bitmapFont.premultipliedAlphaShader) c = NGUITools.ApplyPMA(c);
		
		string text = processedText;
		int verticeCount = verts.size;
		
		UpdateNGUIText();
		
		NGUIText.tint = c;
		NGUIText.Print(text, verts, uvs, cols);
		Vector2 offset = ApplyOffset(verts, verticeCount);
		
		// If it's a bitmap font, it's likely using a custom shader
		if (bitmapFont != null && bitmapFont.packedFontShader)
			return;
		
		// Effects don't work with packed fonts
		if (effectStyle != Effect.None) {
			int end = verts.size;
			// The offset from ApplyOffset is overwritten, and only effectDistance is used from
			// here on.
			offset.x = effectDistance.x;
			offset.y = effectDistance.y;
			ApplyShadow(verts, uvs, cols, start, end, offset.x, -offset.y);
			
			if (effectStyle == Effect.Outline) {
				// Each pass works on the block the previous pass appended. With 40 text vertices
				// at index 0, pass one moves 0..39 and appends 40..79, then pass two moves 40..79
				// and appends 80..119.
				start = end;
				end = verts.size;
				ApplyShadow(verts, uvs, cols, start, end, -offset.x, offset.y);
				
				start = end;
				end = verts.size;
				ApplyShadow(verts, uvs, cols, start, end, offset.x, offset.y);
				
				start = end;
				end = verts.size;
				ApplyShadow(verts, uvs, cols, start, end, -offset.x, -offset.y);
				
				// When both distance components are nonzero, four axis-aligned passes are added,
				// giving eight directions.
				if (offset.x != 0f && offset.y != 0f) {
					start = end;
					end = verts.size;
					ApplyShadow(verts, uvs, cols, start, end, -offset.x, 0f);
					
					start = end;
					end = verts.size;
					ApplyShadow(verts, uvs, cols, start, end, 0f, offset.y);
					
					start = end;
					end = verts.size;
					ApplyShadow(verts, uvs, cols, start, end, offset.x, 0f);
					
					start = end;
					end = verts.size;
					ApplyShadow(verts, uvs, cols, start, end, 0f, -offset.y);
				}
			}
		}
	}
	
	private void ApplyShadow (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color> cols, int start, int end, float x, float y) {
		Color c = effectColor;
		c.a *= finalAlpha;
		Color32 col = (bitmapFont != null && bitmapFont.premultipliedAlphaShader) ? NGUITools.ApplyPMA(c) : c;
		
		// end is fixed before the loop, so the copies appended inside it are not visited.
		for (int i = start; i < end; ++i) {
			verts.Add(verts.buffer[i]);
			uvs.Add(uvs.buffer[i]);
			cols.Add(cols.buffer[i]);
			
			Vector3 pos = verts.buffer[i];
			pos.x += x;
			pos.y += y;
			verts.buffer[i] = pos;
			// The vertices already in place become the shifted, effect-coloured copy, while the
			// appended duplicates keep the original text position and colour.
			cols.buffer[i] = col;
		}
	}
}
