/// <summary>
/// Runs one camera tutorial step, then sets the profile's camera-trained flag and saves the
/// profile.
/// </summary>
public class ClassicCamTutorial : InGameTutorial
{
	protected override TutorialStep[] GetSteps()
	{

		return new TutorialStep[]{new CameraStep(),};
	}
	
	protected override void OnFinishedTraining()
	{
		UserManager.Instance.userProfile.ClassicCamTrained=true;
		UserManager.Instance.SaveToFile();
	}
}
