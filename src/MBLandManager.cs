/*
 * Keeps the board's lands for the game scene as a lazily built singleton: the MBLand objects in
 * l_Land, sorted by id, plus their MBLandData, addressed by ids on a ring of 32 slots from which
 * IsUseLand drops some slots per board size. Around that list it works out neighbours, distances
 * and draw depths, picks which lands are focused or darkened for each selection mode, and redraws
 * border pieces after every highlight pass. It tracks two- and three-land combos in m_dicComboData
 * and rebuilds their visuals in UpdateCombo, and it applies batches queued by SetLandEffectData
 * when PlayLandInfoEffect runs. Skill, passive-skill, link and buy/sale lists are reset through
 * their Init/Clear methods before they are filled, and Update routes each touch to the land under
 * it. Most methods reach shared state through Instance(), so they act on the singleton's data.
 */
using System;
using System.Collections.Generic;

public class MBLandManager
{
	#region Member Variables

	/// <summary>
	/// Created on the first call to Instance(); every Instance() call afterwards returns this same
	/// object.
	/// </summary>
	private static MBLandManager _instance = null;

	public int nAirPortOwnerType;

	/// <summary>
	/// The airport, bank and tax orders start as MB_CHESSMAN.NULL. Only the properties below read
	/// or write them, so this class adds no rules to their values.
	/// </summary>
	private MB_CHESSMAN m_airPortOrder = MB_CHESSMAN.NULL;

	private MB_CHESSMAN m_bankOrder = MB_CHESSMAN.NULL;

	private MB_CHESSMAN m_taxOrder = MB_CHESSMAN.NULL;

	/// <summary>
	/// Stays null until InitNationSkillData runs. AddNationSKillData and the three Get methods use
	/// it without a null check, so InitNationSkillData must be called first.
	/// </summary>
	private List<MBLandManager.NationLandSkillData> m_listNationSKillData;

	/// <summary>
	/// Land ids picked for the buy/sale gold key. InitBuySaleLand and AddBuySaleLand create the
	/// list when it is missing. IsPossibleBuySaleLand expects the list to exist already.
	/// </summary>
	private List<int> m_listBuySaleLand;

	/// <summary>
	/// Passive skill records. AddPassiveSkill keeps at most one record per (land id, item id) pair
	/// by removing the old record before it appends the new one.
	/// </summary>
	public List<MBLandManager.NationPassiveSKillUpdate> listPassiveSkill;

	/// <summary>
	/// Holds MBLand references looked up by id, not ids. An id with no land adds a null entry,
	/// because List.Find returns null when nothing matches.
	/// </summary>
	public List<MBLand> listSpeedSelectLand;

	/// <summary>
	/// Positions in l_Land, not land ids, for touches that have begun. Add clears it because
	/// re-sorting l_Land moves those positions.
	/// </summary>
	public List<int> l_TouchedLandIdx = new List<int>();

	/// <summary>
	/// Add keeps this list sorted by n_Id in ascending order. Many loops here rely on that order,
	/// for example the i - 1 and i + 1 neighbour checks in UpdateHeightlightSideRemove.
	/// </summary>
	public List<MBLand> l_Land;

	public List<MBLandData> l_LandData;

	public MBChessMan obj_ChessmanGoldKey;

	public UnityEngine.GameObject LandPanel;

	/// <summary>
	/// Land ids a speed move may target. IsSpeedLand treats a null or empty list as no restriction
	/// and falls back to its default rules.
	/// </summary>
	public List<int> m_listSpeedMovePossibleLand;

	public List<int> m_listSkillMovePossibleLand;

	public bool bStartPosSoundOff;

	/// <summary>
	/// Ids of lands to keep bright. Duplicates are allowed. ClearBrightLand resets their tile
	/// chroma and empties the list.
	/// </summary>
	private List<int> m_listBrightLand = new List<int>();

	/// <summary>
	/// Border prefabs made by UpdateHeightlightSideRemove. They are destroyed at the start of the
	/// next highlight pass or in ChangeBlockToNormal, so they never pile up.
	/// </summary>
	private List<UnityEngine.GameObject> m_listSideRemoveObject = new List<UnityEngine.GameObject>();

	/// <summary>
	/// Must be assigned through SetTextPrisonCnt before SetPrisonCnt runs, since SetPrisonCnt uses
	/// it without a null check.
	/// </summary>
	private UISprite m_ImgPrisonCnt;

	public int m_nOlypicCnt;

	/// <summary>
	/// SetPrisonCnt writes this value and clamps it to MBConst.PRISONMAXCNT. The PrisonCnt property
	/// reads it.
	/// </summary>
	private byte m_nPrionCnt;

	public UnityEngine.GameObject m_objAirBalloon;

	public FMTravelAni m_ScriptAirBalloon;

	public UnityEngine.Animator m_aniAirBalloon;

	public UnityEngine.GameObject m_objBasket;

	private double m_luckyMoney;

	public UnityEngine.GameObject m_objPrison;

	public UnityEngine.Animator m_aniPrison;

	/// <summary>
	/// A queue of per-land updates. SetLandEffectData appends to it, and PlayLandInfoEffect applies
	/// every entry in order and then clears it.
	/// </summary>
	private List<MBLandManager.MBEffectData> m_listEffectData;

	/// <summary>
	/// Filled lazily by GetBuildingPool. InitLandList releases the pool and sets this field back to
	/// null.
	/// </summary>
	public MBGameObjectPool m_poolBuilding;

	/// <summary>
	/// Null until ClearLinkLand creates it. AddLinkLand appends without a null check.
	/// </summary>
	public List<MBLandManager.LinkLand> m_listLinkLand;

	public List<int> m_listLuckSelectPossibleLand;

	public List<int> m_listGoldkeySelectPossibleLand;

	/// <summary>
	/// Maps land id to the bSound flag passed to AddCombo. A key being present means the land is
	/// registered as part of a combo. InitLandListInfo creates or clears this dictionary.
	/// </summary>
	private Dictionary<int, bool> m_dicComboData;

	private int m_nOlymPicRealCnt;

	#endregion

	#region Properties

	public MB_CHESSMAN AirPortOrder
	{
		get { return m_airPortOrder; }

		set { m_airPortOrder = value; }
	}

	public MB_CHESSMAN BankOrder
	{
		get { return m_bankOrder; }

		set { m_bankOrder = value; }
	}

	public MB_CHESSMAN TaxOrder
	{
		get { return m_taxOrder; }

		set { m_taxOrder = value; }
	}

	#endregion

	#region Methods

	public MBLandManager()
	{
		// InitLandDataList runs first. InitLandListInfo then creates l_Land, the passive-skill
		// list and m_dicComboData. l_Land is empty at this point, so its per-land InitData loop
		// does nothing here.
		InitLandDataList();
		InitLandListInfo();
		// Created here so that SetLandEffectData can be called at any time after construction.
		m_listEffectData = new List<MBLandManager.MBEffectData>();
	}

	public void InitBuySaleLand()
	{
		// Creates the list when needed, then clears it, so a new gold-key selection starts from an
		// empty set of ids.
		if (m_listBuySaleLand == null)
			m_listBuySaleLand = new List<int>();

		m_listBuySaleLand.Clear();
	}

	public void AddBuySaleLand(int _nLandId)
	{
		if (m_listBuySaleLand == null)
			m_listBuySaleLand = new List<int>();

		m_listBuySaleLand.Add(_nLandId);
	}

	public List<int> GetListBuySaleLand()
	{
		return m_listBuySaleLand;
	}

	/// <summary>
	/// Linear search over the buy/sale ids. It returns true on the first match. The list must have
	/// been created by InitBuySaleLand or AddBuySaleLand.
	/// </summary>
	public bool IsPossibleBuySaleLand(int _nLandId)
	{
		bool bPossible = false;

		for (int i = 0; i < m_listBuySaleLand.Count; i++)
		{
			if (m_listBuySaleLand[i] == _nLandId)
			{
				bPossible = true;
				break;
			}
		}

		return bPossible;
	}

	public void InitNationSkillData()
	{
		// On the first call this creates the list. On later calls it empties the existing list in
		// place.
		if (m_listNationSKillData == null)
		{
			m_listNationSKillData = new List<MBLandManager.NationLandSkillData>();
		}
		else
		{
			m_listNationSKillData.Clear();
		}
	}

	public void AddNationSKillData(MB_CHESSMAN e_order, int nlandid, int nItemId, int nItemState, int nRemainTurn)
	{
		// Appends one record without checking for an earlier record for the same land or order, so
		// duplicates count separately in the Get methods.
		MBLandManager.NationLandSkillData nationLandSkillData = new MBLandManager.NationLandSkillData();
		nationLandSkillData.m_eOrder = e_order;
		nationLandSkillData.m_nLandId = nlandid;
		nationLandSkillData.m_nItemId = nItemId;
		nationLandSkillData.m_itemState = nItemState;
		nationLandSkillData.m_nRemainTurn = nRemainTurn;
		m_listNationSKillData.Add(nationLandSkillData);
	}

	public int GetNationUseSkillCnt(MB_CHESSMAN e_order)
	{
		// Counts the records whose m_eOrder equals e_order. It builds a filtered list only to read
		// its Count, and GetNationSkillListCnt gives the same result.
		List<MBLandManager.NationLandSkillData> list = new List<MBLandManager.NationLandSkillData>();
		for (int i = 0; i < m_listNationSKillData.Count; i++)
		{
			if (m_listNationSKillData[i].m_eOrder == e_order)
			{
				list.Add(m_listNationSKillData[i]);
			}
		}
		return list.Count;
	}

	public int GetNationSkillListCnt(MB_CHESSMAN e_order)
	{
		List<MBLandManager.NationLandSkillData> list = new List<MBLandManager.NationLandSkillData>();
		for (int i = 0; i < m_listNationSKillData.Count; i++)
		{
			if (m_listNationSKillData[i].m_eOrder == e_order)
			{
				list.Add(m_listNationSKillData[i]);
			}
		}
		return list.Count;
	}

	public List<MBLandManager.NationLandSkillData> GetNationSKillList(MB_CHESSMAN e_order)
	{
		// Returns a new list on every call. The records in it are the same objects stored in
		// m_listNationSKillData, so editing one changes the stored record.
		List<MBLandManager.NationLandSkillData> list = new List<MBLandManager.NationLandSkillData>();
		for (int i = 0; i < m_listNationSKillData.Count; i++)
		{
			if (m_listNationSKillData[i].m_eOrder == e_order)
			{
				list.Add(m_listNationSKillData[i]);
			}
		}
		return list;
	}

	public void AllDestorySkillIcon()
	{
		// Entries that are null are skipped here, while later loops in this class do not make that
		// check.
		List<MBLand> landList = Instance().GetLandList();
		for (int i = 0; i < landList.Count; i++)
		{
			if (landList[i] != null)
				landList[i].DestroySkillIcon();
		}
	}

	public void OneSKillAddIcon(int nId, MB_CHESSMAN _eOrder)
	{
		// Finds the first record of _eOrder placed on land nId, shows its icon in the Using state,
		// and removes the icon 1.5 seconds later. When no record matches, nothing is shown.
		List<MBLandManager.NationLandSkillData> nationSKillList = Instance().GetNationSKillList(_eOrder);
		for (int i = 0; i < nationSKillList.Count; i++)
		{
			if (nId == nationSKillList[i].m_nLandId)
			{
				MBLand land = Instance().GetLandById(nId);
				land.SetSkillIconView(true, nationSKillList[i], _eOrder, FMSKillV2.FM_IconState.Using);
				// The closure captures land, so the delayed call removes the icon from the same
				// land even if another call runs in between.
				MBGlobal.Instance().DelayFunc(1.5f, delegate
				{
					land.DestroySkillIcon();
				});
				break;
			}
		}
	}

	public void SetNationSkillView(List<MBLandManager.NationLandSkillData> listSkillData, MB_CHESSMAN _eOrder)
	{
		Debug.Log1("SetNationSkillView");
		// Runs in three passes over l_Land, then darkens the board. Pass one hides every icon.
		// Pass two shows the icon of the first record whose land id matches each land. Pass three
		// runs last, so for lands that cannot be chosen, its null-data icon replaces whatever pass
		// two set.
		List<MBLand> landList = Instance().GetLandList();
		for (int i = 0; i < landList.Count; i++)
		{
			if (landList[i] != null)
				landList[i].SetSkillIconView(false, null, MB_CHESSMAN.NULL, FMSKillV2.FM_IconState.None);
		}

		for (int j = 0; j < landList.Count; j++)
		{
			for (int k = 0; k < listSkillData.Count; k++)
			{
				if (landList[j].n_Id == listSkillData[k].m_nLandId)
				{
					landList[j].SetSkillIconView(true, listSkillData[k], _eOrder, FMSKillV2.FM_IconState.None);
					break;
				}
			}
		}

		for (int l = 0; l < landList.Count; l++)
		{
			if (!landList[l].m_bPossibleSKillSelect)
				landList[l].SetSkillIconView(true, null, _eOrder, FMSKillV2.FM_IconState.None);
		}
		// AllDarkLand darkens every land with no focus. Only the icons set above then stand out
		// against the board.
		AllDarkLand();
	}

	public MBLandManager.NationPassiveSKillUpdate GetPassiveSkill(int _nItemId)
	{
		// Matches on the item id only and ignores the land. It returns the first record with that
		// item id, or null.
		MBLandManager.NationPassiveSKillUpdate result = null;
		for (int i = 0; i < listPassiveSkill.Count; i++)
		{
			if (listPassiveSkill[i].nItemId == _nItemId)
			{
				result = listPassiveSkill[i];
				break;
			}
		}
		return result;
	}

	public void RemovePassiveSkill(int _nlandid, int _nItemId)
	{
		// Removes only the first record matching both the land id and the item id. It does nothing
		// when no record matches.
		int index = -1;
		for (int i = 0; i < listPassiveSkill.Count; i++)
		{
			if (listPassiveSkill[i].nlandid == _nlandid && listPassiveSkill[i].nItemId == _nItemId)
			{
				index = i;
				break;
			}
		}
		if (index != -1)
		{
			listPassiveSkill.RemoveAt(index);
		}
	}

	public bool CheckPassiveSkill(int nLandId, int nItemId)
	{
		// Despite the name, a match is also consumed: the first record with this land and item id
		// is removed and the method returns true. It returns false with no change otherwise. The
		// list is created if it is missing.
		if (listPassiveSkill == null)
		{
			listPassiveSkill = new List<MBLandManager.NationPassiveSKillUpdate>();
		}
		bool result = false;
		for (int i = 0; i < listPassiveSkill.Count; i++)
		{
			if (listPassiveSkill[i].nlandid == nLandId && listPassiveSkill[i].nItemId == nItemId)
			{
				result = true;
				listPassiveSkill.Remove(listPassiveSkill[i]);
				break;
			}
		}
		return result;
	}

	public bool AddPassiveSkill(int _nlandid, int _nItemId, int _nGrade, int _nLevel, int _nValue, int _nValue2, int _nValue3, int _nItemActionType, int _nValue4)
	{
		// Inserts or replaces the record for (_nlandid, _nItemId). The return value is decided
		// only when a record already exists for that pair; it stays false when none exists.
		if (listPassiveSkill == null)
		{
			listPassiveSkill = new List<MBLandManager.NationPassiveSKillUpdate>();
		}
		bool result = false;
		for (int i = 0; i < listPassiveSkill.Count; i++)
		{
			if (listPassiveSkill[i].nItemId == _nItemId && listPassiveSkill[i].nlandid == _nlandid)
			{
				// Same nValue2 as the stored record: result is true unless _nValue3 is 1. Example:
				// the stored record has nValue2 = 3 and the call passes 3 with _nValue3 = 0, so
				// the result is true; passing 2 leaves it false.
				if (listPassiveSkill[i].nValue2 == _nValue2)
				{
					if (_nValue3 == 1)
					{
						result = false;
					}
					else
					{
						result = true;
					}
				}
				// For item ids 50014 and 50030 this overrides the result above. When _nValue3 is
				// 1, the board skill is removed from the land and the result is false. Otherwise
				// the result is true and _nValue2 becomes the land's remaining skill turns. A
				// missing land is skipped.
				if (_nItemId == 50014 || _nItemId == 50030)
				{
					MBLand land = Instance().GetLandById(_nlandid);
					if (_nValue3 == 1)
					{
						if (land != null)
						{
							land.RemoveBoardSkill();
						}
						result = false;
					}
					else
					{
						result = true;
						if (land != null)
						{
							land.SetSkillRemainTurn(_nValue2);
						}
					}
				}
				// Removing the old record inside the loop and breaking at once keeps the pair
				// unique. The new record is always appended, so an updated pair moves to the end
				// of the list.
				listPassiveSkill.Remove(listPassiveSkill[i]);
				break;
			}
		}
		MBLandManager.NationPassiveSKillUpdate nationPassiveSKillUpdate = new MBLandManager.NationPassiveSKillUpdate();
		nationPassiveSKillUpdate.nlandid = _nlandid;
		nationPassiveSKillUpdate.nItemId = _nItemId;
		nationPassiveSKillUpdate.nGrade = _nGrade;
		nationPassiveSKillUpdate.nLevel = _nLevel;
		nationPassiveSKillUpdate.nValue = _nValue;
		nationPassiveSKillUpdate.nValue2 = _nValue2;
		nationPassiveSKillUpdate.nValue3 = _nValue3;
		nationPassiveSKillUpdate.nValue4 = _nValue4;
		nationPassiveSKillUpdate.nType = _nItemActionType;
		listPassiveSkill.Add(nationPassiveSKillUpdate);
		return result;
	}

	public void ClearPassiveSkill()
	{
		// Creates the list when missing and leaves it empty in either case.
		if (listPassiveSkill == null)
		{
			listPassiveSkill = new List<MBLandManager.NationPassiveSKillUpdate>();
		}
		listPassiveSkill.Clear();
	}

	public List<MBLand> GetListSpeedSelectLand()
	{
		return listSpeedSelectLand;
	}

	public void AddListSpeedSelectLand(int landid)
	{
		// Looks the land up through Instance(). When the id has no land, a null entry is stored.
		if (listSpeedSelectLand == null)
		{
			listSpeedSelectLand = new List<MBLand>();
		}
		MBLand item = Instance().GetLandById(landid);
		listSpeedSelectLand.Add(item);
	}

	public void ClearListSpeedSelectLand()
	{
		// On the first call this creates the list; later calls clear it in place.
		if (listSpeedSelectLand == null)
		{
			listSpeedSelectLand = new List<MBLand>();
		}
		else
		{
			listSpeedSelectLand.Clear();
		}
	}

	public void SetTextPrisonCnt(UISprite img)
	{
		m_ImgPrisonCnt = img;
	}

	public double LuckyMoney
	{
		get { return m_luckyMoney; }
		set { m_luckyMoney = value; }
	}

