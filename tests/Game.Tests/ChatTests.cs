using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xmpp;
using Xmpp.Unity;
using Xunit;

// The chat job against the chat server that stubs/Chat/start.sh starts (prosody on 127.0.0.1:5222): a clan's members log in
// as n + their user id with the clan's password, accounts the game server stand-in makes (CHAT_SERVER_CONFIG set).
public class ChatTests
{
    const string Domain = "localhost";
    const string ClanPassword = "clan77";
    const string Address = "127.0.0.1";

    // Runs frames while the chat server answers in real time, until done or the time is up.
    internal static bool Frames(Func<bool> done, double seconds = 15)
    {
        var sw = Stopwatch.StartNew();
        while (!done())
        {
            // The deadline is checked before each step, so a condition that already holds returns
            // true without running a frame. A timeout returns false and throws nothing, which lets
            // tests assert that something never happens.
            if (sw.Elapsed.TotalSeconds > seconds) return false;
            EngineLoop.Step();
            Thread.Sleep(5);
        }
        return true;
    }

    internal class Player
    {
        public UnityXmppClient client;
        /// <summary>
        /// Stays null until the server answers the login, so HasValue marks that the answer has
        /// arrived.
        /// </summary>
        public ErrorCodes? login;
        public readonly List<string> joined = new List<string>();
        public readonly List<string> left = new List<string>();
        public readonly List<MUCMaster.Message> messages = new List<MUCMaster.Message>();
    }

    // Another player's device: connect, log in, bind and join the room, as the chat menu chains them.
    internal static Player Join(string user, string password, string nick, string room)
    {
        var p = new Player { client = new UnityXmppClient(Domain, Address, 5222) };
        // Each stage starts only from the callback of the one before it, which runs during Frames.
        // Join returns at once, before even the connection exists.
        p.client.Connect((code, extra) =>
        {
            Assert.Equal(ErrorCodes.OK, code);
            p.client.Login(user, password, (loginCode, loginExtra) =>
            {
                p.login = loginCode;
                // A refused login stops the chain here, so no bind and no room join follow, and
                // the lists stay empty.
                if (loginCode != ErrorCodes.OK) return;
                p.client.Bind((bindCode, bindExtra) =>
                {
                    Assert.Equal(ErrorCodes.OK, bindCode);
                    // The handlers are set before JoinRoom, so this player's own join presence is
                    // recorded too. The join and leave handlers are assigned and replace earlier
                    // ones, while the message handler is added.
                    p.client.Muc.OnUserJoinedRoom = (c, who) => p.joined.Add((string)who);
                    p.client.Muc.OnUserLeftRoom = (c, info) => p.left.Add(((MUCMaster.LeavingInfo)info).nick);
                    p.client.Muc.OnGotMessage += (c, msg) => p.messages.Add((MUCMaster.Message)msg);
                    p.client.Muc.JoinRoom(nick, room);
                });
            });
        });
        return p;
    }

    [Fact]
    public void WrongPasswordIsRefusedAtLogin()
    {
        // Clears what earlier tests left in the engine loop, since this test builds no game
        // server.
        EngineLoop.Reset();
        var p = Join("n1001", "not-the-password", "1001", "n0@conference." + Domain);
        Assert.True(Frames(() => p.login.HasValue));
        Assert.Equal(ErrorCodes.Failure, p.login);
        Assert.False(p.client.Authenticated);
        p.client.Disconnect();
    }

