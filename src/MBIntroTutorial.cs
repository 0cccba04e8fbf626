/*
 * Runs the intro tutorial as a step counter. Each index is looked up in MBIntroTutorialData, and
 * the entry either shows a balloon beside the left or right character (type 1) or opens the
 * character selection screen (type 2). Balloon clicks and ClickSelectChar move forward through
 * NextTutorial. When an index has no entry, the intro is marked finished and the tutorial manager
 * switches to the in-game state. The slot picked on the selection screen, m_nSelectChar, becomes a
 * character id through GetSelectCharId, which later steps use to choose their model.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MBIntroTutorial : MonoBehaviour {
	public enum TutorialTarget {
		NULL	= 0,
		LEFT	= 1,
		RIGHT	= 2,
	}
	public GameObject m_objLeftChar;
	public GameObject m_objLeftCharImg;
	public UILabel m_objLeftBalloonText;
	public UISprite m_objLeftBalloonSprite;
	public string strLeftCharName;
	public GameObject m_objRightChar;
	public GameObject m_objRightCharImg;
	public UILabel m_objRightBalloonText;
	public UISprite m_objRightBalloonSprite;
	public string strRightCharName;
	public GameObject	m_objFinger;
	public GameObject	m_objTouchBg;
	public GameObject	m_objLayer;
	public GameObject	m_obj3DCharacters;
	public GameObject m_objTotalCharSelect;

	public UILabel m_labelTitle;
	public UILabel m_lableInfo;

	public List<GameObject> m_listObjSelectOn;

	public List<GameObject> m_listObjSelectOff;

	public List<Animator>	m_listAnmator;
	public List<GameObject> m_objcharList;

	/// <summary>
	/// Chooses which balloon TextUpdate writes to and which slot SetCharImg fills. It stays NULL
	/// until the first TargetSet, and NULL is handled the same as RIGHT.
	/// </summary>
	private TutorialTarget	m_eTarget = TutorialTarget.NULL;
	private int m_nTutoIdx;

	private GameObject objChar = null;
	private Animator m_AnimChessMan = null;
	private int m_nSelectChar = 0;
	private int nSelectId;
	private bool bCharSelect = false;
	private bool bIntroEnd = false;

	void Start() {
		strLeftCharName	= string.Empty;
		strRightCharName = string.Empty;
		m_objFinger.SetActive(false);
		m_objTouchBg.SetActive(false);
		m_objTotalCharSelect.SetActive(false);
		// Set to 2 so the NextTutorial call right after it moves to step 3, the first step shown.
		m_nTutoIdx = 2;
		NextTutorial();
		// Puts the overlay and the 3D selection models on layer 14, the same layer SetCharImg
		// gives each model it loads.
		MBUtil.SetLayerIncludeChild(m_objLayer, 14);
		MBUtil.SetLayerIncludeChild(m_obj3DCharacters, 14);
	}

	public void StartTutorial() {
		NextTutorial();
	}

	/// <summary>
	/// Loads or reuses a model under the current side's image slot, then applies scale, position
	/// and rotation. Example: folder "0" with slot 1 selected gives id 61073, so the model loaded
	/// is "M06_B01" from folder "M06".
	/// </summary>
	public void SetCharImg(string img, bool bFlip, Vector3 _vPos, float _scale, Vector3 _vRotate, string _strFoldName, string _AniName) {

		m_AnimChessMan = null;
		objChar = null;

		Vector3 vScale = Vector3.one*_scale;

		// Folder "0" means the model follows the character picked earlier; the id comes from
		// GetSelectCharId, so the preselected first character counts as picked.
		if(_strFoldName == "0") {
			switch(GetSelectCharId()) {
				case 61079:
				{
					_strFoldName = "M07";
					img = "M07_B01";
				}
				break;
				case 61073:
				{
					_strFoldName = "M06";
					img = "M06_B01";
				}
				break;
				case 61085:
				{
					_strFoldName = "M08";
					img = "M08_B01";
				}
				break;
				default:
				{
					_strFoldName = "M08";
					img = "M08_B01";
				}
				break;
			}
		}
		var vPos = _vPos;
		var vRotate = _vRotate;
		if(m_eTarget == TutorialTarget.LEFT){
			// The cached name keeps the existing model when consecutive steps on one side use the
			// same image. Start clears both names, so the first step on each side always loads.
			if(strLeftCharName != img){
				strLeftCharName = img;
				if(m_objLeftCharImg.transform.childCount > 0) {
					UnityEngine.Object.Destroy(m_objLeftCharImg.transform.GetChild(0).gameObject);
					objChar = MBUtil.LoadPrefabOrigTransform(string.Format(MBResConst.chessman,_strFoldName.ToLower())+ "/"+img, m_objLeftCharImg, true, 2);
				}
				else {
					objChar = MBUtil.LoadPrefabOrigTransform(string.Format(MBResConst.chessman,_strFoldName.ToLower())+ "/"+img, m_objLeftCharImg, true, 2);
				}

			}
			else {
				// Relies on the slot still holding the child loaded for this name, because
				// GetChild(0) throws on an empty transform.
				objChar = m_objLeftCharImg.transform.GetChild(0).gameObject;
			}
		}
		else {
			if(strRightCharName != img){
				strRightCharName = img;
				if(m_objRightCharImg.transform.childCount > 0) {
					UnityEngine.Object.Destroy(m_objRightCharImg.transform.GetChild(0).gameObject);	
					objChar = MBUtil.LoadPrefabOrigTransform(string.Format(MBResConst.chessman,_strFoldName.ToLower())+ "/"+img, m_objRightCharImg, true, 2);
				}
				else {
					objChar = MBUtil.LoadPrefabOrigTransform(string.Format(MBResConst.chessman,_strFoldName.ToLower())+ "/"+img, m_objRightCharImg, true, 2);
				}

			}
			else {
				objChar = m_objRightCharImg.transform.GetChild(0).gameObject;
			}
		}

		if(objChar != null) {
			MBUtil.SetLayerIncludeChild(objChar, 14);
			// Strips the MBChessMan component from the shown model, then takes its Animator and
			// sets the MENU flag on it.
			UnityEngine.Object.Destroy(objChar.transform.GetComponent<MBChessMan>());
			objChar.transform.localScale = vScale;
			objChar.transform.localPosition = vPos;
			objChar.transform.rotation = Quaternion.Euler(vRotate);
			objChar.SetActive(true);
			m_AnimChessMan = objChar.transform.GetComponent<Animator>();
			m_AnimChessMan.SetBool(MBCharAniConst.MENU, true);
		}
	}

	/// <summary>
	/// Shows only the speaking side's character and turns the touch background on.
	/// </summary>
	void TargetSet(TutorialTarget eTarget) {
		m_objTouchBg.SetActive(true);
		m_eTarget = eTarget;
		if(eTarget == TutorialTarget.LEFT) {
			m_objLeftChar.SetActive(true);
			m_objRightChar.SetActive(false);
		}
		else {
			m_objLeftChar.SetActive(false);
			m_objRightChar.SetActive(true);
		}
	}

	void TagetView(bool bView) {
		m_objLeftChar.SetActive(bView);
		m_objRightChar.SetActive(bView);
	}

	public void OnclickBalloon() {
		NextTutorial();
	}
	public void BackTutorial() {
		m_nTutoIdx--;
		if(m_nTutoIdx == 5) {
			m_nTutoIdx = 7;
		}
		m_nTutoIdx = 3;
		UpdateTutorial();
	}
	/// <summary>
	/// Moves forward one step, but jumps from 5 straight to 7. For example, from 4 the next index
	/// is 7, so steps 5 and 6 are never reached going forward.
	/// </summary>
	public void NextTutorial() {

		m_nTutoIdx++;
		if(m_nTutoIdx == 5) {
			m_nTutoIdx = 7;
		}
		UpdateTutorial();
	}

	void TextUpdate(string str) {
		if(m_eTarget == TutorialTarget.LEFT) {
			m_objLeftBalloonText.text = str;
		}
		else {
			m_objRightBalloonText.text = str;
		}
	}

	public int GetTutoIdx() {
		return m_nTutoIdx;
	}

	void UpdateTutorial() {
		MbIntroTutoData data = MBIntroTutorialData.GetData(m_nTutoIdx);
		if(data == null) {
			bIntroEnd = true;
			MBTutorialManager.Instance().SetTutorialState(TutorialType.INGAME);
			return;
		}
		if(data.m_nTutoType == 1) {
			TargetSet((TutorialTarget )data.m_nTarget);
			SetCharImg(data.m_charImg, data.bFlip, data.m_vPos, data.m_fScale, data.m_vRotation, data.m_strCharFolder, data.m_charAniName);
			string strTemp = data.m_Ment;
			// The text is used as a format string only when m_bMentAdd is set and a nickname
			// exists. Otherwise it is shown as is, placeholders included.
			if(data.m_bMentAdd == true) {
				if(MBUserInfo.Instance.strNickname != null) {
					strTemp = string.Format(strTemp, MBUserInfo.Instance.strNickname);
				}
			}
			TextUpdate(strTemp);
		}
		else if(data.m_nTutoType == 2) {
			// bCharSelect stays false until ClickSelectChar confirms. Both balloons and the touch
			// background are hidden, and the current slot is highlighted.
			bCharSelect = false;
			TagetView(false);
			m_objTouchBg.SetActive(false);
			m_objTotalCharSelect.SetActive(true);
			m_obj3DCharacters.SetActive(true);
			SetClickChar();
		}
	}

	/// <summary>
	/// Confirms the highlighted slot and continues to the next step, where a "0" folder model
	/// follows this choice.
	/// </summary>
	public void ClickSelectChar() {
		bCharSelect = true;
		m_objTotalCharSelect.SetActive(false);
		m_obj3DCharacters.SetActive(false);
		MBSoundManager.Instance().PlayOneShot("touch", 1f);
		NextTutorial();
	}

	/// <summary>
	/// Slot 0 gives 61079, slot 1 gives 61073 and slot 2 gives 61085. Any other index falls back to
	/// 61079. The result is also kept in nSelectId.
	/// </summary>
	public int GetSelectCharId() {

		switch(m_nSelectChar) {
			case 0:
				nSelectId = 61079;
				break;
			case 1:
				nSelectId = 61073;
				break;
			case 2:
				nSelectId = 61085;
				break;
			default:
				nSelectId = 61079;
				break;
		}

		return nSelectId;
	}

	public void SetClickChar() {

		// The selected slot gets its "on" marker, a random IDLE02 or IDLE03 trigger (Range(0, 2)
		// yields 0 or 1) and mouse spinning. Every other slot has spinning blocked. m_listAnmator
		// needs at least as many entries as m_listObjSelectOn.
		for(int i = 0; i < m_listObjSelectOn.Count; i ++) {
			
			if(m_nSelectChar == i) {
				m_listObjSelectOn[i].SetActive(true);
				string strAniName = string.Empty;
				int nSelectIdle = UnityEngine.Random.Range(0, 2);
				strAniName = (nSelectIdle == 0) ? MBCharAniConst.IDLE02 : MBCharAniConst.IDLE03;
				m_listAnmator[i].SetTrigger(strAniName);
				m_listAnmator[i].GetComponent<SpinWithMouse>().isRotationBan = false;
			}
			else {
				m_listObjSelectOn[i].SetActive(false);
				m_listAnmator[i].GetComponent<SpinWithMouse>().isRotationBan = true;
			}
		}

		// The "off" markers are the inverse, shown on every slot except the selected one.
		for(int i = 0; i < m_listObjSelectOff.Count; i ++) {
			if(m_nSelectChar == i) {
				m_listObjSelectOff[i].SetActive(false);
			}
			else {
				m_listObjSelectOff[i].SetActive(true);
			}
		}
	}

	public void CharacterClick(GameObject Character)
	{
		// The clicked object's name must be its slot index as an integer, or int.Parse throws.
		// Clicking the slot that is already selected does nothing, so the touch sound and voice
		// play only on a change.
		if(m_nSelectChar != int.Parse(Character.name)) {
			m_nSelectChar = int.Parse(Character.name);
			MBSoundManager.Instance().PlayOneShot("touch", 1f);
			MBSoundManager.Instance().PlayCharacterVoice(GetSelectCharId(), "good", (float)0);
			SetClickChar();
		}
	}

	public bool IsCharSelect() {
		return bCharSelect;
	}

	public bool ISIntroEnd() {
		return bIntroEnd;
	}
}
