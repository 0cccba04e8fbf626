/*
 * Plays the card reveal for three card objects: a lift of this popup, a staggered pulse on each
 * card, an arc that drops the cards to fixed end slots, and then the roulette hand-off. The calls
 * run in a fixed chain. An outside caller runs CardMoveUp. Its scale tween ends in
 * CharaterCardMoveEnd, which pulses the cards and schedules CardMoveDown after CARD_SHOW_TIME.
 * CardMoveDown moves the cards out of this object and calls CardMoveEnd, which fills the start and
 * end state and sets bMoveEnd. Update then drives the arc frame by frame and, once it finishes,
 * calls StartRoulette after 0.1 s.
 */
using UnityEngine;

public class MBInGamePopupMyBuilding : MonoBehaviour
{
    public GameObject m_objCard1;
    public GameObject m_objCard2;
    public GameObject m_objCard3;

    public GameObject m_objCard1Img;
    public GameObject m_objCard2Img;
    public GameObject m_objCard3Img;

    public GameObject m_objCard1Grade;
    public GameObject m_objCard2Grade;
    public GameObject m_objCard3Grade;

    public GameObject m_objCard1GradeBg;
    public GameObject m_objCard2GradeBg;
    public GameObject m_objCard3GradeBg;

    public GameObject m_objCard1Frame;
    public GameObject m_objCard2Frame;
    public GameObject m_objCard3Frame;

    public GameObject m_objNameText;

    private float m_fCurTime = 0.0f;

    private float m_fStartScale = 0.0f;
    private float m_fXendScale = 0.0f;
    private float m_fYendScale = 0.0f;
    
    private float m_fXcurScale = 0.0f;
    private float m_fYcurScale = 0.0f;
    public bool bMoveEnd = false;

    public float fMaxHeight = 300f;
    public float CARD_MOVE_UP_UPTIME = 0.3f;
    public float CARD_MOVE_DOWN_UPTIME = 0.15f;
    public float CARD_XSCALE_MULTIPLE_COUNT = 3.5f;
    public float CARD_YSCALE_MULTIPLE_COUNT = 3.5f;
    public float CARD_DURATION_TIME = 0.6f;
    public float CARD_SHOW_TIME = 1.192f;

    public float CARD_SCALE_EFFECT_TIME = 0.36f;
    public float CARD_SCALE_EFFECT_MULTIPLE_COUNT = 1.2f;
    public float CARD_SCALE_EFFECT_RATE = 0.6f;
    public float CARD_SCALE_EFFECT_DEFAULT_DEALY = 0.2f;


    public float MAX_HEIGHT = 400f;
    public float MAX_UP_MOVE = 340f;
    private Vector3 vScl0;

    /// <summary>
    /// Index 0, 1 and 2 hold card 1, 2 and 3. CardMoveEnd fills both arrays, and Update reads them
    /// on every frame of the arc.
    /// </summary>
    private Vector3[] m_vStartPos = new Vector3[3];
    private Vector3[] m_vEndPos = new Vector3[3];
    private float m_fDurationTime = 0.5f;
    private float[] m_fXposArr = new float[3] { 0f, 0f, 0f };
    private float[] m_fYposArr = new float[3] { 0f, 0f, 0f };
    private bool m_bStartRoulette = false;

    /// <summary>
    /// In test mode this object stays alive and only the flag records that the roulette started.
    /// Otherwise the game manager is told to show the roulette, and the popup and all three cards
    /// are destroyed.
    /// </summary>
    private void StartRoulette()
    {
        
        if (MBCardRoulette.IS_TEST == true)
        {
            // roulette test 를 할때만
            StartRouletteState = true;

            DestroyImmediate(m_objCard1);
            DestroyImmediate(m_objCard2);
            DestroyImmediate(m_objCard3);
        }
        else
        {
            MBGamePlayManager.Instance().SetRouletteState(bShow: true);
            DestroyImmediate(gameObject);
            DestroyImmediate(m_objCard1);
            DestroyImmediate(m_objCard2);
            DestroyImmediate(m_objCard3);
        }
        
    }
    /// <summary>
    /// Puts back the exact base scale once the pulse finishes, so the card does not keep whatever
    /// value the last tween frame left.
    /// </summary>
    private void CompleteScale1()
    {
        m_objCard1.transform.localScale = vScl0;
    }
   
    private void CompleteScale2()
    {
        m_objCard2.transform.localScale = vScl0;
    }
    private void CompleteScale3()
    {
        m_objCard3.transform.localScale = vScl0;
    }

