/*
 * Keeps the player's tournament progress in a persisted TournamentData record and computes the
 * prizes it has earned. Most getters and setters first call ReadData, which reloads the record
 * from storage only when isDataNew is false. Each change ends in WriteData, which saves the record
 * and clears that flag so the next read reloads it. OnEnable loads the record, fills the three
 * prize objects through SetPrizes, and then turns an interrupted match into a loss.
 * UpdateSpecialTournament and UpdateRealRewardTournament pay out and clear the record once its
 * tournament is no longer running.
 */
using System;
using UnityEngine;
using System.Linq;
using DataProvider;
using System.Collections.Generic;
using ZenvoTor;
using Object = UnityEngine.Object;

public class TournamentLogic : MonoBehaviour, IEzSaver
{
    /// <summary>
    /// This is the loss limit: a run ends once losesCount reaches it, and a loaded record with more
    /// losses is discarded.
    /// </summary>
    public safeInt MaxLoses = 3;

    public ClassTournamentData[] classTournamentData;
    public SpecialTournamentData[] specialTournamentData;
    /// <summary>
    /// Static, so all instances share it. It may be null, in which case UpdateRealRewardTournament
    /// does nothing.
    /// </summary>
    public static RewardTournamentData rewardTournamentData;

    /// <summary>
    /// currPrize is what the current wins have earned, nextprize is what the next win adds, and
    /// previousPrize is the total before the latest win. SetPrizes fills all three.
    /// </summary>
    public TournamentPrizes currPrize{ get; private set; }
    public TournamentPrizes nextprize { get; private set; }
    public TournamentPrizes previousPrize { get; private set; }

    private TournamentData tournamentData;
    /// <summary>
    /// True while tournamentData matches storage; false forces ReadData to reload the file.
    /// </summary>
    private bool isDataNew;
    public float volume=1;
    public GameObject garageBackButton;
    public Color HelpColor;
    public AudioClip notEnoughMoneySound;
    /// <summary>
    /// The prize objects must exist before SetPrizes writes into them. isDataNew is cleared so that
    /// ReadData loads the stored record rather than keeping the blank one made here.
    /// </summary>
    void OnEnable()
    {
        isDataNew = false;
        currPrize = new TournamentPrizes();
        nextprize = new TournamentPrizes();
        previousPrize = new TournamentPrizes();
        tournamentData = new TournamentData();
        ReadData();
        SetPrizes();
        CheckUnfinishedGame();
    }

    /// <summary>
    /// Moves the date to the Thursday of its Monday-based week, counting Sunday (reported as 0) as
    /// day 7. It then asks for that Thursday's week number under the first-four-day rule. For
    /// example, a Sunday moves back 3 days and a Monday moves forward 3.
    /// </summary>
    static int WeekOfYearISO8601(DateTime date)
    {
        var day = (int)System.Globalization.CultureInfo.CurrentCulture.Calendar.GetDayOfWeek(date);
        return System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date.AddDays(4 - (day == 0 ? 7 : day)), System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
    }

    /// <summary>
    /// Asks a server for the current time, so the schedule uses that time rather than the device
    /// clock. On the region's two open days it activates two special tournaments; on other days it
    /// pays out and clears any special tournament still in progress. OnComplete runs in every case,
    /// including a failed request.
    /// </summary>
    public void UpdateSpecialTournament(Action OnComplete)
    {
        TimeRequest timeRequest = new TimeRequest((statusCode, p_serverTime) =>
        { 
            if (statusCode == System.Net.HttpStatusCode.OK)
            {
                DateTime serverTime = p_serverTime.time;
              
                if ((CarsDataCollection.Region == Region.Iran && (serverTime.DayOfWeek == DayOfWeek.Thursday || serverTime.DayOfWeek == DayOfWeek.Friday))
                     || (CarsDataCollection.Region == Region.International && (serverTime.DayOfWeek == DayOfWeek.Saturday || serverTime.DayOfWeek == DayOfWeek.Sunday)))
                {
                    // Seeding with the week number makes every call within the same week pick the
                    // same pair. The previous random state is restored afterwards so other users
                    // of UnityEngine.Random continue their own sequence.
                    var weekOfYear = WeekOfYearISO8601(serverTime);
                    var oldRandomState = UnityEngine.Random.state;
                    UnityEngine.Random.InitState(weekOfYear);
                    var random1 = UnityEngine.Random.Range(0, specialTournamentData.Length);
                    int random2;
                    // Redraws until the second index differs from the first, so
                    // specialTournamentData needs at least two entries for this loop to end.
                    do { random2 = UnityEngine.Random.Range(0, specialTournamentData.Length); } while (random1 == random2);
                    UnityEngine.Random.state = oldRandomState;
                    // Deactivates every entry first so only the two picked tournaments remain
                    // active.
                    foreach(SpecialTournamentData data in specialTournamentData)
                    {
                        data.Acive = false;
                    }
                    specialTournamentData[random1].Acive = true;
                    specialTournamentData[random2].Acive = true;
                }
                else
                {
                    // Outside the open days, a special tournament in progress is settled.
                    // SetPrizes refreshes currPrize from the current wins, that total is paid, and
                    // a blank record replaces the old one.
                    if (GetMode() == TournamentMode.Special && !string.IsNullOrEmpty(tournamentData.tournamentId))
                    {
                        SetPrizes();
                        ItemMaster.GiveCoin(currPrize.coinCountPrize);
                        ItemMaster.GiveGem(currPrize.gemCountPrize);
                        tournamentData = new TournamentData();
                        WriteData();
                    }
                }
            }

            OnComplete();

        });
        timeRequest.Fire();

    }

