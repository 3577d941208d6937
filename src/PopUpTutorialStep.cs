using UnityEngine;
public class PopUpTutorialStep : TutorialStep
{
	public string title, content;
	private bool isShown, result;

	/// <summary>
	/// There is no param to tell me, is this for classic or multiplayer
	/// </summary>
	/// <param name="title"></param>
	/// <param name="content"></param>
	
    public PopUpTutorialStep(string title,string content) 
    {
		this.title=title;
		this.content=content;
	}
    public override void Init(CarMove carmove)
	{
	}

	public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
	{
		if(!isShown)
        {
            var messaegbox=EzMessageBox.Show(content,title,EzMessageBox.ButtonsModes.OkOnly);
            isShown=true;
			messaegbox.BackgroundSprite.alpha=0.8f;
			// Only Ok completes the step; the assignment replaces earlier handlers.
			messaegbox.OnResult=x=>{
				if(x==EzMessageBox.buttons.okButton)
					result=true;
			};
        }
		return result;
	}
}
