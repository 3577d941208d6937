/*
 * Shows one hint on a MultiTutorialPanel the first time it is polled and reports done once the
 * panel invokes its callback, after running an optional OnDone action.
 */
using System;
using UnityEngine;
public class HintTutorialStep : TutorialStep
{
	private MultiTutorialPanel panel;
	private bool shown;
	private bool result;
	//index highlighter in panel.highlightWidegts,->if -1 doesnt highlight
	private int highlighterIndex;
	private System.Action OnDone;

	private string content;
	public HintTutorialStep(string content, int highlighterIndex,MultiTutorialPanel panel)
    {
		this.content=content;
		this.panel=panel;
		this.highlighterIndex=highlighterIndex;
    }

	public HintTutorialStep(string content, int highlighterIndex, MultiTutorialPanel panel, Action OnNext):
	this(content,highlighterIndex,panel)
	{
		OnDone=OnNext;
	}
	
	public override void Init(CarMove carmove)
	{
		
	}

	public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
	{
		if(!shown)
        {
			// OnDone runs inside the panel's callback before result is set, so its effects happen
			// before the tutorial advances to the next step.
			panel.ShowHint(content,highlighterIndex,()=>{
				if(OnDone!=null)
					OnDone();
				result=true;
			});
			shown=true;
        }
		return result;
	}
}
