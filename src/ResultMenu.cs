/*
 * Start reads the match outcome from GameManager, turns on the root that matches it and subscribes
 * to RematchAgent's two events. The two flags keep the player's own request and the answer to the
 * opponent's request from overlapping: RematchButton does nothing while either flag is set. Each
 * flag is cleared when its event fires or when the message box is answered. An accepted rematch
 * shows SettingUpGameObj, whichever side asked for it; any other outcome shows a localized
 * message.
 */
using UnityEngine;

/// <summary>
/// Online match result (scene NetworkResult): shows won, lost or draw, and runs the rematch
/// exchange with the opponent through RematchAgent. SettingUpGameObj shows while an accepted
/// rematch is being set up.
/// </summary>
public class ResultMenu : MonoBehaviour
{
    public GameObject WonRoot;
    public GameObject LostRoot;
    public GameObject DrawRoot;
    public GameObject SettingUpGameObj;

    [HideInInspector]
    public bool isWatingForOpponentResponce;
    [HideInInspector]
    public bool isAskingForRematch;

    RematchAgent rematchAgent = new RematchAgent();
    EzMessageBox rematchQuestion;

    void Start()
    {
        GameManager.MatchResultType result = GameManager.Instance.RealtimeNetworkState.matchResult.type;
        WonRoot.SetActive(result == GameManager.MatchResultType.Won);
        LostRoot.SetActive(result == GameManager.MatchResultType.Lost);
        DrawRoot.SetActive(result == GameManager.MatchResultType.Draw);
        SettingUpGameObj.SetActive(false);

        rematchAgent.OnResult += OnRematchResult;
        rematchAgent.OnGotRematchReq += OnRematchRequest;
    }

    public void RematchButton()
    {
        // Ignored while a sent request is still waiting for its answer or the opponent's question
        // is still on screen, so only one exchange runs at a time.
        if (isWatingForOpponentResponce || isAskingForRematch)
            return;
        isWatingForOpponentResponce = true;
        rematchAgent.SendRematchReq();
    }

    public void MainMenuButton()
    {
        LevelChange.LoadLevelAsync("MainMenu", true, false);
    }

    void OnRematchResult(RematchAgent.Result result)
    {
        isWatingForOpponentResponce = false;
        if (result == RematchAgent.Result.Accepted)
        {
            SettingUpGameObj.SetActive(true);
        }
        else
        {
            // Every result other than Accepted and Left shows REMATCH_REJECTED.
            EzMessageBox.Show(Localization.Get(result == RematchAgent.Result.Left ? "OPPONENT_LEFT" : "REMATCH_REJECTED"));
        }
    }

    /// <summary>
    /// The opponent asks for a rematch: the player answers yes or no.
    /// </summary>
    void OnRematchRequest()
    {
        // Set before the box opens so RematchButton stays blocked until the player answers.
        isAskingForRematch = true;
        rematchQuestion = EzMessageBox.Show(Localization.Get("REMATCH_REQUEST"), Localization.Get("REMATCH"), EzMessageBox.ButtonsModes.YesNo);
        rematchQuestion.OnResult = (EzMessageBox.buttons button) =>
        {
            isAskingForRematch = false;
            if (button == EzMessageBox.buttons.yesButton)
            {
                rematchAgent.AcceptReq();
                SettingUpGameObj.SetActive(true);
            }
            else
            {
                rematchAgent.RejectReq();
            }
        };
    }
}
