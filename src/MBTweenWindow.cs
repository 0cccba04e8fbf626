/*
 * Plays groups of NGUI tweeners found under this object as an open or close animation and reports
 * when the whole group is done. SearchTween walks the hierarchy depth-first and sorts tweeners
 * into the open or close list by tweenGroup. OpenWindow and CloseWindow restart every tweener in
 * one list and count finishes per call, so onDone fires after the last one ends. The static
 * helpers add and fill the component on first use.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 0.Root에 이 스크립트를 넣는다.
/// 1.UI 스크립트들은 tweenGroup에 다음 그룹 설정
/// open : -1
/// close : -2
/// 2.나머지는 default로 둔다.
/// 
/// 3.SearchTween을 호출한다
/// 4.Open|Close를 호출한다
/// 
/// </summary>
public class MBTweenWindow : MonoBehaviour 
{
    public const int TWEENGROUP_OPEN = -1;
	public const int TWEENGROUP_CLOSE = -2;
	public List<UITweener> listTweenOpen = new List<UITweener>();
	public List<UITweener> listTweenClose = new List<UITweener>();

	public void OpenWindow(System.Action onDone = null)
	{
		// An empty group completes at once, so callers still get onDone.
		if (listTweenOpen.Count == 0) {
            if(onDone != null)
                onDone();
			return;
		}

		// Captured by the callback below. With three tweeners, onDone runs on the third finish,
		// after which each tweener is disabled and its finish callbacks cleared so a later replay
		// doesn't count into this call.
		int count = 0;

        EventDelegate.Callback cb = (() =>
        {
            ++count;
            if (count == listTweenOpen.Count)
            {
                foreach(UITweener tween in listTweenOpen)
                {
                    tween.enabled = false;
                    tween.onFinished.Clear();
                }
                 
                if(onDone != null)
                    onDone();
            }
        });

		foreach(UITweener tween in listTweenOpen) {
            // finished and tweenFactor are reset so a tweener that already ran starts again from
            // its beginning.
            tween.finished = false;
			tween.tweenFactor = 0;
            tween.SetOnFinished(cb);
			tween.PlayForward();
		}
	}

	public void CloseWindow(System.Action onDone = null)
	{
		if (listTweenClose.Count == 0)
		{
            if (onDone != null)
                onDone();
			return;
		}

		int count = 0;

        EventDelegate.Callback cb = (() =>
        {
            ++count;
            if (count == listTweenClose.Count)
            {
                foreach (UITweener tween in listTweenClose)
                {
                    tween.enabled = false;
                    tween.onFinished.Clear();
                }
                 
                if (onDone != null)
                    onDone();
            }
        });

		foreach (UITweener tween in listTweenClose)
		{
            tween.tweenFactor = 0;
            tween.SetOnFinished(cb);
			tween.PlayForward();
		}
	}

	[ContextMenu("Search Tween")]
	void SearchTween() {
		// Both lists are cleared, so calling this twice does not append tweens again.
		listTweenOpen.Clear();
		listTweenClose.Clear();
		SearchTween(this.gameObject.transform);
	}

	/// <summary>
	/// Tweeners whose group matches neither constant are skipped; children are visited in hierarchy
	/// order.
	/// </summary>
	void SearchTween(Transform parent) {
		if (parent == null)
			return;

		UITweener[] tweens = parent.GetComponents<UITweener>();
		foreach (UITweener tween in tweens)
		{
			if (tween.tweenGroup == TWEENGROUP_OPEN) {
				listTweenOpen.Add(tween);
            }
			if (tween.tweenGroup == TWEENGROUP_CLOSE) {
				listTweenClose.Add(tween);
			}
		}

		for (int i = 0; i < parent.childCount; ++i) {
			SearchTween(parent.GetChild(i));
		}
	}

	public static void OpenWindow(GameObject obj, System.Action onDone = null)
	{
		if (obj == null)
			return;

		// An existing component keeps the lists it already holds; only a newly added one is
		// searched.
		var tweener = obj.gameObject.GetComponent<MBTweenWindow>();
		if (tweener == null)
		{
			tweener = obj.AddComponent<MBTweenWindow>();
			tweener.SearchTween();
		}

		if (tweener != null)
		{
			tweener.OpenWindow(onDone);
		}
	}

	public static void CloseWindow(GameObject obj, System.Action onClose = null)
	{
		if (obj == null)
			return;

		var tweener = obj.gameObject.GetComponent<MBTweenWindow>();
		if (tweener == null)
		{
			tweener = obj.AddComponent<MBTweenWindow>();
			tweener.SearchTween();
		}
		if (tweener != null)
		{
			tweener.CloseWindow(onClose);
		}
	}
}
