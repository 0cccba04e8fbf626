/*
 * Switches a hierarchy's looping animation components on or off to match the current scene and the
 * depth of the UI state stack. Each frame, Update compares the scene and the stack depth with the
 * last values it saw. A scene change, or the first frame after enabling, re-checks whether
 * listPlayScene allows the scene and then stops or plays. While the scene is allowed, a stack
 * deeper than the depth captured at enable time stops the components, and a shallower or equal one
 * plays them. Stop and Play walk the same lists, which SearchList rebuilds from the hierarchy when
 * staticSearch is off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MBAnimationStopPlay : MonoBehaviour {
	/// <summary>
	/// Scenes in which the components may run; a null or empty array allows every scene (see
	/// CanPlayScene).
	/// </summary>
	public MB_SCENE[] listPlayScene;

	/// <summary>
	/// Receives UpdateShadow after each Play; SearchList clears it and then keeps the first
	/// MBDiceIdle found in its depth-first walk.
	/// </summary>
	public MBDiceIdle diceIdle;

	/// <summary>
	/// The lists below are the components toggled by Stop and Play, in this order; they come from
	/// the inspector when staticSearch is true, or are rebuilt by SearchList on each scene or
	/// stack-depth change otherwise.
	/// </summary>
	public List<Animator> listAnimator = new List<Animator>();
	public List<NcEffectBehaviour> listEffect = new List<NcEffectBehaviour>();
	public List<NcDuplicator> listDuplicator = new List<NcDuplicator>();
	public List<ParticleSystem> listParticle = new List<ParticleSystem>();
	public List<ParticleEmitter> listParticleEmitter = new List<ParticleEmitter>();
	public List<TweenPosition> listTweenPosition = new List<TweenPosition>();
	public List<TweenRotation> listTweenRotation = new List<TweenRotation>();
	public List<TweenScale> listTweenScale = new List<TweenScale>();
	public List<TweenAlpha> listTweenAlpha = new List<TweenAlpha>();
	public List<TweenColor> listTweenColor = new List<TweenColor>();
	public List<SpinWithMouse> listSpinWithMouse = new List<SpinWithMouse>();

	/// <summary>
	/// Cached CanPlayScene result for currentScene; while false, changes in the UI stack are
	/// ignored.
	/// </summary>
	private bool canPlayScene = true;
	/// <summary>
	/// Set on every enable so the next Update captures fresh baselines and forces one Stop or Play.
	/// </summary>
	private bool isInit = true;

	/// <summary>
	/// When false, Update calls SearchList before every Stop or Play, so components added to the
	/// hierarchy at runtime are picked up.
	/// </summary>
	public bool staticSearch = true;
	/// <summary>
	/// Stack depth captured on the first Update after enabling; any depth above it counts as
	/// something covering this object.
	/// </summary>
	int initPopupCount;
	/// <summary>
	/// Depth seen at the last check, used only to detect that the stack changed at all.
	/// </summary>
	int currentPopupCount;
	MB_SCENE currentScene;

	/// <summary>
	/// Holds the outcome of the last Stop or Play; false until the first Play.
	/// </summary>
	bool _isPlay = false;

	public bool isPlay {
		get {
			return _isPlay;
		}
	}

	void OnEnable() {
		isInit = true;
	}
	
	void Update () {
		// Makes the scene branch run on the first frame after enabling, even when the scene has
		// not changed.
		bool isForceUpdate = false;
		if(isInit) {
			// Both counters take the current depth, so popups that were already open when this
			// object was enabled do not stop it. Example: enabled at depth 2, a popup pushes depth
			// 3 and Stop runs; closing back to 2 runs Play.
			initPopupCount = MBUIStateManager.Instance.m_sSceneState.Count;
			currentPopupCount = MBUIStateManager.Instance.m_sSceneState.Count;
			currentScene = MBSceneManager.Instance().GetCurrentScene();
			canPlayScene = CanPlayScene(currentScene);
			isInit = false;
			isForceUpdate = true;
		}

		// A scene switch re-evaluates the allowed list. In a disallowed scene everything is
		// stopped, and the stack check below is then skipped.
		if(currentScene != MBSceneManager.Instance().GetCurrentScene() || isForceUpdate) {
			currentScene = MBSceneManager.Instance().GetCurrentScene();
			canPlayScene = CanPlayScene(currentScene);
			if(!staticSearch) {
				SearchList();
			}
			if(!canPlayScene) {
				Stop();
			} else {
				Play();
			}
		}

		// Any change, up or down, is judged against the enable-time baseline rather than the
		// previous depth. Example: baseline 2, depth 4 then 3 still stops; only 2 or less plays.
		if(canPlayScene && currentPopupCount != MBUIStateManager.Instance.m_sSceneState.Count) {
			if(!staticSearch) {
				SearchList();
			}
			currentPopupCount = MBUIStateManager.Instance.m_sSceneState.Count;
			if(MBUIStateManager.Instance.m_sSceneState.Count > initPopupCount) {
				Stop();
			} else {
				Play();
			}
		}
	}

	/// <summary>
	/// Returns true when listPlayScene is null, empty or contains sceneId, and false otherwise.
	/// </summary>
	bool CanPlayScene(MB_SCENE sceneId) {
		if(listPlayScene == null) {
			return true;
		}

		if(listPlayScene.Length <= 0) {
			return true;
		}

		for(int i = 0; i < listPlayScene.Length; i++) {
			if(listPlayScene[i] == sceneId) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Also callable from the inspector context menu. Null lists are skipped.
	/// </summary>
	[ContextMenu("Stop")]
	public void Stop ()
	{
		_isPlay = false;
		if(listAnimator != null) {
			for(int i = 0; i < listAnimator.Count; i++) {
				listAnimator[i].enabled = false;
			}
		}

		if(listEffect != null) {
			for(int i = 0; i < listEffect.Count; i++) {
				listEffect[i].enabled = false;
			}
		}

		if(listDuplicator != null) {
			for(int i = 0; i < listDuplicator.Count; i++) {
				listDuplicator[i].enabled = false;
			}
		}

		if(listParticle != null) {
			for(int i = 0; i < listParticle.Count; i++) {
				// Only emission is turned off, so particles already alive finish their lifetime
				// instead of vanishing.
				listParticle[i].enableEmission = false;
			}
		}

		if(listParticleEmitter != null) {
			for(int i = 0; i < listParticleEmitter.Count; i++) {
				listParticleEmitter[i].enabled = false;
			}
		}

		if(listTweenPosition != null) {
			for(int i = 0; i < listTweenPosition.Count; i++) {
				listTweenPosition[i].enabled = false;
			}
		}

		if(listTweenScale != null) {
			for(int i = 0; i < listTweenScale.Count; i++) {
				listTweenScale[i].enabled = false;
			}
		}

		if(listTweenRotation != null) {
			for(int i = 0; i < listTweenRotation.Count; i++) {
				listTweenRotation[i].enabled = false;
			}
		}

		if(listTweenAlpha != null) {
			for(int i = 0; i < listTweenAlpha.Count; i++) {
				listTweenAlpha[i].enabled = false;
			}
		}

		if(listTweenColor != null) {
			for(int i = 0; i < listTweenColor.Count; i++) {
				listTweenColor[i].enabled = false;
			}
		}

		if(listSpinWithMouse != null) {
			for(int i = 0; i < listSpinWithMouse.Count; i++) {
				listSpinWithMouse[i].enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Mirror of Stop that re-enables the same lists in the same order and then lets diceIdle
	/// refresh its shadow.
	/// </summary>
	[ContextMenu("Play")]
	public void Play ()
	{
		_isPlay = true;
		if(listAnimator != null) {
			for(int i = 0; i < listAnimator.Count; i++) {
				listAnimator[i].enabled = true;
			}
		}
		
		if(listEffect != null) {
			for(int i = 0; i < listEffect.Count; i++) {
				listEffect[i].enabled = true;
			}
		}
		
		if(listDuplicator != null) {
			for(int i = 0; i < listDuplicator.Count; i++) {
				listDuplicator[i].enabled = true;
			}
		}
		
		if(listParticle != null) {
			for(int i = 0; i < listParticle.Count; i++) {
				listParticle[i].enableEmission = true;
			}
		}
		
		if(listParticleEmitter != null) {
			for(int i = 0; i < listParticleEmitter.Count; i++) {
				listParticleEmitter[i].enabled = true;
			}
		}
		
		if(listTweenPosition != null) {
			for(int i = 0; i < listTweenPosition.Count; i++) {
				listTweenPosition[i].enabled = true;
			}
		}
		
		if(listTweenScale != null) {
			for(int i = 0; i < listTweenScale.Count; i++) {
				listTweenScale[i].enabled = true;
			}
		}
		
		if(listTweenRotation != null) {
			for(int i = 0; i < listTweenRotation.Count; i++) {
				listTweenRotation[i].enabled = true;
			}
		}
		
		if(listTweenAlpha != null) {
			for(int i = 0; i < listTweenAlpha.Count; i++) {
				listTweenAlpha[i].enabled = true;
			}
		}
		
		if(listTweenColor != null) {
			for(int i = 0; i < listTweenColor.Count; i++) {
				listTweenColor[i].enabled = true;
			}
		}
		
		if(listSpinWithMouse != null) {
			for(int i = 0; i < listSpinWithMouse.Count; i++) {
				listSpinWithMouse[i].enabled = true;
			}
		}

		// diceIdle can be null after a SearchList that found no MBDiceIdle.
		if(diceIdle != null) {
			diceIdle.UpdateShadow();
		}
	}

	/// <summary>
	/// Empties every list and drops diceIdle so a new search starts from nothing; without this,
	/// repeated searches would add duplicate entries.
	/// </summary>
	void ClearList() {
		listAnimator.Clear();
		listEffect.Clear();
		listDuplicator.Clear();
		listParticle.Clear();
		listParticleEmitter.Clear();
		listTweenPosition.Clear();
		listTweenRotation.Clear();
		listTweenScale.Clear();
		listTweenAlpha.Clear();
		listTweenColor.Clear();
		listSpinWithMouse.Clear();
		diceIdle = null;
	}

	[ContextMenu("SearchList")]
	public void SearchList() {
		ClearList();
		SearchList(gameObject.transform);
	}

	/// <summary>
	/// Depth-first: collects this transform's own components, then recurses into each child in
	/// sibling order.
	/// </summary>
	void SearchList(Transform parent) {

		listAnimator.AddRange(parent.GetComponents<Animator>());
		listEffect.AddRange(parent.GetComponents<NcEffectBehaviour>());
		listDuplicator.AddRange(parent.GetComponents<NcDuplicator>());
		listParticle.AddRange(parent.GetComponents<ParticleSystem>());
		listParticleEmitter.AddRange(parent.GetComponents<ParticleEmitter>());
		listSpinWithMouse.AddRange(parent.GetComponents<SpinWithMouse>());

		// For each tween type, only Loop and PingPong tweens are collected; tweens of other styles
		// stay out of the lists, so Stop and Play leave them untouched.
		TweenPosition[] ltw = parent.GetComponents<TweenPosition>();
		for(int i = 0; i < ltw.Length; i++) {
			TweenPosition cTweenPosition = ltw[i];
			if(cTweenPosition.style == UITweener.Style.Loop || cTweenPosition.style == UITweener.Style.PingPong)
				listTweenPosition.Add(cTweenPosition);
		}
		
		TweenRotation[] ltr = parent.GetComponents<TweenRotation>();
		for(int i = 0; i < ltr.Length; i++) {
			TweenRotation cTweenRotation = ltr[i];
			if(cTweenRotation.style == UITweener.Style.Loop || cTweenRotation.style == UITweener.Style.PingPong)
				listTweenRotation.Add(cTweenRotation);
		}

		TweenScale[] lts = parent.GetComponents<TweenScale>();
		for(int i = 0; i < lts.Length; i++) {
			TweenScale cTweenScale = lts[i];
			if(cTweenScale.style == UITweener.Style.Loop || cTweenScale.style == UITweener.Style.PingPong)
				listTweenScale.Add(cTweenScale);
		}

		TweenAlpha[] lta = parent.GetComponents<TweenAlpha>();
		for(int i = 0; i < lta.Length; i++) {
			TweenAlpha cTweenAlpha = lta[i];
			if(cTweenAlpha.style == UITweener.Style.Loop || cTweenAlpha.style == UITweener.Style.PingPong)
				listTweenAlpha.Add(cTweenAlpha);
		}

		TweenColor[] ltc = parent.GetComponents<TweenColor>();
		for(int i = 0; i < ltc.Length; i++) {
			TweenColor cTweenColor = ltc[i];
			if(cTweenColor.style == UITweener.Style.Loop || cTweenColor.style == UITweener.Style.PingPong)
				listTweenColor.Add(cTweenColor);
		}

		// dice 조명 및 그림자 처리를 위해서 diceIdle이 있는지 확인
		if(diceIdle == null) {
			// Keeps the first match in visiting order, which is the one nearest the root along the
			// walk.
			diceIdle = parent.GetComponent<MBDiceIdle>();
		}

		// The recursion has no depth limit and follows the full hierarchy.
		for(int i = 0; i < parent.childCount; i++) {
			SearchList(parent.GetChild(i));
		}

	}
}
