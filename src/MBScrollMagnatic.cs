/*
 * Snaps an NGUI scroll view to grid cells or to its children after a drag ends. OnEnable finds the
 * parent UIScrollView and routes its drag-finished callbacks, and those of its scroll bars, to
 * OnDragFinished, which calls SetTarget. SetTarget picks the child nearest to the panel centre
 * shifted by the current momentum, and the next nearest one. For an MBGridOptimized grid it uses
 * the computed cell positions instead. TriggerSpring turns that choice into a panel displacement
 * and starts a SpringPanel toward it. While a spring runs, Update pulls the content back inside
 * its bounds, and SetPosition and GetCurrentIndex convert between a grid index and the panel clip
 * offset.
 */
using UnityEngine;
using System;

public class MBScrollMagnatic : MonoBehaviour
{
    /// <summary>
    /// Snap modes read by TriggerSpring. First, Last and FirstAndLast align a panel edge to whole
    /// cells of the MBGrid, stepped by momentum. CenterOnChild moves the chosen child to the panel
    /// centre, and CenterBetween2Child moves the midpoint of the two nearest children there. None
    /// turns off SetTarget, TriggerSpring and Update.
    /// </summary>
    public enum ScrollMagnaticType
    {
        First,
        Last,
        FirstAndLast,
        CenterOnChild,
        CenterBetween2Child,
        None
    }

    /// <summary>
    /// OnValidate keeps this value non-negative.
    /// </summary>
    public float nextPageThreshold = 0.0f;
    /// <summary>
    /// Attached to every SpringPanel that TriggerSpring starts, so it runs when a snap completes.
    /// </summary>
    public SpringPanel.OnFinished onFinished;

    /// <summary>
    /// Cached once in OnEnable; SetPosition, GetCurrentIndex and the snap methods read it directly,
    /// so they rely on the component having been enabled first.
    /// </summary>
    UIScrollView mScrollView;
    public ScrollMagnaticType m_MagnaticType = ScrollMagnaticType.None;
    public float springStrength = 8f;

    void OnEnable()
    {
        if (mScrollView == null)
        {
            // The search runs only on the first enable; later enables reuse the cached scroll view
            // and the callbacks already assigned.
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (mScrollView == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
                // Disabling stops Update, and OnDragFinished then ignores drags.
                enabled = false;
                return;
            }
            // Assignment replaces any handler already on the scroll view instead of adding to it.
            mScrollView.onDragFinished = OnDragFinished;

            if (mScrollView.horizontalScrollBar != null)
            {
                mScrollView.horizontalScrollBar.onDragFinished = OnDragFinished;
            }
            if (mScrollView.verticalScrollBar != null)
            {
                mScrollView.verticalScrollBar.onDragFinished = OnDragFinished;
            }
        }

        if (mScrollView.panel == null) return;
    }

    void OnDragFinished()
    {
        if (enabled)
        {
            SetTarget();
        }
    }

    void OnValidate()
    {
        nextPageThreshold = Mathf.Abs(nextPageThreshold);
    }

    /// <summary>
    /// Clamps index to the grid's element range, adds the matching cell step to the current clip
    /// offset, and passes the result to MoveRelative. With zero elements the second clamp sets
    /// index to -1.
    /// </summary>
    public void SetPosition(int index)
    {
        var m_Grid = GetComponent<MBGrid>();
        if (m_Grid == null) return;

        if (index < 0) index = 0;
        if (index >= m_Grid.Elements.Count) index = m_Grid.Elements.Count - 1;

        var vPanelOffset = mScrollView.panel.clipOffset;

        // Vertical steps add a positive offset, while horizontal steps are negative and carry an
        // extra half cell: index 3, cell size 100, scale 1 gives y +300 or x -350.
        vPanelOffset.y += m_Grid.transform.localScale.y * m_Grid.m_fCellSize * index;
        vPanelOffset.x += -(m_Grid.transform.localScale.x * m_Grid.m_fCellSize * (float)index + (m_Grid.m_fCellSize / 2.0f));
        if (mScrollView.canMoveHorizontally == false) vPanelOffset.x = 0;
        if (mScrollView.canMoveVertically == false) vPanelOffset.y = 0;

        mScrollView.MoveRelative(vPanelOffset);
    }

