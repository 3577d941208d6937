using UnityEngine;
using Xunit;

// Achievements: races unlock them, the panel shows them, a reward is claimed once.
public class AchievementTests
{
    static readonly KeyValue[] Table =
    {
        new KeyValue { type = Achievements.NotificationType.CloseTakes_50, IconName = "closetake", LocalizationKey = "CLOSETAKES_50",
            rewardObject = new ItemMaster.ItemComplex { itemType = ItemMaster.ItemType.Gem, Count = 5 } },
        new KeyValue { type = Achievements.NotificationType.Gone30Km, IconName = "road", LocalizationKey = "GONE30KM",
            rewardObject = new ItemMaster.ItemComplex { itemType = ItemMaster.ItemType.Cash, Count = 300 } },
    };

    // The achievements object of the first scene, with its notification and its table of icons, texts and rewards.
    static Achievements OpenAchievements()
    {
        var go = new GameObject("Achievements");
        go.SetActive(false);
        go.AddComponent<UIRoot>();
        var achievements = go.AddComponent<Achievements>();
        SceneHost.Wire(achievements);
        achievements.IconsKeyList = Table;
        go.SetActive(true);
        EngineLoop.Run(1);
        return achievements;
    }

    // A card of the achievements panel, with its claim button and effects.
    static AchievementCard Card(Achievements.NotificationType type)
    {
        var go = new GameObject(type.ToString());
        go.SetActive(false);
        var card = go.AddComponent<AchievementCard>();
        card.type = type;
        SceneHost.Wire(card);
        card.ClaimButton.AddComponent<BoxCollider>();
        card.ClaimButton.AddComponent<UIButton>();
        card.ClaimSoundEffect = go.AddComponent<InvokeJob>();
        card.ClaimParticleEffect = go.AddComponent<InvokeJob>();
        go.SetActive(true);
        EngineLoop.Run(1);
        return card;
    }

    [Fact]
    public void FiftyCloseOvertakesUnlockAnAchievementWhoseRewardIsClaimedOnce()
    {
        SignedInPlayer.Start();
        var achievements = OpenAchievements();
        SceneHost.Open<EzShakeCamera>("Main Camera");
        GameManager.Instance.gameMode = GameMode.Classic;
        for (int i = 0; i < 49; i++)
            ScoreManager.Instance.IncCloseOvertake();
        Assert.False(achievements.data[Achievements.NotificationType.CloseTakes_50].Got);
        ScoreManager.Instance.IncCloseOvertake();
        Assert.True(achievements.data[Achievements.NotificationType.CloseTakes_50].Got);
        // The notification fades in with the achievement's icon and title.
        Assert.Equal("Close call", achievements.TextLabel.text);
        Assert.Equal("closetake", achievements.IconSpr.spriteName);
        EngineLoop.Run(60);
        Assert.Equal(1f, achievements.Container.alpha);
        int notClaimed = -1;
        achievements.GetNotClaimedCount(n => notClaimed = n);
        Assert.Equal(1, notClaimed);

        // The panel: the unlocked card offers its reward, the other stays locked.
        var card = Card(Achievements.NotificationType.CloseTakes_50);
        var locked = Card(Achievements.NotificationType.Gone30Km);
        Assert.Equal("Overtake 50 cars closely", card.DescLabel.text);
        Assert.Equal("X5", card.RewardLabel.text);
        Assert.False(card.LockObj.activeSelf);
        Assert.True(card.ClaimButton.GetComponent<UIButton>().isEnabled);
        Assert.True(locked.LockObj.activeSelf);
        Assert.False(locked.ClaimButton.GetComponent<UIButton>().isEnabled);

        card.OnRewardButton();
        Assert.Equal(5, UserResource.Instance.GemCount);
        Assert.Equal(0, notClaimed);
        EngineLoop.Run(70);
        Assert.True(card.ClaimDoneObject.activeSelf);
        Assert.False(card.ClaimButton.GetComponent<UIButton>().isEnabled);

        // The next run: unlocked and claimed, the card offers nothing more.
        GameRun.NextRun();
        OpenAchievements();
        card = Card(Achievements.NotificationType.CloseTakes_50);
        Assert.True(card.ClaimDoneObject.activeSelf);
        Assert.False(card.ClaimButton.GetComponent<UIButton>().isEnabled);
        Assert.Equal(5, UserResource.Instance.GemCount);
    }

    [Fact]
    public void AccidentsDistanceAndHighScoresCountOnlyWhereTheRulesSay()
    {
        SignedInPlayer.Start();
        var achievements = OpenAchievements();
        // The race scene: the player's car hears its collisions.
        var car = new GameObject("Car") { tag = "Player" };
        car.AddComponent<CollisionListener>();
        var traffic = new GameObject("Traffic") { tag = "Traffic" }.AddComponent<BoxCollider>();
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();

        GameManager.Instance.gameMode = GameMode.Career;
        achievements.OnGameLevelLoaded();
        car.SendMessage("OnCollisionEnter", new Collision(traffic, Vector3.zero));
        Assert.Equal(0, achievements.data.AccidentsAmount);
        GameManager.Instance.gameMode = GameMode.Classic;
        car.SendMessage("OnCollisionEnter", new Collision(wall, Vector3.zero));
        car.SendMessage("OnCollisionEnter", new Collision(traffic, Vector3.zero));
        car.SendMessage("OnCollisionEnter", new Collision(traffic, Vector3.zero));
        Assert.Equal(2, achievements.data.AccidentsAmount);

        // 31 km at speed: only an endless classic race counts.
        GameManager.Instance.classicGameMode = ClassicGameMode.TimeTrial;
        ScoreManager.Instance.IncremeantHighSpeedDistanceAmount(31000);
        Assert.False(achievements.data[Achievements.NotificationType.Gone30Km].Got);
        GameManager.Instance.classicGameMode = ClassicGameMode.Endless;
        ScoreManager.Instance.IncremeantHighSpeedDistanceAmount(1);
        Assert.True(achievements.data[Achievements.NotificationType.Gone30Km].Got);
        Assert.Equal("Road tripper", achievements.TextLabel.text);

        // The race's end reports its score: 260,000 reaches the first two score tiers.
        achievements.OnHighScore(260000);
        Assert.True(achievements.data[Achievements.NotificationType.HighScore_250000].Got);
        Assert.False(achievements.data[Achievements.NotificationType.HighScore_500000].Got);

        // A new race scene starts the per-race counts again; the accidents are kept.
        achievements.OnGameLevelLoaded();
        Assert.Equal(0, (int)achievements.CloseTakeAmount);
        EngineLoop.Run(1);
        GameRun.NextRun();
        Assert.Equal(2, OpenAchievements().data.AccidentsAmount);
    }
}
