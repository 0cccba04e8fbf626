/*
 * Central audio player kept alive across scene loads as a singleton that is found or created on
 * first use. It owns six AudioSources on its own GameObject, used for background music, one-shot
 * effects and voices, loops, and a reserved middle sound. It loads clips either from Resources or
 * through MBUtil bundle loading and caches both by name. Awake starts every source at volume zero,
 * and most play methods return early when the relevant source is at zero, so nothing plays until
 * SettingVolume or the volume properties raise it. Update drives the fade-out of the loop source.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class MBSoundManager : MonoBehaviour
{
	// 재생 객체들 //< 항시 동시재생 가능, 사용 객체에 따라 재생 순서 유지
	private AudioSource m_BGMPlaySound;
	/// <summary>
	/// Receives effects, voices and general one-shots; its volume also serves as the mute check for
	/// most one-shot calls.
	/// </summary>
	private AudioSource m_OncePlaySound;
	/// <summary>
	/// Looping source used by PlayLoop and PlayLoopEffect; Awake sets it to loop.
	/// </summary>
	private AudioSource m_LoopPlaySound;
	private AudioSource m_VoicePlaySound;
	private AudioSource m_CommonPlaySound;
    /// <summary>
    /// Plays a one-shot kept silent until MiddlePlayOneShot restores its volume.
    /// </summary>
    private AudioSource m_MiddlePlaySound;

	// 재생 사운드 정보
	private Dictionary< string, AudioClip >	m_dic_AudioClip = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Bundle clip cache keyed as bundle name, a slash, then clip name; it is separate from the
	/// Resources cache used only for the initial BGM.
	/// </summary>
	private Dictionary< string, AudioClip >	m_dic_AudioClipForBundle = new Dictionary<string, AudioClip>();


	/// <summary>
	/// Read by UpdatePlayCharacterVoice, which returns early when either string is empty.
	/// </summary>
	private string m_strDelayVoiceAssetBundleName = string.Empty;
	private string m_strDelayVoiceName = string.Empty;

    /// <summary>
    /// Set while a middle sound is playing muted, so a second reservation is ignored until
    /// MiddlePlayOneShot clears it.
    /// </summary>
    private bool m_bReserveMiddlePlaySound = false;

    // 재생중인 BGM Sound 명
    private string m_curPlayBGMSoundName = string.Empty;

    // 루프 사운드 페이드 아웃
    private bool m_bLoopSoundFadeOut = false;
    /// <summary>
    /// Lerp factor for the fade; it grows each frame and is reset to zero once the fade ends.
    /// </summary>
    private float m_fFadeOutStep = 0;
    /// <summary>
    /// Always false, so the LogError traces below never run.
    /// </summary>
    private readonly bool SHOW_LOG = false;
    
    private static MBSoundManager m_Inst;

	public static MBSoundManager Instance()
	{
		// Reuses a manager already in the scene before creating one; AddComponent runs Awake at
		// once, so the returned instance already has its sources.
		if ( m_Inst == null ) {
			m_Inst = FindObjectOfType(typeof(MBSoundManager)) as MBSoundManager;
			if ( m_Inst == null ) {
				GameObject go = new GameObject("SoundManager");
				m_Inst = go.AddComponent<MBSoundManager>();
			}
		}
		return m_Inst;
	}
	public void SoundOnOff(bool bOn)
    {
		// Pause keeps the playback position, so unpausing resumes the same track where it stopped.
		if ( bOn ) {
			m_BGMPlaySound.UnPause();
		}
        else {
			m_BGMPlaySound.Pause();
		}
	}

    public float BGMVolume
    {
        set
        {
            m_BGMPlaySound.volume = value;

            // A zero or negative volume also stops BGM, which clears the current track name, so a
            // later PlayBGM with the same name starts again instead of returning early.
            if (value <= 0)
            {
                if (m_BGMPlaySound.isPlaying)
                    StopBGM();
            }
        }
        get
        {
            return m_BGMPlaySound.volume;
        }
    }

    public bool isPlayingBGM
    {
        get
        {
            return m_BGMPlaySound.isPlaying;
        }
    }


    public float EffectVolume
    {
        // Applies to all five non-BGM sources; the getter reports only the once-source value.
        set
        {
            m_OncePlaySound.volume = value;
            m_LoopPlaySound.volume = value;
            m_VoicePlaySound.volume = value;
            m_CommonPlaySound.volume = value;
            m_MiddlePlaySound.volume = value;
        }
        get
        {
            return m_OncePlaySound.volume;
        }
    }

    public string CurPlayBGMSoundName { get { return m_curPlayBGMSoundName; } }

	//+---------------------------------------------------------------------------------------------
	//+ 리소스에서 사운드 파일 로딩
	//+---------------------------------------------------------------------------------------------
	private AudioClip   GetSoundFileFromResource(string strName )
	{
		// A cached null, from a failed load or a destroyed clip, is retried on each call instead
		// of being treated as final.
		if( m_dic_AudioClip.ContainsKey( strName ) ) {
			if ( m_dic_AudioClip[strName] == null ) {
				AudioClip audioClipTemp = Resources.Load( "sound/" + strName , typeof(AudioClip)) as AudioClip;
				m_dic_AudioClip[strName] = audioClipTemp;
			}
		}
		else {
			// Loads from Resources under sound/, so the name title becomes the path sound/title.
			AudioClip audioClipTemp = Resources.Load( "sound/" + strName , typeof(AudioClip)) as AudioClip;
			m_dic_AudioClip[strName] = audioClipTemp;
		}
		return m_dic_AudioClip[strName];
	}
	//+---------------------------------------------------------------------------------------------
	//+ 에디터에서 사운드 파일 로딩(에셋번들 때문에 남겨두는 코드)
	//+---------------------------------------------------------------------------------------------
	private AudioClip   GetSoundFileInEditor( string path  )
	{
        // Always logs an error and returns null.
        Debug.LogError("Don't Load EditorAsset");
        return null;
	}

	//+---------------------------------------------------------------------------------------------
	//+ 에셋번들에서 사운드 파일 로딩
	//+---------------------------------------------------------------------------------------------
	private AudioClip	GetSoundFileFromAssetBundle( string bundleName, string strName )
	{
		// The bundle name is part of the key, so bundleA/hit and bundleB/hit are cached
		// separately.
		string key = bundleName + "/" + strName;

		// Same retry rule as the Resources cache: a null entry triggers a new load through MBUtil.
		if ( m_dic_AudioClipForBundle.ContainsKey( (key) ) ) {
			if ( m_dic_AudioClipForBundle[key] == null ) {
				AudioClip audioClipTemp = MBUtil.LoadSoundBundleOrPath(bundleName, strName);
				m_dic_AudioClipForBundle[key] = audioClipTemp;
			}
		}
		else {
            AudioClip audioClipTemp = MBUtil.LoadSoundBundleOrPath(bundleName, strName);
			m_dic_AudioClipForBundle[key] = audioClipTemp;
		}
		AudioClip  clip = m_dic_AudioClipForBundle[key];
		return clip;
	}

    //+---------------------------------------------------------------------------------------------
    //+ BGM Sound 초기 시작
    //+---------------------------------------------------------------------------------------------
    public void PlayBGMInitailSound(string strClipName, float _fVolume = 1.0f)
    {
        if (SHOW_LOG)
        {
            Debug.LogError(" ----- PlayBGMInitailSound : " + strClipName);
        }

        // Guards run in this order, so a repeat of the current track returns before the empty-name
        // and settings checks.
        if (m_curPlayBGMSoundName.Equals(strClipName))
            return;

        if (strClipName.Length == 0)
            return;

        // When background sound is off in the settings, nothing is stopped or changed here.
        if (!MBSettingData.m_bLocalBGSoundOption) //< 설정창에서 체크한 bool 값 여부 사용할지 말지
            return;

        if (m_BGMPlaySound.isPlaying)
            StopBGM();

        m_BGMPlaySound.volume = _fVolume;
        
        // The name is recorded before loading, so a clip that fails to load still blocks repeat
        // calls with the same name until StopBGM clears it.
        m_curPlayBGMSoundName = strClipName;

        // Unlike PlayBGM and PlayBGM_N, this loads from Resources rather than from a bundle, and
        // it applies the given volume first.
        AudioClip	clip = GetSoundFileFromResource( strClipName );
        m_BGMPlaySound.clip = clip;
        m_BGMPlaySound.Play();
    }

    // ///////////////////////////////////////////////////////////
    // 중간 Except 사운드 - ex)BGM

    public void ReserveMiddlePlayOneShot(string strName)
    {
        // Only one reservation is held at a time; repeat calls are ignored until MiddlePlayOneShot
        // runs.
        if (m_bReserveMiddlePlaySound)
            return;

        if (SHOW_LOG)
        {
            Debug.LogError(" ----- ReserveMiddlePlayOneShot : " + strName);
        }
        // The effects mute is read from the once source, as in the other one-shot methods.
        if ( m_OncePlaySound.volume == 0)
            return;

        if ( strName.Length == 0)
            return;

        m_bReserveMiddlePlaySound = true;

        AudioClip clip = GetSoundFileFromAssetBundle(MBResConst.sound, strName);

        // The one-shot starts right away and is muted on the same frame, so it runs silently and
        // becomes audible from its current point when MiddlePlayOneShot restores the volume.
        m_MiddlePlaySound.PlayOneShot(clip);
        m_MiddlePlaySound.volume = 0;
    }

    public void MiddlePlayOneShot()
    {
        if(m_bReserveMiddlePlaySound == false)
            return;

        // Restores the middle source to the current effects volume and allows the next
        // reservation.
        m_MiddlePlaySound.volume = m_OncePlaySound.volume;
        m_bReserveMiddlePlaySound = false;
    }

    public void StopMiddlePlayOneShot()
    {
        // Stop ends whatever the middle source is playing but does not clear the reservation flag.
        m_MiddlePlaySound.Stop();
    }


    //+---------------------------------------------------------------------------------------------
    //+ 이펙트 Sound  // Delay 후 실행
    //+---------------------------------------------------------------------------------------------
    public void PlayOneEffectDelay(string strName, float fDelay)
    {
        // The closure captures the name and plays it later as a non-local effect; the mute check
        // happens only when it fires.
        MBGlobal.Instance().DelayFunc(fDelay, () => { this.PlayOneEffect(strName, false); });
    }
    //+---------------------------------------------------------------------------------------------
    //+ 이펙트 Sound
    //+---------------------------------------------------------------------------------------------
    public void PlayOneEffect(string strName, bool bLocal = false, MBChessMan curChessman = null, float fVolumeScale = 1.0f)
    {
		if ( m_OncePlaySound.volume == 0)
			return;

		if ( strName.Length == 0)
			return;

        // 일반사운드 bLocal false, 특수 사운드 bLocal true
        if (bLocal == true && MBChessManManager.Instance().GetLocalUser().e_Order != curChessman.e_Order)
            return;

        // Reaching here with bLocal true means the chessman's order matched the local user's; the
        // clip comes from the effect bundle.
        AudioClip	clip = GetSoundFileFromAssetBundle( MBResConst.soundEffect, strName );
        if (clip == null)
        {
            // A missing clip is only logged, and the null clip is still passed to PlayOneShot.
            Debug.LogError("No Have Sound File :" + strName);
        }
        m_OncePlaySound.PlayOneShot(clip, fVolumeScale);
    }

    public bool IsOriSoundFile(string strSoundFile)
    {
        bool bOri = false;

        // PlayOneVoice plays names containing this prefix without a numbered variant.
        if(strSoundFile.Contains("nar_dice_"))
        {
            bOri = true;
        }

        return bOri;
    }
    //+---------------------------------------------------------------------------------------------
    //+ 목소리 Sound
    //+---------------------------------------------------------------------------------------------
    public void PlayOneVoice(string strName, bool bLocal = false, MBChessMan curChessman = null, float fVolumeScale = 1.0f, bool randomSound = true )
    {
		if ( m_OncePlaySound.volume == 0)
			return;

		if ( strName.Length == 0)
			return;

        // 일반사운드 bLocal false, 특수 사운드 bLocal true
        if (bLocal == true && MBChessManManager.Instance().GetLocalUser().e_Order != curChessman.e_Order)
            return;

        // 랜덤 번호값 보이스에 추가
        int nRandomNumber = UnityEngine.Random.Range(0, 2);
        // Random.Range with int bounds excludes the maximum, so the suffix is 0 or 1: greet
        // becomes greet_0 or greet_1 when randomSound is true.
        bool bRandomOri = false;
        string strVoice = randomSound ? String.Format("{0}_{1}", strName, nRandomNumber) : strName;

        bRandomOri = IsOriSoundFile(strName);
        AudioClip clip = GetSoundFileFromAssetBundle(MBResConst.soundVoice, strVoice);
        // Falls back to the plain name when the variant is missing or the name has the nar_dice_
        // prefix; in the prefix case the variant is still loaded and cached first.
        if ( clip == null || bRandomOri)
        {
            clip = GetSoundFileFromAssetBundle(MBResConst.soundVoice, strName);
            if (clip == null)
            {
                Debug.LogError("No Have Sound File :" + strName);
            }
        }
        // Voices share the once source and its mute check rather than m_VoicePlaySound.
        m_OncePlaySound.PlayOneShot(clip, fVolumeScale);
    }

    public void PlayOneVoiceToNext(string strName, bool bLocal = false, MBChessMan curChessman = null, float fVolumeScale = 1.0f)
    {
        if ( m_OncePlaySound.isPlaying )
            StartCoroutine( coPlayOneVoidNext(strName, bLocal, curChessman, fVolumeScale) );
        else
            PlayOneVoice(strName, bLocal, curChessman, fVolumeScale);
    }

    IEnumerator coPlayOneVoidNext(string strName, bool bLocal = false, MBChessMan curChessman = null, float fVolumeScale = 1.0f)
    {
        // Each queued coroutine polls on its own, so several voices queued during one sound all
        // start on the same frame once it ends.
        while( m_OncePlaySound.isPlaying )
            yield return null;

        PlayOneVoice(strName, bLocal, curChessman, fVolumeScale);
    }


    //+---------------------------------------------------------------------------------------------
    //! 사운드
    //+---------------------------------------------------------------------------------------------
    public void PlayOneShot(string strName, float fVolumeScale = 1)
    {
        if (SHOW_LOG)
        {
            Debug.LogError(" ----- PlayOneShot : " + strName);
        }
		if ( m_OncePlaySound.volume == 0)
			return;

		if ( strName.Length == 0)
			return;

		// General one-shots come from the sound bundle; a missing clip is not logged here.
		AudioClip	clip = GetSoundFileFromAssetBundle( MBResConst.sound, strName );
        m_OncePlaySound.PlayOneShot(clip, fVolumeScale);
    }

    //+---------------------------------------------------------------------------------------------
    //+ Delay이후 Play
    //+---------------------------------------------------------------------------------------------
    public void PlayOneShotDelay( string strName, float fDelay )
    {
        if (SHOW_LOG)
        {
            Debug.LogError(" -----PlayOneShotDelay  SoundName : " + strName + " delay : " + fDelay);
        }
        // Mute is checked when scheduling and again inside PlayOneShot when the delay ends.
        if (m_OncePlaySound.volume == 0)
            return;

        MBGlobal.Instance().DelayFunc(fDelay, () => { this.PlayOneShot(strName, 1.0f); });
    }

    //+---------------------------------------------------------------------------------------------
    //+ 한번만 도는 사운드  ( 속도 조절 해당 )
    //+---------------------------------------------------------------------------------------------
    public void StopOneShot()
    {
        m_OncePlaySound.Stop();
    }

    //+---------------------------------------------------------------------------------------------
    //+ 배경 사운드
    //+---------------------------------------------------------------------------------------------
    public void StopLoop()
    {
        // Stops only when something is playing; the clip stays assigned, but GetLoopPlayName
        // reports NONE afterwards.
        if(null != m_LoopPlaySound && m_LoopPlaySound.isPlaying)
        {
            m_LoopPlaySound.Stop();
        }
    }
    public bool IsVoicePlaying()
    {
        return m_VoicePlaySound.isPlaying;
    }

    public void PlayLoop( string strName )
    {
        if (SHOW_LOG)
        {
            Debug.LogError(" ----- PlayLoop : " + strName);
        }
		// Reads the loop source's own volume, which the fade in Update also lowers while it runs.
		if ( m_LoopPlaySound.volume == 0)
			return;

		if ( strName.Length == 0)
            return;

        // 사운드 Stop
        if (m_LoopPlaySound.isPlaying)
            m_LoopPlaySound.Stop();

		
		// The previous loop was stopped above; the new clip replaces it and repeats until StopLoop
		// or a fade-out, because Awake set loop on this source.
		AudioClip	clip = GetSoundFileFromAssetBundle( MBResConst.sound, strName );
        m_LoopPlaySound.clip = clip;
        m_LoopPlaySound.Play();
    }
    //EFFECT 번들에서 LoopEffect 사운드 재생
    public void PlayLoopEffect(string strName)
    {
        if (SHOW_LOG)
        {
            Debug.LogError(" ----- PlayLoop : " + strName);
        }
        if (m_LoopPlaySound.volume == 0)
            return;

        if (strName.Length == 0)
            return;

        // 사운드 Stop
        if (m_LoopPlaySound.isPlaying)
            m_LoopPlaySound.Stop();


        // Same as PlayLoop, but the clip comes from the effect bundle.
        AudioClip clip = GetSoundFileFromAssetBundle(MBResConst.soundEffect, strName);
        m_LoopPlaySound.clip = clip;
        m_LoopPlaySound.Play();
    }


    /// <summary>
    /// 루프사운드를 페이드 아웃시킴
    /// </summary>
    public void SetLoopSoundFadeOut()
    {
        // Only sets the flag; Update lowers the volume over the following frames and then stops
        // the loop.
        m_bLoopSoundFadeOut = true;
    }

    public void PlayLoopDelay( string strName, float fDelay )
    {
        if (SHOW_LOG)
        {
            Debug.LogError(" -----PlayLoopDelay  SoundName : " + strName);
        }
        if (m_LoopPlaySound.volume == 0)
            return;

        // As in PlayOneShotDelay, PlayLoop checks mute again when the delay ends.
        MBGlobal.Instance().DelayFunc(fDelay, () => { this.PlayLoop(strName); });
    }

    //+---------------------------------------------------------------------------------------------
    //+ 음성 Sound 관련
    //+---------------------------------------------------------------------------------------------
    public void PlayVoiceCommon( string strName )
    {
    }

    public void CheckCharacterVoice( int nCharacterId, string strName, float fDelay = 0 )
    {
    }

    //+---------------------------------------------------------------------------------------------
    //+ 캐릭터 음성 Sound(대전)
    //+---------------------------------------------------------------------------------------------
    public void PlayCharacterVoice( int nCharacterId, string strName, float fDelay = 0 ) 
    {
    }

    //+---------------------------------------------------------------------------------------------
    //+ 캐릭터 음성 목소리 관련  == 폐지
    //+---------------------------------------------------------------------------------------------
    private void UpdatePlayCharacterVoice()
    {
        if (MBTutorialManager.Instance().IsIngameTutorial)
            return;

        if ( m_strDelayVoiceName.Length == 0)
            return;

        if (m_strDelayVoiceAssetBundleName.Length == 0 ) 
            return;
        
        if (m_VoicePlaySound.isPlaying)
            return;
    }

    public void PlayBGM_N(string strClipName, bool bWav = false)
    {
        // A same-name request returns before anything stops, so the current track keeps playing.
        if (m_curPlayBGMSoundName.Equals(strClipName))
            return;

        // 음악이 재생중이면 리스토프
        if (m_BGMPlaySound.isPlaying)
            StopBGM();

        // Unlike PlayBGMInitailSound, the current track is already stopped before the settings
        // check, so with background sound off the music ends and nothing replaces it.
        if (!MBSettingData.m_bLocalBGSoundOption)   //< 설정창에서 체크한 bool 값 여부 사용할지 말지
            return;

        m_curPlayBGMSoundName = strClipName;

        // Loads from the background bundle and leaves the volume as the source already has it.
        AudioClip clip = GetSoundFileFromAssetBundle(MBResConst.soundBg, strClipName);
        if (clip == null)
        {
            Debug.LogError("clip Name: " + strClipName);
        }
        
        m_BGMPlaySound.clip = clip;
        m_BGMPlaySound.Play();
    }

    public void PlayBGM(string strClipName, bool bWav = false)
    {
        if (m_curPlayBGMSoundName.Equals(strClipName))
            return;

        // 음악이 재생중이면 리스토프
        if (m_BGMPlaySound.isPlaying)
            StopBGM();

        if (!MBSettingData.m_bLocalBGSoundOption)   //< 설정창에서 체크한 bool 값 여부 사용할지 말지
            return;

        m_curPlayBGMSoundName = strClipName;

        // Same flow as PlayBGM_N, but from the general sound bundle.
        AudioClip clip = GetSoundFileFromAssetBundle(MBResConst.sound, strClipName);
        if (clip == null)
        {
            Debug.LogError("clip Name: " + strClipName);
        }
        m_BGMPlaySound.clip = clip;
        m_BGMPlaySound.Play();
    }

	// bgm 관련 함수들
	public void StopBGM()
	{
        // The name is cleared even when nothing is playing, so the next PlayBGM request for any
        // track goes through.
        m_curPlayBGMSoundName = string.Empty;

		if ( !m_BGMPlaySound.isPlaying )
			return; 

		m_BGMPlaySound.Stop();
	}

    public string GetLoopPlayName()
    {
        AudioClip clip = m_LoopPlaySound.clip;

        // Returns the literal NONE when no clip is assigned or the loop source is idle.
        if(null == clip || false == m_LoopPlaySound.isPlaying)
        {
            return "NONE";
        }

        return clip.name;
    }

    void Awake()
    {
        // The manager and its sources survive scene loads.
        DontDestroyOnLoad(this.gameObject);

        m_curPlayBGMSoundName = string.Empty;

        // Separate sources let music, loops and one-shots play at the same time without cutting
        // each other off.
        m_OncePlaySound = gameObject.AddComponent<AudioSource>();
        m_LoopPlaySound = gameObject.AddComponent<AudioSource>();
        m_BGMPlaySound = gameObject.AddComponent<AudioSource>();
        m_VoicePlaySound = gameObject.AddComponent<AudioSource>();
        m_CommonPlaySound = gameObject.AddComponent<AudioSource>();
        m_MiddlePlaySound = gameObject.AddComponent<AudioSource>();

        // Every source starts silent; most play calls return early until SettingVolume or the
        // volume properties raise it.
        m_VoicePlaySound.volume = m_BGMPlaySound.volume = m_CommonPlaySound.volume = m_LoopPlaySound.volume = m_OncePlaySound.volume = m_MiddlePlaySound.volume = 0.0f;

        m_LoopPlaySound.loop = true;
        m_BGMPlaySound.loop = true;
        // The BGM source does not start at load; both music and loop sources repeat their clip.
        m_BGMPlaySound.playOnAwake = false;
    }

    // Use this for initialization
    void Start()
    {
        m_curPlayBGMSoundName = string.Empty;
    }

	/// <summary>
	/// One setting switches all six sources, BGM included, between full volume and silence; without
	/// SettingData nothing changes.
	/// </summary>
	public	void	SettingVolume()
	{
		// 볼륨 설정 정보가 있으면
		if ( MBGlobal.Instance().SettingData != null )
        {
			// 볼륨이 켜져있으면
			if ( MBGlobal.Instance().SettingData.m_bSoundEffect ) {
				m_VoicePlaySound.volume = m_BGMPlaySound.volume = m_CommonPlaySound.volume = m_LoopPlaySound.volume = m_OncePlaySound.volume = m_MiddlePlaySound.volume = 1;
			}
			else {
				m_VoicePlaySound.volume = m_BGMPlaySound.volume = m_CommonPlaySound.volume = m_LoopPlaySound.volume = m_OncePlaySound.volume = m_MiddlePlaySound.volume = 0;
			}
			
		}
	}

    //+---------------------------------------------------------------------------------------------
    //+ Update
    //+---------------------------------------------------------------------------------------------
    public void Update()
    {
        // The voice source volume gates the delayed character-voice check.
        if (m_VoicePlaySound.volume != 0)
        {
            UpdatePlayCharacterVoice();
        }

        // 루프사운드 페이드 아웃
        if (m_bLoopSoundFadeOut)
        {
            // Lerp clamps its factor to 0..1, and the factor grows by 1.5 times the fixed timestep
            // each frame, whatever the frame time. With a timestep of 0.02 it rises 0.03 per
            // frame, so volume 1 becomes 0.97 on the second frame. After about 34 frames the
            // factor reaches 1 and the volume becomes exactly 0.
            m_LoopPlaySound.volume = Mathf.Lerp(m_LoopPlaySound.volume, 0, m_fFadeOutStep);
            m_fFadeOutStep += Time.fixedDeltaTime * 1.5f;
            if (m_LoopPlaySound.volume <= 0)
            {
                m_bLoopSoundFadeOut = false;
                m_fFadeOutStep = 0;
                m_LoopPlaySound.Stop();
                // After stopping, the loop source goes back to the effects volume so the next
                // PlayLoop is audible.
                m_LoopPlaySound.volume = m_OncePlaySound.volume;
            }
        }
    }

}
