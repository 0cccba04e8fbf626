/*
 * Shows one collected character's detail view: name, limited-edition text, nation and ally flags,
 * a scrolling list of stat bars, and a cached 3D model that cycles through four animations.
 * InitView must run first, because it fills the animation name list and the stat bar prefab path
 * and fits CharacterViewCam to the screen. RefreshView then loads or reuses the model in a
 * coroutine, and the coroutine's callback shows that model and rebuilds the stat bars. The arrow
 * handlers change m_nCurAnimIndex, and Update plays it through GoAnimation, which records the last
 * played index in m_nAfterAnimIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FMFriendsCollectionViewControl : MonoBehaviour
{
	public UILabel Name;

	public UILabel LimitedInfo;

	public UILabel NationTitle;

	public UILabel AllyTitle;

	public List<UILabel> EmptyAllyTitle = new List<UILabel>();

	public UISprite NationFlag;

	public List<UISprite> AllyFlag = new List<UISprite>();

	public UIGrid StatGrid;

	public UIScrollView StatScrollView;

	public Transform ModelRoot;

	public Transform NameRoot;

	public GameObject AllyObj;

	public List<UISprite> AnimDotList = new List<UISprite>();

	public Camera CharacterViewCam;

	private string m_strIconPath = string.Empty;

	private MBCharacterData m_characterData = new MBCharacterData();

	private List<MBDiceStatusBar> m_statBarList = new List<MBDiceStatusBar>();

	/// <summary>
	/// Indexes 0 and 3 get special handling in Update, OnValueChangeAnim and GoAnimation, so the
	/// order set in InitView has to match.
	/// </summary>
	private List<string> m_listAnimParam = new List<string>();

	private int m_nCurAnimIndex;

	private int m_nAfterAnimIndex;

	private float m_fUpdateTime;

	private bool m_bToggleInit;

	private Animator m_animCurCharacter;

	/// <summary>
	/// Models are keyed by m_strModel. Each one stays under ModelRoot once loaded and is only
	/// hidden when another character is shown.
	/// </summary>
	private Dictionary<string, MBChessMan> m_chessManDic = new Dictionary<string, MBChessMan>();

	public void InitView(MBCharacterData _charData)
	{
		SetString();
		this.m_characterData = _charData;
		this.Name.text = this.m_characterData.m_strName;
		this.LimitedInfo.text = MBCharacterData.GetLimitedText(_charData.m_nId);
		this.NationFlag.enabled = (_charData.m_nationData.m_eNation != MB_NATION.NULL);
		if (this.NationFlag.enabled)
		{
			this.NationFlag.spriteName = MBNationData.GetNationSpriteName(_charData.m_nationData.m_eNation);
		}
		// The ally panel appears only for LV_6 grade with m_allyType 3, and all of its flags then
		// start disabled.
		this.AllyObj.SetActive(_charData.m_eGrade == MB_CARD_GRADE.LV_6 && _charData.m_allyType == 3);
		if (this.AllyObj.activeSelf)
		{
			for (int i = 0; i < this.AllyFlag.Count; i++)
			{
				this.AllyFlag[i].enabled = false;
			}
		}
		this.m_strIconPath = string.Format("{0}UI_StatusBar_friends_collection", MBResConst.BUNDLE_PREFAB_PATH);
		this.m_listAnimParam.Add("menu");
		this.m_listAnimParam.Add("success01");
		this.m_listAnimParam.Add("fail01");
		this.m_listAnimParam.Add("run01");
		this.SetAnimationCountImage();
		// The ratio is rounded to two decimals by formatting and parsing it, so any ratio that
		// rounds to 1.00 leaves the camera untouched. For example, a ReverseAspectRatio of 2.2
		// gives 1.2375, stored as 1.24, and takes the first branch. A ReverseAspectRatio of 1.6
		// gives 0.90 and takes the second branch's ≥ 0.9 case.
		float num = MBCameraScale.ReverseAspectRatio / 1.77777779f;
		string s = String.Format("{0:f2}", num);
		num = float.Parse(s);
		if (num > 1f)
		{
			// In the wider case only the camera's x offset moves, scaled by AspectRatio / 0.5625.
			float x = this.CharacterViewCam.rect.x * MBCameraScale.AspectRatio / 0.5625f;
			this.CharacterViewCam.rect = new Rect(x, this.CharacterViewCam.rect.y, this.CharacterViewCam.rect.width, this.CharacterViewCam.rect.height);
		}
		else if (num < 1f)
		{
			// In the narrower case a new viewport height (num2) and y (num3) are derived from the
			// aspect values. num4 then sets how far the name label moves.
			float num2 = this.CharacterViewCam.rect.height / (MBCameraScale.AspectRatio * 1.78f);
			float num3 = Mathf.Abs(MBCameraScale.ReverseAspectRatio / num2);
			float num4 = num3 / MBCameraScale.Gap;
			num4 = MBCameraScale.AspectRatio / num4;
			num3 *= num4;
			this.CharacterViewCam.rect = new Rect(this.CharacterViewCam.rect.x, num3, this.CharacterViewCam.rect.width, num2);
			if (num >= 0.9f)
			{
				float num5 = 2f - num2;
				// At 0.9 or above, the model's y is scaled by 2 - num2 and the name's y by 1 +
				// num4. Below 0.9 both move the other way, by num2 and 1 - num4.
				this.ModelRoot.localPosition = new Vector3(0f, this.ModelRoot.localPosition.y * num5);
				this.NameRoot.transform.localPosition = new Vector3(this.NameRoot.transform.localPosition.x, this.NameRoot.transform.localPosition.y * (1f + num4));
			}
			else
			{
				this.ModelRoot.localPosition = new Vector3(0f, this.ModelRoot.localPosition.y * num2);
				this.NameRoot.transform.localPosition = new Vector3(this.NameRoot.transform.localPosition.x, this.NameRoot.transform.localPosition.y * (1f - num4));
			}
		}
	}

	/// <summary>
	/// Until the load callback runs, the dots still show the previous index. OnOffChanracter resets
	/// the index to 0 only if it finds the model.
	/// </summary>
	public void RefreshView(MBCharacterData _charData)
	{
		this.m_characterData = _charData;
		this.Name.text = this.m_characterData.m_strName;
		this.LimitedInfo.text = MBCharacterData.GetLimitedText(_charData.m_nId);
		this.SetAnimationCountImage();
		this.NationFlag.enabled = (_charData.m_nationData.m_eNation != MB_NATION.NULL);
		if (this.NationFlag.enabled)
		{
			this.NationFlag.spriteName = MBNationData.GetNationSpriteName(_charData.m_nationData.m_eNation);
		}
		this.AllyObj.SetActive(_charData.m_eGrade == MB_CARD_GRADE.LV_6 && _charData.m_allyType == 3);
		if (this.AllyObj.activeSelf)
		{
			for (int i = 0; i < this.AllyFlag.Count; i++)
			{
				this.AllyFlag[i].enabled = false;
			}
		}
		// Stat bars are rebuilt inside the load callback, which also shows this character's model
		// and hides the others.
		base.StartCoroutine(this.LoadCharacter(delegate
		{
			this.OnOffChanracter();
			this.RemoveStatList();
		}));
	}

	public void OnClickPreAnim()
	{
		// From index 0 this passes -1, which OnValueChangeAnim wraps to the last index.
		this.OnValueChangeAnim(this.m_nCurAnimIndex - 1);
	}

	public void OnClickNextAnim()
	{
		this.OnValueChangeAnim(this.m_nCurAnimIndex + 1);
	}

	/// <summary>
	/// Until index 3 has been requested once, any positive index is dropped without changing the
	/// selection. A request for 3 only sets m_bToggleInit. Zero and negative requests always go
	/// through.
	/// </summary>
	public void OnValueChangeAnim(int _nIndex)
	{
		if (!this.m_bToggleInit && _nIndex > 0)
		{
			if (_nIndex == 3)
			{
				this.m_bToggleInit = true;
			}
			return;
		}
		// With four names, 4 wraps to 0 and -1 wraps to 3.
		if (this.m_listAnimParam.Count <= _nIndex)
		{
			_nIndex = 0;
		}
		if (_nIndex < 0)
		{
			_nIndex = this.m_listAnimParam.Count - 1;
		}
		this.m_nCurAnimIndex = _nIndex;
		this.SetAnimationCountImage();
	}

	private void Update()
	{
		if (this.m_animCurCharacter != null)
		{
			// Every 0.5 s a decision is made. Indexes 0 and 3 switch only when the selection has
			// changed. Any other played index waits until layer 0 is back in the "Default" state
			// and then replays. That means success01 repeats even when the selection stays the
			// same.
			this.m_fUpdateTime += Time.deltaTime;
			if (this.m_fUpdateTime >= 0.5f)
			{
				this.m_fUpdateTime = 0f;
				if (this.m_nAfterAnimIndex == 0 || this.m_nAfterAnimIndex == 3)
				{
					if (this.m_nAfterAnimIndex != this.m_nCurAnimIndex)
					{
						this.GoAnimation();
					}
				}
				else if (this.m_animCurCharacter.GetCurrentAnimatorStateInfo(0).IsName("Default"))
				{
					this.GoAnimation();
				}
			}
		}
	}

	private void SetStatItem()
	{
		// The sort list is requested for grade + 1, not for the raw enum value.
		List<MB_CHARACTER_STAT> sortList = MBCharacterData.GetSortList(this.m_characterData.m_nType, (int)(this.m_characterData.m_eGrade + 1));
		for (int i = 0; i < sortList.Count; i++)
		{
			// Each stat gets its own bar prefab instance under StatGrid. An instance without an
			// MBDiceStatusBar is left in the grid but is not tracked for removal.
			MBDiceStatusBar component = MBUtil.LoadPrefabOrigTransform(this.m_strIconPath, this.StatGrid.gameObject, true, 1).GetComponent<MBDiceStatusBar>();
			if (component != null)
			{
				int maxStat = this.m_characterData.GetMaxStat(sortList[i]);
				if (maxStat > 0)
				{
					// Both the current and the max value are set to the character's max, scaled
					// against the global m_maxCharStat.
					component.InitValueMax(sortList[i], maxStat, maxStat, (float)MBDesignData.m_maxCharStat, true, false);
					component.SetSliderWithColor(STATUS_BAR_COLOR.GREEN, maxStat, true, STATUS_BAR_COLOR.RED);
					int statByLevel = this.m_characterData.GetStatByLevel(sortList[i], 0);
					// The lock is shown when the stat's level-0 value is 0.
					component.m_objMaxLvLock.SetActive(statByLevel == 0);
				}
				else
				{
					component.Disable();
				}
				this.m_statBarList.Add(component);
			}
		}
		// The grid is repositioned only after every bar exists, and the scroll view is then reset
		// to the top.
		this.StatGrid.Reposition();
		this.StatScrollView.ResetPosition();
	}

	private void RemoveStatList()
	{
		int num = this.m_statBarList.Count;
		while (num-- > 0)
		{
			// DestroyImmediate removes the old bars before SetStatItem repositions the grid. A
			// deferred Destroy would leave them as children during Reposition.
			UnityEngine.Object.DestroyImmediate(this.m_statBarList[num].gameObject);
		}
		this.m_statBarList.Clear();
		this.SetStatItem();
	}

	private void OnOffChanracter()
	{
		// Once the match is found, every later entry is hidden. Entries before it are hidden in
		// the last branch, so at most one model stays active.
		bool flag = false;
		Dictionary<string, MBChessMan>.Enumerator enumerator = this.m_chessManDic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (flag)
			{
				enumerator.Current.Value.gameObject.SetActive(false);
			}
			else if (enumerator.Current.Key.CompareTo(this.m_characterData.m_strModel) == 0)
			{
				enumerator.Current.Value.gameObject.SetActive(true);
				// Switching character always restarts at animation 0 and plays it at once.
				this.m_animCurCharacter = enumerator.Current.Value.GetComponent<Animator>();
				this.m_nCurAnimIndex = 0;
				this.m_nAfterAnimIndex = 0;
				this.SetAnimationCountImage();
				this.GoAnimation();
				flag = true;
			}
			else
			{
				enumerator.Current.Value.gameObject.SetActive(false);
			}
		}
	}

	private void GoAnimation()
	{
		if (this.m_animCurCharacter == null || this.m_listAnimParam.Count == 0)
		{
			return;
		}
		if (this.m_listAnimParam.Count > this.m_nAfterAnimIndex || 0 <= this.m_nAfterAnimIndex)
		{
			// Before the new animation starts, the previous one is ended: "run01" fires the
			// "runend" trigger and "menu" clears its bool.
			string text = this.m_listAnimParam[this.m_nAfterAnimIndex];
			if (text.CompareTo("run01") == 0)
			{
				this.m_animCurCharacter.SetTrigger("runend");
			}
			else if (text.CompareTo("menu") == 0)
			{
				this.m_animCurCharacter.SetBool("menu", false);
			}
		}
		// The new index is recorded before the parameters are set, so Update compares against it
		// from now on.
		this.m_nAfterAnimIndex = this.m_nCurAnimIndex;
		string text2 = this.m_listAnimParam[this.m_nCurAnimIndex];
		bool flag = false;
		// Parameters are matched by name; Bool parameters before the match reset the chosen
		// name's bool to false, those after it reset their own.
		for (int i = 0; i < this.m_animCurCharacter.parameters.Length; i++)
		{
			AnimatorControllerParameterType type = this.m_animCurCharacter.parameters[i].type;
			if (type != AnimatorControllerParameterType.Bool)
			{
				if (type == AnimatorControllerParameterType.Trigger)
				{
					if (flag)
					{
						continue;
					}
					if (text2.CompareTo(this.m_animCurCharacter.parameters[i].name) == 0)
					{
						if (text2.CompareTo("run01") == 0)
						{
							// A "runend" trigger left set by the previous step would otherwise end
							// the new run at once.
							this.m_animCurCharacter.ResetTrigger("runend");
						}
						this.m_animCurCharacter.SetTrigger(text2);
						flag = true;
					}
				}
			}
			else if (flag)
			{
				this.m_animCurCharacter.SetBool(this.m_animCurCharacter.parameters[i].name, false);
			}
			else if (text2.CompareTo(this.m_animCurCharacter.parameters[i].name) == 0)
			{
				this.m_animCurCharacter.SetBool(text2, true);
				flag = true;
			}
			else
			{
				this.m_animCurCharacter.SetBool(text2, false);
			}
		}
	}

	private void SetAnimationCountImage()
	{
		for (int i = 0; i < this.AnimDotList.Count; i++)
		{
			if (this.m_nCurAnimIndex == i)
			{
				// This colour marks the dot for the current index, and all other dots are white.
				this.AnimDotList[i].color = new Color(1f, 0.8862745f, 0.1254902f);
			}
			else
			{
				this.AnimDotList[i].color = Color.white;
			}
		}
	}

	/// <summary>
	/// Models are cached by model name, so revisiting a character reuses its object. When
	/// m_nCollectionUse is 0 no model is loaded, and the callback runs at once.
	/// </summary>
	private IEnumerator LoadCharacter(Action complet = null)
	{
		// On a cache hit, nothing is loaded.
		if (this.m_chessManDic.ContainsKey(this.m_characterData.m_strModel))
		{
			if (complet != null)
			{
				complet();
			}
			yield break;
		}
		if (this.m_characterData.m_nCollectionUse == 0)
		{
			if (complet != null)
			{
				complet();
			}
			yield break;
		}
		// A model is loaded only the first time.
		yield return base.StartCoroutine(MBUtil.LoadChessmanObject(this.m_characterData, this.ModelRoot.gameObject, delegate(MBChessMan chessMan)
		{
			if (chessMan != null)
			{
				// The model starts hidden with MBChessMan disabled. OnOffChanracter shows it later
				// through the callback.
				chessMan.enabled = false;
				chessMan.gameObject.SetActive(false);
				chessMan.transform.localPosition = Vector3.zero;
				chessMan.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
				// The base scale is 800, multiplied by m_fCharScale when it is positive; a scale
				// of 1.5 gives 1200.
				float num = 800f;
				if (this.m_characterData.m_fCharScale > 0f)
				{
					num = 800f * this.m_characterData.m_fCharScale;
				}
				chessMan.transform.localScale = Vector3.one * num;
				MBUtil.SetLayerIncludeChild(chessMan.gameObject, 11);
				// The key is checked again because another load of the same model may have
				// finished while this one was in flight. Dictionary.Add would throw on a
				// duplicate.
				if (!this.m_chessManDic.ContainsKey(this.m_characterData.m_strModel))
				{
					this.m_chessManDic.Add(this.m_characterData.m_strModel, chessMan);
				}
			}
			// The callback runs even when loading returned null, so the labels and stat bars still
			// refresh.
			if (complet != null)
			{
				complet();
			}
		}, true));
	}

	private void SetString()
	{
		// Sets the fixed title labels and the placeholder text for every empty ally slot.
		this.NationTitle.text = MBText.friends_country;
		this.AllyTitle.text = MBText.friends_alliance;
		for (int i = 0; i < this.EmptyAllyTitle.Count; i++)
		{
			this.EmptyAllyTitle[i].text = MBText.friends_random;
		}
	}
}
