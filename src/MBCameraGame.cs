/*
 * Moves and zooms the in-game camera rig as a unit. The board, board-over, chess-man and
 * chess-man-over cameras share one local position, the dice camera trails the board camera by an
 * offset taken in Awake, and the effect camera copies the board camera on each fixed step.
 * Animation comes from the MBAnimation component made in Awake and from iTween tweens that call
 * back into methods here by name. Moves share the from/to fields, so a new move overwrites the
 * endpoints of one still running.
 */
using UnityEngine;

public class MBCameraGame : MonoBehaviour
{
    #region Define

    // ortho
    static public readonly float MIN_ORTHO_CAMERA_SIZE = 0.65f;
	static public readonly float ZOOM_IN_VALUE = 0.95f;
    /// <summary>
    /// Static readonly, so the aspect-ratio test runs once at class initialisation: ratios of 0.74
    /// or more cap sizes at 1.14, narrower ones at 1.25.
    /// </summary>
    static public readonly float MAX_ORTHO_CAMERA_SIZE = MBCameraScale.AspectRatio >= 0.74f ? 1.14f : 1.25f;

    #endregion

	[HideInInspector]
	public GameObject m_objMainRoot;

    public Camera m_BoardCamera;
    public Camera m_BoardOverCameara;	// 보드판위에있는 모든 체스맨을 appear,dissapear에 그릴 카메라 
    public Camera m_ChessManCamera;
    public Camera m_ChessManOverCameara;// 보드판위에있는 모든 것을 그리는 카메라
    public Camera m_DiceCamera;
    public Camera m_UICameara;			// UI Camera
    public Camera m_EffectCameara;		// 효과를 그릴때 쓰는 카메라.
    public Camera m_TutorialCameara;	// 튜토리얼 카메라.
    public UISprite m_WhiteEventSprite;	// 흰화면으로 넘어갈때 쓰는 번쩍 효과.

    /// <summary>
    /// World-space offset from the dice camera to the board camera, taken in Awake.
    /// UpdateCameraMovePos subtracts its x and y to keep the dice camera trailing.
    /// </summary>
    private UnityEngine.Vector3	m_vTwoCameraGap;	// 2개의 카메라간의 간격
	/// <summary>
	/// Nothing after Awake writes this, unlike m_vCamBoardDefaultPos, so Enable(true) returns to
	/// the scene placement.
	/// </summary>
	private UnityEngine.Vector3	m_vOrgPos;			// 보드카메라 기본포지션
	public MBAnimation    m_ani;
	/// <summary>
	/// Set by BeginCameraReset and cleared by CompleteCameraReset or CancelCamera. While it is set,
	/// SetComebackCamera refuses to start another reset.
	/// </summary>
	private bool		m_bResetCamera = false;
	/// <summary>
	/// Zoom size recorded by ConAniZoomIn. ConAniZoomOut starts from here rather than the current
	/// size, so it expects ConAniZoomIn to have run first; before that the value is 0.
	/// </summary>
	private float		m_conAniZoom;

    /// <summary>
    /// Reset target for the board-layer cameras and the centre used by GetCameraPositionBound.
    /// Assigning it changes where later resets return to.
    /// </summary>
    public Vector3 camDefaultPosition {
        get { return m_vCamBoardDefaultPos; }
        set { m_vCamBoardDefaultPos = value; }
    }

    /// <summary>
    /// Filled from MBCameraScale in Awake. Relative zoom values are multiplied by it, and resets
    /// return to it.
    /// </summary>
    private float orthCamStandardSize = 1f;
    private UnityEngine.Vector3	m_vCamDiceDefaultPos = UnityEngine.Vector3.zero;
    private UnityEngine.Vector3	m_vCamBoardDefaultPos = UnityEngine.Vector3.zero;
    private float		m_fCamSizeFrom = MBCameraGame.ZOOM_IN_VALUE;
    private float		m_fCamSizeTo = 1f;

	private UnityEngine.Vector3 m_vPosCameraFrom;
	private UnityEngine.Vector3 m_vPosDiceCameraFrom;
	private UnityEngine.Vector3 m_vPosCameraTo;
	private float	fOrthoSize;


    #region MonoBehaviour

