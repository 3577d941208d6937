/*
 * Tweens this widget's size and world position between two reference widgets, From and To, as the
 * tweener's factor runs from 0 to 1. The widget and transform are cached lazily on enable, on
 * start or on the first update.
 */
using UnityEngine;

public class NewTweenWidget : UITweener
{
    public UIWidget From;
    public UIWidget To;

    UIWidget myWidget;
    Transform myTransform;

    protected void OnEnable()
    {
        if (myWidget == null)
        {
            myWidget = GetComponent<UIWidget>();
            myTransform = transform;
        }
    }

    protected override void Start()
    {
        base.Start();
        OnEnable();
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (myWidget == null)
            OnEnable();

        if (myWidget == null || From == null || To == null)
            return;

        // The sizes are lerped and then truncated to int. For example, widths 100 and 201 at
        // factor 0.5 give 150.5, which becomes 150.
        myWidget.SetDimensions((int)Mathf.Lerp(From.width, To.width, factor), (int)Mathf.Lerp(From.height, To.height, factor));
        myTransform.position = Vector3.Lerp(From.transform.position, To.transform.position, factor);
    }

    [ContextMenu("Assume value of 'From'")]
    void SetCurrentValueToStart() { OnUpdate(0f, true); }

    [ContextMenu("Assume value of 'To'")]
    void SetCurrentValueToEnd() { OnUpdate(1f, true); }
}
