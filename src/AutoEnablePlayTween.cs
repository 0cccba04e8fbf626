/*
 * Each time the object is enabled, restarts from the beginning every UITweener on it, or also on
 * its children, whose tweenGroup equals groupID.
 */
using UnityEngine;

public class AutoEnablePlayTween : MonoBehaviour {

    public int groupID = 0;
    public bool includeChildren = false;

    void OnEnable()
    {
        UITweener[] tweeners;
        if (includeChildren)
        {
            tweeners = GetComponentsInChildren<UITweener>();
        }
        else
        {
            tweeners = GetComponents<UITweener>();
        }

        foreach(UITweener tw in tweeners)
        {
            if (tw.tweenGroup == groupID)
            {
                tw.ResetToBeginning();
                tw.Play(true);
            }
        }
    }
}
