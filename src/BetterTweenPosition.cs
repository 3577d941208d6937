/*
 * A position tween that moves only the axes whose flag is set. Before each update, from and to are
 * pinned to the current local value on every unchecked axis, so those axes hold still.
 */
using UnityEngine;

public class BetterTweenPosition : TweenPosition
{
    public bool X;
    public bool Y;
    public bool Z;
    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (!X)
        {
            from.x = to.x = transform.localPosition.x;
        }
        if (!Y)
        {
            from.y = to.y = transform.localPosition.y;
        }
        if (!Z)
        {
            from.z = to.z = transform.localPosition.z;
        }
        base.OnUpdate(factor, isFinished);
    }
}
