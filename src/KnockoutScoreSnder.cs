using UnityEngine;

/// <summary>
/// Sends the knockout round's score when the round's time is over; the timer then ends the game,
/// which loads the wait for the next round.
/// </summary>
public class KnockoutScoreSnder : MonoBehaviour
{
    public void SendData()
    {
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/submitknockoutscore",
            "username=" + GameManager.Instance.UserName + "&leaguetype=" + GameManager.Instance.KnockoutLeagueType +
            "&score=" + (int)(float)ScoreManager.Instance.currentClassicStat.TotalScore,
            delegate { }, true, true, HttpWebRequestSender.DefaultTimeOut);
    }
}
