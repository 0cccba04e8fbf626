/*
 * Places, animates and removes one building sprite on a board land tile. Static helpers create
 * MBBuilding instances from a land event or from info cards. They use either DirectBuilding, which
 * starts visible in COMPLETED, or InitBuilding, which starts hidden in SCALE_DROP; both run
 * CommonInit to parse the type code and load the BuildingResource root. The land then calls Update
 * each frame, which runs the drop-in, the shake-and-fade removal in DOWN, or holds the COMPLETED
 * pose. UpdateOwner cross-fades the sprite after ChangeOwner. ChangeBuildingImg picks the sprite
 * name from type, owner colour, nation and card image type.
 */
using UnityEngine;
  using System.Collections.Generic;
  [System.Serializable]

  public class MBBuilding
{
	/// <summary>
	/// Seconds of wait used both before the SCALE_DROP animation starts and before the DOWN shake
	/// starts.
	/// </summary>
	readonly float BUILDING_START_DELAY_TIME = 0.5f;

	/// <summary>
	/// Length in seconds of each half of the owner cross-fade, so a full owner change takes twice
	/// this, 0.4 seconds.
	/// </summary>
	readonly float BUILDING_OWNER_CHANGE_TIME = 0.2f;

	public BuildingResource m_buildingRoot;

	public MBInfoCard m_infoCard;

	public MBLand obj_Parent;

	public MB_BUILDING_STATE e_State = MB_BUILDING_STATE.NULL;

	public float f_AniTimer;

	public float f_DelayTimer;

	/// <summary>
	/// Target position that Update applies to the root every frame; SetPostion only writes it,
	/// apart from the first placement.
	/// </summary>
	public Vector3 v_LandingDestPos;

	public Vector3 v_CurrentDestPos;

	public bool bln_MakeFinished;

	public float f_BottomOffset;

	public float m_fOwnerChangeTimer;

	/// <summary>
	/// Owner the building should show; m_eOwnerCurrent lags behind it until UpdateOwner finishes
	/// the cross-fade, and the two differing is what starts that fade.
	/// </summary>
	public MB_CHESSMAN m_eOwner;

	public MB_CHESSMAN m_eOwnerCurrent;

	private MB_CARD_GRADE m_eBuildingLV;

	public GameObject m_objSmoke;

	public double m_dValue;

	public int m_nBuildingNationID;

	/// <summary>
	/// Relative depth from SetSortingOrder, kept so that entering COMPLETED can restore it on top
	/// of the land's start depth.
	/// </summary>
	public int m_nBuildingDepth;

	/// <summary>
	/// Parsed type from GetBuildingType; -1, -2 and -3 are the event building types set by
	/// CreateEventBuilding and get their own sprites in ChangeBuildingImg.
	/// </summary>
	public int m_nbuildType = -1;

	public MB_BUILDING_STANDARD e_buildStandard;

	private bool m_bHide;

	public MB_CARD_GRADE e_LV
	{
		get
		{
			return m_eBuildingLV;
		}
	}

	public bool isHideMode
	{
		get
		{
			return m_bHide;
		}
		set
		{
			m_bHide = value;
		}
	}

	public static void Destroy(MBBuilding obj_SrcBuilding)
	{
		// Switching to NULL also clears bln_MakeFinished, and hide mode is reset before the root
		// is hidden and unloaded.
		obj_SrcBuilding.ChangeBuildingState(MB_BUILDING_STATE.NULL);
		obj_SrcBuilding.isHideMode = false;
		obj_SrcBuilding.ShowBuildingRoot(false);
		obj_SrcBuilding.m_buildingRoot.UnloadRoot();
		obj_SrcBuilding = null;
	}

