using UnityEngine;
using Xunit;

// Experience: XP fills the levels, each new level pays once, the bar and the level-up panel show it.
public class ExperienceTests
{
    static ExperienceBar Bar(bool withUserData)
    {
        var go = new GameObject("XpBar");
        go.SetActive(false);
        var bar = go.AddComponent<ExperienceBar>();
        SceneHost.Wire(bar);
        bar.InitWithUserData = withUserData;
        go.SetActive(true);
        return bar;
    }

    [Fact]
    public void ExperiencePastTwoLevelsPaysEachOnceAndTheBarAndPanelShowIt()
    {
        SignedInPlayer.Start();
        UserResource.Instance.DecreaseGas();
        var bar = Bar(false);
        var panel = SceneHost.Open<LevelUpPanel>();
        panel.gameObject.SetActive(false);
        // The bar calls the panel up at each level it passes.
        bar.OnBarAnimationReachedEnd = panel.Show;

        // Levels take 100, 200, 300... XP: 350 from level 1 is level 3 with 50; levels 2 and 3 pay 4 and 6 gems and fill the tank.
        Assert.Equal(3, ExperienceManager.Instance.SetXp(350));
        Assert.Equal(50, ExperienceManager.Instance.GetXp());
        Assert.Equal(10, UserResource.Instance.GemCount);
        Assert.Equal(UserResource.Instance.GetMaxGasCount(), UserResource.Instance.GetGasCount());

        bar.ShowAnimation(1, 0, 3, ExperienceManager.Instance.GetXp());
        Assert.True(EngineLoop.RunUntil(() => bar.progressLabel.text == "50/300", 300));
        Assert.Equal("3", bar.LevelLabel.text);
        Assert.Equal(50 / 300f, bar.XpBar.fillAmount, 3);
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("3", panel.newLevelLabel.text);
        Assert.Equal("+6", panel.gemLabel.text);

        // Losing XP drops a level; reaching level 3 again pays nothing more.
        Assert.Equal(2, ExperienceManager.Instance.SetXp(-60));
        Assert.Equal(140, ExperienceManager.Instance.GetXp());
        Assert.Equal(3, ExperienceManager.Instance.SetXp(340));
        Assert.Equal(10, UserResource.Instance.GemCount);
        // No loss goes below level 1.
        Assert.Equal(1, ExperienceManager.Instance.SetXp(-1000));
        Assert.Equal(0, ExperienceManager.Instance.GetXp());

        // A menu's bar shows the player's level as saved.
        ExperienceManager.Instance.SetXp(120);
        EngineLoop.Run(1);
        GameRun.NextRun();
        var menuBar = Bar(true);
        Assert.Equal("2", menuBar.LevelLabel.text);
        Assert.Equal("20/200", menuBar.progressLabel.text);
    }
}