    /// <summary>
    /// Divides the absolute clip offset on the movable axis by the scaled cell size and rounds to
    /// the nearest index. An offset of -250 with a cell size of 100 gives 2.5, and floor(3.0)
    /// returns 3. The horizontal axis wins if both can move. It returns -1 without an MBGrid and 0
    /// if neither axis can move.
    /// </summary>
    public int GetCurrentIndex()
    {

        var m_Grid = GetComponent<MBGrid>();
        if (m_Grid == null) return -1;

        var vPanelOffset = mScrollView.panel.clipOffset;

        int iCurIndex = -1;
        float fTemp = 0f;
        if( mScrollView.canMoveHorizontally)
            fTemp = Mathf.Abs(vPanelOffset.x /  (m_Grid.transform.localScale.x * m_Grid.m_fCellSize));
        else if( mScrollView.canMoveVertically)
            fTemp = Mathf.Abs(vPanelOffset.y / (m_Grid.transform.localScale.y * m_Grid.m_fCellSize));

        iCurIndex = Mathf.FloorToInt(fTemp + 0.5f);

        return iCurIndex;
    }
    
    /// <summary>
    /// Skips when the parent's SpringPanel is already running or the mode is None. It then scans
    /// the direct children twice: once for the nearest to the predicted centre, and once for the
    /// nearest that is strictly farther. Both go to TriggerSpring.
    /// </summary>
    public void SetTarget() // onMagnatic
    {
        var springPanel = transform.parent.gameObject.GetComponent<SpringPanel>();

        // 해상도등에 따라 Magnatic이 이미 동작중일 수 있습니다. 그럴때는 return;
        if (springPanel && springPanel.enabled)
        {
            return;
        }

        if (m_MagnaticType == ScrollMagnaticType.None)
        {
            return;
        }

        var trans = transform;

        MBGridOptimized optGrid = GetComponent<MBGridOptimized>();
        if (optGrid)
        {
            ReTwoCenterForGridView(optGrid);
            return;
        }

        var col = mScrollView.panel.worldCorners;
        // Corners 0 and 2 are diagonally opposite, so their mean is the panel centre in world
        // space.
        var center = (col[2] + col[0]) * 0.5f;

        // Shifts the centre by the momentum times a tenth of momentumAmount, so the choice
        // accounts for motion the drag still carries.
        var predictedCenter = center - (mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f));

        float minDistance = float.MaxValue;
        Transform target = null;
        int iTotalChildren = trans.childCount;

        for (int i = 0, imax = iTotalChildren; i < imax; ++i)
        {
            Transform child = trans.GetChild(i);
            float dist = Vector3.SqrMagnitude(child.position - predictedCenter);

            if (dist < minDistance)
            {
                minDistance = dist;
                target = child;
            }
        }

        float minDistance2 = float.MaxValue;
        Transform target2 = null;

        for (int i = 0, imax = iTotalChildren; i < imax; ++i)
        {
            Transform child = trans.GetChild(i);
            float dist = Vector3.SqrMagnitude(child.position - predictedCenter);

            // The strict comparison means a child tied with the nearest one is never picked as the
            // second; with a single child, target2 stays null.
            if (minDistance < dist && dist < minDistance2)
            {
                minDistance2 = dist;
                target2 = child;
            }
        }