    /// <summary>
    /// fValue runs 0 to 1, so the factor goes 1.0 to 1.3 (at 0.5) and back to 1.0. With a base x
    /// scale of 2, x scale peaks at 2.6. Only x and y are pulsed.
    /// </summary>
    private void UpdateScaleCard1(float fValue)
    {
        float fScl = 1.0f + (0.3f * Mathf.Sin(3.1415927f * fValue));

        Vector3 vSclx = new Vector3(vScl0.x * fScl, vScl0.y * fScl, vScl0.z);

        m_objCard1.transform.localScale = vSclx;
    }
    private void UpdateScaleCard2(float fValue)
    {
        float fScl = 1.0f + (0.3f * Mathf.Sin(3.1415927f * fValue));

        Vector3 vSclx = new Vector3(vScl0.x * fScl, vScl0.y * fScl, vScl0.z);

        m_objCard2.transform.localScale = vSclx;
    }
    private void UpdateScaleCard3(float fValue)
    {
        float fScl = 1.0f + (0.3f * Mathf.Sin(3.1415927f * fValue));

        Vector3 vSclx = new Vector3(vScl0.x * fScl, vScl0.y * fScl, vScl0.z);

        m_objCard3.transform.localScale = vSclx;
    }



    private void CharaterCardMoveEnd()
    {
        // Card 1's scale is the base for all three pulses and all three restores.
        vScl0 = m_objCard1.transform.localScale;
        float fDelay = CARD_SCALE_EFFECT_DEFAULT_DEALY;

        // Each pulse starts CARD_SCALE_EFFECT_TIME * CARD_SCALE_EFFECT_RATE after the one before.
        // With the defaults, the pulses start at 0.2 s, 0.416 s and 0.632 s, and each lasts 0.36
        // s, so they overlap.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1,"easetype",iTween.EaseType.linear, "time", CARD_SCALE_EFFECT_TIME, "delay", fDelay, "onupdateparams", m_objCard1, "onupdate", "UpdateScaleCard1", "oncomplete", "CompleteScale1"));
        fDelay = CARD_SCALE_EFFECT_DEFAULT_DEALY + CARD_SCALE_EFFECT_TIME * CARD_SCALE_EFFECT_RATE;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "easetype", iTween.EaseType.linear, "time", CARD_SCALE_EFFECT_TIME, "delay", fDelay, "onupdateparams", m_objCard2, "onupdate", "UpdateScaleCard2", "oncomplete", "CompleteScale2"));
        fDelay = CARD_SCALE_EFFECT_DEFAULT_DEALY + CARD_SCALE_EFFECT_TIME * CARD_SCALE_EFFECT_RATE + CARD_SCALE_EFFECT_TIME * CARD_SCALE_EFFECT_RATE;
        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "easetype", iTween.EaseType.linear, "time", CARD_SCALE_EFFECT_TIME, "delay", fDelay, "onupdateparams", m_objCard3, "onupdate", "UpdateScaleCard3", "oncomplete", "CompleteScale3"));

        // The drop starts after CARD_SHOW_TIME, counted from the start of the pulses.
        Invoke("CardMoveDown", CARD_SHOW_TIME);
    }

    public void CardMoveEnd()
    {
        // The arc height is the room left below MAX_HEIGHT, clamped to 0..MAX_HEIGHT. For example,
        // y = 100 gives 300, and y = 500 gives 0.
        fMaxHeight = MAX_HEIGHT - transform.localPosition.y;
        if (fMaxHeight < 0)
            fMaxHeight = 0;
        else if (fMaxHeight > MAX_HEIGHT)
            fMaxHeight = MAX_HEIGHT;
        bMoveEnd = true;
        m_fDurationTime = CARD_DURATION_TIME;
        // The start scale is read after CardMoveDown reparents the cards, so it is card 1's local
        // x scale under the new parent. The end scale is 3.5 times that value with the defaults.
        m_fStartScale = m_objCard1.transform.localScale.x;
        m_fXendScale = m_fStartScale * CARD_XSCALE_MULTIPLE_COUNT;
        m_fYendScale = m_fStartScale * CARD_YSCALE_MULTIPLE_COUNT;
        m_vStartPos[0] = m_objCard1.transform.localPosition;
        m_vStartPos[1] = m_objCard2.transform.localPosition;
        m_vStartPos[2] = m_objCard3.transform.localPosition;
        // The end slots are fixed local positions under the new parent: left, centre and right,
        // 390 apart.
        m_vEndPos[0] = new Vector3(-390f, -1200.0f, 0.0f);
        m_vEndPos[1] = new Vector3(0f, -1200.0f, 0.0f);
        m_vEndPos[2] = new Vector3(390f, -1200f, 0.0f);
    }

    public void CardMoveDown()
    {
        // Reparenting through the parent property keeps each card's world position. The cards then
        // stop following this object's later movement and its 0.7 scale.
        m_objCard1.transform.parent = transform.parent;
        m_objCard2.transform.parent = transform.parent;
        m_objCard3.transform.parent = transform.parent;
        CardMoveEnd();
    }
    public void CardMoveUp()
    {
        // x is clamped to -830..830. y rises by 281 times the board scale, capped at 480.
        iTween.MoveTo(gameObject, iTween.Hash("x", Mathf.Min(830, Mathf.Max(-830, transform.localPosition.x)), "y", Mathf.Min(480, transform.localPosition.y + 281f * MBGamePlayManager.Instance().GetBoardResizedScale()), "time", CARD_MOVE_UP_UPTIME, "easetype", iTween.EaseType.easeOutSine, "islocal", true));

        // This tween has the same duration as the move, and its completion starts the card pulses.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0.7f, 0.7f, 0.7f), "easetype", iTween.EaseType.easeOutSine, "oncomplete", "CharaterCardMoveEnd", "time", CARD_MOVE_UP_UPTIME));
    }

    public bool StartRouletteState
    {
        get
        {
            return m_bStartRoulette;
        }
        set
        {
            m_bStartRoulette = value;
        }
    }
    private void Update()
    {

        if (bMoveEnd)
        {
            // The arc peaks at the halfway point, so with CARD_DURATION_TIME 0.6 the rise takes
            // 0.3 s.
            float fGoalTime = m_fDurationTime * 0.5f;
            m_fCurTime += Time.deltaTime;

            if (m_fCurTime <= m_fDurationTime)
            {
                // Rising half: y = start + h * sin(pi/2 * t/half), which reaches start + h at the
                // midpoint.
                if (m_fCurTime < fGoalTime)
                {
                    for (int i = 0; i < m_fYposArr.Length; i++)
                    {
                        //PI/2 *CurTime/Pit타임
                        m_fYposArr[i] = m_vStartPos[i].y + fMaxHeight * Mathf.Sin(1.57079633f * m_fCurTime / fGoalTime);
                    }

                }
                else
                {
                    for (int i = 0; i < m_fYposArr.Length; i++)
                    {
                        // Falling half: this works out to end + delta * cos(...), so y goes from
                        // start + h at the midpoint down to the end y. With start 0, h 300 and end
                        // -1200, delta is 1500 and y falls from 300 to -1200.
                        float fDeltsPosY = fMaxHeight + m_vStartPos[i].y - m_vEndPos[i].y;
                        m_fYposArr[i] = fMaxHeight + m_vStartPos[i].y - fDeltsPosY + fDeltsPosY * Mathf.Cos(1.57079633f * (m_fCurTime - fGoalTime) / (m_fDurationTime - fGoalTime));
                    }
                }


                for (int i = 0; i < m_fYposArr.Length; i++)
                {
                    // x moves linearly over the whole duration.
                    m_fXposArr[i] = m_vStartPos[i].x + ((m_vEndPos[i].x - m_vStartPos[i].x) * m_fCurTime / m_fDurationTime);
                }




                m_objCard1.transform.localPosition = new Vector3(m_fXposArr[0], m_fYposArr[0], m_objCard1.transform.localPosition.z);
                m_objCard2.transform.localPosition = new Vector3(m_fXposArr[1], m_fYposArr[1], m_objCard2.transform.localPosition.z);
                m_objCard3.transform.localPosition = new Vector3(m_fXposArr[2], m_fYposArr[2], m_objCard3.transform.localPosition.z);
                // Scale grows linearly with the same elapsed fraction as x.
                float fPointerRate = m_fCurTime / m_fDurationTime;
                m_fXcurScale = m_fStartScale + ((m_fXendScale - m_fStartScale) * fPointerRate);
                m_fYcurScale = m_fStartScale + ((m_fYendScale - m_fStartScale) * fPointerRate);
                m_objCard1.transform.localScale = new Vector3(m_fXcurScale, m_fYcurScale, 1);
                m_objCard2.transform.localScale = new Vector3(m_fXcurScale, m_fYcurScale, 1);
                m_objCard3.transform.localScale = new Vector3(m_fXcurScale, m_fYcurScale, 1);
            }
            else
            {
                // Clearing the flag stops the arc. The last frame may stop short of the end, so
                // the cards snap to their exact end positions and scales.
                bMoveEnd = false;
                m_objCard1.transform.localPosition = m_vEndPos[0];
                m_objCard2.transform.localPosition = m_vEndPos[1];
                m_objCard3.transform.localPosition = m_vEndPos[2];
                m_objCard1.transform.localScale = new Vector3(m_fXendScale, m_fYendScale, 1);
                m_objCard2.transform.localScale = new Vector3(m_fXendScale, m_fYendScale, 1);
                m_objCard3.transform.localScale = new Vector3(m_fXendScale, m_fYendScale, 1);

                // StartRoulette runs 0.1 s after the snap.
                MBGlobal.Instance().DelayFunc(0.1f, () => {
                    StartRoulette();
                });

            }
        }

    }



}