    /// <summary>
    /// Settles a reward tournament once its data exists and has left the started state. It pays the
    /// earned coins and gems, records wins, losses, multiplier and score in the reward history,
    /// logs an analytics event and saves a blank record. It does nothing while the tournament is
    /// running or when the player is not in a reward tournament.
    /// </summary>
    public void UpdateRealRewardTournament()
    {
        if (rewardTournamentData == null
            || rewardTournamentData.aciveState == RewardTournamentData.State.started)
            return;
        if(GetMode() == TournamentMode.RewardTournament && !string.IsNullOrEmpty(tournamentData.tournamentId))
        {
            SetPrizes();
            ItemMaster.GiveCoin(currPrize.coinCountPrize);
            ItemMaster.GiveGem(currPrize.gemCountPrize);
            var score = currPrize.rewardScore;
            var rewardHistory = new ReawardTournamentHistory.TournamentDetail
            {
                losse = GetLosesCount(),
                wins = GetWinsCount(),
                multiplayer = GetMultiplayer(),
                score = score
            };
            RealRewardScoreSender.AddRecord(ReawardTournamentHistory.itemType.tournament, rewardHistory);


            AnalyticsIntegration.Instance.LogCustomEvent("TournamentEnd", new Dictionary<string, object>()
            {
                {"Name", tournamentData.tournamentId},
                {"Lose", tournamentData.losesCount},
                {"Win", tournamentData.winsCount}

            });

            tournamentData = new TournamentData();
            
            WriteData();
        }
    }

    /// <summary>
    /// A match left with isGameUnfinished set counts as a loss. The flag is cleared in the same
    /// write so the loss is added once.
    /// </summary>
    public void CheckUnfinishedGame()
    {
        ReadData();
        if (tournamentData.isGameUnfinished)
        {
            tournamentData.losesCount++;
            tournamentData.isGameUnfinished = false;
            WriteData();
        }   
    }

    public bool IsTournamentFinished()
    {
        // Max wins equals the number of prize steps. With 5 prizes, the run ends at 5 wins or at
        // MaxLoses losses, whichever comes first.
        bool isTournamentFinished = GetWinsCount() >= GetMaxWins() || GetLosesCount() >= MaxLoses;
        return isTournamentFinished;
    }

    /// <summary>
    /// Snapshots the win count so IsWinsCountChanged reports false until another win is saved.
    /// </summary>
    public void SetLastWinsToCurrent()
    {
        ReadData();
        tournamentData.lastWinsCount = tournamentData.winsCount;
        WriteData();
    }

    public void SetLastLosesToCurrent()
    {
        ReadData();
        tournamentData.lastLosesCount = tournamentData.losesCount;
        WriteData();
    }

    /// <summary>
    /// Each prize step allows one win. First throws when tournamentId matches no card, and any
    /// other mode throws.
    /// </summary>
    public int GetMaxWins()
    {
        if (tournamentData.mode == TournamentMode.Special)
            return specialTournamentData.First(q => q.CardTournamentKey == tournamentData.tournamentId).prizes.Length;
        else if (tournamentData.mode == TournamentMode.Free)
            return classTournamentData.First(q => q.CardTournamentKey == tournamentData.tournamentId).prizes.Length;
        else if (tournamentData.mode == TournamentMode.RewardTournament)
            return rewardTournamentData.prizes.Length;
        else
            throw new Exception("tournamentData.mode is not supported");
    }

    /// <summary>
    /// Clears the id and all counters and sets mode to Special; prizeMultiplier, isRewardIncreased
    /// and the car list keep their values. It writes the in-memory record without reading it first.
    /// </summary>
    public void ResetTournamentData()
    {
        tournamentData.isFirstEntrance = true;
        tournamentData.tournamentId = null;
        tournamentData.mode = TournamentMode.Special;
        tournamentData.isMatchVsAI = false;
        tournamentData.winsCount = tournamentData.losesCount = tournamentData.lastWinsCount = tournamentData.lastLosesCount = tournamentData.winVsAICount = 0;
        WriteData();
    }

