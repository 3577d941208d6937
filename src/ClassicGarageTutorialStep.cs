/// <summary>
/// Shows one localized garage message box, optionally placing a marker on a widget, and reports
/// done after the box returns a result.
/// </summary>
public class ClassicGarageTutorialStep : TutorialStep
{
	public string MessageKey;
	public UIWidget SelectWidget;
	public UIWidget Marker;

	private bool result;
	private bool isShowing;
	
	
	public override void Init(CarMove carmove)
	{

	}

	public override bool DoStep(TutorialPopUp tutPopUp, CarMove carMove, float lastFiredTime)
	{
		if(!isShowing){
			isShowing=true;
			if(SelectWidget!=null && Marker!=null){
				MatchHighlighter(Marker,SelectWidget);
			}
			var messaegbox=EzMessageBox.Show(Localization.Get(MessageKey), Localization.Get("GARAGE"), EzMessageBox.ButtonsModes.OkOnly);
			messaegbox.BackgroundSprite.enabled=false;
			// Any button result hides the marker and ends the step; later calls only poll result.
			messaegbox.OnResult += (button) =>
			{
				if(Marker!=null){
					Marker.gameObject.SetActive(false);
				}
				result=true;
				
			};

		}
		return result;
	}
}
