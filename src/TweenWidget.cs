/*
 * Tweens a widget's width, height and local position toward those of Target, starting from values
 * captured once on the first OnEnable.
 */
using UnityEngine;

public class TweenWidget : UITweener
{
    public UIWidget Target;
	private int startWidth;
	private int startheight;
	private Vector3 startPos;
	private UIWidget myWidget;
	private Transform myTransform;

    protected void OnEnable()
    {
		// Start values are taken only while myWidget is null, so later re-enables keep the first
		// captured size and position.
		if (myWidget == null)
		{	
			myWidget = GetComponent<UIWidget>();
			myTransform = transform;
	    	startWidth = myWidget.width;
	    	startheight = myWidget.height;
            startPos = transform.localPosition;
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
        {
            OnEnable();
        }
        if (myWidget == null || Target == null) return;

        // Sizes are truncated to int; with a start width of 100, a target of 200 and a factor of
        // 0.5, the width becomes 150. Target's world position is converted into the parent's space
        // to match localPosition.
        myWidget.height = (int)Mathf.Lerp(startheight, Target.height, factor);
        myWidget.width = (int)Mathf.Lerp(startWidth, Target.width, factor);
        myTransform.localPosition = Vector3.Lerp(startPos, transform.parent.InverseTransformPoint(Target.transform.position), factor);
    }

    [ContextMenu("Assume value of 'To'")]
    void SetCurrentValueToEnd() { OnUpdate(1f, true); }
}
