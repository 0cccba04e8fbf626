/*
 * On Awake, starts a ping-pong alpha tween that eases between the current alpha and
 * m_fAnimationAlpha over m_fDuration seconds.
 */
using UnityEngine;

public class MBFlicker : MonoBehaviour
{
    private TweenAlpha _tween;
    public float m_fAnimationAlpha;
    public float m_fDuration = 1f;



    void Awake()
    {
        TweenAlpha ta = TweenAlpha.Begin(gameObject, m_fDuration, m_fAnimationAlpha);
        ta.PlayForward();
        ta.method = UITweener.Method.EaseOut;
        ta.style = UITweener.Style.PingPong;
    }
}
