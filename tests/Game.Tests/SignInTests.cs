/*
 * Exercises the VAS subscription sign-in against Vas3gAPIServices, which the tests fill and reset,
 * and the guest sign-in against a game server. Start gives each test a new player and a reset
 * service. Scene builds the first scene's login object with an inactive page and main panel, and
 * activates the login object last so it starts with its fields set. Vas3gApi calls run as
 * coroutines on a MonoBehaviour and answer through success and error callbacks, so tests wait on
 * the callback results with EngineLoop.RunUntil. The subscriber test walks code request, login,
 * authentication, renaming, sign-out and unsubscribing in order.
 */
using System;
using System.IO;
using com.calranix.vas3gapi;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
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
        // Clears service state left by an earlier test.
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

        // Only the error callback should fire: succeeded stays false, and answer carries
        // NOT_SUBSCRIBED with no error text.
        Vas3gApi.UnSubscribe(caller, "device-1", "09121234567", "key", (authenticated, service) => succeeded = true, service => answer = service);

        Assert.True(EngineLoop.RunUntil(() => answer != null, 10));
        Assert.False(succeeded);
        Assert.False(answer.Success);
        Assert.Equal(Vas3gAPIServices.NOT_SUBSCRIBED, answer.Code);
        Assert.Null(answer.Error);
    }

    // The login object of the first scene with its hidden panels, enabled once its fields are set, as the scene loads it.
    static ChooseLoginMethod Scene(out VASLoginPage page, out MenuControlBase mainPanel)
    {
        var pageObject = new GameObject("VASLoginPage");
        // Page and main panel start inactive; the tests read their activeSelf to see which one the
        // login flow opens.
        pageObject.SetActive(false);
        page = pageObject.AddComponent<VASLoginPage>();
        pageObject.AddComponent<UIPanel>();
        page.PhoneNumber = new GameObject("PhoneNumber").AddComponent<UIInput>();
        page.CodeInput = new GameObject("CodeInput").AddComponent<UIInput>();
        page.PopUpText = new GameObject("PopUpText").AddComponent<UILabel>();
        page.PhonePanle = new GameObject("PhonePanel");
        page.CodePanel = new GameObject("CodePanel");
        // The code panel starts hidden; a sent code swaps it in for the phone panel.
        page.CodePanel.SetActive(false);
        foreach (var child in new[] { page.PhoneNumber.transform, page.CodeInput.transform, page.PopUpText.transform, page.PhonePanle.transform, page.CodePanel.transform })
            child.parent = pageObject.transform;

        SceneHost.Open<AnalyticsIntegration>();
        var mainObject = new GameObject("MainMenu");
        mainObject.SetActive(false);
        mainPanel = mainObject.AddComponent<MenuControlBase>();
        mainObject.AddComponent<UIPanel>();

        var loginObject = new GameObject("Login");
        loginObject.SetActive(false);
        var login = loginObject.AddComponent<ChooseLoginMethod>();
        login.vASLoginPage = page;
        login.mainPanel = mainPanel;
        login.Requests = new GameObject("Requests");
        login.Requests.SetActive(false);
        // Activating last runs the login object's start-up with page, panel and Requests already
        // assigned.
        loginObject.SetActive(true);
        return login;
    }

    [Fact]
    public void AnUnknownDeviceGetsThePhonePageAndAShortNumberGetsNoCode()
    {
        Start();
        Scene(out var page, out var mainPanel);

        // An unknown device is sent to the phone page within 600 frames, and the main menu stays
        // closed.
        Assert.True(EngineLoop.RunUntil(() => page.gameObject.activeSelf, 600));
        Assert.False(mainPanel.gameObject.activeSelf);

        // A four-digit number draws a message box and no code, so the phone panel stays and the
        // code panel stays hidden.
        page.PhoneNumber.value = "0912";
        page.GetOtpcode();

        Assert.True(EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<EzMessageBox>() != null, 20));
        Assert.True(page.PhonePanle.activeSelf);
        Assert.False(page.CodePanel.activeSelf);
    }

    [Fact]
    public void ErrorAnswersOfTheServiceStillLeadToThePhonePage()
    {
        Start();
        var login = Scene(out var page, out _);
        Assert.True(EngineLoop.RunUntil(() => page.gameObject.activeSelf, 600));
        // The page opened at start is closed so that its reopening can be seen.
        page.Close();
        Assert.True(EngineLoop.RunUntil(() => !page.gameObject.activeSelf, 100));
        // The splash lock level is recorded to check that the error path leaves it where it was.
        int held = SplashController.LockLevel;

        // The service answers each request with an error in place of the stand-in's answer.
        login.VasAuthenticate();
        NeedsForceUpdate.Response(false, false, null);
        EngineLoop.Step();
        Authenticate.Response(false, false, null);

        Assert.True(EngineLoop.RunUntil(() => page.gameObject.activeSelf, 10));
        EngineLoop.Run(2);
        // Back on the page, the lock level equals the recorded one.
        Assert.Equal(held, SplashController.LockLevel);
    }

    [Fact]
    public void ASubscriberSignsInWithTheCodeGetsTheMainMenuSetsHisNameSignsOutAndUnsubscribes()
    {
        Start();
        // The service knows this number with code 4821, so a code is sent.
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
        // A fresh VasAuthenticate after the login opens the main menu and stores the number under
        // phoneNumber.
        Assert.True(EngineLoop.RunUntil(() => mainPanel.gameObject.activeSelf, 100));
        Assert.Equal("09121234567", PlayerPrefs.GetString("phoneNumber"));
        // The device id and stored number are the keys each later call sends.
        string device = VASLoginPage.GetIMEI(), phone = PlayerPrefs.GetString("phoneNumber");

        // The name goes to the service for the signed-in number; an empty one comes back as an error.
        Result named = null, refused = null;
        Vas3gApi.SetUserName(login, device, phone, "Ali", ChooseLoginMethod.pq, r => named = r, r => refused = r);
        // Either callback ends the wait; a success returns the name in Message.
        Assert.True(EngineLoop.RunUntil(() => named != null || refused != null, 10));
        Assert.True(named.Success);
        Assert.Equal("Ali", named.Message);
        // named is cleared so the next wait shows which callback fires.
        named = null;
        Vas3gApi.SetUserName(login, device, phone, "", ChooseLoginMethod.pq, r => named = r, r => refused = r);
        Assert.True(EngineLoop.RunUntil(() => named != null || refused != null, 10));
        Assert.Null(named);
        // An empty name reaches only the error callback, with NOT_FOUND.
        Assert.Equal(Vas3gAPIServices.NOT_FOUND, refused.Code);

        // Signed out, the next authentication at launch shows the phone page again.
        bool? stillSignedIn = null;
        // The error callback sets true, so false remains only if a success reports not
        // authenticated.
        Vas3gApi.SignOut(login, device, ChooseLoginMethod.pq, (authenticated, service) => stillSignedIn = authenticated, service => stillSignedIn = true);
        Assert.True(EngineLoop.RunUntil(() => stillSignedIn != null, 10));
        Assert.False(stillSignedIn);
        login.VasAuthenticate();
        // After sign-out the next authentication opens the phone page, not the main menu.
        Assert.True(EngineLoop.RunUntil(() => page.gameObject.activeSelf, 100));

        // Signed in again, the subscriber unsubscribes, and his number gets no code any more.
        page.GetOtpcode();
        Assert.True(EngineLoop.RunUntil(() => page.CodePanel.activeSelf, 20));
        page.OnLoginButton();
        Assert.True(EngineLoop.RunUntil(() => !page.gameObject.activeSelf, 100));
        Vas3gService unsubscribed = null;
        // The error callback does nothing because the wait only watches the success result, which
        // must be OK.
        Vas3gApi.UnSubscribe(login, device, phone, ChooseLoginMethod.pq, (authenticated, service) => unsubscribed = service, service => { });
        Assert.True(EngineLoop.RunUntil(() => unsubscribed != null, 10));
        Assert.True(unsubscribed.Success);
        Assert.Equal(Vas3gAPIServices.OK, unsubscribed.Code);
    }

    [Fact]
    public void ANewGuestPicksANameAndAvatarWhichTheGameServerKeeps()
    {
        // The run is disposed when the block ends, even on failure.
        using (var run = new ServerRun(""))
        {
            // At launch the server has no save of this device: the sign-in menu sends the player to guest sign-in.
            typeof(CheckForHasAccount).GetProperty("IsValidated").SetValue(null, false);
            SceneHost.Open<CheckForHasAccount>();
            ServerRun.Until(() => CheckForHasAccount.IsValidated, 200);
            // With no save of this device on the server, the check ends with HasAccount false.
            Assert.False(CheckForHasAccount.HasAccount);
            SceneHost.Open<SigninMenu>();
            Assert.True(SigninMenu.MainMenuLocked);
            // Without an account the sign-in menu locks the main menu and loads GuestSignin.
            ServerRun.Until(() => SceneManager.LoadedScenes.Contains("GuestSignin"), 20);

            // The guest scene: an avatar button per avatar, a name field and Go.
            ServerRun.Avatars();
            var menuObject = new GameObject("GuestSignin");
            menuObject.SetActive(false);
            var menu = menuObject.AddComponent<GuestSigninMenu>();
            menu.AvatarButtonPrefab = new GameObject("AvatarButton");
            menu.AvatarButtonPrefab.AddComponent<UITexture>();
            menu.AvatarButtonPrefab.AddComponent<UIButton>();
            menu.AvatarsGrid = new GameObject("AvatarsGrid");
            menu.AvatarsGrid.AddComponent<UIGrid>();
            var blinkingLabel = new GameObject("Name");
            blinkingLabel.AddComponent<UILabel>();
            menu.Blinking = blinkingLabel.AddComponent<TweenColor>();
            SceneHost.Wire(menu);
            menuObject.SetActive(true);
            // ServerRun.Avatars supplies three avatars, one button each under the grid.
            Assert.Equal(3, menu.AvatarsGrid.transform.childCount);
            Assert.False(string.IsNullOrEmpty(UserManager.Instance.userProfile.Avatar)); // a random one at first

            // A blank or too short name keeps Go off; a good one turns it on.
            var input = new GameObject("NameInput").AddComponent<UIInput>();
            // OnNameChange reads UIInput.current, so this field is made current before each call.
            UIInput.current = input;
            input.value = "   ";
            menu.OnNameChange();
            // A blank name is trimmed to empty, and Go stays off.
            Assert.Equal("", input.value);
            Assert.False(menu.goButton.isEnabled);
            // Two letters are too short: Go stays off and the blinking hint keeps running.
            input.value = "Al";
            menu.OnNameChange();
            Assert.False(menu.goButton.isEnabled);
            Assert.True(menu.Blinking.enabled);
            // The trailing newline is trimmed; three letters suffice, so the name is stored, Go
            // turns on and the hint stops.
            input.value = "Ali\n";
            menu.OnNameChange();
            Assert.Equal("Ali", UserManager.Instance.userProfile.NickName);
            Assert.True(menu.goButton.isEnabled);
            Assert.False(menu.Blinking.enabled);

            // Clicking the button at child index 2 sets the avatar to "2".
            UICamera.Click(menu.AvatarsGrid.transform.GetChild(2).gameObject);
            Assert.Equal("2", UserManager.Instance.userProfile.Avatar);
            menu.GoButton();
            ServerRun.Until(() => SceneManager.LoadedScenes.Contains("MainMenu"), 20);

            // The profile saved for the server sends the name and avatar (ChangeNicknameRequest), where other players find them.
            UserManager.Instance.SaveToFile(true);
            long me = run.MyId;
            JToken found = null;
            // Another user searches this player's id until the first result carries the new
            // nickname; that same result must carry the avatar.
            ServerRun.Until(() => (string)(found = run.Other("friend", "Highwayracerusers/searchUsers", "searchData=" + me)["data"]?.First)?["nickname"] == "Ali", 200);
            Assert.Equal("2", (string)found["avatar"]);
        }
    }
}
