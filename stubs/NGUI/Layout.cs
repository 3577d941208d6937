// UI kit replacement: NGUI's layouts and scrolling (UIGrid, UITable, UIScrollView, UIWrapContent, UICenterOnChild, UIDragScrollView) and the UIExtensions.Grid the scripts name, placing children for real.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly;
    public bool hideInactive = true;
    public OnReposition onReposition;
    public System.Comparison<Transform> onCustomSort;

    protected bool mReposition;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    protected virtual void Start()
    {
        bool smooth = animateSmoothly;
        animateSmoothly = false;
        Reposition();
        animateSmoothly = smooth;
        enabled = false;
    }

    protected virtual void Update()
    {
        Reposition();
        enabled = false;
    }

    // The children the grid places, in the order it places them.
    public List<Transform> GetChildList() { return ChildList(transform, hideInactive, sorting, onCustomSort); }

    // A layout's children (the shown ones, or all), in its sorting order; UITable sorts the same way.
    internal static List<Transform> ChildList(Transform parent, bool hideInactive, Sorting sorting, System.Comparison<Transform> custom)
    {
        var list = new List<Transform>();
        foreach (Transform t in parent)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        switch (sorting)
        {
            // Names compare ordinally here; NGUI's SortByName uses string.Compare, which follows
            // the current culture, so names that differ in case or accents can order differently.
            case Sorting.Alphabetic: list.Sort((a, b) => string.CompareOrdinal(a.name, b.name)); break;
            case Sorting.Horizontal: list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
            case Sorting.Vertical: list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
            case Sorting.Custom: if (custom != null) list.Sort(custom); break;
        }
        return list;
    }

    public bool RemoveChild(Transform t)
    {
        if (t == null || t.parent != transform) return false;
        // Here the child loses its parent and only the flag is set, so nothing moves until the
        // grid is enabled again; NGUI keeps the parent and repositions the remaining children at
        // once.
        t.parent = null;
        mReposition = true;
        return true;
    }

    public virtual void Reposition()
    {
        var list = GetChildList();
        int x = 0, y = 0;
        mReposition = false;
        foreach (var t in list)
        {
            Vector3 pos = t.localPosition;
            float depth = pos.z;
            if (arrangement == Arrangement.CellSnap)
            {
                if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
                if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
            }
            else pos = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, depth) : new Vector3(cellWidth * y, -cellHeight * x, depth);

            if (animateSmoothly) SpringPosition.Begin(t.gameObject, pos, 15f);
            else t.localPosition = pos;

            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (onReposition != null) onReposition();
    }
}

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public OnReposition onReposition;
    public System.Comparison<Transform> onCustomSort;

    bool mReposition;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    void Start() { Reposition(); enabled = false; }

    void LateUpdate()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    List<Transform> GetChildList() { return UIGrid.ChildList(transform, hideInactive, (UIGrid.Sorting)sorting, onCustomSort); }

    // Places the children one after another by their widgets' bounds, `columns` to a row.
    public void Reposition()
    {
        mReposition = false;
        var children = GetChildList();
        int cols = columns > 0 ? children.Count / columns + 1 : 1;
        int rows = columns > 0 ? columns : children.Count;
        var bounds = new Bounds[cols, rows];
        var boundsRows = new Bounds[rows];
        var boundsCols = new Bounds[cols];
        int x = 0, y = 0;
        foreach (var t in children)
        {
            var b = NGUIMath.CalculateRelativeWidgetBounds(t, t, !hideInactive);
            var scale = t.localScale;
            b.SetMinMax(Vector3.Scale(b.min, scale), Vector3.Scale(b.max, scale));
            bounds[y, x] = b;
            boundsRows[x].Encapsulate(b);
            boundsCols[y].Encapsulate(b);
            if (++x >= columns && columns > 0) { x = 0; ++y; }
        }

        float xOffset = 0f, yOffset = 0f;
        x = 0; y = 0;
        foreach (var t in children)
        {
            Bounds b = bounds[y, x], br = boundsRows[x], bc = boundsCols[y];
            var pos = t.localPosition;
            pos.x = xOffset + b.extents.x - b.center.x + padding.x;
            pos.y = direction == Direction.Down ? -yOffset - b.extents.y - b.center.y - padding.y : yOffset + b.extents.y - b.center.y + padding.y;
            xOffset += br.size.x + padding.x * 2f;
            t.localPosition = pos;
            if (++x >= columns && columns > 0) { x = 0; ++y; xOffset = 0f; yOffset += bc.size.y + padding.y * 2f; }
        }
        if (onReposition != null) onReposition();
    }
}

