// UI kit replacement: NGUI's widgets and panels (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel, UIRoot, UIDrawCall, NGUIText, NGUIMath); they hold their state, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public GameObject cachedGameObject { get { return gameObject; } }
    public Transform cachedTransform { get { return transform; } }

    // The nearest widget or panel above this one.
    public UIRect parent { get { return transform.parent == null ? null : NGUITools.FindInParents<UIRect>(transform.parent.gameObject); } }

    public abstract float alpha { get; set; }

    public virtual void ParentHasChanged() { }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    internal UIPanel panel;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public int width { get { return mWidth; } set { mWidth = Math.Max(value, 2); } }
    public int height { get { return mHeight; } set { mHeight = Math.Max(value, 2); } }

    public void SetDimensions(int w, int h) { width = w; height = h; }

    // Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.
    internal Vector3[] localCorners
    {
        get
        {
            Vector2 po = NGUIMath.GetPivotOffset(mPivot);
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }
    internal Vector3[] worldCorners
    {
        get
        {
            var c = localCorners;
            for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
            return c;
        }
    }

    public Bounds CalculateBounds(Transform relativeParent)
    {
        var corners = relativeParent == null ? localCorners : worldCorners;
        if (relativeParent != null) for (int i = 0; i < 4; i++) corners[i] = relativeParent.InverseTransformPoint(corners[i]);
        var b = new Bounds(corners[0], Vector3.zero);
        for (int i = 1; i < 4; i++) b.Encapsulate(corners[i]);
        return b;
    }

    // Nothing is drawn here, so there is no geometry to rebuild.
    public virtual void MarkAsChanged() { }

    public override void ParentHasChanged() { panel = NGUITools.FindInParents<UIPanel>(gameObject); }

    protected virtual void Awake() { ParentHasChanged(); }

    /// <summary>
    /// This stub re-applies anchors every frame, and only along x: there are no bottom or top
    /// anchors, and no choice of when to update. NGUI's widgets also anchor their bottom and top
    /// edges and can update anchors only once, on enable or on start.
    /// </summary>
    protected virtual void Update() { if (leftAnchor.target != null || rightAnchor.target != null) UpdateAnchors(); }

    // Puts the left and right edges where the anchors say, in the parent's space.
    public void UpdateAnchors()
    {
        if (leftAnchor.target == null && rightAnchor.target == null) return;
        Transform parentT = transform.parent;
        Vector3 pos = transform.localPosition;
        Vector2 po = NGUIMath.GetPivotOffset(mPivot);
        float left = pos.x - po.x * mWidth, right = left + mWidth;
        if (leftAnchor.target != null) left = AnchorEdge(leftAnchor, parentT);
        if (rightAnchor.target != null) right = AnchorEdge(rightAnchor, parentT);
        width = Mathf.RoundToInt(right - left);
        pos.x = Mathf.Lerp(left, right, po.x);
        transform.localPosition = pos;
    }

    static float AnchorEdge(AnchorPoint a, Transform space)
    {
        float min, max;
        var w = a.target.GetComponent<UIWidget>();
        if (w != null)
        {
            var c = w.worldCorners;
            min = float.MaxValue; max = float.MinValue;
            foreach (var p in c)
            {
                float x = space == null ? p.x : space.InverseTransformPoint(p).x;
                min = Mathf.Min(min, x); max = Mathf.Max(max, x);
            }
        }
        else min = max = space == null ? a.target.position.x : space.InverseTransformPoint(a.target.position).x;
        return Mathf.Lerp(min, max, a.relative) + a.absolute;
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Flip mFlip = Flip.Nothing;
    [SerializeField] protected float mFillAmount = 1f;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

    public Flip flip { get { return mFlip; } set { mFlip = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
    [SerializeField] string mSpriteName;
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Texture mTexture;
    [SerializeField] Material mMat;
    public Texture mainTexture { get { return mTexture != null ? mTexture : mMat != null ? mMat.mainTexture : null; } set { mTexture = value; } }
    public Material material { get { return mMat; } set { mMat = value; } }

    // Sizes the widget to its texture's pixels.
    public void MakePixelPerfect()
    {
        var tex = mainTexture;
        if (tex == null) return;
        SetDimensions(tex.width, tex.height);
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    [SerializeField] Font mTrueTypeFont;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
    public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [SerializeField] Vector2 mClipOffset = Vector2.zero;

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }
    internal Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
    internal Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

    // Center and size of the visible area in the panel's space; the whole screen when the panel does not clip.
    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping == UIDrawCall.Clipping.None) return new Vector4(mClipOffset.x, mClipOffset.y, Screen.width, Screen.height);
            return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
        }
    }
    public float width { get { return finalClipRegion.z; } }

    // Corners of the visible area in world space: bottom-left, top-left, top-right, bottom-right.
    internal Vector3[] worldCorners
    {
        get
        {
            var r = finalClipRegion;
            float x0 = r.x - r.z * 0.5f, y0 = r.y - r.w * 0.5f, x1 = x0 + r.z, y1 = y0 + r.w;
            return new[] { transform.TransformPoint(x0, y0, 0f), transform.TransformPoint(x0, y1, 0f), transform.TransformPoint(x1, y1, 0f), transform.TransformPoint(x1, y0, 0f) };
        }
    }

    // Whether any part of the widget lies inside the visible area.
    public bool IsVisible(UIWidget w)
    {
        if (w == null) return false;
        if (mClipping == UIDrawCall.Clipping.None) return w.gameObject.activeInHierarchy;
        var r = finalClipRegion;
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        foreach (var c in w.worldCorners)
        {
            var p = transform.InverseTransformPoint(c);
            minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x); minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
        }
        return !(maxX < r.x - r.z * 0.5f || minX > r.x + r.z * 0.5f || maxY < r.y - r.w * 0.5f || minY > r.y + r.w * 0.5f);
    }

    // Tells the widgets below that their panel may have changed (there are no draw calls to rebuild).
    public void Refresh()
    {
        foreach (var w in GetComponentsInChildren<UIWidget>()) w.ParentHasChanged();
    }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
    /// <summary>
    /// This stub always gives manualHeight. NGUI's UIRoot works this height out from its scaling
    /// style, the screen's height and its minimum and maximum heights.
    /// </summary>
    public int activeHeight { get { return manualHeight; } }
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}

public static class NGUIMath
{
    // Dampens the velocity over deltaTime and returns how far it carried.
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        float dampeningFactor = 1f - strength * 0.001f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float totalDampening = Mathf.Pow(dampeningFactor, ms);
        Vector3 vTotal = velocity * ((totalDampening - 1f) / Mathf.Log(dampeningFactor));
        velocity = velocity * totalDampening;
        return vTotal * 0.06f;
    }

    internal static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float step = 0.001f * strength;
        for (int i = 0; i < ms; ++i) from = Vector3.Lerp(from, to, step);
        return from;
    }

    internal static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        var v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
        return v;
    }

    // Bounds of every widget under content, in relativeTo's space (zero when there is none).
    internal static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive = false)
    {
        bool any = false;
        var b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (var w in content.GetComponentsInChildren<UIWidget>(considerInactive))
        {
            if (!considerInactive && !w.enabled) continue;
            foreach (var c in w.worldCorners)
            {
                var p = relativeTo.InverseTransformPoint(c);
                if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
                else b.Encapsulate(p);
            }
        }
        return b;
    }
}
