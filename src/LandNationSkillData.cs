/*
 * Keeps land item records (id, grade, level, deck order, active count) in one list that AddItem
 * fills, ClearItem empties and GetListNationData returns as the live list itself, not a copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class LandNationSkillData {
	public class NationData {
		public int nLanditemId;
		public int nLandItemGrade;
		public int nLanditemLev;

		public int nDeckOrder;
		public int nActiveCnt;

		public NationData() {
			;
		}
	}
	public List<NationData> listSkillData;

	public LandNationSkillData() {
		if(listSkillData == null) {
			listSkillData = new List<NationData>();
		}
	}

	public List<NationData> GetListNationData() {
		return listSkillData;
	}

	public void ClearItem() {
		listSkillData.Clear();
	}

	/// <summary>
	/// Argument order differs from field order: activeCnt comes before dec, and dec is stored in
	/// nDeckOrder.
	/// </summary>
	public void AddItem(int id, int grade, int lev, int activeCnt ,int dec) {
		NationData nation = new NationData();
		nation.nLanditemId = id;
		nation.nLandItemGrade = grade;
		nation.nLanditemLev = lev;

		nation.nDeckOrder = dec;
		nation.nActiveCnt = activeCnt;
		listSkillData.Add(nation);
	}

}
