/*
 * Holds the player's saved score record and the running stats of the current classic run. Gameplay
 * components feed distance, overtake, zigzag and speed stats into currentClassicStat during a run.
 * At the end, SaveAndResetClassicParams adds money and score to the saved record, updates the high
 * score for the mode, writes the file and reports the score to the platform leaderboard, then
 * clears the run stats. Cash and knockout XP changes are written to the file at once, and cash
 * changes raise OnClassicCashChange.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class ScoreManager : DataBasedSingleton, IEzSaver
{
    /// <summary>
    /// Starts as an empty delegate so it can be invoked with no listener; the null checks before
    /// each call still guard against it being set to null.
    /// </summary>
    public Action OnClassicCashChange = () => { };
    public Action OnHighScoreRecordEnd;
    public Action OnHighScoreRecordUpdate;

    public OnHttpWebRequestComplete OnServerResponse;

    private static ScoreManager m_instance;
    /// <summary>
    /// Created on first access; the private constructor loads Score.data, so that first access
    /// reads the file.
    /// </summary>
    public static ScoreManager Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new ScoreManager();
            return m_instance;
        }
    }

    private ScoreManager()
    {
        UpdateData();
    }

    public CurrentClassicStat currentClassicStat = new CurrentClassicStat();

    public bool IsHighScored;
    private UserData userScoreData;

    public float userTotalClassicCash { get { return userScoreData.ClassicMoney; } }
    public float userTotalKnockoutXp { get { return userScoreData.KnockoutXp; } }

    public float ScoreMultiplier = 1;
    public float ClassicMoneyMultiplier = 1;

    #region Get Info

    public ClassicHighScore OnewayHighScore { get { return userScoreData.OneWay; } }
    public ClassicHighScore TwowayHighScore { get { return userScoreData.Twoway; } }
    public ClassicHighScore TimetrialHighScore { get { return userScoreData.TimeTrial; } }

    #endregion

    #region OverK

    public void SetDistanceAmount(float value)
    {
        // Converts metres to kilometres and overwrites rather than adds, since the caller passes
        // total distance; 2500 m becomes 2.5.
        currentClassicStat.DistanceAmount =value *0.001f;
    }
    public void IncremeantHighSpeedDistanceAmount(float value)
    {
        // Adds this step's metres as kilometres and copies the running total into Achievements
        // when it exists.
        currentClassicStat.HighSpeedDistanceAmount += value * 0.001f;
        if (Achievements.Instance != null)
            Achievements.Instance.Distance = 
                currentClassicStat.HighSpeedDistanceAmount;
    }

    public void IncCloseOvertake()
    {
        currentClassicStat.OverTakeAmount++;
        if (Achievements.Instance != null)
        {
            Achievements.Instance.CloseTakeAmount++;
            Achievements.Instance.Check();
        }
    }
    public void SetComboOverTake(int value)
    {
        // Keeps the best combo of the run; a lower value after a combo breaks leaves it unchanged.
        currentClassicStat.OverTakeComboAmount = Mathf.Max(value, currentClassicStat.OverTakeComboAmount);
    }

    public void IncZicZac()
    {
        currentClassicStat.ZicZacAmount++;

        if (Achievements.Instance != null)
        {
            Achievements.Instance.ZicZacAmount++;
            Achievements.Instance.Check();
        }

    }
    public void SetComboZicZac(int value)
    {
        currentClassicStat.ZicZacComboAmount = Mathf.Max(value, currentClassicStat.ZicZacComboAmount);
    }

    public void IncKeepSpeedAbove100Kmh(float value)
    {
        currentClassicStat.KeepAbove100KmhAmount += value;
    }

    public void IncOppositLine(float value)
    {
        currentClassicStat.OppositLineAmount += value;
    }

    #endregion
    #region kock out

    public void IncKnockoutXp(float value)
    {
        // Mathf.Abs makes the sign of the argument irrelevant, so this method only adds XP.
        userScoreData.KnockoutXp += Mathf.Abs(value);
        SaveToFile();
    }

    #endregion
    #region classic

    public void IncUserClassicCash(float value)
    {
        userScoreData.ClassicMoney += Mathf.Abs(value);
        SaveToFile();
        if (OnClassicCashChange != null)
            OnClassicCashChange();
    }


    public void ClassicCashWithdrawing(float amount)
    {
        // The sign of amount is ignored, so -50 and 50 both subtract 50.
        userScoreData.ClassicMoney -= Mathf.Abs(amount);
        SaveToFile();
        if (OnClassicCashChange != null)
            OnClassicCashChange();
    }

    #endregion

    public void SaveToFile(bool fastUpdate = false)
    {
        this.WriteToFile(userScoreData, "Score.data");
    }
    public void ReloadFromFile()
    {
        UpdateData();
    }

    public override void UpdateData()
    {
        userScoreData = this.ReadFromFile<UserData>("Score.data");
    }


    #region classic games
    public void SaveAndResetClassicParams()
    {
        // Only counted classic modes are banked; FreeRide runs and other game modes just have
        // their run stats cleared below.
        if (GameManager.Instance.gameMode == GameMode.Classic && GameManager.Instance.classicGameMode != ClassicGameMode.FreeRide)
        {
            userScoreData.ClassicMoney += currentClassicStat.TotalMoney;
            userScoreData.ClassicTotalScore += currentClassicStat.TotalScore;
            CalcHighScore();
            SaveToFile();
            SendScoreToServer(currentClassicStat.TotalScore, GameManager.Instance.classicGameMode);
            if (OnClassicCashChange != null)
                OnClassicCashChange();
        }
        ResetClassicParams();
    }

    public void ResetClassicParams()
    {
        currentClassicStat = new CurrentClassicStat();
    }

    private void SendScoreToServer(safeFloat totalScore, ClassicGameMode mode)
    {
        // Runs scoring under 10 are not reported.
        if(totalScore< 10)
        {
            return;
        }
        // The -1 makes the record take the current run's best combo.
        ClassicHighScore submittingScoreData = createHighscoreFromStats(totalScore,-1);
        var leaderBoard = default(string);

        float submittingScore = submittingScoreData.HighScore;
        // Reporting happens only when the platform user is signed in, and the outcome is only
        // logged.
        if (UnityEngine.Social.localUser.authenticated)
        {
            UnityEngine.Social.ReportScore((long)submittingScore, leaderBoard, (success) => {
                if (success)
                {
                    Debug.LogFormat("User high score submitted to {0} leaderBoard", submittingScore);
                }
                else
                {
                    Debug.LogErrorFormat("User high score FAILED to be submitted to {0} leaderBoard", submittingScore);
                }
            });
        }
    }

    #endregion
    public void ComboInGame(int TempCombo)
    {
        if (Achievements.Instance != null)
            Achievements.Instance.CheckCloseCombo(TempCombo);
    }
    /// <summary>
    /// Called during a run, this raises OnHighScoreRecordUpdate while the current score beats an
    /// existing positive record for the active mode; with no record yet (0) nothing fires.
    /// </summary>
    public void HighScoreInGame()
    {
        if (GameManager.Instance.gameMode != GameMode.Classic)
            return;
        switch (GameManager.Instance.classicGameMode)
        {
            case ClassicGameMode.Endless:
                if (GameManager.Instance.IsTowWayGame)
                {
                    if (userScoreData.Twoway.HighScore > 0 && userScoreData.Twoway.HighScore < currentClassicStat.TotalScore
                        )
                    {
                        if (OnHighScoreRecordUpdate != null)
                            OnHighScoreRecordUpdate();
                    }
                }
                else if (userScoreData.OneWay.HighScore > 0 && userScoreData.OneWay.HighScore < currentClassicStat.TotalScore)
                {
                    if (OnHighScoreRecordUpdate != null)
                        OnHighScoreRecordUpdate();
                }
                break;
            case ClassicGameMode.TimeTrial:
                if (userScoreData.TimeTrial.HighScore > 0 && userScoreData.TimeTrial.HighScore < currentClassicStat.TotalScore)
                {
                    if (OnHighScoreRecordUpdate != null)
                        OnHighScoreRecordUpdate();
                }
                break;
            default:
                break;
        }
    }

    private void NotifyAchievementOnHighScore(float highScore)
    {
        if (Achievements.Instance != null)
            Achievements.Instance.OnHighScore(highScore);
    }

    /// <summary>
    /// Snapshots the run into a record: score, the player car's nitro and brake items, the x2Coin
    /// item, whether a save-me was used, the UTC time as Unix seconds and the car name. It looks up
    /// the Player-tagged car and the SaveMeUI menu, so both must exist. Because it is filled field
    /// by field without new, ClassicHighScore is a value type and each call returns a fresh copy.
    /// </summary>
    ClassicHighScore createHighscoreFromStats(safeFloat totalScore, int NumberOfCombo = -1)
    {
        ClassicHighScore newHighScore;
        newHighScore.HighScore = totalScore;
        newHighScore.MoreSpeed = false;
        CarMove playerCar = GameObject.FindGameObjectWithTag("Player").GetComponent<CarMove>();
        newHighScore.FullNitroVolum = playerCar.classicItems.FullNitroVolume;
        newHighScore.x2NitroPower = playerCar.classicItems.x2NitroPower;
        newHighScore.x2NitroVolume = playerCar.classicItems.x2NitroVolume;
        newHighScore.x2BrakeExpire = playerCar.classicItems.x2Brake;
        newHighScore.x2CoinExpire = ClassicItemManager.Instance.Items.x2Coin;
        newHighScore.OneExtraLife = MenuManager.Instance.Menus["SaveMeUI"].GetComponent<SaveMeMenu>().IsSavedAnyone;
        newHighScore.Time = (long)(DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
        newHighScore.CarName = GameManager.Instance.UserFullCarName;

        // A positive NumberOfCombo wins. For example, passing an old record's 5 keeps 5 even if
        // this run reached only 3, while 0 or -1 falls back to the run's combo.
        if (NumberOfCombo > 0)
            newHighScore.MaxComboOverTake = NumberOfCombo;
        else
            newHighScore.MaxComboOverTake = currentClassicStat.OverTakeComboAmount;

        return newHighScore;
    }

    /// <summary>
    /// Compares the run's score with the saved record of the active classic mode and replaces the
    /// record when it is beaten, carrying the old record's best combo forward and raising it if
    /// this run's combo is higher.
    /// </summary>
    public void CalcHighScore()
    {
        if (GameManager.Instance.gameMode != GameMode.Classic)
            return;

        // Captured before the records change, so achievements get the run's score whether or not
        // it set a record.
        float highScore = currentClassicStat.TotalScore;

        switch (GameManager.Instance.classicGameMode)
        {

            case ClassicGameMode.Endless:
                if (GameManager.Instance.IsTowWayGame)
                {
                    if (userScoreData.Twoway.HighScore < currentClassicStat.TotalScore)
                    {
                        // IsHighScored and OnHighScoreRecordEnd only react when an existing
                        // positive record is beaten and a listener is set; a first-ever record
                        // (old value 0) is saved silently and leaves IsHighScored as it was.
                        if (userScoreData.Twoway.HighScore > 0 &&
                            OnHighScoreRecordEnd != null)
                        {
                            IsHighScored = true;
                            OnHighScoreRecordEnd();
                        }
                        userScoreData.Twoway = createHighscoreFromStats(currentClassicStat.TotalScore,userScoreData.Twoway.MaxComboOverTake);
                    }
                    else
                    {
                        IsHighScored = false;
                    }

                    // Runs after any replacement, so a higher combo is stored even when the score
                    // record itself stands.
                    if (userScoreData.Twoway.MaxComboOverTake < currentClassicStat.OverTakeComboAmount)
                        userScoreData.Twoway.MaxComboOverTake = currentClassicStat.OverTakeComboAmount;
                }
                else
                {
                    if (userScoreData.OneWay.HighScore < currentClassicStat.TotalScore)
                    {
                        if (userScoreData.OneWay.HighScore > 0 && OnHighScoreRecordEnd != null)
                        {
                            IsHighScored = true;
                            OnHighScoreRecordEnd();
                        }

                        userScoreData.OneWay = createHighscoreFromStats(currentClassicStat.TotalScore,userScoreData.OneWay.MaxComboOverTake);
                    }
                    else
                    {
                        IsHighScored = false;
                    }

                    if (userScoreData.OneWay.MaxComboOverTake < currentClassicStat.OverTakeComboAmount)
                        userScoreData.OneWay.MaxComboOverTake = currentClassicStat.OverTakeComboAmount;
                }
                break;
            case ClassicGameMode.TimeTrial:
                if (userScoreData.TimeTrial.HighScore < currentClassicStat.TotalScore)
                {
                    if (userScoreData.TimeTrial.HighScore > 0 && OnHighScoreRecordEnd != null)
                    {
                        IsHighScored = true;
                        OnHighScoreRecordEnd();
                    }

                    userScoreData.TimeTrial = createHighscoreFromStats(currentClassicStat.TotalScore, userScoreData.TimeTrial.MaxComboOverTake);
                }
                else
                {
                    IsHighScored = false;
                }

                if (userScoreData.TimeTrial.MaxComboOverTake < currentClassicStat.OverTakeComboAmount)
                    userScoreData.TimeTrial.MaxComboOverTake = currentClassicStat.OverTakeComboAmount;
                break;
            default:
                break;
        }
        // Saves for every classic mode that reaches here, including FreeRide and the modes the
        // switch ignores.
        SaveToFile();
        NotifyAchievementOnHighScore(highScore);
    }
}
