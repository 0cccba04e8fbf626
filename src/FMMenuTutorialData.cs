/*
 * Tracks which menu tutorials the current user has finished, using PlayerPrefs keys of the form
 * "<user id>_<name>". The constructor runs InitTutorialData, which loads the main menu step and
 * the landmark, character and skill part flags into dictionaries. The Save methods update both the
 * dictionary and PlayerPrefs, and SaveToTuto also reports the step to the server. The skip flags
 * in GetTutorialStep change only the in-memory step, which ResetMenuTuto can reload from storage.
 */
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;

public class FMMenuTutorialData
{
	#region Singleton
	static FMMenuTutorialData _instance = null;

	public static FMMenuTutorialData Instance()
	{
		if (_instance == null)
			_instance = new FMMenuTutorialData();
		
		return _instance;
	}
	#endregion

    public string tutoName;
    public FM_Main_Tuto_Step m_eStep;

    public Dictionary<LandMarkPart, bool> m_dicLandMarkData;        // Land Mark 튜토리얼 진행 여부
    public Dictionary<CharacterPart, bool> m_dicCharacterData;      // Character 튜토리얼 진행 여부
    public Dictionary<SkillPart, bool> m_dicSkillData;              // Skill 튜토리얼 진행 여부

	/// <summary>
	/// Every key includes the user id, so that id must be set before Instance() is first called;
	/// the keys read here stay tied to the id at that moment.
	/// </summary>
	public FMMenuTutorialData()
	{
        InitTutorialData();
	}

