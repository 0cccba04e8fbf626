/*
 * Shows a character card with a small front image and a 3D chessman model. SetCardInfo refreshes
 * the image on every call. It reloads the model only when the data object changes, destroying the
 * old one first. The load callback places the model at a per-model offset from m_listCharPos, or
 * at m_trans3D's position when none matches. It also copies m_trans3D's rotation and scale while
 * keeping each loaded axis's sign.
 */
using System;
using UnityEngine;

public class MBCharacterCard3D : MonoBehaviour
{
	[Serializable]
	public class MBCharPosition
	{
		public string m_strName;

		public Vector3 m_vPos;
	}

	public MBInfoCharacterData data;

	public Transform m_trans3DParent;

	public Transform m_trans3D;

	public GameObject m_obj3D;

	public GameObject m_objFront;

	public MBCharPosition[] m_listCharPos;

	private void Start()
	{
	}

	/// <summary>
	/// Searches linearly by exact name and returns the first match, or null if there is none.
	/// </summary>
	private MBCharPosition GetCharLoaclPos(string strName)
	{
		for (int i = 0; i < this.m_listCharPos.Length; i++)
		{
			if (this.m_listCharPos[i].m_strName.Equals(strName))
			{
				return this.m_listCharPos[i];
			}
		}
		return null;
	}

	public void ChangeLv(int lv)
	{
		MBUIBinder component = this.m_objFront.GetComponent<MBUIBinder>();
		// UI slot 4 shows the zero-based level plus one, so 0 displays "Lv.1".
		component.GetUI(4).SetActive(true);
		component.GetUI(4).GetComponent<UILabel>().text = string.Format("Lv.{0}", lv + 1);
	}

	public void SetCardInfo(MBInfoCharacterData objInfoCharacter)
	{
		if (objInfoCharacter == null)
		{
			return;
		}
		MBUtil.SetCharacterSmallImg(this.m_objFront.GetComponent<MBUIBinder>(), objInfoCharacter, true);
		// The same data object keeps its existing model, so nothing is reloaded.
		if (this.data == objInfoCharacter)
		{
			return;
		}
		this.data = objInfoCharacter;
		if (this.m_obj3D != null)
		{
			UnityEngine.Object.DestroyImmediate(this.m_obj3D);
		}
		base.StartCoroutine(MBUtil.LoadChessmanObject(objInfoCharacter.GetCharacterData(), this.m_trans3DParent.gameObject, delegate(MBChessMan chessMan)
		{
			this.m_obj3D = chessMan.gameObject;
			this.m_obj3D.GetComponent<MBChessMan>().enabled = false;
			MBCharacterCard3D.MBCharPosition charLoaclPos = this.GetCharLoaclPos(objInfoCharacter.GetCharacterData().m_strModel);
			if (charLoaclPos == null)
			{
				this.m_obj3D.transform.localPosition = this.m_trans3D.localPosition;
			}
			else
			{
				this.m_obj3D.transform.localPosition = charLoaclPos.m_vPos;
			}
			this.m_obj3D.transform.localRotation = Quaternion.identity;
			float num = this.m_obj3D.transform.localScale.x;
			float num2 = this.m_obj3D.transform.localScale.y;
			float num3 = this.m_obj3D.transform.localScale.z;
			// Each axis keeps only its sign, and zero counts as positive. A loaded scale of (-2,
			// 1, 1) with a template scale of (100, 100, 100) becomes (-100, 100, 100), so
			// mirroring survives.
			if (num < 0f)
			{
				num = -1f;
			}
			else
			{
				num = 1f;
			}
			if (num2 < 0f)
			{
				num2 = -1f;
			}
			else
			{
				num2 = 1f;
			}
			if (num3 < 0f)
			{
				num3 = -1f;
			}
			else
			{
				num3 = 1f;
			}
			this.m_obj3D.transform.localScale = new Vector3(this.m_trans3D.localScale.x * num, this.m_trans3D.localScale.y * num2, this.m_trans3D.localScale.z * num3);
			this.m_obj3D.transform.localRotation = this.m_trans3D.localRotation;
			this.m_obj3D.SetActive(true);
		}, false));
	}
}
