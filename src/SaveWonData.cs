/*
 * Settles a finished career wave. It loads saved progress from the cop or wanted file and marks
 * the win, time and health goals this run met. It adds credit for each goal, with repeats paying
 * 40 percent, saves the progress, then counts the credit up on a label over about three seconds
 * while the attached sound plays.
 */
using UnityEngine;

public class SaveWonData : MonoBehaviour , IEzSaver
{
    public const float RepetetiveModifier = 0.4f;

	public GameObject CashParticlePrefab;
	public Transform FromParticlesPos;
	public Transform ParticlesTarget;
	
	public UILabel CreditGotLabel;
	public UISprite IconSpr;

	int index;
	string Append;
    CareerSaveData data;

	int TotalCredit = 0;
	float counter = 0;
	float Speed = 40;

    // Use this for initialization
    void Start()
    {
        // Restores normal time speed.
        Time.timeScale = 1;
        index = GameManager.Instance.CareerModeWaveIndex;

		string fileName = "CopData";

		if(GameManager.Instance.careerGameMode == CareerGameMode.wanted)
		{
			fileName = "WantedData";
		}
		
		// These file names match those read by CareerSaveData, so both use the same progress.
		data = EzSaverExtension.ReadFromFile<CareerSaveData>(this, fileName + ".data");

        // Without an array, 20 fresh elements are used; the wave index must be below that size.
        if (data.Elements == null)
            data = GetDefaultData();
        
        CareerSaveDataElement elm = data.Elements[index];

		CareerData jobG = FindObjectOfType<CareerJobs>().datas[GameManager.Instance.CareerModeWaveIndex];
        int credit = 0;

        if (CareerModeStats.Instance.GetStat(0)) //Win
        {
            GetComponent<AudioSource>().Play();

            // A goal pays its full prize and is flagged the first time it is met; after that it
            // pays the repeat rate.
            if (!elm.TaskDone)
            {
                elm.TaskDone = true;
				credit += GetCreditForElement(false,(int)jobG.FirstStar);
            }
            else
                credit += GetCreditForElement(true,(int)jobG.FirstStar);

            OnWon();
        }

        if (CareerModeStats.Instance.GetStat(1)) //Time
        {
            if (!elm.Time)
            {
                elm.Time = true;
				credit += GetCreditForElement(false,(int)jobG.SecondStar);
            }
            else
                credit += GetCreditForElement(true,(int)jobG.SecondStar);
        }

        if (CareerModeStats.Instance.GetStat(2)) //Health
        {
            if (!elm.Health)
            {
                elm.Health = true;
				credit += GetCreditForElement(false,(int)jobG.ThirdStar);
            }
            else
                credit += GetCreditForElement(true,(int)jobG.ThirdStar);
        }

        data.Elements[index] = elm;
		// Progress is saved before the credit is added to the player's cash.
		EzSaverExtension.WriteToFile<CareerSaveData>(this,data,fileName + ".data",false);
		
		if(Achievements.Instance!=null)
			Achievements.Instance.OnCareerLevelComplete(data.Elements);
		
		HandleCredit(credit);
    }
	
	CareerSaveData GetDefaultData()
	{
		CareerSaveData result = new CareerSaveData();
		result.Elements = new CareerSaveDataElement[20];
		for(int i=0;i<result.Elements.Length;i++)
			result.Elements[i] = new CareerSaveDataElement();
		return result;
	}

	void HandleCredit(int credit)
	{
		TotalCredit = credit;
		CreditGotLabel.text = TotalCredit.ToString();
		if(TotalCredit>0)
		{
			UserResource.Instance.CashCount += TotalCredit;
			Invoke("TotalCreditEffect",1f);
		}
		
		// Dividing by 3 makes the count-up take about three seconds for any total, e.g. 300 at 100
		// per second. A zero total gives speed 0, so the sound stops at once.
		Speed = TotalCredit / 3f;
	}
	
	void TotalCreditEffect()
	{
		GameObject part = Instantiate(CashParticlePrefab) as GameObject;
		part.transform.position = FromParticlesPos.position;
		// Cash particles fly from FromParticlesPos toward ParticlesTarget.
		part.GetComponent<ParticleAttractor>().Target = ParticlesTarget;
	}

    // Will call when player won the game
    void OnWon()
    {
    }

	// Update is called once per frame
	void Update () {
		counter = Mathf.MoveTowards(counter,TotalCredit,Speed*Time.deltaTime);
		// Reaching the total stops the sound started on a win.
		if((int)counter == TotalCredit)
			GetComponent<AudioSource>().Stop();
		
		// This overwrites the total written in HandleCredit with the rising count.
		CreditGotLabel.text = ((int)counter).ToString();
	}
	
	int GetCreditForElement(bool oldData,int basePrize)
	{
		int result = basePrize;
		// Repeats pay 40 percent, truncated, so a 250 prize pays 100 again.
		if(oldData)
			result = (int)(basePrize * RepetetiveModifier);
		
		return result;
	}
}
