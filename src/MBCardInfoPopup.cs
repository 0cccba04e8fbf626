/*
 * Shows one card's details. StartPopup stores the card, fills the skill text for index 0 and the
 * title and info labels, and then builds a card frame under m_objCard. It sets that frame's layers
 * and panel depth and lights the first skill icons. SetSkillInfo and UpdateText both need the
 * stored card and log and return without one. Finish destroys the frame instance that StartPopup
 * creates.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MBCardInfoPopup : MBPopupLayer {

	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_CardInfo";

	public List<GameObject> m_listBtnSkill;

	public GameObject m_objBtnBg;
	public GameObject m_objBtnClose;
	public GameObject m_objTextTitle;
	public GameObject m_objTextInfo;
	public GameObject m_objTextSkill;
	public GameObject m_objCard;
	public GameObject m_objCardPrefab;
	public MBGrid m_gridSkill;

	MBInfoCard m_infoCard;
	int m_nSkillIdx = 0;

	protected override void Start () {
		base.Start ();
	}

	void Finish()
	{
		Destroy (this.m_objCardPrefab);
	}

	protected override void Update () {
	}

	public void OnClickedClose() {
        CloseStart ();
	}

	public void OnClickedBg() {
	}

	public void OnClickedSkill(GameObject srcObj)
	{
		// Finds the clicked object's position in m_listBtnSkill. An object that is not in the list
		// leaves nIdx at -1 and returns early.
		int nIdx = -1;
		for (int i=0; i<m_listBtnSkill.Count; i++) {
			if (m_listBtnSkill[i] == srcObj)
			{
				nIdx = i;
				break;
			}
		}
		if (nIdx < 0)
			return;
	}

	public void StartPopup(MBInfoCard objInfoCard){
		if (objInfoCard == null) {
			MBUtil.Log("[StartPopup] InfoCard is null");
			return;
		}
		m_infoCard = objInfoCard;
		// m_infoCard must be set before these calls, or both log and return.
		SetSkillInfo (0);
		UpdateText ();

		m_objCardPrefab = GameObject.Instantiate (MBResMng.GetGameObject (MBRES.CARD_FRAME_1));
		m_objCardPrefab.transform.parent = m_objCard.transform;
		m_objCardPrefab.layer = m_objCard.layer;
		// Passing true includes inactive children, so the whole frame renders on the same layer as
		// m_objCard.
		foreach (Transform t in m_objCardPrefab.GetComponentsInChildren<Transform>(true))
            t.gameObject.layer = m_objCard.layer;

        var pnl = m_objCardPrefab.GetComponent<UIPanel>();
        // Depth 10 is applied only when the frame prefab carries a UIPanel.
        if (pnl != null) pnl.depth = 10;

        m_objCardPrefab.transform.localPosition = Vector3.zero;
		m_objCardPrefab.transform.localScale = Vector3.one;

		MBUtil.SetCardImg (objInfoCard, m_objCardPrefab, false);

		// 스킬 표시
		int nSkillCount = objInfoCard.GetSkillNumber ();
		// Each grid element's first child holds the skill icon. The first nSkillCount icons get a
		// sprite named "skill_" plus the skill id, so skill 3 gives "skill_3", and the rest are
		// hidden. If the grid has fewer elements than the card has skills, the extra skills are
		// not shown.
		for (int i=0; i<m_gridSkill.Elements.Count; i++)
		{
			UISprite skillImg = m_gridSkill.Elements[i].gameObject.transform.GetChild(0).gameObject.GetComponent<UISprite>();
			if(skillImg == null){
				continue;
			}
			if(i < nSkillCount)
			{
				skillImg.enabled = true;
				skillImg.spriteName = "skill_" + (objInfoCard.m_cardSkill[i].m_nSkill);
			}else{
				skillImg.enabled = false;
			}
		}
	}

	public void SetSkillInfo(int nIdx)
	{
		// The index is bounded by the button count, not the skill count. In-range indices past the
		// card's skills clear the text, so with 3 buttons and 1 skill, indices 1 and 2 give an
		// empty label.
		if (nIdx < 0 || nIdx >= m_listBtnSkill.Count)
			return;
		if (m_infoCard == null) {
			MBUtil.Log("[SetSkill] InfoCard is null");
			return;
		}

		m_nSkillIdx = nIdx;

		if (nIdx < m_infoCard.GetSkillNumber()) {
			MBNGUIUtil.SetLabelText (m_objTextSkill, "Skill Info Text");
		} else {
			MBNGUIUtil.SetLabelText (m_objTextSkill, string.Empty);
		}
	}

	public void UpdateText()
	{
		if (m_infoCard == null) {
			MBUtil.Log("[UpdateText] InfoCard is null");
			return;
		}
		// The title and info come from the card data behind m_infoCard.
		MBNGUIUtil.SetLabelText (m_objTextTitle, m_infoCard.GetCard().StrName);
		MBNGUIUtil.SetLabelText (m_objTextInfo, m_infoCard.GetCard().StrInfo);
	}
}