    /// <summary>
    /// 생성
    /// </summary>
    void Awake() {
        orthCamStandardSize = MBCameraScale.GetinGameSize();


        MBGamePlayManager.Instance().SetObjCameraGame(this);
		m_objMainRoot = MBUtil.GetGameObject(null);
        // Both defaults come from the scene placement and are what CompleteCameraReset snaps back
        // to.
        m_vCamDiceDefaultPos = m_DiceCamera.transform.localPosition;
        m_vCamBoardDefaultPos = m_BoardCamera.transform.localPosition;

        m_vOrgPos = m_BoardCamera.transform.localPosition;
        m_BoardOverCameara.transform.localPosition = m_vOrgPos;
        m_ChessManCamera.transform.localPosition = m_vOrgPos;
        m_ChessManOverCameara.transform.localPosition = m_vOrgPos;

        m_vTwoCameraGap = m_BoardCamera.transform.position - m_DiceCamera.transform.position;

        // Hidden until ShowWhiteCamera turns them on.
        m_EffectCameara.gameObject.SetActive(false);
        m_WhiteEventSprite.gameObject.SetActive(false);

        // Added to this same GameObject, so every method that calls m_ani needs Awake to have run.
        m_ani = MBAnimation.Create(base.gameObject);

    }

    void Start() {
    }

	/// <summary>
	/// Toggles rendering of every referenced camera except m_UICameara. The tutorial camera is
	/// optional and is skipped when unset.
	/// </summary>
	public void EnabledCameraWithOutUICamera(bool enabled)
	{
		m_BoardCamera.enabled = enabled;
		m_BoardOverCameara.enabled = enabled;
		m_ChessManCamera.enabled = enabled;
		m_ChessManOverCameara.enabled = enabled;
		m_DiceCamera.enabled = enabled;
		m_EffectCameara.enabled = enabled;
		if(m_TutorialCameara != null){
		m_TutorialCameara.enabled = enabled;
		}
	}
    /// <summary>
    /// Only the position is copied; the effect camera's size comes from UpdateCameraOrtho alone.
    /// </summary>
    void FixedUpdate() {
        m_EffectCameara.transform.position = m_BoardCamera.transform.position;
    }

