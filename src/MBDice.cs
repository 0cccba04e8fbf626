/*
 * Plays a two-dice throw. ShowDice sets each die's resting face, makes the dice visible, picks one
 * of six throw animations at random and attaches trail effects. LateUpdate then sets the shadow
 * alpha and turns each die bone by its face offset every frame. Effects run in one of two modes
 * chosen by useNewEffect: configured DiceEffectData entries started per bound type after a delay,
 * or prefab effects spawned when a die's height crosses a threshold. Enable switches visibility
 * and also stops follow coroutines, hides trails and destroys spawned effects. Disappear fades the
 * dice out before calling it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

public class MBDice : MonoBehaviour
{
	/// <summary>
	/// Moment in a throw that a DiceEffectData entry belongs to; StartEffect runs only the entries
	/// whose boundType equals the requested moment. THROW_* fire from ShowDice, FIRST and END are
	/// used for the first die, and SECOND and END_OTHER for the second.
	/// </summary>
	public enum DICE_BOUND
	{
        THROW_FIRST,
        THROW_SECOND,
		FIRST,
		SECOND,
		END,
		END_OTHER,
	}

	public enum DICE_EFFECT_TYPE
	{
		PARTICLE,
		ANIMATOR,
		NC_LIB,
	}

    [Serializable]
	public struct DiceEffectData
	{
		public DICE_BOUND boundType;
		public float delayTime;
		public DICE_EFFECT_TYPE objType;
		public Transform effectObj;
		public bool follow;
		public float showTime;
	}

	/// <summary>
	/// Used by StartEffect; Awake deactivates every effect object when the new mode is off, and
	/// sets the array to null on very low performance devices.
	/// </summary>
	public DiceEffectData[] listDiceEffectData;

	//--------------------------------------------//
	public 	Transform 	tr_Dice_1;
	public 	Transform 	tr_Dice_2;
	
	public 	GameObject	obj_Dice_1;
	public 	GameObject	obj_Dice_2;

    /// <summary>
    /// True runs listDiceEffectData through StartEffect at each bound; false makes LateUpdate
    /// detect bounces itself and spawn prefabs by name through LoadEffect.
    /// </summary>
    public bool useNewEffect = false;

    /// <summary>
    /// Effect names must split on '_' into exactly two parts, and the first part fills
    /// MBResConst.effects to give the folder; the default "smoke" yields one part, so nothing is
    /// loaded for it.
    /// </summary>
    public string 			tailEffectName 		= "smoke";
    public string 			firstBoundEffectName 	= "smoke";
	public string 			stopEffectName 		= "smoke";

	private Material		obj_Dice_mat_1	= null;
	private Material		obj_Dice_mat_2	= null;
	
	/// <summary>
	/// Euler angles in degrees, set by SetDiceToNumber and passed to Transform.Rotate on each die
	/// bone in every LateUpdate.
	/// </summary>
	private Vector3			v_axisDice1		= Vector3.zero;
	private Vector3			v_axisDice2		= Vector3.zero;

	public SkinnedMeshRenderer mesh_OrderSelect;

	/// <summary>
	/// Per-die correction added to the face rotation in SetDiceToNumber.
	/// </summary>
	public Vector3 v_modifyRotateDice1 = Vector3.zero;
	public Vector3 v_modifyRotateDice2 = Vector3.zero;

	private MB_CHESSMAN_USERINFO		m_eUserInfoOrder 	= MB_CHESSMAN_USERINFO.ORDER_0;

	/// <summary>
	/// True while Disappear is fading; Enable ignores hide requests during that time so the fade is
	/// not cut short.
	/// </summary>
	private bool m_alphaAni;

	private bool m_bEnable;
	/// <summary>
	/// Per-die latch for UpdateDiceEffect: set when the bone drops below BOUND_HEIGHT and cleared
	/// when it rises back, so each descent triggers at most one effect.
	/// </summary>
	private bool m_bBound1;
	private bool m_bBound2;

	/// <summary>
	/// Per-die bounce stage, reset to FIRST in ShowDice and advanced by UpdateDiceEffect to SECOND
	/// and then END.
	/// </summary>
	private EM_BOUND m_emBoundType1;
	private EM_BOUND m_emBoundType2;

	public enum EM_BOUND
	{
		FIRST,
		SECOND,
		END,
	}

	/// <summary>
	/// Local y of a die bone below which UpdateDiceEffect counts the die as touching down.
	/// </summary>
	private const float BOUND_HEIGHT = 1.5f;

	private Animator m_DiceAnimator;

	private GameObject EffectRoot;

	/// <summary>
	/// Effects spawned by LoadEffect, one per effect name; a newer spawn of the same name destroys
	/// the older one, and every Enable call destroys them all.
	/// </summary>
	private Dictionary<string, GameObject> m_dicLoadEffectObj = new Dictionary<string, GameObject>();

    /// <summary>
    /// Holds one running NC_LIB watcher per bound, so a new effect on the same bound stops the old
    /// watcher first. Every bound, including THROW_FIRST and THROW_SECOND, gets a key in Awake.
    /// </summary>
    private Dictionary<DICE_BOUND, Coroutine> dic_CrtNcEffect = new Dictionary<DICE_BOUND, Coroutine>();

    /// <summary>
    /// Trail per die, key 0 for the first and 1 for the second; each is created once in ShowDice
    /// and reactivated on later throws instead of being reloaded.
    /// </summary>
    private Dictionary<int, DiceTailEffect> m_dicTails = new Dictionary<int, DiceTailEffect>();

	private int m_diceID;

	/// <summary>
	/// FollowEffect coroutines started by DelayFuncCourutine and stopped by Enable(false).
	/// </summary>
	private List<Coroutine> m_listFollowCoroutine = new List<Coroutine>();

    class DiceTailEffect
    {
        public GameObject tail;
        public float lifeTime;
    }

    public void SetDiceID( int nID )
    {
		m_diceID = nID;
    }
    
    public void SetDiceLevel(byte byLevel)
    {
    }

	void Awake() {

		m_listFollowCoroutine.Clear();
		m_DiceAnimator = GetComponent<Animator>();

		// Renderer.material returns a per-renderer instance, so the color, alpha and shadow
		// changes below do not affect other objects sharing the material asset.
		obj_Dice_mat_1 = obj_Dice_1.GetComponent<Renderer>().material;
		obj_Dice_mat_2 = obj_Dice_2.GetComponent<Renderer>().material;

		// ShowDice writes this matrix again before each throw, so it matches the transform at the
		// time of the throw.
		obj_Dice_mat_1.SetMatrix( "_World2Receiver", transform.localToWorldMatrix );
		obj_Dice_mat_2.SetMatrix( "_World2Receiver", transform.localToWorldMatrix );
		
		// Enable(false) also deactivates this GameObject; the rest of Awake still runs.
		HideDice();

		if(EffectRoot == null)
		{
			EffectRoot = new GameObject("EffectRoot");
			EffectRoot.transform.parent = transform;
			EffectRoot.transform.localPosition = Vector3.zero;
			EffectRoot.transform.localScale = Vector3.one;
			// LoadEffect parents its effects here, tilted 45 degrees about X relative to the dice.
			EffectRoot.transform.localRotation = Quaternion.Euler(new Vector3(45f, 0f, 0f));
            EffectRoot.layer = gameObject.layer;
		}

        // DelayFuncCourutine indexes this dictionary by bound, and a missing key would throw
        // KeyNotFoundException.
        dic_CrtNcEffect.Clear();
        dic_CrtNcEffect.Add(DICE_BOUND.THROW_FIRST, null);
        dic_CrtNcEffect.Add(DICE_BOUND.THROW_SECOND, null);
        dic_CrtNcEffect.Add(DICE_BOUND.FIRST, null);
        dic_CrtNcEffect.Add(DICE_BOUND.SECOND, null);
        dic_CrtNcEffect.Add(DICE_BOUND.END, null);
        dic_CrtNcEffect.Add(DICE_BOUND.END_OTHER, null);

		m_alphaAni = false;

		// Very low performance forces the old mode. The configured list is dropped, so StartEffect
		// schedules nothing and the cleared watcher dictionary is never read, and EffectRoot is
		// deactivated.
		if (MBGlobal.Instance().m_MainFrame != null && MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW)
		{
            // 성능이 너무 안좋을시에는 그냥 구버전으로 입장.
            useNewEffect = false;
            listDiceEffectData = null;
            dic_CrtNcEffect.Clear();
			EffectRoot.SetActive(false);
		} 

        // In the old mode, configured effect objects are hidden so they show only when started.
        if(!useNewEffect)
        {
            if (listDiceEffectData != null)
            {
				for (int i = 0; i< listDiceEffectData.Length; i++)
				{
                    if (listDiceEffectData[i].effectObj != null)
                    {
						listDiceEffectData[i].effectObj.gameObject.SetActive(false);
					}
				}
            }
        }


	}

    /// <summary>
    /// Length in seconds of the current state on animator layer 0, or 0 when the animator's
    /// GameObject is inactive, for example after HideDice.
    /// </summary>
    public float GetPlayTime()
    {
        if(m_DiceAnimator.gameObject.activeSelf)
        {
            return m_DiceAnimator.GetCurrentAnimatorStateInfo(0).length;
        }
        return 0;
    }


	/// <summary>
	/// Places and turns the dice for a seat; ORDER_1 and ORDER_3 share an offset position, while
	/// ORDER_0 and ORDER_2 sit at the origin. Any other value is stored but leaves the transform as
	/// it is.
	/// </summary>
	public void SetChessManInfoOrder(MB_CHESSMAN_USERINFO eUserInfoOrder)
	{
		m_eUserInfoOrder = eUserInfoOrder;

		switch (m_eUserInfoOrder)
		{
		case MB_CHESSMAN_USERINFO.ORDER_0:
			{
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.Euler(0.0f, 30.0f, 0.0f);
			}
			break;
		case MB_CHESSMAN_USERINFO.ORDER_1:
			{
				transform.localRotation = Quaternion.Euler(0.0f, 220.0f, 0.0f);
				transform.localPosition = new Vector3(0.0334f, 0.0f, -0.0572f);
			}
			break;
		case MB_CHESSMAN_USERINFO.ORDER_2:
			{
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.Euler(0.0f, 150.0f, 0.0f);
			}
			break;
		case MB_CHESSMAN_USERINFO.ORDER_3:
			{
				transform.localRotation = Quaternion.Euler(0.0f, 320.0f, 0.0f);
				transform.localPosition = new Vector3(0.0334f, 0.0f, -0.0572f);
			}
			break;
		}
	}
	


	/// <summary>
	/// Shows or hides both dice and this GameObject. Every call, showing or hiding, destroys the
	/// effects spawned by LoadEffect; hiding also stops follow coroutines, deactivates trails and
	/// turns off the dice camera.
	/// </summary>
	public void Enable( bool blnSrc )
	{
		//------------------------------------//
		// back 하는중에 disable 하지않음
		//------------------------------------//
		if (m_alphaAni && !blnSrc)
			return;
		//------------------------------------//
		if( obj_Dice_1.GetComponent<SkinnedMeshRenderer>().enabled != blnSrc )
        {
			obj_Dice_1.GetComponent<SkinnedMeshRenderer>().enabled = blnSrc;
            obj_Dice_2.GetComponent<SkinnedMeshRenderer>().enabled = blnSrc;
        }

		m_bEnable = blnSrc;

		if (!m_bEnable)
		{
			for (int i=0 ; i<m_listFollowCoroutine.Count; i++)
			{
				if (m_listFollowCoroutine[i] == null)
					continue;

				StopCoroutine(m_listFollowCoroutine[i]);
			}

            foreach ( KeyValuePair<int, DiceTailEffect> iter in m_dicTails )
            {
                iter.Value.tail.SetActive( false );
            }
		}

		if (m_dicLoadEffectObj != null && m_dicLoadEffectObj.Count > 0)
		{
			foreach(KeyValuePair<string, GameObject> pair in m_dicLoadEffectObj)
			{
				MBUtil.DestroyImmediateObject(pair.Value);
			}

			m_dicLoadEffectObj.Clear();
		}
        //--------------------------------------------------------//

        if (gameObject != null)
        {
			gameObject.SetActive( blnSrc );
        }

		if (!m_bEnable && MBGamePlayManager.Instance().GetObjCameraGame() != null)
		{
			MBGamePlayManager.Instance().GetObjCameraGame().m_DiceCamera.gameObject.SetActive(false);
		}
	}

	public void HideDice()
	{
		Enable(false);
	}
	
	/// <summary>
	/// Coroutine that lowers alpha by 0.1 per frame, applying the first material's alpha to both
	/// dice, so a fade from 1 takes about ten frames. It then restores alpha 1 so the next ShowDice
	/// starts opaque, and hides the dice. It does nothing if the GameObject is inactive.
	/// </summary>
	public IEnumerator Disappear()
	{
        if (this.gameObject.activeSelf)
        {
			// Set before the loop so Enable(false) calls during the fade are ignored, and cleared
			// before the final Enable(false) so that call goes through.
			m_alphaAni = true;
            while (true)
            {
                yield return null;

                Color materialColor = obj_Dice_mat_1.color;
                materialColor.a = Mathf.Max(materialColor.a - 0.1f, 0.0f);
                obj_Dice_mat_1.SetColor("_Color", materialColor);
                obj_Dice_mat_2.SetColor("_Color", materialColor);

                if (materialColor.a <= 0.0f)
                    break;
            }
			m_alphaAni = false;
			SetAlpha(1f);

            Enable(false);
        }
    }

	/// <summary>
	/// Changes only the alpha of each material's _Color and keeps each material's own RGB.
	/// </summary>
	void SetAlpha(float a)
	{
        Color materialColor = obj_Dice_mat_1.GetColor("_Color");
        materialColor.a = a;
        obj_Dice_mat_1.SetColor("_Color", materialColor);
		materialColor = obj_Dice_mat_2.color;
        materialColor.a = a;
        obj_Dice_mat_2.SetColor("_Color", materialColor);
	}

	public void InitDice()
	{
		HideDice();
	}

	/// <summary>
	/// Turns a face value from 1 to 6 into a rotation for each die bone. Face 2, and any value
	/// outside 1 to 6, gives no rotation and leaves only the correction vector. Example: src_1 = 3
	/// gives (0, 0, -90) plus v_modifyRotateDice1.
	/// </summary>
	public void SetDiceToNumber(int src_1, int src_2)
	{
		//-------------------------------------------------//
		// Front : Z
		// Back : NZ
		// Up : NY
		// Down : Y
		// Right : X
		// Left : NX
		//-------------------------------------------------//

		Vector3 vResult = Vector3.zero;

		switch ( src_1 )
		{
		case 1 : // down
			{
				vResult = Vector3.up * -90f;
			}
			break;

		case 2 : // up
			{
			}
			break;

		case 3 : // right
			{
				vResult = Vector3.forward * -90f;
			}
			break;

		case 4 : // left
			{
				vResult = Vector3.forward * 90f;
			}
			break;

		case 5 : // front
			{
				vResult = Vector3.up * 180f;
			}
			break;

		case 6 : // back
			{
				vResult = Vector3.up * 90f;
			}
			break;
		}

		v_axisDice1 = vResult + v_modifyRotateDice1;
		
		vResult = Vector3.zero;

		switch ( src_2 )
		{
		case 1 : // down
			{
				vResult = Vector3.up * -90f;
			}
			break;
			
		case 2 : // up
			{
			}
			break;
			
		case 3 : // right
			{
				vResult = Vector3.forward * -90f;
			}
			break;
			
		case 4 : // left
			{
				vResult = Vector3.forward * 90f;
			}
			break;
			
		case 5 : // front
			{
				vResult = Vector3.up * 180f;
			}
			break;
			
		case 6 : // back
			{
				vResult = Vector3.up * 90f;
			}
			break;
		}

		v_axisDice2 = vResult + v_modifyRotateDice2;
	}


	/// <summary>
	/// Starts the configured FIRST entries for the first die in the new mode, and does nothing
	/// otherwise.
	/// </summary>
	public void FirstDiceBound()
	{
        if (useNewEffect)
        {// effect control
			StartEffect(true, DICE_BOUND.FIRST);
        }

    }


	/// <summary>
	/// Starts the configured SECOND entries for the second die in the new mode, and does nothing
	/// otherwise.
	/// </summary>
	public void SecondDiceBound()
	{
        if (useNewEffect)
        {// effect control
			StartEffect (false, DICE_BOUND.SECOND);
        }

    }

	/// <summary>
	/// Starts the END entries for the first die in the new mode, and in both modes hides the first
	/// die's trail (key 0).
	/// </summary>
	public void FirstDiceEnd()
	{
        if (useNewEffect)
        {// effect control
			StartEffect (true, DICE_BOUND.END);
        }

        // 1st
        foreach ( KeyValuePair<int, DiceTailEffect> iter in m_dicTails )
        {
            if (iter.Value == null || iter.Value.tail == null)
                continue;

            if ( iter.Key == 0 )
            {
                iter.Value.tail.SetActive( false );
                break;
            }
        }
    }

	/// <summary>
	/// Same as FirstDiceEnd for the second die, using END_OTHER and trail key 1.
	/// </summary>
	public void SecondDiceEnd()
	{
        if (useNewEffect)
        {// effect control
			StartEffect (false, DICE_BOUND.END_OTHER);
        }

        foreach ( KeyValuePair<int, DiceTailEffect> iter in m_dicTails )
        {
            if (iter.Value == null || iter.Value.tail == null)
                continue;

            if ( iter.Key == 1 )
            {
                iter.Value.tail.SetActive( false );
                break;
            }
        }
    }

	/// <summary>
	/// 주사위를 보여주고, 결과값으로 주사위 위치를 설정.
	/// </summary>
	/// <param name='src1'>
	/// Src1.
	/// 첫 번째 주사위 값.
	/// </param>
	/// <param name='src2'>
	/// Src2.
	/// 두 번째 주사위 값.
	/// </param>
    public void ShowDice(int src1, int src2)
    {
		// The dice camera is switched on here and switched off again in Enable(false).
		if(MBGamePlayManager.Instance().GetObjCameraGame() != null)
		{
			MBGamePlayManager.Instance().GetObjCameraGame().m_DiceCamera.gameObject.SetActive(true);
		}
        obj_Dice_mat_1.SetMatrix("_World2Receiver", transform.localToWorldMatrix);
        obj_Dice_mat_2.SetMatrix("_World2Receiver", transform.localToWorldMatrix);

        SetDiceToNumber( src1, src2 );
		// Enable(true) also destroys effects spawned during the previous throw.
		Enable(true);
		SetAlpha(1f);
		//----------------------------//

		int AniIndex = UnityEngine.Random.Range(0, 6);

		// Rebind resets the animator before Play starts the chosen clip at normalized time 0.
		m_DiceAnimator.Rebind();

		if (AniIndex == 0)
			m_DiceAnimator.Play( "dice_ani_B01", 0, 0 );
		else if (AniIndex == 1)
			m_DiceAnimator.Play( "dice_ani_B02", 0, 0 );
		else if (AniIndex == 2)
			m_DiceAnimator.Play( "dice_ani_B03", 0, 0 );
		else if (AniIndex == 3)
			m_DiceAnimator.Play( "dice_ani_B04", 0, 0 );
		else if (AniIndex == 4)
			m_DiceAnimator.Play( "dice_ani_B05", 0, 0 );
		else
			m_DiceAnimator.Play( "dice_ani_B06", 0, 0 );

		m_DiceAnimator.speed = 1f;

		// Resets the bounce state used by UpdateDiceEffect for the new throw.
		m_emBoundType1 = EM_BOUND.FIRST;
		m_emBoundType2 = EM_BOUND.FIRST;
		m_bBound1 = false;
		m_bBound2 = false;

        // Trails are hidden first, and the branch below reactivates or creates them only for a
        // valid tailEffectName; with an invalid name they stay hidden.
        foreach ( KeyValuePair<int, DiceTailEffect> iter in m_dicTails )
        {
            if (iter.Value == null || iter.Value.tail == null)
                continue;

        	iter.Value.tail.SetActive( false );
        }

        // Example: "abc_tail" splits into "abc" and "tail"; "abc" fills the MBResConst.effects
        // folder pattern and the full name is the prefab.
        string[] arrRes = tailEffectName.Split('_');
        if(arrRes.Length == 2)
        {
        	string resPath = arrRes[0];

	        if ( !m_dicTails.ContainsKey( 0 ) )
	        {
				GameObject obj = MBUtil.LoadPrefabInitTransform(string.Format(MBResConst.effects, resPath) + "/" + tailEffectName, tr_Dice_1.gameObject, 2);
				
	            float lifeTime = 0f;
	            // NcAutoDestruct is disabled so the trail outlives its configured life and can be
	            // reused on later throws; the life time is only recorded.
	            NcAutoDestruct autoDestruct = obj.GetComponent<NcAutoDestruct>();
	            if (autoDestruct != null)
	            {
	                autoDestruct.enabled = false;
	                lifeTime = autoDestruct.m_fLifeTime;
	            }

	            DiceTailEffect effect = new DiceTailEffect();
	            effect.tail = obj;
	            effect.lifeTime = lifeTime;

	            m_dicTails.Add( 0, effect );
	        }
	        else
	        {
	        	if (m_dicTails[0] != null &&  m_dicTails[0].tail != null)
	        		m_dicTails[0].tail.SetActive( true );
	        }



	        if ( !m_dicTails.ContainsKey( 1 ) )
	        {
				GameObject obj = MBUtil.LoadPrefabInitTransform(string.Format(MBResConst.effects, resPath) + "/" + tailEffectName, tr_Dice_2.gameObject, 2);

	            float lifeTime = 0f;
	            NcAutoDestruct autoDestruct = obj.GetComponent<NcAutoDestruct>();
	            if (autoDestruct != null)
	            {
	                autoDestruct.enabled = false;
	                lifeTime = autoDestruct.m_fLifeTime;
	            }

	            DiceTailEffect effect = new DiceTailEffect();
	            effect.tail = obj;
	            effect.lifeTime = lifeTime;

	            m_dicTails.Add( 1, effect );
	        }
	        else
	        {
	        	if (m_dicTails[1] != null &&  m_dicTails[1].tail != null)
	        		m_dicTails[1].tail.SetActive( true );
	        }
		}

        // 사운드
        float fPlayTime = 0.3f;
        // The sound name is the dice id minus 91000; for example, id 91003 plays "dice_3" after
        // 0.3 seconds.
        int dice_id = (this.m_diceID - 91000);
        MBSoundManager.Instance().PlayOneEffectDelay("dice_" + dice_id, fPlayTime);

		// These calls are not gated by useNewEffect: THROW_FIRST entries follow the first die and
		// THROW_SECOND entries the second, and nothing starts without a configured list.
		StartEffect(true, DICE_BOUND.THROW_FIRST);
		StartEffect(false, DICE_BOUND.THROW_SECOND);
    }

	/// <summary>
	/// Spawns an old-mode effect under EffectRoot at the die's world position, using stopEffectName
	/// when bMoveEnd is true and firstBoundEffectName otherwise. A name that does not split into
	/// two parts spawns nothing.
	/// </summary>
	private void LoadEffect(Transform trans, bool bMoveEnd)
	{
		GameObject obj = null;

		string stopEffect;
		if (!bMoveEnd)
		{
			stopEffect = firstBoundEffectName;
		}
		else
		{
			stopEffect = stopEffectName;
		}

		// 경로에 따라서 불러오기
        string[] arrRes = stopEffect.Split('_');
        if(arrRes.Length == 2)
        {
        	string resPath = arrRes[0];

			obj = MBUtil.LoadPrefabInitTransform(string.Format(MBResConst.effects, resPath) + "/" + stopEffect, EffectRoot, 2);

			obj.transform.position = trans.position;

			// Only one object is kept per name, so when both dice trigger the same effect name,
			// the earlier spawn is destroyed.
			if ( m_dicLoadEffectObj.ContainsKey(stopEffect) )
			{
				MBUtil.DestroyImmediateObject(m_dicLoadEffectObj[stopEffect]);
				m_dicLoadEffectObj[stopEffect] = obj;
			}
			else
			{
				m_dicLoadEffectObj.Add(stopEffect, obj);
			}

		}
	}


	/// <summary>
	/// 저장된 이펙트를 해당 시점에 실행시킴
	/// </summary>
	private void StartEffect(bool bFirstDice, DICE_BOUND bound = DICE_BOUND.FIRST)
	{
        if (listDiceEffectData != null && listDiceEffectData.Length > 0)
        {
	        for(int i = 0; i< listDiceEffectData.Length; i++)
	        {
	        	// Struct Equals compares every field, so only fully unset entries are skipped.
	        	if(listDiceEffectData[i].Equals(default(DiceEffectData)))
	        		continue;

	        	if(listDiceEffectData[i].boundType != bound)
	        		continue;

	            // Each matching entry gets its own coroutine, so entries for the same bound run
	            // independently after their own delays.
	            StartCoroutine(DelayFuncCourutine(listDiceEffectData[i].delayTime, 
	                listDiceEffectData[i], bFirstDice, bound));
	        }
        }
	}

	private IEnumerator DelayFuncCourutine(float delay, DiceEffectData data, bool bFirstDice, DICE_BOUND bound)
	{
		yield return new WaitForSeconds(delay);

		// bFirstDice picks the die whose bone position the effect starts from and follows.
		Transform bone = bFirstDice? tr_Dice_1 : tr_Dice_2;
		if(bone != null && data.effectObj != null)
		{
			data.effectObj.position = bone.position;
		}

		if(data.follow)
		{
            Coroutine coroutine = StartCoroutine(FollowEffect(bone.gameObject, data.effectObj.gameObject, data.showTime));
			m_listFollowCoroutine.Add(coroutine);
		}

		if(data.effectObj == null)
			yield break;

		switch(data.objType)
		{
			case DICE_EFFECT_TYPE.PARTICLE:
                ParticleSystem particle = data.effectObj.GetComponent<ParticleSystem>();
	            if (particle != null)
	            {
	                // Stopping before Play restarts a system that is still playing, and Play(true)
	                // includes child systems.
	                particle.Stop();
	                particle.playOnAwake = false;
	                particle.Play(true);
	            }
				break;
			case DICE_EFFECT_TYPE.ANIMATOR:
	            Animator anim = data.effectObj.GetComponent<Animator>();
	            if (anim != null)
	            {
	                // Animator effects are started only by setting the "move" bool.
	                anim.SetBool("move", true);
				}

				break;
			case DICE_EFFECT_TYPE.NC_LIB:

                NcEffectAniBehaviour effAnimObj = data.effectObj.GetComponent<NcEffectAniBehaviour>();
                if (effAnimObj != null)
                {
                    // A watcher still running for the same bound is stopped, so it cannot
                    // deactivate the restarted effect when the previous play ends.
                    if (dic_CrtNcEffect[bound] != null)
                    {
                        StopCoroutine(dic_CrtNcEffect[bound]);
                    }

                    effAnimObj.gameObject.SetActive(true);
                    effAnimObj.ResetAnimation();
                    dic_CrtNcEffect[bound] = StartCoroutine(NcCallBackEndAnimation(effAnimObj));
                }
			break;
		}
		
	}

	/// <summary>
	/// Copies the parent's position to the child every frame until time seconds have passed. The
	/// first copy happens at once, so a time of 0 or less copies once and ends.
	/// </summary>
	private IEnumerator FollowEffect(GameObject parent, GameObject child, float time)
	{
        float fTime = 0;
        while (true)
        {
            child.transform.position = parent.transform.position;

            fTime += Time.deltaTime;
            
            if (fTime >= time)
                break;

            yield return null;
        }
    }

	/// <summary>
	/// Polls every frame until the NC animation reports its end, then deactivates the effect
	/// object.
	/// </summary>
	private IEnumerator NcCallBackEndAnimation(NcEffectAniBehaviour ncAnim)
	{
		while(!ncAnim.IsEndAnimation())
		{
			yield return null;
		}

        ncAnim.gameObject.SetActive(false);
    }

	/// <summary>
	/// Old-mode bounce detector for one die, called from LateUpdate; it works on local copies of
	/// that die's latch and stage.
	/// </summary>
	private void UpdateDiceEffect(bool bFirstDice)
	{
		if(!m_bEnable) return;
		
		Transform bone;
		bool bBound;
		EM_BOUND bounType;
		if(bFirstDice) 
		{
			bone = tr_Dice_1;
			bBound = m_bBound1;
			bounType = m_emBoundType1;
		} 
		else 
		{
			bone = tr_Dice_2;
			bBound = m_bBound2;
			bounType = m_emBoundType2;
		}
		
		// Example: a bone falling from y 2.0 to 1.2 at normalized time 0.3 plays the first-bounce
		// effect and moves to SECOND. After it rises to 1.6 the latch clears, and the next drop
		// below 1.5 plays the landing effect and moves to END; at END, further drops play nothing.
		if(bone.localPosition.y < BOUND_HEIGHT && !bBound)
		{
			bBound = true;
			
			//first
			if(bounType == EM_BOUND.FIRST) 
			{
				// Past half the clip, a first touch counts as the final landing, so the bounce
				// effect is skipped and the stage goes straight to END.
				if(m_DiceAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f)
				{
					if (useNewEffect)
					{
						StartEffect(bFirstDice, bFirstDice ? DICE_BOUND.END : DICE_BOUND.END_OTHER);
					}
					else
					{
						LoadEffect (bone, true);
					}
					bounType = EM_BOUND.END;
				}
				else
				{
					if (useNewEffect)
					{
						StartEffect(bFirstDice, bFirstDice ? DICE_BOUND.FIRST : DICE_BOUND.SECOND);
					}
					else
					{
						LoadEffect(bone, false);
					}
					bounType = EM_BOUND.SECOND;
				}
			} 
			else if(bounType == EM_BOUND.SECOND) 
			{
				if (useNewEffect)
				{
					StartEffect(bFirstDice, bFirstDice ? DICE_BOUND.END : DICE_BOUND.END_OTHER);
				}
				else
				{
					LoadEffect (bone, true);
					
				}
				bounType = EM_BOUND.END;
			}
		}
		else if(bone.localPosition.y >= BOUND_HEIGHT)
			bBound = false;
		
		// The locals are written back to this die's own fields.
		if(bFirstDice){
			m_bBound1 = bBound;
			m_emBoundType1 = bounType;
		}
		else {
			m_bBound2 = bBound;
			m_emBoundType2 = bounType;
		}
	}

    void LateUpdate()
    {
        // With the animator disabled, the shadow, face rotation and bounce detection are not
        // updated.
        if (!m_DiceAnimator.enabled)
        {
            return;
        }

        // Height of the midpoint of the two dice above this object, measured along its local Y
        // axis in world space.
        Vector4 c1 = (obj_Dice_1.GetComponent<Renderer>().bounds.center + obj_Dice_2.GetComponent<Renderer>().bounds.center) * .5f - transform.position;
        float dist = Vector3.Dot(transform.localToWorldMatrix.GetColumn(1), c1);

        // Example: dist 0 gives alpha 0.5, dist 0.04 gives 0.25, and dist 0.08 or more gives 0.
        Color color = Color.black;
        color.a = Mathf.Max(0f, .5f * (1f - dist / .08f));// .08f 이보다 dist 수치가 작아지면 shadow의 alpha값은 0 >  결국 주사위 그림자는 사라지고 Down_center 효과만 보여진다. 

        obj_Dice_mat_1.SetColor("_ShadowColor", color);
        obj_Dice_mat_2.SetColor("_ShadowColor", color);

        // The face rotation is applied in LateUpdate, which runs after the Animator's update for
        // this frame.
        tr_Dice_1.Rotate(v_axisDice1, Space.Self);
        tr_Dice_2.Rotate(v_axisDice2, Space.Self);

        // effect control
        if (useNewEffect)
            return;

        // Only the old mode needs height-based detection; the new mode gets its effects from
        // StartEffect calls.
        UpdateDiceEffect(true);
        UpdateDiceEffect(false);
    }

}
