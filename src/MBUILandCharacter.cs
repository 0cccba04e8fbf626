using UnityEngine;

/*
 * 랜드 운영화면에서 건뺏지 아래 상단 좌측에 보유중인 선택된 캐릭터 카드
 */
public class MBUILandCharacter : MonoBehaviour {
	public UISprite characterImage;
	public UILabel characterGradeLabel;
	public GameObject objSelectionOff;
	
	public void SetCharacterData(MBCharacterData data) {
		if(data == null)
			return;
		
		if(characterImage) {
			characterImage.spriteName = data.m_strThumbFile;
		}
		
		if(characterGradeLabel) {
			// The grade enum is zero-based, so one is added for display: a grade value of 0 shows
			// as "1".
			characterGradeLabel.text = ((int)(data.m_eGrade + 1)).ToString();
		}
	}
}