// A panel whose content (its children) is dragged about: the panel's object moves and its clip region moves back by as much.
public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public Movement movement = Movement.Horizontal;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public float momentumAmount = 35f;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    /// <summary>
    /// Neither scroll bar is ever read or moved in this stub; NGUI's scroll view keeps them in step
    /// with the content.
    /// </summary>
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;

    UIPanel mPanel;
    Bounds mBounds;
    bool mCalculatedBounds, mPressed, mDragStarted, mShouldMove;
    Vector3 mMomentum = Vector3.zero;

    public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
    public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; mShouldMove = true; } }

    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }

    // Bounds of the content in the scroll view's space.
    public Bounds bounds
    {
        get
        {
            if (!mCalculatedBounds)
            {
                mCalculatedBounds = true;
                mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
            }
            return mBounds;
        }
    }

    public void InvalidateBounds() { mCalculatedBounds = false; }

    public void DisableSpring()
    {
        var sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    // Scrolls so that the content shows at x, y (0 = left/top, 1 = right/bottom).
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (panel == null) return;
        DisableSpring();
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = panel.finalClipRegion;
        float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
        float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
        if (panel.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= panel.clipSoftness.x; right += panel.clipSoftness.x;
            bottom -= panel.clipSoftness.y; top += panel.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);
        if (!updateScrollbars)
        {
            Vector3 pos = transform.localPosition;
            if (canMoveHorizontally) pos.x += clip.x - ox;
            if (canMoveVertically) pos.y += clip.y - oy;
            transform.localPosition = pos;
        }
        if (canMoveHorizontally) clip.x = ox;
        if (canMoveVertically) clip.y = oy;
        Vector4 cr = panel.baseClipRegion;
        panel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
    }

    public void ResetPosition()
    {
        if (!gameObject.activeInHierarchy) return;
        mCalculatedBounds = false;
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        SetDragAmount(pv.x, 1f - pv.y, false);
        SetDragAmount(pv.x, 1f - pv.y, true);
    }

    void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
    }

    internal void Press(bool pressed)
    {
        if (pressed)
        {
            mMomentum = Vector3.zero;
            mPressed = true;
            mDragStarted = false;
            mShouldMove = true;
            DisableSpring();
        }
        else if (mPressed)
        {
            // Letting go never springs the content back inside the panel here; NGUI does so with
            // its default drag effect and restrictWithinPanel.
            mPressed = false;
            if (mDragStarted && onDragFinished != null) onDragFinished();
        }
    }

    internal void Drag()
    {
        if (!mPressed || UICamera.currentTouch == null) return;
        mDragStarted = true;
        Vector3 offset = UICamera.currentTouch.delta;
        if (!canMoveHorizontally) offset.x = 0f;
        if (!canMoveVertically) offset.y = 0f;
        if (movement == Movement.Custom) { offset.x *= customMovement.x; offset.y *= customMovement.y; }
        offset.z = 0f;
        mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
        MoveRelative(offset);
    }

    void LateUpdate()
    {
        if (!mShouldMove) return;
        float delta = Time.unscaledDeltaTime;
        if (!mPressed)
        {
            if (mMomentum.magnitude > 0.0001f)
            {
                MoveRelative(NGUIMath.SpringDampen(ref mMomentum, 9f, delta));
                if (onMomentumMove != null) onMomentumMove();
            }
            else
            {
                mMomentum = Vector3.zero;
                var sp = GetComponent<SpringPanel>();
                if (sp != null && sp.enabled) return;
                mShouldMove = false;
                if (onStoppedMoving != null) onStoppedMoving();
            }
        }
        else NGUIMath.SpringDampen(ref mMomentum, 9f, delta);
    }
}

