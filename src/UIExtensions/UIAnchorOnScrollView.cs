/*
 * Extends NGUI's UICenterOnChild so that a scroll view snaps its nearest child to the top, centre
 * or bottom of the panel. Recenter finds the scroll view lazily and picks the active child closest
 * to the anchor point after allowing for momentum. When a drag passes nextPageThreshold it can
 * step one item forward or back, and it then centres on that child at the anchor point.
 * Drag-finished events go to an empty override, so that hook does nothing here.
 */
namespace UIExtensions
{
	using System.Collections.Generic;
	using UnityEngine;

    public class UIAnchorOnScrollView : UICenterOnChild
    {
        public enum AnchorType
        {
            Top,
            Center,
            Bottom
        }

        /// <summary>
        /// Chooses which point GetPanelTargetPos returns as the snap target: an edge midpoint or
        /// the centre.
        /// </summary>
        public AnchorType anchorType = AnchorType.Center;

        /// <summary>
        /// The ContextMenu attribute lets the snap be run from the inspector.
        /// </summary>
        [ContextMenu("Execute")]
        public override void Recenter()
        {
            // The scroll view is looked up once in the parents, and without one the component
            // disables itself. The drag-finished handlers subscribed here resolve to this class's
            // empty override.
            if (mScrollView == null)
            {
                mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
                if (mScrollView == null)
                {
                    Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
                    enabled = false;
                    return;
                }
                else
                {
                    if (mScrollView) mScrollView.onDragFinished += OnDragFinished;

                    if (mScrollView.horizontalScrollBar != null)
                        mScrollView.horizontalScrollBar.onDragFinished += OnDragFinished;
                    if (mScrollView.verticalScrollBar != null)
                        mScrollView.verticalScrollBar.onDragFinished += OnDragFinished;
                }
            }

            // No scroll view? No point in continuing
            if (mScrollView.panel == null) return;

            // No children? Nothing to anchor on
            if (transform.childCount == 0) return;

            // Calculate the panel's anchor position in world coordinates
            var panelTargetPos = GetPanelTargetPos();
            // Offset this value by the momentum
            Vector3 mScrollViewMomentum = mScrollView.currentMomentum * mScrollView.momentumAmount;
            // Shifts the target by the spring-dampened momentum so the choice reflects where the
            // content is heading. SpringDampen receives a local copy by ref, so the scroll view's
            // own momentum is not changed.
            var panelCenter = panelTargetPos - NGUIMath.SpringDampen(ref mScrollViewMomentum, 9f, 2f) * 0.01f;

            // Squared distances keep the same ordering without square roots. Because min starts at
            // float.MaxValue, the first active child is always taken at first.
            var min = float.MaxValue;
            Transform closest = null;
            int closestIndex = 0;
            int closestChildrenIndex = 0;

            // Is there a grid?
            var grid = GetComponent<UIGrid>();
            List<Transform> gridChildren = null;
            if (grid != null)
            {
                gridChildren = grid.GetChildList();

                // i indexes the full list while j counts only active children; closestIndex keeps
                // i and closestChildrenIndex keeps j.
                for (int i = 0, imax = gridChildren.Count, j = 0; i < imax; ++i)
                {
                    var child = gridChildren[i];
                    // Inactive children are skipped; if every child is inactive, closest stays
                    // null and is passed to CenterOn as null.
                    if (!child.gameObject.activeInHierarchy)
                        continue;

                    // Figure out the distance
					var diff = child.position - panelCenter;
					var sqrDist = Vector3.SqrMagnitude(diff);

                    // We want the smallest distance
                    if (sqrDist < min)
                    {
                        min = sqrDist;
                        closest = child;
                        closestIndex = i;
                        closestChildrenIndex = j;
                    }
                    j++;
                }
            }
            else
            {
                // If there's no grid, just loop through the children
                for (int i = 0, imax = transform.childCount, j = 0; i < imax; ++i)
                {
                    var child = transform.GetChild(i);
                    if (!child.gameObject.activeInHierarchy)
                        continue;

                    // Figure out the distance
					var diff = child.position - panelCenter;
					var sqrDist = Vector3.SqrMagnitude(diff);

                    // We want the smallest distance
                    if (sqrDist < min)
                    {
                        min = sqrDist;
                        closest = child.transform;
                        closestIndex = i;
                        closestChildrenIndex = j;
                    }
                    j++;
                }
            }

            // If we have a touch ID, then the scroll view is currently being controlled
            if (nextPageThreshold > 0f && UICamera.currentTouch != null)
            {
                // Paging only applies while the child nearest the target is still the centred
                // object, meaning the drag has not yet moved far enough to change the nearest
                // child.
                if (mCenteredObject != null && mCenteredObject.transform == (gridChildren != null ? gridChildren[closestIndex] : transform.GetChild(closestIndex)))
                {
                    var totalDelta = (Vector3)UICamera.currentTouch.totalDelta;
                    // The drag delta is rotated by this transform's rotation and reduced to the
                    // scroll view's movement axis, or to its length for other movement types.
                    totalDelta = transform.rotation * totalDelta;
                    float totalDelta_f = 0;

                    switch (mScrollView.movement)
                    {
                        case UIScrollView.Movement.Horizontal:
                            totalDelta_f = totalDelta.x;
                            break;
                        case UIScrollView.Movement.Vertical:
                            totalDelta_f = totalDelta.y;
                            break;
                        default:
                            totalDelta_f = totalDelta.magnitude;
                            break;
                    }

                    // Example with nextPageThreshold 50 on a horizontal view: a drag of +80 steps
                    // to the previous entry, -80 steps to the next, and ±30 keeps the nearest
                    // child.
                    if (Mathf.Abs(totalDelta_f) > nextPageThreshold)
                    {
                        if (totalDelta_f > nextPageThreshold)
                        {
                            //  Go to previous item
                            if (gridChildren != null)
                            {
                                // Steps back one from closestChildrenIndex. At the first entry it
                                // stays there when there is no UIWrapContent, and jumps to the
                                // last entry when there is one.
                                if (closestChildrenIndex > 0)
                                    closest = gridChildren[closestChildrenIndex - 1];
                                else
                                    closest = (GetComponent<UIWrapContent>() == null) ? gridChildren[0] : gridChildren[gridChildren.Count - 1];
                            }
                            else
                            {
                                if (closestChildrenIndex > 0)
                                    closest = transform.GetChild(closestChildrenIndex - 1);
                                else
                                    closest = (GetComponent<UIWrapContent>() == null) ? transform.GetChild(0) : transform.GetChild(transform.childCount - 1);
                            }
                        }
                        else if (totalDelta_f < -nextPageThreshold)
                        {
                            //  Go to next item
                            if (gridChildren != null)
                            {
                                // Mirror of the backward step: at the last entry it stays there,
                                // or wraps to the first entry when a UIWrapContent is present.
                                if (closestChildrenIndex < gridChildren.Count - 1)
                                    closest = gridChildren[closestChildrenIndex + 1];
                                else
                                    closest = (GetComponent<UIWrapContent>() == null) ? gridChildren[gridChildren.Count - 1] : gridChildren[0];
                            }
                            else
                            {
                                if (closestChildrenIndex < transform.childCount - 1)
                                    closest = transform.GetChild(closestChildrenIndex + 1);
                                else
                                    closest = (GetComponent<UIWrapContent>() == null) ? transform.GetChild(transform.childCount - 1) : transform.GetChild(0);
                            }
                        }
                    }
                }
            }

            // Center the panel on the closest object
            CenterOn(closest, panelTargetPos);
        }

        /// <summary>
        /// Uses NGUI's worldCorners order of bottom-left, top-left, top-right, bottom-right. The
        /// diagonal midpoint is the centre, corners 0 and 3 give the bottom-edge midpoint, and
        /// corners 1 and 2 give the top. mScrollView must already be set, which Recenter does.
        /// </summary>
        public Vector3 GetPanelTargetPos()
        {
            var corners = mScrollView.panel.worldCorners;
            // target center of panel
            var panelTargetPos = (corners[2] + corners[0]) * 0.5f;
            switch (anchorType)
            {
                case AnchorType.Bottom:
                    // target the bottom of panel
                    panelTargetPos = (corners[0] + corners[3]) * 0.5f;
                    break;
                case AnchorType.Top:
                    // target the top of panel
                    panelTargetPos = (corners[1] + corners[2]) * 0.5f;
                    break;
            }
            return panelTargetPos;
        }

        /// <summary>
        /// Because Recenter's subscriptions bind to this override, releasing a drag or a scroll bar
        /// triggers nothing from this class.
        /// </summary>
        protected override void OnDragFinished()
        {
            // override unneeded parent behaviour, this prevents source code changes
        }

    }
}
