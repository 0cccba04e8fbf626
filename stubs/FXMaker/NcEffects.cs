// Stands in for the FXMaker "Nc" effect scripts (NcEffectBehaviour and the kinds the game
// touches). Effects draw nothing here; what the game waits on is kept: an animation runs for
// its time and then reports its end, a curve animation destroys its object when done unless
// told not to, and an auto-destruct destroys its object after its lifetime.
using System.Collections.Generic;
using UnityEngine;

// Base of every Nc effect; the game switches them on and off through enabled.
public class NcEffectBehaviour : MonoBehaviour
{
}

// An effect animation that lasts a while and then ends.
public class NcEffectAniBehaviour : NcEffectBehaviour
{
    protected float m_fElapsedTime;
    protected bool m_bEnded;

    // How long one run lasts, in seconds.
    protected virtual float AnimationTime
    {
        get { return 0f; }
    }

    public bool IsEndAnimation()
    {
        return m_bEnded;
    }

    public void ResetAnimation()
    {
        m_fElapsedTime = 0f;
        m_bEnded = false;
        enabled = true;
    }

    protected virtual void Update()
    {
        if (m_bEnded)
            return;
        m_fElapsedTime += Time.deltaTime;
        if (m_fElapsedTime >= AnimationTime)
        {
            m_bEnded = true;
            OnAnimationEnd();
        }
    }

    protected virtual void OnAnimationEnd()
    {
    }
}

// Moves/scales its object along curves for m_fDurationTime seconds.
public class NcCurveAnimation : NcEffectAniBehaviour
{
    public class NcInfoCurve
    {
        // How far the curve carries its value at its end.
        public float m_fValueScale = 1f;
    }

    public float m_fDurationTime = 1f;
    public bool m_bAutoDestruct = true;
    public List<NcInfoCurve> m_CurveInfoList = new List<NcInfoCurve>();

    private bool m_bPaused;

    protected override float AnimationTime
    {
        get { return m_fDurationTime; }
    }

    public void PauseAnimation()
    {
        m_bPaused = true;
    }

    public void ResumeAnimation()
    {
        m_bPaused = false;
    }

    protected override void Update()
    {
        if (m_bPaused)
            return;
        base.Update();
    }

    protected override void OnAnimationEnd()
    {
        if (m_bAutoDestruct)
            Destroy(gameObject);
    }
}

// Spawns copies of its object over time (nothing is drawn, so nothing is copied here).
public class NcDuplicator : NcEffectBehaviour
{
}

// Destroys its object m_fLifeTime seconds after it starts (0: never).
public class NcAutoDestruct : NcEffectBehaviour
{
    public float m_fLifeTime;

    private float m_fElapsedTime;

    private void Update()
    {
        if (m_fLifeTime <= 0f)
            return;
        m_fElapsedTime += Time.deltaTime;
        if (m_fElapsedTime >= m_fLifeTime)
            Destroy(gameObject);
    }
}
