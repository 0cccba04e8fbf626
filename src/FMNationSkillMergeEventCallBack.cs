/*
 * Drives a two-stage iTween animation for two targets. Ready snaps each target to its own start
 * point, Mid_Move tweens both in world space to the shared middle point, and End_Move tweens both
 * from there to endPos.
 */
using UnityEngine;

public class FMNationSkillMergeEventCallBack : MonoBehaviour {

    public Transform target01;
    public Transform target02;
    public Transform startPos01;
    public Transform startPos02;
    public Transform midlePos;
    public Transform endPos;

    /// <summary>
    /// Stops running tweens first so a leftover move cannot pull the targets away from their start
    /// points.
    /// </summary>
    public void OnEventCallBack_Ready()
    {
        iTween.Stop(target01.gameObject);
        iTween.Stop(target02.gameObject);
        target01.position = startPos01.position;
        target02.position = startPos02.position;
    }

    public void OnEventCallBack_Mid_Move(float delay)
    {
        iTween.MoveTo(target01.gameObject, iTween.Hash("position", midlePos.position, "islocal", false, "time", delay));
        iTween.MoveTo(target02.gameObject, iTween.Hash("position", midlePos.position, "islocal", false, "time", delay));
    }

    public void OnEventCallBack_End_Move(float delay)
    {
        // Stops any unfinished middle move and snaps both targets onto midlePos, so the final
        // tween starts from the same point even if the first one was cut short.
        iTween.Stop(target01.gameObject);
        iTween.Stop(target02.gameObject);

        target01.position = midlePos.position;
        target02.position = midlePos.position;

        iTween.MoveTo(target01.gameObject, iTween.Hash("position", endPos.position, "islocal", false, "time", delay));
        iTween.MoveTo(target02.gameObject, iTween.Hash("position", endPos.position, "islocal", false, "time", delay));
    }
}
