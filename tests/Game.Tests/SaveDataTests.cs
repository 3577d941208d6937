using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    [Fact]
    public void APlayersProfileAndResourcesAreReadBackByTheNextRun()
    {
        GameRun.NewPlayer();
        // A new player names himself and picks an avatar, as the guest sign-in menu does.
        UserManager.Instance.userProfile.NickName = "Rider";
        UserManager.Instance.userProfile.Avatar = "3";
        UserManager.Instance.SaveToFile(false);
        // Earning and spending as the rewards, shop and garage do.
        UserResource.Instance.GemCount += 25;
        UserResource.Instance.GemCount -= 10;
        UserResource.Instance.CashCount += 200;
        UserResource.Instance.Trophy += 30;
        UserResource.Instance.DecreaseGas();
        // 250 XP from level 1 is level 2 with 150 XP; reaching level 2 pays 4 gems and fills the tank.
        Assert.Equal(2, ExperienceManager.Instance.SetXp(250));
        EngineLoop.Run(2);

        GameRun.NextRun();

        Assert.Equal("Rider", UserManager.Instance.userProfile.NickName);
        Assert.Equal("3", UserManager.Instance.userProfile.Avatar);
        Assert.True(UserManager.Instance.IsSignedin);
        Assert.Equal(19, UserResource.Instance.GemCount);
        Assert.Equal(200, UserResource.Instance.CashCount);
        Assert.Equal(30, UserResource.Instance.Trophy);
        Assert.Equal(UserResource.Instance.GetMaxGasCount(), UserResource.Instance.GetGasCount());
        Assert.Equal(2, ExperienceManager.Instance.GetLevel());
        Assert.Equal(150, ExperienceManager.Instance.GetXp());
        // The save sits in the preferences file encrypted, not as plain text.
        Assert.DoesNotContain("Rider", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json")));
    }

    [Fact]
    public void SafeNumbersCountCompareAndSaveAsTheirValues()
    {
        safeInt level = 1;
        level++;
        level += 3;
        level -= 1;
        Assert.Equal(4, (int)level);
        Assert.True(level > 3 && level <= 4 && level == 4 && level != 5);
        safeInt price = 500;
        int gems = 600;
        gems -= price;
        Assert.Equal(100, gems);
        Assert.True(gems < price);
        Assert.Equal("1,234", ((safeInt)1234).ToString("#,0"));

        safeFloat score = 1.5f;
        score += level;
        score *= 2;
        Assert.Equal(11f, (float)score);
        Assert.True(score > 10 && score < 11.5f && score == 11f);
        Assert.Equal(44f, (float)(safeFloat)(score * level));
        Assert.Equal(11f, Mathf.Max(score, 3));

        // Saved data holds them as plain numbers, both in the game's JSON and in a binary copy.
        var data = new ClassicHighScore { HighScore = score, MaxComboOverTake = level };
        string json = JsonConvert.SerializeObject(data, JsonGlobalSetting.DefaultSetting);
        Assert.Contains("\"HighScore\":11.0", json);
        Assert.Contains("\"MaxComboOverTake\":4", json);
        var read = JsonConvert.DeserializeObject<ClassicHighScore>(json, JsonGlobalSetting.DefaultSetting);
        Assert.Equal(11f, (float)read.HighScore);
        Assert.Equal(4, (int)read.MaxComboOverTake);
        var stream = new MemoryStream();
        new BinaryFormatter().Serialize(stream, level);
        stream.Position = 0;
        Assert.Equal(4, (int)(safeInt)new BinaryFormatter().Deserialize(stream));
    }
}
