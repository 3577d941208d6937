using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VersionCheck : MonoBehaviour, IEzSaver
{

#if APPSTORE
    public static readonly string marketName = "appstore";
#elif CAFEBAZAAR
	public static readonly string marketName = "cafebazaar";
#else
    public static readonly string marketName = "vas";
#endif

    public static int BundleVersion = 52;

    [Serializable]
    public struct VersionDetail
    {
        public string min;
        public string latest;
        public string updatelink;
        public int minNetwork;
        public int MaxNetwork;
        public long time;
    }

    public static bool isValidVersion;

    string ServerDataFileName = "ServerVersionData";
    Dictionary<string, VersionDetail> ServerData;
    public float TimeOut = 5;
    bool isTimedOut;
    static Version version;
    public static Version Version
    {
        get
        {
            if (version == null)
            {
                version = new Version(Application.version);
            }
            return version;
        }
    }
    public static VersionDetail? versionDetail { get; private set; }

    void Start()
    {
        isTimedOut = false;
        StartCoroutine(Timer());

        SplashController.LockLevel++;
        versionDetail = null;
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/version", " ", validate, true, false, HttpWebRequestSender.DefaultTimeOut);

        if (!Application.genuine)
        {
            Application.Quit();
        }
    }

    void validate(HttpPostResponseData Data)
    {
        if (isTimedOut)
            return;

        StopAllCoroutines();

        if (Data.StatusCode == System.Net.HttpStatusCode.OK)
        {
            try
            {
                ServerData = JsonConvert.DeserializeObject<Dictionary<string, VersionDetail>>(Data.Response);
                this.WriteToFile(ServerData, ServerDataFileName);
                Process(ServerData);
            }
            catch (Exception ex)
            {
                Debug.LogError("Could not parse " + Data.Response + " In VersionCheck Message: " + ex.Message);
                SplashController.LockLevel--;
            }
        }
        else
        {
            Dictionary<string, VersionDetail> tmp = null;
            if (FileHelper.FileExists(ServerDataFileName))
            {
                tmp = this.ReadFromFile<Dictionary<string, VersionDetail>>(ServerDataFileName);
            }
            if (tmp == null)
            {
                EzMessageBox mb = EzMessageBox.Show(Localization.Get("NOINTERNETACCESS"));
                mb.OnResult = (r) => { SplashController.LockLevel--; Start(); };
                mb.GetComponentInChildren<UILabel>().text = Localization.Get("RETRY");
            }
            else
            {
                ServerData = tmp;
                Process(tmp);
            }
        }
    }

    void Process(Dictionary<string, VersionDetail> ServerData)
    {

        versionDetail = ServerData[marketName];


        DailyAwards._timeStamp = ServerData[marketName].time;

        DailyAwards.GotFromServer = true;
        if (new Version(ServerData[marketName].min) > Version)
        {
            EzMessageBox mb = EzMessageBox.Show(Localization.Get("FORCE_UPDATE_DESC"), Localization.Get("NEWVERSION"), EzMessageBox.ButtonsModes.OkOnly);
            mb.OnResult = (button) =>
            {
                GoForUpdate();
            };
        }
        else if (new Version(ServerData[marketName].latest) > Version)
        {
            isValidVersion = true;
            var mb = EzMessageBox.Show(Localization.Get("NEWVERSIONDESCRIPTION"), Localization.Get("NEWVERSION"));
            mb.OnResult = (button) =>
            {
                switch (button)
                {
                    case EzMessageBox.buttons.okButton:
                        {
                            GoForUpdate();
                            break;
                        }
                    default:
                        SplashController.LockLevel--;
                        break;

                }
            };
        }
        else if (new Version(ServerData[marketName].latest) <= Version)
        {
            isValidVersion = true;
            SplashController.LockLevel--;
        }
    }


    public void GoForUpdate()
    {

        Application.OpenURL(ServerData[marketName].updatelink);
        Application.Quit();
    }

    IEnumerator Timer()
    {
        yield return new WaitForSeconds(TimeOut);
        isTimedOut = true;
        isValidVersion = false;
        SplashController.LockLevel--;
    }

}
