/*
 * Career level menu that loads the saved progress for the current career mode, finds the furthest
 * completed level, and shows the levels as seasons of cards. Each season covers cards.Length
 * consecutive levels. Clicking a season refills its cards with star counts (task, health, time)
 * and unlock state. Labels show the levels reached and the total stars out of three per level. The
 * first fill shows the cards directly; later fills wire each card's OnFadeOut so the card shows
 * itself once faded.
 */
using UnityEngine;
using System.Linq;
public class CareerLevelsMenu : MenuControlBase , IEzSaver
{
	public SeasonButton[] seasons;
	public CopLevelCard[] cards;
	public UILabel WavesLabel;
	public UILabel Stars;

	private int currentSeasonIndex = -1;
	private CareerJobs jobs;
	private CareerSaveData data;

	private int passedLevel;

	private float TweenDurations = 0.2f;
	// Use this for initialization
	public void Start ()
	{
		jobs=FindObjectOfType(typeof(CareerJobs)) as CareerJobs;
		LoadData();
		FindMaxPassedLevel();
		SetUpSeasons();
		SetUpLabels();
		SetupCurrentSeason();
	}

	void SetupCurrentSeason ()
	{
		switch(currentSeasonIndex)
		{

			case 0:
				OnFirstSeasonClicked(true);
				break;
			case 1:
				OnSecondSeasonClicked(true);
				break;
			case 2:
				OnThirdSeasonClicked(true);
				break;
			case 3:
				OnFourthSeasonClicked(true);
				break;
			
		}
	}

	void LoadData ()
	{

		string fileName="CopData";
		if(GameManager.Instance.careerGameMode ==CareerGameMode.wanted)
			fileName="WantedData";
		
		// Reads CopData.data or WantedData.data; a result with null Elements falls back to 20
		// fresh elements.
		data=(this as IEzSaver).ReadFromFile<CareerSaveData>(fileName+".data");

		if(data.Elements==null)
			data=GetDefaultData();

	}

	CareerSaveData GetDefaultData ()
	{
		var data=new CareerSaveData();
		data.Elements=new CareerSaveDataElement[20]; // Levels count
		for (int i = 0; i < data.Elements.Length; i++) {
			data.Elements[i]=new CareerSaveDataElement();
		}	


		return data;
	}

	void FindMaxPassedLevel ()
	{
		// passedLevel ends as the index of the last level in the unbroken run of TaskDone levels
		// from the start, and stays 0 when level 0 is not done; e.g. levels 0 to 6 done and level
		// 7 not done gives 6.
		for (int i = 0; i < data.Elements.Length; i++) {
				if(!data.Elements[i].TaskDone)
					break;

			passedLevel=i;
		}
	}

	void SetUpSeasons ()
	{
		// Season of the level after passedLevel: with 5 cards and passedLevel 6, (6+1)/5 = 1, the
		// second season; Init gets true for every season after it, and the index is clamped to the
		// last season only after that loop.
		currentSeasonIndex=(passedLevel+1)/cards.Length ;
		for (int i = 0; i < seasons.Length; i++) {
			seasons[i].Init( (i+1).ToString() , i>currentSeasonIndex);
			seasons[i].SetGlow(false);
		}

		if(currentSeasonIndex>=seasons.Length)
			currentSeasonIndex=seasons.Length-1;


		seasons[currentSeasonIndex].SetGlow(true);
	}

