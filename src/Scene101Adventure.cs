/*
 * Adventure scene UI state that holds its list, character and tooltip controls and the start delay
 * and run time values, and starts a timer coroutine when the application resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;


public class Scene101Adventure : MBSceneUIState
{
	[Header("Adventure")]
	public UISprite CharBackground;
	public UISprite ListBackground;
	public FMAdventureListControl AdventureListControl;
	public FMAdventureCharControl CharacterControl;
	public FMAdventureGuideTooltip GuideTooltip;
	public Transform TitleTrans;

	public GameObject GuideTooltipObj;

	[Header("Debug")]
	[SerializeField]
	public float StartDelay = 1.0f;

	[SerializeField]
	public float CharRunTime = 2.0f;

	private Coroutine m_timerCorutine = null;

	public void OnApplicationPause( bool pause )
	{
		// The stored handle keeps a resume from starting a second timer while one is recorded.
		if ( pause == false && m_timerCorutine == null )
		{
			m_timerCorutine = StartCoroutine( CoTimer() );
		}
	}
	
	protected override void Start()
	{
	}

	public void InitAdventure()
	{
	}

	IEnumerator CoTimer()
	{
		yield return new WaitForSeconds(1);
	}

	public override void OnClickedBackKey()
	{

	}

	public void OnClickGuideTooltip()
	{

	}

	public void TestButton()
	{
		MBUIStateManager.Instance.PushAdventureRewardPopup(0, true, transform, null);
	}
}
