/*
 * Runs the skill management scene, a three-tab screen built around one shared inventory grid of
 * owned skills. In the skill tab a skill can be equipped to or removed from a selected nation's
 * first open slot; the level-up tab upgrades a skill with one material, and the merge tab combines
 * two same-grade skills. Every inventory change goes through RefreshInventoryElement, which
 * rebuilds m_listInventoryData from the stored skills, filters it for the current eInvenState and
 * resizes the grid; the grid's element callback then draws each row and its marks from the tab's
 * selected slots. Server actions share m_errorRetCode and the isReqLevelUp and isReqMerge flags,
 * which block tab changes, back navigation and more clicks until the response and its delayed
 * follow-up finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Scene300SkillManage : MBSceneUIState
{
	/// <summary>
	/// The tab index that m_tab carries is cast to and from this enum in SetTab and OnClickedTab,
	/// so the member order must match the order of the tab buttons.
	/// </summary>
	public enum eTab
	{
		eSkill,   // 소유한 스킬 보기
		eLevelUp, // 스킬 강화
		eMerge,   // 스킬 합성
	}

	/// <summary>
	/// RefreshInventoryElement applies this filter only in the view states and ignores it in the
	/// level-up and merge step states. OnClickedSortingEquip sets it from the strings "1" and "2";
	/// any other string means all.
	/// </summary>
	public enum eSortingEquip
	{
		eAllView,
		eEquip,   // 장착만 보기
		eRelease, // 미장착만 보기
	}

	/// <summary>
	/// Decides which stored skills the inventory grid shows. Handlers that only re-sort or
	/// re-filter pass m_eInvenState back in, so the current step's filter is kept.
	/// </summary>
	public enum eInvenState
	{
		eAllView,        // 전체 목록 보기
		eLevelUpView,    // 강화 탭 기본
		eLevelUpStep1,   // 강화 탭 기본 아이템 선택
		eLevelUpStep2,   // 강화 탭 재료 아이템 선택
		eMergeView,      // 등급합성 탭 기본
		eMergeStep1,     // 등급합성 탭 기본 아이템 선택
		eMergeStep2,     // 등급합성 탭 재료 아이템 선택
		eSuperLevelUpStep1,     // 캡스특수강화 탭 기본 아이템 선택
		eSuperLevelUpStep2,     // 캡스특수강화 탭 재료 아이템 선택
	}

	/// <summary>
	/// Depths handed to SetWidgetDepth for icons that get click events in each area; the nation
	/// detail icon uses one less than the others.
	/// </summary>
	public const int LEVELUP_STEP1_SKILLICON_CLICK_DEPTH = 50;
	public const int LEVELUP_STEP2_SKILLICON_CLICK_DEPTH = 50;
	public const int INVENTORY_SKILLICON_CLICK_DEPTH = 50;
	public const int MERGE_STEP1_SKILLICON_CLICK_DEPTH = 50;
	public const int MERGE_STEP2_SKILLICON_CLICK_DEPTH = 50;
	public const int NATION_DETAIL_SKILLICON_CLICK_DEPTH = 49;

	/// <summary>
	/// Set in Awake to the live scene object so other code can reach the scene through the class;
	/// nothing here clears it.
	/// </summary>
	public static Scene300SkillManage m_scene300Skill = null;

	[HeaderAttribute("[Scene300SkillManage]")]
	public GameObject m_root;
	public Scene300SkillManage.eTab m_eTab;
	[SerializeField] private GameObject m_helpTooltip;

	public MBUiTab m_tab;
	public MBUiTab m_tabSorting;
	public GameObject m_objTabNationSkill;
	public GameObject m_objTabLevelUp;
	public GameObject m_objTabMerge;
	public UIScrollView m_scrollViewInventory;
	public MBGridOptimized m_gridInventory;
	public UIAnchor m_objInventory;
	public UIButton m_btnSkillShop;
	public GameObject m_objCollection;
	public GameObject m_btnSaleSkill;
	public GameObject m_btnOffSaleSkill;

	public UIToggle m_toggleSortingEquip;
	public UILabel m_lbSortingEquipButton;
	public UIToggle[] m_toggleSkillActiveInfo;
	public GameObject m_goSortingEquipOffButton;
	public UIToggle m_toggleSortingGrade;
	public UIButton m_btnSortingGradeNeutral;
	/// <summary>
	/// Nation code requested by code entering the scene. OnStart selects that nation only when the
	/// value lies between 1 and 43, then resets it to the NULL nation so it is used once.
	/// </summary>
	[HideInInspector] public static int SELECT_NATION_CALL = 0;

	/// <summary>
	/// State of the last inventory refresh. Sort and filter handlers refresh with it, so a sort
	/// done mid-step keeps that step's filter.
	/// </summary>
	private eInvenState m_eInvenState;
	private eSortingEquip m_eSortingEquip;
	/// <summary>
	/// Working list behind the inventory grid. It is rebuilt on every RefreshInventoryElement and
	/// read by index in UpdateNationSkillInventoryScrollElement, so grid row i always shows entry
	/// i.
	/// </summary>
	private List<FMNationSkillServerData> m_listInventoryData = new List<FMNationSkillServerData>();
	/// <summary>
	/// Set by SettingAddNewSkill. When true, OnStart shows the acquisition-time descending order
	/// instead of running the grade sort tab.
	/// </summary>
	[HideInInspector] public static bool ADD_NEW_SKILLS = false;
	/// <summary>
	/// One flag per sort tab (time, level, grade). True means the next click on that tab sorts
	/// ascending and flips the flag to false, so repeated clicks alternate the order.
	/// </summary>
	private bool[] m_arrSorting = new bool[] { true, true, true };

	[HeaderAttribute("[[0]스킬]")]
	public GameObject m_goLeftBg;
	public UIScrollView m_scrollViewNation;
	public MBGridOptimized m_gridNation;
	public UIScrollView m_scrollNationDetail;
	public MBGridOptimized m_gridNationDetail;
	public FMNationSelectButton m_btnNationSelectDefault;
	public FMNationSelectButton m_btnNationSelect;
	public GameObject m_goNoneSelectNtf;

	public UILabel m_lbInvenCount;
	public List<UISprite> m_listSprSortArrow;

	public GameObject m_goGuide01;
	public GameObject m_goGuide02;

	public UIWidget m_wgNationGridBasic;

	/// <summary>
	/// Nation whose slot the skill tab works on; MB_NATION.NULL means none. With no nation, a skill
	/// click opens the info popup instead of the preview, and equip and release both refuse.
	/// </summary>
	private MB_NATION m_eSelectNation;
	/// <summary>
	/// Holds a SkillViewState value as an int; OnCLickedNationsView reads it to pick which left
	/// panel to show next.
	/// </summary>
	private int m_nSkillTabViewState;

	[HeaderAttribute("[[0-1]미리보기]")]
	public GameObject m_goPreview;
	public UILabel m_lbPreviewSkillName;
	public UILabel m_lbPreviewSkillText;
	public UILabel m_lbPreviewMaxNone;
	public UILabel m_lbPreviewMaxTitle;
	public UILabel m_lbPreviewMaxText;
	public GameObject m_goPreviewMaxTitle;
	public UIButton m_btnPreviewLevelUp;
	public UIButton m_btnPreviewMerge;
	public GameObject m_goPreviewCountryEmpty;
	public GameObject m_goPreviewCountry;
	public UISprite m_sprPreviewFlag;
	public UILabel m_lbPreviewNationName;
	public FMShopSkillListItem m_previewSkillIcon;

	[HeaderAttribute("[1]강화")]
	public FMShopSkillListItem[] m_listLevelUpInfoSkill;
	public MBBuyButton m_btnLevelUp;
	public MBBuyButton m_btnLevelUpOff;
	public UILabel m_lbStep1Default;
	public UILabel m_lbStep1Name;
	public UILabel m_lbStep1Text;
	public UILabel m_lbStep2Default;
	public GameObject m_goStep2Select;
	public UILabel m_lbStep2Name;
	public UILabel m_lbStep2Text;
	public GameObject m_goMaxOff;
	public GameObject m_goMaxOn;
	public UILabel m_lbMaxDesc;
	public UILabel m_lbMaxLevelUp;
	public UILabel m_lbMaxLevelUp_Select;
	public UILabel m_lbStep1Title;
	public UILabel m_lbStep2Title;
	public Animator m_animLevelUp;
	public GameObject[] m_arrGoEffects;

	/// <summary>
	/// Time of the last accepted skill click. OnClickedNationSkillElement drops a click that
	/// arrives within one deltaTime of it; 0 means no click has been recorded yet.
	/// </summary>
	private float m_fClickedTime = 0f;

	[HeaderAttribute("[2]합성")]
	public FMShopSkillListItem[] m_listMergeInfoSkill;
	public GameObject[] m_listMergeTurn;
	public UISprite m_sprResultGrade;
	public MBBuyButton m_btnMerge;
	public MBBuyButton m_btnMergeOff;
	public UILabel[] m_listTurn;
	public GameObject[] m_goSelectedMaterial;
	public Animator m_animMerge;
	/// <summary>
	/// Original text of the merge result label, captured on first use because every format call
	/// overwrites the label text.
	/// </summary>
	private string m_strTurnFormat = null;

	[HeaderAttribute("[배경이미지]")]
	public UITexture m_BGTexure;

	/// <summary>
	/// Result grade sprite per grade index 0 to 6. StepMergeNationSkillElement reads index grade +
	/// 1, capped at 5.
	/// </summary>
	public string[] m_arrGradeSpriteName = new string[] { "txt_up_C", "txt_up_C", "txt_up_B", "txt_up_A", "txt_up_A+", "txt_up_S", "txt_up_S" };

	/// <summary>
	/// Item index selected in the skill tab. The grid callback uses it to redraw the highlighted
	/// background after a rebuild; -1 means nothing is selected.
	/// </summary>
	private int m_nItemIdx_inSkill = -1;
	/// <summary>
	/// Item to preselect on entering the level-up tab, set by OnClickedGoLevelUp. OnClickedTab
	/// treats values above 0 as pending and sets the field back to 0 once it has used it.
	/// </summary>
	private int m_nItemIdx_GoLevelUp = -1;
	/// <summary>
	/// Item to preselect on entering the merge tab, set by the OnClickedGoMerge handlers and
	/// consumed the same way as m_nItemIdx_GoLevelUp.
	/// </summary>
	private int m_nItemIdx_Merge = -1;

	/// <summary>
	/// True from just before the request coroutine starts until its result has been fully handled.
	/// While set, clicks, tab switches and the back key are ignored.
	/// </summary>
	private bool isReqMerge;
	private bool isReqLevelUp;

	[HeaderAttribute("튜토리얼루트 해상도 대응을 위해서!!")]
	public GameObject m_objTabNationSkillRoot;
	public GameObject m_tabRoot;

	/// <summary>
	/// Error holder shared by every request sent from here. A value other than 1 is shown through
	/// PushErrorPopup_NetworkHTTP and then set back to 1.
	/// </summary>
	private Container<int> m_errorRetCode = new Container<int>();

	/// <summary>
	/// Rows with no entry are left undrawn by UpdateNationScrollElement. The map is filled only
	/// once, in OnStart.
	/// </summary>
	private Dictionary<int, int> dicIndexToNationCode = new Dictionary<int, int>();

	[HeaderAttribute("특정경우 장착을 위해서!!")]
	public GameObject m_objEquipBtn;
	public GameObject m_objNotEquipBtn;
	public UILabel m_labelNotEquipBtn;
	/// <summary>
	/// Design data of the skill last clicked in the skill tab. SetEquipBtn returns early while it
	/// is null, so clicking a nation before any skill changes no equip button.
	/// </summary>
	private FMNationSkillDesignData selectIconData;
	public GameObject m_objLineTag;
	public UILabel m_labelLineTag;
	public GameObject m_objLimitTag;
	public UILabel m_labelLimitTag;

	void Awake()
	{
		// Awake runs before any Start in the scene, so code that reaches the scene through the
		// static field during Start finds it already set.
		Scene300SkillManage.m_scene300Skill = this;
	}

	/// <summary>
	/// Called to mark that new skills were added. Called inside this scene, it clears the flag;
	/// called anywhere else, it sets the flag, so the next OnStart orders the list by acquisition
	/// time descending.
	/// </summary>
	public static void SettingAddNewSkill()
    {
		MB_SCENE cur_scene = MBSceneManager.Instance().GetCurrentScene();
		if (cur_scene == MB_SCENE._300_NATION_SKILL_MANAGE)
			ADD_NEW_SKILLS = false;
		else
			ADD_NEW_SKILLS = true;
	}

	/// <summary>
	/// Resets the request flags and opens the skill tab. It then wires the three grid callbacks,
	/// scales the background for the screen shape, starts the menu track if another is playing, and
	/// hides the lobby. The rest of the setup runs in the OnStart coroutine.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		isReqMerge = false;
		isReqLevelUp = false;

		MBTopInfomation.Instance.EnableTouch(true);

		SetTab(eTab.eSkill);

		// These callbacks are wired after SetTab's first refresh. OnStart refreshes every grid
		// again, so rows are drawn through them.
		m_gridNation.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(UpdateNationScrollElement);
		m_gridNationDetail.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(UpdateNationDetailScrollElement);
		m_gridInventory.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(UpdateNationSkillInventoryScrollElement);

		m_scrollViewNation.gameObject.SetActive(false);
		m_goLeftBg.SetActive(false);

		// Both level-up slots start empty, so IsSkillInfo reports no selection until a skill is
		// chosen.
		for (int i = 0; i < m_listLevelUpInfoSkill.Length; ++i)
		{
			m_listLevelUpInfoSkill[i].SetData(FMShopSkillListItem.eViewType.ViewType_Empty);
		}

		// Fits the background to the screen shape. When height/width is below 0.5625 (wider than
		// 16:9), the current scale grows by 0.5625 / ratio: 1080/2400 = 0.45 gives ×1.25.
		// Otherwise, when width/height is below 1.7, the scale is set outright to 1 + (1.7 −
		// ratio): 4:3 gives 1 + 0.367 ≈ 1.37.
		float screenRatio = (float)Screen.height / (float)Screen.width;
		if (screenRatio < 0.5625f)
		{
			Vector3 v3 = m_BGTexure.transform.localScale;
			v3 *= (0.5625f / screenRatio);
			m_BGTexure.transform.localScale = v3;
		}
		else
		{
			float screenWidthRatio = (float)Screen.width / (float)Screen.height;
			if (screenWidthRatio < 1.7f)
			{
				m_BGTexure.transform.localScale = Vector3.one * (1f + (1.7f - screenWidthRatio));
			}
		}

		// The menu track is restarted only when another track is current, so a track that is
		// already playing is not restarted.
		if (MBSoundManager.Instance().CurPlayBGMSoundName != MBRes.Snd_bgm_main_menu)
		{
			MBSoundManager.Instance().PlayBGMInitailSound(MBRes.Snd_bgm_main_menu, 0.4f);
		}

		Scene010MainMenu mainScene = MBUtil.GetScene010MainMenu();
		if (mainScene != null)
		{
			mainScene.DisableLobby();
		}

		MBTopInfomation.Instance.MoveContentsScene(true);

		StartCoroutine(OnStart());
	}

	/// <summary>
	/// Entry work that follows Start: the initial sort, the nation row map, the first refresh of
	/// every grid, the first-visit tutorial, any requested nation, and finally a clip reset once
	/// the frame is over.
	/// </summary>
	IEnumerator OnStart()
	{
		// New skills get the acquisition-time order; otherwise grade sorting runs through the sort
		// tab handler. m_arrSorting[2] starts true, so this first grade sort is ascending and
		// flips the flag. The refreshes below apply either order.
		if (ADD_NEW_SKILLS == true)
        {
			OnNeutralSortingGrade();
		}
		else
        {
			m_tabSorting.Set(2, false);
			OnClickedSortingTab(m_tabSorting);
		}

		dicIndexToNationCode.Clear();
		// Keyed by the row of the nation list, which RefreshNationElement lays out in this order.
		List<MB_NATION> listSlotNation = MBUserInfo.Instance.GetNationSkillNation();
		listSlotNation.Sort(MBSort.SortByNation);
		// nIndex always equals i, so each key is added once; the ContainsKey check only guards
		// against a duplicate key.
		for (int i = 0; i < listSlotNation.Count; ++i)
		{
			int nIndex = i;
			if (dicIndexToNationCode.ContainsKey(nIndex) == false)
			{
				dicIndexToNationCode.Add(nIndex, (int)listSlotNation[i]);
			}
		}

		// The row map above must be filled before these refreshes, because the nation grid
		// callback skips rows it cannot find.
		RefreshNationElement();
		RefreshNationDetailElement();
		RefreshInventoryElement(eInvenState.eAllView);
		RefreshInventoryCount();

		// 스킬 팩이 있었는지?
		bool isFreeSkill = false;
		// Looks for any free pack whose shop type lies between 14000 and 14999 and whose userCount
		// is positive. The first match stops the search and picks the first tutorial branch.
		for (int i = 0; i < MBGlobal.Instance().mListFreePackInfo.Count; i++)
		{
			MBFreePackInfo free_pack = MBGlobal.Instance().mListFreePackInfo[i];

			if ((int)free_pack.shopType >= 14000 &&
				(int)free_pack.shopType <= 14999 &&
				free_pack.userCount > 0)
			{
				isFreeSkill = true;
				break;
			}
		}

		// 스킬팩이 있었다.
		if (isFreeSkill == true)
		{
			// Each tutorial runs only until its description is marked complete. Setting
			// CurrentTutoState is also what makes OnClickedBackKey offer to quit instead of
			// leaving the scene.
			if (MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.SkillScene) == false)
			{
				MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.SkillScene;

				// The guide prefab is loaded under the scene's UIRoot and then moved as a whole to
				// a higher UI layer. Each numbered step is tied to a scene object and an offset
				// for its balloon.
				GameObject goRoot = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "EventGuide_new", transform.Find("UIRoot").gameObject, true, MBRes.Layer.UI_BLOCK_UP_1);
				FMEventGuide eventGuide = goRoot.GetComponent<FMEventGuide>();
				eventGuide.StartTitleBalloon_Skill(SkillPart.SkillBase, 1, 1f, null, Vector3.zero, MBText.event_skill_title, true);
				eventGuide.SetAutoNextStep_Skill(SkillPart.SkillBase, 2, EventTutoBalloonType.RightDown, m_btnSkillShop.gameObject, new Vector3(482.83f, 123.1f), MBText.event_skill_step1_tch, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, new Vector3(-251f, -105f));
				eventGuide.InitTouchAction();
				eventGuide.SetTouchNextStep_Skill(SkillPart.SkillBase, 3, EventTutoBalloonType.RightDown, this.gameObject, new Vector3(627f, -193f), MBText.event_skill_step2_tch, true, 0, UIBasicSprite.Flip.Horizontally, 0.5f, null, new Vector3(70, -120));
				eventGuide.SetTouchNextStep_Skill(SkillPart.SkillBase, 6, EventTutoBalloonType.Center, m_objTabNationSkillRoot, new Vector3(-348, -170), MBText.event_skill_step5_tch, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, "", default(Vector3), true);
				eventGuide.SetTouchNextStep_Skill(SkillPart.SkillBase, 7, EventTutoBalloonType.RightDown, m_btnSkillShop.gameObject, new Vector3(70, 0), MBText.event_skill_step6_tch, true, 0, UIBasicSprite.Flip.Horizontally, 0.5f, "", default(Vector3), true);
				eventGuide.SetTouchNextStep_Skill(SkillPart.SkillBase, 8, EventTutoBalloonType.RightUp, m_tabRoot, new Vector3(159, -350), MBText.event_skill_step7_tch, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, "", default(Vector3), true);
				eventGuide.SetTouchNextStep_Skill(SkillPart.SkillBase, 9, EventTutoBalloonType.RightUp, m_tabRoot, new Vector3(400, -500), MBText.event_skill_step8_tch, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, "", default(Vector3), true);
				eventGuide.SetTouchNextStep_Skill(SkillPart.SkillBase, 10, EventTutoBalloonType.RightDown, m_objCollection, new Vector3(320f, 122f), MBText.event_skill_step9_end, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, "", default(Vector3), true, true);
				MBUtil.SetLayerIncludeChild(goRoot, MBRes.Layer.UI_BLOCK_UP_10);
			}
		}
		// 스킬팩이 없었다. 무료스킬만
		else
		{
			Debug.Log1("3");
			if (MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.SkillSceneNoneFree) == false)
			{
				MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.SkillSceneNoneFree;

				GameObject goRoot = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "EventGuide_new", transform.Find("UIRoot").gameObject, true, MBRes.Layer.UI_BLOCK_UP_1);
				FMEventGuide eventGuide = goRoot.GetComponent<FMEventGuide>();
				eventGuide.StartTitleBalloon_Skill(SkillPart.SkillNoneFree, 1, 1f, null, Vector3.zero, MBText.tutorial_skill_page_title, true);
				eventGuide.SetAutoNextStep_Skill(SkillPart.SkillNoneFree, 2, EventTutoBalloonType.Center, m_objTabNationSkillRoot, new Vector3(-348, -170), MBText.tutorial_skill_page_country, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, default(Vector3), true);
				eventGuide.InitTouchAction();
				eventGuide.SetTouchNextStep_Skill(SkillPart.SkillNoneFree, 3, EventTutoBalloonType.RightDown, m_btnSkillShop.gameObject, new Vector3(70, 0), MBText.tutorial_skill_page_skill_list, true, 0, UIBasicSprite.Flip.Horizontally, 0.5f, "", default(Vector3), true);
				eventGuide.SetTouchNextStep_Skill(SkillPart.SkillNoneFree, 4, EventTutoBalloonType.RightUp, m_tabRoot, new Vector3(159, -350), MBText.event_skill_step7_tch, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, "", default(Vector3), true);
				eventGuide.SetTouchNextStep_Skill(SkillPart.SkillNoneFree, 5, EventTutoBalloonType.RightUp, m_tabRoot, new Vector3(400, -500), MBText.event_skill_step8_tch, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, "", default(Vector3), true);
				eventGuide.SetTouchNextStep_Skill(SkillPart.SkillNoneFree, 6, EventTutoBalloonType.RightDown, m_objCollection, new Vector3(320f, 122f), MBText.event_skill_step9_end, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, "", default(Vector3), true, true);
				MBUtil.SetLayerIncludeChild(goRoot, MBRes.Layer.UI_BLOCK_UP_10);
			}
		}

		// 국가 바로선택 호출할 경우...
		Debug.Log("외부에서 진입 시 선택한 국가번호: " + SELECT_NATION_CALL);
		// Only codes 1 to 43 select a nation. The value is reset afterwards, so a later entry does
		// not select it again.
		if (SELECT_NATION_CALL > 0 && SELECT_NATION_CALL < 44)
		{
			SetSelectNation((MB_NATION)SELECT_NATION_CALL);
			SELECT_NATION_CALL = (int)MB_NATION.NULL;
		}


		// Waits until the end of the frame before zeroing the inventory panel's clip offset, so
		// the grid starts at its origin.
		yield return new WaitForEndOfFrame();
		if (m_scrollViewInventory.panel != null)
		{
			m_scrollViewInventory.panel.clipOffset = Vector2.zero;
		}
	}

	/// <summary>
	/// Handles the back key in priority order. A running skill tutorial asks to quit the
	/// application, and a pending merge or level-up swallows the key. Next, open user info panels
	/// or the collection popup are closed. Only then are the new markers cleared and the scene
	/// left.
	/// </summary>
	public override void OnClickedBackKey()
	{
		if (MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.SkillScene ||
			MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.SkillSceneNoneFree)
		{
			MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_Exit_Title, MBText.popup_Exit, false);
			// The depth and sorting order lift the quit popup above the tutorial guide layer.
			popup.transform.GetComponent<UIPanel>().depth = 5000;
			popup.transform.GetComponent<UIPanel>().sortingOrder = MBRes.Layer.UI_BLOCK_UP_12;
			popup.m_onBtn0 = () => { Application.Quit(); };

			return;
		}

		if (isReqMerge == true || isReqLevelUp == true)
		{
			return;
		}

		if (MBTopInfomation.Instance.m_userInfo != null && MBTopInfomation.Instance.m_userInfo.gameObject.activeInHierarchy == true)
		{
			MBTopInfomation.Instance.m_userInfo.CloseStart();

			return;
		}

		Scene010MainMenu mainScene = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
		if (null != mainScene &&
			null != mainScene.m_viewRank &&
			null != mainScene.m_viewRank.m_userInfo &&
			mainScene.m_viewRank.m_userInfo.gameObject.activeInHierarchy == true)
		{
			mainScene.m_viewRank.m_userInfo.CloseStart();

			return;
		}

		if (MBUIStateManager.Instance.GetLoadedPopup(FMNationSkillCollectionPopup.StateName) != null)
		{
			FMNationSkillCollectionPopup popup = MBUIStateManager.Instance.GetLoadedPopup(FMNationSkillCollectionPopup.StateName) as FMNationSkillCollectionPopup;
			popup.CloseStart();

			return;
		}

		// Clearing isNew on every stored skill means new-skill markers show only until the player
		// leaves this scene with back.
		for (int i = 0; i < MBUserInfo.Instance.m_listNationSkillSeverData.Count; i++)
		{
			MBUserInfo.Instance.m_listNationSkillSeverData[i].isNew = false;
		}

		base.OnClickedBackKey();
	}

	/// <summary>
	/// Undoes Start's changes to the shared top bar and the lobby when the scene object is
	/// disabled.
	/// </summary>
	void OnDisable()
	{
		MBTopInfomation.Instance.EnableTouch(true);

		MBTopInfomation.Instance.MoveContentsScene(false);

		Scene010MainMenu mainScene = MBUtil.GetScene010MainMenu();
		if (mainScene != null)
		{
			mainScene.RankingObj.SetActive(true);
			mainScene.EnableLobby();
		}
	}

	/// <summary>
	/// Grid callback for the nation detail row, handling element type 0 only. With a nation
	/// selected, it draws the first active slot only: either an open empty slot with its click
	/// events removed, or the equipped skill wired to the info and release handlers.
	/// </summary>
	private void UpdateNationDetailScrollElement(int index, int type, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		if (type == 0)
		{
			if (m_eSelectNation != MB_NATION.NULL)
			{
				List<FMNationSkillSlotSeverData> listSlotData = MBUserInfo.Instance.GetNationSkillSlotDataList((int)m_eSelectNation);
				for (int i = 0; i < listSlotData.Count; ++i)
				{
					if (listSlotData[i].is_active != 1) // 오픈된 슬롯중에서 순서대로 표시...
					{
						continue;
					}

					// An item index of 0 marks an empty slot.
					if (listSlotData[i].my_nation_item_idx == 0)
					{
						obj.GetComponent<FMElementNationDetail>().SetData_NoneSkill("열려있음");
						obj.GetComponent<FMElementNationDetail>().DeleteClickEvent();
					}
					else
					{
						FMNationSkillServerData data = MBUserInfo.Instance.GetNationSkillData(listSlotData[i].my_nation_item_idx);
						obj.GetComponent<FMElementNationDetail>().SetData(data);
						obj.GetComponent<FMElementNationDetail>().AddOnClickEvent(this, "OnClickedNationDetailElement", obj.GetComponent<FMElementNationDetail>().GetSkillIcon().gameObject, typeof(GameObject));
						obj.GetComponent<FMElementNationDetail>().AddOnClickEvent_ButtonRelease(this, "OnClickedNationSkillDetail_Release", obj.GetComponent<FMElementNationDetail>().GetSkillIcon().gameObject, typeof(GameObject));
						obj.GetComponent<FMElementNationDetail>().SetWidgetDepth(NATION_DETAIL_SKILLICON_CLICK_DEPTH);
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// Draws a nation row from the row map. SetData also receives the row index and the total
	/// element count.
	/// </summary>
	private void UpdateNationScrollElement(int index, int type, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		// 보유중인 국가만 리스팅...
		if (dicIndexToNationCode.ContainsKey(index) == false)
		{
			return;
		}

		if (type == 0)
		{
			int nNationCode = dicIndexToNationCode[index];
			obj.GetComponent<FMElementNation>().SetData((MB_NATION)nNationCode, index, m_gridNation.Elements.Count);
		}
	}

	/// <summary>
	/// Draws row index from m_listInventoryData, wires its click and depth, and clears its check.
	/// It then marks the row by tab: the skill tab gets a background highlight for
	/// m_nItemIdx_inSkill, level-up gives slot 0 a background and slot 1 a check, and merge checks
	/// both slots. Matching is by my_nation_item_idx, so marks survive the list being rebuilt.
	/// </summary>
	private void UpdateNationSkillInventoryScrollElement(int index, int type, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		float createSize = 1f;

		if (type == 0)
		{
			// Rows past the end of the list are left as they are; RefreshInventoryElement removes
			// surplus grid elements before redrawing.
			if (m_listInventoryData != null && m_listInventoryData.Count > index)
			{
				obj.GetComponent<FMShopSkillListItem>().SetData(FMShopSkillListItem.eViewType.ViewType_Normal, m_listInventoryData[index], null, false, createSize, false);
				obj.GetComponent<FMShopSkillListItem>().AddOnClickEvent(this, "OnClickedNationSkillElement", obj, typeof(GameObject));
				obj.GetComponent<FMShopSkillListItem>().SetWidgetDepth(INVENTORY_SKILLICON_CLICK_DEPTH);
				obj.GetComponent<FMShopSkillListItem>().SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);

				if (m_eTab == eTab.eSkill)
				{
					if (m_nItemIdx_inSkill == m_listInventoryData[index].my_nation_item_idx)
					{
						obj.GetComponent<FMShopSkillListItem>().SetChecked(true, FMShopSkillListItem.eCheckType.CheckType_Bg);
					}
				}
				else if (m_eTab == eTab.eLevelUp)
				{
					if (m_listLevelUpInfoSkill[0].IsSkillInfo() && m_listLevelUpInfoSkill[0].GetSkillData().my_nation_item_idx == m_listInventoryData[index].my_nation_item_idx)
					{
						obj.GetComponent<FMShopSkillListItem>().SetChecked(true, FMShopSkillListItem.eCheckType.CheckType_Bg);
					}

					if (m_listLevelUpInfoSkill[1].IsSkillInfo() && m_listLevelUpInfoSkill[1].GetSkillData().my_nation_item_idx == m_listInventoryData[index].my_nation_item_idx)
					{
						obj.GetComponent<FMShopSkillListItem>().SetChecked(true, FMShopSkillListItem.eCheckType.CheckType_Check);
					}
				}
				else if (m_eTab == eTab.eMerge)
				{
					if (m_listMergeInfoSkill[0].IsSkillInfo() && m_listMergeInfoSkill[0].GetSkillData().my_nation_item_idx == m_listInventoryData[index].my_nation_item_idx)
					{
						obj.GetComponent<FMShopSkillListItem>().SetChecked(true, FMShopSkillListItem.eCheckType.CheckType_Check);
					}

					if (m_listMergeInfoSkill[1].IsSkillInfo() && m_listMergeInfoSkill[1].GetSkillData().my_nation_item_idx == m_listInventoryData[index].my_nation_item_idx)
					{
						obj.GetComponent<FMShopSkillListItem>().SetChecked(true, FMShopSkillListItem.eCheckType.CheckType_Check);
					}
				}
			}
		}

	}

	/// <summary>
	/// Toggles the help tooltip. When it opens, it moves to the target's world position and then 60
	/// units right in local space at z −500. When it closes, its position is left alone.
	/// </summary>
	public void OpenToolTip(GameObject target)
	{
		if (m_helpTooltip.activeInHierarchy == false && target != null)
		{
			m_helpTooltip.transform.position = target.transform.position;

			Vector3 vec = m_helpTooltip.transform.localPosition;
			m_helpTooltip.transform.localPosition = new Vector3(vec.x + 60, vec.y, -500);
		}
		m_helpTooltip.SetActive(!m_helpTooltip.activeInHierarchy);
	}

	/// <summary>
	/// Shows owned skills over capacity, for example 12/30.
	/// </summary>
	public void RefreshInventoryCount()
	{
		m_lbInvenCount.text = string.Format("{0}/{1}", MBUserInfo.Instance.GetNationSkillServerData().Count, MBUserInfo.Instance.m_nationskill_deck_size);
	}

	/// <summary>
	/// Refreshes after an outside change while keeping the current state's filter.
	/// </summary>
	public void UpdateNationSkillBuyInfo()
	{
		RefreshInventoryElement(m_eInvenState);
	}

	/// <summary>
	/// Rebuilds the grid's data from all stored skills in their current sort order, filters it by
	/// state, then matches the grid size to it. Step states hide the equip filter toggle and ignore
	/// m_eSortingEquip. Level-up steps keep unequipped skills, and super steps also keep only the
	/// grade of the base in slot 0. Merge steps keep unequipped skills at exactly max_level whose
	/// design data allows growth.
	/// </summary>
	public void RefreshInventoryElement(eInvenState type, bool resetPos = true)
	{
		Debug.Log("RefreshInventoryElement: " + type);

		m_listInventoryData.Clear();
		for (int i = 0; i < MBUserInfo.Instance.GetNationSkillServerData().Count; ++i)
		{
			m_listInventoryData.Add(new FMNationSkillServerData(MBUserInfo.Instance.GetNationSkillServerData()[i]));
		}

		if (type == eInvenState.eMergeStep1 || type == eInvenState.eMergeStep2 || type == eInvenState.eLevelUpStep1 || type == eInvenState.eLevelUpStep2 || type == eInvenState.eSuperLevelUpStep1 || type == eInvenState.eSuperLevelUpStep2)
		{
			m_goSortingEquipOffButton.SetActive(true);
			m_toggleSortingEquip.gameObject.SetActive(false);
		}
		else
		{
			m_goSortingEquipOffButton.SetActive(false);
			m_toggleSortingEquip.gameObject.SetActive(true);

			if (m_eSortingEquip == eSortingEquip.eEquip)
			{
				// Walking backwards keeps the indices of entries not yet visited valid while
				// removing.
				for (int i = m_listInventoryData.Count - 1; i >= 0; --i)
				{
					if (m_listInventoryData[i].deck_nation_code == (int)MB_NATION.NULL)
					{
						m_listInventoryData.RemoveAt(i);
					}
				}
			}
			else if (m_eSortingEquip == eSortingEquip.eRelease)
			{
				for (int i = m_listInventoryData.Count - 1; i >= 0; --i)
				{
					if (m_listInventoryData[i].deck_nation_code != (int)MB_NATION.NULL)
					{
						m_listInventoryData.RemoveAt(i);
					}
				}
			}
		}
		// Stored before the state branches, so later sort and filter handlers refresh into this
		// same step.
		m_eInvenState = type;

		if (type == eInvenState.eLevelUpView)
		{
			m_lbStep1Title.text = MBText.menu_skill_tap_upgrade_main_nomal_skill;
			m_lbStep2Title.text = MBText.menu_skill_tap_upgrade_nomal_material;
		}
		else if (type == eInvenState.eLevelUpStep1 || type == eInvenState.eLevelUpStep2)
		{
			for (int i = m_listInventoryData.Count - 1; i >= 0; --i)
			{
				if (m_listInventoryData[i].deck_nation_code != (int)MB_NATION.NULL)
				{
					m_listInventoryData.RemoveAt(i);
				}
			}

			m_lbStep1Title.text = MBText.menu_skill_tap_upgrade_main_nomal_skill;
			m_lbStep2Title.text = MBText.menu_skill_tap_upgrade_nomal_material;
		}
		else if (type == eInvenState.eSuperLevelUpStep1 || type == eInvenState.eSuperLevelUpStep2)
		{
			// Without a base skill in slot 0, no grade filter applies and every skill passes.
			if (m_listLevelUpInfoSkill[0].IsSkillInfo() && m_listLevelUpInfoSkill[0].GetSkillData() != null)
			{
				int nBaseGrade = m_listLevelUpInfoSkill[0].GetSkillData().grade;
				for (int i = m_listInventoryData.Count - 1; i >= 0; --i)
				{
					if (m_listInventoryData[i].deck_nation_code != (int)MB_NATION.NULL || m_listInventoryData[i].grade != nBaseGrade)
					{
						m_listInventoryData.RemoveAt(i);
					}
				}
			}

			m_lbStep1Title.text = MBText.menu_skill_tap_upgrade_main_trsdc_skill;
			m_lbStep2Title.text = MBText.menu_skill_tap_upgrade_trsdc_material;
		}
		else if (type == eInvenState.eMergeView)
		{
			for (int i = 0; i < m_goSelectedMaterial.Length; ++i)
			{
				m_goSelectedMaterial[i].SetActive(false);
			}
		}
		else if (type == eInvenState.eMergeStep1)
		{
			for (int i = m_listInventoryData.Count - 1; i >= 0; --i)
			{
				FMNationSkillDesignData data = MBDesignData.GetNationSkillData(m_listInventoryData[i].id);
				// A skill is dropped if it is equipped, is not at max_level, or has design data
				// with both max_level and basic_max_level at 0. For example, an unequipped skill
				// at level 7 of max 7 stays.
				if (m_listInventoryData[i].deck_nation_code != (int)MB_NATION.NULL || m_listInventoryData[i].level != data.max_level || (data.max_level == 0 && data.basic_max_level == 0))
				{
					m_listInventoryData.RemoveAt(i);
				}
			}

			// Only the first material marker shows while the base is being chosen.
			for (int i = 0; i < m_goSelectedMaterial.Length; ++i)
			{
				m_goSelectedMaterial[i].SetActive(i == 0);
			}
		}
		else if (type == eInvenState.eMergeStep2)
		{
			for (int i = m_listInventoryData.Count - 1; i >= 0; --i)
			{
				FMNationSkillDesignData data = MBDesignData.GetNationSkillData(m_listInventoryData[i].id);
				if (m_listInventoryData[i].deck_nation_code != (int)MB_NATION.NULL || m_listInventoryData[i].level != data.max_level || (data.max_level == 0 && data.basic_max_level == 0))
				{
					m_listInventoryData.RemoveAt(i);
				}
			}

			for (int i = 0; i < m_goSelectedMaterial.Length; ++i)
			{
				m_goSelectedMaterial[i].SetActive(true);
			}
		}

		// Removes trailing grid elements beyond the new count, reuses existing ones with SetObject
		// and appends the rest, so the grid ends with one element per entry.
		for (int i = m_gridInventory.Elements.Count - 1; i >= m_listInventoryData.Count; --i)
		{
			m_gridInventory.RemoveObject(i, true);
		}

		for (int i = 0; i < m_listInventoryData.Count; ++i)
		{
			if (i < m_gridInventory.Elements.Count)
			{
				m_gridInventory.SetObject(i);
			}
			else
			{
				m_gridInventory.InsertObject(i);
			}
		}

		m_gridInventory.resetPosAll();
		m_gridInventory.m_scrollView.Press(false);
		m_gridInventory.RefreshScrollElement();

		if (resetPos == true)
		{
			m_scrollViewInventory.ResetPosition();
		}

		// Visible cells equal panel width divided by cell size, rounded by Convert.ToInt32 (half
		// to even). For example, 1000 / 120 = 8.33 gives 8, and a list of fewer than 8 elements
		// turns scrolling off.
		float width = (m_scrollViewInventory.panel.width) / m_gridInventory.m_fCellSize;
		int count = Convert.ToInt32(width);

		if (m_gridInventory.Elements.Count < count)
		{
			m_scrollViewInventory.enabled = false;
		}
		else
		{
			m_scrollViewInventory.enabled = true;
		}

		RefreshInventoryCount();
	}

	/// <summary>
	/// Sizes the nation grid to the number of nations holding skills, sorted the same way as the
	/// row map built in OnStart.
	/// </summary>
	public void RefreshNationElement()
	{
		List<MB_NATION> listNation = MBUserInfo.Instance.GetNationSkillNation(); // 스킬 보유국가(수집한국가...) 필터링...
		listNation.Sort(MBSort.SortByNation);

		for (int i = m_gridNation.Elements.Count - 1; i >= listNation.Count; --i)
		{
			m_gridNation.RemoveObject(i, true);
		}

		for (int i = 0; i < listNation.Count; ++i)
		{
			if (i < m_gridNation.Elements.Count)
			{
				m_gridNation.SetObject(i);
			}
			else
			{
				m_gridNation.InsertObject(i);
			}
		}

		m_gridNation.resetPosAll();
		m_gridNation.m_scrollView.Press(false);
		m_gridNation.RefreshScrollElement();
	}

	/// <summary>
	/// With no nation, switches to the none-selected view and leaves the grid alone. Otherwise it
	/// shows the detail view and keeps the grid at exactly one element, the slot drawn by
	/// UpdateNationDetailScrollElement.
	/// </summary>
	public void RefreshNationDetailElement()
	{
		if (m_eSelectNation == MB_NATION.NULL)
		{
			SetSkillTabViewState((int)SkillViewState.eNoneSelect);
			return;
		}

		SetSkillTabViewState((int)SkillViewState.eNationDetail);

		int nCount = 1; // 현재 국가별로 메인슬롯 - 하위슬롯 구조...

		for (int i = m_gridNationDetail.Elements.Count - 1; i >= nCount; --i)
		{
			m_gridNationDetail.RemoveObject(i, true);
		}

		for (int i = 0; i < nCount; ++i)
		{
			if (i < m_gridNationDetail.Elements.Count)
			{
				m_gridNationDetail.SetObject(i);
			}
			else
			{
				m_gridNationDetail.InsertObject(i);
			}
		}

		m_gridNationDetail.resetPosAll();
		m_gridNationDetail.m_scrollView.Press(false);
		m_gridNationDetail.RefreshScrollElement();
	}

	/// <summary>
	/// Changes the selected nation and its header buttons, redraws the detail row, and shows a
	/// guide only while the preview panel is hidden.
	/// </summary>
	public void SetSelectNation(MB_NATION selectNation)
	{
		m_eSelectNation = selectNation;

		Debug.Log("# 국가선택함: " + m_eSelectNation);

		m_btnNationSelect.SelectNation(m_eSelectNation);
		m_btnNationSelect.gameObject.SetActive(true);
		m_btnNationSelectDefault.gameObject.SetActive(false);

		RefreshNationDetailElement();
		SettingGuide(!m_goPreview.activeSelf);
	}

	/// <summary>
	/// Applies one of three left panel layouts and stores the state for OnCLickedNationsView. In
	/// eNation the header shows the default button while no nation is chosen. A value outside the
	/// three cases is stored but changes nothing.
	/// </summary>
	public void SetSkillTabViewState(int type)
	{
		m_nSkillTabViewState = type;

		switch ((SkillViewState)type)
		{
			case SkillViewState.eNoneSelect:
				{
					m_goNoneSelectNtf.SetActive(true);

					m_scrollViewNation.gameObject.SetActive(false);
					m_goLeftBg.SetActive(false);
					m_scrollNationDetail.gameObject.SetActive(false);
					m_btnNationSelect.gameObject.SetActive(false);
					m_btnNationSelectDefault.gameObject.SetActive(true);
				}
				break;
			case SkillViewState.eNation:
				{
					m_goNoneSelectNtf.SetActive(false);

					m_scrollViewNation.gameObject.SetActive(true);
					m_goLeftBg.SetActive(true);
					m_scrollNationDetail.gameObject.SetActive(false);
					if (m_eSelectNation == MB_NATION.NULL)
					{
						m_btnNationSelect.gameObject.SetActive(false);
						m_btnNationSelectDefault.gameObject.SetActive(true);
					}
					else
					{
						m_btnNationSelect.gameObject.SetActive(true);
						m_btnNationSelectDefault.gameObject.SetActive(false);
					}
				}
				break;
			case SkillViewState.eNationDetail:
				{
					m_goNoneSelectNtf.SetActive(false);

					m_scrollViewNation.gameObject.SetActive(false);
					m_goLeftBg.SetActive(false);
					m_scrollNationDetail.gameObject.SetActive(true);
					m_btnNationSelect.gameObject.SetActive(true);
					m_btnNationSelectDefault.gameObject.SetActive(false);
				}
				break;
		}
	}

	/// <summary>
	/// Maps the server return code to a message and always pushes an OK popup; a code not listed
	/// here leaves the message empty.
	/// </summary>
	public void PushErrorPopup_NetworkHTTP(Container<int> errorRetCode)
	{
		string strTitle = MBText.popup_input_text_error_title;
		string strMsg = string.Empty;
		switch (errorRetCode.contents)
		{
			case 1210: strMsg = MBText.menu_skill_tap_unknow_skill; break;
			case 1211: strMsg = MBText.menu_skill_tap_skill_alredy_skill; break;
			case 1214: strMsg = "이전 요청 처리 중 상태 입니다."; break;
			case 1215: strMsg = MBText.menu_skill_upgrade_empty_material; break;
			case 1216: strMsg = MBText.menu_skill_tap_upgrade_material_select_alert5; break;
			case 1217: strMsg = MBText.menu_skill_tap_compose_not_max; break;
			case 1218: strMsg = MBText.menu_skill_tap_upgrade_material_select_alert4; break;
			case 1220: strMsg = MBText.menu_skill_compose_max_grade; break;
			case 1223: strMsg = MBText.menu_skill_tap_slot_add_max; break;
			case 1308:
				strMsg = MBText.menu_landmark_skill_equip_max; break;
			case 1309:
				strMsg = MBText.menu_landmark_skill_impossible_line; break;
		}

		MBUIStateManager.Instance.PushPopupBasic1BtnOk(strTitle, strMsg);
	}

	/// <summary>
	/// Turns the equip filter toggle and every skill active info toggle off, both the toggle and
	/// its toggled objects. Only the visual state changes; m_eSortingEquip keeps its value. Nearly
	/// every handler calls this first.
	/// </summary>
	void AllOnClicked()
    {
		m_toggleSortingEquip.value = false;
		m_toggleSortingEquip.GetComponent<UIToggledObjects>().SetToggle(false);
		for (int i = 0; i < m_toggleSkillActiveInfo.Length; i++)
        {
			m_toggleSkillActiveInfo[i].value = false;
			m_toggleSkillActiveInfo[i].GetComponent<UIToggledObjects>().SetToggle(false);
        }
	}

	/// <summary>
	/// Called with strings from the UI: "1" shows equipped skills, "2" unequipped skills, anything
	/// else all of them. It then refreshes in the current state, where step states ignore the
	/// filter.
	/// </summary>
	public void OnClickedSortingEquip(string type)
    {
		AllOnClicked();

		if (type == "1")
		{
			m_eSortingEquip = eSortingEquip.eEquip;
			m_lbSortingEquipButton.text = MBText.menu_skill_tap_skill_btn_filter_mount;
		}
		else if (type == "2")
		{
			m_eSortingEquip = eSortingEquip.eRelease;
			m_lbSortingEquipButton.text = MBText.menu_skill_tap_skill_btn_filter_unmount;
		}
		else
		{
			m_eSortingEquip = eSortingEquip.eAllView;
			m_lbSortingEquipButton.text = MBText.menu_skill_tap_skill_btn_filter_all;
		}

		RefreshInventoryElement(m_eInvenState);
	}

	/// <summary>
	/// Selecting a nation redraws its slot and updates the equip button for the skill previewed
	/// last, if there is one.
	/// </summary>
	public void OnClickedNationElement(GameObject sender)
	{
		AllOnClicked();

		FMElementNation elementNation = sender.GetComponent<FMElementNation>();
		if (elementNation != null)
		{
			SetSelectNation(elementNation.GetNation());
			SetEquipBtn();
		}
	}

	/// <summary>
	/// Picks the equip button for selectIconData under the selected nation's map group.
	/// map_line_deck is read from the end, at index length − (int)group. For example, "0110" with a
	/// group value of 1 reads index 3, '0', so the blocked button shows with description_6 as its
	/// label. An index outside the string gives an empty setting, which also counts as blocked.
	/// </summary>
	private void SetEquipBtn()
	{
		Debug.Log1("SetEquipBtn");
		MB_NATION_GROUP mapLine = MBNationData.GetNationGroup(m_eSelectNation);
		if (selectIconData == null) return;

		// 맵라인 설정값이 문자열로 올 수 있어 나눔.
		List<char> listLineInt = selectIconData.map_line_deck.ToList();

		// 맵라인 최대 인데스는 DB 테이블의 길이보다 하나 짧음.
		int enteredLine = listLineInt.Count - (int)mapLine;

		// 들어온 맵라인을 통해 설정값을 읽음.
		string equipMapLineSetting = (enteredLine >= 0 && enteredLine < listLineInt.Count) ? listLineInt[enteredLine].ToString() : string.Empty;

		if (m_objEquipBtn != null)
			m_objEquipBtn.SetActive(false);
		if (m_objNotEquipBtn != null)
			m_objNotEquipBtn.SetActive(false);

		// 가능하냐?
		if (listLineInt.Count > enteredLine && equipMapLineSetting.Contains("1"))
		{
			//장착갯수 제한이 있으면 제한확인
			if (selectIconData.deck_limit > 0)
            {
				// When the line allows it, a positive deck_limit is compared with the copies
				// already equipped. For example, limit 2 with 2 equipped shows the blocked button
				// with the max text.
				int deck_limit = MBUserInfo.Instance.GetNationSkillEquipCount(selectIconData.id);
				if (selectIconData.deck_limit <= deck_limit)
                {
					if (m_objNotEquipBtn != null)
						m_objNotEquipBtn.SetActive(true);
					if (m_labelNotEquipBtn != null)
					{
						MBUtil.SetTextMultiLabel(m_labelNotEquipBtn, MBText.menu_skill_popup_btn_mount_max);
					}
                }
                else
                {
					if (m_objEquipBtn != null)
						m_objEquipBtn.SetActive(true);
				}
            }
            else
            {
				if (m_objEquipBtn != null)
					m_objEquipBtn.SetActive(true);
			}
		}
		else
		{
			// 불가능하면 버튼 변경
			if (m_objNotEquipBtn != null)
				m_objNotEquipBtn.SetActive(true);
			if (m_labelNotEquipBtn != null)
			{
				string strText = selectIconData.description_6;
				MBUtil.SetTextMultiLabel(m_labelNotEquipBtn, strText);
			}
		}
	}

	/// <summary>
	/// Routes inventory clicks. After the request and double-click guards, the skill tab marks the
	/// clicked row and then either opens the info popup (no nation) or fills the preview. The other
	/// tabs hand the skill to the step handlers.
	/// </summary>
	public void OnClickedNationSkillElement(GameObject sender)
	{
		AllOnClicked();

		if (isReqMerge == true || isReqLevelUp == true)
		{
			return;
		}

		// The first click only records the time. A later click is dropped when it comes within one
		// deltaTime of the last accepted one, for example last at 10.000 s and now 10.010 s with
		// deltaTime 0.016 s. An accepted click moves the mark.
		if (m_fClickedTime <= 0)
		{
			m_fClickedTime = Time.time;
		}
		else
		{
			float diff = Time.time - m_fClickedTime;
			if (diff < Time.deltaTime)
			{
				// 이럴 경우...? 뭐가 이상하다...
				return;
			}
			else
			{
				m_fClickedTime = Time.time;
			}
		}

		if (m_eTab == eTab.eSkill)
		{
			FMNationSkillServerData skillData = sender.GetComponent<FMShopSkillListItem>().GetSkillData();
			// Clears the check of every live grid element before marking the clicked one.
			for (int i = 0; i < m_gridInventory.Elements.Count; ++i)
			{
				GameObject obj = m_gridInventory.GetElement(i);
				if (obj == null)
				{
					continue;
				}

				FMShopSkillListItem skillObj = obj.GetComponent<FMShopSkillListItem>();
				skillObj.SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);
			}
			m_nItemIdx_inSkill = skillData.my_nation_item_idx;
			sender.GetComponent<FMShopSkillListItem>().SetChecked(true, FMShopSkillListItem.eCheckType.CheckType_Bg);

			if (m_eSelectNation == MB_NATION.NULL)
			{
				// With no nation selected, the info popup shows instead of the preview. Its close
				// callback clears the marks and forgets the selection.
				FMNationSkillInfoPopup popup = MBUIStateManager.Instance.PushNationSkillInfo(skillData, FMNationSkillInfoPopup.eOpenArea.OpenArea_SkillManage);
				if(popup != null)
                {
					popup.onCloseStart = (()=> {
						for (int i = 0; i < m_gridInventory.Elements.Count; ++i)
						{
							GameObject obj = m_gridInventory.GetElement(i);
							if (obj == null)
							{
								continue;
							}

							FMShopSkillListItem skillObj = obj.GetComponent<FMShopSkillListItem>();
							skillObj.SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);
						}
						m_nItemIdx_inSkill = -1;
					});
                }

				return;
			}

			FMNationSkillDesignData skillDesignData = MBDesignData.GetNationSkillData(skillData.id);
			// 선정된 스킬 데이터 셋...
			selectIconData = MBDesignData.GetNationSkillData(skillData.id);
			// SetEquipBtn reads the design data just stored in selectIconData, and later nation
			// clicks reuse it.
			SetEquipBtn();


			m_lbPreviewSkillName.text = skillDesignData.name;

			// description_4 is a format string that takes the active percentage for the skill's
			// variety, grade and level. The max line repeats it for max_level.
			int nPreviewPct = MBDesignData.GetSkillActivePctData(skillDesignData.skill_variety, skillData.grade, skillData.level);
			m_lbPreviewSkillText.text = string.Format(skillDesignData.description_4, nPreviewPct);

			// Design data with both max levels at 0 means the skill cannot grow, so the max
			// preview is replaced by the none label.
			if (skillDesignData.max_level == 0 && skillDesignData.basic_max_level == 0)
			{
				m_goPreviewMaxTitle.SetActive(false);
				m_lbPreviewMaxTitle.text = string.Empty;
				m_lbPreviewMaxText.text = string.Empty;
				m_lbPreviewMaxNone.gameObject.SetActive(true);
			}
			else
			{
				m_goPreviewMaxTitle.SetActive(true);
				m_lbPreviewMaxTitle.text = string.Format("MAX+{0}강화시", skillDesignData.max_level); ;
				int maxPreviewPct = MBDesignData.GetSkillActivePctData(skillDesignData.skill_variety, skillData.grade, skillDesignData.max_level);
				m_lbPreviewMaxText.text = string.Format(skillDesignData.description_4, maxPreviewPct);
				m_lbPreviewMaxNone.gameObject.SetActive(false);
			}

			// 맵라인 존재유무
			if (skillDesignData.description_6 == "0")
			{
				// A description_6 of "0" hides the map line tag; any other value is shown as the
				// tag's text.
				if (m_objLineTag != null)
					m_objLineTag.SetActive(false);
			}
			else if (m_objLineTag != null)
			{
				if (m_objLineTag != null)
					m_objLineTag.SetActive(true);

				if (m_labelLineTag != null)
				{
					m_labelLineTag.text = skillDesignData.description_6;
				}
			}

			// A deck_limit of 0 hides the limit tag. Otherwise the tag moves right when the line
			// tag is shown beside it and left when it is not.
			if (skillDesignData.deck_limit == 0)
            {
				if (m_objLimitTag != null)
					m_objLimitTag.SetActive(false);
			}
			else
            {
				if (m_objLimitTag != null)
					m_objLimitTag.SetActive(true);

				if (m_labelLimitTag != null)
				{
					m_labelLimitTag.text = string.Format(MBText.menu_landmark_skill_limit, skillDesignData.deck_limit);
				}

				if (skillDesignData.description_6 != "0")
				{
					if (m_objLimitTag != null)
						m_objLimitTag.transform.localPosition = new Vector3(149f, 251f, 0f);
				}
				else
				{
					if (m_objLimitTag != null)
						m_objLimitTag.transform.localPosition = new Vector3(-36f, 251f, 0f);
				}
			}


			// Exactly one of these buttons shows: level up below max_level, merge at or above it.
			m_btnPreviewLevelUp.gameObject.SetActive(skillData.level < skillDesignData.max_level);
			m_btnPreviewMerge.gameObject.SetActive(skillData.level >= skillDesignData.max_level);


			Debug.Log1("data.deck_nation_code : " + skillData.deck_nation_code);
			// A deck_nation_code equal to the NULL nation means the skill is not equipped.
			if (skillData.deck_nation_code == (int)MB_NATION.NULL)
			{
				m_goPreviewCountryEmpty.SetActive(true);
				m_goPreviewCountry.SetActive(false);
				m_lbPreviewNationName.text = string.Empty;
			}
			else
			{
				m_goPreviewCountryEmpty.SetActive(false);
				m_goPreviewCountry.SetActive(true);
				m_sprPreviewFlag.spriteName = MBNationData.GetNationSpriteName((MB_NATION)skillData.deck_nation_code);
				m_lbPreviewNationName.text = MBNationData.GetNationName((MB_NATION)skillData.deck_nation_code);
			}

			m_previewSkillIcon.SetData_NoFlag(FMShopSkillListItem.eViewType.ViewType_Normal, skillData, null, false, 0.9f, false);

			SettingPreview(true);
			SettingGuide(false);
		}
		else if (m_eTab == eTab.eLevelUp)
		{
			FMNationSkillServerData skillData = sender.GetComponent<FMShopSkillListItem>().GetSkillData();
			StepLevelUpNationSkillElement(skillData, sender);
		}
		else if (m_eTab == eTab.eMerge)
		{
			FMNationSkillServerData skillData = sender.GetComponent<FMShopSkillListItem>().GetSkillData();
			StepMergeNationSkillElement(skillData, sender);
		}
	}

	/// <summary>
	/// Fills the merge slots. It rejects, in this order, skills not at max_level, skills whose
	/// design data allows no growth, and equipped skills. Clicking a skill already in a slot
	/// releases that slot. Slot 0 takes the base and shows the price and result grade; slot 1 takes
	/// a material and enables the merge button.
	/// </summary>
	public void StepMergeNationSkillElement(FMNationSkillServerData skillData, GameObject sender = null)
	{
		FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(skillData.id);
		if (skillData.level != designData.max_level)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_not_max);
			return;
		}
		if (designData.basic_max_level == 0 && designData.max_level == 0)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_cant_upgrade);
			return;
		}
		// An equipped skill can be neither base nor material.
		if (skillData.deck_nation_code != (int)MB_NATION.NULL)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_popup_alert2);
			return;
		}

		// 동일한 아이템을 슬롯에서 취소...
		if (m_listMergeInfoSkill[0].IsSkillInfo() && m_listMergeInfoSkill[0].GetSkillData().my_nation_item_idx == skillData.my_nation_item_idx)
		{
			OnClickedMergeRelease();
			return;
		}
		if (m_listMergeInfoSkill[1].IsSkillInfo() && m_listMergeInfoSkill[1].GetSkillData().my_nation_item_idx == skillData.my_nation_item_idx)
		{
			OnClickedMergeMaterialRelease();
			return;
		}

		if (m_listMergeInfoSkill[0].IsSkillInfo() == false)
		{
			m_listMergeInfoSkill[0].SetData(FMShopSkillListItem.eViewType.ViewType_Normal, skillData, null, false, 0.88f);
			m_listMergeInfoSkill[0].AddOnClickEvent(this, "OnClickedMergeRelease");
			m_listMergeInfoSkill[0].AddOnClickEvent_CloseButton(this, "OnClickedMergeRelease");
			m_listMergeInfoSkill[0].SetWidgetDepth(MERGE_STEP1_SKILLICON_CLICK_DEPTH);
			m_listMergeInfoSkill[0].gameObject.SetActive(true);
			m_listMergeTurn[0].gameObject.SetActive(false);
			for (int i = 0; i < m_listTurn.Length; ++i)
			{
				m_listTurn[i].gameObject.SetActive(i == 1);
			}

			// Both buttons get the gold price for the base grade; the off button stays visible
			// until a material is chosen.
			m_btnMerge.SetPriceTypeNew(MB_SHOP_TYPE_PRICE.GOLD);
			m_btnMerge.SetPriceMultiLabel(MBDesignData.GetNationSkillMergePrice(skillData.grade));

			m_btnMergeOff.SetPriceTypeNew(MB_SHOP_TYPE_PRICE.GOLD);
			m_btnMergeOff.SetPriceMultiLabel(MBDesignData.GetNationSkillMergePrice(skillData.grade));

			m_btnMerge.gameObject.SetActive(false);
			m_btnMergeOff.gameObject.SetActive(true);

			m_sprResultGrade.gameObject.SetActive(true);
			// Result index is grade + 1, capped at 5: grade 3 shows index 4, and grade 5 stays at
			// index 5.
			int nResultGrade = skillData.grade + 1;
			if (nResultGrade > 5)
			{
				nResultGrade = 5;
			}
			m_sprResultGrade.spriteName = m_arrGradeSpriteName[nResultGrade];
			Debug.Log(string.Format("## 결과등급 표시: {0}, {1}", nResultGrade, m_sprResultGrade.spriteName));

			if (sender != null)
			{
				for (int i = 0; i < m_gridInventory.Elements.Count; ++i)
				{
					GameObject obj = m_gridInventory.GetElement(i);
					if (obj == null)
					{
						continue;
					}

					FMShopSkillListItem skillObj = obj.GetComponent<FMShopSkillListItem>();
					skillObj.SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);
				}
				sender.GetComponent<FMShopSkillListItem>().SetChecked(true, FMShopSkillListItem.eCheckType.CheckType_Check);
			}

			// Choosing the base resets the scroll position; the material refresh below passes
			// false to keep it.
			RefreshInventoryElement(eInvenState.eMergeStep1);
		}
		else if (m_listMergeInfoSkill[1].IsSkillInfo() == false)
		{
			if (skillData.grade == m_listMergeInfoSkill[0].GetSkillData().grade) //동일한 등급만 가능...
			{
				m_listMergeInfoSkill[1].SetData(FMShopSkillListItem.eViewType.ViewType_Normal, skillData, null, false, 0.88f);
				m_listMergeInfoSkill[1].AddOnClickEvent(this, "OnClickedMergeMaterialRelease");
				m_listMergeInfoSkill[1].AddOnClickEvent_CloseButton(this, "OnClickedMergeMaterialRelease");
				m_listMergeInfoSkill[1].SetWidgetDepth(MERGE_STEP2_SKILLICON_CLICK_DEPTH);
				m_listMergeInfoSkill[1].gameObject.SetActive(true);
				m_listMergeTurn[1].gameObject.SetActive(false);
				for (int i = 0; i < m_listTurn.Length; ++i)
				{
					m_listTurn[i].gameObject.SetActive(i == 2);
					if (i == 2)
					{
						// The format call replaces the label text, so the original text is kept
						// and used as the format every time.
						if (m_strTurnFormat == null)
						{
							m_strTurnFormat = m_listTurn[i].text;
						}
						// For example, a grade 2 material formats 3 into the kept text.
						m_listTurn[i].text = string.Format(m_strTurnFormat, (skillData.grade + 1));
					}
				}

				m_btnMerge.gameObject.SetActive(true);
				m_btnMergeOff.gameObject.SetActive(false);

				if (sender != null)
				{
					for (int i = 0; i < m_gridInventory.Elements.Count; ++i)
					{
						GameObject obj = m_gridInventory.GetElement(i);
						if (obj == null)
						{
							continue;
						}

						FMShopSkillListItem skillObj = obj.GetComponent<FMShopSkillListItem>();
						// Keeps the base's check while clearing every other row's.
						if (skillObj.GetSkillData().my_nation_item_idx == m_listMergeInfoSkill[0].GetSkillData().my_nation_item_idx)
						{
							continue;
						}
						skillObj.SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);
					}
					sender.GetComponent<FMShopSkillListItem>().SetChecked(true, FMShopSkillListItem.eCheckType.CheckType_Check);
				}

				RefreshInventoryElement(eInvenState.eMergeStep2, false);
			}
			else
			{
				// A material of a different grade is refused with a popup, and both slots stay as
				// they were.
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_popup_alert1);
			}
		}
	}

	/// <summary>
	/// Fills the level-up slots, and clicking a skill already in a slot releases it. Slot 0 accepts
	/// a skill whose max_level is above 0 and whose level is below it. The step is super once level
	/// has reached basic_max_level: with basic 5 and max 7, level 5 is super. Slot 1 takes a
	/// material after checks, asking first when it has a higher grade or a level above 0.
	/// </summary>
	public void StepLevelUpNationSkillElement(FMNationSkillServerData skillData, GameObject sender = null)
	{
		FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(skillData.id);
		if (m_listLevelUpInfoSkill[0].IsSkillInfo() && m_listLevelUpInfoSkill[0].GetSkillData().my_nation_item_idx == skillData.my_nation_item_idx)
		{
			OnClickedLevelUpRelease();
			return;
		}
		if (m_listLevelUpInfoSkill[1].IsSkillInfo() && m_listLevelUpInfoSkill[1].GetSkillData().my_nation_item_idx == skillData.my_nation_item_idx)
		{
			OnClickedLevelUpMaterialRelease();
			return;
		}

		if (m_listLevelUpInfoSkill[0].IsSkillInfo() == false)
		{
			if (designData.max_level == 0)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_upgrade_cant_skill);
				return;
			}

			if (skillData.level >= designData.max_level)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_upgrade_material_select_alert5);
				return;
			}

			// Super mode switches the titles, the max label target and the inventory filter, which
			// then keeps only same-grade materials.
			bool bSuperLevelUp = skillData.level >= designData.basic_max_level;

			m_listLevelUpInfoSkill[0].SetData(FMShopSkillListItem.eViewType.ViewType_Normal, skillData, null, false, 0.88f);
			m_listLevelUpInfoSkill[0].AddOnClickEvent(this, "OnClickedLevelUpRelease");
			m_listLevelUpInfoSkill[0].AddOnClickEvent_CloseButton(this, "OnClickedLevelUpRelease");
			m_listLevelUpInfoSkill[0].SetWidgetDepth(LEVELUP_STEP1_SKILLICON_CLICK_DEPTH);

			m_lbStep1Default.gameObject.SetActive(false);
			m_lbStep1Name.text = designData.name;
			int nPctLevel = MBDesignData.GetSkillActivePctData(designData.skill_variety, skillData.grade, skillData.level);
			m_lbStep1Text.text = string.Format(designData.description_4, nPctLevel);

			if (bSuperLevelUp == true)
			{
				m_lbMaxLevelUp.text = string.Format(MBText.menu_skill_tap_upgrade_trsdc_upgrade, designData.max_level);
				m_lbMaxLevelUp_Select.text = m_lbMaxLevelUp.text;
			}
			else
			{
				m_lbMaxLevelUp.text = string.Format(MBText.menu_skill_tap_upgrade_nomal_upgrade, designData.basic_max_level);
				m_lbMaxLevelUp_Select.text = m_lbMaxLevelUp.text;
			}

			m_lbMaxLevelUp.gameObject.SetActive(true);
			m_lbMaxLevelUp_Select.gameObject.SetActive(false);

			m_goMaxOff.SetActive(false);
			m_goMaxOn.SetActive(true);
			int nMaxPctLevel = MBDesignData.GetSkillActivePctData(designData.skill_variety, skillData.grade, designData.max_level);
			m_lbMaxDesc.text = string.Format(designData.description_4, nMaxPctLevel);

			m_btnLevelUp.SetPriceTypeNew(MB_SHOP_TYPE_PRICE.GOLD);
			// The price depends on the base's grade and current level; the off button stays
			// visible until a material is set.
			m_btnLevelUp.SetPriceMultiLabel(MBDesignData.GetNationSkillLevelUpPrice(skillData.grade, skillData.level));

			m_btnLevelUpOff.SetPriceTypeNew(MB_SHOP_TYPE_PRICE.GOLD);
			m_btnLevelUpOff.SetPriceMultiLabel(MBDesignData.GetNationSkillLevelUpPrice(skillData.grade, skillData.level));

			m_btnLevelUp.gameObject.SetActive(false);
			m_btnLevelUpOff.gameObject.SetActive(true);

			if (sender != null)
			{
				for (int i = 0; i < m_gridInventory.Elements.Count; ++i)
				{
					GameObject obj = m_gridInventory.GetElement(i);
					if (obj == null)
					{
						continue;
					}

					FMShopSkillListItem skillObj = obj.GetComponent<FMShopSkillListItem>();
					skillObj.SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);
				}
				sender.GetComponent<FMShopSkillListItem>().SetChecked(true, FMShopSkillListItem.eCheckType.CheckType_Bg);
			}

			// Super steps filter by the base's grade; plain steps filter only by equipped state.
			if (bSuperLevelUp == true)
			{
				RefreshInventoryElement(eInvenState.eSuperLevelUpStep1);
			}
			else
			{
				RefreshInventoryElement(eInvenState.eLevelUpStep1);
			}
		}
		else if (m_listLevelUpInfoSkill[1].IsSkillInfo() == false)
		{
			FMNationSkillDesignData resultData = MBDesignData.GetNationSkillData(m_listLevelUpInfoSkill[0].GetSkillData().id);
			// Super mode is derived again from slot 0, since it is not stored anywhere.
			bool bSuperLevelUp = m_listLevelUpInfoSkill[0].GetSkillData().level >= resultData.basic_max_level;
			if (bSuperLevelUp)
			{
				if (m_listLevelUpInfoSkill[0].GetSkillData().grade != skillData.grade)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_upgrade_material_select_alert4);
					return;
				}
			}

			// An equipped skill cannot be used as material.
			if (skillData.deck_nation_code != (int)MB_NATION.NULL)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_popup_alert2);
				return;
			}

			string strNtf = string.Empty;
			bool bPopup = false;
			// Only one warning applies: a higher-grade material takes priority over a material
			// with a level above 0.
			if (m_listLevelUpInfoSkill[0].GetSkillData().grade < skillData.grade)
			{
				bPopup = true;
				strNtf = MBText.menu_skill_tap_upgrade_material_select_alert1;
			}
			else if (skillData.level > 0)
			{
				bPopup = true;
				strNtf = MBText.menu_skill_tap_upgrade_material_select_alert2;
			}

			// Fills slot 1 and refreshes. It runs directly when there is no warning, or from the
			// popup's confirm button, so cancelling leaves slot 1 empty.
			System.Action onBtn0 = (() =>
			{
				m_listLevelUpInfoSkill[1].SetData(FMShopSkillListItem.eViewType.ViewType_Normal, skillData, null, false, 0.88f);
				m_listLevelUpInfoSkill[1].AddOnClickEvent(this, "OnClickedLevelUpMaterialRelease");
				m_listLevelUpInfoSkill[1].AddOnClickEvent_CloseButton(this, "OnClickedLevelUpMaterialRelease");
				m_listLevelUpInfoSkill[1].SetWidgetDepth(LEVELUP_STEP2_SKILLICON_CLICK_DEPTH);

				m_btnLevelUp.gameObject.SetActive(true);
				m_btnLevelUpOff.gameObject.SetActive(false);

				m_lbStep2Default.gameObject.SetActive(false);
				m_goStep2Select.SetActive(true);
				m_lbStep2Name.text = MBText.menu_skill_tap_upgrade_material_sub2;
				// Shows the success percentage for the base and material grades, so 45 becomes
				// "45%".
				m_lbStep2Text.text = string.Format("{0}%", MBDesignData.GetNationSkillLevelUpPct(m_listLevelUpInfoSkill[0].GetSkillData().grade, skillData.grade));

				m_lbMaxLevelUp.gameObject.SetActive(false);
				m_lbMaxLevelUp_Select.gameObject.SetActive(true);

				if (sender != null)
				{
					for (int i = 0; i < m_gridInventory.Elements.Count; ++i)
					{
						GameObject obj = m_gridInventory.GetElement(i);
						if (obj == null)
						{
							continue;
						}

						FMShopSkillListItem skillObj = obj.GetComponent<FMShopSkillListItem>();
						if (skillObj.GetSkillData().my_nation_item_idx == m_listLevelUpInfoSkill[0].GetSkillData().my_nation_item_idx)
						{
							continue;
						}
						skillObj.SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);
					}
					sender.GetComponent<FMShopSkillListItem>().SetChecked(true, FMShopSkillListItem.eCheckType.CheckType_Check);
				}

				if (bSuperLevelUp == true)
				{
					RefreshInventoryElement(eInvenState.eSuperLevelUpStep2, false);
				}
				else
				{
					RefreshInventoryElement(eInvenState.eLevelUpStep2, false);
				}
			});

			if (bPopup == true)
			{
				MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, strNtf, true);
				popup.m_onBtn0 = onBtn0;
			}
			else
			{
				onBtn0();
			}
		}
	}

	/// <summary>
	/// Opens the info popup for the skill equipped in the nation detail row.
	/// </summary>
	public void OnClickedNationDetailElement(GameObject sender)
	{
		AllOnClicked();

		FMNationSkillServerData skillData = sender.GetComponent<FMShopSkillListItem>().GetSkillData();
		MBUIStateManager.Instance.PushNationSkillInfo(skillData, FMNationSkillInfoPopup.eOpenArea.OpenArea_SkillManage);
	}

	/// <summary>
	/// Empties both level-up slots, resets the price to 0 and the labels and titles to the plain
	/// step, clears the checks, and returns to the all-skills list. It also resets the tab when it
	/// opens and after a failed or final level-up.
	/// </summary>
	public void OnClickedLevelUpRelease()
	{
		MBSoundManager.Instance().PlayOneShot(MBRes.Snd_touch);

		m_listLevelUpInfoSkill[0].SetData(FMShopSkillListItem.eViewType.ViewType_Empty);
		m_listLevelUpInfoSkill[1].SetData(FMShopSkillListItem.eViewType.ViewType_Empty);

		m_btnLevelUpOff.SetPriceTypeNew(MB_SHOP_TYPE_PRICE.GOLD);
		m_btnLevelUpOff.SetPriceMultiLabel(0);

		m_btnLevelUp.gameObject.SetActive(false);
		m_btnLevelUpOff.gameObject.SetActive(true);

		m_lbStep1Default.gameObject.SetActive(true);
		m_lbStep1Name.text = string.Empty;
		m_lbStep1Text.text = string.Empty;

		m_lbStep2Default.gameObject.SetActive(true);
		m_lbStep2Name.text = string.Empty;
		m_lbStep2Text.text = string.Empty;
		m_goStep2Select.SetActive(false);

		m_goMaxOff.SetActive(true);
		m_goMaxOn.SetActive(false);
		m_lbMaxDesc.text = string.Empty;
		m_lbMaxLevelUp.text = string.Empty;
		m_lbMaxLevelUp.gameObject.SetActive(true);
		m_lbMaxLevelUp_Select.gameObject.SetActive(false);

		m_lbStep1Title.text = MBText.menu_skill_tap_upgrade_main_nomal_skill;
		m_lbStep2Title.text = MBText.menu_skill_tap_upgrade_nomal_material;

		for (int i = 0; i < m_gridInventory.Elements.Count; ++i)
		{
			GameObject obj = m_gridInventory.GetElement(i);
			if (obj == null)
			{
				continue;
			}

			FMShopSkillListItem skillObj = obj.GetComponent<FMShopSkillListItem>();
			skillObj.SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);
		}

		// Refreshes as eAllView rather than eLevelUpView, which is why the level-up titles are set
		// directly above.
		RefreshInventoryElement(eInvenState.eAllView);
	}

	/// <summary>
	/// Empties only the material slot and returns to step 1 for the base, plain or super depending
	/// on its level. Slot 0 must hold a skill, because its data is read without a check.
	/// </summary>
	public void OnClickedLevelUpMaterialRelease()
	{
		MBSoundManager.Instance().PlayOneShot(MBRes.Snd_touch);

		m_listLevelUpInfoSkill[1].SetData(FMShopSkillListItem.eViewType.ViewType_Empty);

		m_btnLevelUp.gameObject.SetActive(false);
		m_btnLevelUpOff.gameObject.SetActive(true);

		m_lbStep2Default.gameObject.SetActive(true);
		m_lbStep2Name.text = string.Empty;
		m_lbStep2Text.text = string.Empty;
		m_goStep2Select.SetActive(false);

		m_lbMaxLevelUp.gameObject.SetActive(true);
		m_lbMaxLevelUp_Select.gameObject.SetActive(false);

		for (int i = 0; i < m_gridInventory.Elements.Count; ++i)
		{
			GameObject obj = m_gridInventory.GetElement(i);
			if (obj == null)
			{
				continue;
			}

			FMShopSkillListItem skillObj = obj.GetComponent<FMShopSkillListItem>();
			if (skillObj == null)
			{
				continue;
			}

			if (skillObj.GetSkillData().my_nation_item_idx == m_listLevelUpInfoSkill[0].GetSkillData().my_nation_item_idx)
			{
				continue;
			}
			skillObj.SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);
		}

		FMNationSkillDesignData resultData = MBDesignData.GetNationSkillData(m_listLevelUpInfoSkill[0].GetSkillData().id);
		if (m_listLevelUpInfoSkill[0].GetSkillData().level >= resultData.basic_max_level)
		{
			RefreshInventoryElement(eInvenState.eSuperLevelUpStep1, false);
		}
		else
		{
			RefreshInventoryElement(eInvenState.eLevelUpStep1, false);
		}
	}

	/// <summary>
	/// Entry from the skill preview. It checks that the skill can still level (max_level above 0
	/// and level below it), keeps its index, and switches tab, where OnClickedTab preselects it.
	/// </summary>
	public void OnClickedGoLevelUp(FMShopSkillListItem skillObj)
	{
		AllOnClicked();

		if (skillObj.GetSkillData() == null)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_unknow_skill);
			return;
		}

		FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(skillObj.GetSkillData().id);
		if (designData.max_level == 0)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_upgrade_cant_skill);
			return;
		}

		if (designData.max_level <= skillObj.GetSkillData().level)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_upgrade_material_select_alert5);
			return;
		}

		m_nItemIdx_GoLevelUp = skillObj.GetSkillData().my_nation_item_idx;
		SetTab(eTab.eLevelUp);
	}

	/// <summary>
	/// Merge entry from a list item. It applies the same checks as the merge slot filler, then
	/// keeps the index for OnClickedTab.
	/// </summary>
	public void OnClickedGoMerge(FMShopSkillListItem skillObj)
	{
		AllOnClicked();

		if (skillObj.GetSkillData() == null)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_unknow_skill);
			return;
		}

		FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(skillObj.GetSkillData().id);
		if (designData.max_level != skillObj.GetSkillData().level)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_not_max);
			return;
		}

		if (designData.max_level == 0 && designData.basic_max_level == 0)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_cant_upgrade);
			return;
		}

		if (skillObj.GetSkillData().deck_nation_code != (int)MB_NATION.NULL)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_popup_alert2);
			return;
		}

		m_nItemIdx_Merge = skillObj.GetSkillData().my_nation_item_idx;
		SetTab(eTab.eMerge);
	}

	/// <summary>
	/// Same as OnClickedGoMerge but for raw data; the max-level popup after a level-up calls it.
	/// </summary>
	public void OnClickedGoMerge_Data(FMNationSkillServerData skillData)
	{
		AllOnClicked();

		if (skillData == null)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_unknow_skill);
			return;
		}

		FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(skillData.id);
		if (designData.max_level != skillData.level)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_not_max);
			return;
		}

		if (designData.max_level == 0 && designData.basic_max_level == 0)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_cant_upgrade);
			return;
		}

		if (skillData.deck_nation_code != (int)MB_NATION.NULL)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_popup_alert2);
			return;
		}

		m_nItemIdx_Merge = skillData.my_nation_item_idx;
		SetTab(eTab.eMerge);
	}

	/// <summary>
	/// Sends a level-up for slot 0 with slot 1 as its only material after the gold check, so both
	/// slots must be filled. The response turns touch off, plays the effect, updates currency and
	/// refreshes. After 1 s it shows the result popup, reloads slot 0 or resets the tab, and
	/// releases the flag and touch.
	/// </summary>
	public void OnClickedLevelUp()
	{
		AllOnClicked();

		if (isReqMerge == true || isReqLevelUp == true)
		{
			return;
		}

		int nSkillLevelUpPrice = 0;

		int nLevelUpItemIdx = 0;
		List<int> listMaterialIdx = new List<int>();

		nLevelUpItemIdx = m_listLevelUpInfoSkill[0].GetSkillData().my_nation_item_idx;
		listMaterialIdx.Add(m_listLevelUpInfoSkill[1].GetSkillData().my_nation_item_idx);

		int skillGrade = m_listLevelUpInfoSkill[0].GetSkillData().grade;
		int skillLevel = m_listLevelUpInfoSkill[0].GetSkillData().level;
		// The price is computed before the request, from the base's grade and level before the
		// upgrade.
		nSkillLevelUpPrice = MBDesignData.GetNationSkillLevelUpPrice(skillGrade, skillLevel);

		System.Action onAfterBuyCash = (() =>
		{
			isReqLevelUp = true;
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncNationItemLevelUp(nLevelUpItemIdx, listMaterialIdx, m_errorRetCode, new NetResponse((ret) =>
			{
				MBGlobal.Instance().m_MainFrame.EnableTouch(false);

				if (m_errorRetCode.contents != 1)
				{
					PushErrorPopup_NetworkHTTP(m_errorRetCode);
					m_errorRetCode.contents = 1;
				}

				if (ret.isSuccess() == true)
				{
					// An is_level_up of 1 means the level rose; the result popup receives this
					// flag.
					int is_level_up = ret.retdata["is_level_up"].AsInt;

					MBSoundManager.Instance().PlayOneShot(MBRes.Snd_skill_upgrade_material);

					if (is_level_up == 1)
					{
						m_animLevelUp.enabled = true;
						m_animLevelUp.Rebind();
						m_animLevelUp.Play("LevelUp_Effect_ani");
					}
					else
					{
						m_animLevelUp.enabled = true;
						m_animLevelUp.Rebind();
						m_animLevelUp.Play("LevelUp_Effect_ani");
					}

					int nResultPriceType = ret.retdata["result_price_type"].AsInt;
					int nResultPrice = ret.retdata["result_price"].AsInt;
					MBTopInfomation.Instance.RefreshCashes(nResultPriceType, nResultPrice);


					// Reads the updated skill from user data by item index. Below max the matching
					// step 1 stays open; at max_level the tab goes back to the view state.
					FMNationSkillServerData data = MBUserInfo.Instance.GetNationSkillData(nLevelUpItemIdx);
					FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(data.id);
					if (data.level != designData.max_level)
					{
						if (data.level >= designData.basic_max_level)
						{
							RefreshInventoryElement(eInvenState.eSuperLevelUpStep1);
						}
						else
						{
							RefreshInventoryElement(eInvenState.eLevelUpStep1);
						}						
					}
					else
					{
						RefreshInventoryElement(eInvenState.eLevelUpView);
					}

					MBGlobal.Instance().DelayFunc(1.0f, () =>
					{
						FMNationSkillLevelUpPopup levelUpPopup = MBUIStateManager.Instance.PushNationSkillLevelUp(data, is_level_up == 1);

						// Reaching basic_max_level chains a notice after the popup closes.
						// Reaching max_level instead offers to open merge for the skill, which is
						// refused while the skill is equipped.
						if (is_level_up == 1 && data.level == designData.basic_max_level)
						{
							if (levelUpPopup != null)
							{
								levelUpPopup.onClose = () =>
								{
									MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_upgrade_5level_success);
								};
							}
						}
						else if (is_level_up == 1 && data.level == designData.max_level && levelUpPopup != null)
						{
							levelUpPopup.onClose = () =>
							{
								MBBasicBtn2Popup mergePopup = MBUIStateManager.Instance.PushPopupBasic2Btn(string.Empty, MBText.menu_skill_tap_upgrade_7level_success, MBText.menu_skill_popup_btn_compose, MBText.menu_skill_tap_upgrade_btn_ok, true);
								mergePopup.m_onBtn0 = () =>
								{
									if (data.deck_nation_code != (int)MB_NATION.NULL)
									{
										MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_compose_popup_alert2);
									}
									else
									{
										OnClickedGoMerge_Data(data);
									}
								};
							};
						}

						// Below max, the slot is reloaded with the new level and price and the
						// material slot is released, so another level-up can follow; at max the
						// whole tab resets.
						if (data.level != designData.max_level)
						{
							m_listLevelUpInfoSkill[0].SetData(FMShopSkillListItem.eViewType.ViewType_Normal, data);
							m_listLevelUpInfoSkill[0].SetCloseButton(true);
							m_lbStep1Default.gameObject.SetActive(false);
							m_lbStep1Name.text = designData.name;
							int nPctLevel = MBDesignData.GetSkillActivePctData(designData.skill_variety, data.grade, data.level);
							m_lbStep1Text.text = string.Format(designData.description_4, nPctLevel);

							if(data.level >= designData.basic_max_level)
                            {
								m_lbMaxLevelUp.text = string.Format(MBText.menu_skill_tap_upgrade_trsdc_upgrade, designData.max_level);
								m_lbMaxLevelUp_Select.text = m_lbMaxLevelUp.text;
							}
							else
                            {
								m_lbMaxLevelUp.text = string.Format(MBText.menu_skill_tap_upgrade_nomal_upgrade, designData.basic_max_level);
								m_lbMaxLevelUp_Select.text = m_lbMaxLevelUp.text;
							}

							m_lbMaxLevelUp.gameObject.SetActive(true);
							m_lbMaxLevelUp_Select.gameObject.SetActive(false);

							m_goMaxOff.SetActive(false);
							m_goMaxOn.SetActive(true);
							int nMaxPctLevel = MBDesignData.GetSkillActivePctData(designData.skill_variety, data.grade, designData.max_level);
							m_lbMaxDesc.text = string.Format(designData.description_4, nMaxPctLevel);

							m_btnLevelUp.SetPriceTypeNew(MB_SHOP_TYPE_PRICE.GOLD);
							m_btnLevelUp.SetPriceMultiLabel(MBDesignData.GetNationSkillLevelUpPrice(data.grade, data.level));

							m_btnLevelUpOff.SetPriceTypeNew(MB_SHOP_TYPE_PRICE.GOLD);
							m_btnLevelUpOff.SetPriceMultiLabel(MBDesignData.GetNationSkillLevelUpPrice(data.grade, data.level));

							OnClickedLevelUpMaterialRelease();
						}
						else
						{
							OnClickedLevelUpRelease();
						}

						isReqLevelUp = false;
						MBGlobal.Instance().m_MainFrame.EnableTouch(true);
						Debug.Log("#### 터치풀림");
					});

					// The nation grid is redrawn at once, before the delayed part runs.
					m_gridNation.RefreshScrollElement();
				}
				else
				{
					// On failure the slots clear at once, and the flag and touch are released
					// without delay.
					OnClickedLevelUpRelease();

					isReqLevelUp = false;
					MBGlobal.Instance().m_MainFrame.EnableTouch(true);
				}
			})));
		});

		MBUtil.CheckForBuy( MB_SHOP_TYPE_PRICE.GOLD, nSkillLevelUpPrice, onAfterBuyCash);
	}

	/// <summary>
	/// Sends the merge of the two slot skills after the gold check, first asking for confirmation
	/// when either has grade 5 or more. On success it keeps the first item of new_nation_item.
	/// After 1.5 s it clears the slots, shows the result popup, and releases the flag and touch.
	/// </summary>
	public void OnClickedMerge()
	{
		AllOnClicked();

		if (isReqMerge == true || isReqLevelUp == true)
		{
			return;
		}

		List<int> listMaterialIdx = new List<int>();
		listMaterialIdx.Add(m_listMergeInfoSkill[0].GetSkillData().my_nation_item_idx);
		listMaterialIdx.Add(m_listMergeInfoSkill[1].GetSkillData().my_nation_item_idx);

		int skillGrade = m_listMergeInfoSkill[0].GetSkillData().grade;
		// The merge price depends only on the base grade.
		int nSkillMergePrice = MBDesignData.GetNationSkillMergePrice(skillGrade);

		System.Action OnMerge = (() =>
		{
			MBUtil.CheckForBuy(MB_SHOP_TYPE_PRICE.GOLD, nSkillMergePrice, () =>
			{
				isReqMerge = true;
				StartCoroutine(MBNetworkHTTP.Instance().RequestFuncNationItemGradelUp(listMaterialIdx, m_errorRetCode, new NetResponse((ret) =>
				{
					MBGlobal.Instance().m_MainFrame.EnableTouch(false);

					if (m_errorRetCode.contents != 1)
					{
						PushErrorPopup_NetworkHTTP(m_errorRetCode);
						m_errorRetCode.contents = 1;
					}

					if (ret.isSuccess() == true)
					{
						MBSoundManager.Instance().PlayOneShot(MBRes.Snd_skill_compose_ready_go);

						m_animMerge.enabled = true;
						m_animMerge.Rebind();
						m_animMerge.Play("Merge_Effect_ani");

						// 합성결과 아이템
						int merge_item_idx = 0;
						// Only the first array entry is read; a missing or empty array leaves
						// merge_item_idx at 0.
						SimpleJSON.JSONArray jsonChangeList = ret.retdata["new_nation_item"].AsArray;
						if (jsonChangeList != null)
						{
							for (int i = 0; i < jsonChangeList.Count; ++i)
							{
								merge_item_idx = jsonChangeList[i]["my_nation_item_idx"].AsInt;
								break;
							}
						}

						int nResultPriceType = ret.retdata["result_price_type"].AsInt;
						int nResultPrice = ret.retdata["result_price"].AsInt;
						MBTopInfomation.Instance.RefreshCashes(nResultPriceType, nResultPrice);

						// 임시 딜레이...
						MBGlobal.Instance().DelayFunc(1.5f, () =>
						{
							OnClickedMergeRelease();

							FMNationSkillServerData mergeItem = MBUserInfo.Instance.GetNationSkillData(merge_item_idx);
							MBUIStateManager.Instance.PushNationSkillMerge(mergeItem);

							isReqMerge = false;
							MBGlobal.Instance().m_MainFrame.EnableTouch(true);
							RefreshInventoryElement(eInvenState.eMergeView);
						});
					}
					else
					{
						isReqMerge = false;
						MBGlobal.Instance().m_MainFrame.EnableTouch(true);
					}
				})));
			});
		});

		if (m_listMergeInfoSkill[0].GetSkillData().grade >= 5 || m_listMergeInfoSkill[1].GetSkillData().grade >= 5)
		{
			MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2Btn(string.Empty, MBText.menu_skill_slot_compose_s, MBText.menu_skill_popup_btn_compose, MBText.button_Cancel, true);
			popup.m_onBtn0 = OnMerge;
		}
		else
		{
			OnMerge();
		}

	}

	/// <summary>
	/// Clears every merge slot, the material markers, the price and the result grade, then returns
	/// to the merge view.
	/// </summary>
	public void OnClickedMergeRelease()
	{
		MBSoundManager.Instance().PlayOneShot(MBRes.Snd_touch);

		m_listMergeInfoSkill[0].SetData(FMShopSkillListItem.eViewType.ViewType_Empty, null, null, false, 1f);
		m_listMergeInfoSkill[1].SetData(FMShopSkillListItem.eViewType.ViewType_Empty, null, null, false, 1f);
		m_listMergeInfoSkill[2].SetData(FMShopSkillListItem.eViewType.ViewType_Empty, null, null, false, 1f);

		m_btnMerge.gameObject.SetActive(false);
		m_btnMergeOff.gameObject.SetActive(true);
		m_btnMergeOff.SetPriceTypeNew(MB_SHOP_TYPE_PRICE.GOLD);
		m_btnMergeOff.SetPriceMultiLabel(0);

		for (int i = 0; i < m_goSelectedMaterial.Length; ++i)
		{
			m_goSelectedMaterial[i].SetActive(false);
		}

		for (int i = 0; i < m_listMergeInfoSkill.Length; ++i)
		{
			m_listMergeInfoSkill[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < m_listMergeTurn.Length; ++i)
		{
			m_listMergeTurn[i].gameObject.SetActive(true);
		}
		for (int i = 0; i < m_listTurn.Length; ++i)
		{
			m_listTurn[i].gameObject.SetActive(i == 0);
		}

		m_sprResultGrade.gameObject.SetActive(false);

		RefreshInventoryElement(eInvenState.eMergeView);
	}

	/// <summary>
	/// Drops only the material, showing turn label 1 and the base marker, then returns to choosing
	/// a material without resetting the scroll.
	/// </summary>
	public void OnClickedMergeMaterialRelease()
	{
		MBSoundManager.Instance().PlayOneShot(MBRes.Snd_touch);

		m_listMergeInfoSkill[1].SetData(FMShopSkillListItem.eViewType.ViewType_Empty, null, null, false, 1f);
		m_btnMerge.gameObject.SetActive(false);
		m_btnMergeOff.gameObject.SetActive(true);
		m_listMergeInfoSkill[1].gameObject.SetActive(false);
		m_listMergeTurn[1].gameObject.SetActive(true);
		for (int i = 0; i < m_listTurn.Length; ++i)
		{
			m_listTurn[i].gameObject.SetActive(i == 1);
		}
		for (int i = 0; i < m_goSelectedMaterial.Length; ++i)
		{
			m_goSelectedMaterial[i].SetActive(i == 0);
		}

		RefreshInventoryElement(eInvenState.eMergeStep1, false);
	}

	/// <summary>
	/// Selling is refused when nothing can be sold, or when a level-up or merge slot holds a skill,
	/// so a skill chosen there stays available.
	/// </summary>
	public void OnClickedOpenSalePopup()
	{
		AllOnClicked();

		if (SaleNationSkillPopup.GetSellNationSkillList().Count < 1)
		{
			MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, MBText.menu_skill_sell_not_skill);
			return;
		}

		if (m_eTab == eTab.eLevelUp)
		{
			if (m_listLevelUpInfoSkill[0].IsSkillInfo() || m_listLevelUpInfoSkill[1].IsSkillInfo())
			{
				MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, MBText.menu_skill_sell_upgrade_compose_cant);
				return;
			}
		}
		else if (m_eTab == eTab.eMerge)
		{
			if (m_listMergeInfoSkill[0].IsSkillInfo() || m_listMergeInfoSkill[1].IsSkillInfo())
			{
				MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, MBText.menu_skill_sell_upgrade_compose_cant);
				return;
			}
		}

		MBUIStateManager.Instance.PushPopupSaleNationSkillPopup(m_root.transform);
	}

	/// <summary>
	/// Offers to enlarge skill capacity and refuses once the deck size reaches
	/// nation_item_max_size. The popup shows the price type, price and size step; confirming runs
	/// the purchase check and then the request. The success popup reads the deck size after the
	/// response.
	/// </summary>
	public void OnClickedExtendSlot()
	{
		AllOnClicked();

		if (MBDesignData.nation_item_max_size <= MBUserInfo.Instance.m_nationskill_deck_size)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_slot_add_max);
			return;
		}

		string strMsg = string.Empty;

		MB_SHOP_TYPE_ITEM eRewardType = (MB_SHOP_TYPE_ITEM)MBDesignData.nation_item_price_type;
		strMsg = string.Format(MBText.menu_skill_tap_skill_add_inven, MBUtil.GetRewardTypeString(eRewardType), MBDesignData.nation_item_add_price, MBDesignData.nation_item_add_size);

		NetResponse onAfterBuyCash = new NetResponse((ret) =>
		{
			if (m_errorRetCode.contents != 1)
			{
				PushErrorPopup_NetworkHTTP(m_errorRetCode);
				m_errorRetCode.contents = 1;
			}

			if (ret.isSuccess() == true)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, string.Format(MBText.menu_skill_tap_skill_slot_buy_success, MBUserInfo.Instance.m_nationskill_deck_size));
				RefreshInventoryCount();

				int nResultPriceType = ret.retdata["result_price_type"].AsInt;
				int nResultPrice = ret.retdata["result_price"].AsInt;
				MBTopInfomation.Instance.RefreshCashes(nResultPriceType, nResultPrice);
			}
		});

		MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2Btn(string.Empty, strMsg, MBText.button_Confirm, MBText.button_Cancel, true);

		popup.m_onBtn0 = () =>
		{
			MBUtil.CheckForBuy(
				(MB_SHOP_TYPE_PRICE)MBDesignData.nation_item_price_type,
				MBDesignData.nation_item_add_price,
				() => { StartCoroutine(MBNetworkHTTP.Instance().RequestFuncNationItemAddDeckSize(m_errorRetCode, onAfterBuyCash)); });
		};
	}

	/// <summary>
	/// Opens the collection popup; OnClickedBackKey closes it before leaving the scene.
	/// </summary>
	public void OnClickedCollection()
	{
		AllOnClicked();

		MBUIStateManager.Instance.PushNationSkillCollection();
	}

	/// <summary>
	/// Equips the previewed skill into the selected nation's first active slot. It needs a nation
	/// and an active slot, respects deck_limit and the map line string, and asks first when the
	/// skill is equipped elsewhere. An occupied slot is refused.
	/// </summary>
	public void OnClickedEquipSkill(FMShopSkillListItem skillObj)
	{
		AllOnClicked();

		if (skillObj == null)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_unknow_skill);
			return;
		}

		if (m_eSelectNation == MB_NATION.NULL)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_mount_skill_no_country);
			SettingPreview(false);
			SettingGuide(true);
			return;
		}

		FMNationSkillServerData data = skillObj.GetSkillData();
		List<FMNationSkillSlotSeverData> listSlotData = MBUserInfo.Instance.GetNationSkillSlotDataList((int)m_eSelectNation);
		FMNationSkillSlotSeverData slotData = null;
		for (int i = 0; i < listSlotData.Count; ++i)
		{
			if (listSlotData[i].is_active == 1) // 오픈된 슬롯중에서 순서대로 처리...
			{
				slotData = listSlotData[i];
				break;
			}
		}

		// A nation with no active slot cannot take a skill.
		if (slotData == null)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_slot_empty_error);
			return;
		}

		FMNationSkillDesignData designData = MBDesignData.GetNationSkillData(data.id);
		if (designData != null)
		{
			if (designData.deck_limit > 0)
			{
				int limit = MBUserInfo.Instance.GetNationSkillEquipCount(data.id);
				if (designData.deck_limit <= limit)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_landmark_skill_equip_max);
					return;
				}
			}

			MB_NATION_GROUP line = MBUserInfo.Instance.GetMapLine(slotData.nation_code);
			bool bEnableLine = true;
			// map_line_deck is indexed from the end: FIRST_LINE reads index 3 and FOURTH_LINE
			// index 0. For example, "0110" blocks the first and fourth lines and allows the second
			// and third. A string shorter than 4 characters leaves every line allowed.
			char[] MapLine = designData.map_line_deck.ToCharArray();
			if (MapLine != null && MapLine.Length >= 4)
			{
				switch (line)
				{
					case MB_NATION_GROUP.FIRST_LINE:
						bEnableLine = MapLine[3] == '1';
						break;
					case MB_NATION_GROUP.SECOND_LINE:
						bEnableLine = MapLine[2] == '1';
						break;
					case MB_NATION_GROUP.THIRD_LINE:
						bEnableLine = MapLine[1] == '1';
						break;
					case MB_NATION_GROUP.FOURTH_LINE:
						bEnableLine = MapLine[0] == '1';
						break;
				}
			}
			if (bEnableLine == false)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_landmark_skill_impossible_line);
				return;
			}
		}

		// Clears the marks and the skill selection before the request. On success the nation grids
		// and inventory redraw and the preview closes.
		System.Action onProcChange = (() =>
		{
			for (int i = 0; i < m_gridInventory.Elements.Count; ++i)
			{
				GameObject obj = m_gridInventory.GetElement(i);
				if (obj == null)
				{
					continue;
				}

				obj.GetComponent<FMShopSkillListItem>().SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);
			}
			m_nItemIdx_inSkill = -1;
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncNationItemSaveDeck(data.my_nation_item_idx, (int)m_eSelectNation, slotData.order_seq, m_errorRetCode, new NetResponse((ret) =>
			{
				if (m_errorRetCode.contents != 1)
				{
					PushErrorPopup_NetworkHTTP(m_errorRetCode);
					m_errorRetCode.contents = 1;
				}

				if (ret.isSuccess() == true)
				{
					m_gridNation.RefreshScrollElement();
					m_gridNationDetail.RefreshScrollElement();
					RefreshInventoryElement(eInvenState.eAllView);

					SettingPreview(false);
					SettingGuide(true);
				}
			})));
		});

		// The slot counts as empty when its item index equals the NULL nation code.
		if (slotData.my_nation_item_idx == (int)MB_NATION.NULL)
		{
			if (data.deck_nation_code != (int)MB_NATION.NULL)
			{
				MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, MBText.menu_skill_auto_unmount_mount, true);
				popup.m_onBtn0 = onProcChange;
			}
			else
			{
				onProcChange();
			}
		}
		else
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_skill_alredy_skill);
		}
	}

	/// <summary>
	/// Removes the skill from its deck by saving it with nation 0 at its current deck_order_seq. It
	/// needs a selected nation with an active slot and an equipped skill.
	/// </summary>
	public void OnClickedReleaseSkill(FMShopSkillListItem skillObj)
	{
		AllOnClicked();

		if (skillObj == null)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_tap_unknow_skill);
			return;
		}

		if (m_eSelectNation == MB_NATION.NULL)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_mount_skill_no_country);
			SettingPreview(false);
			SettingGuide(true);
			return;
		}

		FMNationSkillServerData data = skillObj.GetSkillData();
		List<FMNationSkillSlotSeverData> listSlotData = MBUserInfo.Instance.GetNationSkillSlotDataList((int)m_eSelectNation);
		FMNationSkillSlotSeverData slotData = null;
		for (int i = 0; i < listSlotData.Count; ++i)
		{
			if (listSlotData[i].is_active == 1) // 오픈된 슬롯중에서 순서대로 처리...
			{
				slotData = listSlotData[i];
				break;
			}
		}

		// Both a missing active slot and an unequipped skill give the same slot error.
		if (slotData == null || data.deck_nation_code == (int)MB_NATION.NULL)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.menu_skill_slot_open_error);
			return;
		}

		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncNationItemSaveDeck(data.my_nation_item_idx, 0, data.deck_order_seq, m_errorRetCode, new NetResponse((ret) =>
		{
			if (m_errorRetCode.contents != 1)
			{
				PushErrorPopup_NetworkHTTP(m_errorRetCode);
				m_errorRetCode.contents = 1;
			}

			if (ret.isSuccess() == true)
			{
				m_gridNation.RefreshScrollElement();
				m_gridNationDetail.RefreshScrollElement();
				RefreshInventoryElement(eInvenState.eAllView);

				if (m_previewSkillIcon != null && m_previewSkillIcon.IsSkillInfo())
				{
					// Closes the preview only when its skill is one of the items in the returned
					// list.
					SimpleJSON.JSONArray jsonRelease = ret.retdata["req_deck_nation_item_list"].AsArray;
					if (jsonRelease != null)
					{
						for (int i = 0; i < jsonRelease.Count; ++i)
						{
							int nReleaseIdx = jsonRelease[i]["my_nation_item_idx"].AsInt;
							if (m_previewSkillIcon.GetSkillData() != null && m_previewSkillIcon.GetSkillData().my_nation_item_idx == nReleaseIdx)
							{
								SettingPreview(false);
								break;
							}
						}
					}
				}

				SettingGuide(!m_goPreview.activeSelf);
			}
		})));
	}

	/// <summary>
	/// Release started from the nation detail row's icon.
	/// </summary>
	public void OnClickedNationSkillDetail_Release(GameObject sender)
	{
		AllOnClicked();

		OnClickedReleaseSkill(sender.GetComponent<FMShopSkillListItem>());
	}

	/// <summary>
	/// Closing the preview brings back the guide for the current slot.
	/// </summary>
	public void OnClickedPreviewClose()
	{
		AllOnClicked();

		SettingPreview(false);
		SettingGuide(true);
	}

	/// <summary>
	/// Toggles the left panel. None-selected opens the nation list, the list goes to detail or
	/// none-selected depending on whether a nation is chosen, and detail opens the list. Any other
	/// value falls back to none-selected.
	/// </summary>
	public void OnCLickedNationsView()
	{
		Debug.Log1("m_nSkillTabViewState : " + m_nSkillTabViewState);
		AllOnClicked();

		if ((SkillViewState)m_nSkillTabViewState == SkillViewState.eNoneSelect)
		{
			SetSkillTabViewState((int)SkillViewState.eNation);
		}
		else if ((SkillViewState)m_nSkillTabViewState == SkillViewState.eNation)
		{
			if (m_eSelectNation == MB_NATION.NULL)
			{
				SetSkillTabViewState((int)SkillViewState.eNoneSelect);
			}
			else
			{
				SetSkillTabViewState((int)SkillViewState.eNationDetail);
			}
		}
		else if ((SkillViewState)m_nSkillTabViewState == SkillViewState.eNationDetail)
		{
			SetSkillTabViewState((int)SkillViewState.eNation);
		}
		else
		{
			Debug.Log("### 국가정보보기 선택창 상태오류");
			SetSkillTabViewState((int)SkillViewState.eNoneSelect);
		}
	}

	/// <summary>
	/// Selects the tab button and runs the same handler that a click would run.
	/// </summary>
	public void SetTab(eTab selectTab)
	{
		m_tab.Set((int)selectTab);
		OnClickedTab(m_tab);
	}

	/// <summary>
	/// Ignored while a request runs. It hides every tab panel, effect and animator and resets the
	/// filter and grade sort only on a real tab change, then sets up the new tab. For level-up and
	/// merge, a pending index from the Go handlers is looked up and passed to the step handler; if
	/// it is not found, the tab's view state is shown.
	/// </summary>
	public void OnClickedTab(MBUiTab tab)
	{
		AllOnClicked();

		if (isReqMerge == true || isReqLevelUp == true)
		{
			return;
		}

		m_helpTooltip.SetActive(false);

		m_objTabNationSkill.gameObject.SetActive(false);
		m_objTabMerge.gameObject.SetActive(false);
		m_objTabLevelUp.gameObject.SetActive(false);
		m_animLevelUp.enabled = false;
		m_animMerge.enabled = false;
		for (int i = 0; i < m_arrGoEffects.Length; ++i)
		{
			m_arrGoEffects[i].SetActive(false);
		}

		// 정렬 초기화
		if (m_eTab != (eTab)tab.SelectIndex)
		{
			// Runs only on a real tab change; m_eTab still holds the previous tab, since it is
			// assigned just below.
			OnClickedSortingEquip("0");

			SortingInventoryGrade(false);
		}

		m_eTab = (eTab)tab.SelectIndex;
		// Any skill-tab selection is dropped on every tab switch.
		m_nItemIdx_inSkill = -1;

		switch (m_eTab)
		{
			case eTab.eSkill:
				SetSkillTabViewState((int)SkillViewState.eNoneSelect);
				m_eSelectNation = MB_NATION.NULL;
				SettingPreview(false);
				SettingGuide(true);
				m_btnSaleSkill.SetActive(true);
				m_btnOffSaleSkill.SetActive(false);
				m_objInventory.relativeOffset = new Vector2(0f, 0f);
				m_objTabNationSkill.SetActive(true);

				RefreshInventoryElement(eInvenState.eAllView);
				break;
			case eTab.eLevelUp:
				m_objInventory.relativeOffset = new Vector2(0f, 0f);
				m_objTabLevelUp.SetActive(true);

				// The release runs first, so m_listInventoryData holds every skill when the
				// pending item is searched.
				OnClickedLevelUpRelease();
				m_btnLevelUp.gameObject.SetActive(false);
				m_btnLevelUpOff.gameObject.SetActive(true);

				m_btnSaleSkill.SetActive(false);
				m_btnOffSaleSkill.SetActive(true);

				if (m_nItemIdx_GoLevelUp > 0)
				{
					bool GoLevelUpSuccess = false;

					for (int i = 0; i < m_listInventoryData.Count; ++i)
					{
						if (m_nItemIdx_GoLevelUp == m_listInventoryData[i].my_nation_item_idx)
						{
							StepLevelUpNationSkillElement(m_listInventoryData[i]);
							GoLevelUpSuccess = true;
							break;
						}
					}
					m_nItemIdx_GoLevelUp = 0;

					if (GoLevelUpSuccess == false)
					{
						RefreshInventoryElement(eInvenState.eLevelUpView);
					}
				}
				else
				{
					RefreshInventoryElement(eInvenState.eLevelUpView);
				}
				break;
			case eTab.eMerge:
				// Slots are emptied and hidden here directly rather than through
				// OnClickedMergeRelease.
				for (int i = 0; i < m_listMergeInfoSkill.Length; ++i)
				{
					m_listMergeInfoSkill[i].SetData(FMShopSkillListItem.eViewType.ViewType_Empty);
					m_listMergeInfoSkill[i].gameObject.SetActive(false);
				}
				for (int i = 0; i < m_listMergeTurn.Length; ++i)
				{
					m_listMergeTurn[i].gameObject.SetActive(true);
				}
				for (int i = 0; i < m_listTurn.Length; ++i)
				{
					m_listTurn[i].gameObject.SetActive(i == 0);
				}
				m_sprResultGrade.gameObject.SetActive(false);
				m_objInventory.relativeOffset = new Vector2(0f, 0f);
				m_objTabMerge.SetActive(true);

				m_btnSaleSkill.SetActive(false);
				m_btnOffSaleSkill.SetActive(true);

				if (m_nItemIdx_Merge > 0)
				{
					bool GoMergeSuccess = false;

					// The search uses m_listInventoryData as left by the latest refresh.
					for (int i = 0; i < m_listInventoryData.Count; ++i)
					{
						if (m_nItemIdx_Merge == m_listInventoryData[i].my_nation_item_idx)
						{
							StepMergeNationSkillElement(m_listInventoryData[i]);
							GoMergeSuccess = true;
							break;
						}
					}
					m_nItemIdx_Merge = 0;

					if (GoMergeSuccess == false)
					{
						RefreshInventoryElement(eInvenState.eMergeView);
					}
				}
				else
				{
					RefreshInventoryElement(eInvenState.eMergeView);
				}
				break;
		}
		m_scrollViewInventory.ResetPosition();
	}


	/// <summary>
	/// Button that leaves the neutral state for ascending grade sorting.
	/// </summary>
	public void OnClickedSortingGradeNeutral()
    {
		AllOnClicked();

		SortingInventoryGrade(false);
	}

	/// <summary>
	/// Neutral state: hides the grade toggle and sorts stored skills by acquisition time descending
	/// without refreshing the grid, so the caller must refresh afterwards.
	/// </summary>
	public void OnNeutralSortingGrade()
	{
		AllOnClicked();

		m_toggleSortingGrade.gameObject.SetActive(false);
		m_btnSortingGradeNeutral.gameObject.SetActive(true);
		List<FMNationSkillServerData> listData = MBUserInfo.Instance.GetNationSkillServerData();
		listData.Sort(MBSort.SortByGetTimeDescending);
	}

	/// <summary>
	/// The toggle's state picks the order: off sorts ascending, on sorts descending.
	/// </summary>
	public void OnClickedSortingGrade(UIToggledObjects sender)
	{
		AllOnClicked();

		m_toggleSortingGrade.gameObject.SetActive(true);
		m_btnSortingGradeNeutral.gameObject.SetActive(false);
		List<FMNationSkillServerData> listData = MBUserInfo.Instance.GetNationSkillServerData();

		if (sender.IsToggle() == false)
		{
			listData.Sort(MBSort.SortByGradeAscending);
		}
		else
		{
			listData.Sort(MBSort.SortByGradeDescending);
		}

		RefreshInventoryElement(m_eInvenState);
	}

	/// <summary>
	/// Sets the grade toggle to the given state and sorts to match, so false gives ascending. Tab
	/// switches call it to reset the order.
	/// </summary>
	public void SortingInventoryGrade(bool toggle)
	{
		AllOnClicked();

		m_toggleSortingGrade.gameObject.SetActive(true);
		m_btnSortingGradeNeutral.gameObject.SetActive(false);
		m_toggleSortingGrade.value = toggle;
		m_toggleSortingGrade.GetComponent<UIToggledObjects>().SetToggle(toggle);

		List<FMNationSkillServerData> listData = MBUserInfo.Instance.GetNationSkillServerData();
		
		if (toggle == false)
		{
			listData.Sort(MBSort.SortByGradeAscending);
		}
		else
		{
			listData.Sort(MBSort.SortByGradeDescending);
		}

		RefreshInventoryElement(m_eInvenState);
	}



	/// <summary>
	/// Sorts by the clicked tab: 0 for acquisition time, 1 for level, 2 for grade. Each tab
	/// alternates through m_arrSorting, turning its arrow to 180° for ascending and 0° for
	/// descending. Any other index only refreshes.
	/// </summary>
	public void OnClickedSortingTab(MBUiTab tab)
	{
		List<FMNationSkillServerData> listData = MBUserInfo.Instance.GetNationSkillServerData();

		if (tab.SelectIndex == 0)
		{
			// 획득일(시간순)
			if (m_arrSorting[0])
			{
				listData.Sort(MBSort.SortByGetTimeAscending);
				m_listSprSortArrow[0].transform.localRotation = Quaternion.Euler(0, 0, 180);
				m_arrSorting[0] = false;
			}
			else
			{
				listData.Sort(MBSort.SortByGetTimeDescending);
				m_listSprSortArrow[0].transform.localRotation = Quaternion.Euler(0, 0, 0);
				m_arrSorting[0] = true;
			}

		}
		else if (tab.SelectIndex == 1)
		{
			// 레벨
			if (m_arrSorting[1])
			{
				listData.Sort(MBSort.SortByLevelAscending);
				m_listSprSortArrow[1].transform.localRotation = Quaternion.Euler(0, 0, 180);
				m_arrSorting[1] = false;
			}
			else
			{
				listData.Sort(MBSort.SortByLevelDescending);
				m_listSprSortArrow[1].transform.localRotation = Quaternion.Euler(0, 0, 0);
				m_arrSorting[1] = true;
			}
		}
		else if (tab.SelectIndex == 2)
		{
			// 등급
			if (m_arrSorting[2])
			{
				listData.Sort(MBSort.SortByGradeAscending);
				m_listSprSortArrow[2].transform.localRotation = Quaternion.Euler(0, 0, 180);
				m_arrSorting[2] = false;
			}
			else
			{
				listData.Sort(MBSort.SortByGradeDescending);
				m_listSprSortArrow[2].transform.localRotation = Quaternion.Euler(0, 0, 0);
				m_arrSorting[2] = true;
			}
		}

		RefreshInventoryElement(m_eInvenState);
	}

	/// <summary>
	/// With at most one scene on the stack it changes scene; otherwise it uses TopChangeScene.
	/// </summary>
	public void OnClickedLandmarkManage()
	{
		if (MBSceneManager.Instance().m_lScene.Count <= 1)
		{
			MBSceneManager.Instance().ChangeScene(MB_SCENE._021_CARD_DECK, null);
		}
		else
		{
			MBSceneManager.Instance().TopChangeScene(MB_SCENE._021_CARD_DECK, null);
		}
	}

	/// <summary>
	/// Opens the stone shop popup.
	/// </summary>
	public void OnClickedShop()
	{
		AllOnClicked();

		MBShopPopup.PushStonePopup();
	}

	/// <summary>
	/// Guide 01 follows active when no nation is chosen or its first active slot is empty, and
	/// guide 02 when that slot is filled. When there is no active slot, neither guide changes.
	/// </summary>
	public void SettingGuide(bool active)
	{
		if (m_eSelectNation == MB_NATION.NULL)
		{
			m_goGuide01.SetActive(active);
			m_goGuide02.SetActive(false);
		}
		else
		{
			List<FMNationSkillSlotSeverData> listSlotData = MBUserInfo.Instance.GetNationSkillSlotDataList((int)m_eSelectNation);
			for (int i = 0; i < listSlotData.Count; ++i)
			{
				if (listSlotData[i].is_active == 1) // 오픈된 슬롯중에서 순서대로 처리...
				{
					if (listSlotData[i].my_nation_item_idx == 0)
					{
						m_goGuide01.SetActive(active);
						m_goGuide02.SetActive(false);
					}
					else
					{
						m_goGuide01.SetActive(false);
						m_goGuide02.SetActive(active);
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Hiding the preview in the skill tab also calls SetChecked(false) with the check type on
	/// every live row.
	/// </summary>
	public void SettingPreview(bool active)
	{
		m_goPreview.SetActive(active);

		if ((active == false) && (m_eTab == eTab.eSkill))
		{
			for (int i = 0; i < m_gridInventory.Elements.Count; ++i)
			{
				GameObject obj = m_gridInventory.GetElement(i);

				if (obj == null)
				{
					continue;
				}

				FMShopSkillListItem skillObj = obj.GetComponent<FMShopSkillListItem>();
				skillObj.SetChecked(false, FMShopSkillListItem.eCheckType.CheckType_Check);
			}
		}

	}



}
