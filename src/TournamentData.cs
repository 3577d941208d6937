/*
 * Holds one tournament's progress counters and the cars the player uses in it. Each added car
 * starts from a car's default data, with every supported vinyl marked bought and the colour
 * palette unlocked.
 */
using System.Collections.Generic;
using System.Linq;

public class TournamentData
{
    public string tournamentId;
    public TournamentMode mode;
    public safeFloat prizeMultiplier=1;
    public safeInt losesCount;
    public safeInt winsCount;
    public bool isRewardIncreased;
    public bool isGameUnfinished;
    public bool isFirstEntrance=true;
    public safeInt lastLosesCount;
    public safeInt lastWinsCount;
    public bool isMatchVsAI;
    public safeInt winVsAICount;

    public List<UserCarData> TournamentUserCarDataList=new List<UserCarData>();

    public UserCarData GetTournamentUserCar(string carId)
    {
        // Returns null when no car has this id.
        return TournamentUserCarDataList.FirstOrDefault(x => x.CarID == carId);
    }

    public UserCarData AddTournamentUserCar(CarData sampleData)
    {
        var data = GetDeepCopyUserCarData(sampleData);
        TournamentUserCarDataList.Add(data);
        return data;
    }

    private UserCarData GetDeepCopyUserCarData(CarData sampleData)
    {
        var data = DeepCopyHelper.DeepClone(sampleData.DefaultData);
        data.VinlyIndex = -1;
        var boughtVinlys = string.Empty;
        // Builds a comma-separated list of every supported vinyl index. For example, 3 vinyls give
        // 0,1,2, and none gives an empty string.
        for (var i = 0; i < sampleData.SupportedVinlys.Count; i++)
        {
            if(boughtVinlys == string.Empty)
                boughtVinlys = i.ToString();
            else
                boughtVinlys = boughtVinlys + "," + i.ToString();
        }
        data.BoughtVinlys = boughtVinlys;
        data.ColorPalleteBought = true;
        return data;
    }
}
