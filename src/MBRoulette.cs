/*
 * Runs a horizontal card roulette. Callers clear it with InitRoulette, register cards with
 * AddElement (one flagged as the destination), optionally set a result object, then call
 * StartRoulette. StartRoulette lays the elements out centred on zero and plays m_mainAni toward a
 * randomised distance. Each Update turns the change in that tween's x value into a scroll applied
 * to every element's virtual position, wrapping elements that leave the left edge to the right.
 * The same pass shrinks and pulls each element toward the centre. Crossing an element boundary
 * plays a tick sound and re-aims the arrow and its particles. When the tween finishes, the stop
 * sound and the destination effect play, and the result layer appears 1.5 seconds later, when
 * m_isDone becomes true. Only then does OnClicked close the popup and fire m_onFinish once.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBRoulette : MonoBehaviour
{
    /// <summary>
    /// GetMinScale squares this value, so the smallest horizontal element scale is 0.4 * 0.4 =
    /// 0.16.
    /// </summary>
    static public float SCALE_MIN = 0.4f;
    public TweenPosition m_mainAni;
    public TweenRotation m_arrowAni;
    public ParticleSystem m_arrowParticle;
    /// <summary>
    /// Tween x value seen on the previous Update; the difference from the current value is the
    /// per-frame scroll.
    /// </summary>
    private float _exMovePos = 0.0f;
    public GameObject m_objElementRoot;
    public GameObject m_objDestEffect;
    public GameObject m_objStartEffect;

    public GameObject m_objResultBackground;
    public GameObject m_objResultLayer;
    public GameObject m_objResultOrg;


    public float m_fElementImgSize;
    private bool _isPlaying;
    /// <summary>
    /// Added to the scroll position before dividing by element size, which shifts where within each
    /// element width the tick fires.
    /// </summary>
    public int ArrowTickRatio;

    public System.Action m_onFinish;
    public System.Action m_onEndAni;

    private MBRouletteElement m_objDestElement;
    private GameObject m_objResult;
    public List<MBRouletteElement> m_listElement = new List<MBRouletteElement>(); 
    /// <summary>
    /// Number of element widths scrolled in one spin, recomputed in StartRoulette as base plus a
    /// random extra.
    /// </summary>
    private int m_iAniCount = 40;
    public int m_iAniCountBase = 50;
    public int m_iAniCountRandomRange = 10;
    public float m_fDuration = 12.0f;
    public float m_fDurationRandomRange = 1.0f;
    /// <summary>
    /// Arrow swing duration is ratio / (ratio + speed), so a larger ratio makes the swing shorten
    /// more slowly as speed rises.
    /// </summary>
    public float ArrowAniSpeedRatio = 1000.0f;
    public float m_fEmissionRate = 100.0f;

    /// <summary>
    /// False from StartRoulette until the result layer is shown; OnClicked does nothing while it is
    /// false.
    /// </summary>
    public bool m_isDone = true;

    public static float GetMinScale()
    {
        return SCALE_MIN * SCALE_MIN;
    }

    public void SetArrowSpeedLevel(float speed)
    {
        // 회전 화살표 스피드 조정
        float temp = m_arrowAni.transform.localRotation.eulerAngles.z;
        // Keeps the particle emitter rotated against the arrow's current z angle so the stream
        // follows the swinging arrow.
        m_arrowParticle.transform.localRotation = Quaternion.Euler(-temp, -90.0f, 0.0f);

        // A new swing starts only once the current one is past its midpoint, so ticks arriving
        // every frame do not restart it. Example with ratio 1000: speed 1000 gives from -10, to
        // -60 over 0.5 s; speed 2000 gives from -20, to -80 clamped to -70, over about 0.33 s.
        if (m_arrowAni.tweenFactor > 0.5f)
        {
            var duration = ArrowAniSpeedRatio / (ArrowAniSpeedRatio + speed);
            var from = 0.0f - (speed / 2000.0f) * 20;
            var to = -40.0f - (speed / 2000.0f) * 40;

            if (from < -20.0f)
            {
                from = -20.0f;
            }
            if (to < -70.0f)
            {
                to = -70.0f;
            }

            m_arrowAni.from = new Vector3(0.0f, 0.0f, from);
            m_arrowAni.to = new Vector3(0.0f, 0.0f, to);
            m_arrowAni.duration = duration;
            m_arrowAni.tweenFactor = 0.0f;
            m_arrowAni.PlayForward();
        }

        // Example with m_fEmissionRate 100 and speed 2000: start speed 2000/5000 + 3 = 3.4,
        // emission 2000*100/2000 + 50 = 150. Speed 0, as passed by StartRoulette, stops the
        // particles.
        if (speed > 0)
        {
            m_arrowParticle.gameObject.SetActive(true);
            float startSpeed = ((speed / 5000.0f) + 3.0f);
            float emissionRate = ((speed * m_fEmissionRate) / 2000.0f) + 50.0f;
            emissionRate = emissionRate < 0 ? 0 : emissionRate;

            m_arrowParticle.Play();

            m_arrowParticle.startSpeed = startSpeed;
            m_arrowParticle.emissionRate = emissionRate;
        }
        else
        {
            m_arrowParticle.emissionRate = 0.0f;
            m_arrowParticle.Stop();
        }
    }

    public void InitRoulette()
    {
        m_listElement.Clear();

        // Destroy only takes effect at the end of the frame, so each child is unparented first;
        // otherwise childCount would not drop and the loop would not end.
        while (m_objElementRoot.transform.childCount > 0)
        {
            var obj = m_objElementRoot.transform.GetChild(0).gameObject;
            obj.transform.parent = null;
            Destroy(obj);
        }

        m_objElementRoot.SetActive(false);

        _exMovePos = 0.0f;
    }

    // 룰렛 돌아갈 때 사운드 분리
    public static string GetStopSound(MB_CARD_GRADE gradeLv, bool isEvolution)
    {
        // The NULL grade gets a generic sound; a grade not listed below returns null.
        if(gradeLv == MB_CARD_GRADE.NULL)
            return "get_plus";

        switch (gradeLv)
        {
            case MB_CARD_GRADE.LV_1:
            case MB_CARD_GRADE.LV_2:
            case MB_CARD_GRADE.LV_3:
                return isEvolution ? "evolution_1" : "stop_roulette_1";
            case MB_CARD_GRADE.LV_4:
                return isEvolution ? "evolution_2" : "stop_roulette_2";
            case MB_CARD_GRADE.LV_5:
                return isEvolution ? "evolution_3" : "stop_roulette_3";
            case MB_CARD_GRADE.LV_6:
            case MB_CARD_GRADE.LV_7:
            case MB_CARD_GRADE.LV_8:
            case MB_CARD_GRADE.LV_9:
            case MB_CARD_GRADE.LV_10:
                return isEvolution ? "evolution_4" : "stop_roulette_4";
        }
        return null;
    }
    
    /// <summary>
    /// m_listElement must be non-empty because its Count is used as a modulus, and the finish
    /// handler parents an effect under the destination element set by AddElement.
    /// </summary>
    public void StartRoulette(MB_CARD_GRADE gradeLv = MB_CARD_GRADE.NULL, bool isCardEvolution = false, System.Action onDone = null)
    {
        // 결과창 Off
        if(m_objResultLayer != null)
            m_objResultLayer.SetActive(false);

        if(m_objResultBackground != null)
            m_objResultBackground.SetActive(false);

        m_isDone = false;
        // 돌아가는 총 길이 구하기            
        int addCnt = Random.Range(0, m_iAniCountRandomRange);
        float addCntRatio = (float)addCnt / (float)m_iAniCountRandomRange;
        m_iAniCount = m_iAniCountBase + addCnt;

        // 돌아간 이후 시작 Element 순서 조정
        int offValue = (m_iAniCount % m_listElement.Count);
        List<MBRouletteElement> tempList = new List<MBRouletteElement>(m_listElement);

        for (int i = 0; i < tempList.Count; ++i)
        {
            int index = (offValue + i) % m_listElement.Count;
            m_listElement[index] = tempList[i];
        }

        tempList.Clear();

        // Centres the row on zero. Example: 5 elements of size 200 give startX -500 and positions
        // -500, -300, -100, 100, 300.
        float startX = m_listElement.Count * m_fElementImgSize * -0.5f;

        // 좌표 및 사이즈 조정
        for (int i = 0; i < m_listElement.Count; ++i)
        {
            m_listElement[i].m_vCalPos = new Vector3(startX + m_fElementImgSize * i, 0.0f, 0.0f);
            m_listElement[i].ApplyTransform(m_fElementImgSize);
        }

        // Element 띄우기
        m_objElementRoot.SetActive(true);

        // 메인 애니메이션 변경        
        m_mainAni.gameObject.transform.position = Vector3.zero;
        // With the example numbers, the target x is 200*57 + 500 = 11900. Update moves elements
        // left by each increase in this value.
        m_mainAni.to = new Vector3(m_fElementImgSize * m_iAniCount - startX, 0.0f, 0.0f);
        m_mainAni.duration = m_fDuration + addCntRatio * m_fDurationRandomRange;
        m_mainAni.tweenFactor = 0.0f;
        _exMovePos = 0.0f;
        m_mainAni.PlayForward();
        _isPlaying = true;

        // A factor of 1 passes the midpoint test, so the following SetArrowSpeedLevel(0) restarts
        // the arrow at rest: 0 to -40 over one second with particles stopped.
        m_arrowAni.tweenFactor = 1.0f;

        SetArrowSpeedLevel(0);

        // The start effect is cloned with the template's position, scale and rotation and parented
        // to the roulette.
        GameObject objStartEffect = GameObject.Instantiate(m_objStartEffect);
        objStartEffect.transform.parent = transform;
        objStartEffect.transform.position = m_objStartEffect.transform.position;
        objStartEffect.transform.localScale = m_objStartEffect.transform.localScale;
        objStartEffect.transform.localRotation = m_objStartEffect.transform.localRotation;

        // 애니메이션 끝난 이후 처리
        m_mainAni.SetOnFinished(()=>{
            // 선택된 엘리먼트 주변에 불꽃 넣기
            // 스톱가드 사운드 재생

            MBSoundManager.Instance().PlayOneShot(GetStopSound(gradeLv, isCardEvolution), 1.0f);

            // Relies on grade enum order: only evolutions above LV_3 get the extra card effect.
            if (isCardEvolution && gradeLv > MB_CARD_GRADE.LV_3)
            {
                var effect = MBUtil.LoadPrefabOrigTransform(MBResConst.effects_common + "/Card_Effect01", this.gameObject, true, 1);                
            }

            // Parented under the destination element so the highlight sits on the card where the
            // spin stopped.
            GameObject objBufEffect = GameObject.Instantiate(m_objDestEffect);
            objBufEffect.transform.parent = m_objDestElement.m_trans;
            objBufEffect.transform.localPosition = Vector3.zero;
            objBufEffect.transform.localScale = m_objDestEffect.transform.localScale;
            objBufEffect.transform.localRotation = m_objDestEffect.transform.localRotation;

            MBGlobal.Instance().DelayFunc(1.50f,()=>{
                // 결과창 띄우기
                if(m_objResultLayer != null)
                    m_objResultLayer.SetActive(true);

                if(m_objResultBackground != null)
                    m_objResultBackground.SetActive(true);

                if (m_onEndAni != null)
                {
                    // Cleared after the call so one assignment fires once, whereas onDone belongs
                    // to this StartRoulette call only.
                    m_onEndAni();
                    m_onEndAni = null;
                }

                if (onDone != null)
                    onDone();


                m_isDone = true;
            });
        });
        
        // AddElement leaves elements inactive; they are shown only after layout so they never
        // appear at stale positions.
        foreach (var element in m_listElement)
        {
            element.m_trans.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Passing blnDest again replaces the previous destination; a null source is ignored.
    /// </summary>
    public void AddElement(GameObject objSrc, bool blnDest = false)
    {
        if (objSrc == null)
            return;

        objSrc.transform.parent = this.m_objElementRoot.transform;

        // Copies the root's layer to the element and all its children so the whole card renders
        // with the roulette.
        MBUtil.SetLayerIncludeChild(objSrc, this.m_objElementRoot.layer);

        var element = new MBRouletteElement(objSrc.transform);

        objSrc.SetActive(false);
        
        m_listElement.Add(element);

        if (blnDest)
        {
            m_objDestElement = element;
        }
    }

    public void SetResultObject(GameObject objSrc)
    {
        // The previous result is destroyed even when objSrc is null, so passing null clears it.
        if (m_objResult != null)
        {
            Destroy(m_objResult);
        }
        

        if (objSrc == null)
            return;

        m_objResult = objSrc;
               
        // Requires m_objResultLayer to be assigned, unlike the null-checked uses in StartRoulette.
        m_objResult.transform.parent = m_objResultLayer.transform;
        m_objResult.transform.localScale = Vector3.one;
        m_objResult.transform.localPosition = Vector3.zero;
    }       

    public void OnClicked()
    {
        if (m_isDone == false)
            return;

        var popup = GetComponent<MBRoulettePopup>();
        if (popup != null)
        {
            popup.CloseStart();
        }

        if (m_onFinish != null)
        {
            m_onFinish();
            // Cleared after the call so repeated clicks fire the callback only once.
            m_onFinish = null;
        }           
    }

    #region Life Cycle

    void Update()
    {
        if (_isPlaying == false)
            return;

        float temp = m_arrowAni.transform.localRotation.eulerAngles.z;
        m_arrowParticle.transform.localRotation = Quaternion.Euler(-temp, -90.0f, 0.0f);

        float curAmount = m_mainAni.value.x;
        // Previous minus current, so the value is negative while the tween x grows; the speed
        // below is then positive.
        float deltaAmount = _exMovePos - curAmount;

        // The tick index is (x + ArrowTickRatio) / size truncated. Example with size 200 and tick
        // 100: x moving from 95 to 105 changes the index from 0 to 1 and plays one tick.
        var exIndex = (int)((_exMovePos + ArrowTickRatio) / m_fElementImgSize);
        var curIndex = (int)((curAmount + ArrowTickRatio) / m_fElementImgSize);

        _exMovePos = curAmount;

        float elementAllSize = m_listElement.Count * m_fElementImgSize;

        var speed = (-1.0f * deltaAmount / Time.deltaTime);

        if (speed > 0 && exIndex != curIndex)
        {
            MBSoundManager.Instance().PlayOneShot("skill_roulette", 1.0f);
            SetArrowSpeedLevel(speed);
        }

        for (int i = 0; i < m_listElement.Count; ++i)
        {
            var element = m_listElement[i];
            element.MoveAmount(deltaAmount);

            // Wraps an element reaching the left edge to the right by one full row. Example: a row
            // of 5 x 200 moves an element at -500 to 500.
            if (element.m_vCalPos.x <= elementAllSize * -0.5f)
                element.m_vCalPos = new Vector3((element.m_vCalPos.x + elementAllSize), element.m_vCalPos.y, element.m_vCalPos.z);

            element.ApplyTransform(m_fElementImgSize);
        }

        // Stops per-frame work once the tween ends; the finishing steps run through SetOnFinished.
        if (m_mainAni.tweenFactor >= 1.0f)
        {
            _isPlaying = false;
        }
    }

    #endregion

	/// <summary>
	/// Holds a card's virtual x position; its on-screen position and scale are both derived from
	/// that value on each ApplyTransform.
	/// </summary>
	public class MBRouletteElement
    {
        public Transform m_trans;
        public Vector3 m_vCalPos = Vector3.zero;

        public MBRouletteElement(Transform trans)
        {
            m_trans = trans;
        }

        public void MoveAmount(float fAmount)
        {
            m_vCalPos = new Vector3(m_vCalPos.x + fAmount, m_vCalPos.y, m_vCalPos.z);
        }
        
        public void ApplyTransform(float fImgSize)
        {
            m_trans.localPosition = GetLocalPos(fImgSize);
            m_trans.localScale = GetScale(fImgSize);
        }

        /// <summary>
        /// Example: x = 0 gives 1 + 0.1, clamped to 1, squared to 1. At |x| = posXAbs the ratio is
        /// 0.84, giving about 0.1626, squared to about 0.026 and raised to the 0.16 floor. Only the
        /// x scale changes.
        /// </summary>
        private Vector3 GetScale(float fImgSize)
        {
            float posXAbs = MBConst.GAME_WIDTH * 0.5f;
            posXAbs /= SCALE_MIN;

            var ratio = (Mathf.Abs( m_vCalPos.x) / posXAbs) * (1.0f - MBRoulette.GetMinScale());

            var scale = (1.0f - ratio) + ((1.0f - ratio) * (1.0f - ratio) * 0.1f);

            scale = Mathf.Min(1.0f, scale);


            return new Vector3(Mathf.Max(MBRoulette.GetMinScale(), scale * scale), 1.0f, 1.0f);
        }

        private Vector3 GetLocalPos(float fImgSize)
        {
            var pos = m_vCalPos;
            float sizeRatio, handRatio, handRatioGap;
            float HAND_MIN = 0.35f;
            float HAND_MAX = 0.5f;

            sizeRatio = GetScale(fImgSize).x;

            // Maps scale 0.16..1 onto 0..1. The pull factor runs from 0.35 at full size to 0.5 at
            // minimum size. Example: x 300 with scale 0.58 gives factor 0.425 and a drawn x of 300
            // - 300*0.42*0.425 ≈ 246.5.
            handRatio = (sizeRatio - MBRoulette.GetMinScale()) / (1.0f - MBRoulette.GetMinScale());
            handRatioGap = 1.0f - handRatio;            
            handRatio = HAND_MIN + handRatioGap * (HAND_MAX - HAND_MIN);

            return new Vector3((pos.x - pos.x * (1.0f - sizeRatio) * handRatio), pos.y, pos.z);
        }
    }
}
