using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;
using Scripts.Vas3G.Entity.Enums.vas3gServicesEnum;
using Scripts.Vas3G.Enums;
using UnityEngine;

public class NewSettingMenu : MenuControlBase
{
    private const string SERVICE_ID = "YOUR_SERVICE_ID";

    public MenuControlBase EditProfile;
    public MenuControlBase CreditsPanel;
    public UISlider soundSlider;
    public UISlider musicSlider;
    public UIWidget soundMuteBar;
    public UIWidget musicMuteBar;
    public ToggleGroupController acceleratorToggle;
    public ToggleGroupController qualityToggle;
    public ToggleGroupController steeringToggle;
    public ToggleGroupController VibratorToggle;
    public GameObject loadingPanel;
    public UIGrid BottomButtonsGrid;
    public UIWidget BottomButtonsGridContainer;
    public GameObject ShareButton;
    public UILabel aboutUsLable;

    private List<AudioVolumeControllerBase> soundSources = new List<AudioVolumeControllerBase>();
    private bool SignOutVas;
    private int vasSignOutCode;
    private Result messageResult;
    private bool hasResult;
    private bool changingVolume;

    private GameObject loading;

    #region Monobehaviour functions
    void Awake()
    {
        acceleratorToggle.Init(Enum.GetNames(typeof(AccelerationType)));
        qualityToggle.Init(Enum.GetNames(typeof(QualityType)));
        VibratorToggle.Init(new string[] { "ON", "OFF" });
        UpdateTogglesLists();

        StartCoroutine(RemoveShareButtonRoutine());
    }
    void OnEnable()
    {
        UpdateUIFromUserSettings();

        soundSources.Clear();
        soundSources.AddRange(FindObjectsOfType<AudioVolumeControllerBase>());

        Vas3gApi.GetMessage(this, VASLoginPage.GetIMEI(), "about", string.Empty, MessageCallBack, ErrorCallback);
        BottomButtonsGrid.repositionNow = true;
    }

    private void ErrorCallback<T>(T res)
    {
        if (res == null)
            return;

        var result = res as Result;
        Debug.Log("Error Message : " + result.Message + " Errror Code :" + result.Code);
    }

    private void MessageCallBack(Result result)
    {
        hasResult = true;
        messageResult = result;
        aboutUsLable.text = messageResult.Message;
    }

    IEnumerator RemoveShareButtonRoutine()
    {
        Destroy(ShareButton);
        yield return null;
        BottomButtonsGrid.cellWidth = BottomButtonsGridContainer.width / 3f;
        BottomButtonsGrid.repositionNow = true;
    }

    public void VasLogOut() {
        EzMessageBox.Show("خروج از حساب باعث پاک شدن تمام اطلاعات شما می شود.\n آیا می خواهید خارج شوید؟", "",
               EzMessageBox.ButtonsModes.YesNo).OnResult = button =>
               {
                   if (button == EzMessageBox.buttons.yesButton)
                   {
                       loading = Instantiate(Resources.Load("Prefabs/ConnectingUI")) as GameObject;
                       Debug.Log("VASLOGIN SignOutAsync " + VASLoginPage.GetIMEI() + " " + PlayerPrefs.GetString("phoneNumber") + " " + SERVICE_ID);
                    Vas3gApi.UnSubscribe(this, VASLoginPage.GetIMEI(), PlayerPrefs.GetString("phoneNumber"), SERVICE_ID, CallUnSubscribeAction, signoutErrorCallback);
                   }
               };

    }

    void signoutErrorCallback(Vas3gService vas3gService)
    {
        loading.SetActive(false);
        EzMessageBox.Show(" لغو عضویت انجام نشد ", "",
               EzMessageBox.ButtonsModes.OkOnly).OnResult = button =>
               {
                   if (button == EzMessageBox.buttons.yesButton)
                   {
                       loading = Instantiate(Resources.Load("Prefabs/ConnectingUI")) as GameObject;
                       Debug.Log("VASLOGIN SignOutAsync " + VASLoginPage.GetIMEI() + " " + PlayerPrefs.GetString("phoneNumber") + " " + SERVICE_ID);
                   }
               };
    }

