using System;
using System.IO;
using com.calranix.vas3gapi;
using Scripts.Vas3G;
using Scripts.Vas3G.Entity;
using UnityEngine;
using Xunit;

public class SignInTests
{
    // The object a menu would be: the calls' coroutines run on it.
    class Caller : MonoBehaviour { }

    static void Start()
    {
        GameRun.NewPlayer();
        Vas3gAPIServices.Reset();
    }

    [Fact]
    public void UnsubscribingADeviceThatIsNotSubscribedReachesTheErrorCallback()
    {
        Start();
        Vas3gApi.Init("app-id"); // as the login object does at launch, before any call
        var caller = new GameObject("Settings").AddComponent<Caller>();
        Vas3gService answer = null;
        bool succeeded = false;

        Vas3gApi.UnSubscribe(caller, "device-1", "09121234567", "key", (authenticated, service) => succeeded = true, service => answer = service);

        Assert.True(EngineLoop.RunUntil(() => answer != null, 10));
        Assert.False(succeeded);
        Assert.False(answer.Success);
        Assert.Equal(Vas3gAPIServices.NOT_SUBSCRIBED, answer.Code);
        Assert.Null(answer.Error);
        Assert.Empty(EngineLoop.Errors);
    }

    // The login object of the first scene with its hidden panels, enabled once its fields are set, as the scene loads it.
    static ChooseLoginMethod Scene(out VASLoginPage page, out MenuControlBase mainPanel)
    {
        var pageObject = new GameObject("VASLoginPage");
        pageObject.SetActive(false);
        page = pageObject.AddComponent<VASLoginPage>();
        page.PhoneNumber = new GameObject("PhoneNumber").AddComponent<UIInput>();
        page.CodeInput = new GameObject("CodeInput").AddComponent<UIInput>();
        page.PopUpText = new GameObject("PopUpText").AddComponent<UILabel>();
        page.PhonePanle = new GameObject("PhonePanel");
        page.CodePanel = new GameObject("CodePanel");
        page.CodePanel.SetActive(false);
        foreach (var child in new[] { page.PhoneNumber.transform, page.CodeInput.transform, page.PopUpText.transform, page.PhonePanle.transform, page.CodePanel.transform })
            child.parent = pageObject.transform;

        var mainObject = new GameObject("MainMenu");
        mainObject.SetActive(false);
        mainPanel = mainObject.AddComponent<MenuControlBase>();

        var loginObject = new GameObject("Login");
        loginObject.SetActive(false);
        var login = loginObject.AddComponent<ChooseLoginMethod>();
        login.vASLoginPage = page;
        login.mainPanel = mainPanel;
        login.Requests = new GameObject("Requests");
        login.Requests.SetActive(false);
        loginObject.SetActive(true);
        return login;
    }

    [Fact]
    public void AnUnknownDeviceGetsThePhonePageAndAShortNumberGetsNoCode()
    {
        Start();
        Scene(out var page, out var mainPanel);

        Assert.True(EngineLoop.RunUntil(() => page.gameObject.activeSelf, 600));
        Assert.False(mainPanel.gameObject.activeSelf);

        page.PhoneNumber.value = "0912";
        page.GetOtpcode();

        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<EzMessageBox>() != null, 20));
        Assert.True(page.PhonePanle.activeSelf);
        Assert.False(page.CodePanel.activeSelf);
    }

    [Fact]
    public void ASubscriberSignsInWithTheCodeAndGetsTheMainMenu()
    {
        Start();
        Vas3gAPIServices.AddSubscriber("09121234567", "4821");
        var login = Scene(out var page, out var mainPanel);
        Assert.True(EngineLoop.RunUntil(() => page.gameObject.activeSelf, 600));

        page.PhoneNumber.value = "09121234567";
        page.GetOtpcode();
        Assert.True(EngineLoop.RunUntil(() => page.CodePanel.activeSelf, 20));
        Assert.False(page.PhonePanle.activeSelf);

        page.CodeInput.value = "4821";
        page.OnLoginButton();
        Assert.True(EngineLoop.RunUntil(() => !page.gameObject.activeSelf, 100));

        login.VasAuthenticate();
        Assert.True(EngineLoop.RunUntil(() => mainPanel.gameObject.activeSelf, 100));
        Assert.Equal("09121234567", PlayerPrefs.GetString("phoneNumber"));
    }
}
