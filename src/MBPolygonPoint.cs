/*
 * Holds polygon vertices multiplied by the global main root scale and tests point containment by
 * even-odd ray crossing; contains does not scale its point.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBPolygonPoint 
{
	List<Vector2>				l_Vertexs = new List<Vector2>();
	
	public MBPolygonPoint()	{}

	public void					addPoint(Vector2 v_Src){		v_Src.x *= MBGlobal.Instance().v_MainRootScale.x;		v_Src.y *= MBGlobal.Instance().v_MainRootScale.y;	l_Vertexs.Add(v_Src);							}
	public void					clear()	{	l_Vertexs.Clear();																	}
	public bool 				contains( Vector2 v_Src) 
	{
		int nCount = l_Vertexs.Count;
		// Fewer than three vertices enclose no area.
		if( nCount < 3) 
		{
			return false;
		}
		
		int j = nCount - 1;
		bool oddNodes = false;
		for (int i = 0; i < nCount; i++) 
		{
			Vector2 v0 = l_Vertexs[i];
			Vector2 v1 = l_Vertexs[j];

			float minY = Mathf.Min(v0.y, v1.y);
			float maxY = Mathf.Max(v0.y, v1.y);
			// The strict minY check excludes horizontal edges, so the divisor v1.y - v0.y is never
			// zero.
			if( minY < v_Src.y && maxY >= v_Src.y &&
                 v0.x + (v_Src.y - v0.y) / (v1.y - v0.y) * (v1.x - v0.x) < v_Src.x) 
			{
				oddNodes = !oddNodes;
			}

			// j trails i, pairing each vertex with the previous one, wrapping to the last.
			j = i;
		}
		
		return oddNodes ;
	} 
}
