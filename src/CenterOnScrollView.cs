/*
 * Scrolls the enclosing NGUI view so that this object is centred. The Execute context menu item
 * also runs it from the inspector.
 */
using UnityEngine;

public class CenterOnScrollView : MonoBehaviour 
{
    [ContextMenu("Execute")]
    public void SetToCenter()
    {
        UICenterOnChild coc = NGUITools.FindInParents<UICenterOnChild>(gameObject);
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);

        // A UICenterOnChild in the parents takes priority. If that component is disabled, nothing
        // happens and the panel path is not tried.
        if (coc != null)
        {
            // If there is a UICenterOnChild, let it handle this
            if (coc.enabled) coc.CenterOn(transform);
        }
        else if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            // Align the scroll view's relative position
            UIScrollView sv = panel.GetComponent<UIScrollView>();
            // The target offset is the negated position of this object in panel space. Axes the
            // scroll view cannot move keep their current value, and SpringPanel animates there
            // with strength 6.
            Vector3 pos = -panel.cachedTransform.InverseTransformPoint(transform.position);
            if (!sv.canMoveHorizontally) pos.x = panel.cachedTransform.localPosition.x;
            if (!sv.canMoveVertically) pos.y = panel.cachedTransform.localPosition.y;
            SpringPanel.Begin(panel.cachedGameObject, pos, 6f);
        }
    }
}
