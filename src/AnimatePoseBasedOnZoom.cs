/*
 * Each LateUpdate, moves the object's local position toward one of two stored poses at a fixed
 * speed. It picks ZoomedPos when the inherited zoomed flag is set and NormalPos otherwise. With
 * OwnAnimate set, the component starts disabled and stays still until OnAnimateEnd turns it on.
 * ToggleAnimate hooks OnAnimateEnd to the TweenPosition's finish event, so that tween plays first.
 * Context-menu helpers capture, restore or copy the poses in the editor.
 */
using UnityEngine;

public class AnimatePoseBasedOnZoom : PhotoShootingBase
{

    public Vector3 ZoomedPos; // Target position
    public bool OwnAnimate;
    public Vector3 NormalPos; // Target position
    /// <summary>
    /// Distance per second, scaled by deltaTime: at 60 fps a frame moves at most 20 units.
    /// </summary>
    private float speed = 1200.0F;
    protected override void Start ()
    {
        base.Start();
        // With OwnAnimate, movement waits until OnAnimateEnd re-enables the component.
        enabled = !OwnAnimate;
    }

    protected virtual void LateUpdate()
    {
        if (!enabled)
            return;
        if (zoomed)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, ZoomedPos, speed * Time.deltaTime);
        }
        else
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, NormalPos, speed * Time.deltaTime);
        }
    }

    public void OnAnimateEnd()
    {
        enabled = true;
    }




    [ContextMenu("Copy Zoom From Position")]
    protected void CopyZoomPos()
    {
        ZoomedPos = transform.localPosition;
    }

    [ContextMenu("Copy Normal From Position")]
    protected void CopyNormalPos()
    {
        NormalPos = transform.localPosition;
    }

    [ContextMenu("Reset Position")]
    protected void ResetPos()
    {
        transform.localPosition = NormalPos;
    }

    [ContextMenu("Copy Normal From Tween")]
    protected void CopyNormalPosFromTween()
    {
        // Takes the tween's end point as the resting pose; does nothing if there is no
        // TweenPosition.
        TweenPosition tPos = GetComponent<TweenPosition>();
        if (tPos != null)
            NormalPos = tPos.to;
    }

    [ContextMenu("Toggle Animate")]
    protected void ToggleAnimate()
    {
        OwnAnimate = !OwnAnimate;
        if (OwnAnimate)
        {
            TweenPosition tPos = GetComponent<TweenPosition>();
            if (tPos != null)
                tPos.onFinished.Add(new EventDelegate(OnAnimateEnd));
        }
        else
        {
            TweenPosition tPos = GetComponent<TweenPosition>();
            if (tPos != null)
                tPos.onFinished.Remove(new EventDelegate(OnAnimateEnd));
        }
    }
}