    private void CallUnSubscribeAction(bool isAuthenticated, Scripts.Vas3G.Entity.Vas3gService vas3gService)
    {
        SignOutVas = true;
        Debug.Log("VASLOGIN CallSignOutAction vas3gService.IsSuccess() " + vas3gService.Success + " GetCode():" + vas3gService.Code);
        vasSignOutCode = vas3gService.Code;

        if (vasSignOutCode == 0)
        {
            FileHelper.ClearData();
            DataBasedSingleton.UpdateSingletons();
            MonoBehaviourSingleton.UpdateSingletons();
            ApplicationHelper.RestartApp();
        }
        else
        {
            loading.SetActive(false);
            EzMessageBox.Show(" لغو عضویت انجام نشد ", "",
               EzMessageBox.ButtonsModes.OkOnly).OnResult = button =>
               {
                   if (button == EzMessageBox.buttons.yesButton)
                   {
                       loading = Instantiate(Resources.Load("Prefabs/ConnectingUI")) as GameObject;
                       Debug.Log("VASLOGIN SignOutAsync " + VASLoginPage.GetIMEI() + " " + PlayerPrefs.GetString("phoneNumber") + " " + SERVICE_ID);
                   }
               };
        }
    }

    protected override void OnGetFoucusAnimationEnd()
    {
        if (bag != null && bag.ContainsKey("login"))
            SocialPlatformLogin();
    }

    void OnDisable()
    {
        SaveSettings();
    }
    #endregion

    #region public methods
    /// <summary>
    /// /calls by Edit Button
    /// </summary>
    public void EditProfileButton()
    {
        EditProfile.Show(false);
    }

    public void CreditsButton()
    {
        CreditsPanel.Show(false);
    }

    public void SocialPlatformLogin()
    {
    }

    public void AfterNoaLogin(bool NoaSuccess)
    {

        if (!NoaSuccess)
            return;

        UserManager.Instance.userProfile.googleSignedIn = true;
        UserManager.Instance.SaveToFile(false);
    }

    public void ShareAppButton()
    {
        string bundlId = Application.identifier;

        string links = String.Empty;

        string shareMessageSubject = Localization.Get("SHARE_SUBJECT_TAKHTE_GAAZ");

        string shareMessageContent = Localization.Get("SHARE_CONTENT_TAKHTE_GAAZ");

#if UNITY_ANDROID && !UNITY_EDITOR
        AndroidShare(shareMessageSubject , shareMessageContent + links , shareMessageSubject );
#endif

    }

    public void SoundValueChange()
    {
        if (changingVolume || !soundSlider.Initialized)
            return;

        GameSettings.Instance.data.SoundLevel.Volume = soundSlider.value;
        GameSettings.Instance.data.SoundLevel.Mute = false;

        UpdateSoundUI();
        UpdateAudioSourcesVolume();
    }

    public void MusicValueChange()
    {
        if (changingVolume || !musicSlider.Initialized)
            return;

        GameSettings.Instance.data.MusicLevel.Volume = musicSlider.value;
        GameSettings.Instance.data.MusicLevel.Mute = false;

        UpdateSoundUI();
        UpdateAudioSourcesVolume();
    }

    public void OnSoundClick()
    {
        if (changingVolume)
            return;

        GameSettings.Instance.data.SoundLevel.Mute = !GameSettings.Instance.data.SoundLevel.Mute;

        UpdateAudioSourcesVolume();
        UpdateSoundUI();
    }

    public void OnMusicClick()
    {
        if (changingVolume)
            return;

        GameSettings.Instance.data.MusicLevel.Mute ^= true;

        UpdateAudioSourcesVolume();
        UpdateSoundUI();
    }

    public void AccelerationToggleChange()
    {
        GameSettings.Instance.data.accerationType = (AccelerationType)acceleratorToggle.Index;
        UpdateTogglesLists();
        SaveSettings();
        if (InGameUIController.Instance != null)
            InGameUIController.Instance.SetUpInputElements();
    }

    public void QualityToggleChange()
    {
        StartCoroutine(ChangingSetting());
    }

    public void SteeringToggleChange()
    {
        GameSettings.Instance.data.steeringType = (SteeringType)steeringToggle.Index;
        SaveSettings();
        if (InGameUIController.Instance != null)
            InGameUIController.Instance.SetUpInputElements();
    }

