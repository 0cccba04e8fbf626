/*
 * Snaps the target back to startPos and tweens it in world space to endPos with iTween; calling
 * Ready before Move starts each run fresh.
 */
using UnityEngine;

public class FMNationSkillLevelUpEventCallback : MonoBehaviour
{
    public Transform target;
    public Transform startPos;
    public Transform endPos;

    public void OnEventCallBack_Ready()
    {
        iTween.Stop(target.gameObject);
        target.position = startPos.position;
    }

    public void OnEventCallBack_Move(float delay)
    {
        iTween.MoveTo(target.gameObject, iTween.Hash("position", endPos.position, "islocal", false, "time", delay));
    }
}