    // The clan's chat panel as the scene holds it: message table, row prefab, chat button, editor, online label.
    internal static ChatMenu NewChatMenu()
    {
        var row = new GameObject("MessageUI");
        var body = new GameObject("Body");
        body.transform.SetParent(row.transform);
        var ui = row.AddComponent<MessageUI>();
        ui.messageText = NewLabel("Message", body);
        ui.senderLabel = NewLabel("Sender", body);
        ui.timeLabel = NewLabel("Time", body);
        ui.roleLabel = NewLabel("Role", body);
        ui.background = new GameObject("Background").AddComponent<UISprite>();
        ui.background.transform.SetParent(body.transform);

        var go = new GameObject("ChatMenu");
        // The menu object stays inactive while its fields are wired, so its start-up code finds
        // the table, button and editor in place when SetActive(true) runs.
        go.SetActive(false);
        var menu = go.AddComponent<ChatMenu>();
        menu.messagePrefab = ui;
        menu.table = new GameObject("Table").AddComponent<UITable>();
        menu.table.transform.SetParent(go.transform);
        menu.chatButton = new GameObject("ChatButton").AddComponent<UIButton>();
        menu.chatButton.transform.SetParent(go.transform);
        // The button and the input call the menu's methods by name, as scene-wired delegates do.
        menu.chatButton.onClick.Add(new EventDelegate(menu, "DisplayKeyboard"));
        menu.TextEditorRoot = new GameObject("TextEditor");
        menu.TextEditorRoot.transform.SetParent(go.transform);
        menu.chatEditorInput = new GameObject("Input").AddComponent<UIInput>();
        menu.chatEditorInput.transform.SetParent(menu.TextEditorRoot.transform);
        menu.chatEditorInput.onSubmit.Add(new EventDelegate(menu, "OnSubmitChat"));
        menu.OnlineCountLabel = NewLabel("Online", go);
        go.SetActive(true);
        return menu;
    }

    static UILabel NewLabel(string name, GameObject parent)
    {
        var label = new GameObject(name).AddComponent<UILabel>();
        label.transform.SetParent(parent.transform);
        return label;
    }

    /// <summary>
    /// Message rows are instantiated under the table, so the table's children are the rows shown.
    /// </summary>
    internal static MessageUI[] Rows(ChatMenu menu) { return menu.table.GetComponentsInChildren<MessageUI>(); }

    // The game server stand-in (in-process) holds the clan: Sara (this device, signed in as at launch) and Reza (another
    // device), with the clan's chat password; the device holds the clan as a join's reply gives it.
    static ServerRun StartGameServer(string password, out long reza)
    {
        // "Sara" is this device's player; the clan pairs her with the device's UserName as
        // superadmin. Reza is another device, a member.
        var run = new ServerRun("Sara");
        long clanId = run.Server.AddClan("Night riders", ClanPassword, (GameManager.Instance.UserName, "Sara", "superadmin"), ("reza-phone", "Reza", "member"));
        reza = run.IdOf("reza-phone");
        CarsDataCollection.Region = ZenvoTor.Region.Iran;
        UserProfile profile = UserManager.Instance.userProfile;
        profile.UserID = run.MyId;
        profile.clanId = clanId;
        // The device's password can differ from the clan's on the server. The wrong-password test
        // relies on this to make the menu's login fail.
        profile.clanPassword = password;
        return run;
    }

    // Leaves the room (so the next test finds it empty), once the test's frames are checked for what the scripts threw.
    internal static void Leave(Player other)
    {
        if (other != null)
        {
            // The wait result is ignored: after 5 seconds the test moves on to the error check
            // anyway.
            other.client.Disconnect();
            Frames(() => !other.client.Connected, 5);
        }
        // The script errors are checked before EngineLoop.Reset, so errors thrown during the
        // test's frames are still there to be reported.
        ScriptErrors.Check();
        EngineLoop.Reset();
    }