    public bool IsWinsCountChanged()
    {
        // Compares against the snapshot taken by SetLastWinsToCurrent.
        ReadData();
        return tournamentData.winsCount != tournamentData.lastWinsCount;
    }

    public bool IsLosesCountChanged()
    {
        ReadData();
        return tournamentData.losesCount != tournamentData.lastLosesCount;
    }

    public bool GetIsFirstEnterance()
    {
        ReadData();
        return tournamentData.isFirstEntrance;
    }

    public string GetTournamentDataId()
    {
        ReadData();
        return tournamentData.tournamentId;
    }

    public TournamentMode GetMode()
    {
        ReadData();
        return tournamentData.mode;
    }

    public int GetLastLosesCount()
    {
        ReadData();
        return tournamentData.lastLosesCount;
    }

    public int GetLastWinsCount()
    {
        ReadData();
        return tournamentData.lastWinsCount;
    }

    public int GetLosesCount()
    {
        ReadData();
        return tournamentData.losesCount;
    }

    public int GetWinsCount()
    {
        ReadData();
        return tournamentData.winsCount;
    }

    public float GetMultiplayer()
    {
        ReadData();
        return tournamentData.prizeMultiplier;
    }
    public bool GetIsRewardIncreased()
    {
        ReadData();
        return tournamentData.isRewardIncreased;
    }

    public UserCarData GetTournamentUserCar(string carId)
    {
        ReadData();
        return tournamentData.GetTournamentUserCar(carId);
    }

    /// <summary>
    /// Replaces the whole record and saves it; the next read reloads it from storage.
    /// </summary>
    public void SetTournamentData(TournamentData p_tournamentData)
    {
        tournamentData = p_tournamentData;
        WriteData();
    }

    public void SetTournamentData(bool p_isFirstTime)
    {
        ReadData();
        tournamentData.isFirstEntrance = p_isFirstTime;
        WriteData();
    }

    /// <summary>
    /// Adds a prepared copy of the car's default data to the tournament and saves the record so the
    /// car persists.
    /// </summary>
    public UserCarData AddTournamentUserCar(CarData sampleData)
    {
        ReadData();
        var data = tournamentData.AddTournamentUserCar(sampleData);
        WriteData();
        return data;
    }

    /// <summary>
    /// Only the id, mode and multiplier change; the counters and cars keep their values.
    /// </summary>
    public void ChooseTournament(string id,TournamentMode mode,float prizeMultiplier)
    {
        ReadData();
        tournamentData.tournamentId = id;
        tournamentData.mode = mode;
        tournamentData.prizeMultiplier = prizeMultiplier;
        WriteData();
    }

    public void SetTournamentData(bool isFirsEntrance,string id, TournamentMode mode, float prizeMultiplier)
    {
        ReadData();
        tournamentData.isFirstEntrance = isFirsEntrance;
        tournamentData.tournamentId = id;
        tournamentData.mode = mode;
        tournamentData.prizeMultiplier = prizeMultiplier;WriteData();
    }

    /// <summary>
    /// Fills the three prize objects for the current win count and leaves them unchanged when no
    /// tournament is chosen. nextprize is the single step the next win would add, or zero once
    /// every step is won.
    /// </summary>
    public void SetPrizes()
    {
        var data = GetCurrentData();
        if (data == null) return;

        int winsCount = GetWinsCount();
        int coinPrize;
        int gemPrize;
        int rewardScore;
        CalculatePrizes(data, winsCount, out coinPrize, out gemPrize, out rewardScore);
        currPrize.coinCountPrize = coinPrize;
        currPrize.gemCountPrize = gemPrize;
        currPrize.rewardScore = rewardScore;
        if (winsCount < data.prizes.Length)
            nextprize.Set(data.prizes[winsCount]);
        else
            nextprize.Set(new TournamentPrizes{coinCountPrize = 0,gemCountPrize = 0,rewardScore = 0});
        // With isRewardIncreased set, previousPrize holds the total before the latest win;
        // otherwise it mirrors currPrize.
        if (GetIsRewardIncreased())
        {
            // The total before the most recent win covers steps 0 through winsCount - 2; e.g. 3
            // wins give the scaled sum of prizes[0] and prizes[1].
            if (winsCount > 1)
            {
                int prevCoin, prevGem, prevScore;
                CalculatePrizes(data, winsCount - 1, out prevCoin, out prevGem, out prevScore);
                previousPrize.Set(new TournamentPrizes { coinCountPrize = prevCoin, gemCountPrize = prevGem, rewardScore = prevScore });
            }
            else
                previousPrize.Set(new TournamentPrizes{coinCountPrize = 0,gemCountPrize = 0,rewardScore = 0});
        }
        else
        {
            previousPrize.Set(new TournamentPrizes { coinCountPrize = coinPrize, gemCountPrize = gemPrize, rewardScore = rewardScore });
        }
    }

