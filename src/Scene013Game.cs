/*
 * Runs the in-game board scene as a UI state. Awake registers the instance with MBGamePlayManager,
 * and Start builds the board, popups, effect pools and chat. After that, Update ticks the game and
 * auto-play managers once per frame and turns a single-finger drag into camera pan and zoom.
 * Skill, lucky and multiplier effects spawn over the pieces with a shared black backdrop, and
 * MBGlobal.DelayFunc schedules their hides and the game-state changes that follow. Pooled effects
 * are checked out through MBMemoryPool, and a reconnect path started by ReConnectGameStart clears
 * transient state, reconnects behind a cooldown and retry counters, then requests the user list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


using SampleClassLibrary;

public class Scene013Game : MBSceneUIState
{
	[Header("[Scene013Game]")]
	public GameObject m_objGame;

	[HideInInspector]
	public GameObject m_objTurnCnt;
	public GameObject m_objBoard4;
	public GameObject m_objBoardOver;
	public GameObject m_objGameChessMan;
	public GameObject m_objChessManOver;
	public GameObject m_objGame3D;
	public GameObject m_objGameCard;
	public GameObject m_objGameUI;
	public GameObject m_objGameUIPopup;

	/// <summary>
	/// Start-effect objects, one per mode. LoadPrefabNewFirst loads them lazily, and SetStartEffect
	/// toggles them so only the one for the current mode shows.
	/// </summary>
	GameObject	m_objStartEffect;
	GameObject	m_objStartEffect_Competition;

	public GameObject m_objSideLight;
	public GameObject m_objAutoOn;
	[HideInInspector]
	public GameObject m_objCheckBlue;
	[HideInInspector]
	public UIButton m_buttonExit;
	public MBBondCard m_objBondCard;

	public GameObject m_objMoneyText;
	/// <summary>
	/// Child label and background of m_objMoneyText. Start looks them up, and SetMoneyEffectDelay
	/// looks them up again if they are still unset.
	/// </summary>
	UILabel m_labelMoneyTextChild;
	UISprite m_imglMoneyBgChild;

	/// <summary>
	/// SetBackGround casts MBGamePlayManager.GetChannelImgIdx straight to this enum, so these
	/// numbers must match the channel image indices. NULL and any value outside the list map to an
	/// empty name.
	/// </summary>
	public enum MB_BACKGROUND_NAME
	{
		NULL = 0,
		CITY,
		FOREST,
		GHOST_TOWN,
		ICE_CASTLE,
		SPACE_STATION,
		DARK_CITY,
	}



	/// <summary>
	/// Holding parent for every pooled effect. Instances are created under it, and SelectDelete
	/// moves them back under it when they expire.
	/// </summary>
	public GameObject m_ojbMemoryPool;

	public MBMemoryPool m_objDragonBall;
	public MBMemoryPool m_objLightWall;
	public MBMemoryPool m_MoneyEffect3;
	public MBMemoryPool m_MoneyEffect4;
	/// <summary>
	/// Tags a pool. The tag name plus the slot index becomes each instance's GameObject name.
	/// </summary>
	public enum MB_POOL_TYPE
	{
		ConLandEffect = 0,
		LightWall,
		MONEYEFFECT3,
		MONEYEFFECT4,
	}

	/// <summary>
	/// Fixed-size pool of effect instances keyed 0..count-1. Call SetEffectCount, SetEndTime and
	/// SetEffectType first, then InitEffect, which reads the count and the type. SetEffect checks
	/// an instance out, and a DelayFunc returns it after fEndtime seconds.
	/// </summary>
	public class MBMemoryPool
	{
		/// <summary>
		/// Number of instances InitEffect creates. Changing it has no effect until InitEffect runs
		/// again.
		/// </summary>
		private int nEffectMaxCount;
		/// <summary>
		/// Seconds an instance stays checked out before SetEffect's delayed callback returns it.
		/// </summary>
		private float fEndtime;
		private MB_POOL_TYPE eType;
		public Dictionary<int, PoolData> dicObj;

		public void SetEffectCount(int nValue)
		{
			nEffectMaxCount = nValue;
		}

		public MB_POOL_TYPE GetEffectType()
		{
			return eType;
		}

		public void SetEndTime(float _fEndtime)
		{
			fEndtime = _fEndtime;
		}

		public void SetEffectType(MB_POOL_TYPE _eType)
		{
			eType = _eType;
		}

		/// <summary>
		/// Returns one instance: hides it, marks its slot free and reparents it under the scene's
		/// memory-pool root. An entry whose index is not in the dictionary, or whose effect object
		/// is gone, is left untouched.
		/// </summary>
		public void SelectDelete(PoolData _data)
		{
			if (dicObj.ContainsKey(_data.m_nIdx) && dicObj[_data.m_nIdx].m_objEffect != null)
			{
				dicObj[_data.m_nIdx].m_objEffect.SetActive(false);
				dicObj[_data.m_nIdx].m_bLife = false;
				dicObj[_data.m_nIdx].m_objEffect.transform.parent = MBGamePlayManager.Instance().m_SceneGame.m_ojbMemoryPool.transform;
			}
		}

		/// <summary>
		/// Returns the first free slot found and marks it live before returning. Gives -1 when
		/// every slot is live.
		/// </summary>
		public int EmptyGetEffectKey()
		{
			foreach (KeyValuePair<int, PoolData> pair in dicObj)
			{
				if (pair.Value.m_bLife == false)
				{
					pair.Value.m_bLife = true;
					return pair.Key;
				}
			}

			return -1;
		}

		/// <summary>
		/// Rebuilds the pool by loading nEffectMaxCount copies of the named prefab under _obj, each
		/// hidden and free. A count of 24 gives keys 0..23. A count of zero leaves the pool empty,
		/// so SetEffect then returns null.
		/// </summary>
		public void InitEffect(string _effectName, GameObject _obj)
		{
			if (dicObj == null)
			{
				dicObj = new Dictionary<int, PoolData>();
			}

			// Existing entries are dropped before refilling, so keys start again at 0.
			dicObj.Clear();

			for (int i = 0; i < nEffectMaxCount; i++)
			{
				PoolData data = new PoolData();
				data.m_objEffect = MBUtil.LoadPrefabInitTransform(_effectName, _obj, 2);
				data.m_objEffect.name = eType.ToString() + " i :" + i.ToString();
				data.m_objEffect.SetActive(false);
				data.m_nIdx = i;
				data.m_bLife = false;

				// Keys are unique by construction here; the check only guards against a repeated
				// add.
				if (dicObj.ContainsKey(data.m_nIdx) == false)
				{
					dicObj.Add(data.m_nIdx, data);
				}
			}
		}

		/// <summary>
		/// Checks out a free instance, moves it under _parent and shows it. When all slots are
		/// live, EmptyGetEffectKey gives -1, which is not a key, so null is returned and callers
		/// must handle it.
		/// </summary>
		public GameObject SetEffect(GameObject _parent, Vector3 vPos)
		{
			int nKey = EmptyGetEffectKey();
			if (dicObj.ContainsKey(nKey) == false)
			{
				return null;
			}

			PoolData poolData = dicObj[nKey];
			MBUtil.ChangeParent(_parent, poolData.m_objEffect, true);

			// Vector3.zero means "keep the local position ChangeParent left", so this argument
			// cannot place an effect exactly at the parent's origin.
			if (vPos != Vector3.zero)
			{
				poolData.m_objEffect.transform.localPosition = vPos;
			}

			poolData.m_objEffect.SetActive(true);

			// The captured slot is returned after fEndtime seconds; for example, the money pools
			// use 3 s.
			MBGlobal.Instance().DelayFunc(fEndtime, () =>
			{
				SelectDelete(poolData);
			});

			return poolData.m_objEffect;
		}

		/// <summary>
		/// One pool slot. m_nIdx equals its dictionary key, and m_bLife is true while the instance
		/// is checked out.
		/// </summary>
		public class PoolData
		{
			public int m_nIdx;
			public MB_POOL_TYPE e_type;
			public bool m_bLife;
			public GameObject m_objEffect;
		}
	}

	public GameObject m_objBoardParent;

	[Header("[채팅]")]
	public FMChat m_chat;

	public Dictionary<MB_CHESSMAN, GameObject> m_dicEmoticon;
	public GameObject m_objEmoBalloonBtn;

	public BoxCollider m_emoBox;
	public BoxCollider m_emoBtnBox;

	[Header("[==========]")]
	[HideInInspector]
	public GameObject m_objBackGround;
	[HideInInspector]
	public GameObject m_objSimpleSlot;
	[HideInInspector]
	public GameObject m_objSimpleSlotMini;
	[HideInInspector]
	public GameObject m_objPopupMission;
	[HideInInspector]
	public GameObject m_objSPMission;
	[HideInInspector]
	public GameObject m_objCompetitionMission;

	public Animator m_AniTutoDice;

	public bool m_bBurstFirstPossible;
	public GameObject m_objHighlightObject;
	public bool m_bClickAuto;
	public bool m_bOutBtn;
	public bool m_bGetReward;
	public int m_nBuildPartsCount;
	public MBUIRenderTexture m_texRenderTexture;
	public Camera mbuiCamera;

	//결과창
	[HideInInspector]
	public GameObject m_resultPop;
	public FMComResultPopup m_scriptComResult;

	private UISprite m_objBlackBg = null;
	private GameObject m_goRouletteFrame = null;

	/// <summary>
	/// Competition time limit in seconds. UpdateLimitTime counts it down against fLimitTime.
	/// </summary>
	public int m_nLimitTime = 120;

	public List<UILabel> m_labelCustomerlist;
	public List<BoxCollider> m_boxCustomerlist;

	public FMMoneyProcess m_objMoneyProcess;

	public bool m_bReConnectIng;
	public bool m_blimitTime = false;

	[HideInInspector]
	public GameObject m_objWatingText = null;
	public UILabel m_LabelWatingText = null;

	private GameObject objEmoTicon;

	private Dictionary<int, List<string>> m_dicCharAniName;
	/// <summary>
	/// Time accumulated while EmoTiconDelay is set; Update clears both together.
	/// </summary>
	private float fTime;
	public bool EmoTiconDelay;
	private Vector2 touchPos;
	private bool isDraging;
	private Vector2 midleTouchPos;
	private Vector3 currCamPos;
	private float currZoomSize;
	private float minZoomSize;
	/// <summary>
	/// Per-seat seconds an emoticon has been shown, keys 0..3. Start fills it, and Update pairs it
	/// with bEmoAni by index.
	/// </summary>
	private Dictionary<int, float> fDicEmoTime;
	private string strCheatSpeed = string.Empty;
	/// <summary>
	/// Last amount passed to SetMoneyTextNew, after flooring.
	/// </summary>
	private double dBundleMoney;
	public bool bCompulsionVisibleOff;

	[Header("[아트라스]")]
	public UIAtlas m_atlasLine1;
	public UIAtlas m_atlasLine2;
	public UIAtlas m_atlasLine3;
	public UIAtlas m_atlasLine4;

	[Header("[OpenCardPack]")]
	private bool bSceneLoading;

	public float ZoominTime = 1.5f;
	public float ZoominXPos = 180f;
	public float ZoomOutDelayTime = 1.5f;
	public float ZoomOutTime = 1.5f;

	/// <summary>
	/// Write-only switch for the emoticon touch area. It toggles the button's collider when one is
	/// assigned and falls back to m_emoBox otherwise.
	/// </summary>
	public bool EmoticonBalloon
	{
		set
		{
			if (m_emoBtnBox != null)
			{
				m_emoBtnBox.enabled = value;
			}
			else
			{
				m_emoBox.enabled = value;
			}
		}
	}

	#region Prop

	/// <summary>
	/// Every assignment is written to the debug log.
	/// </summary>
	public int LimitTime
	{
		get
		{
			return m_nLimitTime;
		}

		set
		{
			Debug.Log1("value : " + value);
			m_nLimitTime = value;
		}
	}
	public bool IsLimitTime
	{
		get
		{
			return m_blimitTime;
		}
		set
		{
			m_blimitTime = value;
		}
	}
	/// <summary>
	/// Picks the battle music by mode and turn: the normal or challenge track, switching to its
	/// warning variant once GetCurTurn is at or below the mode's threshold. The name check stops
	/// repeated calls from restarting a track that is already playing.
	/// </summary>
	public void IngamePlayBgm()
	{
		if (MBGlobal.Instance().IsCompetition == false)
		{
			if (MBGamePlayManager.Instance().GetCurTurn() <= MBConst.nNormalChangeSoundTurn)
			{
				if (MBSoundManager.Instance().CurPlayBGMSoundName != "BGM_ingame_normal_warning")
				{
					MBSoundManager.Instance().PlayBGM_N("BGM_ingame_normal_warning",true);
				}
			}
			else
			{
				if (MBSoundManager.Instance().CurPlayBGMSoundName != "BGM_ingame_normal")
				{
					MBSoundManager.Instance().PlayBGM_N("BGM_ingame_normal",true);
				}
			}
		}
		else
		{
			if (MBGamePlayManager.Instance().GetCurTurn() <= MBConst.nCompetitionChangeSoundTurn)
			{
				if (MBSoundManager.Instance().CurPlayBGMSoundName != "BGM_ingame_challenge_warning")
				{
					MBSoundManager.Instance().PlayBGM_N("BGM_ingame_challenge_warning",true);
				}
			}
			else
			{
				if (MBSoundManager.Instance().CurPlayBGMSoundName != "BGM_ingame_challenge")
				{
					MBSoundManager.Instance().PlayBGM_N("BGM_ingame_challenge",true);
				}
			}
		}
	}
	#endregion

	// Skill cheat ui.
	private enum DEBUG_VALUE_TYPE
	{
		OFF = 0,
		CHARACTER,
		DICE,

		MAX,
	}
	/// <summary>
	/// Skill cheat state. m_eDebugValueType is the current mode of the cycling OnGUI button, and
	/// m_bDebugButtonClick makes the matching show or hide call run once on the next OnGUI pass
	/// after a click.
	/// </summary>
	private bool m_bDebugButtonClick = false;
	private DEBUG_VALUE_TYPE m_eDebugValueType = DEBUG_VALUE_TYPE.OFF;
	private bool m_bShowDebugSkillValueButton = false;
	public bool IsShowDebugSkillValueButton { set { m_bShowDebugSkillValueButton = value; } }
	/// <summary>
	/// Loads the mode's start effect, the blue "me" arrow over the pieces and the exit button. Each
	/// is null-checked first, so repeated calls reuse what is already loaded. Start calls this
	/// last.
	/// </summary>
	public void LoadPrefabNewFirst()
	{
		if (MBGlobal.Instance().IsCompetition == false)
		{
			if (m_objStartEffect == null)
				m_objStartEffect =  MBUtil.LoadPrefabOrigTransform(string.Format("{0}Start_Effect", MBResConst.BUNDLE_INGAME_PATH_NEW), m_objGame, true, 1);
		}
		else
		{
			if (m_objStartEffect_Competition == null)
				m_objStartEffect_Competition =  MBUtil.LoadPrefabOrigTransform(string.Format("{0}Start_Effect_Competition", MBResConst.BUNDLE_INGAME_PATH_NEW), m_objGame, true, 1);
		}

		if (m_objCheckBlue == null)
		{
			m_objCheckBlue = MBUtil.LoadPrefabOrigTransform(string.Format("{0}arrow_me_idle_new", MBResConst.BUNDLE_INGAME_PATH_NEW), m_objChessManOver, true, 1);
		}

		if (m_buttonExit == null)
		{
			GameObject objButtonExit = MBUtil.LoadPrefabOrigTransform(string.Format("{0}Exit_Button", MBResConst.BUNDLE_INGAME_PATH_NEW), m_objGameUI, true, 1);
			if (objButtonExit != null)
			{
				m_buttonExit = objButtonExit.GetComponent<UIButton>();
			}
		}
	}

	public void SetExitBtn(bool _bVisible)
	{
		if (m_buttonExit != null)
		{
			m_buttonExit.gameObject.SetActive(_bVisible);
		}
	}

	public void SetSideLight(bool _bVisible)
	{
		if (m_objSideLight != null)
		{
			m_objSideLight.SetActive(_bVisible);
		}
	}

	public void LoadPrefabNewSecond()
	{
	}
	/// <summary>
	/// Pan limits for the camera drag in Update: x is clamped to ±m_disX_max and y to ±m_disY_max
	/// around the origin.
	/// </summary>
	float m_disX_max = 400.0f;
	float m_disY_max = 300.0f;
	/// <summary>
	/// Registers this scene as MBGamePlayManager.m_SceneGame so other objects reach it through the
	/// manager. On screens whose aspect ratio exceeds 0.5625 (9/16) with a nonzero gap, the y limit
	/// becomes 300 × (1 − 3 × Gap); for example, Gap 0.05 gives 255.
	/// </summary>
	void Awake ()
	{
		MBGamePlayManager.Instance().m_SceneGame = this;

		m_goRouletteFrame = null;

		m_disX_max = 400.0f;

		if (MBCameraScale.AspectRatio > 0.5625f)
		{
			if (Mathf.Abs(MBCameraScale.Gap)> 0.001f)
			{
				m_disY_max = 300.0f * (1.0f - (MBCameraScale.Gap * 3.0f));
			}
		}
	}

	protected override void OnDestroy()
	{
		Debug.Log("$$$ Game013Scene Destroy");
		base.OnDestroy();
	}

	/// <summary>
	/// A lucky skill shows only a balloon over the piece; no effect prefab is spawned.
	/// </summary>
	public void PlayLuckySkill(MBChessMan curChessman, int nLuckyIdx)
	{
		Singleton<FMSKillBalloonManager>.Instance.MakeBalloon(curChessman, FMSKillBalloonManager.BalloonShowType.Lucky , FMSKillBalloonManager.BalloonSkillType.Null ,nLuckyIdx);
	}

	/// <summary>
	/// Shows the building-skill balloon, then spawns a nation-skill prefab on the land's board
	/// overlay at local y 160 and raises the black backdrop. The icon stays unset when design data
	/// has no entry for nSkillIdx. The layer is changed on the new object and all its children so
	/// everything draws on the in-game chat layer.
	/// </summary>
	public void PlayNationSkill(MBChessMan curChessman, int nSkillIdx, int nLandId, bool bWarring)
	{
		Singleton<FMSKillBalloonManager>.Instance.MakeBalloon(curChessman, FMSKillBalloonManager.BalloonShowType.Building, FMSKillBalloonManager.BalloonSkillType.Null, nSkillIdx,false,0,bWarring);

		MBLand curLand = MBLandManager.Instance().GetLandById(nLandId);
		GameObject newNation = MBUtil.LoadPrefabOrigTransform(string.Format("{0}NationSkill_new", MBResConst.IN_GAME_PREFAB_PATH), curLand.ObjBoardOver, true, 1);

		FMNationSkill nationSkill = newNation.transform.GetComponent<FMNationSkill>();
		Debug.Log1("nSkillIdx : " + nSkillIdx);
		FMNationSkillDesignData nationData = MBDesignData.GetNationSkillData(nSkillIdx);
		if (nationData != null)
			nationSkill.SetIcon(nationData.img_num);

		MBSoundManager.Instance().PlayOneEffect("skill_active");
		MBUtil.SetLayerIncludeChild(newNation, (int)MB_LAYER.UI_CHARACTER_INGAME_CHAT);
		nationSkill.Destroy(nSkillIdx);
		newNation.transform.localPosition = new Vector3(0, 160, 0);

		//큰건물이 이펙트일때
		SetBlackBgView(true);
	}
	/// <summary>
	/// Same balloon as PlayNationSkill except the fifth argument is true, and no land effect is
	/// spawned.
	/// </summary>
	public void PlayUseNationSkill(MBChessMan curChessman, int nSkillIdx, int nLandId,bool bWarring = false)
	{
		Singleton<FMSKillBalloonManager>.Instance.MakeBalloon(curChessman, FMSKillBalloonManager.BalloonShowType.Building, FMSKillBalloonManager.BalloonSkillType.Null, nSkillIdx,true,0, bWarring);
	}


	/// <summary>
	/// Spawns the character-skill popup over the acting piece at y = min(480, pieceY + 111). A
	/// piece at y 200 gives 311; one at 400 is capped at 480. Remote players' popups are scaled 1.2
	/// on x and y, and the local player's stay at scale 1.
	/// </summary>
	public void PlayCharSkill(MBChessMan curChessMan ,FMSKillBalloonManager.BalloonSkillType eSkillType, int skillExp = 0)
	{
		MBSoundManager.Instance().PlayOneEffect("skill_active");

		Singleton<FMSKillBalloonManager>.Instance.MakeBalloon(curChessMan, FMSKillBalloonManager.BalloonShowType.Character, eSkillType , 0, false , skillExp );

		Vector3 PlayerPos = MBChessManManager.Instance().GetChessManByOrder(curChessMan.e_Order).transform.localPosition;

		GameObject newChar = MBUtil.LoadPrefabOrigTransform(string.Format("{0}CharSkill_new", MBResConst.IN_GAME_PREFAB_PATH), MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);

		FMCharSkill charSkill = newChar.transform.GetComponent<FMCharSkill>();

		if (charSkill.m_spriteIcon != null && curChessMan != null && curChessMan.CharacterData != null)
		{
			charSkill.m_spriteIcon.spriteName = curChessMan.CharacterData.m_strThumbFile;
		}

		charSkill.Destroy(eSkillType);

		if (curChessMan != null)
		{
			if (curChessMan.e_UserType != MB_USER_TYPE.LOCAL)
			{
				newChar.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
			}
			else
			{
				newChar.transform.localScale = Vector3.one;
			}
		}

		SetBlackBgView(true);


		float fCharY = Mathf.Min(480, PlayerPos.y + 111);
		newChar.transform.localPosition = new Vector3(PlayerPos.x, fCharY, PlayerPos.z);
	}

	/// <summary>
	/// Cached lucky effect, created on first use and reactivated afterwards. Each show is hidden
	/// again 1 s later.
	/// </summary>
	private GameObject m_objLuckyEffect = null;


	/// <summary>
	/// Uses the same placement rule as PlayCharSkill for the current piece: y = min(480, pieceY +
	/// 111), with 1.2 scale for non-local players. MainFrameUpDown(true) raises the time scale only
	/// when effects are being skipped, and this method does not lower it again.
	/// </summary>
	public void PlayLuckyEffect()
	{
		MainFrameUpDown(true);

		if (m_objLuckyEffect == null)
		{
			m_objLuckyEffect = MBUtil.LoadPrefabOrigTransform(string.Format("{0}LuckyEffect", MBResConst.IN_GAME_PREFAB_PATH), MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);
		}
		else
		{
			m_objLuckyEffect.SetActive(true);
		}

		m_objLuckyEffect.transform.localScale = Vector3.one;

		MBChessMan curChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

		Vector3 playerPos = MBChessManManager.Instance().GetChessManByOrder(curChessMan.e_Order).transform.localPosition;


		if (curChessMan != null)
		{
			if (curChessMan.e_UserType != MB_USER_TYPE.LOCAL)
			{
				m_objLuckyEffect.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
			}
			else
			{
				m_objLuckyEffect.transform.localScale = Vector3.one;
			}
		}

		Vector3 vPos = Vector3.zero;
		float fCharY = 0;

		vPos = playerPos;

		fCharY = Mathf.Min(480, vPos.y + 111);

		m_objLuckyEffect.transform.localPosition = new Vector3(vPos.x, fCharY, vPos.z);

		MBGlobal.Instance().DelayFunc(1.0f, () =>
		{
			if (m_objLuckyEffect != null)
			{
				m_objLuckyEffect.SetActive(false);
			}
		});
	}

	/// <summary>
	/// nType - 0 : 명절, 1 : 동맹, 2 : 삼합, 3 : 공격, 4 : 되팔때 공격, 5: 내 땅 방문(최대방문)
	/// nMultyValue - 0 : 200%, 1 : 300%, 2 : 500%, 3 : 1000%
	/// </summary>
	private GameObject m_objMultyText = null;

	private MultyTextMember multyTextUI;

	/// <summary>
	/// Holder for the multiplier popup's widget references.
	/// </summary>
	public class MultyTextMember
	{
		public GameObject objMultyTextParent;

		public UILabel labelText = null;
		public UILabel labelText_1 = null;
		public UILabel labelText_1_1 = null;
		public UILabel labelText_1_2 = null;
		public UILabel labelText_2 = null;
		public UILabel labelText_3 = null;
		public UILabel labelText_4 = null;

		public UISprite sprLeftTitle = null;
		public UISprite sprRightTitle = null;
		public Animator animArrow = null;
	}

	/// <summary>
	/// Shows the multiplier popup over the current piece, or over curLand's character spot when
	/// bLinkAction is set, then hides it after a delay and moves the game on. nType picks the title
	/// sprite and voice line, and nMultyValue picks the value sprite; values outside 0..5 leave
	/// those names empty. Type 5 also shows the landmark held/missing mark and ends the move
	/// instead of advancing the land action state.
	/// </summary>
	public void PlayMultyEffect(int nType, int nMultyValue, MBLand curLand , MB_GAME_ACTION startType = MB_GAME_ACTION.NONE , bool bLinkAction = false)
	{
		MainFrameUpDown(true);

		if (m_objMultyText == null)
		{
			m_objMultyText = MBUtil.LoadPrefabOrigTransform(string.Format("{0}MultyTextChance", MBResConst.IN_GAME_PREFAB_PATH), MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);
		}
		else
		{
			m_objMultyText.SetActive(true);
		}

		SetBlackBgView(true);

		MBChessMan curChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();

		Vector3 playerPos = MBChessManManager.Instance().GetChessManByOrder(curChessMan.e_Order).transform.localPosition;

		if (curChessMan != null)
		{
			if (curChessMan.e_UserType != MB_USER_TYPE.LOCAL)
			{
				m_objMultyText.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
			}
			else
			{
				m_objMultyText.transform.localScale = Vector3.one;
			}
		}


		Vector3 vPos = Vector3.zero;
		float fCharY = 0;

		// Both branches end with y = min(480, vPos.y + 111), applied after the if.
		if (bLinkAction)
		{
			vPos = curLand.GetCharacterBoardPos();
			fCharY = Mathf.Min(480, vPos.y + 111);
		}
		else
		{
			vPos = playerPos;
		}

		fCharY = Mathf.Min(480, vPos.y + 111);
		m_objMultyText.transform.localPosition = new Vector3(vPos.x, fCharY, vPos.z);

		string titleSpr = string.Empty;
		string multySpr = string.Empty;
		string baseString = string.Empty;
		bool bLand = false;

		// Types 3 and 4 differ only in the title sprite; they share one voice line.
		switch (nType)
		{
			case 0:
				titleSpr = "multy_text_1";
				baseString = "nar_festival_chance";
				break;
			case 1:
				titleSpr = "multy_text_2";
				baseString = "nar_combo_chance";
				break;
			case 2:
				titleSpr = "multy_text_3";
				baseString = "nar_triple_chance";
				break;
			case 3:
				titleSpr = "multy_text_4";
				baseString = "nar_big_chance";
				break;
			case 4:
				titleSpr = "multy_text_5";
				baseString = "nar_big_chance";
				break;
			case 5:
				titleSpr = "multy_text_6";
				baseString = "nar_my_land";
				break;
		}

		switch (nMultyValue)
		{
			case 0:
				multySpr = "multy_value_1";
				break;
			case 1:
				multySpr = "multy_value_2";
				break;
			case 2:
				multySpr = "multy_value_3";
				break;
			case 3:
				multySpr = "multy_value_4";
				break;
			case 4:
				multySpr = "multy_value_5";
				break;
			case 5:
				multySpr = "multy_value_6";
				break;
		}

		Transform imgX = m_objMultyText.transform.Find("MultyText_all/MultyValue");
		Transform imgMax = m_objMultyText.transform.Find("MultyText_all/MultyValueMax");

		// At or past the global revisit cap, the numeric value is swapped for the max badge; for
		// example, cap 3 with VisitCnt 3 shows the badge. A cap of zero or less never swaps.
		if (nType == 5 && 
			curLand.VisitCnt >= MBGlobal.Instance().MaxMultyRevisit &&
			MBGlobal.Instance().MaxMultyRevisit > 0)
		{
			if (imgX != null) imgX.gameObject.SetActive(false);
			if (imgMax != null) imgMax.gameObject.SetActive(true);
		}
		else
		{
			if (imgX != null) imgX.gameObject.SetActive(true);
			if (imgMax != null) imgMax.gameObject.SetActive(false);
		}

		MBSoundManager.Instance().PlayOneVoice(baseString, bLand, curChessMan);

		UISprite sprLeftTitle = m_objMultyText.transform.Find("MultyText_all/MultyText").GetComponent<UISprite>();
		sprLeftTitle.spriteName	= titleSpr;
		MBWidgetUtil.SetDimensionSizeSnap(sprLeftTitle.gameObject);

		UISprite sprRightTitle = m_objMultyText.transform.Find("MultyText_all/MultyValue/MultyValue_1").GetComponent<UISprite>();
		sprRightTitle.spriteName = multySpr;
		MBWidgetUtil.SetDimensionSizeSnap(sprRightTitle.gameObject);

		// Decides whether the player holds a card of this land's nation. When card info exists for
		// the piece's seat, each building card id is matched against MBCard.s_listCard; otherwise
		// the local player's own card list is checked.
		if (curLand != null && nType == 5)
		{
			bool bKeepLandMark = false;

			MBInGameOtherUserCardInfo info = null;

			// If several entries share the seat order, the last one wins.
			for (int x = 0; x < MBUserInfo.Instance.listInGameUserCard.Count; x++)
			{
				if (MBUserInfo.Instance.listInGameUserCard[x].nOrder == (int)curChessMan.e_Order)
			    {
					info = MBUserInfo.Instance.listInGameUserCard[x];
			    }
			}
			
			if (info != null)
			{
				for (int x = 0; x < info.listBdInfo.Count; x++)
				{
					int nCardId = info.listBdInfo[x].nCardID;
					MB_NATION eTempCardNation = MB_NATION.NULL;
					for (int y = 0; y < MBCard.s_listCard.Count; y++)
					{
						if (nCardId == MBCard.s_listCard[y].m_nId)
						{
							eTempCardNation = MBCard.s_listCard[y].m_objNation.m_eNation;
						}
					}
					if (eTempCardNation != MB_NATION.NULL && curLand.obj_LandData.m_objNation.m_eNation == eTempCardNation)
					{
						bKeepLandMark = true;
					}
				}
			}
			else
			{
				var listCard = MBUserInfo.Instance.listCard;
				for (int i = 0; i < listCard.Count; i++)
				{
					if (listCard[i].nationCode == curLand.obj_LandData.m_objNation.m_eNation)
					{
						bKeepLandMark = true;
						break;
					}
				}
			}

			m_objMultyText.transform.Find("MultyText_all/LandMark_Keep").gameObject.SetActive(bKeepLandMark);
			m_objMultyText.transform.Find("MultyText_all/LandMark_None").gameObject.SetActive(!bKeepLandMark);
		}
		else
		{
			m_objMultyText.transform.Find("MultyText_all/LandMark_Keep").gameObject.SetActive(false);
			m_objMultyText.transform.Find("MultyText_all/LandMark_None").gameObject.SetActive(false);
		}

		// The popup stays 1.3 s normally, or 0.8 s in speed mode or when popup delays are skipped.
		float delay = 1.3f;
		if (MBGlobal.Instance().IsSpeed == true)
			delay = 0.8f;
		else
		{
			if (MBGlobal.Instance().bSkipDelayPopup)
				delay = 0.8f;
		}
		// After the delay, OTHER_LAND_EFFECT advances to OTHER_LAND_SELECTING and
		// NO_OWNER_LAND_EFFECT to NO_OWNER_LAND_BUY; other states are left alone. Type 5 always
		// sets MOVE_FINISHED, first finishing a pending TRAVEL_SELECT_RESULT action with
		// startType.
		MBGlobal.Instance().DelayFunc(delay, () =>
		{
			m_objMultyText.SetActive(false);

			if (nType != 5)
			{
				MB_ACTION_STATE actionState = MBGamePlayManager.Instance().GetActionState();
				if (actionState == MB_ACTION_STATE.OTHER_LAND_EFFECT)
				{
					MBGamePlayManager.Instance().SetActionState(MB_ACTION_STATE.OTHER_LAND_SELECTING);
				}
				else if (actionState == MB_ACTION_STATE.NO_OWNER_LAND_EFFECT)
				{
					MBGamePlayManager.Instance().SetActionState(MB_ACTION_STATE.NO_OWNER_LAND_BUY);
				}
			}
			else
			{
				if (MBGamePlayManager.Instance().m_CurAction != null && MBGamePlayManager.Instance().m_CurAction.e_Type == MB_GAME_ACTION.TRAVEL_SELECT_RESULT)
				{
					MBGamePlayManager.Instance().m_CurAction.ActionFinished(startType);
					MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.MOVE_FINISHED, MB_GAME_ACTION.NONE);
				}
				else
				{
					MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.MOVE_FINISHED, MB_GAME_ACTION.NONE);
				}
			}
		});
	}

	public void SetSkillUi()
	{
	}

	/// <summary>
	/// Sets up four effect pools of 24 instances each, creating pool objects only when missing, and
	/// loads each prefab under m_ojbMemoryPool. Land-effect instances live CONLANDEFFECT + 0.5 s,
	/// light walls 4 s and both money effects 3 s; the money prefabs have competition variants. The
	/// setters run first because InitEffect reads the count and type.
	/// </summary>
	void CreateEffectPool()
	{
		int nEffectMaxCount = 24;	//아바타 3명에, 한명당 100%는 5개씩, 50%는 3개. 전부 8개 씩

		if (m_objDragonBall == null)
		{
			m_objDragonBall = new MBMemoryPool();
		}
		m_objDragonBall.SetEffectCount(nEffectMaxCount);
		m_objDragonBall.SetEndTime(MBConst.CONLANDEFFECT + 0.5f);
		m_objDragonBall.SetEffectType(MB_POOL_TYPE.ConLandEffect);
		m_objDragonBall.InitEffect(MBResConst.CONLANDEFFECT, m_ojbMemoryPool);

		if (m_objLightWall == null)
		{
			m_objLightWall = new MBMemoryPool();
		}
		m_objLightWall.SetEffectCount(nEffectMaxCount);
		m_objLightWall.SetEndTime(4.0f);
		m_objLightWall.SetEffectType(MB_POOL_TYPE.LightWall);
		m_objLightWall.InitEffect(MBResConst.LIGHTWALL, m_ojbMemoryPool);

		if (m_MoneyEffect3 == null)
		{
			m_MoneyEffect3 = new MBMemoryPool();
		}
		m_MoneyEffect3.SetEffectCount(nEffectMaxCount);
		m_MoneyEffect3.SetEndTime(3.0f);
		m_MoneyEffect3.SetEffectType(MB_POOL_TYPE.MONEYEFFECT3);
		if(MBGlobal.Instance().IsCompetition == false)
		{
			m_MoneyEffect3.InitEffect(MBResConst.RENTAL, m_ojbMemoryPool);	
		}
		else
		{
			m_MoneyEffect3.InitEffect(MBResConst.RENTAL_COMPETITION, m_ojbMemoryPool);	
		}

		if (m_MoneyEffect4 == null)
		{
			m_MoneyEffect4 = new MBMemoryPool();
		}

		m_MoneyEffect4.SetEffectCount(nEffectMaxCount);
		m_MoneyEffect4.SetEndTime(3.0f);
		m_MoneyEffect4.SetEffectType(MB_POOL_TYPE.MONEYEFFECT4);
		if(MBGlobal.Instance().IsCompetition == false)
		{
			m_MoneyEffect4.InitEffect(MBResConst.DOWNPRICE, m_ojbMemoryPool);
		}
		else
		{
			m_MoneyEffect4.InitEffect(MBResConst.DOWNPRICE_COMPETITION, m_ojbMemoryPool);	
		}
	}
	
	/// <summary>
	/// Channel index returned by GetcurrentChaanelIdx. Nothing in this class changes it from 1.
	/// </summary>
	int nChannel = 1;

	public int GetcurrentChaanelIdx()
	{
		return nChannel;
	}

	/// <summary>
	/// Maps a background enum to the suffix used in BGPanel_ prefab paths. NULL or an undefined
	/// value returns an empty string.
	/// </summary>
	public string GetBackGroudName (MB_BACKGROUND_NAME eBackGround)
	{
		string eBackGroundType = string.Empty;

		switch (eBackGround)
		{
		case MB_BACKGROUND_NAME.CITY:
			eBackGroundType = "city";
			break;
		case MB_BACKGROUND_NAME.FOREST:
			eBackGroundType = "forest";
			break;
		case MB_BACKGROUND_NAME.GHOST_TOWN:
			eBackGroundType = "ghost_town";
			break;
		case MB_BACKGROUND_NAME.ICE_CASTLE:
			eBackGroundType = "ice_castle";
			break;
		case MB_BACKGROUND_NAME.SPACE_STATION:
			eBackGroundType = "space_station";
			break;
		case MB_BACKGROUND_NAME.DARK_CITY:
			eBackGroundType = "dark_city";
			break;
		}

		return eBackGroundType;
	}

	/// <summary>
	/// Loads the board background for the channel image index. Speed and competition games share
	/// BGPanel_Speed instead: all its children are hidden, then only the child named Normal or
	/// Competititon is shown, depending on mode.
	/// </summary>
	public void SetBackGround()
	{
		int bgChannel = MBGamePlayManager.Instance().GetChannelImgIdx();
		string spriteName = GetBackGroudName((MB_BACKGROUND_NAME)bgChannel);

		string filePath =  MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/" + "BGPanel_" + spriteName;

		//스피드는 각 게시별로 이미지에 변경이 있음 (어쩔 수 없음)
		if (MBGlobal.Instance().IsSpeed == true || MBGlobal.Instance().IsCompetition == true)
			filePath = MBResConst.LOCAL_ASSET_BUNDLE_PATH + "Prefab/InGame/" + "BGPanel_Speed";

		m_objBackGround = MBUtil.LoadPrefabOrigTransform(filePath, m_objGame, true, 1);

		//스피드는 각 게시별로 이미지에 변경이 있음 (어쩔 수 없음)
		if (MBGlobal.Instance().IsSpeed == true || MBGlobal.Instance().IsCompetition == true)
		{
			for (int i = 0; i < m_objBackGround.transform.childCount; i++)
				m_objBackGround.transform.GetChild(i).gameObject.SetActive(false);

			if (MBGlobal.Instance().IsCompetition == false)
			{
			Transform speedBg = m_objBackGround.transform.Find("Normal");
			if (speedBg != null)
				speedBg.gameObject.SetActive(true);
			}
			else
			{
				Transform speedBg = m_objBackGround.transform.Find("Competititon");
				if (speedBg != null)
					speedBg.gameObject.SetActive(true);
			}
		}

		if (null == m_objBackGround)
		{
			Debug.LogError("Scene013Game::SetBackGround(), null == m_objBackGround, FilePath: " + filePath);
			return;
		}
	}



	/// <summary>
	/// Outside the in-game tutorial, asks the server for a round key. If the travel event price is
	/// still 0, it also requests event-land info for the travel map and flags the travel popup to
	/// be skipped. The invite queue is cleared in every case.
	/// </summary>
	public void InitData()
	{
		if (!MBTutorialManager.Instance().IsIngameTutorial)
		{
			MBNetworkTCP.SendGetRoundKey();

			double dPrice = MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_TRAVEL);

			if (dPrice == 0)
			{
				MBGamePlayManager.Instance().m_bTravelPopupSkip = true;

				MBEventLand.Instance().MapType = eMAP_TYPE.TYPE_TRAVEL;
				MBNetworkTCP.SendEventLandInfo();
			}
		}

		MBEventQueueIngameInvite.ClearInviteQueue();
	}

	/// <summary>
	/// Runs once, from SceneLoadCheck, after the scene manager reports this scene. In competition
	/// the result popup is loaded hidden at the popup root's origin and its script is cached. The
	/// buy-land and transfer-select popups are registered in every mode.
	/// </summary>
	public void PreLoadPopup()
	{
		if (MBGlobal.Instance().IsCompetition == true)
		{
			m_resultPop = MBUtil.LoadPrefabOrigTransform(string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Result_com"), m_objGameUIPopup, true, 1);
			m_scriptComResult = m_resultPop.GetComponent<FMComResultPopup>();
			m_resultPop.SetActive(false);
			m_resultPop.transform.localPosition = Vector3.zero;
		}
		MBPopupManager.Instance().AddGamePopupUi(MB_POPUP_TYPE.BUY_LAND, true, false, true);
		MBPopupManager.Instance().AddGamePopupUi(MB_POPUP_TYPE.TRANSFER_SELECT, true, false, true);
	}

	[Header("[==========]")]
	public GameObject m_objBoardPriceRoot;

	[Header("[피버주사위]")]
	public GameObject m_objDiceFeverRoot;

	[Header("[해상도 대응 전용!!]")]
	public GameObject m_objUiLeftTop;		// 해상도 대응 전용!!
	public GameObject m_objUiLeftBottom;	// 해상도 대응 전용!!
	public GameObject m_objUiRightTop;		// 해상도 대응 전용!!
	public GameObject m_objUiRightBottom;	// 해상도 대응 전용!!
	

	/// <summary>
	/// Seconds elapsed toward LimitTime; UpdateLimitTime adds to it.
	/// </summary>
	public float fLimitTime = 0;

	public MBGameOrderSelect m_objOrderSelect;

	/// <summary>
	/// Resets the order-select and bond-card widgets; the bond card is activated before SetInit.
	/// </summary>
	public void SetInitObj()
	{
		if (m_objOrderSelect != null) m_objOrderSelect.init();

		if (m_objBondCard)
		{
			m_objBondCard.gameObject.SetActive(true);
			m_objBondCard.SetInit();
		}
	}

	/// <summary>
	/// Order matters in scene setup. Shared flags are reset before base.Start, and InitData sends
	/// its requests after it. Everything inside the MainFrame check runs only when MBGlobal has a
	/// main frame: board setup, effect pools, the mission popup and the bSceneLoading flag that
	/// makes Update call SceneLoadCheck.
	/// </summary>
	protected override void Start()
	{
		if (MBGlobal.Instance().m_MainFrame.TopUIPanel != null)
		{
			MBGlobal.Instance().m_MainFrame.TopUIPanel.gameObject.SetActive(false);
		}

		SetInitObj();

		MBGamePlayManager.Instance().IsSendCheat = false;

		//대회 컨슈 자동 세팅
		if (MBGlobal.Instance().IsCompetition == true)
		{
			// Competition turns the event tutorial off and clears the join-room flag; other modes
			// turn the tutorial on.
			MBConst.EVENT_TUTORIAL_ENABLE = false;
			MBGlobal.Instance().IsCompetitionJoinRoom = false;
		}
		else
		{
			MBConst.EVENT_TUTORIAL_ENABLE = true;
		}

		//에어플래인 스킬 자동차단
		MBGamePlayManager.Instance().IsFirstAirPlan = false;

		m_nReconnectGame = 0;

		m_chat.gameObject.SetActive(true);

		base.Start();

		//게임플레이 시작 데이터
		InitData();

		MBUserInfo.Instance.nGamePlayCnt++;

		// Game-count events per user key. The first game while the menu tutorial is Ready stores 1
		// and sends GamePlay1. A later game that finds 1 stores 2 and sends GamePlay2. From 2 on,
		// nothing is sent.
		if(MBTutorialManager.Instance().IsIngameTutorial == false)
		{
			if(FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
			{
				PlayerPrefs.SetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, "GamePlay_Number"), 1);

				SingularSDK.Event("GamePlay1", "NUMBER", 1);
			}
			else
			{
				int currentGamePlayNum = PlayerPrefs.GetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, "GamePlay_Number"), 0);
				if (currentGamePlayNum == 1)
				{
					PlayerPrefs.SetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, "GamePlay_Number"), 2);

					SingularSDK.Event("GamePlay2", "NUMBER", 2);
				}
			}
			
		}

		// When auto play reports no action in progress, ActionEnd is still called to reset it.
		if (!MBAutoPlay.Instance().IsAction())
		{
			MBAutoPlay.Instance().ActionEnd();
		}

		m_labelCustomerlist = new List<UILabel>();
		m_boxCustomerlist = new List<BoxCollider>();

		// Seat keys 0..3, the same indices as bEmoAni, which Update reads.
		fDicEmoTime = new Dictionary<int, float>();
		fDicEmoTime.Add(0, 0.0f);
		fDicEmoTime.Add(1, 0.0f);
		fDicEmoTime.Add(2, 0.0f);
		fDicEmoTime.Add(3, 0.0f);

		if (MBGlobal.Instance().m_MainFrame != null)
		{
			strCheatSpeed = MBGlobal.Instance().m_MainFrame.f_TimeScale.ToString();

			if (MBGlobal.Instance().m_MainFrame.CameraUI != null)
			{
				MBGlobal.Instance().m_MainFrame.CameraUI.enabled = false;
			}
			
			//기본 게시판 세팅
			int nDefActionCount = MBConst.BOARD_SIZE;

			// Board objects and slot roulettes are created only for a board size of 9; other sizes
			// leave m_objSimpleSlot and m_objSimpleSlotMini null.
			switch (nDefActionCount)
			{
				case 9:
					{
						// 보드 1
						m_objBoard4.SetActive(true);
						m_objBoard4.transform.localScale = new Vector3(MBGlobal.Instance().v_MainRootScale.x, MBGlobal.Instance().v_MainRootScale.y, 1);
						m_objSimpleSlot = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "SimpleRoulette", m_objGameCard, true, 1);
						m_objSimpleSlotMini = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "SimpleRoulette_mini", m_objGameCard, true, 1);
						m_objSimpleSlot.SetActive(false);
						m_objSimpleSlotMini.SetActive(false);
					}
					break;
			}

			m_objBoardOver.transform.localScale = new Vector3(MBGlobal.Instance().v_MainRootScale.x, MBGlobal.Instance().v_MainRootScale.y, 1);

			// SCENE_LOAD is set only after both boards are scaled to the main root scale.
			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.SCENE_LOAD, MB_GAME_ACTION.NONE);

			//백그라운드
			MBSoundManager.Instance().StopBGM();
		
			if (MBTutorialManager.Instance().IsIngameTutorial && !MBGamePlayManager.Instance().bPracticeTutorial)
			{
			}
			else
			{
				//쿨타임 계산......
				MBCharacterInfoPopupUpdate.ClearData();
			}

			//나가기 버튼셋팅
			SetDefaultOutBtn();
			if (MBTutorialManager.Instance().IsIngameTutorial)
			{
				HideOutBtn();
			}

			m_bGetReward = false;
			m_nBuildPartsCount = 0;

			CreateEffectPool();

			m_objMoneyText.gameObject.SetActive(false);

			//임무 맟 채팅버튼..
			string missionname = "Popup_Mission";

			if (MBGlobal.Instance().IsSpeed == true)
				missionname = "Popup_Mission_new";

			if (MBGlobal.Instance().IsCompetition == false)
			{
				m_objPopupMission = MBUtil.LoadPrefabOrigTransform(string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, missionname), m_objGameUI, true, 1);

				if (MBGlobal.Instance().IsSpeed == true)
					m_objSPMission = m_objPopupMission.transform.Find("SPMission").gameObject;
			}
			else
			{
				missionname = "Popup_CompetitionMission";
				m_objPopupMission = MBUtil.LoadPrefabOrigTransform(string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, missionname), m_objGameUI, true, 1);
				if (m_objPopupMission != null)
				m_objCompetitionMission = m_objPopupMission.transform.Find("SPMission").gameObject;

				m_objCompetitionMission.gameObject.SetActive(false);
			}

			m_labelMoneyTextChild = m_objMoneyText.transform.Find("Text").GetComponent<UILabel>();
			m_imglMoneyBgChild = m_objMoneyText.transform.Find("bg").GetComponent<UISprite>();

			if (m_emoBtnBox != null)
			{
				m_emoBox.enabled = false;
			}

			if (m_objEmoBalloonBtn != null)
			{
				m_objEmoBalloonBtn.SetActive(false);
				UIWidget emoBtnAnchor = m_objEmoBalloonBtn.gameObject.GetComponent<UIWidget>();
				// Both play types use the same anchors: 306 top and 149 bottom.
				if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
				{
					emoBtnAnchor.topAnchor.absolute = 306;
					emoBtnAnchor.bottomAnchor.absolute = 149;
				}
				else
				{
					emoBtnAnchor.topAnchor.absolute = 306;
					emoBtnAnchor.bottomAnchor.absolute = 149;
				}
			}

			if (MBTutorialManager.Instance().IsIngameTutorial)
			{
				if (m_objEmoBalloonBtn != null)
				{
					m_objEmoBalloonBtn.SetActive(false);
				}
				
				EmoticonBalloon = false;
			}


			// 튜토 리얼 의 경우 필수 동작에 의하여 사용하는 버튼 등을 표시해준다.
			if (MBTutorialManager.Instance().IsIngameTutorial || MBTutorialManager.Instance().IsResultTutorial)
			{
				string fileName = string.Empty;
				fileName = string.Format("{0}{1}", MBResConst.BUNDLE_INGAME_PATH, "Game_Tutorial_InGame_new");
				GameObject goTutorialInGame = MBUtil.LoadPrefabOrigTransform(fileName, this.gameObject, false, 1);
				if (null != goTutorialInGame)
				{
					MBIngameTutorialManager iscTutorialInGame = goTutorialInGame.GetComponent<MBIngameTutorialManager>();
					if (null != iscTutorialInGame)
					{
						iscTutorialInGame.m_obj_TargetFocus = this.transform.Find("Game_ScreenShot/targetFocus").gameObject;
						iscTutorialInGame.m_obj_CardBuilding = this.transform.Find("Game_ScreenShot/CardDeck_Tab_Management").gameObject;
					}
				}
				else
				{
					Debug.LogError("Scene013Game::Start(), null == goTutorialInGame");
				}
			}

			//버프 
			MBUserInfo.Instance.m_BuffList_INGAME.Clear();

			// The black backdrop is created once under the chess-man overlay and starts hidden;
			// SetParentChange moves it later.
			if (m_objBlackBg == null)
			{
				GameObject objBlackbg = MBUtil.LoadPrefabOrigTransform(MBResConst.BUNDLE_INGAME_PATH + "BlackBackGround", m_objChessManOver, true, 1);
				m_objBlackBg = objBlackbg.transform.GetComponent<UISprite>();
			}

			SetBlackBgView(false);

			//서버조건에 맞지 않으면 팝업이 뜨지 않는다
			int nEmptyCnt = MBDesignData.refillMoneyResetData.game_money_max_charge_cnt - MBUserInfo.Instance.nGame_Money_Charge_Cnt;
			if (nEmptyCnt > 0)
			{
				MBGlobal.Instance().bViewRefillPopup = false;
			}

			MBGlobal.Instance().bViewRestorePopup = false;

			// From here, Update polls SceneLoadCheck until the scene manager reports this scene.
			bSceneLoading = true;

			LoadPrefabNewFirst();
		}
	}

	/// <summary>
	/// Returns early until SetInitTurnCnt has found both labels. A turn of 1 or less shows the
	/// last-turn text; otherwise the number is shown. The 30/spacing 0 versus 50/spacing 2 styling
	/// applies only outside competition, whose label keeps its own style.
	/// </summary>
	public void SetRemainTurnText(int nTurn)
	{
		if(m_labelMenuRemainTurn == null || m_labelMenuRemainTurnText == null)
		{
			return;
		}

        if(nTurn <= 1)
        {
            if (MBGlobal.Instance().IsCompetition == false)
            {
                m_labelMenuRemainTurn.GetComponent<UILabel>().fontSize = 30;

                m_labelMenuRemainTurn.GetComponent<UILabel>().spacingX = 0;
            }
            m_labelMenuRemainTurn.GetComponent<UILabel>().text = MBText.play_board_remain_lastturn;
			m_labelMenuRemainTurnText.GetComponent<UILabel>().text =  MBText.play_board_remain_turn;
        }
        else
        {
            if (MBGlobal.Instance().IsCompetition == false)
            {
                m_labelMenuRemainTurn.GetComponent<UILabel>().fontSize = 50;
                m_labelMenuRemainTurn.GetComponent<UILabel>().spacingX = 2;
            }
       
            m_labelMenuRemainTurn.GetComponent<UILabel>().text = nTurn.ToString();
			m_labelMenuRemainTurnText.GetComponent<UILabel>().text = MBText.play_board_remain;
        }
	}


	/// <summary>
	/// Picks the counter background. Speed games above 10 turns get img_turn_speed; otherwise the
	/// last-bang flag picks img_turn5; competition overrides both. For example, speed mode at 12
	/// turns gives img_turn_speed, and at 8 turns with no last bang gives img_turn. nTurn is stored
	/// in the manager before the label is updated.
	/// </summary>
	public void SetRemainTurn(int nTurn)
	{
		if (m_spr_TurnBG == null)
		{
			return;
		}

		string spriteName = "img_turn";
		if (MBGlobal.Instance().IsSpeed == true && nTurn > 10)
		{
			spriteName = "img_turn_speed";
        }
        else if(MBGamePlayManager.Instance().m_bLastPang == true)
        {
            spriteName = "img_turn5";
        }
        
        if (MBGlobal.Instance().IsCompetition == true)
        {
            spriteName = "img_turn_challenge";
        }

        m_spr_TurnBG.spriteName = spriteName;
        MBGamePlayManager.Instance().m_nCurTurn = nTurn;

		SetRemainTurnText(nTurn);
	}

	/// <summary>
	/// Accepts a gold-key click only while the state timer is under 4.2 s and a click is allowed
	/// but not yet taken. Zeroing the timer and setting ClickedGoldKey records the click once.
	/// </summary>
	public void OnclickedGoldKey()
	{
		if (MBGamePlayManager.Instance().f_StateTimer < 4.2f)
		{
			if (MBGamePlayManager.Instance().ClickedGoldKey == false && MBGamePlayManager.Instance().ClickedGoldKeyPossible == true)
			{
				MBGamePlayManager.Instance().f_StateTimer = 0.0f;
				MBGamePlayManager.Instance().ClickedGoldKey = true;
			}
		}
	}

	/// <summary>
	/// Creates the turn counter once under the board overlay and caches its labels and background.
	/// The competition prefab is also exposed as m_objTurnCnt and supplies the Time_text label that
	/// UpdateLimitTime writes.
	/// </summary>
	public void SetInitTurnCnt()
	{
		if(m_obj_parentRemainTurn != null)
		{
			return;
		}

		if (MBGlobal.Instance().IsCompetition == false)
		{
			m_obj_parentRemainTurn = MBUtil.LoadPrefabOrigTransform(MBResConst.BUNDLE_INGAME_PATH_NEW + "Turn_count", MBGamePlayManager.Instance().m_SceneGame.m_objBoardOver, true, 1);
		
			if (m_obj_parentRemainTurn != null)
			{
				Transform traTurnTemp = m_obj_parentRemainTurn.transform.Find("Remain_Turn");
				if(traTurnTemp != null)
				{
					m_labelMenuRemainTurn = traTurnTemp.GetComponent<UILabel>();
				}

				Transform traTurnTextTemp = m_obj_parentRemainTurn.transform.Find("Turn_text");
				if(traTurnTextTemp != null)
				{
					m_labelMenuRemainTurnText = traTurnTextTemp.GetComponent<UILabel>();
				}

				if (m_labelMenuRemainTurnText != null)
				{
					m_labelMenuRemainTurnText.text = MBText.play_board_remain;
				}

				Transform traBGTemp = m_obj_parentRemainTurn.transform.Find("Turn_count");
				if(traBGTemp != null)
				{
					m_spr_TurnBG = traBGTemp.GetComponent<UISprite>();
				}
			}
		}
		else
		{
			m_obj_parentRemainTurn = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Turn_count_competition", MBGamePlayManager.Instance().m_SceneGame.m_objBoardOver, true, 1);
			MBGamePlayManager.Instance().m_SceneGame.m_objTurnCnt = m_obj_parentRemainTurn;

			Transform traTurnTemp = m_obj_parentRemainTurn.transform.Find("Remain_Turn");
			if(traTurnTemp != null)
			{
				m_labelMenuRemainTurn = traTurnTemp.GetComponent<UILabel>();
			}

			Transform traTurnTextTemp = m_obj_parentRemainTurn.transform.Find("Turn_text");
			if(traTurnTextTemp != null)
			{
				m_labelMenuRemainTurnText = traTurnTextTemp.GetComponent<UILabel>();
			}

			if (m_labelMenuRemainTurnText != null)
			{
				m_labelMenuRemainTurnText.text = MBText.play_board_remain;
			}

			Transform traBGTemp = m_obj_parentRemainTurn.transform.Find("Turn_count");
			if(traBGTemp != null)
			{
				m_spr_TurnBG = traBGTemp.GetComponent<UISprite>();
			}

			Transform traRemainTime = m_obj_parentRemainTurn.transform.Find("Time_text");
			if(traRemainTime != null)
			{
				m_labelRemainTime = traRemainTime.GetComponent<UILabel>();
			}
		}
	}

	/// <summary>
	/// 이펙트 바꾸기
	/// </summary>
	public void SetParentChange(bool bSlot = false)
	{
		// Chooses the backdrop's parent. With bSlot, it is the other-build popup's RouletteFrame
		// at depth 0, but only when that popup exists and it is the local player's turn; otherwise
		// nothing moves. Without bSlot, it is the chess-man overlay at depth 500. Reparenting
		// happens only when the parent actually changes, and the frame lookup is cached.
		GameObject obj = null;
		int nDepth = 0;

		if (bSlot)
		{
			if(MBGamePlayManager.Instance().m_objOtherBuildPop != null && MBGamePlayManager.Instance().IsMyTurn() == true)
			{
				if (null == m_goRouletteFrame)
				m_goRouletteFrame = MBGamePlayManager.Instance().m_objOtherBuildPop.transform.Find("RouletteFrame").gameObject;

				obj = m_goRouletteFrame;
			}
		}
		else
		{
			obj = m_objChessManOver;
			nDepth = 500;
		}

		if (obj != null && obj != m_objBlackBg.gameObject.transform.parent.gameObject)
		{
			MBUtil.ChangeParent(obj, m_objBlackBg.gameObject, true);
			m_objBlackBg.transform.localPosition = Vector3.zero;
			m_objBlackBg.depth = nDepth;
		}
	}

	/// <summary>
	/// Showing reparents first so the backdrop sits under the right layer; hiding leaves it where
	/// it was. Does nothing before Start has created it.
	/// </summary>
	public void SetBlackBgView(bool bVisible, bool bSlot = false)
	{
		if (m_objBlackBg != null)
		{
			if (bVisible)
			{
				SetParentChange(bSlot);
			}
			m_objBlackBg.gameObject.SetActive(bVisible);
		}
	}

	public void OnClickEmoTiconBalloon()
	{
		MBSoundManager.Instance().PlayOneShot("touch");

		EmoTiconView(true);
	}

	public void OnClickEmoCloseBtn()
	{
		MBSoundManager.Instance().PlayOneShot("touch");
		EmoTiconView(false);
	}

	public void EmoTiconView(bool _visible)
	{
		if (m_chat == null)
		{
			return;
		}

		m_chat.Open(_visible);
	}

	public void PlayEmoTicon(int nCharIdx, int nEmoType ,int nIdx, MB_CHESSMAN eChessman, string strChat = "", FM_Chat_Option _eChatOption = FM_Chat_Option.None, bool bForceView = false)
	{
		if (m_chat == null)
		{
			return;
		}

		m_chat.PlayEmoTicon(nCharIdx, nEmoType, nIdx, eChessman, strChat, _eChatOption, bForceView);
	}

	/// <summary>
	/// Restarts the emoticon timer for seat idx, so Update closes it after CHATTINGVIEWTIME.
	/// </summary>
	private void ResetEmoticonTime(int idx)
	{
		bEmoAni[idx] = true;
		fDicEmoTime[idx] = 0f;
	}

	public void DestroyObjEmoticon(int idx)
	{
		if (m_chat == null)
		{
			return;
		}

		m_chat.CloseEmoTicon((MB_CHESSMAN)idx);
	}

	/// <summary>
	/// Default texts for the custom emoticon slots. Only indices 0..4 are read, because both slot
	/// loops stop at five.
	/// </summary>
	string[] strBaseString = new string[]{
		MBText.chat_dummy_text1,
		MBText.chat_dummy_text2,
		MBText.chat_dummy_text3,
		MBText.chat_dummy_text4,
		MBText.chat_dummy_text5,
		MBText.chat_dummy_text6,};

	/// <summary>
	/// Records a chat line in the five PlayerPrefs slots keyed by FM_EMOTICONTEXT names. If the
	/// text is already stored, nothing changes. Otherwise it goes into the lowest slot still
	/// holding its default. If no default slot remains, slots shift up (4←3, …, 1←0), slot 4's text
	/// is dropped, and the new text goes into slot 0; for example, A,B,C,D,E plus F gives
	/// F,A,B,C,D.
	/// </summary>
	public void SettingEmoTiconText(string strChat)
	{
		bool bCheck = false;
		int nSmallindex = -1;

		// Counting down leaves nSmallindex at the lowest slot that still holds its default.
		for (int i = 4; i >= 0; i--)
		{
			FM_EMOTICONTEXT eEmoticontype = (FM_EMOTICONTEXT)i;
			string str = PlayerPrefs.GetString(eEmoticontype.ToString(), strBaseString[i]);

			if (str == strChat)
			{
				bCheck = true;
			}

			if (str == strBaseString[i])
			{
				nSmallindex = i;
			}
		}

		if (bCheck == false)
		{
			if (nSmallindex == -1)
			{
				// Walking from 4 down reads slot i−1 before it is overwritten, so the shift works
				// in place.
				for (int i = 4; i >= 0; i--)
				{
					if (i > 0)
					{
						FM_EMOTICONTEXT eEmoticontype2 = (FM_EMOTICONTEXT)(i - 1);
						string str2 = eEmoticontype2.ToString();
						string preStr = PlayerPrefs.GetString(str2, strBaseString[i - 1]);

						FM_EMOTICONTEXT eEmoticontype3 = (FM_EMOTICONTEXT)i;
						string str3 = eEmoticontype3.ToString();

						PlayerPrefs.SetString(str3, preStr);

					}
					else
					{
						FM_EMOTICONTEXT eEmoticontype3 = (FM_EMOTICONTEXT)i;
						string str3 = eEmoticontype3.ToString();

						PlayerPrefs.SetString(str3, strChat);
					}
				}
			}
			else
			{
				FM_EMOTICONTEXT eEmoticontype3 = (FM_EMOTICONTEXT)nSmallindex;
				string str3 = eEmoticontype3.ToString();

				PlayerPrefs.SetString(str3, strChat);
			}

			ChangeEmoticonText();
		}
	
	}

	/// <summary>
	/// Refreshes the five custom-text buttons from PlayerPrefs. A slot still at its default is
	/// greyed (100,100,100) with its collider disabled; a custom one is black and clickable. Both
	/// lists are indexed 0..4, so each must hold five entries when this runs.
	/// </summary>
	public void ChangeEmoticonText()
	{
		for (int i = 0; i < 5; i++)
		{
			FM_EMOTICONTEXT eEmoticontype = (FM_EMOTICONTEXT)i;
			string value = PlayerPrefs.GetString(eEmoticontype.ToString(), strBaseString[i]);
			if (value == strBaseString[i])
			{
				m_boxCustomerlist[i].enabled = false;
				m_labelCustomerlist[i].color = new Color32(100, 100, 100, 255);
			}
			else
			{
				m_boxCustomerlist[i].enabled = true;
				m_labelCustomerlist[i].color = new Color32(0, 0, 0, 255);
			}

			m_labelCustomerlist[i].text = PlayerPrefs.GetString(eEmoticontype.ToString(), strBaseString[i]);
		}
	}


	public void EmoticonSet()
	{
		if (m_chat != null)
		{
			m_chat.Set();
		}
	}

	/// <summary>
	/// Sends the emoticon named by the clicked object. The name is split on '_' into up to three
	/// integers, e.g. "1_4_2" gives 1, 4, 2, and missing parts stay 0. The values are sent with the
	/// local piece's seat. EmoTiconDelay blocks further clicks until Update clears it.
	/// </summary>
	public void OnClickEmotiCon(GameObject _obj)
	{
		if (EmoTiconDelay == true)
		{
			return;
		}

		EmoTiconDelay = true;

		string strTemp = _obj.name;
		string[] strSplit = strTemp.Split('_');
		int[] nIdx = new int[3];

		for (int i = 0; i < strSplit.Length; i++)
		{
			nIdx[i] = int.Parse(strSplit[i]);
		}

		EmoTiconView(false);

		List<MBChessMan> listChessMan = MBChessManManager.Instance().GetChessManList();
		MBChessMan chessMan = null;

		// The last piece marked LOCAL is the one sent as sender.
		for (int i = 0; i < listChessMan.Count; i++)
		{
			if (listChessMan[i].e_UserType == MB_USER_TYPE.LOCAL)
			{
				chessMan = listChessMan[i];
			}
		}

		if (chessMan != null)
		{
			MBNetworkTCP.SendEmoticon(nIdx[0], nIdx[1], nIdx[2], (int)chessMan.e_Order);
		}
	}
	
	public void InitReconnectTIme()
	{
		fReConnectTime = 0.0f;
		m_bReConnectIng = false;
	}

	/// <summary>
	/// Abandons the game: stops the reconnect timer, hides the disconnect popup, clears the game
	/// state, drops the TCP link and restarts.
	/// </summary>
	public void GoToTitle()
	{
		InitReconnectTIme();
		MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(false, FMINGAME_PACKET_ERROR.NULL);
		MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
		MBNetworkTcpManager.Instance().Disconnect();
		MBUtil.RestartGame();
	}

	/// <summary>
	/// Runs each frame while m_bReConnectIng is set. Once the accumulated time reaches
	/// TCP_INGAME_RECONNECT_TIME, the reconnect is abandoned through GoToTitle.
	/// </summary>
	public void UpdateReConnectTime()
	{
		fReConnectTime += Time.deltaTime;

		if (fReConnectTime >= MBConst.TCP_INGAME_RECONNECT_TIME)
		{
			GoToTitle();
		}
	}

	/// <summary>
	/// Clears bSceneLoading once the game scene is current, so PreLoadPopup runs a single time.
	/// </summary>
	private void SceneLoadCheck()
	{
		if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
		{
			bSceneLoading = false;
			PreLoadPopup();
		}
	}

	/// <summary>
	/// Remaining seconds = LimitTime − elapsed, truncated toward zero; for example, 120 − 30.7
	/// shows 89. At zero or below, IsLimitTime is cleared and Update stops calling this, so the
	/// label keeps its last text.
	/// </summary>
	void UpdateLimitTime()
	{
		fLimitTime += Time.deltaTime;
		int currTimer = (int)(LimitTime - fLimitTime);

		if (m_labelRemainTime != null)
		m_labelRemainTime.text = MBUtil.TimeSecToString(currTimer);

		if (currTimer <= 0)
		{
			currTimer = 0;
			IsLimitTime = false;
		}
	}
	/// <summary>
	/// Frame number of the last manager tick. Managers tick only when Time.frameCount has changed,
	/// so a second Update call in the same frame does not advance them twice.
	/// </summary>
	private int mUpdateFrame;
	/// <summary>
	/// Logs allocated, reserved and unused reserved memory every second, divided by 1,000,000 into
	/// whole decimal megabytes. Loops until its coroutine is stopped.
	/// </summary>
	private IEnumerator UseMemoryLog()
	{
		while (true)
		{
			yield return new WaitForSeconds(1.0f);
			Debug.Log1(string.Format("Allocated Mem: {0}mb Reserved Mem: {1}mb UnUseRrv Mem: {2}mb",
				UnityEngine.Profiling.Profiler.GetTotalAllocatedMemory() / 1000000,
			UnityEngine.Profiling.Profiler.GetTotalReservedMemory() / 1000000,
			UnityEngine.Profiling.Profiler.GetTotalUnusedReservedMemory() / 1000000));
		}
	}

	/// <summary>
	/// Per-seat flag that an emoticon timer is running; the index matches fDicEmoTime keys 0..3.
	/// </summary>
	private bool[] bEmoAni = new bool[4];

	/// <summary>
	/// Handles, in order, the competition timer, reconnect timeout, scene-load polling, reconnect
	/// cooldown, emoticon timers and click delay, then base.Update and a once-per-frame manager
	/// tick with camera drag. Camera input is read only after GAME_START or in the NULL state. It
	/// is skipped while the dice button is held or while the ladder popup, the user-info popup or a
	/// land-info popup for a land with more than three cards is open.
	/// </summary>
	protected override void Update()
	{
		if (IsLimitTime == true && MBGlobal.Instance().IsCompetition == true)
		{
			UpdateLimitTime();
		}

		if (m_bReConnectIng == true)
		{
			UpdateReConnectTime();
		}

		if (bSceneLoading == true)
		{
			SceneLoadCheck();
		}

		if (bReConnectPossible == false)
		{
			UpdateDisConnectCheck();
		}

		for (int i = 0; i < 4; i++)
		{
			if (bEmoAni[i] == true)
			{
				fDicEmoTime[i] += Time.deltaTime;

				if (fDicEmoTime[i] >= MBConst.CHATTINGVIEWTIME)
				{
					DestroyObjEmoticon(i);
					bEmoAni[i] = false;
					fDicEmoTime[i] = 0f;
				}
			}
		}

		// fTime only has to pass zero, so the click delay ends on the first Update afterwards with
		// a positive deltaTime.
		if (EmoTiconDelay == true)
		{
			fTime += Time.deltaTime;

			if (fTime > 0)
			{
				EmoTiconDelay = false;
				fTime = 0.0f;
			}
		}

		base.Update();

		if (mUpdateFrame != Time.frameCount)
		{
			mUpdateFrame = Time.frameCount;

			MBGamePlayManager.Instance().Update();
			
			MBAutoPlay.Instance().Update();

			if (MBGamePlayManager.Instance().e_GameState > MB_GAME_STATE.GAME_START || MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.NULL)
			{
				// Holding the dice button restores popup opacity and cancels any drag.
				if (MBGamePlayManager.Instance().obj_GameDiceButton != null && MBGamePlayManager.Instance().obj_GameDiceButton.m_bPressing == true)
				{
					MBPopupManager.Instance().AlphaInGamePopup(1.0f);

					if (m_objSimpleSlotMini != null)
						m_objSimpleSlotMini.GetComponent<MBSimpleRoulette>().SetAlpha(1.0f);

					isDraging = false;
					touchPos = Vector2.zero;
					return;
				}

				MBInGamePopupUi landPopup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LADDER_GAME);
				if (landPopup != null && landPopup.gameObject.activeInHierarchy == true)
				{
					return;
				}

				MBInGamePopupUi landinfoPopup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LAND_INFO);
				if (landinfoPopup != null && landinfoPopup.gameObject.activeInHierarchy == true)
				{
					MBLand land = MBLandManager.Instance().GetLandById(landinfoPopup.m_nLandId);
					if (land.l_CardList.Count > 3)
					{
						return;
					}
				}

				MBInGamePopupUi userinfoPopup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.USER_INFO);
				if (userinfoPopup != null && userinfoPopup.gameObject.activeInHierarchy == true)
				{
					return;
				}

				MBPopupManager.Instance().AlphaInGamePopup(1.0f);

				if (m_objSimpleSlotMini != null)
					m_objSimpleSlotMini.GetComponent<MBSimpleRoulette>().SetAlpha(1.0f);

				// Drag is handled only while the camera is not returning to its default view.
				if (MBGamePlayManager.Instance().GetObjCameraGame() != null && MBGamePlayManager.Instance().GetObjCameraGame().IsComebackCamera() == false)
				{
					float speed = 0.002f;
					float speedMove = 1.5f;
					
					int touchCount = Input.touchCount;

					if (touchCount > 0)
					{
						for (int i = 0; i < touchCount; i++)
						{
							// Only the first touch is read, so multi-touch does not pinch.
							if (i != 0) continue;
							
							Touch touch = Input.GetTouch(i);

							switch (touch.phase)
							{
								case TouchPhase.Began:
									isDraging = false;
									touchPos = touch.position;
									break;
								case TouchPhase.Moved:
									// A move becomes a drag once it is at least 30 px from the
									// touch start. The anchor, camera position and camera size at
									// that moment become the base.
									float sDistance = Vector2.Distance(touchPos, touch.position);
									if(isDraging == true || (sDistance >= 30.0f))
									{
										if(isDraging == false)
										{
											isDraging = true;
											midleTouchPos = touch.position;
											currCamPos = MBGamePlayManager.Instance().GetObjCameraGame().GetCameraPos();
											currZoomSize = MBGamePlayManager.Instance().GetObjCameraGame().GetCameraOrtho();
											minZoomSize = currZoomSize;
										}
										
										// Zoom grows with distance from the anchor: size = base −
										// distance × 0.002, so 200 px from a base of 5 gives 4.6.
										// minZoomSize keeps the smallest value reached, floored at
										// MIN_ORTHO_CAMERA_SIZE, so moving back toward the anchor
										// never zooms out during a drag.
										float distance = Vector2.Distance(midleTouchPos, touch.position);
										float setZoomOrtho = currZoomSize - (distance * speed);		


										if(minZoomSize > setZoomOrtho)
										{
											minZoomSize =  setZoomOrtho;
										}

										if(minZoomSize < MBCameraGame.MIN_ORTHO_CAMERA_SIZE)
										{
											minZoomSize = MBCameraGame.MIN_ORTHO_CAMERA_SIZE;
										}

										// Pan = finger offset from the anchor × 1.5, opposite to
										// the finger, plus the base position. Moving 100 px right
										// gives x = base.x − 150, which is then clamped to
										// ±m_disX_max, and y to ±m_disY_max.
										float newTouchX = (midleTouchPos.x - touch.position.x) * speedMove + currCamPos.x;
										float newTouchY = (midleTouchPos.y - touch.position.y) * speedMove + currCamPos.y;

										if (newTouchX < -m_disX_max)
											newTouchX = -m_disX_max;

										if (newTouchX > m_disX_max)
											newTouchX = m_disX_max;

										if (newTouchY < -m_disY_max)
											newTouchY = -m_disY_max;

										if (newTouchY > m_disY_max)
											newTouchY = m_disY_max;

										Vector3 pos = new Vector3(newTouchX, newTouchY, currCamPos.z);

										MBGamePlayManager.Instance().GetObjCameraGame().UpdateCameraMovePos(pos);
										MBGamePlayManager.Instance().GetObjCameraGame().UpdateCameraOrtho(minZoomSize, true);
									}
									
									break;
								// Releasing after a drag starts the camera's return, with 0.5
								// passed to SetCombackCamera.
								case TouchPhase.Ended:

									if(isDraging == true)
									{
										MBGamePlayManager.Instance().SetCombackCamera(0.5f);
									}
									
									isDraging = false;
									break;
							}
						}
					}

					// Popups and the mini roulette fade to 0.2 alpha while dragging.
					if(isDraging == true)
					{
						MBPopupManager.Instance().AlphaInGamePopup(0.2f);

						if (m_objSimpleSlotMini != null)
							m_objSimpleSlotMini.GetComponent<MBSimpleRoulette>().SetAlpha(0.2f);
					}
				}
				else
				{
					MBPopupManager.Instance().AlphaInGamePopup(1.0f);

					if (m_objSimpleSlotMini != null)
						m_objSimpleSlotMini.GetComponent<MBSimpleRoulette>().SetAlpha(1.0f);

					isDraging = false;
					touchPos = Vector2.zero;
				}
			}
		}
	}

	/// <summary>
	/// The back key closes the user-info popup if it is open, or else a two-button popup on top of
	/// the UI state stack. Otherwise it only shows a notice that closes itself after 2.5 s, rather
	/// than leaving the game.
	/// </summary>
	public override void OnClickedBackKey()
	{
		MBInGamePopupUi userinfoPopup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.USER_INFO);
		if (userinfoPopup != null && userinfoPopup.gameObject.activeInHierarchy == true)
		{
			Popup_UserInfo p = userinfoPopup as Popup_UserInfo;
			if (p != null)
			{
				p.CloseStart();
				return;
			}
		}

		var uiState = MBUIStateManager.Instance.m_sSceneState.Peek();

		if (uiState is MBBasicBtn2Popup)
		{
			MBBasicBtn2Popup p = uiState as MBBasicBtn2Popup;
			if (p != null)
			{
				p.CloseStart();
				return;
			}
		}

		MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose_Ingame(string.Empty, MBText.ingame_backbtn_error_text, true, 2.5f);
	}

	/// <summary>
	/// Reconnect attempts in this game; ReconnectStart increments it after each Connection call.
	/// Above 3, ReConnectGameStart sends the player to the title.
	/// </summary>
	public int ReconnectGame
	{
		get { return m_nReconnectGame; }
		set { m_nReconnectGame = value; }
	}

	/// <summary>
	/// Attempt counter that drives ReconnectStart's steps: 3 or more shows RECONNECT_3, exactly 5
	/// fetches server time, and 10 restarts.
	/// </summary>
	public int nConnectTyCnt
	{
		get { return m_nConnectTryCnt; }
		set { m_nConnectTryCnt = value; }
	}

	/// <summary>
	/// Runs on resume after a long pause, only in the game scene, and resets the TCP manager first.
	/// If the scene is still loading, the game restarts. During play, the disconnect popup shows
	/// and reconnecting starts. At RESULT, there is no reconnect: ReGameStart is cleared and the
	/// room-ban flag is set.
	/// </summary>
	private void PauseReConnectCheck()
	{
		if (MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._013_GAME)
		{
			return;
		}

		MBGlobal.Instance().m_IngameResetProcess = true;

		MBNetworkTcpManager.Instance().ClearErrorDic();

		MBNetworkTcpManager.Instance().Disconnect();
		MBNetworkTcpManager.Instance().Init();

		if (MBGamePlayManager.Instance().IngameSceneLoading == true)
		{
			MBGamePlayManager.Instance().IngameSceneLoading = false;
			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
			MBUtil.RestartGame();
		}
		else
		{
			if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.RESULT)
			{
				MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.DISCONNECT_CONNECT);
				MBGamePlayManager.Instance().m_SceneGame.ReConnectGameStart();				
			}
			else
			{
				MBGlobal.Instance().ReGameStart = false;
				MBGamePlayManager.Instance().m_bRoomBan = true;
			}
		}
	}

	/// <summary>
	/// DateTime ticks at the moment the app was last paused.
	/// </summary>
	long lPauseTime;
	/// <summary>
	/// True while the time scale is raised, either after a resume or by MainFrameUpDown.
	/// </summary>
	public bool bSetTimeScale = false;

	/// <summary>
	/// On pause, stores the time and pings. On resume, the pause length is counted in whole seconds
	/// (ticks / TicksPerSecond, truncated), so 2.9 s counts as 2. At PAUSE_SUSPENDTIME or more the
	/// game reconnects; shorter pauses run at PAUSE_MAX_SPEED for that many seconds, then return to
	/// 1000, the value the Normal cheat also sets. Skipped without a main frame or during the
	/// in-game tutorial.
	/// </summary>
	void OnApplicationPause(bool bPause)
	{
		Debug.LogWarning("OnApplicationPause, GameScene : " + bPause);
		MBGlobal.Instance().AddScreenlog("OnApplicationPause : " + bPause);

		if (MBGlobal.Instance().m_MainFrame == null)
		{
			return;
		}

		if (MBTutorialManager.Instance().IsIngameTutorial == true)
		{
			return;
		}

		if (bPause == false)
		{
			long lElapsedTime = DateTime.Now.Ticks - lPauseTime;
			lElapsedTime /= TimeSpan.TicksPerSecond;
			float fElapsedTime = System.Convert.ToSingle(lElapsedTime);

			if (fElapsedTime >= MBConst.PAUSE_SUSPENDTIME)
			{
				PauseReConnectCheck();
			}
			else
			{
				bSetTimeScale = true;
				MBNetworkTCP.SendPing();
                MBGlobal.Instance().m_MainFrame.f_TimeScale = MBConst.PAUSE_MAX_SPEED;

				MBGlobal.Instance().DelayFunc(fElapsedTime, () =>
				{
					MBGlobal.Instance().m_MainFrame.f_TimeScale = 1000;
					bSetTimeScale = false;
				});
			}
		}
		else
		{
			lPauseTime = DateTime.Now.Ticks;
			MBNetworkTCP.SendPing();
		}
	}

	#region 비상구 버튼

	#region public
	public bool GetOutBtnState()
	{
		return m_bOutBtn;
	}

	/// 초기 비상구 버튼 셋팅
	public void SetDefaultOutBtn()
	{
		m_bOutBtn = false;
	}

	/// 메인 버튼 감춘다.
	public void HideOutBtn()
	{
		m_bOutBtn = false;
	}

	/// <summary>
	/// Toggles the reserved-exit flag and tells the server: 1 for on, 0 for off.
	/// </summary>
	public void OnChangeOutState()
	{
		byte bOutBtn = 0;

		if (m_bOutBtn)
		{
			m_bOutBtn = false;
			bOutBtn = 0;
		}
		else
		{
			m_bOutBtn = true;
			bOutBtn = 1;
		}

		MBNetworkTCP.SendResrvationExit(bOutBtn);
	}

	#endregion
	//> 비상구 버튼
	#endregion

	#region 캐릭터 UI 렌더텍스쳐
	public bool CopyRenderTexture(MBUIRenderTexture texture)
	{
		// Renders m_texRenderTexture into the given texture. Returns false when the scene has
		// none.
		if (m_texRenderTexture != null)
		{
			texture.DoRender(m_texRenderTexture);
			return true;
		}

		return false;
	}

	public void RenderTextureActive(bool active)
	{
		active = false;

		if (m_texRenderTexture != null)
		{
			m_texRenderTexture.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// Switches the UI chess man's own camera to the in-game setting and renders it into texture.
	/// Does nothing without a UI chess man.
	/// </summary>
	public void SetUpRenderTexture(MBUIRenderTexture texture)
	{
		//캐릭터 정보를 그리는 휴먼의 맨 위 레이어를 그리기 위해 수정

		MBChessMan User = MBChessManManager.Instance().GetUIChessMan();
		if (User != null)
		{
			User.SetUpSelfCamera(MB_CHESSMAN_CAM.INGAME_MY_CAM);

			texture.DoRender(User.m_camSelfCamera);
		}
	}

	public void SetUpMyRenderTexture()
	{
	}

	/// <summary>
	/// Hides and releases the scene's render texture, if there is one.
	/// </summary>
	public void ReleaseRenderTexture()
	{
		if (m_texRenderTexture != null)
		{
			m_texRenderTexture.gameObject.SetActive(false);
			m_texRenderTexture.ReleaseTexture();
		}
	}
	#endregion

	#region 파산연출

	public void SetUpMyBankrupt()
	{
		RenderTextureActive(false);
	}
	#endregion

	#region Gold Money

	/// <summary>
	/// Floors before formatting, so 1234.9 shows as 1234.
	/// </summary>
	public void SetMoneyTextNew(double _dMoney)
	{
		dBundleMoney = System.Math.Floor(_dMoney);
		m_labelMoneyTextChild.text = MBUtil.GetMoneyStringTwoLayer(dBundleMoney);
	}

	/// <summary>
	/// Finds the label and background lazily in case Start has not, then gives both fade tweens the
	/// same start delay.
	/// </summary>
	public void SetMoneyEffectDelay(float fDelay)
	{
		if (m_labelMoneyTextChild == null)	m_labelMoneyTextChild = m_objMoneyText.transform.Find("Text").GetComponent<UILabel>();
		if (m_imglMoneyBgChild == null)		m_imglMoneyBgChild = m_objMoneyText.transform.Find("bg").GetComponent<UISprite>();

		m_labelMoneyTextChild.transform.GetComponent<TweenAlpha>().delay = fDelay;
		m_imglMoneyBgChild.transform.GetComponent<TweenAlpha>().delay = fDelay;
	}

	public void SetMoneyTextVisible(bool _bVisible, float fDelayTime = 0f)
	{
		m_objMoneyText.SetActive(_bVisible);
	}

	public void SetMoneyText(double _dMoney)
	{
	}

	public void MoneyTextVisible(bool _bVisible)
	{
	}
	#endregion

	#region OS Event
	/// <summary>
	/// Hides the auto-play banner in the tutorials. Does nothing without a main frame.
	/// </summary>
	private void OnEnable()
	{
		if (MBGlobal.Instance().m_MainFrame == null)
		{
			return;
		}

		if (MBTutorialManager.Instance().IsIngameTutorial || MBTutorialManager.Instance().IsPraticeTutorial)
		{
			m_objAutoOn.SetActive(false);
		}
	}

	void OnDisable()
	{

	}

	#endregion

	/// <summary>
	/// Auto action for the local player: presses the dice button when it is showing. Otherwise, on
	/// the local player's turn, it sends the time-over select echo.
	/// </summary>
	void DirectAutoPlay()
	{
		if (MBChessManManager.Instance().GetLocalUser() != null)
		{
			
			MB_CHESSMAN eChessman = MBChessManManager.Instance().GetLocalUser().e_Order;
			
			if (MBGamePlayManager.Instance().obj_GameDiceButton.gameObject.activeInHierarchy == true)
			{
				MBGamePlayManager.Instance().obj_GameDiceButton.DicePress(false, true);
			}
			else
			{
				if (eChessman == MBGamePlayManager.Instance().GetCurrentChessMan().e_Order)
				{
					MBAutoPlay.Instance().SendEchoTimeOverSelect();
				}
			}
		}
	}

	public void BtnDelay()
	{
		m_bClickAuto = false;
	}

	/// <summary>
	/// Turning auto off also ends any pending release. m_bClickAuto stays true for 0.5 s until
	/// BtnDelay runs, which debounces the button.
	/// </summary>
	public void SendAutoChange(bool bAuto)
	{
		if (bAuto == false)
		{
			bAutoReleasing = false;
		}

		m_bClickAuto = true;
		Invoke("BtnDelay", 0.5f);
		MBNetworkTCP.SendOnlineAutoPlayStatus(bAuto);
	}

	/// <summary>
	/// Tells OnChangeAutoStateOn whether release must wait. Returns false when there is no current
	/// action.
	/// </summary>
	private bool CheckAutoDelayActionCheck()
	{
		bool bReturn = false;
		if (MBGamePlayManager.Instance().m_CurAction != null)
		{
			MB_GAME_ACTION eActionType = MBGamePlayManager.Instance().m_CurAction.e_Type;

			if(eActionType == MB_GAME_ACTION.GOLDKEY_EXCHANGE_SELECT)
			{
			}
		}

		return bReturn;
	}

	/// <summary>
	/// Auto-off request; presses are ignored while a release is pending. If the check asks for a
	/// wait, the banner shows release-in-progress text and the pending flag is set. Otherwise auto
	/// turns off at once.
	/// </summary>
	public void OnChangeAutoStateOn()
	{
		if (bAutoReleasing == true)
		{
			return;
		}

		if (CheckAutoDelayActionCheck() == true)
		{
			Invoke("BtnDelay", 0.5f);
			m_bClickAuto = true;
			bAutoReleasing = true;
			m_labelAutoMain.fontSize = 35;
			m_labelAutoMain.text = MBText.Auto_release_progress;
			m_labelAutoSub.fontSize = 25;
			m_labelAutoSub.text = MBText.Auto_release_nextturn;

		}
		else
		{
			SendAutoChange(false);
		}
	}

	/// <summary>
	/// The off-state button turns auto on.
	/// </summary>
	public void OnChangeAutoStateOff()
	{
		SendAutoChange(true);
	}

	/// <summary>
	/// True while an auto release is waiting; SendAutoChange(false) clears it.
	/// </summary>
	public bool bAutoReleasing = false;

	public UILabel m_labelAutoMain;
	public UILabel m_labelAutoSub;

	/// <summary>
	/// Shows or hides the auto-play banner; skipped in tutorials or without a local user. Any
	/// running tween is stopped first. Turning on sets the labels and slides the banner to local y
	/// 0 over 0.7 s. Popup buttons are disabled while auto is on.
	/// </summary>
	public void SetAutoStateButton(bool bOn)
	{
		if (MBTutorialManager.Instance().IsIngameTutorial || MBTutorialManager.Instance().IsPraticeTutorial)
		{
		}
		else
		{
			if (MBChessManManager.Instance().GetLocalUser() == null)
			{				
				return;
			}

			iTween.Stop(m_objAutoOn);

			if (bOn == true)
			{
				m_labelAutoMain.fontSize = 45;
				m_labelAutoMain.text = MBText.ingame_autoplaying;
				m_labelAutoSub.fontSize = 25;
				m_labelAutoSub.text = MBText.ingame_autoplay_stop;
				m_objAutoOn.SetActive(bOn);
				iTween.MoveTo(m_objAutoOn, iTween.Hash("y", 0, "islocal", true, "time", 0.7f, "easytype", iTween.EaseType.linear));
			}
			else
			{
				m_objAutoOn.SetActive(bOn);
			}

			MBPopupManager.Instance().BtnActivation(!bOn);
		}
	}

	public void HideAutoOffButton(bool bHide = true)
	{
		if (MBTutorialManager.Instance().IsIngameTutorial)
		{
			return;
		}
	}

	/// <summary>
	/// Only the current mode's effect can be shown; the other one is hidden in both branches.
	/// </summary>
	public void SetStartEffect(bool bActive)
	{
		if (MBGlobal.Instance().IsCompetition == true)
		{
			if(m_objStartEffect_Competition != null)
			m_objStartEffect_Competition.SetActive(bActive);
			
			if (m_objStartEffect != null)
			m_objStartEffect.SetActive(false);
		}
		else
		{
			if (m_objStartEffect_Competition != null)
			m_objStartEffect_Competition.SetActive(false);
			
			if (m_objStartEffect != null)
			m_objStartEffect.SetActive(bActive);
		}
	}

	/// <summary>
	/// Clears transient visuals and lists before a reconnect: the start effect, per-piece objects
	/// and scale, the multiplier popup, emoticons, roulette result cards and pool, mission
	/// buildings and the slot result card.
	/// </summary>
	void StopMainFrameCorouine_Stabilization()
	{
		SetStartEffect(false);
		{
			List<MBChessMan> listMan = MBChessManManager.Instance().GetChessManList();

			if (listMan != null)
			{
				for (int i = 0; i < listMan.Count; i++)
				{
					listMan[i].RestartGameDestroyObj();
					listMan[i].PlayScaleAni(1.0f, 0.1f);
				}
			}

			if (m_objMultyText != null)
				m_objMultyText.SetActive(false);

			if (m_chat != null)
			{
				m_chat.CloseEmoticonAll();
			}

			//대기할땐 리스트 초기화(룰렛 시작전에 자르고 있으면 null이 되서 컷트됨
			if(MBGamePlayManager.Instance().listRouletteResultCard != null)
			{
				MBGamePlayManager.Instance().listRouletteResultCard.Clear();
			}

			if (MBGamePlayManager.Instance().m_listMissionBuilding != null)
			{
				MBGamePlayManager.Instance().m_listMissionBuilding.Clear();
			}

			if(MBGamePlayManager.Instance().IsRouletteCardPool())
			{
				MBGamePlayManager.Instance().GetRouletteCardPool().Release();
				MBGamePlayManager.Instance().m_poolRouletteCard = null;
			}

			if (MBGamePlayManager.Instance().m_objSlotResultCard != null)
			{
				MBGamePlayManager.Instance().m_objSlotResultCard.CardDestory();
			}
		}
	}

	/// <summary>
	/// Reconnect entry point, ignored while the duplicate flag is set. After more than three
	/// reconnects, or before order selection has finished, the game is abandoned via GoToTitle.
	/// Otherwise the action controller resumes, the reconnect timeout starts and ReconnectStart
	/// runs, chaining ReConnectedAfter when it ends.
	/// </summary>
	public void ReConnectGameStart()
	{
		if (MBGamePlayManager.Instance().m_bDuplecate)
		{
			return;
		}

		if (ReconnectGame > 3 || MBGamePlayManager.Instance().IsOrderSelectFinished == false)
		{
			GoToTitle();
		}
		else
		{
			MBGamePlayManager.Instance().GetActionControler().Resume();

			MBGlobal.Instance().m_IngameResetProcess = false;
			m_bReConnectIng = true;
			StartCoroutine(ReconnectStart(() => 
			{
				StartCoroutine(ReConnectedAfter());
			}));
		}
	}

	public bool SkipEffect { get { return bSkipEffect; } set { bSkipEffect = value; } }

	public void MainFrameSpeedUp(bool bTimeScaleUp)
	{
		MBGlobal.Instance().m_MainFrame.IsTimeScaleUp = bTimeScaleUp;
	}

	/// <summary>
	/// Acts only when effects are skipped. Raising sets time scale 5000 and bSetTimeScale; lowering
	/// returns to 1000 and clears the flag.
	/// </summary>
	public void MainFrameUpDown(bool bUp)
	{
		if (bSkipEffect == true)
		{
			if (bUp)
			{
				MBGamePlayManager.Instance().m_SceneGame.bSetTimeScale = true;
				MBGlobal.Instance().m_MainFrame.f_TimeScale = 5000;
			}
			else
			{
				MBGamePlayManager.Instance().m_SceneGame.bSetTimeScale = false;
				MBGlobal.Instance().m_MainFrame.f_TimeScale = 1000;
			}
		}
	}

	// 아래는 치트키를 위한 부분입니다.
	public void CHeatHideUserInfo()
	{
		// Hides both user-info panels by zeroing their alpha while leaving them active, and hides
		// the emoticon button.
		bool active = false;
		GameObject userinfoObj0 = m_objGameUI.transform.Find("UI_InGame/UserInfo_left_top").gameObject;
		UIWidget wd0 = userinfoObj0.GetComponent<UIWidget>();
		wd0.alpha = 0;

		GameObject userinfoObj1 = m_objGameUI.transform.Find("UI_InGame/UserInfo_right_bottom").gameObject;
		UIWidget wd1 = userinfoObj1.GetComponent<UIWidget>();
		wd1.alpha = 0;

		if (m_objEmoBalloonBtn != null)
		{
			m_objEmoBalloonBtn.SetActive(active);
		}
	}

	/// <summary>
	/// OnGUI layout steps: the skill-value button uses 20 px, the other buttons 40 px.
	/// </summary>
	int nYpos = 20;
	int nHeight = 20;
	int nDeviceYPos = 40;
	int nDeviceHeight = 40;

	/// <summary>
	/// Cheat panel, shown only when m_bCheat is set. Buttons stack from y 160 in 40 px steps:
	/// effect-skip on and off packets, log save, game destroy, and time scale 1000, 0 or 20000. The
	/// three speed buttons also reset the manager's stop-check and packet-wait tick stamps to now.
	/// </summary>
	public void OnGUI()
	{
		if (MBGlobal.Instance().m_bCheat)
		{
			Rect scrollRect = new Rect(0, 160, 100, 40);
			string s1 = "SkipEffectOn";
			if (GUI.Button(scrollRect, s1))
			{
				MBNetworkTCP.SendEtc(PACKET_TYPE.CHEAT, 1);
			}

			scrollRect.y += nDeviceYPos;
			scrollRect.height = nDeviceHeight;

			string s2 = "SkipEffectOff";
			if (GUI.Button(scrollRect, s2))
			{
				MBNetworkTCP.SendEtc(PACKET_TYPE.CHEAT, 0);
			}

			scrollRect.y += nDeviceYPos;
			scrollRect.height = nDeviceHeight;

			string s3 = "SaveFile";
			if (GUI.Button(scrollRect, s3))
			{
				if (MBBuildSetting.IS_DEBUG_LOG_MODE_SAVE == true)
					MBLogFileManager.Instance().SaveList(false);
			}

			scrollRect.y += nDeviceYPos;
			scrollRect.height = nDeviceHeight;

			string s4 = "GameDestroy";
			if (GUI.Button(scrollRect, s4))
			{
				MBNetworkTCP.SendGameDestroy();
			}

			scrollRect.y += nDeviceYPos;
			scrollRect.height = nDeviceHeight;

			string s5 = "Normal";
			if (GUI.Button(scrollRect, s5))
			{
				MBGamePlayManager.Instance().m_lStopCheckDelayTime = System.DateTime.Now.Ticks;
				MBGamePlayManager.Instance().m_lWaitPacketTime = System.DateTime.Now.Ticks;
				MBGlobal.Instance().m_MainFrame.f_TimeScale = 1000.0f;
			}

			scrollRect.y += nDeviceYPos;
			scrollRect.height = nDeviceHeight;

			string s6 = "Stop";
			if (GUI.Button(scrollRect, s6))
			{
				MBGamePlayManager.Instance().m_lStopCheckDelayTime = System.DateTime.Now.Ticks;
				MBGamePlayManager.Instance().m_lWaitPacketTime = System.DateTime.Now.Ticks;
				MBGlobal.Instance().m_MainFrame.f_TimeScale = 0.0f;
			}

			scrollRect.y += nDeviceYPos;
			scrollRect.height = nDeviceHeight;

			string s7 = "VeryFast";
			if (GUI.Button(scrollRect, s7))
			{
				MBGamePlayManager.Instance().m_lStopCheckDelayTime = System.DateTime.Now.Ticks;
				MBGamePlayManager.Instance().m_lWaitPacketTime = System.DateTime.Now.Ticks;
				MBGlobal.Instance().m_MainFrame.f_TimeScale = 20000;
			}

			// Skill action value.
			if (m_bShowDebugSkillValueButton == true)
			{
				// Cycles OFF → CHARACTER → DICE → OFF. A click only changes the mode and sets
				// m_bDebugButtonClick; the matching show or hide runs once, on the next OnGUI
				// pass, in the new mode's branch.
				scrollRect.y += nYpos;
				scrollRect.height = nHeight;

				if (m_eDebugValueType == DEBUG_VALUE_TYPE.OFF)
				{
					if (m_bDebugButtonClick == true)
					{
						m_bDebugButtonClick = false;

						MBGameUserInfoManager.Instance().HideAllUserDebugSkillValue();
					}

					string s8 = "Value_Off";
					if (GUI.Button(scrollRect, s8))
					{
						m_eDebugValueType = DEBUG_VALUE_TYPE.CHARACTER;
						m_bDebugButtonClick = true;
					}
				}
				else if (m_eDebugValueType == DEBUG_VALUE_TYPE.CHARACTER)
				{
					if (m_bDebugButtonClick == true)
					{
						m_bDebugButtonClick = false;

						MBGameUserInfoManager.Instance().ShowAllUserDebugCharSkillValue();
					}

					string s8 = "Character_Value";
					if (GUI.Button(scrollRect, s8))
					{
						m_eDebugValueType = DEBUG_VALUE_TYPE.DICE;
						m_bDebugButtonClick = true;
					}
				}
				else if (m_eDebugValueType == DEBUG_VALUE_TYPE.DICE)
				{
					if (m_bDebugButtonClick == true)
					{
						m_bDebugButtonClick = false;

						MBGameUserInfoManager.Instance().ShowAllUserDebugDiceSkillValue();
					}

					string s8 = "Dice_Value";
					if (GUI.Button(scrollRect, s8))
					{
						m_eDebugValueType = DEBUG_VALUE_TYPE.OFF;
						m_bDebugButtonClick = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Turn-counter widgets found by SetInitTurnCnt. m_labelRemainTime is set only for the
	/// competition counter.
	/// </summary>
	GameObject m_obj_parentRemainTurn;
	UILabel m_labelMenuRemainTurn = null;
	UILabel m_labelMenuRemainTurnText = null;
	UILabel m_labelRemainTime = null;
	UISprite m_spr_TurnBG = null;

	#region reconnect
	/// <summary>
	/// Seconds since the reconnect started, checked against TCP_INGAME_RECONNECT_TIME.
	/// </summary>
	private float fReConnectTime = 0.0f;
	private bool bSkipEffect = false;

	private int m_nReconnectGame = 0;
	private int m_nConnectTryCnt = 0;

	/// <summary>
	/// When true, ReconnectStart shows the server-error popup instead of reconnecting.
	/// </summary>
	[HideInInspector]
	public bool bServerDie = false;
	/// <summary>
	/// Set by the fifth attempt's server-time request. The loop waits until it is cleared or about
	/// 2 s pass.
	/// </summary>
	[HideInInspector]
	public bool bReadyRespone = false;

	private float fDelayTime = 0.0f;
	/// <summary>
	/// Cooldown gate, closed after each Connection call. UpdateDisConnectCheck reopens it 5 s
	/// later, so attempts are at least that far apart.
	/// </summary>
	private bool bReConnectPossible = true;

	/// <summary>
	/// Runs from Update while the gate is closed.
	/// </summary>
	public void UpdateDisConnectCheck()
	{
		fDelayTime += Time.deltaTime;

		if (fDelayTime > 5.0f)
		{
			bReConnectPossible = true;
			fDelayTime = 0.0f;
		}
	}

	/// <summary>
	/// Runs one reconnect attempt, with nConnectTyCnt choosing the steps. Below 3 the loading popup
	/// shows data-reset or reconnect; from 3 on, RECONNECT_3. At exactly 5 the server time is
	/// fetched and up to about 2 s waited; at 10 the game restarts. Otherwise it waits for the gate
	/// and, unless the server is flagged dead, resets state and the network, waits 1 s and
	/// connects. complet runs at the end in every branch.
	/// </summary>
	System.Collections.IEnumerator ReconnectStart(Action complet)
	{
		if (nConnectTyCnt < 3)
		{
			if (MBGlobal.Instance().bReelDataReset == true)
			{
				MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.GAME_DATA_RESET);
			}
			else
			{
				MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.RECONNECT);
			}
			MBGlobal.Instance().bReelDataReset = false;
		}

		MBGlobal.Instance().AddScreenlog("Reconnect Step1 : " + bReConnectPossible);

		if (nConnectTyCnt >= 3)
		{
			MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.RECONNECT_3);
		}
		if (nConnectTyCnt == 5)
		{
			//홈페이지에서 서버시간을 가져온다.
			MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncServerTime(null));
			bReadyRespone = true;

			float fReadyTime = 0;

			while (bReadyRespone)
			{
				fReadyTime += 0.1f;
				yield return new WaitForSeconds(0.1f);
				if (fReadyTime > 2.0f)
				{
					bReadyRespone = false;
				}
			}
		}
		if (nConnectTyCnt == 10)
		{
			MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(false, FMINGAME_PACKET_ERROR.NULL);
			MBGlobal.Instance().AddScreenlog("Reconnect 10 Fail");
			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
			MBUtil.RestartGame();
		}
		else
		{
			while(bReConnectPossible == false)
			{
				yield return new WaitForSeconds(0.1f);
			}

			if (bServerDie == false)
			{
				MBGamePlayManager.Instance().OtherMakeBuilding = false;
				MBGamePlayManager.Instance().LinkBuyLand = false;
				MBGamePlayManager.Instance().m_bLinkAction = false;
				MBGamePlayManager.Instance().IsTravelSelect = false;
				MBGamePlayManager.Instance().IsFirstAirPlan = false;

				MBChessManManager.Instance().AllDestroyRandomItem();

				Singleton<FMSKillBalloonManager>.Instance.AllDestoryObj();

				MBGlobal.Instance().m_bReconnectingImg = true;
				MBGamePlayManager.Instance().obj_GameDiceButton.ShowLandMoveCount(false, 0);
				MBLandManager.Instance().RemoveTravelBuff();
				if (MBGlobal.Instance().IsSpeed == false)
				{
					MBGamePlayManager.Instance().ReconnectMission = true;
				}
				MBGlobal.Instance().m_MainFrame.MainframeAllStopCorutin();

				StopMainFrameCorouine_Stabilization();

				if (m_objBlackBg != null)
				{
					SetBlackBgView(false);
				}

				MBLandManager.Instance().ChangeBlockToNormal();
				m_objSimpleSlot.SetActive(false);
				m_objSimpleSlotMini.SetActive(false);
				SetSideLight(false);

				MBLandManager.Instance().ChangeBlockToNormal();
				MBPopupManager.Instance().RemainBuildInfo();

				MBAutoPlay.Instance().ActionEnd();

				MBGamePlayManager.Instance().bTest = true;

				MBNetworkTcpManager.Instance().Disconnect();
				MBNetworkTcpManager.Instance().Init();

				MBGamePlayManager.Instance().m_ActionListNetwork.ClearAction();
				// An unfinished current action gets one frame before it is dropped.
				if (MBGamePlayManager.Instance().m_CurAction != null && !MBGamePlayManager.Instance().m_CurAction.IsFinished())
				{
					yield return new WaitForEndOfFrame();
				}
				MBGamePlayManager.Instance().m_CurAction = null;

				MBGlobal.Instance().ReGameStart = true;
				MBGamePlayManager.Instance().bHaveSlot = false;

				if (MBGamePlayManager.Instance().m_MissionClass != null)
				{
					MBGamePlayManager.Instance().m_MissionClass.IsMissionEffecting = false;
					MBGamePlayManager.Instance().m_MissionClass.OnclickedMissionOff();
				}
				if (MBGamePlayManager.Instance().m_competitionMissionClass != null)
				{
					MBGamePlayManager.Instance().m_competitionMissionClass.IsMissionEffecting = false;
					MBGamePlayManager.Instance().m_competitionMissionClass.bAutoOpenPopup = false;
					MBGamePlayManager.Instance().m_competitionMissionClass.OnclickedMissionOff();
					MBGamePlayManager.Instance().m_competitionMissionClass.MissionBtnOnOff(true);
				}

				// Every land's links and skill turns are cleared, and each piece's skill state,
				// turn gauge, arrows and item icons are reset.
				List<MBLand> l_listLand = MBLandManager.Instance().GetLandList();

				MBLandManager.Instance().AllDestorySkillIcon();
				MBGamePlayManager.Instance().m_nMainSKillIdx = 0;
				//땅들 링크 초기화
				for (int i = 0; i < l_listLand.Count; i++)
				{
					l_listLand[i].DirectDestroyLink();
				}

				List<MBLand> l_listTotalLand = MBLandManager.Instance().GetLandList();
				//땅들 스킬 초기화
				for (int i = 0; i < l_listTotalLand.Count; i++)
				{
					l_listTotalLand[i].m_nSkillRemainTurn = 0;
				}

				//유저 정보 초기화.
				for (int i = 0; i < MBChessManManager.Instance().GetChessManCnt(); i++)
				{
					MBChessMan Man = MBChessManManager.Instance().GetChessManList()[i];

					Man.obj_UserInfo.SetSKillState(MBGameUserInfo.FM_SkillState.Null);
					Man.obj_UserInfo.IsClickedSkill = false;
					Man.n_ClickLandId = 0;
					Man.BalloonDisApear();
					Man.SetTurnArrowVisible(false);
					Man.SetNameVisible(true);
					
					Man.obj_UserInfo.SetTurnGaugeStart(false);
					Man.IsLockVisibleIcon = false;
					Man.DestoryLandItemIcon();
					Man.obj_UserInfo.SetActiveMissionAllOff();
				}

				//UI 중에 남아 있는 것이 있었네.
				MBGamePlayManager.Instance().GetObjCameraGame().ResetCompulsionCamera(1.6f);

				// RECONNECT_READY is set before popups are removed and the current action is
				// finished with NONE.
				MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.RECONNECT_READY, MB_GAME_ACTION.NONE);
				MBPopupManager.Instance().AllRemoveGamePopupUI();
				MBGamePlayManager.Instance().ActionFinish(MB_GAME_ACTION.NONE);

				// After a 1 s pause, the counters rise and the gate closes, starting the 5 s
				// cooldown, before Connection(0).
				yield return new WaitForSeconds(1);
				nConnectTyCnt++;
				bReConnectPossible = false;
				MBGamePlayManager.Instance().bTest = false;

				MBNetworkTcpManager.Instance().Connection(0);
				ReconnectGame++;
			}
			else
			{
				MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(true, FMINGAME_PACKET_ERROR.SERVERERROR);
			}
		}


		yield return null;

		if (complet != null)
		{
			complet();
		}
	}

	/// <summary>
	/// 재접속 처리 마무리
	/// 선턴 정보, 손패, 땅
	/// </summary>
	/// <returns></returns>
	public System.Collections.IEnumerator ReConnectedAfter()
	{
		// Polls each frame until the TCP link is up, then requests the game user list.
		while (MBNetworkTcpManager.Instance().IsConnected() == false)
		{
			yield return null;
		}

		MBNetworkTCP.SendGameUserDBList();
	}
	#endregion

	/// <summary>
	/// Editor context-menu helper: pushes a character-info popup for a random level-1 character
	/// raised to its max level.
	/// </summary>
	[ContextMenu("Debug_ShowIngameEventQueue")]
	void Debug_ShowIngameEventQueue()
	{
		MBInfoCharacterData giftCard = new MBInfoCharacterData(MBCharacterData.GetRandomChar(MB_CARD_GRADE.LV_1).m_nId);
		giftCard.m_nLevel = giftCard.maxLevel;

		MBUIStateManager.Instance.PushCharacterInfoPopupAdded(giftCard, giftCard, true);
	}
}
