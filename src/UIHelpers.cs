using System.Collections;
using UnityEngine;

public static class UIHelpers
{

    /// <summary>
    /// Calculates the UI Scrolling Area with children scaled size
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="RelativeTransform"></param>
    /// <returns></returns>
    public static Bounds GetWholeBounds(this UIWidget widget,Transform RelativeTransform)
    {
        Bounds unionBounds = widget.CalculateBounds(RelativeTransform);

        Vector3 max = unionBounds.max;
        Vector3 min = unionBounds.min;

        //merge multiple widgets into one
        for (int i = 0; i < widget.transform.childCount; ++i)
        {
            Transform child = widget.transform.GetChild(i);
            var childwidget = child.GetComponent<UIWidget>();

            if (childwidget != null)
            {
                Bounds b = childwidget.GetWholeBounds(RelativeTransform);

                max = Vector3.Max(max, b.max);
                min = Vector3.Min(min, b.min);
                 
            }
        }
        unionBounds.SetMinMax(min,max);

        return unionBounds;
    }

    /// <summary>
    /// Applies the content pivot to the Scroll View and resets its position
    /// </summary>
    /// <param name="scrollView"></param>
    /// <param name="contentPivot"></param>
    /// <param name="worker">The MonoBehaviour which is responsible to run the coroutine</param>
    public static void RefreshContentPivot(this UIScrollView scrollView, UIWidget.Pivot contentPivot,MonoBehaviour worker)
    {
        if (scrollView != null)
        {
            worker.StartCoroutine(RefreshingContentPivot(scrollView, contentPivot));
        }
    }

    static IEnumerator RefreshingContentPivot(UIScrollView scrollView, UIWidget.Pivot contentPivot)
    {
        // Waits two frames so that layout and bounds are rebuilt before the pivot is applied and
        // the position reset.
        yield return null;
        yield return null;

        scrollView.contentPivot = contentPivot;
        scrollView.ResetPosition();

    }


    /// <summary>
    /// Scrolls the Scroll View to the desired position
    /// </summary>
    /// <param name="scrollView"></param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public static void SetDragAmountSmooth(this UIScrollView scrollView, float x, float y)
    {
        if (scrollView != null)
        {
            scrollView.InvalidateBounds();
            scrollView.StartCoroutine(SetDragAmountSmoothing(scrollView, x, y));
        }
    }

    static IEnumerator SetDragAmountSmoothing(UIScrollView scrollView, float x , float y)
    {
        // One frame lets the bounds invalidated by the caller be recalculated.
        yield return null;

        var mPanel = scrollView.panel;
        Transform mTrans = scrollView.transform;
        var updateScrollbars = false;

        scrollView.DisableSpring();

        // Calculate the bounds
        Bounds b = scrollView.bounds;
        // Zero-width or zero-height content gives nothing to scroll, so the coroutine stops.
        if (b.min.x == b.max.x || b.min.y == b.max.y) yield break;

        Vector4 clip = mPanel.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;

        // Adjust the bounds by the softness of the clipping, if it's soft-clipped
        if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= mPanel.clipSoftness.x;
            right += mPanel.clipSoftness.x;
            bottom -= mPanel.clipSoftness.y;
            top += mPanel.clipSoftness.y;
        }
        // Calculate the offset based on the scroll value
        var ox = Mathf.Lerp(left, right, x);
        var oy = Mathf.Lerp(top, bottom, y);

        // Stop the driver
        if (!updateScrollbars)
        {
            // Align the position
            var p = mTrans.localPosition;

            if(scrollView.canMoveHorizontally)
            p.x += clip.x - ox;

            if(scrollView.canMoveVertically)
            p.y += clip.y - oy;


            // Springs to the target at strength 5 instead of snapping there.
            SpringPanel.Begin(scrollView.gameObject, p, 5f);
        }
    }

}
