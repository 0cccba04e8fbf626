/*
 * Shows a stack of building skill icons with name labels, each fading out on its own.
 * AddSkillIndex appends an entry and redraws the slots. Update fades entries after 0.5 s and
 * removes the ones that reach zero. When the last entry is gone it starts closing the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBInGamePopupSkill : MBInGamePopupUi
{
	public UISprite[] m_skillSprite;
	public UILabel  [] m_skillLabel;

	/// <summary>
	/// Entries are kept in the order they were added. List index i is drawn in slot i.
	/// </summary>
	private List<PopupSkillInfo> m_listSkillInfo = new List<PopupSkillInfo>();

	protected override void Start()
	{
		base.Start();
	}

	public void AddSkillIndex(int nSkillID)
	{
		PopupSkillInfo data = new PopupSkillInfo();
		data.fElementAlpha = 1.0f;
		data.nSkillID = nSkillID;
		data.fStartTime = Time.realtimeSinceStartup;

		m_listSkillInfo.Add(data);

		UpdateElement();
	}

	void UpdateElement()
	{
		// Only as many entries as there are sprite slots are shown, and unused slots are hidden.
		// The code expects m_skillLabel to be at least as long as m_skillSprite.
		for (int i = 0; i < m_skillSprite.Length; ++i)
		{
            if (i < m_listSkillInfo.Count)
            {
                m_skillSprite[i].gameObject.SetActive(true);
                m_skillLabel [i].gameObject.SetActive(true);

                m_skillSprite[i].spriteName = "skill_" + m_listSkillInfo[i].nSkillID;
                m_skillSprite[i].color      = new Color(1.0f, 1.0f, 1.0f, m_listSkillInfo[i].fElementAlpha);

                m_skillLabel [i].text = MBSkillData.GetBuildingSkillByID(m_listSkillInfo[i].nSkillID).strName;
            }
			else
			{
                m_skillSprite[i].gameObject.SetActive(false);
                m_skillLabel [i].gameObject.SetActive(false);
            }
		}
	}

	protected override void Update()
	{
        base.Update();

        bool bRefresh = false;

        // The loop walks backwards, so RemoveAt does not skip the entry after the removed one.
        for (int i = m_listSkillInfo.Count - 1; 0 <= i; --i)
        {
            if (Time.realtimeSinceStartup - m_listSkillInfo[i].fStartTime > 0.5f)
            {
                // Alpha drops by one per scaled second, so a fade takes about 1 s after the 0.5 s
                // real-time hold.
                m_listSkillInfo[i].fElementAlpha -= Time.deltaTime;
                if (i < m_skillSprite.Length)
                    m_skillSprite[i].color = new Color(1.0f, 1.0f, 1.0f, m_listSkillInfo[i].fElementAlpha);

                if (m_listSkillInfo[i].fElementAlpha <= 0.0f)
                {
                    // Removing an entry shifts the later ones down a slot, so the slots are
                    // redrawn after the loop.
                    m_listSkillInfo.RemoveAt(i);

                    bRefresh = true;

                    if (m_listSkillInfo.Count == 0)
                    {
                        // Returning here skips the redraw once the popup is closing.
                        CloseStart();
                        return;
                    }
                }
            }
        }

        if (bRefresh == true)
        {
            UpdateElement();
        }
	}

	public class PopupSkillInfo
	{
		public float fStartTime;

		public int   nSkillID;
		public float fElementAlpha;
	}
}