	public static void CreateEventBuilding(MBLand obj_SrcLand)
	{
		var obj_Building = new MBBuilding();
		// Any land event other than the three listed keeps type 0; the building is always made
		// complete at LV_10 with no owner.
		int buildType = 0;
		if (obj_SrcLand.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
		{
			buildType = -1;
		}
		else if (obj_SrcLand.e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT)
		{
			buildType = -3;
		}
		else if (obj_SrcLand.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
		{
			buildType = -2;
		}
		obj_Building.DirectBuilding(obj_SrcLand, MB_CARD_GRADE.LV_10, MB_CHESSMAN.NULL, buildType);
		obj_SrcLand.AddBuildingCard(obj_Building, false);
	}
	
	public static void SimpleRouletteBuilding(MBLand obj_SrcLand, MB_CHESSMAN e_Order)
	{
		// 최초 건물 변경
		if(MBGamePlayManager.Instance().listRouletteResultCard.Count > 0)
		{
			List<MBInfoCard> infoCard = MBGamePlayManager.Instance().listRouletteResultCard;
			
			bool bSound = false;
			// Only the first card's call plays sounds, and CreateMultiBuilding derives that sound
			// count from the total card count.
			for(int i = 0; i < infoCard.Count; ++i)
			{
				if(i == 0)
				{
					bSound = true;
				}
				else
				{
					bSound = false;
				}
				CreateMultiBuilding(obj_SrcLand, infoCard[i], e_Order, infoCard.Count, bSound);
			}

			obj_SrcLand.SortBuilding(false);
		}
		else
		{
			// With no roulette result, an unowned land is opened for buying and an owned land is
			// left as it is.
			if(obj_SrcLand.e_Owner == MB_CHESSMAN.NULL)
				obj_SrcLand.SetOpenLand (MB_LAND_OPEN_TYPE.BUY);
			else
				return;
		}
	}

	public static void CreateMultiBuilding(MBLand obj_SrcLand, MBInfoCard infoCard, MB_CHESSMAN e_Order, int nBuildCnt, bool bSound = true)
	{
		if (infoCard == null)
		{
			Debug.LogError("### BuildCardBuilding - MBInfoCard = NULL");
			return;
		}

		// m_nMultyCount is how many buildings this one card makes; values of zero or less still
		// make one.
		int buildCount = infoCard.m_nMultyCount;
		

		//임시로
		if(buildCount <= 0)
			buildCount = 1;

		// -4 is kept only when the info card has no card data.
		int buildType = -4;
		if(infoCard.GetCard() != null)
		{
			buildType = infoCard.GetCard().m_nBuildingType;
		}

		// On direct login or game restart, exactly one finished building is placed without
		// animation, whatever the multi count is.
		if(MBGlobal.Instance().IsDirectLogin || MBGlobal.Instance().ReGameStart)
		{
			MBBuilding obj_Building = new MBBuilding();
			obj_Building.SetInfoCard(infoCard);
			obj_Building.DirectBuilding(obj_SrcLand, infoCard.grade, e_Order, buildType);
			obj_SrcLand.AddBuildingCard(obj_Building, true);
		}
		else
		{
			List<MBBuilding> buildingList = new List<MBBuilding>();
			for(int i = 0; i < buildCount; ++i)
			{
				MBBuilding obj_Building = new MBBuilding();
				obj_Building.SetInfoCard(infoCard);
				obj_Building.InitBuilding(obj_SrcLand, infoCard.grade, e_Order, buildType);
				// The card is added to the land's card list once per building made, so a count of
				// 3 adds it three times.
				obj_SrcLand.AddCardList(infoCard);
				buildingList.Add(obj_Building);
			}

			obj_SrcLand.AddBuildingCards(buildingList);

			// Sound count is capped at 3. For example, 2 result cards with a multi count of 2 give
			// 4, capped to 3 shots at 0, 0.3 and 0.6 seconds.
			int nSoundCnt = nBuildCnt * buildCount > 3 ? 3 : nBuildCnt*buildCount;
			if(bSound)
			{
				for(int i = 0; i < nSoundCnt; ++i)
				{
					MBGlobal.Instance().DelayFunc(0.3f*i,()=>
					{
						PlayBuildingSound();

					});
				}
			}
		}

		obj_SrcLand.UINameStringUpdate ();
	}

	static void PlayBuildingSound()
	{
		MBSoundManager.Instance().PlayOneShot ("make_building",1);
	}

	//건물 사이즈 및 타입값으로 비교해준다.
	public static int GetBuildingType(int buildingTypeValue)
	{
		string typeValueStr = buildingTypeValue.ToString();
		string tempBuildingTypeStr = string.Empty;
		if(typeValueStr.Length <= 2)
		{
			return buildingTypeValue;
		}
		else
		{
			tempBuildingTypeStr = typeValueStr.Substring(2);
			return System.Convert.ToInt32(tempBuildingTypeStr);
		}
	}

	public static MB_BUILDING_STANDARD GetBuildingSize(int buildingTypeValue)
	{
		// Reads the first two digits of the same code, so 33105 gives "33" and ST_3X3. Any unknown
		// prefix, such as "45", falls back to ST_2X2, like a code of two characters or fewer.
		string typeValueStr = buildingTypeValue.ToString();
		string tempBuildingTypeStr = string.Empty;
		if(typeValueStr.Length <= 2) //사이즈 값이 없으면, 디폴트 2x2 사이즈를 리턴함
		{
			return MB_BUILDING_STANDARD.ST_2X2;
		}
		else
		{
			tempBuildingTypeStr = typeValueStr.Substring(0, 2);

			if (tempBuildingTypeStr.CompareTo("22") == 0)
			{
				return MB_BUILDING_STANDARD.ST_2X2;
			}
			else if (tempBuildingTypeStr.CompareTo("33") == 0)
			{
				return MB_BUILDING_STANDARD.ST_3X3;
			}
			else if (tempBuildingTypeStr.CompareTo("36") == 0)
			{
				return MB_BUILDING_STANDARD.ST_3X6;
			}
			else if (tempBuildingTypeStr.CompareTo("63") == 0)
			{
				return MB_BUILDING_STANDARD.ST_6X3;
			}
			else if (tempBuildingTypeStr.CompareTo("66") == 0)
			{
				return MB_BUILDING_STANDARD.ST_6X6;
			}
			else
			{
				return MB_BUILDING_STANDARD.ST_2X2;
			}
		}
	}

	public void InitBuilding(MBLand obj_SrcLand, MB_CARD_GRADE emGrade, MB_CHESSMAN e_Order, int n_buildType)
	{
		// Leaves the root hidden and unfinished so that Update's SCALE_DROP branch can show it and
		// play the drop-in.
		CommonInit(obj_SrcLand, emGrade, e_Order, n_buildType);
		CommonDirectInit(false, MB_BUILDING_STATE.SCALE_DROP);
	}

	public void DirectBuilding(MBLand obj_SrcLand, MB_CARD_GRADE emGrade, MB_CHESSMAN e_Order, int n_buildType)
	{
		CommonInit(obj_SrcLand, emGrade, e_Order, n_buildType);
		// Zeroes the building's local height so the finished sprite sits on the land;
		// f_BottomOffset is read only after this in CommonDirectInit.
		m_buildingRoot.SetBuildingPosition(new Vector3(m_buildingRoot.GetBuildingPosition().x, 0, m_buildingRoot.GetBuildingPosition().z));
		CommonDirectInit(true, MB_BUILDING_STATE.COMPLETED);
	}

	public void SetInfoCard(MBInfoCard infoCard)
	{
		if(infoCard != null)
			m_infoCard = infoCard;

		if(m_infoCard != null && m_infoCard.GetCard() != null)
			m_nBuildingNationID = (int)m_infoCard.GetCard().m_objNation.m_eNation;
	}
	
	void CommonInit(MBLand obj_SrcLand, MB_CARD_GRADE emGrade, MB_CHESSMAN e_Order, int n_buildType)
	{

		//빌딩 테이블(어떤 건물인지) 2x2 or 2x6 or
		int nE_Order = (int)e_Order;
		// An owner value of 255 is treated as no owner, the same way ChangeBuildingImg does.
		if(nE_Order == 255)
			e_Order = MB_CHESSMAN.NULL;

		m_nbuildType = GetBuildingType(n_buildType);
		e_buildStandard = GetBuildingSize(n_buildType);

		obj_Parent = obj_SrcLand;
		m_eOwner = e_Order;
		m_eOwnerCurrent = e_Order;
		m_fOwnerChangeTimer = 0;
		m_eBuildingLV = emGrade;

		if (m_buildingRoot == null)
		{
			m_buildingRoot = new BuildingResource();
		}
		// The root is reused if one already exists, and loaded again for this land either way.
		m_buildingRoot.LoadRoot(obj_SrcLand, true);

		ShowBuildingRoot(true);

		f_AniTimer = 0;
		f_DelayTimer = 0;

		// ShowBuildingRoot resets the root scale to one each time it is called, so this scale
		// holds only until the next call.
		m_buildingRoot.SetScale(new Vector3(1.2f, 1.2f, 1f));
	}

	void CommonDirectInit(bool direct, MB_BUILDING_STATE state)
	{
		ShowBuildingRoot(direct);

		f_BottomOffset = m_buildingRoot.GetBuildingPosition().y;
		bln_MakeFinished = direct;
		// The state is set before ChangeBuildingImg, and ChangeBuildingState does nothing when the
		// state is unchanged, so timers are not reset for a repeat state.
		ChangeBuildingState(state);

		MBGamePlayManager.Instance().IsCreateBuilding = true;
		ChangeBuildingImg();
	}

	public void SetSortingOrder(int n_Src, int index)
	{
		if(obj_Parent == null)
		{
			Debug.LogError("# SetSortingOrder: Not Found MBLand.");
		}

		m_nBuildingDepth = n_Src;
		// Depth is the land's building start depth plus n_Src, so buildings are layered inside
		// their land's band.
		m_buildingRoot.SetBuildingDepth(n_Src + obj_Parent.GetStartDepthToBuilding());
		// Each index moves the root 0.001 toward the camera from the land's z; for example, index
		// 3 sits at land z minus 0.003.
		m_buildingRoot.SetPosition(new Vector3(m_buildingRoot.GetPosition().x, m_buildingRoot.GetPosition().y, MBLandManager.Instance().GetLandPosZ(obj_Parent.n_Id) - index * 0.001f));


		

		// The local building offset is placed again to match the current state, because sorting
		// can run while an animation is in progress.
		switch (e_State)
		{
		case MB_BUILDING_STATE.SCALE_DROP:
			m_buildingRoot.SetBuildingPosition(new Vector3(0, m_buildingRoot.GetBuildingPosition().y, 2));
			break;
		case MB_BUILDING_STATE.DOWN:
			m_buildingRoot.SetBuildingPosition(new Vector3(0, 0, 2));
			break;
		case MB_BUILDING_STATE.COMPLETED:
			m_buildingRoot.SetBuildingScale(new Vector3(1,1,1));
			m_buildingRoot.SetBuildingPosition(new Vector3(0, 0, 2));
			break;
		default:
			break;
		}
	}

	public void SetColor(Color color_Src)
	{
		if (m_buildingRoot.objBuilding != null)
		{
			MBWidgetUtil.SetColor(m_buildingRoot.objBuilding.gameObject, color_Src);
		}
	}

	public void SetPostion(Vector3 v_Src)
	{
		// Only the first call, while the current target x and y are both zero, moves the root at
		// once; later calls just update the target, which Update applies.
		if (v_CurrentDestPos.x == 0 && v_CurrentDestPos.y == 0)
		{
			v_CurrentDestPos = v_Src;
			m_buildingRoot.SetPosition(v_Src);
		}

		v_LandingDestPos = v_Src;
	}

	public void ShowBuildingRoot(bool bShow)
	{
		if (m_buildingRoot != null)
		{
			// Every call resets the root scale to one, whether showing or hiding.
			m_buildingRoot.SetScale(Vector3.one);
			if (m_buildingRoot.objRoot != null)
			{
				m_buildingRoot.objRoot.SetActive(bShow);
			}
		}
	}

	public void ChangeOwner(MB_CHESSMAN e_NewOwner)
	{
		// Setting the same owner or NULL never starts a fade.
		if (m_eOwner == e_NewOwner || e_NewOwner == MB_CHESSMAN.NULL)
		{
			return;
		}

		// 규칙: 건물 네이션 == 랜드 네이션 || 건물 네이션 == 0 일경우 변경가능
		if (m_nBuildingNationID != (int)obj_Parent.obj_LandData.m_objNation.m_eNation && m_nBuildingNationID != 0)
		{
			return;
		}

		m_eOwner = e_NewOwner;
		// A positive timer is what lets UpdateOwner start; starting at this frame's deltaTime puts
		// it just above zero.
		m_fOwnerChangeTimer = Time.deltaTime;
	}

	public bool IsBuildingMake()
	{
		// Any state other than COMPLETED, including NULL, counts as still being built.
		if (e_State == MB_BUILDING_STATE.COMPLETED)
		{
			return false;
		}

		return true;
	}

	public void ChangeBuildingState(MB_BUILDING_STATE e_SrcState)
	{
		if (e_State == e_SrcState)
		{
			return;
		}

		e_State = e_SrcState;
		// Timers restart on every real state change, so each state's delay and animation begin
		// from zero.
		f_AniTimer = 0;
		f_DelayTimer = 0;

		switch (e_State)
		{
		case MB_BUILDING_STATE.SCALE_DROP:
			m_buildingRoot.SetBuildingDepth(obj_Parent.GetStartDepthToBuilding());
			break;
		case MB_BUILDING_STATE.DOWN:
			// Entering DOWN spawns the explosion effect once; Update then keeps the building
			// grounded during the delay.
			AddSmokePrefab ();
			m_buildingRoot.SetBuildingPosition(new Vector3(0, 0, 2));
			break;
		case MB_BUILDING_STATE.COMPLETED:
			if (obj_Parent == null)
			{
				Debug.LogError("# SetSortingOrder: Not Found MBLand.");
			}

			m_buildingRoot.SetBuildingDepth(m_nBuildingDepth + obj_Parent.GetStartDepthToBuilding());
			break;
		case MB_BUILDING_STATE.NULL:
			bln_MakeFinished = false;
			break;
		}
	}

	/// <summary>
	/// Returns true only while the SCALE_DROP start delay is running and false in every other case;
	/// a building in NULL does nothing but the owner fade.
	/// </summary>
	public bool Update()
	{
		float SPEED = 2f;
		float OFFSET = 0.08f;

		// Owner 변경 처리
		UpdateOwner();
		if (e_State == MB_BUILDING_STATE.SCALE_DROP)
		{
			// The first frame sets up the drop: root at the landing spot, building lifted and
			// shrunk to 0.2, smoke hidden, then the create animation starts. Adding deltaTime
			// stops this setup from running again.
			if (f_DelayTimer <= 0)
			{
				ShowBuildingRoot(true);

				if (m_objSmoke != null)
				{
					m_objSmoke.SetActive(false);
				}
				// 건물을 짓게 되면 기존 원점이 랜드기준의 중앙으로 변경되기때문에 IF문 사용을 제거하였음.
				m_buildingRoot.SetPosition(new Vector3(v_LandingDestPos.x, v_LandingDestPos.y, m_buildingRoot.GetPosition().z));
				m_buildingRoot.SetBuildingPosition(new Vector3(0, 155, m_buildingRoot.GetBuildingPosition().z));
				m_buildingRoot.SetBuildingScale(new Vector3(0.2f, 0.2f, 1));
				m_buildingRoot.AnimCreateBuilding();

				f_DelayTimer += Time.deltaTime;
			}

			if (f_DelayTimer < BUILDING_START_DELAY_TIME)
			{
				f_DelayTimer += Time.deltaTime;
				return true;
			}

			// The animation ends once f_AniTimer reaches BUILDING_SIN_VALUE_MAX plus OFFSET, with
			// a small tolerance for float error; at SPEED 2 the timer grows by 2 for each second.
			if (f_AniTimer >= MBConst.BUILDING_SIN_VALUE_MAX + OFFSET - 0.0001f || f_AniTimer < 0)
			{
				if (m_objSmoke != null)
				{
					m_objSmoke.SetActive(true);
				}

				if (bln_MakeFinished == false)
				{
					bln_MakeFinished = true;

					m_buildingRoot.SetPosition(new Vector3(v_LandingDestPos.x, v_LandingDestPos.y, m_buildingRoot.GetPosition().z));
				}

				// In hide mode the root is hidden and unloaded; otherwise a root that is gone is
				// loaded again and shown.
				ShowBuildingRoot(!isHideMode);

				if (isHideMode)
				{
					ChangeBuildingState(MB_BUILDING_STATE.NULL);
					m_buildingRoot.UnloadRoot();
				}
				else if (m_buildingRoot.objRoot == null)
				{
					m_buildingRoot.LoadRoot(obj_Parent, true);
					ShowBuildingRoot(true);
					m_buildingRoot.SetScale(new Vector3(1.2f, 1.2f, 1f));
				}
				else
				{
					// do nothing
				}

				//맵 아래서 위로 들어오는 씬 변경하면서 생긴 문제
				//맵이 위로 올라가면서 모든 랜드의 그리기 순서가 변경되고
				//해당 랜드에 생성되는 건물의 Draw Call 순서가 정상유지되지 않고 원본 순서가 아닌 마지막 랜드의 그리기 순서를 따르는 문제가 생김(가장 윗쪽 랜드의 건물까지 가려지는 현상이 발생함) 즉, position.z 의 값을 갱신하지 않는 문제가 있었음
				// 가장 마지막 보드 위치 맡게됨, 초기화 단계에서 네이션 카드를 쓸 경우 보드 위치 설정 후 초기화 후 카드가 사용
				m_buildingRoot.SetPosition(new Vector3(v_LandingDestPos.x, v_LandingDestPos.y, m_buildingRoot.GetBuildingPosition().z));
				m_buildingRoot.SetBuildingPosition(new Vector3(0, 0, m_buildingRoot.GetBuildingPosition().z));

				// The local offset is grounded before entering COMPLETED, which restores the
				// stored sorting depth.
				ChangeBuildingState(MB_BUILDING_STATE.COMPLETED);
				return false;
			}

			f_AniTimer = Mathf.Min(f_AniTimer, MBConst.BUILDING_SIN_VALUE_MAX + OFFSET);
			f_AniTimer += Time.deltaTime * SPEED;
		}
		else if (e_State == MB_BUILDING_STATE.DOWN)
		{
			if (f_DelayTimer < BUILDING_START_DELAY_TIME)
			{
				f_DelayTimer += Time.deltaTime;

				// During the DOWN delay the building stays grounded and the smoke follows its
				// local position.
				m_buildingRoot.SetBuildingPosition(new Vector3(0, 0, 2));

				if (m_objSmoke != null)
				{
					m_objSmoke.transform.localPosition = m_buildingRoot.GetBuildingPosition();
					m_objSmoke.SetActive(true);
				}

				return false;
			}

			float fADD_TIME = 0.8f;
			OFFSET = 0.08f;

			// After the 0.5 second delay the shake runs 0.8 seconds, and then the land removes
			// this building.
			if (f_AniTimer >= fADD_TIME - 0.0001f || f_AniTimer < 0)
			{
				obj_Parent.RemoveCardBuilding(this);

				return false;
			}


			f_AniTimer += Time.deltaTime;
			f_AniTimer = Mathf.Min(f_AniTimer, fADD_TIME);

			if(f_AniTimer <= fADD_TIME - OFFSET)
			{

				// A fast sine jitter on x, with a phase shifted by grade, so buildings of
				// different levels shake out of step.
				float f_World = 0.02f * Mathf.Sin(MBConst.PI * (Time.time * 32 + 0.5f * ((int)e_LV - 1)));
				m_buildingRoot.SetPosition(new Vector3(v_LandingDestPos.x + f_World * MBConst.TEMP_NGUI_POS, v_LandingDestPos.y, m_buildingRoot.GetPosition().z));
			}
			else
			{
				float f_World = 0.02f * Mathf.Sin(MBConst.PI * (Time.time * 32 + 0.5f * ((int)e_LV - 1)));
				m_buildingRoot.SetPosition(new Vector3(v_LandingDestPos.x + f_World * MBConst.TEMP_NGUI_POS, v_LandingDestPos.y, m_buildingRoot.GetPosition().z));

				if (m_buildingRoot.objBuilding != null)
				{
					Color tempColor = MBWidgetUtil.GetColor(m_buildingRoot.objBuilding.gameObject);
					// Alpha fades over the last OFFSET seconds; for example, f_AniTimer 0.76 gives
					// (0.8 - 0.76) / 0.08 = 0.5.
					SetColor(new Color(tempColor.r, tempColor.g, tempColor.b, (fADD_TIME - f_AniTimer) / OFFSET));
				}
			}
		}
		else if (e_State == MB_BUILDING_STATE.COMPLETED)
		{
			// COMPLETED fixes the root to the landing target every frame, so later SetPostion
			// calls take effect at once.
			v_CurrentDestPos = v_LandingDestPos;
			m_buildingRoot.SetPosition(new Vector3(v_LandingDestPos.x, v_LandingDestPos.y, m_buildingRoot.GetPosition().z));
			m_buildingRoot.AnimEnd();

			// 기본 은행건물만 투명도 조정을 함
			if (m_nbuildType == -1)
			{
				if (m_buildingRoot.objBuilding != null)
				{
					Color tempColor = MBWidgetUtil.GetColor(m_buildingRoot.objBuilding.gameObject); 
					SetColor(new Color(tempColor.r, tempColor.g, tempColor.b, 1));
				}
			}
			return false;
		}
		else
		{

		}
		
		return false;
	}

	//행위 소유권
	void UpdateOwner()
	{
		if (m_eOwner == m_eOwnerCurrent)
		{
			return;
		}

		if (m_fOwnerChangeTimer <= 0)
		{
			return;
		}

		// Phase one, up to 0.2 seconds, fades the old sprite out: at 0.1 alpha is (0.2 - 0.1) /
		// 0.2 = 0.5. Phase two, up to 0.4, swaps the image each frame and fades it in. After that
		// the new owner is committed.
		m_fOwnerChangeTimer += Time.deltaTime;
		if (m_fOwnerChangeTimer < BUILDING_OWNER_CHANGE_TIME)
		{
			if (m_buildingRoot.objBuilding != null)
			{
				MBWidgetUtil.SetAlpha(m_buildingRoot.objBuilding.gameObject, (BUILDING_OWNER_CHANGE_TIME - m_fOwnerChangeTimer) / BUILDING_OWNER_CHANGE_TIME);
			}
		}
		else if (m_fOwnerChangeTimer < BUILDING_OWNER_CHANGE_TIME * 2)
		{
			ChangeBuildingImg();
			// 이펙트
			if (m_buildingRoot.objBuilding != null)
			{
				MBWidgetUtil.SetAlpha(m_buildingRoot.objBuilding.gameObject, (m_fOwnerChangeTimer - BUILDING_OWNER_CHANGE_TIME) / BUILDING_OWNER_CHANGE_TIME);
			}
		}
		else
		{
			ChangeBuildingImg();

			m_eOwnerCurrent = m_eOwner;
			m_fOwnerChangeTimer = 0;

			if (m_buildingRoot.objBuilding != null)
			{
				MBWidgetUtil.SetAlpha(m_buildingRoot.objBuilding.gameObject, 1);
			}
		}
	}

	public void ChangeBuildingImg()
	{
		// 건물 소유권
		if((int)m_eOwner == 255)
			m_eOwner = MB_CHESSMAN.NULL;

		// The owner's colour number feeds the bank and colour-using sprite names.
		int nChessmanColorNumber = MBUtil.GetBuildingImageNumFromChessman(MBChessManManager.Instance().GetChessManByOrder(m_eOwner));
		
		string imageSelector = string.Empty;
		bool bColorNoUsed = false;

		// 이미지 교체
		if (m_infoCard != null && m_infoCard.GetCard() != null && m_infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)
		{
			bColorNoUsed = true;
		}

		if (m_nbuildType == -1)
		{			
			// Pads to three digits, so colour number 2 gives "bank_002".
			imageSelector = string.Format("bank_{0:000}", nChessmanColorNumber);		
		}
		else if (m_nbuildType == -3)
		{			
			imageSelector = "tile_num_line_1_tex";
		}
		else if (m_nbuildType == -2)
		{			
			imageSelector =  "tile_strongbox_2";
		}
		else if (m_infoCard != null && m_infoCard.GetCard() != null && m_infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorUse)
		{
			imageSelector =   string.Format("card_buiding_line_{0}_{1}", m_nbuildType, nChessmanColorNumber);
		}
		else
		{
			imageSelector =  string.Format("card_buiding_line_{0}", m_nbuildType);
		}


		// Greying replaces the last character with "grey": for colour 3, "card_buiding_line_0_3"
		// becomes "card_buiding_line_0_grey". Type 0 greys only when there is no owner, and types
		// -3 and -2 are never greyed.
		if (m_nbuildType == 0)
		{
			if (m_eOwner == MB_CHESSMAN.NULL)
			{				
				string temp = imageSelector.Remove(imageSelector.Length - 1, 1);
				imageSelector = temp + "grey";
			}
		}
		else if (m_nbuildType == -3 || m_nbuildType == -2)
		{
			//처리 안함
		}
		else
		{
			// Other types grey when unowned or when the card nation is set and differs from the
			// land's; sprites of colorNotUse cards get "_grey" added instead of losing a
			// character.
			if ((m_nBuildingNationID != 0 && m_nBuildingNationID != (int)obj_Parent.obj_LandData.m_objNation.m_eNation) || m_eOwner == MB_CHESSMAN.NULL)
			{
				// particular 인경우 archive_grey 이미지가 없음
				if (!bColorNoUsed)
				{					
					string temp = imageSelector.Remove(imageSelector.Length - 1, 1);
					imageSelector = temp + "grey";
				}
				else
				{
					imageSelector += "_grey";
				}
				
			}
		}

		// 이미지 셋팅
		m_buildingRoot.SetAtlas(obj_Parent, imageSelector);


		// 스프라이트인 빌딩의 크기를 이미지에 맞게 설정이 되도록 해줘야 함.
		if (m_buildingRoot.objBuilding != null)
		{
			// The sprite is first snapped to its image size; the two tile event types then get
			// fixed sizes instead.
			MBWidgetUtil.SetDimensionSizeSnap(m_buildingRoot.objBuilding.gameObject);
		}

		// 특정 이미지에 대한 빌딩 사이즈 셋팅
		if (m_nbuildType == -3)
		{
		    //칸 영역 사이즈 
			if (m_buildingRoot.objBuilding != null)
			{
				MBWidgetUtil.SetDimensionSize(m_buildingRoot.objBuilding.gameObject, 85, 75);
			}
		}
		else if (m_nbuildType == -2)
		{
		    //칸 영역 사이즈 
			if (m_buildingRoot.objBuilding != null)
			{
				MBWidgetUtil.SetDimensionSize(m_buildingRoot.objBuilding.gameObject, 96, 99);
			}
		}

		// 빌딩 방향 셋팅
		if (obj_Parent != null && m_buildingRoot.objBuilding != null)
		{
			// 랜드 방향에 따라 좌우 반전
			switch (obj_Parent.emLandDirection)
			{
			// Buildings on LINE_LEFT lands are mirrored horizontally, and those on LINE_RIGHT are
			// not mirrored.
			case MB_LAND_DIRECTION.LINE_LEFT:
				m_buildingRoot.objBuilding.flip = UIBasicSprite.Flip.Horizontally;
				break;
			case MB_LAND_DIRECTION.LINE_RIGHT:
				m_buildingRoot.objBuilding.flip = UIBasicSprite.Flip.Nothing;
				break;
			}
		}
	}

	float GetBuildingResizeScale()
	{
		float result = 1;
		// Only a board size of 9 enlarges, to 1.14; every other size gives 1.
		switch (MBConst.BOARD_SIZE)
		{
		case 7:
			result = 1f;
			break;
		case 8:
			result = 1f;
			break;
		case 9:
			result = 1.14f;
			break;
		default:
			result = 1f;
			break;
		}

		return result;
	}

	void AddSmokePrefab()
	{

		// The effect is parented to the land's ObjBoardOver and destroyed after 2 seconds; lands
		// on LINE_2 and LINE_4 shift it 58 units left.
		GameObject DestoryEffect = MBUtil.LoadPrefabOrigTransform(MBResConst.effects_common + "/Building_bomb", obj_Parent.ObjBoardOver, true, 1);
		DestoryEffect.transform.localPosition = Vector3.zero;

		if(obj_Parent.emLandLine == MB_LAND_LINE.LINE_2 || obj_Parent.emLandLine == MB_LAND_LINE.LINE_4)
		{
			DestoryEffect.transform.localPosition = new Vector3(-58,0,0);
		}

		MBGlobal.Instance ().DelayFunc (2f, () => {
			MBUtil.DestroyObject(DestoryEffect);
		});	
	}
}
