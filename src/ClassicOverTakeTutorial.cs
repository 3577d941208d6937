/// <summary>
/// Runs only the overtake step, then sets the profile's overtake-trained flag and saves the
/// profile.
/// </summary>
public class ClassicOverTakeTutorial : InGameTutorial
{
	protected override TutorialStep[] GetSteps()
	{
		return new TutorialStep[] { new ClassicOvertakeStep() };
	}

	protected override void OnFinishedTraining()
	{
		UserManager.Instance.userProfile.ClassicOvertakeTrained=true;
		UserManager.Instance.SaveToFile();
	}
}
