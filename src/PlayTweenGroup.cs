/*
 * Drives other tweeners on this object and its children that share this tweener's nonzero
 * tweenGroup, sampling each one at this tweener's factor on every update.
 */
using UnityEngine;

public class PlayTweenGroup : UITweener
{
    private bool Playing = false;
    private UITweener[] tweeners;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (!Playing)
        {
            // The tweener list is fetched again at the first update after each finish, so tweeners
            // added between plays are included.
            tweeners = GetComponentsInChildren<UITweener>();
            Playing = true;
        }

        if (isFinished)
            Playing = false;

        foreach (UITweener tweener in tweeners)
        {
            if (tweener != this)
                if(tweenGroup != 0)
                    if(tweener.tweenGroup == this.tweenGroup)
                       tweener.Sample(factor, isFinished);
        }

    }
}