    [Fact]
    public void ChatMenuJoinsTheClanRoomSendsAndShowsMessages()
    {
        ServerRun run = StartGameServer(ClanPassword, out long rezaId);
        Player reza = null;
        string me = UserManager.Instance.userProfile.UserID.ToString();
        try
        {
            // The same room address the menu builds from the profile's clanId. Reza has to be in
            // it first to see Sara arrive.
            string room = "n" + UserManager.Instance.userProfile.clanId + "@conference." + Domain;
            reza = Join("n" + rezaId, ClanPassword, rezaId.ToString(), room);
            Assert.True(Frames(() => reza.joined.Contains(rezaId.ToString())));
            ChatMenu menu = NewChatMenu();
            Assert.False(menu.chatButton.isEnabled);
            // The button starts disabled and is enabled only after the menu has connected, logged
            // in and joined.
            Assert.True(Frames(() => menu.chatButton.isEnabled && reza.joined.Contains(me)), "the menu joined the clan's room");
            // Reza and Sara: the presences that answer the join are counted.
            Assert.True(Frames(() => menu.OnlineCountLabel.text == string.Format(Localization.Get("PLAYERS_ONLINE"), 2), 2));

            menu.chatButton.SendMessage("OnClick");
            Assert.True(menu.TextEditorRoot.activeSelf);
            // The leading and trailing spaces and the markup characters check that the text is
            // trimmed but otherwise sent as typed. Reza receives exactly "salam <Reza> & co".
            menu.chatEditorInput.value = "  salam <Reza> & co  ";
            menu.chatEditorInput.Submit();
            Assert.True(Frames(() => reza.messages.Exists(m => m.User == me)), "the other player got the message");
            Assert.Equal("salam <Reza> & co", reza.messages.Find(m => m.User == me).message);
            Assert.False(menu.TextEditorRoot.activeSelf);

            reza.client.Muc.SendMessage("salam Sara");
            Assert.True(Frames(() => Rows(menu).Any(r => r.messageText.text == "salam Sara")), "the menu shows the answer");
            MessageUI answer = Rows(menu).First(r => r.messageText.text == "salam Sara");
            Assert.Equal("Reza", answer.senderLabel.text);
            // The sender name and role shown come from the clan's member list on the game server,
            // not from the chat nick, which is the user id.
            Assert.Equal("member", answer.roleLabel.text);
            Assert.Contains(Rows(menu), r => r.messageText.text == "salam <Reza> & co" && r.senderLabel.text == "Sara");

            // Deactivating the menu is enough for Reza to see Sara leave.
            menu.gameObject.SetActive(false);
            Assert.True(Frames(() => reza.left.Contains(me)), "leaving the menu leaves the room");
        }
        finally { Leave(reza); run.Dispose(); }
    }

    [Fact]
    public void ChatMenuWithAWrongPasswordStaysClosed()
    {
        // The device holds a password other than the clan's, so the menu's chat login is refused.
        ServerRun run = StartGameServer("not-the-clan-password", out long rezaId);
        Player reza = null;
        string me = UserManager.Instance.userProfile.UserID.ToString();
        try
        {
            string room = "n" + UserManager.Instance.userProfile.clanId + "@conference." + Domain;
            reza = Join("n" + rezaId, ClanPassword, rezaId.ToString(), room);
            Assert.True(Frames(() => reza.joined.Contains(rezaId.ToString())));
            ChatMenu menu = NewChatMenu();
            // A single request for the chat server address shows that the menu tried to connect
            // once.
            Assert.True(Frames(() => run.Server.Hits("Highwayracerusers/getXmppServer") == 1), "the menu asked for the chat server");
            // Frames returning false means neither event happened in 3 seconds: the button stays
            // disabled and Sara never joins.
            Assert.False(Frames(() => menu.chatButton.isEnabled || reza.joined.Contains(me), 3), "refused login: no room, no chat");
            // Opens the editor directly, since the disabled button cannot, and then submits, to
            // check that nothing is sent without a session.
            menu.TextEditorRoot.SetActive(true);
            menu.chatEditorInput.value = "salam";
            menu.chatEditorInput.Submit();
            // A live message (room history from an earlier test carries a time stamp).
            Assert.False(Frames(() => reza.messages.Exists(m => m.User == me && m.dateTime == null), 1));
        }
        finally { Leave(reza); run.Dispose(); }
    }
}