	void SetupCards (bool FirstTime=false)
	{

		for (int i = 0; i < cards.Length; i++) {
			// Maps card i into the flat level list; with 5 cards, season 2 card 3 is 2*5+3 = 13.
			int pos=i+currentSeasonIndex*cards.Length;

			int stars=0;
			if(data.Elements[pos].TaskDone)stars++;
			if(data.Elements[pos].Health)stars++;
			if(data.Elements[pos].Time)stars++;

			int allPassed= data.Elements.Sum((CareerSaveDataElement p) => {
				return(p.TaskDone?1:0)+(p.Health?1:0)+(p.Time?1:0);
			});

			float tweenDelay=0;
			if(FirstTime)tweenDelay=1;

			// A level is open when it is the first level or the previous one is done; level 0
			// needs 0 stars, and the others take MinNeededStarsToUnlock from jobs.datas. Each card
			// is staggered by i*0.2 seconds, and on the first fill it gets an extra 1 second
			// delay.
			cards[i].SetData(pos, stars, allPassed, pos==0 || data.Elements[pos-1].TaskDone, pos==0 ? 0 :(int) jobs.datas[pos].MinNeededStarsToUnlock,jobs.datas[pos].icon, i*TweenDurations,tweenDelay );


			if(FirstTime)
				SetupCard(i);
			else
			{
                UnityEngine.Events.UnityAction ff;
				switch(i)
				{
				case 0:
				ff=SetupFirstCard;
					break;
				case 1:
				ff=SetupSecondCard;
					break;
				case 2:
				ff=SetupThirdCard;
					break;
				case 3:
				ff=SetupForthCard;
					break;
				case 4:
				ff=SetupFivethCard;
					break;
				default:
				ff=SetupFirstCard;
					break;
				}

				// Clearing listeners first leaves only one handler per card across repeated season
				// switches.
				cards[i].OnFadeOut.RemoveAllListeners();
				cards[i].OnFadeOut.AddListener(ff);
			}


		}
	}

	void SetupFirstCard ()
	{
		SetupCard(0);
	}

	void SetupSecondCard ()
	{
		SetupCard(1);
	}
	
	void SetupThirdCard ()
	{
		SetupCard(2);
	}
	
	void SetupForthCard ()
	{
		SetupCard(3);
	}

	void SetupFivethCard ()
	{
		SetupCard(4);
	}

	void SetupCard (int i)
	{

		cards[i].HandleShowing();
	}

	private void SetUpLabels ()
	{
		// Shows passedLevel+1 over the level count, e.g. 7/20.
		WavesLabel.text=string.Format("{0}/{1}", passedLevel+1, data.Elements.Length);
		int allPassed= data.Elements.Sum((CareerSaveDataElement p) => {
			return(p.TaskDone?1:0)+(p.Health?1:0)+(p.Time?1:0);
		});
		Stars.text=string.Format("{0}/{1}",allPassed , data.Elements.Length*3);
	}
	
	public void OnFirstSeasonClicked ( bool FirstTime=false)
	{
		// A click on the season already shown does nothing, except for the first call from Start,
		// where FirstTime forces the fill.
		if(currentSeasonIndex==0 && !FirstTime )return;
		seasons[currentSeasonIndex].SetGlow(false);
		currentSeasonIndex=0;
		SetupCards(FirstTime);
		seasons[currentSeasonIndex].SetGlow(true);
	}
	
	
	public void OnSecondSeasonClicked (bool FirstTime=false)
	{
		if(currentSeasonIndex==1 && !FirstTime )return;
		seasons[currentSeasonIndex].SetGlow(false);
		currentSeasonIndex=1;
		SetupCards(FirstTime);
		seasons[currentSeasonIndex].SetGlow(true);
	}
	
	public void OnThirdSeasonClicked (bool FirstTime=false)
	{
		if(currentSeasonIndex==2 && !FirstTime )return;
		seasons[currentSeasonIndex].SetGlow(false);
		currentSeasonIndex=2;
		SetupCards(FirstTime);
		seasons[currentSeasonIndex].SetGlow(true);
	}
	
	public void OnFourthSeasonClicked (bool FirstTime=false)
	{
		if(currentSeasonIndex==3 && !FirstTime )return;
		seasons[currentSeasonIndex].SetGlow(false);
		currentSeasonIndex=3;
		SetupCards(FirstTime);
		seasons[currentSeasonIndex].SetGlow(true);
	}
}
