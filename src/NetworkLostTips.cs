/*
 * Counts network losses in which the local car lacks at least one of four classic item upgrades,
 * and stores the count in "NetworkLostTips.data" through the IEzSaver extensions. DoJob runs once,
 * five seconds after Start, and reads the match result as it stands then. NoResult resets the
 * count. A qualifying loss adds one, and on reaching Count it shows a tip box that offers to open
 * the garage's items tab, then resets the count. Other results leave the count untouched.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkLostTips : MonoBehaviour, IEzSaver
{
    public class Data
    {
        public int lostCounts = 0;
    }

    EzMessageBox loseTipBox;

    bool IEzSaver.PlayerPrefsOnly
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Nothing in this class sets loseTipBox back to null, so this stays true once a tip has been
    /// shown.
    /// </summary>
    public bool isOpen
    {
        get
        {
            return loseTipBox != null;
        }
    }

    /// <summary>
    /// Number of qualifying losses needed before the tip appears.
    /// </summary>
    const int Count = 3;

    Data data;
    CarMove myCar;

    void Start()
    {
        LoadData();
        myCar = GameManager.Instance.RealtimeNetworkState.OwnCar.GetComponent<CarMove>();
        Invoke("DoJob", 5.0f);
    }

    /// <summary>
    /// Needs a tip to have been shown first, because loseTipBox is null until then.
    /// </summary>
    public void Close()
    {
        loseTipBox.Close();
    }

    void DoJob()
    {
        if (GameManager.Instance.RealtimeNetworkState.matchResult.type == GameManager.MatchResultType.NoResult)
        {
            data.lostCounts = 0;
            SaveData();
        }
        else if(GameManager.Instance.RealtimeNetworkState.matchResult.type == GameManager.MatchResultType.Lost)
        {
            // Only losses where at least one of the four upgrades is false are counted. A loss
            // with all four owned neither counts nor resets the count.
            if (!myCar.classicItems.FullNitroVolume || !myCar.classicItems.x2Brake || !myCar.classicItems.x2NitroPower || !myCar.classicItems.x2NitroVolume)
            {
                data.lostCounts++;
                // For example, the third qualifying loss brings the count to 3, and the count is
                // saved as 0. The reset happens even if ShowTip returns early because the result
                // menu is busy.
                if (data.lostCounts >= Count)
                {
                    ShowTip();
                    data.lostCounts = 0;
                }
                SaveData();
            }
        }
    }

    void ShowTip()
    {
        var resultMenu = gameObject.GetComponent<ResultMenu>();
        if(resultMenu.isWatingForOpponentResponce || resultMenu.isAskingForRematch || resultMenu.SettingUpGameObj.activeInHierarchy)
        {
            return;
        }
        loseTipBox = EzMessageBox.Show(Localization.Get("NETWORK_LOST_TIP"),Localization.Get("TIP"), EzMessageBox.ButtonsModes.OkCancel);
        // Only the OK button acts: it loads "ClassicGarage" with "OpenTab" set to "ItemsTab".
        // Cancel does nothing.
        loseTipBox.OnResult = (x) =>
        {
            switch (x)
            {
                case EzMessageBox.buttons.okButton:
                    string sceneName = "ClassicGarage";
                    Dictionary<string, object> sceneData = new Dictionary<string, object>();
                    sceneData.Add("OpenTab", "ItemsTab");
                    LevelChange.LoadLevelAsync(sceneName, sceneData, true, false);
                    break;
            }
        };
    }

    void LoadData()
    {
        data = this.ReadFromFile<Data>("NetworkLostTips.data");
    }

    void SaveData()
    {
        this.WriteToFile(data, "NetworkLostTips.data");
    }
}