	public void SetLandEffectData(int _landId, double _dMultyPle, int _nComboCnt, int _nCarnivalMulty, int _nConBuffCnt, int _nBurstBuffCnt, int _nVisitBuff, int _nMissionBuff, double _dPassageGold, int _nComboIdx, int _nLandOwner, int _nSPMissionCnt, int _nSPMissionMulty)
	{
		// Only queues the data. Nothing on the board changes until PlayLandInfoEffect reads this
		// entry. An nLandOwner of 255 takes the unowned branch there.
		MBLandManager.MBEffectData mbeffectData = new MBLandManager.MBEffectData();
		mbeffectData.landId = _landId;
		mbeffectData.dMultyple = _dMultyPle;
		mbeffectData.nComboCnt = _nComboCnt;
		mbeffectData.nCarnivalMulty = _nCarnivalMulty;
		mbeffectData.nConBuffCnt = _nConBuffCnt;
		mbeffectData.nBurstBuffCnt = _nBurstBuffCnt;
		mbeffectData.nVisitBuffCnt = _nVisitBuff;
		mbeffectData.nMissionBuffCnt = _nMissionBuff;
		mbeffectData.dPassageGold = _dPassageGold;
		mbeffectData.nComboIdx = _nComboIdx;
		mbeffectData.nLandOwner = _nLandOwner;
		mbeffectData.nSPMissionCnt = _nSPMissionCnt;
		mbeffectData.nSPMissionMulty = _nSPMissionMulty;
		this.m_listEffectData.Add(mbeffectData);
	}

