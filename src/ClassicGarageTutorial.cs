/// <summary>
/// Walks the player through three garage message boxes, each placing the shared marker sprite on
/// the upgrade, shop or vinyl widget. Awake loads a saved flag under the name ClassicGarageTutorial
/// and destroys the object if it is set; finishing writes the flag back. Destroying the object on
/// either path raises onTutorialDestroyed.
/// </summary>
public class ClassicGarageTutorial : BaseTutorial, IEzSaver, ILocalizeKeys
{

	public UISprite SelectSprite;
	public UIWidget UpgradeWidget;
	public UIWidget ShopWidget;
	public UIWidget VinylWidget;

	public class ClassicGarageTutorialData
	{
		public bool isTrained;
	}

	public UnityEngine.Events.UnityEvent onTutorialDestroyed;

	private ClassicGarageTutorialData data;

	private void Awake()
	{
		data = this.ReadFromFile<ClassicGarageTutorialData>("ClassicGarageTutorial");

		if (data.isTrained)
        {
			Destroy(gameObject);
        }
	}

	private void OnDestroy()
	{
		if (onTutorialDestroyed != null)
		{
			onTutorialDestroyed.Invoke();
		}
	}

	protected override TutorialStep[] GetSteps()
	{

		return new TutorialStep[] { new ClassicGarageTutorialStep
			{
				MessageKey = "GARAGEDESC1",
				Marker = SelectSprite,
				SelectWidget = UpgradeWidget
				
			},

			new ClassicGarageTutorialStep
			{
				MessageKey = "GARAGEDESC4",
				Marker = SelectSprite,
				SelectWidget = ShopWidget
			},

			new ClassicGarageTutorialStep
			{
				MessageKey = "GARAGEDESC3",
				Marker = SelectSprite,
				SelectWidget = VinylWidget
			}
		};
	}



	protected override void OnFinishedTraining()
	{
		data.isTrained=true;
		this.WriteToFile<ClassicGarageTutorialData>(data, "ClassicGarageTutorial", false);
	}

	/// <summary>
	/// Returns the same message keys used in GetSteps, so both lists must change together.
	/// </summary>
	public string[] GetKeys()
	{
		 return new string[] { "GARAGEDESC1", "GARAGEDESC4", "GARAGEDESC3", };
	}
}