    /// <summary>
    /// Flash timeline: alpha rises from 0 to 0.6 between 0.025 s and 0.05 s, then falls back to 0
    /// between 0.05 s and 0.14 s, after which WhiteCamEnd hides the overlay.
    /// </summary>
    public void ShowWhiteCamera() {
        this.m_EffectCameara.gameObject.SetActive(true);
        this.m_WhiteEventSprite.gameObject.SetActive(true);
        this.m_WhiteEventSprite.alpha = 0f;

        float durationForUp = 0.025f;
        float durationForDown = 0.09f;
        float delay = durationForUp;
        iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.0f, "to", 0.6f, "easetype", iTween.EaseType.easeInSine, "onupdate", "UpdateWhiteEventColor", "time", durationForUp, "delay", delay));
        iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.6f, "to", 0.0f, "easetype", iTween.EaseType.easeOutSine, "onupdate", "UpdateWhiteEventColor", "time", durationForDown, "delay", delay + durationForUp, "oncomplete", "WhiteCamEnd"));
    }

    void UpdateWhiteEventColor(float fValue) {
        this.m_WhiteEventSprite.alpha = fValue;
    }

    void WhiteCamEnd() {
        this.m_EffectCameara.gameObject.SetActive(false);
        this.m_WhiteEventSprite.gameObject.SetActive(false);
    }
    #endregion

    #region -- Camera Action --

    public bool IsComebackCamera() {
		return m_bResetCamera;
	}
	
	/// <summary>
	/// Returns false and does nothing while a reset is running. Otherwise it cancels all m_ani
	/// units and all iTween tweens on this object, then starts a fresh reset.
	/// </summary>
	public bool SetComebackCamera(float fDuration = 1.6f) {
        if (this.gameObject == null || IsComebackCamera()) {
            return false;
        }
		m_ani.Stop();
		iTween.Stop(base.gameObject);
        BeginCameraReset(fDuration);
        return true;
    }
    /// <summary>
    /// With is_scale, the value is a multiple of the standard size and is capped: standard 1.2
    /// times 1.0 gives 1.2, cut to 1.14 when the cap is 1.14. Without is_scale, the value is used
    /// uncapped. The dice and effect cameras are sized here too.
    /// </summary>
    public void UpdateCameraOrtho(float fValue, bool is_scale = true)
    {
        if (is_scale)
        {
            fValue *= this.orthCamStandardSize;
            if (fValue > MAX_ORTHO_CAMERA_SIZE)
            {
                fValue = MAX_ORTHO_CAMERA_SIZE;
            }
        }
        m_DiceCamera.orthographicSize = fValue;
        m_EffectCameara.orthographicSize = fValue;
        m_BoardOverCameara.orthographicSize = fValue;
        m_ChessManCamera.orthographicSize = fValue;
        m_ChessManOverCameara.orthographicSize = fValue;
        m_BoardCamera.orthographicSize = fValue;
    }
    /// <summary>
    /// Exact float comparison: a zoom only starts when the board camera sits exactly at the
    /// standard size, so calls made while zoomed or mid-tween do nothing.
    /// </summary>
    public void ZoomInCamera()
    {
        if( m_BoardCamera.orthographicSize != orthCamStandardSize ) {
            return;
        }

        this.BeginCameraZoomIn(0.3f);
    }
	
	/// <summary>
	/// Does not stop running tweens; callers do. The duration is divided by fMoveSpeed, so 1.6 at
	/// speed 2 runs for 0.8 s. Zero becomes 0.01, and any frame longer than that passes the end at
	/// once, leaving CompleteCameraReset to snap the cameras.
	/// </summary>
	public void BeginCameraReset(float duration) {
		float fDuration = duration;
		if( fDuration==0.0f ) {
			fDuration = 0.01f;
		} else if( MBGlobal.Instance().m_MainFrame != null) {
			fDuration = duration / MBGlobal.Instance().m_MainFrame.fMoveSpeed;
		} else {
			fDuration = duration / 1f;
		}

		m_fCamSizeFrom = m_BoardCamera.orthographicSize;
		m_fCamSizeTo = orthCamStandardSize;
		m_vPosCameraFrom = m_BoardCamera.transform.localPosition;

		m_vPosDiceCameraFrom = m_DiceCamera.transform.localPosition;
		m_bResetCamera = true;
		
		// Runs on m_ani, so iTween.Stop cannot cancel it; CancelCamera can.
		m_ani.ValueTo(0f,1f, UpdateCameraReset, CompleteCameraReset, fDuration );
    }

	void UpdateCameraReset(float val) {
		// Ease-out curve 1 - (1 - val)^2: val 0.5 gives 0.75, so most of the travel happens early.
		float value = -(val-1)*(val-1) + 1;
		float fOrtho = value * m_fCamSizeTo + (1f-value)*m_fCamSizeFrom;
        // Unscaled because m_fCamSizeTo is already the standard size; scaling it again would apply
        // the factor twice.
        this.UpdateCameraOrtho(fOrtho, false);
		UnityEngine.Vector3 vPos = (value * m_vCamBoardDefaultPos + (1f-value) * m_vPosCameraFrom);
		m_BoardCamera.transform.localPosition = vPos;
		m_BoardOverCameara.transform.localPosition = vPos;
		m_ChessManCamera.transform.localPosition = vPos;
		m_ChessManOverCameara.transform.localPosition = vPos;
		
		UnityEngine.Vector3 vDicePos = (value * m_vCamDiceDefaultPos + (1f - value) * m_vPosDiceCameraFrom);
		m_DiceCamera.transform.localPosition = vDicePos;
	}

	/// <summary>
	/// MBAnimation's last frame calls only this callback, never the update with 1, so this snap is
	/// what lands the cameras exactly on their defaults.
	/// </summary>
	void CompleteCameraReset() {
		m_bResetCamera = false;
		UpdateCameraReset(1);
	}
	/// <summary>
	/// Leaves the cameras where they are, and iTween tweens keep running.
	/// </summary>
	public void CancelCamera(){
		m_bResetCamera = false;
		m_ani.Stop();
	}
    
    /// <summary>
    /// カメラズームイン
    /// 1 →0.7まで
    /// </summary>
    /// <param name="duration">かかる時間</param>
	public void BeginCameraZoomIn(float duration) {

       iTween.ValueTo(base.gameObject, iTween.Hash("from", 1.0f, "to", 0.7f, "easetype", iTween.EaseType.linear, "onupdate", "UpdateCameraZoomIn", "time", duration));
    }
	void UpdateCameraZoomIn(float val) {
        this.UpdateCameraOrtho(val, true );
	}
	
	void CompleteCameraZoomIn() {
        this.UpdateCameraOrtho(0.7f, true);
	}

    #endregion

	/// <summary>
	/// Same as SetComebackCamera without the running-reset check, so it restarts a reset from
	/// wherever the cameras are now.
	/// </summary>
	public void ResetCompulsionCamera(float fDuration = 1.6f)
	{
		m_ani.Stop();
		iTween.Stop(base.gameObject);
		
		BeginCameraReset(fDuration);
	}
	
	#region -- Olympic Camera Work --
	
	// 주사위가 눈 굴리면서 자동으로 움직일 때.
	public void UpdateOlympicSizeValue(float value) {
        if (value > MBCameraGame.MAX_ORTHO_CAMERA_SIZE)
        {
            value = MBCameraGame.MAX_ORTHO_CAMERA_SIZE;
        }
		m_BoardCamera.orthographicSize = value; 
		m_BoardOverCameara.orthographicSize = value; 
		m_ChessManCamera.orthographicSize = value; 
		m_ChessManOverCameara.orthographicSize = value; 
	}
	
	public UnityEngine.Vector3 GetCameraPos(){
		 return m_BoardCamera.transform.localPosition;
	}
	public float GetCameraOrtho(){
		return m_BoardCamera.orthographicSize;	
	}
	
	public void WarringCameraMove(){
		UnityEngine.Vector3 val = UnityEngine.Vector3.zero;
		UpdateCameraMovePos(val);
	}
	
	// Airballoon effect
	public void AirBalloonZoomIn(float _fTime = 1.0f, float _xPos = 170f, float _yPos = 0.0f,float _fZoomSize = 0.0f){
		
		float fTime = _fTime;
		float zoomSize = 0.5f;
        
		m_ani.Stop();
		iTween.Stop(base.gameObject);
		float xPos , yPos;
		xPos = _xPos;
		yPos = _yPos;
		
		fOrthoSize = m_BoardCamera.orthographicSize;
		if(_fZoomSize == 0){
		zoomSize = m_BoardCamera.orthographicSize;
		}else{
			zoomSize = _fZoomSize * this.orthCamStandardSize;
		}
		iTween.ValueTo(base.gameObject, iTween.Hash("from", fOrthoSize, "to", zoomSize, "easetype", iTween.EaseType.linear, "onupdate", "UpdateOlympicSizeValue", "time", fTime));
		iTween.MoveTo(m_BoardCamera.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_BoardCamera.transform.localPosition.z), "easetype", iTween.EaseType.linear, "time", fTime, "islocal", true, "movetopath", false));
		iTween.MoveTo(m_BoardOverCameara.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_BoardOverCameara.transform.localPosition.z), "easetype", iTween.EaseType.linear, "time", fTime, "islocal", true, "movetopath", false));
		iTween.MoveTo(m_ChessManCamera.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_ChessManCamera.transform.localPosition.z), "easetype", iTween.EaseType.linear, "time", fTime, "islocal", true, "movetopath", false));
		iTween.MoveTo(m_ChessManOverCameara.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_ChessManOverCameara.transform.localPosition.z), "easetype", iTween.EaseType.linear, "time", fTime, "islocal", true, "movetopath", false));
	}


    /// <summary>
    /// yPos works out to fYpos * (2 - standard size): 400 with standard 1.1 gives 360. The size
    /// eases from m_conAniZoom back to the standard size.
    /// </summary>
    public void ConAniZoomOut(float _fTime =0.3f, float fYpos = 400.0f, float _fZoomSize = 0.55f)
    {
        float fTime = _fTime;
        float zoomSize = this.orthCamStandardSize;
        m_ani.Stop();
        iTween.Stop(base.gameObject);
        float xPos, yPos;
        xPos = 0.0f;
        yPos = fYpos - ((fYpos*this.orthCamStandardSize) - fYpos); // 400 → 0 のz軸へ動いているので
        fOrthoSize = m_conAniZoom;
        iTween.ValueTo(base.gameObject, iTween.Hash("from", fOrthoSize, "to", zoomSize, "easetype", iTween.EaseType.easeInQuint, "onupdate", "UpdateOlympicSizeValue", "time", fTime));
        iTween.MoveTo(m_BoardCamera.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_BoardCamera.transform.localPosition.z), "easetype", iTween.EaseType.easeInQuint, "time", fTime, "islocal", true, "movetopath", false));
        iTween.MoveTo(m_BoardOverCameara.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_BoardOverCameara.transform.localPosition.z), "easetype", iTween.EaseType.easeInQuint, "time", fTime, "islocal", true, "movetopath", false));
        iTween.MoveTo(m_ChessManCamera.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_ChessManCamera.transform.localPosition.z), "easetype", iTween.EaseType.easeInQuint, "time", fTime, "islocal", true, "movetopath", false));
        iTween.MoveTo(m_ChessManOverCameara.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_ChessManOverCameara.transform.localPosition.z), "easetype", iTween.EaseType.easeInQuint, "time", fTime, "islocal", true, "movetopath", false));
    }

    /// <summary>
    /// Zooms to half the standard size and records that for ConAniZoomOut. With standard size 1.0,
    /// yPos 450 stays 450.
    /// </summary>
    public void ConAniZoomIn(float _fTime = 0.5f, float fYpos = 450.0f)
    {
        float fTime = _fTime;
        float zoomSize = 0.5f*this.orthCamStandardSize;
        m_ani.Stop();
        iTween.Stop(base.gameObject);
        float xPos, yPos;
        xPos = 0.0f;
        yPos = fYpos - ((fYpos * this.orthCamStandardSize) - fYpos); // 450 → 0 の z軸へ動いているので
        m_conAniZoom = zoomSize;
        fOrthoSize = m_BoardCamera.orthographicSize;
		iTween.ValueTo(base.gameObject, iTween.Hash("from", fOrthoSize, "to", zoomSize, "easetype", iTween.EaseType.linear, "onupdate", "UpdateOlympicSizeValue", "time", fTime));
		iTween.MoveTo(m_BoardCamera.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_BoardCamera.transform.localPosition.z), "easetype", iTween.EaseType.linear, "time", fTime, "islocal", true, "movetopath", false));
		iTween.MoveTo(m_BoardOverCameara.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_BoardOverCameara.transform.localPosition.z), "easetype", iTween.EaseType.linear, "time", fTime, "islocal", true, "movetopath", false));
		iTween.MoveTo(m_ChessManCamera.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_ChessManCamera.transform.localPosition.z), "easetype", iTween.EaseType.linear, "time", fTime, "islocal", true, "movetopath", false));
		iTween.MoveTo(m_ChessManOverCameara.gameObject, iTween.Hash("position", new UnityEngine.Vector3(xPos, yPos, m_ChessManOverCameara.transform.localPosition.z), "easetype", iTween.EaseType.linear, "time", fTime, "islocal", true, "movetopath", false));
	}
	
	// 마지막 자동으로 움직이면서 주사위 눈을 굴리던 칸으로 이동.
	public void OlympicZoomIn(float fTime, float fZoomSize) {
		
		m_ani.Stop();
		iTween.Stop(base.gameObject);
		
		float xPos = 0f, yPos = 10f;
		
		fOrthoSize = m_BoardCamera.orthographicSize;
		iTween.ValueTo(base.gameObject,iTween.Hash("from",fOrthoSize,"to",fZoomSize*this.orthCamStandardSize,"easetype",iTween.EaseType.linear,"onupdate","UpdateOlympicSizeValue","time",fTime));
		iTween.MoveTo(m_BoardCamera.gameObject,iTween.Hash("position",new UnityEngine.Vector3(xPos,yPos,m_BoardCamera.transform.localPosition.z),"easetype",iTween.EaseType.linear,"time",fTime,"islocal",true,"movetopath",false));
		iTween.MoveTo(m_BoardOverCameara.gameObject,iTween.Hash("position",new UnityEngine.Vector3(xPos,yPos,m_BoardOverCameara.transform.localPosition.z),"easetype",iTween.EaseType.linear,"time",fTime,"islocal",true,"movetopath",false));
		iTween.MoveTo(m_ChessManCamera.gameObject,iTween.Hash("position",new UnityEngine.Vector3(xPos,yPos,m_ChessManCamera.transform.localPosition.z),"easetype",iTween.EaseType.linear,"time",fTime,"islocal",true,"movetopath",false));
		iTween.MoveTo(m_ChessManOverCameara.gameObject,iTween.Hash("position",new UnityEngine.Vector3(xPos,yPos,m_ChessManOverCameara.transform.localPosition.z),"easetype",iTween.EaseType.linear,"time",fTime,"islocal",true,"movetopath",false));
	}
	#endregion -- //Olympic Camera Work --
	
	/// <summary>
	/// z is forced to the default z, so only the x and y of vMovePos count. The board camera is
	/// placed first because the dice camera's world position is derived from it minus the stored
	/// offset.
	/// </summary>
	public void UpdateCameraMovePos(UnityEngine.Vector3 vMovePos){
		
		UnityEngine.Vector3 vPos = vMovePos;
		vPos.z = m_vCamBoardDefaultPos.z;
		
		m_BoardCamera.transform.localPosition = vPos;
		m_BoardOverCameara.transform.localPosition = vPos;
		m_ChessManCamera.transform.localPosition = vPos;
		m_ChessManOverCameara.transform.localPosition = vPos;
		
		m_DiceCamera.transform.position = new UnityEngine.Vector3(
			m_BoardCamera.transform.position.x - m_vTwoCameraGap.x,
			m_BoardCamera.transform.position.y - m_vTwoCameraGap.y,
			m_DiceCamera.transform.position.z);
	}
	
	/// <summary>
	/// Follows only 43% of the way from the default toward vPos: default (0, 0) and target (100,
	/// 50) give (43, 21.5). z is blended too, but UpdateCameraMovePos replaces it.
	/// </summary>
	public UnityEngine.Vector3 GetCameraPositionBound(UnityEngine.Vector3 vPos){
		
		return m_vCamBoardDefaultPos + (vPos-m_vCamBoardDefaultPos)*0.43f;
	}
	
	/// <summary>
	/// Zero becomes 0.01; any other duration is divided by fMoveSpeed, so m_MainFrame must be set.
	/// </summary>
	public void BeginCameraOpenLandMove(float duration, UnityEngine.Vector3 pos){
		
		float fDuration = duration;
		if( fDuration==0.0f ) {
			fDuration = 0.01f;
		} else {
			fDuration = duration / MBGlobal.Instance().m_MainFrame.fMoveSpeed;
		}

		m_vPosCameraFrom = m_BoardCamera.transform.localPosition;		
		m_vPosCameraTo = GetCameraPositionBound(pos);
		
		m_ani.Stop();
		m_ani.ValueTo(0f,1f, UpdateCameraOpenLandMove, CompleteCameraMove, fDuration );
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "easetype", iTween.EaseType.linear, "onupdate", "UpdateCameraMove", "time", fDuration, "oncomplete", "CompleteCameraMove"));
	}
	
	/// <summary>
	/// Uses the same ease-out curve as UpdateCameraReset.
	/// </summary>
	void UpdateCameraOpenLandMove(float val) {
		float value = -(val-1)*(val-1) + 1;
		UnityEngine.Vector3 vPos = (value * m_vPosCameraTo + (1f-value) * m_vPosCameraFrom);
		
		UpdateCameraMovePos(vPos);
	}
	
	#region -- 주사위가 움직이는 방향으로 같이 움직임 --
	
	/// <summary>
	/// The duration is used as given, not divided by fMoveSpeed. m_ani units are stopped, but
	/// earlier iTween tweens are not.
	/// </summary>
	public void BeginCameraMove(float duration, UnityEngine.Vector3 pos){
		
		m_vPosCameraFrom = m_BoardCamera.transform.localPosition;		
		m_vPosCameraTo = GetCameraPositionBound(pos);
		
		m_ani.Stop();
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "easetype", iTween.EaseType.linear, "onupdate", "UpdateCameraMove", "time", duration));

	}
	
	/// <summary>
	/// Linear: val 0.5 places the cameras halfway between the captured start and the bounded
	/// target.
	/// </summary>
	void UpdateCameraMove(float val){
		
		UnityEngine.Vector3 vPos = (m_vPosCameraTo - m_vPosCameraFrom) * (val / 1f);
		
		UpdateCameraMovePos(vPos + m_vPosCameraFrom);
		
	}
	
	void CompleteCameraMove(){
		UpdateCameraMove(1);
	}
	
	#endregion
	
	/// <summary>
	/// Only the four board-layer positions change; sizes, the dice camera and enabled flags are
	/// left as they are.
	/// </summary>
	public void Enable(bool bln_Src) {
		
		if(bln_Src) {
			m_BoardCamera.transform.localPosition = this.m_vOrgPos;
			m_BoardOverCameara.transform.localPosition = this.m_vOrgPos;
			m_ChessManCamera.transform.localPosition = this.m_vOrgPos;
			m_ChessManOverCameara.transform.localPosition = this.m_vOrgPos;
		}else{
			m_BoardCamera.transform.localPosition = new UnityEngine.Vector3( 0, 2000, 0);
			m_BoardOverCameara.transform.localPosition = new UnityEngine.Vector3( 0, 2000, 0);
			m_ChessManCamera.transform.localPosition = new UnityEngine.Vector3( 0,2000, 0);
			m_ChessManOverCameara.transform.localPosition = new UnityEngine.Vector3(0, 2000, 0);
		}
	}		
	/// <summary>
	/// Colours the Camera on this component's own GameObject, not any of the referenced cameras.
	/// </summary>
	public void SetColor(Color color_Src) {
		this.GetComponent<Camera>().backgroundColor = color_Src;
	}
}