    public void ViberateToggleChange()
    {
        GameSettings.Instance.data.VibrationEnabled = VibratorToggle.Index == 0 ? true : false;
        SaveSettings();
    }

    void UpdateUIFromUserSettings()
    {
        UpdateSoundUI();
        acceleratorToggle.Index = (int)GameSettings.Instance.data.accerationType;
        qualityToggle.Index = (int)GameSettings.Instance.data.qulityType;

        int index = (int)GameSettings.Instance.data.steeringType;
        if (index >= steeringToggle.Values.Length)
            index = (int)SteeringType.Acclerometer;
        steeringToggle.Index = index;

        VibratorToggle.Index = (GameSettings.Instance.data.VibrationEnabled ? 0 : 1);
    }

    void UpdateAudioSourcesVolume()
    {
        for (int i = 0; i < soundSources.Count; i++)
        {
            if (soundSources[i])
            {
                if (soundSources[i].type == AudioSourceType.Sound)
                    soundSources[i].SetVolume(GameSettings.Instance.data.SoundLevel);
                else
                    soundSources[i].SetVolume(GameSettings.Instance.data.MusicLevel);
            }
            else
            {
                soundSources.RemoveAt(i);
                i--;
            }
        }
    }

    void SaveSettings()
    {
        GameSettings.Instance.WriteToFile();
    }

    void UpdateTogglesLists()
    {
        if (GameSettings.Instance.data.accerationType == AccelerationType.Auto)
        {
            steeringToggle.Init(Enum.GetNames(typeof(SteeringType)));
        }
        else
        {
            List<string> steeringTypeKeys = new List<string>(Enum.GetNames(typeof(SteeringType)));
            steeringTypeKeys.Remove(SteeringType.SideButton.ToString());

            bool changeValue = false;
            if (steeringToggle.Index >= steeringTypeKeys.Count)
            {
                steeringToggle.Index = (int)SteeringType.Acclerometer;
                changeValue = true;
            }

            steeringToggle.Init(steeringTypeKeys.ToArray());

            if (changeValue)
                SteeringToggleChange();
        }
    }

    IEnumerator ChangingSetting()
    {
        if (loadingPanel != null)
            loadingPanel.gameObject.SetActive(true);

        yield return null;

        GameSettings.Instance.data.qulityType = (QualityType)qualityToggle.Index;
        GameSettings.Instance.SetSettingsToGame();

        SaveSettings();

        if (loadingPanel != null)
            loadingPanel.gameObject.SetActive(false);
    }

    void UpdateSoundUI()
    {
        changingVolume = true;
        soundSlider.value = GameSettings.Instance.data.SoundLevel;
        musicSlider.value = GameSettings.Instance.data.MusicLevel;

        if (soundMuteBar != null)
            soundMuteBar.enabled = GameSettings.Instance.data.SoundLevel == 0;
        if (musicMuteBar != null)
            musicMuteBar.enabled = GameSettings.Instance.data.MusicLevel == 0;
        SaveSettings();
        changingVolume = false;

    }

    #endregion

    private void AndroidShare(string Subject, string Text, string ChooserTitle)
    {
        AndroidHelper.Instance.ShareText(Subject, ChooserTitle, Text);
    }

    void GoogleLogout()
    {
        var messageBox = EzMessageBox.Show(Localization.Get("GOOGLE_LOGOUT_WARNING"), Localization.Get("WARNING"), Color.yellow, EzMessageBox.ButtonsModes.YesNo, "attention");
        messageBox.OnResult = x =>
        {
            if (x != EzMessageBox.buttons.yesButton)
                return;
        };
    }

    public string[] GetKeys()
    {
        List<string> keys = new List<string>();
        keys.Add("ON");
        keys.Add("OFF");
        keys.AddRange(Enum.GetNames(typeof(SteeringType)).Select(x => x.ToUpper()));
        keys.AddRange(Enum.GetNames(typeof(QualityType)).Select(x => x.ToUpper()));
        keys.AddRange(Enum.GetNames(typeof(AccelerationType)).Select(x => x.ToUpper()));

        return keys.ToArray();
    }
}
