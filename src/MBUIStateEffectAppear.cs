/*
 * Pauses and resumes the looping visual effects under one object, so they run only while that
 * object's UI is on view. SearchList gathers animators, effect and particle components, Loop or
 * PingPong tweens and status bars from the whole hierarchy into the public lists. Play and Stop
 * then turn each gathered component on or off; a ParticleSystem is toggled through its emission
 * flag instead. UpdateAppear picks Play or Stop from MBSceneManager's scene list and
 * MBUIStateManager's scene-state collection. GetAppear returns the component, adding one if it is
 * missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBUIStateEffectAppear : MonoBehaviour
{
	/// <summary>
	/// Scenes in which the effects may play; null or empty means CanPlayScene applies no scene
	/// restriction.
	/// </summary>
	public MB_SCENE[] listPlayScene;
	
	public UIRect rootRect;

	public List<Animator> listAnimator = new List<Animator>();
	public List<NcEffectBehaviour> listEffect = new List<NcEffectBehaviour>();
	public List<NcDuplicator> listDuplicator = new List<NcDuplicator>();
	public List<ParticleSystem> listParticle = new List<ParticleSystem>();
	public List<ParticleEmitter> listParticleEmitter = new List<ParticleEmitter>();
	/// <summary>
	/// Filled by SearchList and emptied by ClearList, but never toggled by Play or Stop.
	/// </summary>
	public List<MeshRenderer> listMeshRenderer = new List<MeshRenderer>();
	public List<TweenPosition> listTweenPosition = new List<TweenPosition>();
	public List<TweenRotation> listTweenRotation = new List<TweenRotation>();
	public List<TweenScale> listTweenScale = new List<TweenScale>();
	public List<TweenAlpha> listTweenAlpha = new List<TweenAlpha>();
	public List<TweenColor> listTweenColor = new List<TweenColor>();
	public List<SpinWithMouse> listSpinWithMouse = new List<SpinWithMouse>();

	/// <summary>
	/// Holds the first MBDiceIdle met in the depth-first search; Play calls its UpdateShadow.
	/// </summary>
	public MBDiceIdle diceIdle;

	public List<MBStatusBar> listStatusBar = new List<MBStatusBar>();

	[SerializeField]
	private bool _isPlay;
	public bool isPlay{
		get{
			return _isPlay;
		}
	}

	/// <summary>
	/// True only when this object is the GameObject of a non-null entry in m_lScene; a null or
	/// empty list gives false.
	/// </summary>
	bool IsSceneObject()
	{
		if (gameObject == null)
		{
			return false;
		}

		if (MBSceneManager.Instance().m_lScene == null)
		{
			return false;
		}

		if (MBSceneManager.Instance().m_lScene.Count <= 0)
		{
			return false;
		}

		for (int i = 0; i < MBSceneManager.Instance().m_lScene.Count; i++)
		{
			if (MBSceneManager.Instance().m_lScene[i] != null)
			{
				if (MBSceneManager.Instance().m_lScene[i].gameObject == gameObject)
				{
					return true;
				}
			}
		}

		return false;
	}

	bool CanPlayScene()
	{
		if (listPlayScene == null)
		{
			return true;
		}

		if (listPlayScene.Length == 0)
		{
			// 비어있으면 항상 실행해라!
			return true;
		}

		// With a restriction set, any entry in the UI scene-state collection blocks play before
		// the scene list is checked.
		if (MBUIStateManager.Instance.m_sSceneState.Count > 0)
		{
			return false;
		}

		// With a restriction set but no scenes loaded, play is allowed.
		if (MBSceneManager.Instance().m_lScene.Count == 0)
		{
			return true;
		}

		// Only the scene at index 0 is matched, so listPlayScene {A, B} plays when m_lScene[0] is
		// B, but not when B sits only at index 1.
		for (int i = 0; i < listPlayScene.Length; i++)
		{
			if (listPlayScene[i] == MBSceneManager.Instance().m_lScene[0].m_eScene)
			{
				return true;
			}
		}

		return false;
	}

	void OnEnable()
	{
		// Rebuilds the lists on every enable, so components added or removed while the object was
		// disabled are picked up.
		SearchList();
	}

	[ContextMenu("UpdateAppear")]
	public void UpdateAppear()
	{
		// The scene filter runs first; if it fails, Stop runs with a fresh search and nothing else
		// is checked.
		if (CanPlayScene() == false)
		{
			Stop();
			return;
		}

		bool isPlay = true;
		if (IsSceneObject() == true)
		{
			// A scene object plays only when it is the first scene in the list and no UI state is
			// present.
			if (MBSceneManager.Instance().m_lScene.Count > 0 && 
				MBSceneManager.Instance().m_lScene[0].gameObject != this.gameObject)
			{
				Stop();
				return;
			}

			if (MBUIStateManager.Instance.m_sSceneState.Count > 0)
			{
				// 이동 중인 상태에서는 표시하지 않는다.
				Stop();
				return;
			}
		}
		else
		{
			// A non-scene object stops only if it and the top state both have a UIPanel and its
			// depth is lower. A self depth of 10 under a top panel at 20 stops, equal depths keep
			// playing, and no UIPanel on self means it plays.
			UIPanel selfPanel = gameObject.GetComponent<UIPanel>();
			if (selfPanel != null && 
			    MBUIStateManager.Instance.m_sSceneState.Count > 0)
			{
				
				MBUIState nowState = MBUIStateManager.Instance.m_sSceneState.Peek();
				
				UIPanel nowPanel = nowState.GetComponent<UIPanel>();
				if (nowPanel != null && selfPanel.depth < nowPanel.depth)
				{
					isPlay = false;
				}
			}
		}

		if (isPlay == true)
		{
			Play(true);
		}
		else
		{
			Stop(true);
		}
	}
	
	[ContextMenu("Stop")]
	public void Stop()
	{
		Stop(true);
	}
	
	/// <summary>
	/// applySort true rebuilds the lists before disabling, so newly added children are also caught;
	/// false reuses the lists from the last search.
	/// </summary>
	public void Stop(bool applySort)
	{
		if (applySort == true)
		{
			SearchList();
		}
		_isPlay = false;

		if (listAnimator != null)
		{
			for (int i = 0; i < listAnimator.Count; i++)
			{
				listAnimator[i].enabled = false;
			}
		}

		if (listEffect != null)
		{
			for (int i = 0; i < listEffect.Count; i++)
			{
				listEffect[i].enabled = false;
			}
		}
		
		if (listDuplicator != null)
		{
			for (int i = 0; i < listDuplicator.Count; i++)
			{
				listDuplicator[i].enabled = false;
			}
		}
		
		if (listParticle != null)
		{
			for (int i = 0; i < listParticle.Count; i++)
			{
				// Turning emission off stops new particles from spawning, but particles already
				// alive finish their lifetime.
				listParticle[i].enableEmission = false;
			}
		}
		
		if (listParticleEmitter != null)
		{
			for (int i = 0; i < listParticleEmitter.Count; i++)
			{
				listParticleEmitter[i].enabled = false;
			}
		}
		
		if (listTweenPosition != null)
		{
			for (int i = 0; i < listTweenPosition.Count; i++)
			{
				listTweenPosition[i].enabled = false;
			}
		}
		
		if (listTweenScale != null)
		{
			for (int i = 0; i < listTweenScale.Count; i++)
			{
				listTweenScale[i].enabled = false;
			}
		}
		
		if (listTweenRotation != null)
		{
			for (int i = 0; i < listTweenRotation.Count; i++)
			{
				listTweenRotation[i].enabled = false;
			}
		}
		
		if (listTweenAlpha != null)
		{
			for (int i = 0; i < listTweenAlpha.Count; i++)
			{
				listTweenAlpha[i].enabled = false;
			}
		}
		
		if (listTweenColor != null)
		{
			for (int i = 0; i < listTweenColor.Count; i++)
			{
				listTweenColor[i].enabled = false;
			}
		}

		if (listSpinWithMouse != null)
		{
			for (int i = 0; i < listSpinWithMouse.Count; i++)
			{
				listSpinWithMouse[i].enabled = false;
			}
		}

		if (listStatusBar != null)
		{
			for (int i = 0; i < listStatusBar.Count; i++)
			{
				listStatusBar[i].enabled = false;
			}
		}
	}

	[ContextMenu("Play")]
	public void Play()
	{
		Play(true);
	}

	/// <summary>
	/// Mirrors Stop(bool), enabling the same lists, and then updates the dice shadow once every
	/// component is back on.
	/// </summary>
	void Play(bool applySort)
	{
		if (applySort == true)
		{
			SearchList();
		}
		_isPlay = true;

		if (listAnimator != null)
		{
			for (int i = 0; i < listAnimator.Count; i++)
			{
				listAnimator[i].enabled = true;
			}
		}

		if (listEffect != null)
		{
			for (int i = 0; i < listEffect.Count; i++)
			{
				listEffect[i].enabled = true;
			}
		}
		
		if (listDuplicator != null)
		{
			for (int i = 0; i < listDuplicator.Count; i++)
			{
				listDuplicator[i].enabled = true;
			}
		}
		
		if (listParticle != null)
		{
			for (int i = 0; i < listParticle.Count; i++)
			{
				listParticle[i].enableEmission = true;
			}
		}
		
		if (listParticleEmitter != null)
		{
			for (int i = 0; i < listParticleEmitter.Count; i++)
			{
				listParticleEmitter[i].enabled = true;
			}
		}
		
		if (listTweenPosition != null)
		{
			for (int i = 0; i < listTweenPosition.Count; i++)
			{
				listTweenPosition[i].enabled = true;
			}
		}
		
		if (listTweenScale != null)
		{
			for (int i = 0; i < listTweenScale.Count; i++)
			{
				listTweenScale[i].enabled = true;
			}
		}
		
		if (listTweenRotation != null)
		{
			for (int i = 0; i < listTweenRotation.Count; i++)
			{
				listTweenRotation[i].enabled = true;
			}
		}
		
		if (listTweenAlpha != null)
		{
			for (int i = 0; i < listTweenAlpha.Count; i++)
			{
				listTweenAlpha[i].enabled = true;
			}
		}
		
		if (listTweenColor != null)
		{
			for (int i = 0; i < listTweenColor.Count; i++)
			{
				listTweenColor[i].enabled = true;
			}
		}
		
		if (listSpinWithMouse != null)
		{
			for (int i = 0; i < listSpinWithMouse.Count; i++)
			{
				listSpinWithMouse[i].enabled = true;
			}
		}

		if (listStatusBar != null)
		{
			for (int i = 0; i < listStatusBar.Count; i++)
			{
				listStatusBar[i].enabled = true;
			}
		}

		if (diceIdle != null)
		{
			diceIdle.UpdateShadow();
		}
	}

	/// <summary>
	/// StartUIState and CloseUIState only rebuild the lists; neither one plays or stops anything.
	/// </summary>
	[ContextMenu("CloseUIState")]
	public void StartUIState()
	{
		SearchList();
	}

	[ContextMenu("CloseUIState")]
	public void CloseUIState()
	{
		SearchList();
	}
	
	/// <summary>
	/// Empties every list and resets rootRect and diceIdle, so the next search can find diceIdle
	/// again.
	/// </summary>
	void ClearList()
	{
		rootRect = null;

		listAnimator.Clear();
		listEffect.Clear();
		listDuplicator.Clear();
		listParticle.Clear();
		listParticleEmitter.Clear();
		listMeshRenderer.Clear();
		listTweenPosition.Clear();
		listTweenRotation.Clear();
		listTweenScale.Clear();
		listTweenAlpha.Clear();
		listTweenColor.Clear();
		listSpinWithMouse.Clear();
		listStatusBar.Clear();

		diceIdle = null;
	}
	
	/// <summary>
	/// The public overload clears first; the recursive overload below is what fills the lists.
	/// </summary>
	[ContextMenu("SearchList")]
	public void SearchList()
	{
		ClearList();
		SearchList(transform);
	}
	
	void SearchList(Transform trans)
	{
		// Reads this component's own object, not trans, so every recursive step sets the same
		// value.
		rootRect = GetComponent<UIRect>();


		listAnimator.AddRange(trans.GetComponents<Animator>());

		listEffect.AddRange(trans.GetComponents<NcEffectBehaviour>());

		listDuplicator.AddRange(trans.GetComponents<NcDuplicator>());

		listParticle.AddRange(trans.GetComponents<ParticleSystem>());

		listParticleEmitter.AddRange(trans.GetComponents<ParticleEmitter>());

		listSpinWithMouse.AddRange(trans.GetComponents<SpinWithMouse>());

		listStatusBar.AddRange(trans.GetComponents<MBStatusBar>());

		// Collects only Loop and PingPong tweens, so Stop and Play never touch one-shot tweens.
		TweenPosition[] tweenPositions = trans.GetComponents<TweenPosition>();
		foreach (TweenPosition tweenPosition in tweenPositions)
		{
			if (tweenPosition.style == UITweener.Style.Loop || 
			    tweenPosition.style == UITweener.Style.PingPong)
			{
				listTweenPosition.Add(tweenPosition);
			}
		}

		TweenRotation[] tweenRotations = trans.GetComponents<TweenRotation>();
		foreach (TweenRotation tweenRotation in tweenRotations)
		{
			if (tweenRotation.style == UITweener.Style.Loop || 
			    tweenRotation.style == UITweener.Style.PingPong)
			{
				listTweenRotation.Add(tweenRotation);
			}
		}

		TweenScale[] tweenScales = trans.GetComponents<TweenScale>();
		foreach (TweenScale tweenScale in tweenScales)
		{
			if (tweenScale.style == UITweener.Style.Loop || 
			    tweenScale.style == UITweener.Style.PingPong)
			{
				listTweenScale.Add(tweenScale);
			}
		}

		TweenAlpha[] tweenAlphas = trans.GetComponents<TweenAlpha>();
		foreach (TweenAlpha tweenAlpha in tweenAlphas)
		{
			if (tweenAlpha.style == UITweener.Style.Loop || 
			    tweenAlpha.style == UITweener.Style.PingPong)
			{
				listTweenAlpha.Add(tweenAlpha);
			}
		}

		TweenColor[] tweenColors = trans.GetComponents<TweenColor>();
		foreach (TweenColor tweenColor in tweenColors)
		{
			if (tweenColor.style == UITweener.Style.Loop || 
			    tweenColor.style == UITweener.Style.PingPong)
			{
				listTweenColor.Add(tweenColor);
			}
		}

		// Keeps the first one found in depth-first order, starting with the root itself.
		if (diceIdle == null)
		{
			diceIdle = trans.GetComponent<MBDiceIdle>();
		}

		// Recurses into every child, inactive ones included, so the lists cover the whole
		// hierarchy.
		for (int i = 0; i < trans.childCount; i++)
		{
			SearchList(trans.GetChild(i));
		}
	}

	/// <summary>
	/// Returns null for a null object. Otherwise it returns a component, adding one if missing; a
	/// newly added one runs SearchList through OnEnable when the object is active.
	/// </summary>
	public static MBUIStateEffectAppear GetAppear(GameObject obj)
	{
		if (obj == null)
		{
			return null;
		}

		MBUIStateEffectAppear appear = obj.GetComponent<MBUIStateEffectAppear>();
		if (appear == null)
		{
			appear = obj.AddComponent<MBUIStateEffectAppear>();
		}

		return appear;
	}
}
