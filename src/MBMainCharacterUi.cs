/*
 * Shows the player's chosen character and dice in the lobby, and holds two plain data classes for
 * social friend lists and social log settings. OnEnable reads the current character and dice from
 * MBUserInfo and passes them to SetCharacter and SetDice. Each of those skips reloading when the
 * same item is already shown; otherwise it destroys the old object and loads a prefab under its
 * root. SetCharacter loads through a coroutine and finishes setup in a callback, which fills the
 * _shadow field and the character Animator used by SetAni, Idle and taps. InitCharacterUI must run
 * before OnDiceLight does anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Both constructors start with three empty lists, so callers can add friends without null checks;
/// only userInfo differs between them.
/// </summary>
public class SocialUserData
{
    public SocialUser userInfo;
    public List<SocialUser> m_invitableFriends;
    public List<SocialUser> ingameSocialFriends;
    public List<SocialUser> invitedAcceptFriends;

    public SocialUserData()
    {
        userInfo = null;
        m_invitableFriends = new List<SocialUser>();
        ingameSocialFriends = new List<SocialUser>();
        invitedAcceptFriends = new List<SocialUser>();
    }

    public SocialUserData(SocialUser user)
    {
        userInfo = user;
        m_invitableFriends = new List<SocialUser>();
        ingameSocialFriends = new List<SocialUser>();
        invitedAcceptFriends = new List<SocialUser>();
    }
}

public class SocialLogInfo
{
    public int m_PerFriend;
    public List<string> m_listExpireUID = new List<string>();
    public bool m_bShowBuildMix;
    public bool m_bShowBuildUpgrade;
    public bool m_bShowCharacterLevelup;
    public bool m_bShowCharacterMix;
    public bool m_bShowIngameItem;

    public long m_lExpireTime;
    public long m_lSendEnergyTime;
    public long m_lWakeEnergyTime;
    public long m_lHelpEnergyTime;


    public SocialLogInfo()
    {
    }

    public void ResetExpire()
    {
        m_listExpireUID.Clear();
    }

    /// <summary>
    /// Logs the id, then adds it only if it is absent, so each id appears once until ResetExpire
    /// clears the list.
    /// </summary>
    public void AddExpireInfo(string kUuid, string strNickName = "")
    {
        Debug.LogRed(" Expire kUuid : " + kUuid + "\n");
        if (!m_listExpireUID.Contains(kUuid))
            m_listExpireUID.Add(kUuid);
    }
}

public class MBMainCharacterUi : MonoBehaviour
{
    public TweenPosition m_aniDiceBack;
    public Animator m_aniDice;
    public Transform m_trCharLayer;
    public Transform m_trDiceLayer;
    public GameObject m_BG;
    public GameObject m_objRootCharacter = null;
    public GameObject m_DiceRoot = null;

    private float m_fTouchDelay = 0f;

    private string _strAniFileReady;
    public Light m_lightDice = null;
    private Animator m_animatorCharacter = null;
    private Transform m_trmLightDice = null;
    private Transform _shadow;
    private MBDiceIdle m_shadowDice;

    /// <summary>
    /// Set only in the SetCharacter load callback; its CharacterData.m_nId decides whether a newly
    /// requested character must be loaded at all.
    /// </summary>
    private MBChessMan _chessmanCurrent;

    public MBChessMan chessmanCurrent
    {
        get { return _chessmanCurrent; }
    }

    public void InitCharacterUI()
    {
        m_trmLightDice = m_lightDice.transform;
    }

    void OnEnable()
    {
        if (MBUserInfo.Instance.usingCharacter != null)
            SetCharacter(MBUserInfo.Instance.usingCharacter.GetCharacterData());

        if (MBUserInfo.Instance.usingDice != null)
            SetDice(MBUserInfo.Instance.usingDice.GetDiceData().m_strAniFileReady);
    }

    public void SetAllLight(bool enable)
    {
        m_lightDice.gameObject.SetActive(enable);
    }

    public void OnDiceLight()
    {
        // Does nothing until InitCharacterUI has cached the light's transform.
        if (m_trmLightDice == null)
            return;
        m_DiceRoot.SetActive(true);
        m_lightDice.transform.localPosition = m_trmLightDice.localPosition;
        m_lightDice.transform.localRotation = m_trmLightDice.localRotation;
        m_lightDice.transform.localScale = m_trmLightDice.localScale;
        m_lightDice.gameObject.SetActive(true);
    }

    public void OffDiceLight()
    {
        m_lightDice.gameObject.SetActive(false);
    }

	public static void SetAni(Animator animatorCharacter, string state)
	{
		if (null == animatorCharacter)
			return;

		// The menu bool is cleared on every call so a trigger can leave the menu loop; when the
		// state is MENU the bool is then set back to true.
		animatorCharacter.SetBool("menu", false);
		animatorCharacter.StopPlayback();

		if (state == MBCharAniConst.MENU) {
            
			animatorCharacter.SetBool (state, true);
        } else {

            animatorCharacter.SetTrigger (state);
            
        }
    }

	public void Idle()
	{
		SetAni (m_animatorCharacter, "menu");
    }

    public void OnClickedCharacter(GameObject obj)
    {
        // One-second debounce: with the last accepted tap at 2.5, a tap at 3.2 is ignored and a
        // tap at 3.6 plays and becomes the new reference.
        if (Time.time - m_fTouchDelay > 1f)
        {
            m_fTouchDelay = Time.time;
			// The int overload of Random.Range excludes 2, so it returns 0 or 1, giving each idle
			// variant an even chance.
			SetAni (m_animatorCharacter, Random.Range (0, 2) == 0 ? MBCharAniConst.IDLE02 : MBCharAniConst.IDLE03);
        }
    }

    public void SetDice(string dice)
    {
        if (m_aniDice != null)
        {
            // Matching is by substring of the loaded name; on a match the existing dice is kept
            // and only its lobby trigger is fired again.
            if (_strAniFileReady != null && _strAniFileReady.Contains(dice))
            {
                if (m_aniDice != null)
                    m_aniDice.SetTrigger("lobby");

                return;
            }

            // Any other dice is destroyed at once, so the new prefab never sits beside it under
            // m_DiceRoot.
            DestroyImmediate(m_aniDice.gameObject);
            m_aniDice = null;
        }

        _strAniFileReady = dice;
        string prefabName = MBResConst.dice_idle + "/" + dice;

        GameObject effectObj = MBUtil.LoadPrefabInitTransform(prefabName, m_DiceRoot);

        if (null == effectObj)
            effectObj = MBUtil.LoadPrefabInitTransform(MBResConst.dice_idle + "/dice_01", m_DiceRoot);

        if (null != effectObj)
        {
            effectObj.transform.localPosition = Vector3.zero;
            effectObj.transform.localScale = Vector3.one;
            effectObj.transform.localRotation = Quaternion.identity;

            effectObj.SetActive(true);

            m_aniDice = effectObj.GetComponent<Animator>();
            m_shadowDice = effectObj.GetComponent<MBDiceIdle>();
            m_shadowDice.m_fShadowAlpha = 0;
			// The shadow is parented to the dice object, so it moves and is destroyed with that
			// dice, and _shadow now points at it.
			GameObject shadow = MBUtil.LoadPrefabInitTransform (string.Format ("{0}chessman_shadow", MBResConst.BUNDLE_PREFAB_PATH), effectObj, 2);

			if (shadow != null) {
				_shadow = shadow.transform;
				_shadow.localPosition = new Vector3 (0.51f, -1.08f, 0f);
				_shadow.localScale = new Vector3 (6.36f, 6.36f, 6.36f);
				_shadow.localRotation = Quaternion.Euler (new Vector3 (90, 0, 0));
			}

			// Every child particle system is switched off, so the lobby dice shows without its
			// effects.
			ParticleSystem[] particles = effectObj.GetComponentsInChildren<ParticleSystem> ();
			for (var i = 0; i < particles.Length; i++) {
				particles [i].gameObject.SetActive (false);
			}

            m_aniDice.SetTrigger("lobby");
        }
    }

	public void SetCharacter(MBCharacterData characterData)
	{
		// Read before anything is replaced, so a reload keeps the old animator's enabled state; on
		// the first load there is no animator and this defaults to true.
		bool isActiveAnimation = m_animatorCharacter == null ? true : m_animatorCharacter.enabled;

		if (characterData == null)
			return;

		if (_chessmanCurrent != null)
		{
			if (_chessmanCurrent.CharacterData.m_nId == characterData.m_nId)
				return;

			// This destroys only the MBChessMan component; its GameObject goes with the child
			// clearing below.
			DestroyImmediate (_chessmanCurrent);

			if( null != m_objRootCharacter && m_objRootCharacter.transform.childCount > 0)
			{
				int nCount = m_objRootCharacter.transform.childCount;
				// GetChild(0) is used on each pass because DestroyImmediate removes the child at
				// once, shifting the next child to index 0; the count is read before the loop
				// starts.
				for( int i = 0; i < nCount; ++i )
				{
				 	Transform tr = m_objRootCharacter.transform.GetChild(0);
				 	if( null != tr )
				 	{
						DestroyImmediate( tr.gameObject );
				 	}
				}
			}
		}		
		
		// The rest of the setup runs in the callback once the chessman has loaded, not when this
		// method returns.
		StartCoroutine(MBUtil.LoadChessmanObject(characterData, m_objRootCharacter, delegate(MBChessMan chessMan)
			{
				_chessmanCurrent = chessMan;
				_chessmanCurrent.enabled = false;
				_chessmanCurrent.transform.localScale = Vector3.one;
				_chessmanCurrent.transform.localRotation = Quaternion.identity;
				_chessmanCurrent.transform.localPosition = Vector3.zero;

				// A shadow under m_DiceRoot belongs to the dice and is kept; only a shadow outside
				// it is destroyed before the new one is made.
				if (_shadow != null && !_shadow.IsChildOf(m_DiceRoot.transform))
				{
					DestroyImmediate(_shadow.gameObject);
				}

				GameObject shadow = MBUtil.LoadPrefabInitTransform (string.Format ("{0}chessman_shadow", MBResConst.BUNDLE_PREFAB_PATH), _chessmanCurrent.gameObject, 2);

				if (shadow != null) {
					_shadow = shadow.transform;
					_shadow.localPosition = Vector3.zero;
					_shadow.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
					_shadow.localRotation = Quaternion.Euler (new Vector3 (90, 0, 0));
				}

				m_animatorCharacter = _chessmanCurrent.GetComponent<Animator> ();

				SetAni(m_animatorCharacter, "menu");

				MBSceneUIState current = MBSceneManager.Instance().GetCurrentSceneState();
				// Only in the main menu is the saved enabled state reapplied, at the end of the
				// current frame, after the menu animation has been set.
				if (current is Scene010MainMenu)
				{
					StartCoroutine(EnabledAnimtor(isActiveAnimation));
				}
                chessMan.LoadChessmanEffect(false, _chessmanCurrent.gameObject, new Vector3(-0.181f, -0.527f, -0.482f), new Vector3(1.8f, 1.8f, 1.8f), new Vector3(0f, 0.37f, 0f), new Vector3(0.003f, 0.003f, 0.003f));

            }));
	}

	IEnumerator EnabledAnimtor(bool isActiveAnimation)
	{
		yield return new WaitForEndOfFrame ();
		
		m_animatorCharacter.enabled = isActiveAnimation;
	}

    public void StopBg()
    {
    }

    public void PlayBg()
    {
    }

	public void DeleteMainMenuCharacter()
	{
		// Clears every child the same way as SetCharacter, reading GetChild(0) each time.
		if( null != m_objRootCharacter && m_objRootCharacter.transform.childCount > 0)
		{
		    int nCount = m_objRootCharacter.transform.childCount;
		    for( int i = 0; i < nCount; ++i )
		    {
		 	    Transform tr = m_objRootCharacter.transform.GetChild(0);
		 	    if( null != tr )
		 	    {
					DestroyImmediate( tr.gameObject );
		 	    }
		    }
		}

        // The field is not reset, but Unity's equality makes the destroyed Animator compare as
        // null, so the next SetDice loads a fresh dice.
        if (null != m_aniDice)
            DestroyImmediate(m_aniDice.gameObject);
    }
}
