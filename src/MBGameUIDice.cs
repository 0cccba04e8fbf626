/*
 * Shows the dice result: it picks one of five display roots (normal, double, control, fever,
 * control plus double) from the server result, the double flag and speed mode, writes the rolled
 * total into that root's labels, plays number and narration sounds, and later hides the display.
 * PlayDiceUIAni is the entry point and passes a chosen style to EnableDiceTotalAni. That method
 * sets the shared eDiceType, marks the display as playing, restarts the root's Animator and
 * schedules the scale timer. Update advances that timer on even frames and refreshes the label
 * when the total changes. When the timer runs out, VisibleOff calls CompleteAction, which hides
 * the roots, resets the style and server result, and clears the current piece's DOUBLEDICE
 * gold-key flag; until then IsPlaying stays true and a second show request is ignored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MBGameUIDice : MonoBehaviour {

	/// <summary>
	/// Current display style; it is the key into dic_DiceUIMember and decides which root
	/// ShowRootObj turns on, so any style used here needs a dictionary entry.
	/// </summary>
	private eDiceUIType eDiceType;
	private GameObject  obj_DiceTotal;
	private GameObject  obj_DiceDouble;
	private GameObject  obj_DiceControl;
	private GameObject  obj_DiceFeverControl;
	private GameObject  obj_DiceFeverDouble;
	private GameObject  obj_DiceControlAndDouble;
	
	/// <summary>
	/// The two labels in one root that show the total; both always get the same text so the outline
	/// stays in step with the number.
	/// </summary>
	private class DiceUIMember
	{
		public UILabel lb_DiceRemainText;					//주사위 숫자.
		public UILabel lb_DiceRemainOutLineText;			//주사위 굵기 숫자.
	}

	public GameObject obj_DiceRandom;
	
	private Dictionary<eDiceUIType, DiceUIMember> dic_DiceUIMember = new Dictionary<eDiceUIType, DiceUIMember>();
	
	private float fDurationTime = 0.34f;
	private float SizeUp = 1.1f;
	private float SizeDown = 0.97f;
	private float DiceDefault = 1.0f;
	
	private bool m_bAnimationPlay = false;
	/// <summary>
	/// Last total that Update wrote, with the DOUBLEDICE doubling included; labels are rewritten
	/// only when this value changes.
	/// </summary>
	private int TotalNum = 0;
	
	/// <summary>
	/// Set by SetServerDiceType before a show and reset to DICE_RESULT_CONTROL_FAIL after each
	/// display, which isDiceControl counts as no control.
	/// </summary>
	private eGAME_DICE_RESULT_TYPE serverDiceType;
	
	/// <summary>
	/// Number of doubles in the current streak, used to choose the double narration; a non-double
	/// show resets it.
	/// </summary>
	private int m_nDoubleCnt = 0;
	private int mUpdateFrame;

	/// <summary>
	/// Piece whose double started the current streak.
	/// </summary>
	MB_CHESSMAN m_doubleChessman;
	public enum eDiceUIType
	{
		Normal,						//보통 주사위.
		Double,						//더블 주사위.(후순위)
		Control,					//조종 주사위.(최우선)
		Fever,						//피버타임 일때.(우선)
		DoubleAndControl,			//조종 더블 주사위.
	}


	
	/// <summary>
	/// Finds the child roots by path, hides them, and fills dic_DiceUIMember with each root's Text
	/// and Text/Text_line labels; the control-plus-double entry is added only when that root was
	/// found.
	/// </summary>
	void Awake()
	{
		eDiceType = eDiceUIType.Normal;
		serverDiceType = eGAME_DICE_RESULT_TYPE.DICE_RESULT_CONTROL_FAIL;

		obj_DiceTotal = gameObject.transform.Find("Dice_Idle").gameObject;
		obj_DiceDouble = gameObject.transform.Find("Dice_Double").gameObject;
		obj_DiceControl = gameObject.transform.Find("Dice_Control").gameObject;
		obj_DiceControlAndDouble = gameObject.transform.Find("Dice_Control_Double").gameObject;
		obj_DiceFeverControl = gameObject.transform.Find("Dice_Fever").gameObject;
		obj_DiceFeverDouble = gameObject.transform.Find("Dice_Fever/img_double").gameObject;

		// The fever-double overlay is turned on only by the fever branch of a double show.
		obj_DiceFeverDouble.SetActive(false);
		HideRootObj();

		if (obj_DiceRandom != null)
		{
			obj_DiceRandom.SetActive(false);
		}

		DiceUIMember tmpDiceUIMemebr = new DiceUIMember();
		tmpDiceUIMemebr.lb_DiceRemainText		= obj_DiceTotal.transform.Find("Text").GetComponent<UILabel>();
		tmpDiceUIMemebr.lb_DiceRemainOutLineText = obj_DiceTotal.transform.Find("Text/Text_line").GetComponent<UILabel>();
		dic_DiceUIMember.Add(eDiceUIType.Normal, tmpDiceUIMemebr);

		DiceUIMember tmpDiceUIMemebr1 = new DiceUIMember();
		tmpDiceUIMemebr1.lb_DiceRemainText = obj_DiceDouble.transform.Find("Text").GetComponent<UILabel>();
		tmpDiceUIMemebr1.lb_DiceRemainOutLineText = obj_DiceDouble.transform.Find("Text/Text_line").GetComponent<UILabel>();
		dic_DiceUIMember.Add(eDiceUIType.Double, tmpDiceUIMemebr1);

		DiceUIMember tmpDiceUIMemebr2 = new DiceUIMember();
		tmpDiceUIMemebr2.lb_DiceRemainText = obj_DiceControl.transform.Find("Text").GetComponent<UILabel>();
		tmpDiceUIMemebr2.lb_DiceRemainOutLineText = obj_DiceControl.transform.Find("Text/Text_line").GetComponent<UILabel>();
		dic_DiceUIMember.Add(eDiceUIType.Control, tmpDiceUIMemebr2);

		DiceUIMember tmpDiceUIMemebr3 = new DiceUIMember();
		tmpDiceUIMemebr3.lb_DiceRemainText = obj_DiceFeverControl.transform.Find("Text").GetComponent<UILabel>();
		tmpDiceUIMemebr3.lb_DiceRemainOutLineText = obj_DiceFeverControl.transform.Find("Text/Text_line").GetComponent<UILabel>();
		dic_DiceUIMember.Add(eDiceUIType.Fever, tmpDiceUIMemebr3);

		DiceUIMember tmpDiceUIMemebr4 = new DiceUIMember();
		if (obj_DiceControlAndDouble != null)
		{
			tmpDiceUIMemebr4.lb_DiceRemainText = obj_DiceControlAndDouble.transform.Find("Text").GetComponent<UILabel>();
			tmpDiceUIMemebr4.lb_DiceRemainOutLineText = obj_DiceControlAndDouble.transform.Find("Text/Text_line").GetComponent<UILabel>();
			dic_DiceUIMember.Add(eDiceUIType.DoubleAndControl, tmpDiceUIMemebr4);
		}

		// Runs VisibleOff, which also tells the current piece to drop its dice.
		EnableDiceTotal(false);
		
	}
	
	/// <summary>
	/// Registers this display with the play manager and clears the double-streak owner.
	/// </summary>
	void Start()
	{
		MBGamePlayManager.Instance().SetObjectDice(this);
		m_doubleChessman = MB_CHESSMAN.NULL;
	}
	
	public bool IsPlaying()
	{
		return m_bAnimationPlay;
	}
	
	private void SetPlay(bool play)
	{
		m_bAnimationPlay = play;
	}

	public void SetServerDiceType(eGAME_DICE_RESULT_TYPE type)
	{
		serverDiceType = type;
	}

	/// <summary>
	/// Only SUCCESS1 and SUCCESS3 count as control; FEVER, CONTROL_FAIL and every other result do
	/// not.
	/// </summary>
	private bool isDiceControl()
	{
		if (serverDiceType == eGAME_DICE_RESULT_TYPE.DICE_RESULT_CONTROL_SUCCESS1 || serverDiceType == eGAME_DICE_RESULT_TYPE.DICE_RESULT_CONTROL_SUCCESS3)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// With false, it only stores a style and hides the display. With true, it shows the display
	/// unless it is already playing. Control takes precedence over fever, and fever over normal. In
	/// the double case, fever is checked first; SUCCESS1 then gives control plus double, and any
	/// other result, SUCCESS3 included, gives plain double.
	/// </summary>
	public void PlayDiceUIAni(bool bln_Src)
	{
		//피버 더블에서 켜진적이 있다면 꺼준다.
		obj_DiceFeverDouble.SetActive(false);

		if (bln_Src == false)
		{
			//UI들을 대기 상태로 바꾼다.
			eDiceUIType tmpDiceType = eDiceUIType.Normal;

			if (isDiceControl())
			{
				if (MBGamePlayManager.Instance().IsDouble())
				{
					tmpDiceType = eDiceUIType.DoubleAndControl;
				}
				else
				{
					tmpDiceType = eDiceUIType.Control;
				}
			}
			else if (serverDiceType == eGAME_DICE_RESULT_TYPE.DICE_RESULT_FEVER)
			{
				// Outside speed mode a fever result uses the control root; in speed mode it uses
				// the fever root.
				if (MBGlobal.Instance().IsSpeed == false)
				{
					tmpDiceType = eDiceUIType.Control;
				}
				else
				{
					tmpDiceType = eDiceUIType.Fever;
				}
			}
			
			EnableDiceTotalAni(false, tmpDiceType);
		}
		else if (IsPlaying() == false)
		{
			if (MBGamePlayManager.Instance().IsDouble())
			{
				//더블 다아스 UI를 보여준다.
				if (serverDiceType == eGAME_DICE_RESULT_TYPE.DICE_RESULT_FEVER)
				{
					if (MBGlobal.Instance().IsSpeed == false)
					{
						EnableDiceTotalAni(true, eDiceUIType.Double);
					}
					else
					{
						// The fever root gets the double overlay on top; the next call to this
						// method turns it off first.
						obj_DiceFeverDouble.SetActive(true);
						EnableDiceTotalAni(true, eDiceUIType.Fever);
					}
				}
				else if (serverDiceType == eGAME_DICE_RESULT_TYPE.DICE_RESULT_CONTROL_SUCCESS1)
				{
					EnableDiceTotalAni(true, eDiceUIType.DoubleAndControl);
				}
				else
				{
					EnableDiceTotalAni(true, eDiceUIType.Double);
				}

                // The streak owner is recorded only when the count is zero; a double by a
                // different piece sets the count back to zero.
                if (m_nDoubleCnt == 0)
                {
                    m_doubleChessman = MBGamePlayManager.Instance().GetCurrentChessMan().e_Order;
                }
                if (m_doubleChessman != MBGamePlayManager.Instance().GetCurrentChessMan().e_Order)
                    m_nDoubleCnt = 0;

                MBInGameUserData.Instance().bShortRoulette = true;

                MBSoundManager.Instance().PlayOneShot("double_dime", 1f);

                string soundName = string.Empty;

                // Example: one piece rolls four doubles in a row. Counts 0, 1 and 2 play double,
                // combo and triple. At 3 the count is set to 0 and plain double plays, and the
                // increment leaves it at 1, so the fourth double acts as a new first one.
                switch (m_nDoubleCnt)
                {
                    case 0:
						soundName = "nar_double";
						break;
                    case 1:
						soundName = "nar_double_combo";
						break;
                    case 2:
						soundName = "nar_double_triple";
						break;
                    case 3:
                        m_nDoubleCnt = 0;
						soundName = "nar_double";
						break;
                }
                // The lambda reads soundName after the switch has set it; the voice starts 0.5 s
                // after the double chime.
                MBGlobal.Instance().DelayFunc(0.5f, () => MBSoundManager.Instance().PlayOneVoice(soundName, false, null, 1f, true));
                m_nDoubleCnt++;
			}
			else
			{
				// Any non-double show ends the streak.
				m_nDoubleCnt = 0;
				eDiceUIType tmpDiceType = eDiceUIType.Normal;
				if (isDiceControl())
				{
					tmpDiceType = eDiceUIType.Control;
				}
				else if (serverDiceType == eGAME_DICE_RESULT_TYPE.DICE_RESULT_FEVER)
				{
					if (MBGlobal.Instance().IsSpeed == false)
					{
						tmpDiceType = eDiceUIType.Control;
					}
					else
					{
						tmpDiceType = eDiceUIType.Fever;
					}
				}

				EnableDiceTotalAni(true, tmpDiceType);
			}
		}
	}
	
	/// <summary>
	/// Stores the style first, so even the hide path leaves eDiceType set; the show path runs only
	/// when not already playing.
	/// </summary>
	private void EnableDiceTotalAni(bool bln_Src, eDiceUIType type)
	{
		eDiceType = type;

		//주사위 스케일 애니메이션을 시작한다.
		
		if (bln_Src == false)
		{
			EnableDiceTotal(false);
		}
		else
		{
			if (IsPlaying() == false)
			{
				// Tutorial override: a step of type 2 with a nonzero option forces the control
				// root, whatever style was passed in.
				if (MBTutorialManager.Instance().IsIngameTutorial)
				{
					var tutoData = MBInGameTutoData.GetData(MBGamePlayManager.Instance().m_nTutoIdx);
					if (tutoData.m_nTutoType == 2 && tutoData.m_option != 0)
						eDiceType = eDiceUIType.Control;
				}

				// In speed mode, the fever arrow on the dice button stays on only while the fever
				// style is shown.
				if (MBGlobal.Instance().IsSpeed && MBGamePlayManager.Instance().obj_GameDiceButton != null && MBGamePlayManager.Instance().obj_GameDiceButton.bFeverArrow)
				{
					switch (eDiceType)
					{
					case eDiceUIType.Fever:
						break;
					default:
						MBGamePlayManager.Instance().obj_GameDiceButton.bFeverArrow = false;
						break;
					}
				}

				// Marks the display as playing through VisibleOn before the labels are filled.
				EnableDiceTotal(true);
				
				int tmptotal = MBGamePlayManager.Instance().GetDiceTotal();
				MBChessMan chessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
				// With the DOUBLEDICE gold key, a rolled 7 shows as 14; CompleteAction clears the
				// flag, so the doubling lasts for one display.
				if(chessMan.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE])
				{
					tmptotal *= 2;
				}
				dic_DiceUIMember[eDiceType].lb_DiceRemainText.text = tmptotal.ToString();
				dic_DiceUIMember[eDiceType].lb_DiceRemainOutLineText.text = tmptotal.ToString();

                MBSoundManager.Instance().PlayOneShot("number_dime", 1f);
                // Narration plays only for totals from 2 to 24; other totals get only the number
                // chime.
                if (tmptotal >= 2 && tmptotal <= 24)
                {
                    MBSoundManager.Instance().PlayOneVoice(string.Format("nar_dice_{0}", tmptotal), false, null, 1f, false);
                }

                if (obj_DiceRandom != null)
				{
					// The random object appears only with the normal style.
					obj_DiceRandom.SetActive(eDiceType == eDiceUIType.Normal);
				}

				Animator tmpAni = null;
				// Rebind resets the root's Animator so its clip plays from the start on each show.
				switch (eDiceType)
				{
				case eDiceUIType.Normal:
					if (obj_DiceTotal != null)
					{
						tmpAni = obj_DiceTotal.GetComponent<Animator>();
						if (tmpAni != null)
							tmpAni.Rebind();
					}
					break;
				case eDiceUIType.Control:
					if (obj_DiceControl != null)
					{
						tmpAni = obj_DiceControl.GetComponent<Animator>();
						if (tmpAni != null)
							tmpAni.Rebind();
					}
					break;
				case eDiceUIType.Double:
					if (obj_DiceDouble != null)
					{
						tmpAni = obj_DiceDouble.GetComponent<Animator>();
						if (tmpAni != null)
							tmpAni.Rebind();
					}
					break;
				case eDiceUIType.Fever:
					if (obj_DiceFeverControl != null)
					{
						tmpAni = obj_DiceFeverControl.GetComponent<Animator>();
						if (tmpAni != null)
							tmpAni.Rebind();
					}
					break;
				case eDiceUIType.DoubleAndControl:
					if (obj_DiceControlAndDouble != null)
					{
						tmpAni = obj_DiceControlAndDouble.GetComponent<Animator>();
						if (tmpAni != null)
							tmpAni.Rebind();
					}
					break;
				}

				ShowRootObj();
				// After 0.3 s the scale timer starts from zero; DiceScaleAni then ends the
				// display.
				MBGlobal.Instance().DelayFunc(0.3f, () => { bDiceAni = true; fTime = 0; });
			}
		}
	}
	
	/// <summary>
	/// Leaves exactly one root active, the one matching eDiceType; a style outside these five
	/// changes nothing.
	/// </summary>
	private void ShowRootObj()
	{
		if (eDiceType == eDiceUIType.Normal)
		{
			obj_DiceTotal.SetActive(true);
			obj_DiceDouble.SetActive(false);
			obj_DiceControl.SetActive(false);
			obj_DiceFeverControl.SetActive(false);
			obj_DiceControlAndDouble.SetActive(false);
		}
		else if (eDiceType == eDiceUIType.Double)
		{
			obj_DiceTotal.SetActive(false);
			obj_DiceDouble.SetActive(true);
			obj_DiceControl.SetActive(false);
			obj_DiceFeverControl.SetActive(false);
			obj_DiceControlAndDouble.SetActive(false);
		}
		else if (eDiceType == eDiceUIType.Control)
		{
			obj_DiceTotal.SetActive(false);
			obj_DiceDouble.SetActive(false);
			obj_DiceControl.SetActive(true);
			obj_DiceFeverControl.SetActive(false);
			obj_DiceControlAndDouble.SetActive(false);
		}
		else if (eDiceType == eDiceUIType.Fever)
		{
			obj_DiceTotal.SetActive(false);
			obj_DiceDouble.SetActive(false);
			obj_DiceControl.SetActive(false);
			obj_DiceFeverControl.SetActive(true);
			obj_DiceControlAndDouble.SetActive(false);
		}
		else if (eDiceType == eDiceUIType.DoubleAndControl)
		{
			obj_DiceTotal.SetActive(false);
			obj_DiceDouble.SetActive(false);
			obj_DiceControl.SetActive(false);
			obj_DiceFeverControl.SetActive(false);
			obj_DiceControlAndDouble.SetActive(true);
		}
	}
	
	/// <summary>
	/// During the in-game tutorial the displays are left on.
	/// </summary>
	private void HideRootObj()
	{
		if(!MBTutorialManager.Instance().IsIngameTutorial)
		{
			obj_DiceTotal.SetActive(false);
			obj_DiceControl.SetActive(false);
			obj_DiceDouble.SetActive(false);
			obj_DiceFeverControl.SetActive(false);
			obj_DiceControlAndDouble.SetActive(false);
		}
	}
	
	/// <summary>
	/// Set by the delayed callback in EnableDiceTotalAni and cleared when DiceScaleAni's timer
	/// ends.
	/// </summary>
	private bool bDiceAni = false;
	private float fTime = 0.0f;
	/// <summary>
	/// The windows end at 0.18, 0.26 and 0.34 s; once fTime passes 0.34 the timer stops and
	/// VisibleOff hides the display. Update calls this only on even frames, and each call adds one
	/// frame's deltaTime. At a steady 60 fps, fTime therefore grows by about 1/60 every two frames
	/// and reaches 0.34 after about 0.68 s of real time.
	/// </summary>
	void DiceScaleAni()
	{
		float fTargetTime1 = 0;
		float fTargetTime2 = 0;
		float fTargetTime3 = 0;
		fTime += Time.deltaTime;

		fTargetTime1 = 0.18f;
		fTargetTime2 = fTargetTime1 + 0.08f;
		fTargetTime3 = fTargetTime2 + 0.08f;
		
		if (fTime <= fTargetTime1)
		{
			
		}
		else if (fTime <= fTargetTime2)
		{
			
		}
		else if (fTime <= fTargetTime3)
		{
		}
		else
		{
			bDiceAni = false;
			VisibleOff();				
			DiceDefault = 1.0f;
		}
	}
	
	/// <summary>
	/// False hides the display. True passes the remaining move count to ShowLandMoveCount; that
	/// count is the dice total for a local piece and 0 for any other. It sets the blue check at the
	/// piece's arrow position when the piece has no prison dice left or has a double, and then
	/// marks the display as playing.
	/// </summary>
	public void EnableDiceTotal(bool blnSrc)
	{
		if(false == blnSrc)
		{
			VisibleOff();
		}
		else
		{
			MBChessMan chessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
			int iLeftPos = 0;
			if(chessMan.e_UserType==MB_USER_TYPE.LOCAL)
			{
				iLeftPos = MBGamePlayManager.Instance().GetDiceTotal();
			}

			MBGamePlayManager.Instance().obj_GameDiceButton.ShowLandMoveCount(false, iLeftPos);

			if (chessMan != null && chessMan.GetPrisonDiceNum() <= 0)
			{
				MBGamePlayManager.Instance().SetCheckBlue(chessMan.GetArrowPos());
			}
			else if(chessMan.IsDouble())
			{
				MBGamePlayManager.Instance().SetCheckBlue(chessMan.GetArrowPos());
			}
			else
			{
				
			}

			VisibleOn();

		}
	}
	


	/// <summary>
	/// Resets everything one display set up: the playing flag, the roots, the style, the server
	/// result and the one-roll DOUBLEDICE flag of the current piece.
	/// </summary>
	void CompleteAction()
	{
		SetPlay(false);
		HideRootObj();
		
		eDiceType = eDiceUIType.Normal;
		serverDiceType = eGAME_DICE_RESULT_TYPE.DICE_RESULT_CONTROL_FAIL;

		if (MBGamePlayManager.Instance().GetCurrentChessMan() != null)
		{
			if(MBGamePlayManager.Instance().GetCurrentChessMan().m_dIcGoldKeySkill != null)
			{
				if(MBGamePlayManager.Instance().GetCurrentChessMan().m_dIcGoldKeySkill.ContainsKey(MB_SKILL_GOLDKEY.DOUBLEDICE))
				{
					if(MBGamePlayManager.Instance().GetCurrentChessMan().m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE])
					{
						MBGamePlayManager.Instance().GetCurrentChessMan().m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE] = false;
					}
				}
			}
		}
	}
	
	void UpdateAlpha(float fValue)
	{
		
	}
	
	void VisibleOn()
	{
		SetPlay(true);
	}
	
	void VisibleOff()
	{
		// CompleteAction runs only when some root is shown, so a second hide does not reset again;
		// DisappearDice runs on every call.
		if (obj_DiceTotal.activeSelf ||
		    obj_DiceDouble.activeSelf ||
		    obj_DiceControl.activeSelf ||
		    obj_DiceFeverControl.activeSelf ||
		    obj_DiceControlAndDouble.activeInHierarchy)
		{
			CompleteAction ();
		}


		MBChessMan chessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
		if (chessMan != null)
		{
			chessMan.DisappearDice();
		}


	}

	
	/// <summary>
	/// The frame-count guard lets the body run once per frame, and only on even frames, which
	/// halves both the label refresh rate and the timer rate.
	/// </summary>
	void Update()
	{


		if(mUpdateFrame != Time.frameCount)
		{
			mUpdateFrame = Time.frameCount;
			if(mUpdateFrame % 2 == 0)
			{
				if (bDiceAni)
				{
					DiceScaleAni();
				}

				if (dic_DiceUIMember == null)
				{
					return;
				}

				if (dic_DiceUIMember.Count <= 0)
				{
					return;
				}


				if(MBGamePlayManager.Instance().GetCurrentChessMan() == null)
				{
					return;
				}
				// Example: a total of 6 with DOUBLEDICE gives TotalNum 12. TotalNum updates in any
				// game state, but the label is written only during DICE_ROLL, so a change made
				// outside that state appears only if the total changes again.
				if(MBGamePlayManager.Instance().GetCurrentChessMan().m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE])
				{
					if (TotalNum != MBGamePlayManager.Instance().GetDiceTotal() * 2)
					{
						TotalNum = MBGamePlayManager.Instance().GetDiceTotal() * 2;

						if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DICE_ROLL)
						{
							dic_DiceUIMember[eDiceType].lb_DiceRemainText.text = TotalNum.ToString();
							dic_DiceUIMember[eDiceType].lb_DiceRemainOutLineText.text = TotalNum.ToString();
						}
					}
				}
				else
				{
					if (TotalNum != MBGamePlayManager.Instance().GetDiceTotal())
					{
						TotalNum = MBGamePlayManager.Instance().GetDiceTotal();

						if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DICE_ROLL)
						{
							dic_DiceUIMember[eDiceType].lb_DiceRemainText.text = TotalNum.ToString();
							dic_DiceUIMember[eDiceType].lb_DiceRemainOutLineText.text = TotalNum.ToString();
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// A press shrinks the object to 90%, and moving the pointer off restores full size.
	/// </summary>
	void OnMouseDown()
	{
		transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
	}
	void OnMouseExit()
	{
		transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}
	void OnMouseEnter()
	{
	}
	void OnMouseUpAsButton()                    // 마우스를 버튼에서 눌렀다가 뗏을때 호출됨.
	{
	}
	
	/// <summary>
	/// Pausing disables the Animator on whichever of the double, control, normal and
	/// control-plus-double roots are active, which freezes their pose; the fever root is not
	/// included.
	/// </summary>
	public void PauseDiceDoubleAni()
	{
		_SetActiveDiceDoubleAni(false);
	}
	
	public void ResumeDiceDoubleAni()
	{
		_SetActiveDiceDoubleAni(true);
	}
	
	void _SetActiveDiceDoubleAni(bool bActive)
	{
	    if(null != obj_DiceDouble && obj_DiceDouble.activeInHierarchy == true)
		{
			Animator tmpAni = obj_DiceDouble.GetComponent<Animator>();
			if(null != tmpAni)
			{
				tmpAni.enabled = bActive;
			}
		}
		
		if(null != obj_DiceControl && obj_DiceControl.activeInHierarchy == true)
		{		
			Animator tmpAni = obj_DiceControl.GetComponent<Animator>();
			if(null != tmpAni)
			{
				tmpAni.enabled = bActive;
			}
		}
		
		if(null != obj_DiceTotal && obj_DiceTotal.activeInHierarchy == true)
		{			
			Animator tmpAni = obj_DiceTotal.GetComponent<Animator>();
			if(null != tmpAni)
			{
				tmpAni.enabled = bActive;
			}
		}
		
		if(null != obj_DiceControlAndDouble && obj_DiceControlAndDouble.activeInHierarchy == true)
		{
			Animator tmpAni = obj_DiceControlAndDouble.GetComponent<Animator>();
			if(null != tmpAni)
			{
				tmpAni.enabled = bActive;
			}
		}

       

    }
	
	/// <summary>
	/// Returns false when the root was never found.
	/// </summary>
	public bool isActiveDiceDouble()
	{
		if(null != obj_DiceDouble)
		{
			return obj_DiceDouble.activeInHierarchy;
		}
		return false;
	}
	
	public bool isActiveDiceControl()
	{		
		if(null != obj_DiceControl)
		{
			return obj_DiceControl.activeInHierarchy;
		}
		return false;
	}
	
	/// <summary>
	/// Hides only the double, control and normal roots; it does not clear the playing flag or run
	/// CompleteAction.
	/// </summary>
	public void HideDiceDouble()
	{
		if(null != obj_DiceDouble)
		{
			obj_DiceDouble.SetActive(false);
		}
		if(null != obj_DiceControl)
		{
			obj_DiceControl.SetActive(false);
		}
		if(null != obj_DiceTotal)
		{
			obj_DiceTotal.SetActive(false);
		}
	}
}