    /// <summary>
    /// Sums the prize steps up to index winsCount - 1, scales the sum by the stored multiplier and
    /// truncates toward zero. For example, 2 wins with step coins of 100 and 200 and a multiplier
    /// of 1.5 give (int)(300 * 1.5) = 450. Zero wins earn nothing.
    /// </summary>
    private void CalculatePrizes(TournamentCardData data, int winsCount, out int coinPrize, out int gemPrize, out int rewardScore)
    {
        if (winsCount > 0)
        {
            coinPrize = (int) (data.GetSumCoin(winsCount - 1) * tournamentData.prizeMultiplier);
            gemPrize = (int)(data.GetSumGem(winsCount - 1) * tournamentData.prizeMultiplier);
            rewardScore = (int)(data.GetSumRewardScore(winsCount - 1) * tournamentData.prizeMultiplier);
        }
        else
        {
            coinPrize = 0;
            gemPrize = 0;
            rewardScore = 0;
        }
    }

    /// <summary>
    /// Finds the card data for the stored id according to mode. It returns null when no tournament
    /// is chosen, and SetPrizes then returns without changes.
    /// </summary>
    private TournamentCardData GetCurrentData()
    {
        string id = GetTournamentDataId();
        if (id == null)
            return null;
        if (GetMode() == TournamentMode.Special)
            return specialTournamentData.First(q => q.CardTournamentKey == GetTournamentDataId());
        if (GetMode() == TournamentMode.Free)
            return classTournamentData.First(q => q.CardTournamentKey == GetTournamentDataId());
        if (GetMode() == TournamentMode.RewardTournament)
            return rewardTournamentData;
        throw new Exception("TournamentMode is not supported");
    }

    /// <summary>
    /// Tells the main menu which panel to open, based on the current game mode.
    /// </summary>
    public void LoadMainMenu()
    {
        var param = new Dictionary<string, object>();
        if(GameManager.Instance.gameMode == GameMode.Classic)
            param.Add("MenuToOpen", "Single");
        else
            param.Add("MenuToOpen", "Tournament");

        LevelChange.LoadLevelAsync("MainMenu", param);
    }

    public void LoadMainMenuOnTournament()
    {
        var param = new Dictionary<string, object>();
        param.Add("MenuToOpen", "Tournament");
        LevelChange.LoadLevelAsync("MainMenu", param);
    }

    /// <summary>
    /// Saves under the tournamentData key and clears isDataNew so the next getter reloads what was
    /// written.
    /// </summary>
    private void WriteData()
    {
        this.WriteToFile(tournamentData, "tournamentData", false);
        isDataNew = false;
    }

    /// <summary>
    /// A record without an id means no tournament and is replaced with defaults; a record with an
    /// id is checked by validateTournamentData.
    /// </summary>
    private void ReadData()
    {
        if (isDataNew)
            return;

        tournamentData = this.ReadFromFile<TournamentData>("tournamentData");
        if (string.IsNullOrEmpty(tournamentData.tournamentId))
        {
            tournamentData = new TournamentData();
        }
        else
        {
            validateTournamentData();
        }
        isDataNew = true;
    }

    /// <summary>
    /// Rederives mode from whichever card array contains the id, so the arrays override the stored
    /// mode; reward tournament ids keep their stored mode. The record is dropped when wins exceed
    /// the prize count or losses exceed MaxLoses. Equal values are kept, since they mark a finished
    /// run.
    /// </summary>
    private void validateTournamentData()
    {
        if (specialTournamentData.Any(q => q.CardTournamentKey == tournamentData.tournamentId))
            tournamentData.mode = TournamentMode.Special;
        else if (classTournamentData.Any(q => q.CardTournamentKey == tournamentData.tournamentId))
            tournamentData.mode = TournamentMode.Free;

        if (tournamentData.mode == TournamentMode.Free && tournamentData.winsCount > classTournamentData.First(q => q.CardTournamentKey == tournamentData.tournamentId).prizes.Length
            || tournamentData.mode == TournamentMode.Special && tournamentData.winsCount > specialTournamentData.First(q => q.CardTournamentKey == tournamentData.tournamentId).prizes.Length
            || tournamentData.losesCount > MaxLoses)
        {
            tournamentData = new TournamentData();
        }

    }
}