	public void PlayLandInfoEffect(MB_GAME_ACTION startType = MB_GAME_ACTION.NONE, Action complet = null)
	{
		// Applies every queued MBEffectData in order. For each entry it updates ownership,
		// multipliers, passage price and combo state. It then removes the combos that went away,
		// rebuilds the remaining combos, clears the queue and, after a delay, reports the action
		// finished.
		float delay = 0f;
		List<int> list = new List<int>();
		for (int i = 0; i < this.m_listEffectData.Count; i++)
		{
			MBLandManager.MBEffectData mbeffectData = this.m_listEffectData[i];
			MBLand land = Instance().GetLandById(mbeffectData.landId);
			int nLandOwner = mbeffectData.nLandOwner;
			MB_CHESSMAN mb_CHESSMAN = MB_CHESSMAN.NULL;
			// 255 marks a land with no owner in this data. Any other value is cast straight to
			// MB_CHESSMAN and used to look up the chessman.
			if (nLandOwner != 255)
			{
				mb_CHESSMAN = (MB_CHESSMAN)nLandOwner;
				MBChessMan chessManByOrder = MBChessManManager.Instance().GetChessManByOrder(mb_CHESSMAN);
				// In team mode the owner changes only when the new chessman is not on the same
				// team as the current owner. A land passing to a teammate keeps its current owner,
				// but its multipliers and price are still refreshed below.
				if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
				{
					if (!MBUtil.IsSameTeam(chessManByOrder.e_Order, land.e_Owner))
					{
						// The buy voice plays only when the land had no owner before.
						if (land.e_Owner == MB_CHESSMAN.NULL)
						{
							MBSoundManager.Instance().PlayCharacterVoice(chessManByOrder.CharacterData.m_nId, "buyland", 0f);
						}
						// The bank changes hands through ChangeBank; every other land uses
						// ChangeOwner.
						if (land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
						{
							land.ChangeBank(chessManByOrder.e_Order);
						}
						else
						{
							land.ChangeOwner(chessManByOrder.e_Order, false, false);
						}
						// Each ownership change sets LAND_INFO_EFFECT again with the same
						// startType, so a batch with several changes makes this call several
						// times.
						MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.LAND_INFO_EFFECT, startType);
					}
				}
				else if (land.e_Owner != mb_CHESSMAN)
				{
					if (land.e_Owner == MB_CHESSMAN.NULL)
					{
						MBSoundManager.Instance().PlayCharacterVoice(chessManByOrder.CharacterData.m_nId, "buyland", 0f);
					}
					if (land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
					{
						land.ChangeBank(chessManByOrder.e_Order);
					}
					else
					{
						land.ChangeOwner(chessManByOrder.e_Order, false, false);
					}
					MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.LAND_INFO_EFFECT, startType);
				}
				// The price label is shown unless the land is in the combo skip state, in which
				// case the combo animation decides when the price appears.
				if (!land.LandPriceComboAniSkip)
				{
					land.UIPriceEnable(true);
				}
			}
			else
			{
				// An unowned entry for a land that is still owned turns it back into a neutral
				// land that can be sold, and hides its price label.
				if (land.e_Owner != MB_CHESSMAN.NULL)
				{
					land.ChangeOwner(MB_CHESSMAN.NULL, false, false);
					land.e_OpenType = MB_LAND_OPEN_TYPE.SELL;
					land.NeutralZone();
					land.UIPriceEnable(false);
					MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.LAND_INFO_EFFECT, MB_GAME_ACTION.NONE);
				}
			}
			// Multipliers and mission values are written for every entry, whether or not the owner
			// changed.
			land.SetAddMultyValue(mbeffectData.nComboCnt, mbeffectData.nConBuffCnt, mbeffectData.nBurstBuffCnt, mbeffectData.nVisitBuffCnt, mbeffectData.nMissionBuffCnt);
			land.SetAddSPMissionValue(mbeffectData.nSPMissionCnt);
			land.SetAddSPMissionMultyValue(mbeffectData.nSPMissionMulty);
			land.SetTotalMultiplePrice(mbeffectData.dMultyple, false);
			bool flag = false;
			// In the skip state, a price equal to the current one is left alone. In every other
			// case the price is set with animation and the skip flag is cleared.
			if (land.LandPriceComboAniSkip && mbeffectData.dPassageGold == land.GetLandPassagePrice())
			{
				flag = true;
			}
			if (!flag)
			{
				land.SetPassageMoney(mbeffectData.dPassageGold, true);
				land.LandPriceComboAniSkip = false;
			}
			land.m_nOriginalMultipleValue = mbeffectData.nCarnivalMulty;
			// A combo index above zero on a land without the combo flag registers it through
			// AddCombo with bDirect false, so the visuals are left to the UpdateCombo call after
			// the loop. An index of zero on a land that has the flag queues that land for removal.
			if (mbeffectData.nComboIdx > 0 && !land.m_bCombo)
			{
				land.m_nComboIdx = mbeffectData.nComboIdx;
				Instance().AddCombo(mbeffectData.landId, land.e_Owner, true, false);
			}
			else if (mbeffectData.nComboIdx == 0 && land.m_bCombo)
			{
				list.Add(mbeffectData.landId);
			}
		}
		// The queued combos are removed only after every entry has been applied.
		for (int j = 0; j < list.Count; j++)
		{
			Instance().RemoveCombo(list[j]);
		}
		// Rebuilds combo visuals from m_dicComboData, animated because bDirect is false. The queue
		// is then emptied so the next batch starts clean.
		this.UpdateCombo(false);
		this.m_listEffectData.Clear();
		if (MBGamePlayManager.Instance().IsMissionPlaying)
		{
			// During a mission the completion callback and CurActionFinished wait 1 second.
			// Otherwise they run after a delay of 0.
			delay = 1f;
		}
		MBGlobal.Instance().DelayFunc(delay, delegate
		{
			if (complet != null)
			{
				complet();
			}
			MBGamePlayManager.Instance().CurActionFinished(startType);
		});
	}

	public bool IsBuildingPool()
	{
		// True once GetBuildingPool has built a pool and InitLandList has not released it since.
		return !(this.m_poolBuilding == null);
	}

	public MBGameObjectPool GetBuildingPool()
	{
		// Builds the pool on first use from the NewBuilding prefab, placed under the parent of the
		// board overlay. If the scene has no board overlay, the method returns null and tries
		// again on the next call.
		if (this.m_poolBuilding == null)
		{
			UnityEngine.GameObject boardOver = MBGamePlayManager.Instance().m_SceneGame.m_objBoardOver;
			if (boardOver != null)
			{
				UnityEngine.GameObject gameObject = MBUtil.LoadPrefabInitTransform(string.Format("{0}NewBuilding", MBResConst.IN_GAME_PREFAB_PATH), boardOver.transform.parent.gameObject);
				this.m_poolBuilding = new MBGameObjectPool(gameObject, 0, boardOver.transform.parent.gameObject, null);
				// The prefab instance is the pool's template, so it is hidden after the pool is
				// built from it.
				gameObject.SetActive(false);
			}
		}
		return this.m_poolBuilding;
	}

	public bool IsGoldkeySelectPossibleLand(int _nLandId)
	{
		// A list that was never assigned returns false rather than throwing.
		if (m_listGoldkeySelectPossibleLand == null)
		{
			return false;
		}

		bool flag = false;
		for (int i = 0; i < m_listGoldkeySelectPossibleLand.Count; i++)
		{
			if (_nLandId == m_listGoldkeySelectPossibleLand[i])
			{
				flag = true;
				break;
			}
		}
		return flag;
	}

	public bool IsLuckySelectPossibleLand(int _nLandId)
	{
		// A null list returns false. Otherwise the method does a linear search for the id.
		if (m_listLuckSelectPossibleLand == null)
		{
			return false;
		}
		bool flag = false;
		for (int i = 0; i < m_listLuckSelectPossibleLand.Count; i++)
		{
			if (_nLandId == m_listLuckSelectPossibleLand[i])
			{
				flag = true;
				break;
			}
		}
		return flag;
	}

	public void TaxPanelMake(MBLand land, double _price)
	{
		// Loads the tax panel onto the land's board overlay and fills in the price right away.
		string path = MBResConst.IN_GAME_PREFAB_PATH + "tax_panel_new";
		float landPosZ = Instance().GetLandPosZ(land.n_Id);
		// The depth passed to LoadBuildingSkillObject is always -8000, whatever GetLandPosZ
		// returned for the land.
		landPosZ = -8000f;
		UnityEngine.GameObject objBoardOver = land.ObjBoardOver;
		this.LandPanel = MBUtil.LoadBuildingSkillObject(path, objBoardOver, landPosZ, UnityEngine.Vector3.one);
		this.LandPanel.transform.localPosition = new UnityEngine.Vector3(44.7f, 133.6f, -8050f);
		this.LandPanel.name = "TaxObj";
		this.TaxSetText(_price, 0f);
	}

	public void TaxSetText(double _price, float delay = 0f)
	{
		// When the stored tax amount is exactly 0, the requested delay is ignored, so the first
		// value shows at once. Later changes use the delay given.
		if (MBPopupManager.Instance().m_dTaxInven == 0.0)
		{
			delay = 0f;
		}
		// The new amount is stored right away, before the delayed label update, so a later call
		// within the delay sees the new value.
		MBPopupManager.Instance().m_dTaxInven = _price;
		MBGlobal.Instance().DelayFunc(delay, delegate
		{
			// A price of zero or less empties the label and hides the panel.
			this.LandPanel.transform.GetChild(0).GetComponent<UILabel>().text = ((_price <= 0.0) ? string.Empty : MBUtil.GetMoneyStringTwoLayer(_price, false));
			this.LandPanel.SetActive(_price > 0.0);
			int width = this.LandPanel.transform.GetChild(0).GetComponent<UILabel>().width;
			// The panel is the label width plus 30, but never below 120, and twice the label
			// height. Example: a label 150 wide gives a panel 180 wide; a label 90 wide gives 120.
			MBWidgetUtil.SetDimensionSize(this.LandPanel, (width >= 120) ? (width + 30) : 120, this.LandPanel.transform.GetChild(0).GetComponent<UILabel>().height * 2);
		});
	}

	public void TaxPanelView(bool _visible)
	{
		// LandPanel must already exist from TaxPanelMake.
		this.LandPanel.SetActive(_visible);
	}

	public void ComboPanelCheck(int n_id)
	{
		MBLand land = Instance().GetLandById(n_id);
		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			if (land.m_bCombo)
			{
			}
			else if (land.m_bThreeCombo)
			{
			}
		}
		else
		{
		}
	}

	public void ClearLinkLand()
	{
		// On the first call this creates the list; later calls empty it. Either way AddLinkLand
		// can run afterwards.
		if (m_listLinkLand == null)
		{
			m_listLinkLand = new List<MBLandManager.LinkLand>();
		}
		else
		{
			m_listLinkLand.Clear();
		}
	}

	public void AddLinkLand(int nLandId1, int nLandid2)
	{
		// Stores the pair in the order given. ClearLinkLand must have run first.
		MBLandManager.LinkLand item = new MBLandManager.LinkLand();
		item.nLinkLandId1 = nLandId1;
		item.nLinkLandId2 = nLandid2;
		m_listLinkLand.Add(item);
	}

	public List<MBLandManager.LinkLand> GetLinkLand()
	{
		return m_listLinkLand;
	}

	public void PlayLinkLand(MBLand nLand1, MBLand nland2)
	{
		// Loads the link effect under the chessman overlay and moves it between the two lands'
		// character positions, using the first land's LinkNum. When the prefab fails to load,
		// nothing happens.
		UnityEngine.GameObject objMoveLink = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "LinkEffect", MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);
		if (objMoveLink != null)
		{
			FMLinkEffect component = objMoveLink.transform.GetComponent<FMLinkEffect>();
			UnityEngine.Vector3 characterBoardPos = nLand1.GetCharacterBoardPos();

			UnityEngine.Vector3 vPos2 = nland2.GetCharacterBoardPos();
			component.SetPos(characterBoardPos, vPos2, nLand1.LinkNum);
			// After MBConst.LINK_ACTIONTIME the effect is destroyed, and the link text appears at
			// the second land's position.
			MBGlobal.Instance().DelayFunc(MBConst.LINK_ACTIONTIME, delegate
			{
				MBUtil.DestroyObject(objMoveLink);
				nland2.MakeLinkText(vPos2);
			});
		}
	}

	public void GoldKeyFreePassTransfer(UnityEngine.Vector3 vPos, UnityEngine.Vector3 vPos2)
	{
		// Loads the transfer effect at vPos on the game UI, starts it toward vPos2 after 0.5
		// seconds and destroys it at 1.7 seconds, giving the move about 1.2 seconds.
		UnityEngine.GameObject objMoveEffect = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "PassageTransferEffect", MBGamePlayManager.Instance().m_SceneGame.m_objGameUI, true, 1);
		if (objMoveEffect != null)
		{
			FMPassageFreeEffect passageFreeEffect = objMoveEffect.transform.GetComponent<FMPassageFreeEffect>();
			passageFreeEffect.SetPos(vPos);
			MBGlobal.Instance().DelayFunc(0.5f, delegate
			{
				passageFreeEffect.StartMove(vPos2, 1);
			});
			MBGlobal.Instance().DelayFunc(1.7f, delegate
			{
				MBUtil.DestroyObject(objMoveEffect);
			});
		}
	}

	/// <summary>
	/// Bright랜드를 제외한 거리감을 부여한다.
	/// </summary>
	public void ChangeLandColorExceptBirghtLand(bool bCheckRed = false)
	{
		// Focuses every land whose id is in m_listBrightLand and darkens the rest through
		// ChangeHighlightLand.
		List<MBLand> focusLand = new List<MBLand>();

		for (int i = 0; i < l_Land.Count; i++)
		{
			if (m_listBrightLand.Contains(l_Land[i].n_Id))
				focusLand.Add(l_Land[i]);
		}
		ChangeHighlightLand(focusLand, true);
	}

	public void AllDarkLand()
	{
		// Turns on the overlay and darkens every land with none focused. It then darkens the event
		// land objects and refreshes the borders; with no focused lands, no border pieces are
		// made.
		MBGamePlayManager.Instance().m_SceneGame.m_objHighlightObject.SetActive(true);

		for (int i = 0; i < l_Land.Count; i++)
			l_Land[i].ChangeHighlight(true, false);

		EventLandColorOn();
		UpdateHeightlightSideRemove();
	}

	//focus on : 선택된 랜드를 제외한 어두움 효과.
	/// <summary>
	/// 선택된 랜드 이외의 랜드를 어둡게 처리한다.
	/// </summary>
	public void ChangeHighlightLand(List<MBLand> listFocusLand, bool chessManBright = false, bool eventLandColor = true)
	{
		// A null list leaves the board untouched. An empty list darkens every land.
		if (listFocusLand == null)
			return;

		MBGamePlayManager.Instance().m_SceneGame.m_objHighlightObject.SetActive(true);

		// Passing eventLandColor false keeps the event land objects at their current colours.
		if (eventLandColor)
			EventLandColorOn();

		for (int i = 0; i < l_Land.Count; i++)
		{
			if (listFocusLand.Contains(l_Land[i]))
				l_Land[i].ChangeHighlight(true, true);
			else
				l_Land[i].ChangeHighlight(true, false);
		}

		// Must run after the focus flags are set, because it reads m_bFocusLand to decide where
		// borders go.
		UpdateHeightlightSideRemove();
	}

	private void UpdateHeightlightSideRemove()
	{
		// Destroys the previous pass's border pieces before new ones are made.
		foreach (var removeObj in m_listSideRemoveObject)
			MBUtil.DestroyImmediateObject(removeObj);
		m_listSideRemoveObject.Clear();

		// The prefab suffix depends on board size: element3 for 8, element4 for 9, and element2
		// for any other size.
		string sizeName = "element2";
		if (MBConst.BOARD_SIZE == 8)
			sizeName = "element3";
		else if (MBConst.BOARD_SIZE == 9)
			sizeName = "element4";

		MBLand land;
		UnityEngine.GameObject obj = null;
		for (int i = 0; i < l_Land.Count; i++)
		{
			land = l_Land[i];
			// A border piece is only placed on a focused land that is not a corner.
			if (!land.m_bFocusLand)
				continue;

			if (Instance().IsEdgeLand(land.n_Id))
				continue;
			// 시작 지점 강조 시에는 숨겨준다(코너에 걸쳐있으면 수행 불가)
			if (i == l_Land.Count - 1)
				continue;

			if (land.emLandLine == MB_LAND_LINE.LINE_1 ||
				land.emLandLine == MB_LAND_LINE.LINE_2)
			{
				if (Instance().IsEdgeLand(l_Land[i-1].n_Id))
					continue;
				if (!l_Land[i - 1].m_bFocusLand)
				{
					if(land.emLandLine == MB_LAND_LINE.LINE_1)
						obj = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Board_Line_R_" + sizeName, land.gameObject, true, 1);
					else
						obj = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Board_Line_L_" + sizeName, land.gameObject, true, 1);
					m_listSideRemoveObject.Add(obj);
				}
			}
			else 
			{
				if (Instance().IsEdgeLand(l_Land[i + 1].n_Id))
					continue;
				if (!l_Land[i + 1].m_bFocusLand)
				{
					if (land.emLandLine == MB_LAND_LINE.LINE_3)
						obj = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Board_Line_R_" + sizeName, land.gameObject, true, 1);
					else
						obj = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Board_Line_L_" + sizeName, land.gameObject, true, 1);
					m_listSideRemoveObject.Add(obj);
				}
			}
		}
	}

	public int GetLandGap(int nCurrentID, int nTargetID)
	{
		// Counts forward steps with GetNextLandId until nTargetID is reached, skipping unused
		// slots. Example: on board size 8, from 6 to 8 the step from 6 skips 7, so the result is
		// 1. nTargetID must be a used id, because the loop stops only when it reaches it.
		if (nCurrentID == nTargetID)
			return 0;

		int nCurLandId = nCurrentID;
		int nCnt = 1;
		while (true)
		{
			nCurLandId = GetNextLandId(nCurLandId);

			if (nCurLandId == nTargetID)
				break;

			nCnt++;
		}

		return nCnt;
	}

	public int GetLandEventTypeById(MB_LAND_EVENT_TYPE e_eventType)
	{
		// Returns the id of the first land in l_Land with this event type. It returns 0 when none
		// matches, which is also the id of land 0.
		int nId = 0;
		for (int i = 0; i < l_Land.Count; i++)
		{
			MBLand land = Instance().GetLandById(l_Land[i].n_Id);
			if (land.e_LandEventType == e_eventType)
			{
				nId = l_Land[i].n_Id;
				break;
			}
		}

		return nId;
	}

	public int GetNextLandId(int n_srcCurId)
	{
		// Moves one slot forward, wrapping after GetLastId to 0, and keeps moving while IsUseLand
		// rejects the slot. Example: on board size 7, from 5 it passes 6 and 7 and returns 8; from
		// 29 it wraps to 0.
		int n_desCurId = n_srcCurId + 1;
		if (n_desCurId > GetLastId())
		{
			n_desCurId = 0;
		}
		while (!IsUseLand(n_desCurId))
		{
			n_desCurId++;
			if (n_desCurId > GetLastId())
			{
				n_desCurId = 0;
			}
		}
		return n_desCurId;
	}

	public int GetPrevLandId(int n_srcCurId)
	{
		// Mirror of GetNextLandId: moves back, wrapping from below 0 to GetLastId, past unused
		// slots. Example: on board size 7, from 8 it passes 7 and 6 and returns 5.
		int n_desCurId = n_srcCurId - 1;
		if (n_desCurId < 0)
		{
			n_desCurId = GetLastId();
		}
		while (!IsUseLand(n_desCurId))
		{
			n_desCurId--;
			if (n_desCurId < 0)
			{
				n_desCurId = GetLastId();
			}
		}
		return n_desCurId;
	}

	public float GetMissionDepth(int n_LandId)
	{
		MBLand obj_Land = GetLandById(n_LandId);
		float n_CorrectedValue = 0f;
		if (obj_Land.emLandLine == MB_LAND_LINE.LINE_1)
		{
			n_CorrectedValue = (float)(MBConst.LAND_MISSION_IMG_DEPTH - (n_LandId * 100));
		}
		else if (obj_Land.emLandLine == MB_LAND_LINE.LINE_2)
		{
			n_CorrectedValue = (float)(MBConst.LAND_MISSION_IMG_DEPTH - (n_LandId * 100));
		}
		else if (obj_Land.emLandLine == MB_LAND_LINE.LINE_3)
		{
			n_CorrectedValue = (float)(n_LandId * 100 + MBConst.LAND_TILE_IMG_DEPTH);
		}
		else if (obj_Land.emLandLine == MB_LAND_LINE.LINE_4)
		{
			n_CorrectedValue = (float)(n_LandId * 100 + MBConst.LAND_TILE_IMG_DEPTH);
		}
		return n_CorrectedValue;
	}

	public float GetLandDepth(int n_LandId)
	{
		MBLand obj_Land = GetLandById(n_LandId);
		float n_CorrectedValue = 0f;
		int _nCorrect = 5;
		if (obj_Land.emLandLine == MB_LAND_LINE.LINE_1)
		{
			n_CorrectedValue = (float)(8 * _nCorrect - n_LandId * _nCorrect + MBConst.LAND_TILE_IMG_DEPTH);
		}
		else if (obj_Land.emLandLine == MB_LAND_LINE.LINE_2)
		{
			n_CorrectedValue = (float)(MBConst.LAND_TILE_IMG_DEPTH - n_LandId * _nCorrect);
		}
		else if (obj_Land.emLandLine == MB_LAND_LINE.LINE_3)
		{
			n_CorrectedValue = (float)(n_LandId * _nCorrect - 50 * _nCorrect + MBConst.LAND_TILE_IMG_DEPTH);
		}
		else if (obj_Land.emLandLine == MB_LAND_LINE.LINE_4)
		{
			n_CorrectedValue = (float)(n_LandId * _nCorrect - 40 * _nCorrect + MBConst.LAND_TILE_IMG_DEPTH);
		}
		// Land 31 always gets depth 1007, whatever its line gives.
		if (n_LandId == 31)
		{
			n_CorrectedValue = 1007f;
		}
		return n_CorrectedValue;
	}

	public float GetLandPosZ(int n_Id)
	{
		// Z rises with the id for ids below 16 and falls for ids 16 and up, both shifted by board
		// size. Ids 0–7 and 16–23 get an extra correction: 0 on size 9, 1 on size 8, 2 otherwise.
		// Example with size 9: id 0 gives (0 - 8 + 0 - 8 - 1) = -17 land gaps plus three character
		// gaps.
		int n_CorrectedValue = 0;
		if (n_Id >= 16)
		{
			if (n_Id < 24)
			{
				switch (MBConst.BOARD_SIZE)
				{
				case 9:
					n_CorrectedValue = 0;
					break;
				case 8:
					n_CorrectedValue = 1;
					break;
				default:
					n_CorrectedValue = 2;
					break;
				}
			}
			return (float)(24 - n_Id - n_CorrectedValue - (MBConst.BOARD_SIZE - 1) - 1) * MBConst.POS_GAP_Z_LAND + MBConst.POS_GAP_Z_CHARACTER * 3f;
		}
		if (n_Id < 8)
		{
			switch (MBConst.BOARD_SIZE)
			{
			case 9:
				n_CorrectedValue = 0;
				break;
			case 8:
				n_CorrectedValue = 1;
				break;
			default:
				n_CorrectedValue = 2;
				break;
			}
		}
		return (float)(n_Id - 8 + n_CorrectedValue - (MBConst.BOARD_SIZE - 1) - 1) * MBConst.POS_GAP_Z_LAND + MBConst.POS_GAP_Z_CHARACTER * 3f;
	}

	public float GetLandPosZMin()
	{
		// Land 0 supplies the minimum and land 16 the maximum, as the two ends of the Z formula.
		return Instance().GetLandPosZ(0);
	}

	public float GetLandPosZMax()
	{
		return Instance().GetLandPosZ(16);
	}

	public bool GenerateLandPosition(MBLand obj_Land)
	{
		// A land whose id IsUseLand rejects is released and false is returned, so Add never lists
		// it. A kept land gets its vertex data computed.
		if (!IsUseLand(obj_Land.n_Id))
		{
			MBLand.Release(obj_Land);
			return false;
		}
		if (obj_Land != null)
		{
			obj_Land.InputLandVertextInfo();
			return true;
		}
		return false;
	}

	public int GetLastId()
	{
		// The last used id for sizes 7, 8 and 9 is 29, 30 and 31. Any other size falls back to 29.
		int ret = 29;

		switch (MBConst.BOARD_SIZE)
		{
		case 7:
			ret = 29;
			break;
		case 8:
			ret = 30;
			break;
		case 9:
			ret = 31;
			break;
		}

		return ret;
	}

	public int GetLandIdFromTo(int n_From, int n_To)
	{
		// Starting at n_From, it counts |n_To| + 1 existing lands in the direction of n_To's sign,
		// skipping ids with no land, and returns the id of the last land counted. Example: with
		// every land present, from 3 with n_To 2 it counts 3, 4 and 5 and returns 5. An n_To of 0
		// returns n_From unchanged.
		int n_Id = n_From;
		int n_Remained = System.Math.Abs(n_To) + 1;
		if (n_To == 0)
			return n_Id;

		while (n_Remained > 0)
		{
			MBLand obj_Land = Instance().GetLandById(n_Id);
			if (obj_Land == null)
			{
				// A missing id moves on without counting. Going forward, the id wraps from 32 to
				// 0; going back, it wraps from below 0 to 32, which has no land, so the next step
				// goes to 31.
				if (n_To > 0)
				{
					n_Id++;
					if (n_Id >= 32)
					{
						n_Id = 0;
					}
					continue;
				}
				n_Id--;
				if (n_Id < 0)
				{
					n_Id = 32;
				}
			}
			else
			{
				if (n_To > 0)
				{
					n_Id++;
				}
				else
				{
					n_Id--;
				}
				n_Remained--;
				if (n_Remained <= 0)
				{
					return obj_Land.n_Id;
				}
			}
		}
		return -1;
	}

	public void ClearLAndDataList()
	{
		// Empties the list of land objects only; l_LandData is left as it is.
		l_Land.Clear();
	}

	public MBLandData GetLandDataByID(int n_srcID)
	{
		// Linear search by n_ID; returns null when no entry matches.
		for (int i = 0; i < l_LandData.Count; i++)
		{
			MBLandData obj_LandInfo = l_LandData[i];
			if (obj_LandInfo.n_ID == n_srcID)
			{
				return obj_LandInfo;
			}
		}
		return null;
	}

	public MBLandData GetLandDataByIdx(int n_srcIdx)
	{
		// Looks up by list position rather than by id, and returns null for any position outside
		// the list.
		if (n_srcIdx < 0 || n_srcIdx >= l_LandData.Count)
		{
			return null;
		}
		return l_LandData[n_srcIdx];
	}

	public void Add(MBLand srcLand)
	{
		// Only lands that GenerateLandPosition accepts are added. Sorting after each add keeps
		// l_Land in id order, which moves positions, so the recorded touch positions are dropped.
		if (GenerateLandPosition(srcLand))
		{
			l_TouchedLandIdx.Clear();
			l_Land.Add(srcLand);
			l_Land.Sort((MBLand obj_1, MBLand obj_2) => obj_1.n_Id.CompareTo(obj_2.n_Id));
		}
	}

	public List<MBLand> GetChessManLandList(MB_CHESSMAN e_srcOrder)
	{
		// An order outside the player range returns null rather than an empty list, so callers
		// must check for null.
		if (e_srcOrder <= MB_CHESSMAN.NULL || e_srcOrder >= MB_CHESSMAN.MAX)
		{
			return null;
		}
		List<MBLand> l_ListLand = new List<MBLand>();
		for (int i = 0; i < l_Land.Count; i++)
		{
			if (l_Land[i].e_Owner == e_srcOrder)
			{
				l_ListLand.Add(l_Land[i]);
			}
		}
		return l_ListLand;
	}

	public int GetChessManLandNumber(MB_CHESSMAN e_srcOrder)
	{
		// An order outside the player range returns 0.
		if (e_srcOrder <= MB_CHESSMAN.NULL || e_srcOrder >= MB_CHESSMAN.MAX)
		{
			return 0;
		}
		int n_Number = 0;
		for (int i = 0; i < l_Land.Count; i++)
		{
			if (l_Land[i].e_Owner == e_srcOrder)
			{
				n_Number++;
			}
		}
		return n_Number;
	}

	public int GetChessManLandNumberExcept(MB_CHESSMAN e_srcOrder)
	{
		// Counts lands owned by someone other than e_srcOrder, leaving out unowned lands and the
		// four corners.
		if (e_srcOrder <= MB_CHESSMAN.NULL || e_srcOrder >= MB_CHESSMAN.MAX)
		{
			return 0;
		}
		int n_Number = 0;
		for (int i = 0; i < l_Land.Count; i++)
		{
			if (l_Land[i].e_Owner != e_srcOrder && l_Land[i].e_Owner != MB_CHESSMAN.NULL && !IsEdgeLand(l_Land[i].n_Id))
			{
				n_Number++;
			}
		}
		return n_Number;
	}

	public List<MBLand> GetLandList()
	{
		return l_Land;
	}

	/// <summary>
	/// False on a board without a bank square (GetLandByBank returns null).
	/// </summary>
	public bool IsBankOwner()
	{
		// Reads BankOrder from the first land whose event type is BANK.
		bool ret = false;
		MBLand land = GetLandByBank();
		if (land != null && land.BankOrder != MB_CHESSMAN.NULL)
			ret = true;

		return ret;
	}

	public MBLand GetLandByBank()
	{
		// Returns the first BANK land or null. It gives the same result as GetBank.
		return l_Land.Find((MBLand obj) => obj.e_LandEventType == MB_LAND_EVENT_TYPE.BANK);
	}

	public MBLand GetLandById(int nId)
	{
		return l_Land.Find((MBLand obj) => obj.n_Id == nId);
	}

	public MBLand GetLandByType(MB_LAND_TYPE e_landType)
	{
		// Returns the first land whose data has this type, or null. Each land's obj_LandData must
		// be set.
		return l_Land.Find((MBLand obj) => obj.obj_LandData.e_Type == e_landType);
	}

	public MBLand GetLandByNation(MB_NATION eNation)
	{
		// Returns the first land whose nation matches, or null.
		for (int i = 0; i < l_Land.Count; i++)
		{
			if (l_Land[i].obj_LandData.m_objNation.m_eNation == eNation)
				return l_Land[i];
		}

		return null;
	}

	public MBLand GetBank()
	{
		return l_Land.Find((MBLand obj) => obj.e_LandEventType == MB_LAND_EVENT_TYPE.BANK);
	}

	public void AddBirghtLand(int nID)
	{
		// Adds the id even if it is already in the list.
		m_listBrightLand.Add(nID);
	}

	public int CheckCombo(MBChessMan curChessman, MBLand curLand)
	{
		// Returns 3 for three lands in a row, 2 for a pair, and 0 otherwise. It looks at ids ±1
		// and ±2 around curLand and skips corners. Team play compares teams and other play
		// compares exact owners. The left side is checked first, including the case of the land
		// between two owned lands; the right side is checked only when no three was found.
		bool bCombo = false;
		bool bThreeCombo = false;
		MB_CHESSMAN e_order = curChessman.e_Order;
		int nLandId = curLand.n_Id;

		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			// Example: owning 5 and 6 and landing on 7, land 6 gives a pair and land 5 turns it
			// into a three, so the result is 3. A corner such as 8 never counts, so landing on 9
			// looks only to the right.
			if (!IsEdgeLand(nLandId - 1))
			{
				MBLand land = Instance().GetLandById(nLandId - 1);
				if (land != null && MBUtil.IsSameTeam(land.e_Owner, e_order))
				{
					bCombo = true;

					if (!IsEdgeLand(nLandId - 2))
					{
						MBLand thirdLand = Instance().GetLandById(nLandId - 2);
						if (thirdLand != null && MBUtil.IsSameTeam(thirdLand.e_Owner, e_order))
						{
							bThreeCombo = true;
							bCombo = false;
						}
					}
					if ((!bThreeCombo) && (!IsEdgeLand(nLandId + 1)))
					{
						MBLand thirdLand = Instance().GetLandById(nLandId + 1);
						if (thirdLand != null && MBUtil.IsSameTeam(thirdLand.e_Owner, e_order))
						{
							bThreeCombo = true;
							bCombo = false;
						}
					}
				}
			}
			if ((!bThreeCombo) && (!IsEdgeLand(nLandId + 1)))
			{
				MBLand land = Instance().GetLandById(nLandId + 1);
				if (land != null && MBUtil.IsSameTeam(land.e_Owner, e_order))
				{
					bCombo = true;

					if (!IsEdgeLand(nLandId + 2))
					{
						MBLand thirdLand = Instance().GetLandById(nLandId + 2);
						if (thirdLand != null && MBUtil.IsSameTeam(thirdLand.e_Owner, e_order))
						{
							bThreeCombo = true;
							bCombo = false;
						}
					}
				}
			}
		}
		else
		{
			if (!IsEdgeLand(nLandId - 1))
			{
				MBLand land = Instance().GetLandById(nLandId - 1);
				if (land != null && land.e_Owner == e_order)
				{
					bCombo = true;

					if (!IsEdgeLand(nLandId - 2))
					{
						MBLand thirdLand = Instance().GetLandById(nLandId - 2);
						if (thirdLand != null && thirdLand.e_Owner == e_order)
						{
							bThreeCombo = true;
							bCombo = false;
						}
					}

					if ((!bThreeCombo) && (!IsEdgeLand(nLandId + 1)))
					{
						MBLand thirdLand = Instance().GetLandById(nLandId + 1);
						if (thirdLand != null && thirdLand.e_Owner == e_order)
						{
							bThreeCombo = true;
							bCombo = false;
						}
					}
				}
			}
			if ((!bThreeCombo) && (!IsEdgeLand(nLandId + 1)))
			{
				MBLand land = Instance().GetLandById(nLandId + 1);
				if (land != null && land.e_Owner == e_order)
				{
					bCombo = true;

					if (!IsEdgeLand(nLandId + 2))
					{
						MBLand thirdLand = Instance().GetLandById(nLandId + 2);
						if (thirdLand != null && thirdLand.e_Owner == e_order)
						{
							bThreeCombo = true;
							bCombo = false;
						}
					}
				}
			}
		}

		if (bThreeCombo)
			return 3;
		else if (bCombo)
			return 2;
		else
			return 0;
	}

	public void MultyValueCheck(MBChessMan curChessman, MBLand curLand, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE, bool bLinkAction = false)
	{
		// Turns the combo result and the festival flag into a board material and a clock direction
		// for PlayMultyEffect. When there is neither, it moves the action state on instead.
		bool bCombo = false;
		bool bThreeCombo = false;
		bool bCarnival = false;
		float fCarnivalValue = 0;

		MB_CHESSMAN e_order = curChessman.e_Order;
		int nLandId = curLand.n_Id;

		int nTmp = CheckCombo(curChessman, curLand);

		bCombo = nTmp == 2;
		bThreeCombo = nTmp == 3;


		if (curLand.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
			bCarnival = true;

		float fSkillMulValue = 0;
		// The festival base value is 2. It doubles for a pair and quadruples for a three, giving
		// 2, 4 or 8.
		if (bCarnival)
			fSkillMulValue = 2;

		int n_BoardMaterial = 0;
		int n_ClockDirection = 0;

		// Material by case: festival 0, pair 1, three 2, festival with pair 3, festival with three
		// 4. In the non-festival cases the direction is set directly: 0 for a pair, 1 for a three.
		if (bCarnival && !bCombo && !bThreeCombo)
		{
			n_BoardMaterial = 0;
			fCarnivalValue = fSkillMulValue;
		}
		else if (!bCarnival && bCombo && !bThreeCombo)
		{
			n_BoardMaterial = 1;
			n_ClockDirection = 0;
		}
		else if (!bCarnival && !bCombo && bThreeCombo)
		{
			n_BoardMaterial = 2;
			n_ClockDirection = 1;
		}
		else if (bCarnival && bCombo && !bThreeCombo)
		{
			n_BoardMaterial = 3;
			fCarnivalValue = (fSkillMulValue * 2);
		}
		else if (bCarnival && !bCombo && bThreeCombo)
		{
			n_BoardMaterial = 4;
			fCarnivalValue = (fSkillMulValue * 4);
		}

		// Each doubling of the festival value raises the direction by one: 2 gives 0, 4 gives 1, 8
		// gives 2, and so on up to 64, which gives 5.
		if (fCarnivalValue > 0)
		{
			if (fCarnivalValue == 2.0f)
			{
				n_ClockDirection = 0;
			}
			else if (fCarnivalValue == 4.0f)
			{
				n_ClockDirection = 1;
			}
			else if (fCarnivalValue == 8.0f)
			{
				n_ClockDirection = 2;
			}
			else if (fCarnivalValue == 16.0f)
			{
				n_ClockDirection = 3;
			}
			else if (fCarnivalValue == 32.0f)
			{
				n_ClockDirection = 4;
			}
			else if (fCarnivalValue == 64.0f)
			{
				n_ClockDirection = 5;
			}
		}

		// With no effect, OTHER_LAND_EFFECT moves to OTHER_LAND_SELECTING and NO_OWNER_LAND_EFFECT
		// moves to NO_OWNER_LAND_BUY. Any other state is left unchanged.
		if ((!bCarnival && !bCombo) && !bThreeCombo)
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
			MBGamePlayManager.Instance().m_SceneGame.PlayMultyEffect(n_BoardMaterial, n_ClockDirection, curLand, startType, bLinkAction);
		}
	}

	public void ClearBrightLand()
	{
		// Sets every bright land's tile chroma back to 1.0. An id with no land is logged and
		// skipped so the rest are still reset. It then clears the current chessman's Bright flag
		// and empties the list.
		MBLand land;
		foreach (int nIndex in m_listBrightLand)
		{
			land = Instance().GetLandById(nIndex);
			if (land == null)
			{
				Debug.LogError("Monopoly LAnd is Null!!! : " + nIndex + " : m_listBrightLand.Count : " + m_listBrightLand.Count);
				continue;
			}

			land.SetLandTileChroma(1.0f);
		}

		if (MBGamePlayManager.Instance().GetCurrentChessMan() != null)
		{
			MBGamePlayManager.Instance().GetCurrentChessMan().Bright = false;
		}

		m_listBrightLand.Clear();
	}

	public void AllLandSetPlayAnimation(bool bPlay)
	{
		// Starts or stops the gold key and check tweens along with every land's board animation.
		MBUtil.SetTweenPlay(MBGamePlayManager.Instance().m_objGoldKeyIdle, bPlay);
		MBUtil.SetTweenPlay(MBGamePlayManager.Instance().m_SceneGame.m_objCheckBlue, bPlay);
		foreach (MBLand land in l_Land)
		{
			land.SetBoardAnimationPlay(bPlay);
		}
	}

	public void SetOlympicOwner(MB_CHESSMAN owner)
	{
		// Land 16 holds the owner for this and the next two methods. When land 16 is missing,
		// nothing is set.
		MBLand olympicLand = Instance().GetLandById(16);
		if (olympicLand != null)
			olympicLand.ConOrder = owner;
	}

	public MB_CHESSMAN GetLandOwner()
	{
		// Returns the ConOrder of land 16, or NULL when that land is missing.
		MBLand olympicLand = Instance().GetLandById(16);
		if (olympicLand != null)
			return olympicLand.ConOrder;

		return MB_CHESSMAN.NULL;
	}

	public bool GetOlympicOwner()
	{
		// True when the local user owns land 16, or in team play when a teammate does. A missing
		// land gives false.
		MBLand olympicLand = Instance().GetLandById(16);
		if (olympicLand == null)
			return false;

		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			return MBUtil.IsSameTeam(MBChessManManager.Instance().e_LocalUserOrder, olympicLand.e_Owner);
		}
		else
		{
			return olympicLand.e_Owner == MBChessManManager.Instance().e_LocalUserOrder;
		}
	}

	public void SetMissionKeyUpAndDown(int _nLandid, bool _bUp)
	{
	}

	public void SetMissionKeyTexture(int _nLandId)
	{
		// Updates only the first mission key placed on this land, using the tile chosen by
		// GetLandTile for the land's owner.
		for (int i = 0; i < MBGamePlayManager.Instance().m_missionkeyStructArr.Length; ++i)
		{
			if (MBGamePlayManager.Instance().m_missionkeyStructArr[i].GetLandNum() == _nLandId)
			{
				MBLand critLand = GetLandById(_nLandId);
				MB_LAND_TILE land_Temp = Instance().GetLandTile(critLand);
				MBGamePlayManager.Instance().m_missionkeyStructArr[i].SetChangeTexture(land_Temp);
				break;
			}
		}
	}

	#endregion

	#region LandChangeColor

	private void SetDarkPrisonOn()
	{
		// The grey is 0x50/255 per channel at full alpha. Every child of Root except island gets
		// it. The prison object and its Root must exist.
		UnityEngine.Color dark = new UnityEngine.Color(0x50 / 255f, 0x50 / 255f, 0x50 / 255f, 1f);
		UnityEngine.GameObject goPrison = Instance().m_objPrison;

		UnityEngine.GameObject root = goPrison.transform.Find("Root").gameObject;
		for (int nIdx = 0; nIdx < root.transform.childCount; nIdx++)
		{
			UnityEngine.GameObject obj = root.transform.GetChild(nIdx).gameObject;
			if (obj != null)
			{
				if (obj.name != "island")
				{
					obj.GetComponent<UISprite>().color = dark;
				}
			}
		}
	}

	private void SetDarkPrisonOff()
	{
		// Sets every child sprite under Root back to white, including island. It returns early
		// when the prison object or its Root is missing.
		UnityEngine.Color light = new UnityEngine.Color(1f, 1f, 1f, 1f);
		UnityEngine.GameObject goPrison = Instance().m_objPrison;
		if (goPrison == null)
			return;

		UnityEngine.Transform transform = goPrison.transform.Find("Root");
		if (transform == null)
			return;

		UnityEngine.GameObject root = transform.gameObject;
		for (int nIdx = 0; nIdx < root.transform.childCount; nIdx++)
		{
			UISprite obj = root.transform.GetChild(nIdx).GetComponent<UISprite>();
			if (obj != null)
			{
				obj.color = light;
			}
		}
	}

	private void SetDarkAirBalloonOn()
	{
		// Darkens the balloon parts. Returns at once when no balloon object is set.
		UnityEngine.Color dark = new UnityEngine.Color(0x50 / 255f, 0x50 / 255f, 0x50 / 255f, 1f);
		UnityEngine.GameObject goAirBalloon = Instance().m_objAirBalloon;

		if (goAirBalloon == null)
			return;

		MBLand landAirport = Instance().GetLandByType(MB_LAND_TYPE.TRAVEL);
		bool b_travel = false;
		MBChessMan curChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
		if ((curChessMan != null) && (curChessMan.e_ChessManState == MB_CHESSMAN_STATE.TRAVEL))
		{
			b_travel = true;
		}
		
		UnityEngine.GameObject Root;
		// While the current chessman is travelling, the shadow and ropes come from the airport
		// land's overlay, and the basket is left alone. Otherwise they come from the balloon's own
		// Root, after the basket and its children are darkened.
		if (b_travel)
			Root = landAirport.ObjBoardOver;
		else
		{
			// 에어발룬 검색.
			Root = goAirBalloon.transform.Find("Root").gameObject;

			// Basket prefab > 색상 변경 
			UnityEngine.GameObject basket = goAirBalloon.transform.Find("Root/basket").gameObject;
			basket.GetComponent<UISprite>().color = dark;
			// Basket의 Child를 순환
			for (int nIdx = 0; nIdx < basket.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject instanceObject = basket.transform.GetChild(nIdx).gameObject;

				// Three basket children are handled by name: balloon_light is hidden, fire_light
				// is darkened through its UITexture, and the particle child keeps its colour. All
				// other children must have a UISprite.
				if (instanceObject.name == "fire_light"
					|| instanceObject.name == "balloon_light"
					|| instanceObject.name == "Particle_up_light (1)")
				{
					// balloon_light : 지울 수 없는 에러 발생으로 인한 false 치환.
					if (instanceObject.name == "balloon_light")
						instanceObject.SetActive(false);
					// fire는 하늘색이라서, Color로 대응.
					else if (instanceObject.name == "fire_light")
						instanceObject.GetComponent<UITexture>().color = dark;
					else
					{
						// 파급효과로 다른 색상이 바뀌지않게 진행
					}
				}
				else
				{
					instanceObject.GetComponent<UISprite>().color = dark;
				}
			}
		}

		if (Root == null)
			return;
		// Without a shadow child, the ropes are not touched. When the shadow exists, all four rope
		// groups are expected to exist too.
		if (Root.transform.Find("shadow") == null)
			return;

		UnityEngine.GameObject shadow = Root.transform.Find("shadow").gameObject;
		shadow.GetComponent<UISprite>().color = dark;

		UnityEngine.GameObject rope_front = Root.transform.Find("rope_front").gameObject;
		for (int nIdx = 0; nIdx < rope_front.transform.childCount; nIdx++)
		{
			UnityEngine.GameObject obj = rope_front.transform.GetChild(nIdx).gameObject;
			obj.GetComponent<UISprite>().color = dark;
		}

		UnityEngine.GameObject rope_L = Root.transform.Find("rope_L").gameObject;
		for (int nIdx = 0; nIdx < rope_L.transform.childCount; nIdx++)
		{
			UnityEngine.GameObject obj = rope_L.transform.GetChild(nIdx).gameObject;
			obj.GetComponent<UISprite>().color = dark;
		}
		
		UnityEngine.GameObject rope_R = Root.transform.Find("rope_R").gameObject;
		for (int nIdx = 0; nIdx < rope_R.transform.childCount; nIdx++)
		{
			UnityEngine.GameObject obj = rope_R.transform.GetChild(nIdx).gameObject;
			obj.GetComponent<UISprite>().color = dark;
		}

		UnityEngine.GameObject rope_back = Root.transform.Find("rope_back").gameObject;
		for (int nIdx = 0; nIdx < rope_back.transform.childCount; nIdx++)
		{
			UnityEngine.GameObject obj = rope_back.transform.GetChild(nIdx).gameObject;
			obj.GetComponent<UISprite>().color = dark;
		}
	}

	private void SetDarkAirBalloonOff()
	{
		// Applies white where SetDarkAirBalloonOn applied grey, choosing the same root by travel
		// state. balloon_light is hidden here as well. Each rope group is checked before use.
		UnityEngine.Color light = new UnityEngine.Color(1f, 1f, 1f, 1f);
		UnityEngine.GameObject goAirBalloon = Instance().m_objAirBalloon;

		if (goAirBalloon == null)
			return;

		MBLand landAirport = Instance().GetLandByType(MB_LAND_TYPE.TRAVEL);
		bool b_travel = false;
		MBChessMan curChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
		if ((curChessMan != null) && (curChessMan.e_ChessManState == MB_CHESSMAN_STATE.TRAVEL))
		{
			b_travel = true;
		}
		UnityEngine.GameObject Root;
		if (b_travel)
			Root = landAirport.ObjBoardOver;
		else
		{
			// 에어발룬 검색.
			Root = goAirBalloon.transform.Find("Root").gameObject;

			// Basket prefab > 색상 변경 
			UnityEngine.GameObject basket = goAirBalloon.transform.Find("Root/basket").gameObject;
			basket.GetComponent<UISprite>().color = light;
			// Basket의 Child를 순환
			for (int nIdx = 0; nIdx < basket.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject instanceObject = basket.transform.GetChild(nIdx).gameObject;
				if (instanceObject.name == "fire_light"
					|| instanceObject.name == "balloon_light"
					|| instanceObject.name == "Particle_up_light (1)")
				{
					// balloon_light : 지울 수 없는 에러 발생으로 인한 false 치환.
					if (instanceObject.name == "balloon_light")
						instanceObject.SetActive(false);
					// fire는 하늘색이라서, Color로 대응.
					else if (instanceObject.name == "fire_light")
						instanceObject.GetComponent<UITexture>().color = light;
					else
					{
						// 파급효과로 다른 색상이 바뀌지않게 진행
					}
				}
				else
				{
					instanceObject.GetComponent<UISprite>().color = light;
				}
			}
		}
		if (Root.transform.Find("shadow") != null)
		{
			UnityEngine.GameObject shadow = Root.transform.Find("shadow").gameObject;
			shadow.GetComponent<UISprite>().color = light;
		}

		if (Root.transform.Find("rope_front") != null)
		{
			UnityEngine.GameObject rope_front = Root.transform.Find("rope_front").gameObject;
			for (int nIdx = 0; nIdx < rope_front.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject obj = rope_front.transform.GetChild(nIdx).gameObject;
				obj.GetComponent<UISprite>().color = light;
			}
		}

		if (Root.transform.Find("rope_L") != null)
		{
			UnityEngine.GameObject rope_L = Root.transform.Find("rope_L").gameObject;
			for (int nIdx = 0; nIdx < rope_L.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject obj = rope_L.transform.GetChild(nIdx).gameObject;
				obj.GetComponent<UISprite>().color = light;
			}
		}

		if (Root.transform.Find("rope_R") != null)
		{
			UnityEngine.GameObject rope_R = Root.transform.Find("rope_R").gameObject;
			for (int nIdx = 0; nIdx < rope_R.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject obj = rope_R.transform.GetChild(nIdx).gameObject;
				obj.GetComponent<UISprite>().color = light;
			}
		}

		if (Root.transform.Find("rope_back") != null)
		{
			UnityEngine.GameObject rope_back = Root.transform.Find("rope_back").gameObject;
			for (int nIdx = 0; nIdx < rope_back.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject obj = rope_back.transform.GetChild(nIdx).gameObject;
				obj.GetComponent<UISprite>().color = light;
			}
		}
	}

	private void SetDarkConOn()
	{
		// When no frostbite object is set, land 16's Tile children are darkened, skipping the
		// shadow pieces.
		UnityEngine.Color dark = new UnityEngine.Color(0x50 / 255f, 0x50 / 255f, 0x50 / 255f, 1f);
		UnityEngine.GameObject go_con = MBGamePlayManager.Instance().m_objConFrostbite;

		if (go_con == null)
		{
			MBLand landFrost = Instance().GetLandById(16);
			UnityEngine.GameObject tile = landFrost.gameObject.transform.Find("Tile").gameObject;
			for (int nIdx = 0; nIdx < tile.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject obj = tile.transform.GetChild(nIdx).gameObject;
				if (obj.name == "Con_Shadow"
						|| obj.name == "Pillar_shadow"
						|| obj.name == "Pillar_shadow (1)"
						|| obj.name == "Pillar_shadow (2)"
					)
					continue;
				obj.GetComponent<UISprite>().color = dark;
			}
		}
		else
		{
			// blueheart root > tile, effect, owner_eff change
			UnityEngine.GameObject tile = go_con.transform.Find("Root/Tile").gameObject;
			UnityEngine.GameObject goEffect = go_con.transform.Find("Root/Effect").gameObject;
			UnityEngine.GameObject goOwnerEff = go_con.transform.Find("Root/Owner_eff").gameObject;

			goEffect.SetActive(false);

			for (int nIdx = 0; nIdx < tile.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject obj = tile.transform.GetChild(nIdx).gameObject;
				if (obj.name == "Con_Shadow"
						|| obj.name == "Pillar_shadow"
						|| obj.name == "Pillar_shadow (1)"
						|| obj.name == "Pillar_shadow (2)"
					)
					continue;
				
				if (obj.name == "fire" || obj.name == "fire_1")
				{
					// fire는 하늘에서 불기둥이 내려오는 형태로 되어있는데, 어두어짐에서 예외처리. 이하 전부 자식 Sprite Color설정.
					for (int nIdxs = 0; nIdxs < obj.transform.childCount; nIdxs++)
					{
						obj.transform.GetChild(nIdxs).GetComponent<UISprite>().color = dark;
					}
				}
				else 
					obj.GetComponent<UISprite>().color = dark;
			}

			// img_owner > setActive false, but owner_eff not need setActive false(first child not used)
			for (int nIdx = 0; nIdx < goOwnerEff.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject obj = goOwnerEff.transform.GetChild(nIdx).gameObject;
				if (obj.name == "img_owner")
				{
					obj.GetComponent<UISprite>().color = dark;
					for (int nIdxs = 0; nIdxs < obj.transform.childCount; nIdxs++)
					{
						obj.transform.GetChild(nIdxs).gameObject.SetActive(false);
					}
				}
				else
					obj.SetActive(false);
			}

			UnityEngine.GameObject Tile_gold = go_con.transform.Find("Root/Tile/Con_gold").gameObject;
			for (int nIdx = 0; nIdx < Tile_gold.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject obj = Tile_gold.transform.GetChild(nIdx).gameObject;
				obj.GetComponent<UISprite>().color = dark;
			}
		}
	}

	private void SetDarkConOff()
	{
		// Reverses SetDarkConOn for the same two cases: white colours, with Effect and the owner
		// children shown again. It checks each lookup first and returns early when a part is
		// missing.
		UnityEngine.Color light = new UnityEngine.Color(1f, 1f, 1f, 1f);
		UnityEngine.GameObject go_con = MBGamePlayManager.Instance().m_objConFrostbite;

		if (go_con == null)
		{
			MBLand landFrost = Instance().GetLandById(16);
			if (landFrost == null)
				return;

			UnityEngine.Transform landTransform = landFrost.gameObject.transform.Find("Tile");
			if (landTransform == null)
				return;

			UnityEngine.GameObject tile = landTransform.gameObject;
			for (int nIdx = 0; nIdx < tile.transform.childCount; nIdx++)
			{
				UnityEngine.GameObject obj = tile.transform.GetChild(nIdx).gameObject;
				if (obj.name == "Con_Shadow"
					|| obj.name == "Pillar_shadow"
					|| obj.name == "Pillar_shadow (1)"
					|| obj.name == "Pillar_shadow (2)")
					continue;

				UISprite com = obj.GetComponent<UISprite>();
				if (com != null)
				{
					com.color = light;
				}
			}
		}
		else
		{
			UnityEngine.Transform trsTile = go_con.transform.Find("Root/Tile");
			UnityEngine.Transform trsEffect = go_con.transform.Find("Root/Effect");
			UnityEngine.Transform trsOwnerEff = go_con.transform.Find("Root/Owner_eff");

			// blueheart root > tile, effect, owner_eff change
			if (trsTile != null && trsEffect != null)
			{
				UnityEngine.GameObject tile = trsTile.gameObject;
				UnityEngine.GameObject goEffect = trsEffect.gameObject;
				UnityEngine.GameObject goOwnerEff = trsOwnerEff.gameObject;

				goEffect.SetActive(true);

				for (int nIdx = 0; nIdx < tile.transform.childCount; nIdx++)
				{
					UnityEngine.GameObject obj = tile.transform.GetChild(nIdx).gameObject;
					if (obj.name == "Con_Shadow"
						|| obj.name == "Pillar_shadow"
						|| obj.name == "Pillar_shadow (1)"
						|| obj.name == "Pillar_shadow (2)"
						)
						continue;

					if (obj.name == "fire" || obj.name == "fire_1")
					{
						for (int nIdxs = 0; nIdxs < obj.transform.childCount; nIdxs++)
						{
							UISprite com = obj.transform.GetChild(nIdxs).GetComponent<UISprite>();
							if (com != null)
							{
								com.color = light;
							}
						}
					}
					else
					{
						UISprite com = obj.GetComponent<UISprite>();
						if (com != null)
						{
							com.color = light;
						}
					}
				}

				for (int nIdx = 0; nIdx < goOwnerEff.transform.childCount; nIdx++)
				{
					UnityEngine.GameObject obj = goOwnerEff.transform.GetChild(nIdx).gameObject;
					if (obj.name == "img_owner")
					{
						obj.GetComponent<UISprite>().color = light;
						for (int nIdxs = 0; nIdxs < obj.transform.childCount; nIdxs++)
						{
							obj.transform.GetChild(nIdxs).gameObject.SetActive(true);
						}
					}
					else
						obj.SetActive(true);
				}

				UnityEngine.Transform trsTileGold = go_con.transform.Find("Root/Tile/Con_gold");
				if (trsTileGold != null)
				{
					UnityEngine.GameObject Tile_gold = trsTileGold.gameObject;
					for (int nIdx = 0; nIdx < Tile_gold.transform.childCount; nIdx++)
					{
						UnityEngine.GameObject obj = Tile_gold.transform.GetChild(nIdx).gameObject;
						UISprite com = obj.GetComponent<UISprite>();
						if (com != null)
						{
							com.color = light;
						}
					}
				}
			}
		}

	}

	public void EventLandColorOn()
	{
		// The frostbite and prison parts are not recoloured while their animation flags are set,
		// so a playing animation keeps its colours. The balloon is always recoloured.
		if (MBGamePlayManager.Instance().bConAniPlaying == false)
		{
			SetDarkConOn();
		}
		SetDarkAirBalloonOn();

		if (MBGamePlayManager.Instance().bPrisonAniPlaying == false)
		{
			SetDarkPrisonOn();
		}
	}

	public void EventLandColorOff()
	{
		if (MBGamePlayManager.Instance().bConAniPlaying == false)
		{
			SetDarkConOff();
		}
		SetDarkAirBalloonOff();

		if (MBGamePlayManager.Instance().bPrisonAniPlaying == false)
		{
			SetDarkPrisonOff();
		}
	}
	#endregion

	#region LandColorSort

	public void ChangeBlockToNormal()
	{
		// Brings the whole board back from any highlight mode. Event lands get their colours back,
		// idle tweens resume, bright lands are cleared, and the overlay is hidden. Each land loses
		// its bust-rent flag, red check and highlight. Chessmen that are not travelling go back to
		// layer 27. Border pieces are destroyed.
		EventLandColorOff();

		MBUtil.SetTweenPlay(MBGamePlayManager.Instance().m_objGoldKeyIdle, true);
		MBUtil.SetTweenPlay(MBGamePlayManager.Instance().m_SceneGame.m_objCheckBlue, true);

		ClearBrightLand();

		MBGamePlayManager.Instance().m_SceneGame.m_objHighlightObject.SetActive(false);

		for (int i = 0; i < l_Land.Count; i++)
		{
			MBLand land = l_Land[i];
			land.bBustRent = false;
			land.CheckRedEnable(false, true);
			land.ChangeHighlight(false, true);
		}

		for (int i = 0; i < MBChessManManager.Instance().GetChessManCnt(); i++)
		{
			MBChessMan chessManObj = MBChessManManager.Instance().GetChessManByIndex(i);
			if (chessManObj.e_ChessManState != MB_CHESSMAN_STATE.TRAVEL)
			{
				MBUtil.SetLayerIncludeChild(chessManObj.gameObject, 27);
			}
		}

		foreach (UnityEngine.GameObject removeObj in m_listSideRemoveObject)
			MBUtil.DestroyImmediateObject(removeObj);
		m_listSideRemoveObject.Clear();
	}

	public void ChangeBlockToNormalColor()
	{
		for (int i = 0; i < l_Land.Count; i++)
		{
			MBLand land_Land = l_Land[i];

			// Corners keep their tile and name colours. Other lands get the owner's tile colour,
			// or the plain land colour when unowned, and white buildings. Every land's red check
			// is cleared.
			if (!IsEdgeLand(land_Land.n_Id))
			{
				UnityEngine.Color color_name = MBColor.LandName(land_Land, !land_Land.bln_OpenLanded);
				UnityEngine.Color color_tile = MBColor.Land();
				if (land_Land.e_Owner != MB_CHESSMAN.NULL)
					color_tile = MBColor.ChessManLand(land_Land.e_Owner);

				UnityEngine.Color color_board = new UnityEngine.Color(1f, 1f, 1f, 1f);

				MBWidgetUtil.SetColor(land_Land.obj_TileCurrent, color_tile);
				land_Land.ChangeLandTileColor(color_tile);
				land_Land.ChangeBuildingColor(color_board);
				land_Land.UINameColor(color_name);
			}
			land_Land.CheckRedEnable(false, true);
		}
	}

	public void ChangeLAndColorBuildSkill(MB_CHESSMAN e_ChessMan)
	{
		// Focuses lands owned by a player other than e_ChessMan and turns on their red check. In
		// team play the owner must also be on the other team. Unowned lands and the rest stay
		// dark.
		bool bTeam = false;

		List<MBLand> focusLand = new List<MBLand>();
		MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder(e_ChessMan);

		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			bTeam = true;

		for (int i = 0; i < l_Land.Count; i++)
		{
			MBLand land = l_Land[i];
			bool bSelect = false;
			if (!bTeam)
			{
				if (land.e_Owner != chessman.e_Order && land.e_Owner != MB_CHESSMAN.NULL)
					bSelect = true;
			}
			else
			{
				if (land.e_Owner != chessman.e_Order && land.e_Owner != MB_CHESSMAN.NULL && !MBUtil.IsSameTeam(land.e_Owner, e_ChessMan))
					bSelect = true;
			}

			if (bSelect)
			{
				focusLand.Add(land);
				land.CheckRedEnable(true, true);
			}
			else
				land.CheckRedEnable(false, true);
		}

		ChangeHighlightLand(focusLand);
	}

	public void ChangeLandColorStartSelect_new(MBChessMan curChessman)
	{
		// Focuses the lands whose ids are in curChessman.m_listPossibleIdx and clears the red
		// check on those lands only.
		MBLand land = null;

		List<MBLand> focusLand = new List<MBLand>();
		for (int i = 0; i < l_Land.Count; i++)
		{
			land = l_Land[i];
			for (int j = 0; j < curChessman.m_listPossibleIdx.Count; j++)
			{
				if (land.n_Id == curChessman.m_listPossibleIdx[j])
				{
					focusLand.Add(land);
					land.CheckRedEnable(false, true);
				}
			}
		}

		ChangeHighlightLand(focusLand);
	}

	public void ChangeLandColorStartSelect(MB_CHESSMAN e_ChessMan)
	{
		// Focuses lands owned by e_ChessMan, leaving out the bank, and clears the red check on
		// them.
		MBLand land = null;

		List<MBLand> focusLand = new List<MBLand>();
		for (int i = 0; i < l_Land.Count; i++)
		{
			land = l_Land[i];
			if (land.e_Owner == e_ChessMan)
			{
				if (land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
					continue;
				focusLand.Add(land);
				land.CheckRedEnable(false, true);
			}
		}

		ChangeHighlightLand(focusLand);
	}

	public bool IsSpecialMission(MBLand targetLand)
	{
		// With a non-empty speed list, only lands in it qualify. Without one, a land qualifies
		// when it is on the current chessman's team and is not the bank. A null land gives false.
		if (targetLand == null)
			return false;

		bool bSelect = false;

		// 특별 미션 상황:
		// 1. SetSpeed가 내려와 있을 때
		// 2. Skill에 의해 따로 선택 가능한 스텝이 있을 때. (크리스마스 마녀의 집)
		if (Instance().listSpeedSelectLand != null && Instance().listSpeedSelectLand.Count > 0)
		{
			for (int i = 0; i < Instance().listSpeedSelectLand.Count; i++)
			{
				if (Instance().listSpeedSelectLand[i].n_Id == targetLand.n_Id)
					bSelect = true;
			}
		}
		else if (MBUtil.IsSameTeam(targetLand.e_Owner, MBGamePlayManager.Instance().GetCurrentChessMan().e_Order)
			&& targetLand.e_LandEventType != MB_LAND_EVENT_TYPE.BANK)
		{
			bSelect = true;
		}

		return bSelect;
	}

	public bool IsSkillLand(MBLand targetLand)
	{
		if (targetLand == null)
			return false;

		// True when the land id is in m_listSkillMovePossibleLand, which must not be null. A null
		// land gives false.
		bool bSelect = false;
		for (int i = 0; i < Instance().m_listSkillMovePossibleLand.Count; i++)
		{
			if (Instance().m_listSkillMovePossibleLand[i] == targetLand.n_Id)
				bSelect = true;
		}

		return bSelect;
	}

	public bool IsSpeedLand(MBLand targetLand)
	{
		if (targetLand == null)
			return false;

		// A non-empty speed list decides alone. Without one the default is true, minus gold key,
		// tax and refund lands and ids 0, 8 and 24; id 16 is not excluded. When the bank is
		// disabled, the bank and any land holding a landmark card are also excluded, except lands
		// of the current chessman, or of its team in team play.
		bool bSelect = true;

		if (m_listSpeedMovePossibleLand != null && m_listSpeedMovePossibleLand.Count > 0)
		{
			bSelect = false;
			for (int i = 0; i < m_listSpeedMovePossibleLand.Count; i++)
			{
				if (targetLand.n_Id == m_listSpeedMovePossibleLand[i])
				{
					bSelect = true;
					break;
				}
			}
			return bSelect;
		}
		else
		{
			if (targetLand.e_LandEventType == MB_LAND_EVENT_TYPE.GOLDKEY ||
				targetLand.e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT ||
				targetLand.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
				bSelect = false;

			if (targetLand.n_Id == 0 || targetLand.n_Id == 8 || targetLand.n_Id == 24)
				bSelect = false;

			if (MBGamePlayManager.Instance().IsDisableBank)
			{
				if (targetLand.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
					bSelect = false;

				if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
				{
					if (!MBUtil.IsSameTeam(targetLand.e_Owner, MBGamePlayManager.Instance().GetCurrentChessMan().e_Order))
					{
						List<MBInfoCard> l_CardList = targetLand.l_CardList;
						for (int nIdx = 0; nIdx < l_CardList.Count; nIdx++)
						{
							MBInfoCard objInfoCard = l_CardList[nIdx];
							if (MBUtil.IsLandMarkCard(objInfoCard.m_nId))
							{
								bSelect = false;
							}
						}
					}
				}
				else
				{
					if (targetLand.e_Owner != MBGamePlayManager.Instance().GetCurrentChessMan().e_Order)
					{
						List<MBInfoCard> l_CardList = targetLand.l_CardList;
						for (int nIdx = 0; nIdx < l_CardList.Count; nIdx++)
						{
							MBInfoCard objInfoCard = l_CardList[nIdx];
							if (MBUtil.IsLandMarkCard(objInfoCard.m_nId))
							{
								bSelect = false;
							}
						}
					}
				}
			}
		}

		return bSelect;
	}

	//등록된 것 이외에 어둡게 처리.
	public void SetSkillDarkLand()
	{
		// Focuses the lands IsSkillLand accepts and darkens everything else.
		List<MBLand> focusLand = new List<MBLand>();
		MBLand land = null;

		for (int n = 0; n < l_Land.Count; n++)
		{
			land = l_Land[n];
			if (IsSkillLand(land))
				focusLand.Add(land);
		}
		ChangeHighlightLand(focusLand);
	}

	public void SetSpeedDarkLand()
	{
		// Focuses the lands IsSpeedLand accepts, which is the explicit list or the default rules,
		// and darkens the rest.
		List<MBLand> focusLand = new List<MBLand>();
		MBLand land = null;
		for (int i = 0; i < l_Land.Count; i++)
		{
			land = l_Land[i];
			if (IsSpeedLand(land))
				focusLand.Add(land);
		}
		ChangeHighlightLand(focusLand);
	}

	public void SetCompetitionLinkDarkLand(int step = 0)
	{
		// Focuses corners, lands with LinkNum -1 and, when step is not 0, lands whose id is
		// greater than step, so linked lands up to step stay dark. Event land colours are left as
		// they are.
		List<MBLand> focusLand = new List<MBLand>();
		MBLand land = null;
		for (int i = 0; i < l_Land.Count; i++)
		{
			land = l_Land[i];
			if (IsEdgeLand(land.n_Id))
				focusLand.Add(land);
			else if (land.LinkNum == -1)
				focusLand.Add(land);
			else if (step != 0 && step < land.n_Id)
				focusLand.Add(land);
		}
		ChangeHighlightLand(focusLand, false, false);
	}

	public void SkillLandSelect(int nLandId)
	{
		// Marks the land with a check arrow only during LANDITEM_SELECT, and never on the local
		// player's own turn.
		if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.LANDITEM_SELECT)
			return;

		// 자신의 차례일시, 가능한 위치에 대한 ui를 제외시킨다.
		if (MBGamePlayManager.Instance().IsMyTurn())
		{
			return;
		}

		MBLand land = Instance().GetLandById(nLandId);
		land.MakeCheckArrow();
	}

	public void SpeedLandSelect(int nLandId)
	{
		// The same rule as SkillLandSelect, for the SPEED_SELECTING state.
		if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.SPEED_SELECTING)
			return;

		// 자신의 차례일시, 가능한 위치에 대한 ui를 제외시킨다.
		if (MBGamePlayManager.Instance().IsMyTurn())
		{
			return;
		}

		MBLand land = Instance().GetLandById(nLandId);
		land.MakeCheckArrow();
	}

	public void SPMissionLandSelect(int nLandId)
	{
		// The same rule as SkillLandSelect, for the SPECIAL_MISSION_SELECTING state.
		if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.SPECIAL_MISSION_SELECTING)
			return;

		// 자신의 차례일시, 가능한 위치에 대한 ui를 제외시킨다.
		if (MBGamePlayManager.Instance().IsMyTurn())
		{
			return;
		}

		MBLand land = Instance().GetLandById(nLandId);
		land.MakeCheckArrow();
	}

	public void DeleteAllLandCheckRed()
	{
		// Turns off the red check on every land without changing any highlight.
		MBLand obj_Land = null;

		for (int i = 0; i < l_Land.Count; i++)
		{
			obj_Land = l_Land[i];
			obj_Land.CheckRedEnable(false, true);
		}
	}

	public void ChangeLandColorGoldKeySelect(MB_CHESSMAN e_ChessMan, bool bArrow = true, bool bCameraSet = true, int nAddId = 0)
	{
		// Focus depends on the chessman's current gold key type. OTHERS_LAND_BUY_SALE uses the
		// buy/sale id list. KINGKONG takes lands owned outside the chessman's team, leaving out
		// refund lands. EXCHANGE takes the chessman's own lands at step 0 and other teams' lands
		// at step 1. Any other type changes nothing.
		MBLand land = null;
		MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder(e_ChessMan);
		List<MBLand> focusLand = new List<MBLand>();

		if (chessman.GetCurrentGoldKeyType() == MB_GOLDKEY_TYPE.OTHERS_LAND_BUY_SALE)
		{
			List<int> idxList = Instance().GetListBuySaleLand();
			for (int i = 0; i < l_Land.Count; i++)
			{
				land = l_Land[i];
				for (int j = 0; j < idxList.Count; j++)
				{
					// A land whose id is not first in idxList is turned off on each miss, then
					// turned on when its id is reached and the loop breaks, so matched lands end
					// with the check on.
					if (land.n_Id == idxList[j])
					{
						focusLand.Add(land);
						land.CheckRedEnable(bArrow, bCameraSet);
						break;
					}
					else
					{
						land.CheckRedEnable(false, true);
					}
				}
			}
			ChangeHighlightLand(focusLand);
		}
		else if (chessman.GetCurrentGoldKeyType() == MB_GOLDKEY_TYPE.KINGKONG)
		{
			for (int i = 0; i < l_Land.Count; i++)
			{
				land = l_Land[i];
				// A land is chosen only when owned, not on e_ChessMan's team, not owned by
				// e_ChessMan and not a refund land. Every other land falls through to have its
				// check turned off. This branch only sets red checks.
				if (land.e_Owner != MB_CHESSMAN.NULL)
				{
					if (!MBUtil.IsSameTeam(land.e_Owner, e_ChessMan))
					{
						if (land.e_Owner != e_ChessMan)
						{
							if (land.e_LandEventType != MB_LAND_EVENT_TYPE.TAXREFUND)
							{
								focusLand.Add(land);
								land.CheckRedEnable(bArrow, bCameraSet);
								continue;
							}
						}
					}
				}
				land.CheckRedEnable(false, true);
			}
		}
		else if (chessman.GetCurrentGoldKeyType() == MB_GOLDKEY_TYPE.EXCHANGE)
		{
			if (chessman.m_nGoldKeyStep == 0)
			{
				for (int i = 0; i < l_Land.Count; i++)
				{
					land = l_Land[i];
					// Taken together, these tests mean the land is owned by e_ChessMan itself and
					// is not a refund land.
					if (land.e_Owner != MB_CHESSMAN.NULL
						&& MBUtil.IsSameTeam(land.e_Owner, e_ChessMan)
						&& land.e_Owner == e_ChessMan
						&& land.e_LandEventType != MB_LAND_EVENT_TYPE.TAXREFUND)
					{
						focusLand.Add(land);
						land.CheckRedEnable(bArrow, bCameraSet);
					}
					else
					{
						land.CheckRedEnable(false, true);
					}
					// nAddId adds one more land to the focus without a red check; 0 means none.
					if (nAddId != 0)
					{
						if (nAddId == land.n_Id)
						{
							focusLand.Add(land);
						}
					}
				}
			}
			else if (chessman.m_nGoldKeyStep == 1)
			{
				for (int i = 0; i < l_Land.Count; i++)
				{
					land = l_Land[i];
					if (land.e_Owner != MB_CHESSMAN.NULL
						&& !MBUtil.IsSameTeam(land.e_Owner, e_ChessMan)
						&& land.e_Owner != e_ChessMan
						&& land.e_LandEventType != MB_LAND_EVENT_TYPE.TAXREFUND)
					{
						focusLand.Add(land);
						land.CheckRedEnable(bArrow, bCameraSet);
					}
					else
					{
						land.CheckRedEnable(false, true);
					}
					if (nAddId != 0)
					{
						if (nAddId == land.n_Id)
						{
							focusLand.Add(land);
						}
					}
				}
			}
			// A step other than 0 or 1 leaves the focus empty, so the whole board is darkened.
			ChangeHighlightLand(focusLand);
		}
	}

	public void ChangeLandColorExceptChessMans(MB_CHESSMAN e_ChessMan, bool bln_Origin, bool bTeam = false, bool bln_Check = true, bool bStartSelect = false)
	{
		// With bln_Origin set, the board goes back to normal and nothing else runs.
		if (bln_Origin)
		{
			ChangeBlockToNormal();
			return;
		}

		List<MBLand> focusLand = new List<MBLand>();
		MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder(e_ChessMan);
		bool bSelectLand = false;

		for (int i = 0; i < l_Land.Count; i++)
		{
			MBLand land = l_Land[i];
			bSelectLand = false;
			// Lands in the chessman's possible list are focused. bln_Check decides whether they
			// get a marker, and bStartSelect chooses the start-select marker instead of the red
			// check. All other lands have their check turned off.
			for (int j = 0; j < chessman.m_listPossibleIdx.Count; j++)
			{
				if (land.n_Id == chessman.m_listPossibleIdx[j])
				{
					bSelectLand = true;
				}
			}
			if (bSelectLand)
			{
				UnityEngine.Color color_tile = MBColor.Land();
				if (land.e_Owner != MB_CHESSMAN.NULL)
					color_tile = MBColor.ChessManLand(land.e_Owner);

				UnityEngine.Color color_board = MBColor.ChessMan(land.e_Owner);
				if (bln_Origin)
				{
					land.ChangeLandTileColor(color_tile);
					land.ChangeBuildingColor(color_board);
					land.UINameColor(MBColor.LandName(land, !(land.bln_OpenLanded)));
					land.CheckRedEnable(false, true);
				}
				else
				{
					focusLand.Add(land);
					if (bln_Check)
					{
						if (!bStartSelect)
							land.CheckRedEnable(true, true);
						else
							land.SetStartSelectVisible(true);
					}
				}

			}
			else
			{
				land.CheckRedEnable(false, true);
			}
		}

		ChangeHighlightLand(focusLand);
	}

	public void SetDarkLand(List<MBLand> l_listLand)
	{
		// Focuses exactly the given lands; a null list leaves the board as it is.
		ChangeHighlightLand(l_listLand);
	}

	public void SetDarkLand(MB_CHESSMAN e_ChessMan, bool bArrow)
	{
		List<MBLand> focusLand = new List<MBLand>();

		MBChessMan chessman = null;
		// With MB_CHESSMAN.NULL no chessman is looked up, every check is turned off and the whole
		// board is darkened. Otherwise the chessman's possible lands are focused, with the arrow
		// set by bArrow.
		if (e_ChessMan != MB_CHESSMAN.NULL)
		{
			chessman = MBChessManManager.Instance().GetChessManByOrder(e_ChessMan);
		}

		bool bSelectLand = false;
		for (int i = 0; i < l_Land.Count; i++)
		{
			MBLand land = l_Land[i];
			bSelectLand = false;

			if (chessman != null)
			{
				for (int j = 0; j < chessman.m_listPossibleIdx.Count; j++)
				{
					if (land.n_Id == chessman.m_listPossibleIdx[j])
					{
						bSelectLand = true;
					}
				}
				if (bSelectLand)
				{
					focusLand.Add(land);
					land.CheckRedEnable(bArrow, true);
				}
				else
				{
					land.CheckRedEnable(false, true);
				}
			}
			else
			{
				land.CheckRedEnable(false, true);
			}
		}

		ChangeHighlightLand(focusLand);
	}

	public void SetDarkBright(List<int> _l_land)
	{
		List<MBLand> focusLand = new List<MBLand>();
		bool bSelectLand = false;
		MBLand land;

		// Turns the id list into lands and focuses them without touching red checks.
		List<MBLand> l_Land = Instance().GetLandList();
		for (int i = 0; i < l_Land.Count; i++)
		{
			land = l_Land[i];
			bSelectLand = false;

			for (int j = 0; j < _l_land.Count; j++)
			{
				if (land.n_Id == _l_land[j])
				{
					bSelectLand = true;
				}
			}

			if (bSelectLand)
			{
				focusLand.Add(land);
			}
		}

		ChangeHighlightLand(focusLand);
	}

	public void ChangeLandColorTravel(bool bln_Origin)
	{
		// The overlay is turned on before the early return, but ChangeBlockToNormal hides it
		// again. In the other case every land except TRAVEL-type lands is focused.
		MBGamePlayManager.Instance().m_SceneGame.m_objHighlightObject.SetActive(true);
		if (bln_Origin)
		{
			ChangeBlockToNormal();
			return;
		}
		List<MBLand> focusLand = new List<MBLand>();
		for (int i = 0; i < l_Land.Count; i++)
		{
            MBLand obj_Land = l_Land[i];
            if (obj_Land.obj_LandData.e_Type == MB_LAND_TYPE.TRAVEL)
            {
                continue;
            }
            focusLand.Add(obj_Land);
        }
        ChangeHighlightLand(focusLand);
    }

	public void ChangeLandColorExceptOthers(MB_CHESSMAN e_ChessMan, bool bArrow = true, bool bCameraSet = true, int nAddId = 0)
	{
		// Focuses lands held by other players. It leaves out the bank when the bank has an owner,
		// corners, unowned and refund lands, and, in team play, the player's own team. Team play
		// passes bCameraSet to the check; other play always passes true.
		bool b_IsBankOwner = Instance().IsBankOwner();
		List<MBLand> focusLand = new List<MBLand>();

		for (int i = 0; i < l_Land.Count; i++)
		{
			MBLand l_Land = this.l_Land[i];

			if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			{
				if ((b_IsBankOwner && l_Land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
					|| MBUtil.IsSameTeam(l_Land.e_Owner, e_ChessMan)
					|| this.IsEdgeLand(l_Land.n_Id)
					|| l_Land.e_Owner == MB_CHESSMAN.NULL
					|| l_Land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
				{
					l_Land.CheckRedEnable(false, true);
				}
				else if (!this.IsEdgeLand(l_Land.n_Id))
				{
					focusLand.Add(l_Land);
					l_Land.CheckRedEnable(bArrow, bCameraSet);
				}
			}
			else
			{
				if ((b_IsBankOwner && l_Land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
					|| l_Land.e_Owner == e_ChessMan
					|| this.IsEdgeLand(l_Land.n_Id)
					|| l_Land.e_Owner == MB_CHESSMAN.NULL
					|| l_Land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
				{
					l_Land.CheckRedEnable(false, true);
				}
				else
				{
					focusLand.Add(l_Land);
					l_Land.CheckRedEnable(bArrow, true);
				}
			}

			// nAddId adds one more land to the focus without a red check; 0 means none.
			if (nAddId != 0)
			{
				if (l_Land.n_Id == nAddId)
				{
					focusLand.Add(l_Land);
				}
			}
		}
		ChangeHighlightLand(focusLand);
	}

	public void ChangeLandColorExceptFestival()
	{
		List<MBLand> focusLand = new List<MBLand>();
		// Focuses festival lands. Their red check is cleared either way, and
		// AddSelectDotori_Festival runs once for each festival land found, each run going over the
		// whole board.
		for (int i = 0; i < l_Land.Count; i++)
		{
			bool bArroow = false;

			MBLand l_Land = this.l_Land[i];

			if (l_Land.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
			{
				bArroow = true;
			}

			if (bArroow == false)
			{
				l_Land.CheckRedEnable(false, true);
			}
			else
			{
				focusLand.Add(l_Land);
				l_Land.CheckRedEnable(false, true);
				AddSelectDotori_Festival();
			}
		}
		ChangeHighlightLand(focusLand);
	}
	#endregion

	public int GetUnopenedLandNumber()
	{
		// Counts lands whose bln_Opened flag is false.
		int n_Number = 0;
		for (int i = 0; i < l_Land.Count; i++)
		{
			if (!l_Land[i].bln_Opened)
			{
				n_Number++;
			}
		}
		return n_Number;
	}

	public bool IsFestivalLand(MBLand obj_Land)
	{
		// Checks the game manager's l_LandOpened list rather than the land's event type. A null
		// land gives false.
		if (obj_Land == null)
			return false;

		return MBGamePlayManager.Instance().l_LandOpened.Contains(obj_Land);
	}

	public void ComboLandEffect(List<MBLand> _listLandIdx)
	{
		// Takes two or three lands, with the land that made the combo first. It raises the lands,
		// their overlays and any chessmen on them by 15 units, one land 0.2 seconds after another,
		// then lowers them after 1 second and shows the combo.
		MBLand curLand = _listLandIdx[0];
		MBLand TargetLand = _listLandIdx[1];
		MBLand TargetLand2 = null;

		if (_listLandIdx.Count == 3)
		{
			TargetLand2 = _listLandIdx[2];
		}

		float[] fBoardOriginYArr = new float[_listLandIdx.Count];
		float[] fBoardOverOriginYArr = new float[_listLandIdx.Count];
		float[] fScrollOriginYArr = new float[_listLandIdx.Count];

		// Sized to the total chessman count, so the slots filled below line up with
		// listTotalChessman by index.
		float[] fChessmanYArr = new float[MBChessManManager.Instance().GetChessManCnt()];
		List<MBChessMan> listChessman = curLand.GetLandChessman();
		List<MBChessMan> listTotalChessman = new List<MBChessMan>();

		//콤보를 만드는 땅위에 서 있는 체스맨을 얻어옴
		listChessman = MBChessManManager.Instance().GetChessManList();

		int nIdx = 0;
		if (listChessman != null)
		{
			for (int i = 0; i < listChessman.Count; i++)
			{
				if (_listLandIdx.Count == 2)
				{
					if (curLand.n_Id == listChessman[i].GetCurrentLand().n_Id || TargetLand.n_Id == listChessman[i].GetCurrentLand().n_Id)
					{
						listTotalChessman.Add(listChessman[i]);
						fChessmanYArr[nIdx] = listChessman[i].transform.localPosition.y;
						nIdx++;
					}
				}
				else
				{
					if (curLand.n_Id == listChessman[i].GetCurrentLand().n_Id || TargetLand.n_Id == listChessman[i].GetCurrentLand().n_Id || TargetLand2.n_Id == listChessman[i].GetCurrentLand().n_Id)
					{
						listTotalChessman.Add(listChessman[i]);
						fChessmanYArr[nIdx] = listChessman[i].transform.localPosition.y;
						nIdx++;
					}
				}
			}
		}

		bool bHaveChessman = false;
		bHaveChessman = listTotalChessman.Count > 0 ? true : false;

		float fAddYPos = 15.0f;
		float fScrollAddYPos = 0.03f;

		if (_listLandIdx.Count == 2)
		{
			fBoardOriginYArr[0] = curLand.transform.localPosition.y;
			fBoardOriginYArr[1] = TargetLand.transform.localPosition.y;

			fBoardOverOriginYArr[0] = curLand.ObjBoardOver.transform.localPosition.y;
			fBoardOverOriginYArr[1] = TargetLand.ObjBoardOver.transform.localPosition.y;

			iTween.MoveTo(curLand.gameObject, iTween.Hash("y", fBoardOriginYArr[0] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true));
			iTween.MoveTo(TargetLand.gameObject, iTween.Hash("y", fBoardOriginYArr[1] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.2f));

			iTween.MoveTo(curLand.ObjBoardOver.gameObject, iTween.Hash("y", fBoardOverOriginYArr[0] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true));
			iTween.MoveTo(TargetLand.ObjBoardOver.gameObject, iTween.Hash("y", fBoardOverOriginYArr[1] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.2f));

			if (bHaveChessman)
			{
				for (int i = 0; i < listTotalChessman.Count; i++)
				{
					iTween.MoveTo(listTotalChessman[i].gameObject, iTween.Hash("y", fChessmanYArr[i] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.2f));
				}
			}

			MBGlobal.Instance().DelayFunc(1.0f, () =>
			{
				// Setting the captured offset to 0 makes the same MoveTo expressions return each
				// object to the y it was recorded at.
				fAddYPos = 0.0f;
				iTween.MoveTo(curLand.gameObject, iTween.Hash("y", fBoardOriginYArr[0] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true));
				iTween.MoveTo(TargetLand.gameObject, iTween.Hash("y", fBoardOriginYArr[1] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0f));

				iTween.MoveTo(curLand.ObjBoardOver.gameObject, iTween.Hash("y", fBoardOverOriginYArr[0] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true));
				iTween.MoveTo(TargetLand.ObjBoardOver.gameObject, iTween.Hash("y", fBoardOverOriginYArr[1] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0f));

				if (bHaveChessman)
				{
					for (int i = 0; i < listTotalChessman.Count; i++)
					{
						iTween.MoveTo(listTotalChessman[i].gameObject, iTween.Hash("y", fChessmanYArr[i] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.2f * i));
					}
				}

				// The two-land combo object appears on the first land 0.2 seconds after lowering
				// starts, when the 0.2-second moves have finished.
				MBGlobal.Instance().DelayFunc(0.2f, () =>
				{
					curLand.CreateComboObject();
				});
			});
		}
		else if (_listLandIdx.Count == 3)
		{
			fBoardOriginYArr[0] = curLand.transform.localPosition.y;
			fBoardOriginYArr[1] = TargetLand.transform.localPosition.y;
			fBoardOriginYArr[2] = TargetLand2.transform.localPosition.y;

			fBoardOverOriginYArr[0] = curLand.ObjBoardOver.transform.localPosition.y;
			fBoardOverOriginYArr[1] = TargetLand.ObjBoardOver.transform.localPosition.y;
			fBoardOverOriginYArr[2] = TargetLand2.ObjBoardOver.transform.localPosition.y;

			// Three-land combos also raise each land's price scroll view, by 0.03 because it uses
			// a different scale.
			fScrollOriginYArr[0] = curLand.m_objScrollViewPrice.transform.localPosition.y;
			fScrollOriginYArr[1] = TargetLand.m_objScrollViewPrice.transform.localPosition.y;
			fScrollOriginYArr[2] = TargetLand2.m_objScrollViewPrice.transform.localPosition.y;

			iTween.MoveTo(curLand.gameObject, iTween.Hash("y", fBoardOriginYArr[0] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true));
			iTween.MoveTo(curLand.m_objScrollViewPrice.gameObject, iTween.Hash("y", fScrollOriginYArr[0] + fScrollAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true));

			iTween.MoveTo(TargetLand.gameObject, iTween.Hash("y", fBoardOriginYArr[1] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.2f));
			iTween.MoveTo(TargetLand.m_objScrollViewPrice.gameObject, iTween.Hash("y", fScrollOriginYArr[1] + fScrollAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.2f));

			iTween.MoveTo(TargetLand2.gameObject, iTween.Hash("y", fBoardOriginYArr[2] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.4f));
			iTween.MoveTo(TargetLand2.m_objScrollViewPrice.gameObject, iTween.Hash("y", fScrollOriginYArr[2] + fScrollAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.4f));

			// boardOver
			iTween.MoveTo(curLand.ObjBoardOver.gameObject, iTween.Hash("y", fBoardOverOriginYArr[0] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true));
			iTween.MoveTo(TargetLand.ObjBoardOver.gameObject, iTween.Hash("y", fBoardOverOriginYArr[1] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.2f));
			iTween.MoveTo(TargetLand2.ObjBoardOver.gameObject, iTween.Hash("y", fBoardOverOriginYArr[2] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.4f));

			if (bHaveChessman)
			{
				for (int i = 0; i < listTotalChessman.Count; i++)
				{
					iTween.MoveTo(listTotalChessman[i].gameObject, iTween.Hash("y", fChessmanYArr[i] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", (0.2f * i)));
				}
			}

			// The triple combo appears at 0.6 seconds, when the third land has been raised: it
			// starts at 0.4 and moves for 0.2.
			MBGlobal.Instance().DelayFunc(0.6f, () =>
			{
				curLand.CreateComboMakeEffect();
				curLand.CreateThreepleCombo();
			});

			MBGlobal.Instance().DelayFunc(1.0f, () =>
			{
				fAddYPos = 0.0f;
				fScrollAddYPos = 0.0f;
				iTween.MoveTo(curLand.gameObject, iTween.Hash("y", fBoardOriginYArr[0] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true));
				iTween.MoveTo(curLand.m_objScrollViewPrice.gameObject, iTween.Hash("y", fScrollOriginYArr[0] + fScrollAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true));

				iTween.MoveTo(TargetLand.gameObject, iTween.Hash("y", fBoardOriginYArr[1] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0f));
				iTween.MoveTo(TargetLand.m_objScrollViewPrice.gameObject, iTween.Hash("y", fScrollOriginYArr[1] + fScrollAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0f));

				iTween.MoveTo(TargetLand2.gameObject, iTween.Hash("y", fBoardOriginYArr[2] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0f));
				iTween.MoveTo(TargetLand2.m_objScrollViewPrice.gameObject, iTween.Hash("y", fScrollOriginYArr[2] + fScrollAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0f));

				// boardOver
				iTween.MoveTo(curLand.ObjBoardOver.gameObject, iTween.Hash("y", fBoardOverOriginYArr[0] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true));
				iTween.MoveTo(TargetLand.ObjBoardOver.gameObject, iTween.Hash("y", fBoardOverOriginYArr[1] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0f));
				iTween.MoveTo(TargetLand2.ObjBoardOver.gameObject, iTween.Hash("y", fBoardOverOriginYArr[2] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0f));

				if (bHaveChessman)
				{
					for (int i = 0; i < listTotalChessman.Count; i++)
					{
						iTween.MoveTo(listTotalChessman[i].gameObject, iTween.Hash("y", fChessmanYArr[i] + fAddYPos, "easetype", iTween.EaseType.linear, "time", 0.2f, "islocal", true, "delay", 0.2f));
					}
				}
			});
		}
	}

	#region BuildingPassage

	public void AddCombo(int _idx, MB_CHESSMAN _order, bool bSound = false, bool bDirect = false)
	{
		// Registers _idx once; an id already present is ignored. The search walks the enumerator,
		// which gives the same result as ContainsKey.
		bool bExist = false;

		Dictionary<int, bool>.Enumerator itr = m_dicComboData.GetEnumerator();
		while (itr.MoveNext())
		{
			int key = itr.Current.Key;
			if (key == _idx)
			{
				bExist = true;
				break;
			}
		}

		if (bExist == false)
		{
			// With bDirect set, the combo index is taken as n_Id + 1 and UpdateCombo(true) runs
			// now, building visuals without animation. Otherwise only the flag is set and a later
			// UpdateCombo draws it.
			if (bDirect)
			{
				MBLand land = Instance().GetLandById(_idx);
				land.m_bCombo = true;
				land.m_nComboIdx = land.n_Id + 1;
				m_dicComboData.Add(_idx, bSound);
				UpdateCombo(bDirect);
			}
			else
			{
				MBLand land = Instance().GetLandById(_idx);
				land.m_bCombo = true;
				m_dicComboData.Add(_idx, bSound);
			}
		}
	}

	public void AddSkillSelectBuff()
	{
		// For each land a skill move can reach, sets one of three buffs. A land held by another
		// player or team with a building outside group ids 10097–10099 gets the building buff.
		// Otherwise a land with m_bCardBuff gets the card buff. All other lands get the count of
		// the user's cards of the land's nation.
		for (int i = 0; i < l_Land.Count; i++)
		{
			MBLand land = l_Land[i];
			if (land == null)
				continue;

			// 에지, 은행, 골드큐, 세금, 환급의 경우 건물이 존재하지 않으면 버프를 붙이지 않는다. (이벤트 땅은 보류)
			if (IsEdgeLand(land.n_Id))
				continue;
			// Bank, gold key, tax and refund lands are skipped; NULL and festival lands continue.
			switch (land.e_LandEventType)
			{
				case MB_LAND_EVENT_TYPE.BANK:
				case MB_LAND_EVENT_TYPE.GOLDKEY:
				case MB_LAND_EVENT_TYPE.TAXPAMENT:
				case MB_LAND_EVENT_TYPE.TAXREFUND:
					continue;
				case MB_LAND_EVENT_TYPE.NULL:
				case MB_LAND_EVENT_TYPE.FESTIVAL:
					break;
			}

			bool bSelect = false;
			for (int j = 0; j < Instance().m_listSkillMovePossibleLand.Count; j++)
			{
				int n_PossibleId = Instance().m_listSkillMovePossibleLand[j];
				if (land.n_Id == n_PossibleId)
				{
					bSelect = true;
					break;
				}
			}

			if (!bSelect)
				continue;

			bool buildingChk = false;
			if (land.e_Owner != MB_CHESSMAN.NULL)
			{
				if (land.e_Owner != MBGamePlayManager.Instance().GetCurrentChessMan().e_Order)
				{
					if (!MBUtil.IsSameTeam(land.e_Owner, MBGamePlayManager.Instance().GetCurrentChessMan().e_Order))
					{
						for (int j = 0; j < land.l_Building.Count; j++)
						{
							int prefabId = land.l_Building[j].m_infoCard.GetCard().m_description.m_nGroupId;
							// Buildings in these three groups never trigger the building buff; the
							// first building outside them does.
							if (prefabId == 10097 || prefabId == 10098 || prefabId == 10099)
								continue;
							else
							{
								buildingChk = true;
								break;
							}
						}
					}
				}
			}

			if (buildingChk)
			{
				land.AddTravelBuff(0, false, true);
			}
			else if (land.m_bCardBuff)
			{
				land.AddTravelBuff(0, true);
			}
			else
			{
				int nCount = 0;
				for (int nIdx = 0; nIdx < MBUserInfo.Instance.listCard.Count; nIdx++)
				{
					MBInfoCard infoCard = MBUserInfo.Instance.listCard[nIdx];
					MBLandData objLandData = land.obj_LandData;
					if (objLandData.m_objNation.m_eNation == infoCard.nationCode)
						nCount++;
				}

				// The count is capped at 3. Example: five matching cards give a buff of 3.
				if (nCount < 0)
					nCount = 0;
				else if (nCount > 3)
					nCount = 3;

				l_Land[i].AddTravelBuff(nCount);
			}
		}
	}

	public void AddSpeedSelectBuff()
	{
		// Same rules as AddSkillSelectBuff, but limited to lands in m_listSpeedMovePossibleLand.
		for (int i = 0; i < l_Land.Count; i++)
		{
			MBLand land = l_Land[i];
			if (land == null)
				continue;

			// 에지, 은행, 골드큐, 세금, 환급의 경우 건물이 존재하지 않으면 건물 버프를 붙이지 않는다. (이벤트 땅은 보류)
			if (IsEdgeLand(land.n_Id))
				continue;
			switch (land.e_LandEventType)
			{
			case MB_LAND_EVENT_TYPE.BANK:
			case MB_LAND_EVENT_TYPE.GOLDKEY:
			case MB_LAND_EVENT_TYPE.TAXPAMENT:
			case MB_LAND_EVENT_TYPE.TAXREFUND:
				continue;
			case MB_LAND_EVENT_TYPE.NULL:
			case MB_LAND_EVENT_TYPE.FESTIVAL:
				break;
			}

			bool bSelect = false;
			for (int j = 0; j < Instance().m_listSpeedMovePossibleLand.Count; j++)
			{
				int n_PossibleId = Instance().m_listSpeedMovePossibleLand[j];
				if (land.n_Id == n_PossibleId)
				{
					bSelect = true;
					break;
				}
			}

			if (!bSelect)
				continue;

			bool buildingChk = false;
			if (land.e_Owner != MB_CHESSMAN.NULL)
			{
				if (land.e_Owner != MBGamePlayManager.Instance().GetCurrentChessMan().e_Order)
				{
					if (!MBUtil.IsSameTeam(land.e_Owner, MBGamePlayManager.Instance().GetCurrentChessMan().e_Order))
					{
						for (int j = 0; j < land.l_Building.Count; j++)
						{
							int prefabId = land.l_Building[j].m_infoCard.GetCard().m_description.m_nGroupId;
							if (prefabId == 10097 || prefabId == 10098 || prefabId == 10099)
								continue;
							else
							{
								buildingChk = true;
								break;
							}
						}
					}
				}
			}

			if (buildingChk)
			{
				land.AddTravelBuff(0, false, true);
			}
			else if (land.m_bCardBuff)
			{
				land.AddTravelBuff(0, true);
			}
			else
			{
				int nCount = 0;
				for (int nIdx = 0; nIdx < MBUserInfo.Instance.listCard.Count; nIdx++)
				{
					MBInfoCard infoCard = MBUserInfo.Instance.listCard[nIdx];
					MBLandData objLandData = land.obj_LandData;
					if (objLandData.m_objNation.m_eNation == infoCard.nationCode)
						nCount++;
				}

				if (nCount < 0)
					nCount = 0;
				else if (nCount > 3)
					nCount = 3;

				l_Land[i].AddTravelBuff(nCount);
			}
		}
	}

	public void AddTravelBuff()
	{
		// Same buff rules as AddSkillSelectBuff, applied to every eligible land with no move list.
		// In competition play, lands with a link (LinkNum other than -1) are skipped.
		for (int i = 0; i < l_Land.Count; i++)
		{
			MBLand land = l_Land[i];
			if (land == null)
				continue;

			// 에지, 은행, 골드큐, 세금, 환급의 경우 건물이 존재하지 않으면 버프를 붙이지 않는다. (이벤트 땅은 보류)
			if (IsEdgeLand(land.n_Id))
				continue;
			if (MBGlobal.Instance().IsCompetition && land.LinkNum != -1)
				continue;
			switch (land.e_LandEventType)
			{
			case MB_LAND_EVENT_TYPE.BANK:
			case MB_LAND_EVENT_TYPE.GOLDKEY:
			case MB_LAND_EVENT_TYPE.TAXPAMENT:
			case MB_LAND_EVENT_TYPE.TAXREFUND:
				continue;
			case MB_LAND_EVENT_TYPE.NULL:
			case MB_LAND_EVENT_TYPE.FESTIVAL:
				break;
			}

			bool buildingChk = false;
			if (land.e_Owner != MB_CHESSMAN.NULL)
			{
				if (land.e_Owner != MBGamePlayManager.Instance().GetCurrentChessMan().e_Order)
				{
					if (!MBUtil.IsSameTeam(land.e_Owner, MBGamePlayManager.Instance().GetCurrentChessMan().e_Order))
					{
						for (int j = 0; j < land.l_Building.Count; j++)
						{
							int prefabId = land.l_Building[j].m_infoCard.GetCard().m_description.m_nGroupId;
							if (prefabId == 10097 || prefabId == 10098 || prefabId == 10099)
								continue;
							else
							{
								buildingChk = true;
								break;
							}
						}
					}
				}
			}

			if (buildingChk)
			{
				land.AddTravelBuff(0, false, true);
			}
			else if (land.m_bCardBuff)
			{
				land.AddTravelBuff(0, true);
			}
			else
			{
				int nCount = 0;
				for (int nIdx = 0; nIdx < MBUserInfo.Instance.listCard.Count; nIdx++)
				{
					MBInfoCard infoCard = MBUserInfo.Instance.listCard[nIdx];
					MBLandData objLandData = land.obj_LandData;
					if (objLandData.m_objNation.m_eNation == infoCard.nationCode)
						nCount++;
				}

				if (nCount < 0)
					nCount = 0;
				else if (nCount > 3)
					nCount = 3;

				l_Land[i].AddTravelBuff(nCount);
			}
		}
	}

	public void RemoveTravelBuff()
	{
		// Takes the travel buff off every land; RemoveSelectDotori does the same.
		for (int i = 0; i < l_Land.Count; i++)
		{
			l_Land[i].RemoveTravelBuff();
		}
	}

	public void AddSelectDotori_Festival()
	{
		// Only festival lands get a buff here. NULL-type lands pass the first filter but do
		// nothing more.
		for (int i = 0; i < l_Land.Count; i++)
		{
			bool cardChk = false;
			bool buildingChk = false;
			int cardCnt = 0;

			if (l_Land[i].e_LandEventType != MB_LAND_EVENT_TYPE.NULL && l_Land[i].e_LandEventType != MB_LAND_EVENT_TYPE.FESTIVAL)
				continue;

			if (IsEdgeLand(l_Land[i].n_Id))
				continue;

			if (l_Land[i].e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
			{
				// Card buffs on the land set the card flag. Otherwise the user's cards of the
				// land's nation are counted, with no cap in this method.
				if (l_Land[i].m_listCardBuffId.Count > 0)
					cardChk = true;
				else
				{
					cardChk = false;
					for (int nIdx = 0; nIdx < MBUserInfo.Instance.listCard.Count; nIdx++)
					{
						if (MBUserInfo.Instance.listCard[nIdx].nationCode == l_Land[i].obj_LandData.m_objNation.m_eNation)
							cardCnt++;
					}
				}

				// The building flag is set when the land is held outside the current chessman's
				// team, or by another player outside team play, and has a building outside groups
				// 10097–10099.
				if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
				{
					if (l_Land[i].e_Owner != MB_CHESSMAN.NULL)
					{
						if (!MBUtil.IsSameTeam(l_Land[i].e_Owner, MBGamePlayManager.Instance().GetCurrentChessMan().e_Order))
						{
							for (int k = 0; k < l_Land[i].l_Building.Count; k++)
							{
								int prefabId = l_Land[i].l_Building[k].m_infoCard.GetCard().m_description.m_nGroupId;
								if (prefabId == 10097 || prefabId == 10098 || prefabId == 10099)
									continue;
								else
									buildingChk = true;
							}
						}
					}
				}
				else
				{
					if (l_Land[i].e_Owner != MB_CHESSMAN.NULL)
					{
						if (l_Land[i].e_Owner != MBGamePlayManager.Instance().GetCurrentChessMan().e_Order)
						{
							for (int k = 0; k < l_Land[i].l_Building.Count; k++)
							{
								int prefabId = l_Land[i].l_Building[k].m_infoCard.GetCard().m_description.m_nGroupId;
								if (prefabId == 10097 || prefabId == 10098 || prefabId == 10099)
									continue;
								else
									buildingChk = true;
							}
						}
					}
				}
				l_Land[i].AddTravelBuff(cardCnt, cardChk, buildingChk);
			}
		}
	}

	public void AddSelectDotori_MyLand(MB_CHESSMAN e_ChessMan)
	{
		// Lands that IsSameTeam puts with e_ChessMan get a card-flag or card-count buff, capped at
		// 3, and never the building flag.
		for (int i = 0; i < l_Land.Count; i++)
		{
			bool cardChk = false;
			int cardCnt = 0;

			if (l_Land[i].e_LandEventType != MB_LAND_EVENT_TYPE.NULL && l_Land[i].e_LandEventType != MB_LAND_EVENT_TYPE.FESTIVAL)
				continue;

			if (IsEdgeLand(l_Land[i].n_Id))
				continue;

			if (MBUtil.IsSameTeam(l_Land[i].e_Owner, e_ChessMan))
			{
				if (l_Land[i].m_listCardBuffId.Count > 0)
					cardChk = true;
				else
				{
					cardChk = false;
					for (int nIdx = 0; nIdx < MBUserInfo.Instance.listCard.Count; nIdx++)
					{
						if (MBUserInfo.Instance.listCard[nIdx].nationCode == l_Land[i].obj_LandData.m_objNation.m_eNation)
							cardCnt++;
					}
				}
				if (cardCnt > 3)
					cardCnt = 3;
				l_Land[i].AddTravelBuff(cardCnt, cardChk, false);
			}
		}
	}

	public void RemoveSelectDotori()
	{
		for (int i = 0; i < l_Land.Count; i++)
		{
			l_Land[i].RemoveTravelBuff();
		}
	}

	public void RemoveCombo(int _idx)
	{
		// Unregisters the land and clears its combo flags. It then removes whichever combo visual
		// is active on it. If neither is active, it tears down a three combo on id - 2 and a pair
		// on id - 1 whose owner, or team in team play, differs from this land's current owner. The
		// land must exist.
		m_dicComboData.Remove(_idx);
		MBLand land = Instance().GetLandById(_idx);
		land.m_nComboIdx = 0;
		land.m_bCombo = false;
		land.m_bThreeCombo = false;

		if (land.m_objCombo != null && land.m_objCombo.activeSelf)
		{
			if (land.m_objCombo != null && land.m_objCombo.activeSelf)
			{
				land.RemoveComboObject();
			}
		}
		else if (land.m_objThreeCombo != null && land.m_objThreeCombo.activeSelf)
		{
			// The object is already known to be non-null and active here, so the three combo is
			// destroyed.
			if ((bool)land.m_objThreeCombo)
			{
				land.DestroyThreeCombo();
			}
		}
		else
		{
			if (!IsEdgeLand(_idx - 2))
			{
				MBLand ComboLand = Instance().GetLandById(_idx - 2);
				if (ComboLand != null && ComboLand.m_bThreeCombo)
				{
					if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
					{
						if (!MBUtil.IsSameTeam(land.e_Owner, ComboLand.e_Owner))
						{
							ComboLand.DestroyThreeCombo();
							ComboLand.m_bThreeCombo = false;
						}
					}
					else
					{
						ComboLand.DestroyThreeCombo();
						ComboLand.m_bThreeCombo = false;
					}
				}
			}

			if (!IsEdgeLand(_idx - 1))
			{
				MBLand ComboLand = Instance().GetLandById(_idx - 1);
				if (ComboLand != null && ComboLand.m_bCombo)
				{
					if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
					{
						if (!MBUtil.IsSameTeam(land.e_Owner, ComboLand.e_Owner))
						{
							ComboLand.RemoveComboObject();
						}
					}
					else
					{
						ComboLand.RemoveComboObject();
					}
				}
			}
		}
	}

	public void UpdateCombo(bool bDirect = false)
	{
		// For each registered land, it first tries a three combo with the next two lands and then
		// a pair with the next land. bDirect creates objects at once without animation, and it
		// also skips the owner checks.
		List<MBLand> listLandIdx = new List<MBLand>();
		bool bThreeCombo = false;

		Dictionary<int, bool>.Enumerator itr = m_dicComboData.GetEnumerator();
		while (itr.MoveNext())
		{
			bThreeCombo = false;
			listLandIdx.Clear();
			int curIdx = itr.Current.Key;
			bool bSound = itr.Current.Value;

			MBLand curLand = Instance().GetLandById(curIdx);
			// Three combo: lands +1 and +2 are not corners and both carry the combo flag.
			// bThreeCombo is set from the flags alone, so the pair step below is skipped even when
			// the owners do not match.
			if (!IsEdgeLand(curIdx + 1) && !IsEdgeLand(curIdx + 2))
			{
				MBLand myLand = Instance().GetLandById(curIdx + 1);
				MBLand nextLand = Instance().GetLandById(curIdx + 2);
				if (myLand != null)
				{
					if (myLand.m_bCombo)
					{
						if (nextLand != null)
						{
							if (nextLand.m_bCombo)
							{
								bThreeCombo = true;

								if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
								{
									if ((MBUtil.IsSameTeam(curLand.e_Owner, myLand.e_Owner) && MBUtil.IsSameTeam(myLand.e_Owner, nextLand.e_Owner)) || bDirect == true)
									{
										// Already marked three-combo lands are skipped. Otherwise
										// any pair objects on the first two lands are removed
										// first, so the triple replaces them.
										if (!curLand.m_bThreeCombo)
										{
											if (curLand.m_objCombo != null)
											{
												curLand.DestroyCombo();
											}

											if (myLand.m_objCombo != null)
											{
												myLand.DestroyCombo();
											}

											curLand.m_bThreeCombo = true;
											listLandIdx.Add(curLand);
											listLandIdx.Add(myLand);
											listLandIdx.Add(nextLand);

											if (bDirect == true)
											{
												curLand.CreateThreepleCombo(bDirect);
											}
											else
											{
												ComboLandEffect(listLandIdx);
											}
										}
									}
								}
								else
								{
									if ((curLand.e_Owner == myLand.e_Owner && myLand.e_Owner == nextLand.e_Owner) || bDirect == true)
									{
										if (!curLand.m_bThreeCombo)
										{
											if (curLand.m_objCombo != null)
											{
												curLand.DestroyCombo();
											}

											if (myLand.m_objCombo != null)
											{
												myLand.DestroyCombo();
											}

											curLand.m_bThreeCombo = true;
											listLandIdx.Add(curLand);
											listLandIdx.Add(myLand);
											listLandIdx.Add(nextLand);

											if (bDirect == true)
											{
												curLand.CreateThreepleCombo(bDirect);
											}
											else
											{
												ComboLandEffect(listLandIdx);
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// Pair: the next land carries the combo flag and shares the owner, or the team in team
			// play.
			if (!bThreeCombo)
			{
				if (!IsEdgeLand(curIdx + 1))
				{
					MBLand myLand = Instance().GetLandById(curIdx + 1);
					if (myLand != null)
					{
						if (myLand.m_bCombo)
						{
							if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
							{
								if (MBUtil.IsSameTeam(curLand.e_Owner, myLand.e_Owner) || bDirect == true)
								{
									// A pair is only drawn when the land before and the land two
									// ahead do not share the owner, since that neighbour would
									// make a longer run. Example: 5 and 6 registered, with 4 and 7
									// held by others, gives a pair drawn on 5.
									MBLand PreLand = Instance().GetLandById(curIdx - 1);
									MBLand NextLand = Instance().GetLandById(curIdx + 2);
									bool isComboAble = true;

									if (PreLand != null)
									{
										if (!IsEdgeLand(curIdx + 1))
										{
											if (MBUtil.IsSameTeam(curLand.e_Owner, PreLand.e_Owner))
											{
												isComboAble = false;
											}
										}
									}
									if (NextLand != null)
									{
										if (!IsEdgeLand(curIdx + 2))
										{
											if (MBUtil.IsSameTeam(curLand.e_Owner, NextLand.e_Owner))
											{
												isComboAble = false;
											}
										}
									}

									if (isComboAble == true)
									{
										// A combo object is made when there is none, when it is
										// inactive, or when it was made for a different owner or
										// team, which is removed first.
										bool bCreate = false;
										if (curLand.m_objCombo == null)
										{
											bCreate = true;
										}
										else if (curLand.m_objCombo.activeInHierarchy == false)
										{
											bCreate = true;
										}
										else if (!MBUtil.IsSameTeam(curLand.e_Owner, curLand.m_comboCreateOrder))
										{
											if (curLand.m_objCombo != null)
											{
												curLand.DestroyCombo();
											}
											bCreate = true;
										}

										if (bCreate && !listLandIdx.Contains(curLand))
										{
											listLandIdx.Add(curLand);
											listLandIdx.Add(myLand);

											Debug.Log4(string.Format("### Combo Create: {0}+{1}", curLand.name, myLand.name));
											curLand.CreateComboObject(bDirect);
										}
									}
								}
							}
							else
							{
								if ((curLand.e_Owner == myLand.e_Owner) || bDirect == true)
								{
									MBLand PreLand = Instance().GetLandById(curIdx - 1);
									MBLand NextLand = Instance().GetLandById(curIdx + 2);
									bool isComboAble = true;

									if (PreLand != null)
									{
										if (!IsEdgeLand(curIdx + 1))
										{
											if (curLand.e_Owner == PreLand.e_Owner)
											{
												isComboAble = false;
											}
										}
									}
									if (NextLand != null)
									{
										if (!IsEdgeLand(curIdx + 2))
										{
											if (curLand.e_Owner == NextLand.e_Owner)
											{
												isComboAble = false;
											}
										}
									}

									if (isComboAble == true)
									{
										if (!listLandIdx.Contains(curLand))
										{
											bool bCreate = false;

											if (curLand.m_objCombo == null)
											{
												bCreate = true;
											}
											else if (curLand.m_objCombo.activeInHierarchy == false)
											{
												bCreate = true;
											}
											else
											{
												if (curLand.e_Owner != curLand.m_comboCreateOrder)
												{
													if (curLand.m_objCombo != null)
													{
														curLand.DestroyCombo();
													}

													bCreate = true;
												}
											}

											if (bCreate)
											{
												listLandIdx.Add(curLand);
												listLandIdx.Add(myLand);

												curLand.CreateComboObject(bDirect);
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	#endregion

	#region Comon

	public bool IsEventLand(int _nLandId)
	{
		// True for corners and for bank, gold key, tax and refund lands. The corner test comes
		// first, so a corner id returns true even with no land loaded; any other id must have a
		// land.
		bool bSelect = false;

		MBLand land = GetLandById(_nLandId);

		if (Instance().IsEdgeLand(_nLandId) || land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK
			|| land.e_LandEventType == MB_LAND_EVENT_TYPE.GOLDKEY || land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT
			|| land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
		{
			bSelect = true;
		}

		return bSelect;
	}

	#endregion

	#region BuffCheck

	public void LandBuffCheck()
	{
		// Finds the local user's in-game card entry. With none, nothing changes. Otherwise every
		// land's buffs are reset, then each buffed building card gives its id to the first land of
		// the card's nation, once per id.
		MBInGameOtherUserCardInfo inGameOtherUser = null;

		for (int i = 0; i < MBUserInfo.Instance.listInGameUserCard.Count; i++)
		{
			if (MBUserInfo.Instance.listInGameUserCard[i].nOrder == (int)MBChessManManager.Instance().e_LocalUserOrder)
			{
				inGameOtherUser = MBUserInfo.Instance.listInGameUserCard[i];
			}
		}

		MB_NATION eNation = MB_NATION.NULL;

		if (inGameOtherUser != null)
		{
			for (int i = 0; i < l_Land.Count; i++)
			{
				l_Land[i].BuffInit();
			}

			for (int i = 0; i < inGameOtherUser.listBdInfo.Count; i++)
			{
				int nCardID = inGameOtherUser.listBdInfo[i].nCardID;
				if (inGameOtherUser.listBdInfo[i].bBuff == true)
				{
					for (int j = 0; j < MBUserInfo.Instance.listCard.Count; j++)
					{
						MBInfoCard card = MBUserInfo.Instance.listCard[j];
						if (card.m_nId == nCardID)
						{
							eNation = card.m_objCard.m_objNation.m_eNation;
							for (int k = 0; k < l_Land.Count; k++)
							{
								if (l_Land[k].obj_LandData.m_objNation.m_eNation == eNation)
								{
									if (l_Land[k].m_listCardBuffId.Contains(nCardID) == false)
									{
										l_Land[k].m_listCardBuffId.Add(nCardID);
										l_Land[k].m_bCardBuff = true;
									}
									Debug.LogRed(string.Format("#Buff Card: {0}", card.m_objCard.StrName));
									// Only the first land of a nation gets the buff, even when the
									// board has more lands of that nation.
									break;
								}
							}
							break;
						}
					}
				}
			}
		}
	}

	#endregion


	#region Util

	public byte PrisonCnt { get { return m_nPrionCnt; } }

	public int RealOlympicCnt { get { return m_nOlymPicRealCnt; } set { m_nOlymPicRealCnt = value; } }

	public void SetOlympicCnt(byte nCnt)
	{
		// Stores the byte as an int in the public field; no clamp or display update here.
		m_nOlypicCnt = nCnt;
	}

	public void SetPrisonCnt(byte nCnt)
	{
		// Clamps to MBConst.PRISONMAXCNT, keeps the value, and shows the digit sprite named from
		// it. In competition play the count and its sign sibling are hidden. m_ImgPrisonCnt must
		// be set first.
		if (nCnt > MBConst.PRISONMAXCNT)
		{
			nCnt = (byte)MBConst.PRISONMAXCNT;
		}
		m_nPrionCnt = nCnt;
		string path = "B16_num_" + m_nPrionCnt;

		if (nCnt >= 0)
		{
			m_ImgPrisonCnt.gameObject.SetActive(true);
			m_ImgPrisonCnt.spriteName = path;
		}
		else
		{
			m_ImgPrisonCnt.gameObject.SetActive(false);
		}
		if (MBGlobal.Instance().IsCompetition)
		{
			UnityEngine.Transform sign = m_ImgPrisonCnt.transform.parent.transform.Find("sign");
			if (sign != null)
				sign.gameObject.SetActive(false);
			m_ImgPrisonCnt.gameObject.SetActive(false);
		}
	}

	public MBLand GetCurrentLand(bool bInit = true)
	{
		// Picks the land by priority. A non-zero clicked land id comes first and is cleared when
		// bInit is set. Then the current chessman's land when the slot id is -1. Otherwise the
		// slot land, whose id is reset to -1 whatever bInit is. With no current chessman, land 1
		// is returned.
		MBLand current = null;

		if (MBGamePlayManager.Instance().GetCurrentChessMan() != null)
		{
			// A clicked id of 0 counts as no click, so land 0 cannot be chosen this way.
			if (MBGamePlayManager.Instance().GetCurrentChessMan().n_ClickLandId != 0)
			{
				int nCurrentId = MBGamePlayManager.Instance().GetCurrentChessMan().n_ClickLandId;
				current = Instance().GetLandById(nCurrentId);
				if (bInit)
				{
					MBGamePlayManager.Instance().GetCurrentChessMan().n_ClickLandId = 0;
				}
			}
			else if (MBGamePlayManager.Instance().m_nSlotLandId == -1)
			{
				current = MBGamePlayManager.Instance().GetCurrentChessMan().GetCurrentLand();
			}
			else
			{
				current = Instance().GetLandById(MBGamePlayManager.Instance().m_nSlotLandId);
				MBGamePlayManager.Instance().m_nSlotLandId = -1;
			}
		}
		else
		{
			current = Instance().GetLandById(1);
		}
		return current;
	}

	#endregion

	public static MBLandManager Instance()
	{
		if (_instance == null)
		{
			_instance = new MBLandManager();
		}
		return _instance;
	}

	public void LandDataListInfoInit()
	{
		// Marks every land data entry as not yet assigned to a land.
		for (int i = 0; i < l_LandData.Count; i++)
		{
			l_LandData[i].bln_AssignedToLand = false;
		}
	}

	public void InitLandListInfo()
	{
		if (l_Land == null)
		{
			l_Land = new List<MBLand>();
		}
		LandDataListInfoInit();
		// Pairs the i-th land with the i-th used id and calls InitData on it, so l_Land is
		// expected to hold exactly the used ids. It then clears passive skills and combo
		// registrations.
		int i;
		int n_Id = 0;
		for (i = 0; i < l_Land.Count; )
		{
			while (!IsUseLand(n_Id))
			{
				n_Id++;
			}

			MBLand landObj = GetLandById(n_Id);

			landObj.InitData();

			n_Id++;
			i++;
		}

		ClearPassiveSkill();

		if (m_dicComboData == null)
		{
			m_dicComboData = new Dictionary<int, bool>();
		}
		else
		{
			m_dicComboData.Clear();
		}
	}

	public void InitLandList()
	{
		// A fresh start empties l_Land. A restart keeps the lands and calls Init on each. The
		// building pool is released either way, so GetBuildingPool builds a new one.
		if (MBGlobal.Instance().ReGameStart == false)
		{
			if (l_Land == null)
			{
				l_Land = new List<MBLand>();
			}
			l_Land.Clear();
		}
		else
		{
			List<MBLand> landList = Instance().GetLandList();
			for (int nIdx = 0; nIdx < landList.Count; nIdx++)
			{
				landList[nIdx].Init();
			}
		}

		if (m_poolBuilding != null)
		{
			m_poolBuilding.Release();
			Debug.LogRed("### LandMarkManager Pool Release.");
		}
		m_poolBuilding = null;
	}

	public int GetLandBlockNumber()
	{
		// Four sides of BOARD_SIZE lands that share their corners: 4n - 4. Example: size 8 gives
		// 28, size 9 gives 32, size 7 gives 24, which matches the slots IsUseLand keeps.
		int n_BlockNumber = (MBConst.BOARD_SIZE * 2) + ((MBConst.BOARD_SIZE - 2) * 2);
		return n_BlockNumber;
	}

	public void InitLandDataList()
	{
		if (l_LandData == null)
		{
			l_LandData = new List<MBLandData>();
		}

		// Removes entries one at a time from the front, then clears the list.
		while (l_LandData.Count > 0)
		{
			MBLandData temp = l_LandData[0];
			if (temp != null)
			{
				l_LandData.Remove(temp);
				temp = null;
			}
		}
		l_LandData.Clear();
	}

	public List<MBLandData> GetLandDataList()
	{
		return l_LandData;
	}

	public void AddLandData(MBLandData obj_LandData)
	{
		// Null entries are ignored.
		if (obj_LandData != null)
		{
			l_LandData.Add(obj_LandData);
		}
	}

	public bool IsUseLand(int n_srcId)
	{
		// The ring has 32 slots, 8 per side, with corners at 0, 8, 16 and 24. Size 8 drops the
		// last slot of each side (7, 15, 23, 31) and size 7 drops the last two. Any other size
		// keeps all 32; ids outside 0–31 are always rejected.
		switch (MBConst.BOARD_SIZE)
		{
		case 7:
			if (n_srcId < 0 || n_srcId == 6 || n_srcId == 7 || n_srcId == 14 || n_srcId == 15 || n_srcId == 22 || n_srcId == 23 || n_srcId == 30 || n_srcId == 31 || n_srcId >= 32)
			{
				return false;
			}
			break;

		case 8:
			if (n_srcId < 0 || n_srcId == 7 || n_srcId == 15 || n_srcId == 23 || n_srcId == 31 || n_srcId >= 32)
			{
				return false;
			}
			break;

		default:
			if (n_srcId < 0 || n_srcId >= 32)
			{
				return false;
			}
			break;
		}

		return true;
	}

	public bool IsEdgeLand(int n_srcId)
	{
		// Corners are always 0, 8, 16 and 24 whatever the board size. Any other value, including
		// -1 or 32, is not a corner.
		switch (n_srcId)
		{
		case 0:
		case 8:
		case 16:
		case 24:
			return true;

		default:
			return false;
		}
	}

	#region Updates

	public void Update()
	{
		// Routes touches to lands, once per frame. Each guard below returns without handling
		// touches, for example outside the game scene, while a roulette or card result shows on
		// the local turn, during popups, chat or travel, or when an auto-played local turn has a
		// gold key active.
		if (MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._013_GAME)
			return;

		if (MBGlobal.Instance().ReGameStart == true)
		{
			if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.RECONNECT_READY)
			{
				return;
			}
		}

		if (MBGamePlayManager.Instance().GetObjCameraGame() == null)
		{
			return;
		}

		if (MBGamePlayManager.Instance().obj_GameDiceButton == null)
		{
			return;
		}

		if (MBPopupManager.Instance().IsLandClickAvailable() == false)
		{
			return;
		}

		if (MBGamePlayManager.Instance().obj_GameDiceButton.IsLandClickAvailable() == false)
		{
			return;
		}

		if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.SHOW_ROULETTE
				|| MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.SHOW_ROULETTE_CARD
				|| MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.CARD_RESULT)
		{
			if (MBGamePlayManager.Instance().IsMyTurn())
				return;
		}

		if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.RESULT)
		{
			return;
		}

		MBInGamePopupUi objLadder = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LADDER_GAME);
		if (objLadder != null)
		{
			Popup_LadderGameWnd objLadderGameWnd = objLadder.GetComponent<Popup_LadderGameWnd>();
			if (objLadderGameWnd.IsOpenPopup())
			{
				return;
			}
		}

		if (MBGamePlayManager.Instance().m_curGoldKey != MB_CURGOLDKEY_TYPE.NULL)
		{
			if (MBGamePlayManager.Instance().GetCurrentChessMan() != null)
			{
				if (MBGamePlayManager.Instance().GetCurrentChessMan().e_Order == MBChessManManager.Instance().e_LocalUserOrder)
				{
					if (MBGamePlayManager.Instance().GetCurrentChessMan().IsAutoPlay)
					{
						return;
					}
				}
				else
				{
					return;
				}
			}
		}

		MBChessMan curChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
		if (curChessMan != null)
		{
			if (curChessMan.e_ChessManState == MB_CHESSMAN_STATE.TRAVEL)
			{
				return;
			}
		}

		if (MBPopupManager.Instance().IsOpenPopupUserInfo)
		{
			return;
		}

		if (MBGamePlayManager.Instance().m_SceneGame.m_chat.IsOpen())
		{
			return;
		}

		MBInGamePopupUi objBlock = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.BLOCK);
		if (objBlock != null)
		{
			if (objBlock.gameObject.activeInHierarchy == true)
			{
				return;
			}
		}

		if (MBChessManManager.Instance().GetLocalUser() != null && MBChessManManager.Instance().GetLocalUser().IsExitRecheckPopup())
		{
			return;
		}

		if (l_Land == null)
		{
			return;
		}

		if (UnityEngine.Input.touchCount > 0)
		{
			int i;
			int j;

			// nErase counts records removed during this frame, so i - nErase finds a touch's
			// record after earlier records have shifted down.
			int nErase = 0;
			for (i = 0; i < UnityEngine.Input.touchCount; i++)
			{
				int curLandIdx = -1;

				// The screen point goes through the board camera and is divided by the main root's
				// X scale, giving the coordinates IsTouched compares against.
				UnityEngine.Vector2 touchPoint = (UnityEngine.Vector2)MBGamePlayManager.Instance().GetObjCameraGame().m_BoardCamera.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Input.GetTouch(i).position.x, UnityEngine.Input.GetTouch(i).position.y));
				touchPoint = touchPoint / MBGamePlayManager.Instance().GetObjCameraGame().m_objMainRoot.transform.localScale.x;

				for (j = 0; j < l_Land.Count; j++)
				{
					if (l_Land[j].IsTouched(touchPoint))
					{
						curLandIdx = j;
						break;
					}
				}

				// A touch that hits no land ends touch handling for the whole frame, not only for
				// that touch.
				if (curLandIdx < 0)
				{
					return;
				}

				switch (UnityEngine.Input.GetTouch(i).phase)
				{
				case UnityEngine.TouchPhase.Began:
					if (curLandIdx >= l_Land.Count)
						return;
					// Began records the land's position in l_Land and passes the phase on.
					l_TouchedLandIdx.Add(curLandIdx);
					l_Land[curLandIdx].Touched(UnityEngine.Input.GetTouch(i).phase);
					continue;

				case UnityEngine.TouchPhase.Moved:
					// A record must exist for this touch. When the finger has moved onto another
					// land, the recorded land gets Canceled and the record is dropped.
					if ((((l_TouchedLandIdx.Count - 1) + nErase) >= i) && (l_TouchedLandIdx[i - nErase] != curLandIdx))
					{
						if (curLandIdx >= l_Land.Count)
							return;

						l_Land[l_TouchedLandIdx[i - nErase]].Touched(UnityEngine.TouchPhase.Canceled);
						if (l_TouchedLandIdx.Count > (i - nErase))
						{
							l_TouchedLandIdx.RemoveAt(i - nErase);
							nErase++;
						}
					}
					continue;

				case UnityEngine.TouchPhase.Ended:
					if ((l_TouchedLandIdx.Count - 1) + nErase >= i)
					{
						if (l_TouchedLandIdx[i - nErase] >= l_Land.Count || curLandIdx >= l_Land.Count)
							return;

						// On release, the land gets Ended only if the finger ends on the land it
						// started on; otherwise that land gets Canceled. The record is then
						// removed.
						if (l_TouchedLandIdx[i - nErase] != curLandIdx)
						{
							l_Land[l_TouchedLandIdx[i - nErase]].Touched(UnityEngine.TouchPhase.Canceled);
						}
						else
						{
							l_Land[curLandIdx].Touched(UnityEngine.TouchPhase.Ended);
						}
						if (l_TouchedLandIdx.Count > i)
						{
							l_TouchedLandIdx.RemoveAt(i);
							nErase++;
						}
					}
					continue;
				}
			}
		}
	}
	#endregion


	#region 기타
	public MB_LAND_TILE GetLandTile(MBLand obj_Land)
	{
		// Team play picks the tile by the owner's team slot. Other play picks ID_2 to ID_5 by the
		// owner's wait position 0–3. ID_1 is used when no chessman is found or the slot is not
		// listed.
		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			MBChessMan chessMan = MBChessManManager.Instance().GetChessManByOrder(obj_Land.e_Owner);

			if (chessMan != null)
			{
				switch (chessMan.e_Team)
				{
				case MB_TEAM.TEAM_A_1:
					return MB_LAND_TILE.ID_2;
				case MB_TEAM.TEAM_A_2:
					return MB_LAND_TILE.ID_6;
				case MB_TEAM.TEAM_B_1:
					return MB_LAND_TILE.ID_3;
				case MB_TEAM.TEAM_B_2:
					return MB_LAND_TILE.ID_7;
				default:
					return MB_LAND_TILE.ID_1;
				}
			}
		}

		else
		{
			MBChessMan chessMan = MBChessManManager.Instance().GetChessManByOrder(obj_Land.e_Owner);
			// In competition play a refund land takes its tile from TaxOrder instead of the owner.
			if(MBGlobal.Instance().IsCompetition)
				if (obj_Land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
					chessMan = MBChessManManager.Instance().GetChessManByOrder(obj_Land.TaxOrder);

			if (chessMan != null)
			{
				switch (MBUtil.GetWaitPosition(chessMan.nUserInfoIndex))
				{
				case 0:
					return MB_LAND_TILE.ID_2;
				case 1:
					return MB_LAND_TILE.ID_3;
				case 2:
					return MB_LAND_TILE.ID_4;
				case 3:
					return MB_LAND_TILE.ID_5;
				default:
					return MB_LAND_TILE.ID_1;
				}
			}
		}
		return MB_LAND_TILE.ID_1;
	}
	#endregion

	#region MBValue
	public class LinkLand
	{
		/// <summary>
		/// One pair of land ids stored by AddLinkLand, in the order given.
		/// </summary>
		public int nLinkLandId1;
		public int nLinkLandId2;
	}
	//스킬UI Save
	public class NationLandSkillData
	{
		/// <summary>
		/// The order the record belongs to; the three nation-skill queries filter on it.
		/// </summary>
		public MB_CHESSMAN m_eOrder;
		public int m_nLandId;
		public int m_nItemId;
		public int m_itemState;
		public int m_nRemainTurn;
	}
	public class NationPassiveSKillUpdate
	{
		/// <summary>
		/// With nItemId, this forms the key that AddPassiveSkill keeps unique.
		/// </summary>
		public int nlandid;
		public int nItemId;
		public int nGrade;
		public int nLevel;
		public int nValue;
		/// <summary>
		/// Compared with the new value in AddPassiveSkill. For items 50014 and 50030 it also
		/// becomes the land's remaining skill turns.
		/// </summary>
		public int nValue2;
		/// <summary>
		/// A value of 1 makes AddPassiveSkill report false, and for items 50014 and 50030 it
		/// removes the board skill.
		/// </summary>
		public int nValue3;
		public int nValue4;
		public int nType;
	}
	//LandInfoEffectValue : 보드판 관련 Effect 데이터 치환.
	public class MBEffectData
	{
		/// <summary>
		/// The land this entry updates in PlayLandInfoEffect.
		/// </summary>
		public int landId;

		public double dMultyple;
		public double dNoMultyPassage;
		public int nComboCnt;
		public int nCarnivalMulty;
		public int nConBuffCnt;
		public int nBurstBuffCnt;
		public int nVisitBuffCnt;
		public int nMissionBuffCnt;              // 스페셜 미션
		public double dPassageGold;
		public int nComboIdx;
		/// <summary>
		/// An owner order cast to MB_CHESSMAN, or 255 for no owner.
		/// </summary>
		public int nLandOwner;
		public int nSPMissionCnt;                // 스페셜 미션 수
		public int nSPMissionMulty;
	}

	#endregion
}
