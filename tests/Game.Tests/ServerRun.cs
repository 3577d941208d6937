using System;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// A new player on this device, signed in to the game server stand-in (started on a free port), and other players'
// devices posting to the same server.
public sealed class ServerRun : IDisposable
{
    public readonly GameServer Server = new GameServer();
    readonly HttpClient http = new HttpClient();

    public ServerRun(string nickname)
    {
        GameRun.NewPlayer();
        Server.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url);
        SignIn();
        UserManager.Instance.userProfile.NickName = nickname;
        UserManager.Instance.SaveToFile(true);
    }

    // The device signs in to the game server, as at launch.
    public static void SignIn()
    {
        typeof(DormevoLogin).GetProperty("IsLogined").SetValue(null, false);
        typeof(UserRegister).GetProperty("IsGettingKey").SetValue(null, false);
        bool? signedIn = null;
        Action<bool> done = ok => signedIn = ok;
        DormevoLogin.OnLoginCompleted += done;
        DormevoLogin.Login();
        Assert.True(EngineLoop.RunUntil(() => signedIn != null, 2000));
        DormevoLogin.OnLoginCompleted -= done;
        Assert.True(signedIn);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        Server.Stop();
        http.Dispose();
    }

    // Another player's device posting to the same server (an unsealed request: its form and package).
    public JToken Other(string username, string route, string form)
    {
        string body = form + "&package=" + Uri.EscapeDataString(JsonConvert.SerializeObject(new { username }));
        string reply = http.PostAsync(Server.Url + route, new StringContent(body)).Result.Content.ReadAsStringAsync().Result;
        return JToken.Parse((string)JObject.Parse(reply)["data"]);
    }

    public long IdOf(string username) { return (long)Other(username, "Highwayracerusers/getUserId", "username=" + username)["userId"]; }

    public long MyId { get { return IdOf(GameManager.Instance.UserName); } }

    // A player with a nickname and trophies; answers the player's id.
    public long Player(string name, int trophy = 0)
    {
        Other(name, "Highwayracerusers/changeUsername", "nickname=" + name + "&avatar=1");
        Other(name, "Highwayracerusers/updateUserDataMultiplayer", "level=3&trophy=" + trophy);
        return IdOf(name);
    }

    // Runs frames until the condition holds; else fails, naming what the scripts threw.
    public static void Until(Func<bool> condition, int frames)
    {
        Assert.True(EngineLoop.RunUntil(condition, frames), string.Join("\n", EngineLoop.Errors));
    }

    // A menu of the scene, on its own panel, hidden until shown.
    public static T Menu<T>(string name = null) where T : MenuControlBase
    {
        var menu = (T)SceneHost.Open(name ?? typeof(T).Name, typeof(T), typeof(UIPanel))[0];
        menu.gameObject.SetActive(false);
        return menu;
    }

    public static AvatarDB Avatars()
    {
        var db = SceneHost.Open<AvatarDB>();
        db.Avatars = new[] { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
        return db;
    }
}
