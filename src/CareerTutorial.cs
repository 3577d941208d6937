/// <summary>
/// Builds the career tutorial's step list from the profile's training flags, leaving out steps
/// already covered, and on completion records the training and saves the profile.
/// </summary>
public class CareerTutorial : InGameTutorial
{
	protected override TutorialStep[] GetSteps()
	{
		// if classic was played, dont add any classic lilne steps
		if(UserManager.Instance.userProfile.ClassicOvertakeTrained){
			return new TutorialStep[]{new DutiesTutorialStep(),new HealthTutorialStep(),};
		}
		if(UserManager.Instance.userProfile.ClassicTrained){
			return new TutorialStep[]{new ClassicOvertakeStep(),new DutiesTutorialStep(),new HealthTutorialStep(),};
		}
		return new TutorialStep[] { new GasStep(), new BrakeStep(), new NitroStep(),new DoubleNitroStep(), new ClassicOvertakeStep(),new DutiesTutorialStep(),
			new HealthTutorialStep(), };
	}
	
	protected override void OnFinishedTraining()
	{
		// The chained assignment sets all three flags true, so a later career run takes the
		// shortest branch in GetSteps.
		UserManager.Instance.userProfile.CareerTrained=UserManager.Instance.userProfile.ClassicTrained=
		UserManager.Instance.userProfile.ClassicOvertakeTrained=true;
		UserManager.Instance.SaveToFile();
	}
}