// Keeps the children of a wrapping scroll list itemSize apart, in the scroll's direction.
public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;

    /// <summary>
    /// Children are spaced once, at Start, and never carried from one end to the other as the view
    /// scrolls, as NGUI's UIWrapContent does.
    /// </summary>
    void Start()
    {
        var sv = NGUITools.FindInParents<UIScrollView>(gameObject);
        bool horizontal = sv == null || sv.movement == UIScrollView.Movement.Horizontal;
        int i = 0;
        foreach (Transform t in transform)
        {
            t.localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
            ++i;
        }
    }
}

// Centers the scroll view above on the child nearest the panel's middle.
public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    /// <summary>
    /// Never read in this stub; NGUI moves on to the next or previous child once a drag goes past
    /// this distance.
    /// </summary>
    public float nextPageThreshold;
    public SpringPanel.OnFinished onFinished;

    protected UIScrollView mScrollView;
    protected GameObject mCenteredObject;

    void Start() { Recenter(); }
    void OnEnable() { if (mScrollView) Recenter(); }

    protected virtual void OnDragFinished() { if (enabled) Recenter(); }

    public virtual void Recenter()
    {
        if (mScrollView == null)
        {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (mScrollView == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
                enabled = false;
                return;
            }
            mScrollView.onDragFinished += OnDragFinished;
        }
        if (mScrollView.panel == null) return;

        var corners = mScrollView.panel.worldCorners;
        var panelCenter = (corners[2] + corners[0]) * 0.5f;
        float min = float.MaxValue;
        Transform closest = null;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeInHierarchy) continue;
            float sqrDist = Vector3.SqrMagnitude(t.position - panelCenter);
            if (sqrDist < min) { min = sqrDist; closest = t; }
        }
        CenterOn(closest, panelCenter);
    }

    protected void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target != null && mScrollView != null && mScrollView.panel != null)
        {
            Transform panelTrans = mScrollView.panel.cachedTransform;
            mCenteredObject = target.gameObject;
            Vector3 localOffset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
            if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
            if (!mScrollView.canMoveVertically) localOffset.y = 0f;
            localOffset.z = 0f;
            SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        }
        else mCenteredObject = null;
    }

    public void CenterOn(Transform target)
    {
        if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mScrollView != null && mScrollView.panel != null)
        {
            var corners = mScrollView.panel.worldCorners;
            CenterOn(target, (corners[2] + corners[0]) * 0.5f);
        }
    }
}

// Hands the drags it gets on to the scroll view.
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnEnable() { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); }
    void OnPress(bool pressed) { if (scrollView != null && enabled) scrollView.Press(pressed); }
    void OnDrag(Vector2 delta) { if (scrollView != null && enabled) scrollView.Drag(); }
}

namespace UIExtensions
{
    // A grid that places its children in their sibling order, at once, with a spring, or over a given time.
    public class Grid : UIGrid
    {
        public void Reposition(bool smooth)
        {
            bool before = animateSmoothly;
            animateSmoothly = smooth;
            Reposition();
            animateSmoothly = before;
        }

        public void RepositionSmooth(float duration)
        {
            var starts = new List<Vector3>();
            var list = GetChildList();
            foreach (var t in list) starts.Add(t.localPosition);
            bool before = animateSmoothly;
            animateSmoothly = false;
            Reposition();
            animateSmoothly = before;
            for (int i = 0; i < list.Count; i++)
            {
                var target = list[i].localPosition;
                list[i].localPosition = starts[i];
                TweenPosition.Begin(list[i].gameObject, duration, target);
            }
        }
    }
}
