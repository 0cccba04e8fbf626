/*
 * Orders the four strips of a light wall around a board land's draw depth. The wall is mirrored
 * horizontally for lines other than LINE_1 and LINE_3.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMLightWall : MonoBehaviour
{
	public List<UITexture>	m_listLine1;
	public List<UITexture>	m_listLine2;
	public List<UITexture>	m_listLine3;
	public List<UITexture>	m_listLine4;

	public void SetLineDepth(MBLand curland)
	{
		int land_depth = System.Convert.ToInt32(MBLandManager.Instance().GetLandDepth(curland.n_Id));

		if (curland.emLandLine == MB_LAND_LINE.LINE_1 || curland.emLandLine == MB_LAND_LINE.LINE_3)
		{
			this.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
		else
		{
			this.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
		}

		for (int i = 0; i < m_listLine1.Count; i++)
		{
			m_listLine1[i].depth = land_depth + 5 - i;
		}

		for (int i = 0; i < m_listLine2.Count; i++)
		{
			m_listLine2[i].depth = land_depth + 5 - i;
		}

		for (int i = 0; i < m_listLine3.Count; i++)
		{
			m_listLine3[i].depth = land_depth - 5 - i;
		}

		for (int i = 0; i < m_listLine4.Count; i++)
		{
			m_listLine4[i].depth = land_depth - 5 - i;
		}
	}
}