        TriggerSpring(target, target2, center);
        // Zeroing momentum keeps the scroll view from coasting on against the spring.
        mScrollView.currentMomentum = Vector3.zero;
    }

    /// <summary>
    /// Runs the same two-nearest search as SetTarget, but over the positions MBGridOptimized
    /// reports through GetPos for every element, converted to world space. The two winners are
    /// wrapped in temporary GameObjects because TriggerSpring needs Transforms.
    /// </summary>
    public void ReTwoCenterForGridView(MBGridOptimized gridView)
    {
        var col = mScrollView.panel.worldCorners;
        var center = (col[2] + col[0]) * 0.5f;


        var predictedCenter = center - (mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f));
        // Sentinel for no position found, for example when the grid has no elements.
        var noExist = new Vector3(0, 0, -10000);
        float minDistance = float.MaxValue;
        Transform target = null;
        Vector3 targetPos = noExist;
        int iTotalChildren = gridView.Elements.Count;
        for (int i = 0; i < iTotalChildren; ++i)
        {
            var pos = transform.TransformPoint(gridView.GetPos(i));
            float dist = Vector3.SqrMagnitude(pos - predictedCenter);

            if (dist < minDistance)
            {
                minDistance = dist;
                targetPos = pos;
            }
        }

        float minDistance2 = float.MaxValue;
        Transform target2 = null;
        Vector3 target2Pos = noExist;
        for (int i = 0; i < iTotalChildren; ++i)
        {
            var pos = transform.TransformPoint(gridView.GetPos(i));
            float dist = Vector3.SqrMagnitude(pos - predictedCenter);

            if (minDistance < dist && dist < minDistance2)
            {
                minDistance2 = dist;
                target2Pos = pos;
            }
        }

        GameObject target1Obj = null, target2Obj = null;
        if (targetPos != noExist)
        {
            target1Obj = new GameObject("temp1");
            // A new GameObject has no parent, so its localPosition is its world position.
            target1Obj.transform.localPosition = targetPos;
            target = target1Obj.transform;
        }

        if (target2Pos != noExist)
        {
            target2Obj = new GameObject("temp2");
            target2Obj.transform.localPosition = target2Pos;
            target2 = target2Obj.transform;
        }

        TriggerSpring(target, target2, center);

        // TriggerSpring reads the positions immediately, so the temporary objects can be removed
        // right after the call.
        if (target1Obj != null)
            Destroy(target1Obj);
        if (target2Obj != null)
            Destroy(target2Obj);

        // Zeroing momentum keeps the scroll view from coasting on against the spring.
        mScrollView.currentMomentum = Vector3.zero;
    }

    /// <summary>
    /// Computes a panel-local displacement targetPos and springs the panel to its current local
    /// position minus that displacement. It does nothing when the mode is None, target is null, or
    /// the scroll view or panel is missing.
    /// </summary>
    private void TriggerSpring(Transform target, Transform target2, Vector3 panelTarget)
    {
        if (m_MagnaticType == ScrollMagnaticType.None)
        {
            return;
        }

        if (target != null && mScrollView != null && mScrollView.panel != null)
        {
            var panelTrans = mScrollView.panel.cachedTransform;
            var targetPos = Vector3.zero;

            if (m_MagnaticType == ScrollMagnaticType.First || m_MagnaticType == ScrollMagnaticType.Last || m_MagnaticType == ScrollMagnaticType.FirstAndLast)
            {
                // The edge modes take the cell size from an MBGrid on this object.
                var mbGrid = GetComponent<MBGrid>();
                Vector2 vCellSize = Vector2.zero;
                vCellSize.x = mbGrid.transform.localScale.x * mbGrid.m_fCellSize;
                vCellSize.y = mbGrid.transform.localScale.y * mbGrid.m_fCellSize;

                Vector2 vPanelSizeInCell = Vector2.zero;
                // Panel width (z) and height (w) of the clip region, counted in unscaled cells and
                // rounded up.
                vPanelSizeInCell.x = Mathf.CeilToInt(mScrollView.panel.finalClipRegion.z / mbGrid.m_fCellSize);
                vPanelSizeInCell.y = Mathf.CeilToInt(mScrollView.panel.finalClipRegion.w / mbGrid.m_fCellSize);
                Vector3 vCurMomentumInCell = mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
                Vector3 vTargetOffset = Vector3.zero;
                // Momentum times the panel size in cells is rounded away from zero, so any flick
                // moves at least one whole cell. With 5 cells, momentum 0.1 gives 0.5, which ceils
                // to 1; -0.5 floors to -1; zero stays 0.
                vTargetOffset.x = vCellSize.x * ((vCurMomentumInCell.x * vPanelSizeInCell.x) > 0 ? Mathf.Ceil(vPanelSizeInCell.x * vCurMomentumInCell.x) : Mathf.Floor(vPanelSizeInCell.x * vCurMomentumInCell.x));
                vTargetOffset.y = vCellSize.y * ((vCurMomentumInCell.y * vPanelSizeInCell.y) > 0 ? Mathf.Ceil(vPanelSizeInCell.y * vCurMomentumInCell.y) : Mathf.Floor(vPanelSizeInCell.y * vCurMomentumInCell.y));

                if (vTargetOffset == Vector3.zero) return; // 관성 없으면 움직이지 않도록 한다
                             
                var currentClipOffset = (Vector3)mScrollView.panel.clipOffset;
                var FirstPos = Vector3.zero;
                // Rounds the clip offset to the nearest cell multiple, subtracts the momentum
                // steps, then subtracts the current offset. With offset 130, cell 100 and a
                // one-cell step, x gives round(1.3)*100 - 100 - 130 = -130.
                FirstPos.x = (Mathf.Round((currentClipOffset.x) / vCellSize.x) * vCellSize.x) - vTargetOffset.x;
                FirstPos.y = (Mathf.Round((currentClipOffset.y) / vCellSize.y) * vCellSize.y) - vTargetOffset.y;
                FirstPos -= currentClipOffset;

                // Moving the reference right by the width and down by the height targets the
                // opposite corner of the visible area, so LastPos snaps that edge instead.
                currentClipOffset.x += mScrollView.panel.finalClipRegion.z;
                currentClipOffset.y -= mScrollView.panel.finalClipRegion.w;
                var LastPos = Vector3.zero;
                LastPos.x = (Mathf.Round((currentClipOffset.x) / vCellSize.x) * vCellSize.x) - vTargetOffset.x;
                LastPos.y = (Mathf.Round((currentClipOffset.y) / vCellSize.y) * vCellSize.y) - vTargetOffset.y;
                LastPos -= currentClipOffset;

                if(m_MagnaticType == ScrollMagnaticType.First)
                {
                    targetPos = FirstPos;
                }
                else if(m_MagnaticType == ScrollMagnaticType.Last)
                {
                    targetPos = LastPos;
                }
                else if(m_MagnaticType == ScrollMagnaticType.FirstAndLast)
                {
                    // Per axis, picks whichever edge needs the smaller move; ties go to LastPos.
                    if (mScrollView.canMoveHorizontally)
                    {
                        if (Mathf.Abs(FirstPos.x) < Mathf.Abs(LastPos.x))
                            targetPos.x = FirstPos.x;
                        else
                            targetPos.x = LastPos.x;
                    }

                    if (mScrollView.canMoveVertically)
                    {
                        if (Mathf.Abs(FirstPos.y) < Mathf.Abs(LastPos.y))
                            targetPos.y = FirstPos.y;
                        else
                            targetPos.y = LastPos.y;
                    }
                }

            }
            else
            {
                // In the centre modes, the displacement is the target's panel-local position minus
                // the panel centre's. CenterBetween2Child falls back to the single target when
                // target2 is null.
                var targetPosition = panelTrans.InverseTransformPoint(target.position);

                if (target2 != null && m_MagnaticType == ScrollMagnaticType.CenterBetween2Child)
                {
                    targetPosition = panelTrans.InverseTransformPoint((target.position + target2.position) / 2);
                }


                targetPos = targetPosition - panelTrans.InverseTransformPoint(panelTarget);
            }

            // Locked axes and z are zeroed so the spring only moves along scrollable axes.
            if (mScrollView.canMoveHorizontally == false) targetPos.x = 0;
            if (mScrollView.canMoveVertically == false) targetPos.y = 0;
            targetPos.z = 0;

            // Subtracting targetPos moves the panel so the target lands on the snap point, and
            // onFinished is attached again to each new spring.
            SpringPanel.Begin(
                mScrollView.panel.cachedGameObject,
                panelTrans.localPosition - targetPos, springStrength).onFinished = onFinished;
        }
    }

    /// <summary>
    /// Overload for callers that choose their own targets; it computes the panel centre itself and
    /// does nothing when the scroll view or panel is not set.
    /// </summary>
    public void TriggerSpring(Transform target, Transform target2)
    {
        if (mScrollView != null && mScrollView.panel != null)
        {
            var col = mScrollView.panel.worldCorners;
            var center = (col[2] + col[0]) * 0.5f;

            TriggerSpring(target, target2, center);
        }
    }


    /// <summary>
    /// While the parent's SpringPanel is active, it asks the panel how far the content bounds lie
    /// outside the clip area. If that offset on the scrollable axes is large enough, it calls
    /// RestrictWithinBounds on those axes.
    /// </summary>
    public void Update()
    {
        if (m_MagnaticType == ScrollMagnaticType.None)
        {
            return;
        }

        var springPanel = transform.parent.gameObject.GetComponent<SpringPanel>();

        // 해상도등에 따라 Magnatic이 이미 동작중일 수 있습니다. 그럴때는 return;
        if (springPanel && springPanel.enabled)
        {
            var scrollView = transform.parent.gameObject.GetComponent<UIScrollView>();

            var b = scrollView.bounds;

            //@WORKAROUND: #MBPOPUPSCROLLLIST_FIX beyond bug.
            Vector3 vUnConstrained = scrollView.GetComponent<UIPanel>().CalculateConstrainOffset(b.min, b.max);
            if (mScrollView.canMoveHorizontally == false) vUnConstrained.x = 0;
            if (mScrollView.canMoveVertically == false) vUnConstrained.y = 0;

            // The squared length is compared, so offsets shorter than about 0.32 units are
            // ignored.
            if (vUnConstrained.sqrMagnitude > 0.1f)
            {
                scrollView.RestrictWithinBounds(false, scrollView.canMoveHorizontally, scrollView.canMoveVertically);
            }
        }
    }
}
