/*
 * Fills one row of a friendly-match room list with the room's settings and the opponent's profile,
 * and joins that room when its button is pressed. Init stores the room name, award, day, map,
 * two-way flag and traffic density in fields and shows them through labels and toggles.
 * OnJoinButton later copies those same fields into GameManager, then JoinRoom asks the matchmaker
 * to join. The OpponentMenu passed to Init is hidden once the join succeeds.
 */
using UnityEngine;
using System.Linq;
using System;
using Newtonsoft.Json.Linq;

public class NetworkMatchUIScript : MonoBehaviour
{
    public string roomName { get; private set; }
    public UILabel NickNameLabel;
    public UILabel memberTypeLabel;
    public UILabel carnameLabel;
    public UILabel trophyLabel;
    public UITexture OpponentAvatar;
    public ToggleableString[] toggles;

    private safeInt time;
    private safeInt award;
    private string day;
    private int trafficDensity = 10;
    private string map;
    private string twoway;
    OpponentMenu opponentMenu;

    public void Init(string roomname, safeInt award, string day, string map, string twoway, string OpponentNickName, 
        int OpponentAvatarId, long id, int trafficDensity, string memberType, string carName, int trophy, OpponentMenu opponentMenu)
    {
        roomName = roomname;
        this.day = day;
        this.map = map;
        this.twoway = twoway;
        this.award = award;
        this.trafficDensity = trafficDensity;
        this.opponentMenu = opponentMenu;

        memberTypeLabel.text = memberType;
        carnameLabel.text = carName;
        trophyLabel.text = trophy.ToString();

        // Each First call throws if toggles holds no entry of that type, so the inspector array
        // must contain a DayNight, Location, TwoWay and TrafficDensity toggle.
        toggles.First(p => p.type == ToggleableString.Type.DayNight).SetValue(day);
        toggles.First(p => p.type == ToggleableString.Type.Location).SetValue(map);
        toggles.First(p => p.type == ToggleableString.Type.TwoWay).SetValue(twoway);
        toggles.First(p => p.type == ToggleableString.Type.TrafficDensity).SetValue(trafficDensity.ToString());

        OpponentAvatar.mainTexture = AvatarDB.Instance.GetAvatar(OpponentAvatarId);
        NickNameLabel.text = OpponentNickName;
    }


    public void OnJoinButton()
    {
        // With no gas left, the gas pop-up opens and nothing is stored or joined.
        if (UserResource.Instance.GetGasCount() <= 0)
        {
            GasPopUp.CreateAndShow();
            return;
        }

        GameManager.Instance.RealtimeNetworkState.CoinAward = award;
        GameManager.Instance.RealtimeNetworkState.MapName = map;
        // bool.Parse accepts only "true" or "false", in any letter case, and throws on anything
        // else, so twoway must be stored in that form.
        GameManager.Instance.IsTowWayGame = bool.Parse(twoway);
        GameManager.Instance.TrafficDensity = trafficDensity;
        GameManager.Instance.DayState = day;
        GameManager.Instance.RealtimeNetworkState.XpGain = 0;

        JoinRoom(roomName);
    }

    void JoinRoom(string name)
    {
        MatchmakingMenuManager.Instance.ShowLoading();
        
        ShadowRacerMatchMaker.Instance.JoinRoom(name, (success, code) =>
        {
            // Loading is hidden for both outcomes; on failure the code is ignored, nothing else
            // changes and the list stays open.
            MatchmakingMenuManager.Instance.HideLoading();
            if (success)
            {
                opponentMenu.Show(false);
                if (AnalyticsIntegration.Instance != null)
                {
                    AnalyticsIntegration.Instance.LogCustomEvent("JoinedFriendlyMatch", null);
                }
            }
        });
    }
}
