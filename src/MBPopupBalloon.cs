/*
 * Creates speech-balloon popups over a chessman and runs them until removal. PushPopup fills a new
 * instance, has GenerateBalloon load the Balloon prefab at zero scale, destroys the chessman's
 * earlier balloon object and appends the new popup to the popup manager's list. Each Update call
 * repositions and relabels it, snaps its scale to 1 in APPEAR or 0 in DISAPPEAR, and runs the hide
 * timer for timed popups. Once the scale is 0, Update calls Remove, which drops the popup from
 * that list and destroys its object.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBPopupBalloon
{
	public string m_strArg;
	public string m_strText;
	public float m_fScale;					// 팝업창 크기
	public float m_fHideDelay;				// 몇 초 동안 보여줄것인가?
	public Vector3 m_vLocalPos;				// 팝업창 위치

	public GameObject m_ObjBalloon;		// 팝업 게임오브젝트
	public GameObject m_ObjBalloonText;	// 팝업 텍스트 게임오브젝트

	public MB_BALLOON_STATE m_eState;
	public MB_BALLOON_TYPE m_eType;
	public MB_CHESSMAN m_eOrder;

	private float m_fHideStartTime;		// 없어질 시간 설정

	public MBPopupBalloon()				{}
	~MBPopupBalloon()				{}

	// 팝업 메시지
	public static void PushPopup(MB_CHESSMAN e_Order, string strText, string strArg, float fHideDelay = 0.0f)
	{
		PushPopup(e_Order, strText, strArg, fHideDelay, MB_BALLOON_TYPE.FOR_ORDER);
	}

	public static void PushPopup(MB_CHESSMAN e_Order, string strText, string strArg, float fHideDelay, MB_BALLOON_TYPE eType)
	{
		Vector3 localPos = MBChessManManager.Instance().GetChessManByOrder(e_Order).transform.localPosition;
		localPos.y -= 50;

		MBPopupBalloon Balloon = new MBPopupBalloon();
		Balloon.m_fScale = 0;
		Balloon.m_strText = strText;
		Balloon.m_strArg = strArg;
		Balloon.m_vLocalPos = localPos;
		Balloon.m_eState = MB_BALLOON_STATE.APPEAR;
		Balloon.m_fHideDelay = fHideDelay;
		Balloon.m_eType = eType;
		Balloon.m_eOrder = e_Order;

		Balloon.GenerateBalloon();

		MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder(Balloon.m_eOrder);
		// 팝업이 캐릭터 보다 아래에 표시되면 시점상 캐릭터가 가려진다. 팝업은 캐릭터 상위로 보낸다.
		if (Balloon.m_eOrder != MB_CHESSMAN.NULL)
		{
			MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, Balloon.m_ObjBalloon, true);
		}

		// 캐릭터의 팝업이 기존에 있다.
		if (chessman.m_objBalloon != null)
		{
			// 강제로 팝업창을 삭제한다.
			MBUtil.DestroyImmediateObject(chessman.m_objBalloon);
		}

		// 팝업 매니저 리스트에 팝업 창을 넣는다.
		MBPopupManager.Instance().m_listPopupBalloon.Add(Balloon);
	}

	private void GenerateBalloon()
	{
		// Land and last-boom balloons hang under MBUtil.GetGameObject() on layer 8; all other
		// types go under the chessman-over object.
		if (m_eType == MB_BALLOON_TYPE.FOR_LAND ||
			m_eType == MB_BALLOON_TYPE.FOR_LAST_BOOM)
		{
			m_ObjBalloon = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Balloon",
															MBUtil.GetGameObject(), true, 1);
			MBUtil.SetLayerIncludeChild(m_ObjBalloon, 8);
		}
		else
		{
			m_ObjBalloon = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Balloon",
															MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver, true, 1);
		}

		// The prefab needs a child named TEXT; otherwise Find returns null and this line throws.
		m_ObjBalloonText = m_ObjBalloon.transform.Find ("TEXT").gameObject;

		m_ObjBalloon.SetActive(true);
		SetScale(0.0f);
	}

	public static List<MBPopupBalloon> GetPopUpList()
	{
		return MBPopupManager.Instance().m_listPopupBalloon;
	}

	public void SetScale(float fScale)
	{
		m_ObjBalloon.transform.localScale = new Vector3(fScale * MBGlobal.Instance().v_MainRootScale.x, fScale, fScale);
	}

	public void Update()
	{
		Vector3 worldPos = m_vLocalPos;
		// X is clamped to [-830, 830]; Y is lifted by 281 times the board scale and capped at 510,
		// e.g. a stored y of -50 at board scale 1 gives 231.
		m_ObjBalloon.transform.localPosition = new Vector3(Mathf.Min(830.0f, Mathf.Max(-830.0f, worldPos.x)),
				Mathf.Min(510, worldPos.y + 281.0f * MBGamePlayManager.Instance().GetBoardResizedScale()), 0.0f);

		// When an argument is given, m_strText is used as a format string, such as "{0}" filled
		// with m_strArg.
		if (m_strArg == null)
			MBNGUIUtil.SetLabelText(m_ObjBalloonText, m_strText);
		else
			MBNGUIUtil.SetLabelText(m_ObjBalloonText, string.Format(m_strText, m_strArg));

		if (m_eState == MB_BALLOON_STATE.APPEAR)
		{
			m_fScale = 1;
		}
		else if (m_eState == MB_BALLOON_STATE.DISAPPEAR)
		{
			m_fScale = 0;
		}

		if (m_fScale >= 1)
		{
			m_fScale = 1;
			// A zero hide delay means no timer: the balloon stays until ChangePopupState sets
			// DISAPPEAR. Otherwise an m_fHideStartTime of 0 marks an unstarted timer; with a delay
			// of 2, the state flips more than 2 real-time seconds after the first full-scale
			// frame, and the next Update removes the balloon.
			if (m_fHideDelay != 0.0f && m_eState == MB_BALLOON_STATE.APPEAR)
			{
				if (m_fHideStartTime == 0.0f)
				{
					m_fHideStartTime = Time.realtimeSinceStartup;
				}

				if (Time.realtimeSinceStartup - m_fHideStartTime > m_fHideDelay)
				{
					m_eState = MB_BALLOON_STATE.DISAPPEAR;
				}
			}
		}

		m_fScale = Mathf.Min(1, Mathf.Max(0, m_fScale));
		SetScale(m_fScale);

		if (m_fScale <= 0.0f)
		{
			Remove();
		}
	}

	public void ChangePopupState(MB_BALLOON_STATE eState)
	{
		// 시간이 있는 팝업의 경우 상태 변경이 기존 팝업창 삭제를 막음으로 버그 유발
		if (m_fHideDelay != 0.0f)
		{
			return;
		}

		m_eState = eState;
	}

	// 팝업창을 없앤다(화면에 출력 중 이었다면 중단됨)
	public void Remove()
	{
		m_ObjBalloon.transform.localPosition = new Vector3(0, -7000, 0);
		MBPopupManager.Instance().m_listPopupBalloon.Remove(this);

		MBUtil.DestroyImmediateObject(m_ObjBalloon);
	}
}
