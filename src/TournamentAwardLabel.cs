/*
 * Fills two award slots, either with a coin reward and a gem reward, or with a real-reward score
 * in the first slot and the second slot's parameterless Init.
 */
using UnityEngine;

public class TournamentAwardLabel : MonoBehaviour
{
    public AwardItem AwardItem1;
    public AwardItem AwardItem2;

    /// <summary>
    /// Each property is set only by the overload that uses it, so it keeps its earlier value after
    /// the other overload runs.
    /// </summary>
    public AwardItem GemAwardItem { get; private set; }
    public AwardItem CoinAwardItem { get; private set; }
	public AwardItem RealRewardScoreAwardItem { get; private set; }

	public void UpdateUI(int gemCount, int coinCount)
    {
        CoinAwardItem = AwardItem1;
        GemAwardItem = AwardItem2;

        CoinAwardItem.Init(ItemMaster.ItemType.Coin, coinCount);
        GemAwardItem.Init(ItemMaster.ItemType.Gem, gemCount);
    }

	public void UpdateUI(int realRewardScoreCount)
	{
		RealRewardScoreAwardItem = AwardItem1;

		RealRewardScoreAwardItem.Init(ItemMaster.ItemType.RealRewardScore, realRewardScoreCount);
		AwardItem2.Init();
	}
}
