/*
 * Counts the user's cards flagged as new and shows the count on each enable or on UpdateInfo; the
 * icon and the count label both hide when the count is zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBBuildingBadge : MonoBehaviour
{
	public GameObject newIcon;
	public UILabel newCountLabel;
	void OnEnable() 
	{
		UpdateInfo();
	}

	public void UpdateInfo()
	{
		int count = 0;

		List<MBInfoCard> cardList = MBUserInfo.Instance.listCard;
		for(int i = 0; i < cardList.Count; i++) {
			MBInfoCard cardInfo = cardList[i];
			if(cardInfo.isNewTag) {
				count++;
			}
		}

		if(newIcon != null) {
			newIcon.SetActive(count > 0);
		}
		
		if(newCountLabel != null) {
			newCountLabel.gameObject.SetActive(count > 0);
			newCountLabel.text = count.ToString();
		}
	}
}