    public void CharacterTutoDataInit()
    {
        if (this.m_dicCharacterData == null)
        {
            this.m_dicCharacterData = new Dictionary<CharacterPart, bool>();
        }
        else
        {
            this.m_dicCharacterData.Clear();
        }

        // The loop covers only the value 1; a stored 1 means finished, and any other value or a
        // missing key reads as false.
        for (int i = 1; i < 2; ++i)
        {
            CharacterPart ePart = (CharacterPart)i;

            string sTutoName = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, ePart.ToString());
            bool bCompleteTuto = PlayerPrefs.GetInt(sTutoName, 0) == 1;

            this.m_dicCharacterData.Add(ePart, bCompleteTuto);
        }
    }

    public void SaveCharacterTutoPart(CharacterPart _ChracterPart)
    {
        string sTutoName = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, _ChracterPart.ToString());

        // The indexer adds the part if it is absent, and PlayerPrefs keeps the flag across
        // sessions.
        this.m_dicCharacterData[_ChracterPart] = true;
        PlayerPrefs.SetInt(sTutoName, 1);
    }

    public bool GetLandMarkTutoState(CharacterPart _ChracterPart)
    {
        // Throws KeyNotFoundException for any part CharacterTutoDataInit did not add.
        return m_dicCharacterData[_ChracterPart];
    }

    public void LandMarkTutoDataInit()
    {
        if (this.m_dicLandMarkData != null)
        {
            this.m_dicLandMarkData.Clear();
        }
        else
        {
            this.m_dicLandMarkData = new Dictionary<LandMarkPart, bool>();
        }

        // Loads parts 1 through 5.
        for (int i = 1; i < 6; ++i)
        {
            LandMarkPart ePart = (LandMarkPart)i;

            string sTutoName = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, ePart.ToString());
            bool bCompleteTuto = PlayerPrefs.GetInt(sTutoName, 0) == 1;

            this.m_dicLandMarkData.Add(ePart, bCompleteTuto);
        }
    }

    public void SaveLandMarkTutoPart(LandMarkPart _LandMarkPart)
    {
        string sTutoName = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, _LandMarkPart.ToString());

        this.m_dicLandMarkData[_LandMarkPart] = true;
        PlayerPrefs.SetInt(sTutoName, 1);
    }
    
    public bool GetLandMarkTutoState(LandMarkPart _LandMarkPart)
    {
        return m_dicLandMarkData[_LandMarkPart];
    }

    public void SkillTutoDataInit()
    {
        if (this.m_dicSkillData != null)
        {
            this.m_dicSkillData.Clear();
        }
        else
        {
            this.m_dicSkillData = new Dictionary<SkillPart, bool>();
        }
        
        string sTutoName = string.Empty;
        // Loads parts 1 and 2.
        for (int i = 1; i < 3; ++i)
        {
            SkillPart ePart = (SkillPart)i;

            sTutoName = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, ePart.ToString());
            bool bCompleteTuto = PlayerPrefs.GetInt(sTutoName, 0) == 1;

            this.m_dicSkillData.Add(ePart, bCompleteTuto);
        }
    }

    /// <summary>
    /// Marks both SkillBase and SkillNoneFree finished together, whatever part is passed.
    /// </summary>
    public void SaveSkillTutoPart(SkillPart _SkillPart)
    {
        string sTutoName = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, SkillPart.SkillBase.ToString());
        
        this.m_dicSkillData[SkillPart.SkillBase] = true;
		PlayerPrefs.SetInt(sTutoName, 1);
		
		sTutoName = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, SkillPart.SkillNoneFree.ToString());
        
        this.m_dicSkillData[SkillPart.SkillNoneFree] = true;
        PlayerPrefs.SetInt(sTutoName, 1);
    }

    public bool GetSkillTutoState(SkillPart _SkillPart)
    {
        return m_dicSkillData[_SkillPart];
    }

    public void InitTutorialData()
    {
        this.tutoName = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, "MenuTuto");
        // A missing key yields 0; in that case the key is written back as 0, so it exists from
        // then on.
        this.m_eStep = (FM_Main_Tuto_Step)PlayerPrefs.GetInt(this.tutoName, 0);

        if ((int)this.m_eStep == 0)
        {
            PlayerPrefs.SetInt(this.tutoName, 0);
        }

        LandMarkTutoDataInit();
        CharacterTutoDataInit();
        SkillTutoDataInit();
    }

    public void SaveToTuto(FM_Main_Tuto_Step _eStep, bool bInit = false)
    {
        this.tutoName = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, "MenuTuto");

        // Once the step is Max, later calls are ignored unless bInit is true, which lets a reset
        // move the step back. Each accepted step is stored locally and also sent to the server
        // through a coroutine on the main frame, with no callback.
        if (this.m_eStep != FM_Main_Tuto_Step.Max || bInit == true)
        {
            this.m_eStep = _eStep;
            PlayerPrefs.SetInt(this.tutoName, (int)_eStep);

            int iServerStep = (int)_eStep;
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSaveTutorial(iServerStep.ToString(), null));
        }
    }

	public void InitTutoStep()
	{
		// Sets only the in-memory step; nothing is written to PlayerPrefs or the server.
		this.m_eStep = FM_Main_Tuto_Step.Shop;
	}

	public FM_Main_Tuto_Step GetTutorialStep()
	{
		// Either flag forces Max into the in-memory step but not into PlayerPrefs.
		if (MBConst.SKIP_TUTORIAL == true)
		{
			this.m_eStep = FM_Main_Tuto_Step.Max;
		}

		if (MBConst.SKIP_MENU_TUTORIAL == true)
		{
			this.m_eStep = FM_Main_Tuto_Step.Max;
		}

		return this.m_eStep;
	}

    public void ResetMenuTuto()
    {
        this.tutoName = string.Format("{0}_{1}", MBUserInfo.Instance.strUID, "MenuTuto");
        // Reloads the stored step, dropping in-memory changes such as InitTutoStep's Shop or a
        // skip-flag Max.
        this.m_eStep = (FM_Main_Tuto_Step)PlayerPrefs.GetInt(this.tutoName, 0);

		Debug.LogRed("-- Reset TutoStep: " + this.m_eStep.ToString());
    }
}
