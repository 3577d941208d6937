/*
 * Serializable data for tournament cards. The base holds the join price, car texture, names, prize
 * tiers and a prize multiplier, plus helpers that total the prizes. SpecialTournamentData adds car
 * brand and model names and a flag that is not serialized. RewardTournamentData adds a start state
 * and the supported car indices.
 */
using System;
using UnityEngine;

[Serializable]
public class SpecialTournamentData : TournamentCardData {
    public string carBrandName;
    public string carModelName;

    [NonSerialized]public bool Acive;
}

public class RewardTournamentData : TournamentCardData {
    public State aciveState = State.disable;

    public int[] supportedCarIndex;

    public enum State {
        disable,
        notStarted,
        started
    }
}

[Serializable]
public class TournamentCardData  {
    public safeInt JoinPrice;

    public Texture2D CarTextures;
    public string CardName;
    public string CardTournamentKey;

    public TournamentPrizes[] prizes;

    /// <summary>
    /// Totals every tier, then scales each total by prizeMultiplier with truncation. Example: gem
    /// prizes 10 and 5 with multiplier 1.5 give 15 × 1.5 = 22.5, stored as 22.
    /// </summary>
    public TournamentPrizes GetSumOfPrizes() {
        TournamentPrizes sumOfPrizes = new TournamentPrizes();
        if(prizes != null)
        foreach (TournamentPrizes prize in prizes) {
            sumOfPrizes.gemCountPrize += prize.gemCountPrize;
            sumOfPrizes.coinCountPrize += prize.coinCountPrize;
            sumOfPrizes.rewardScore += prize.rewardScore;
        }
        sumOfPrizes.gemCountPrize = (int)(sumOfPrizes.gemCountPrize * prizeMultiplier);
        sumOfPrizes.coinCountPrize = (int)(sumOfPrizes.coinCountPrize * prizeMultiplier);
        sumOfPrizes.rewardScore = (int)(sumOfPrizes.rewardScore * prizeMultiplier);
        return sumOfPrizes;
    }

    /// <summary>
    /// Cumulative gems from tier 0 through index, inclusive, with no multiplier. Index 2 sums three
    /// tiers, a negative index returns 0, and an index past the end throws.
    /// </summary>
    public safeInt GetSumGem(int index) {
        safeInt sum = 0;
        if (prizes != null)
        for (int i = 0; i <= index; i++) {
            sum += prizes[i].gemCountPrize;
        }
        return sum;
    }
    /// <summary>
    /// Same inclusive running sum as GetSumGem, over coin prizes.
    /// </summary>
    public safeInt GetSumCoin(int index) {
        safeInt sum = 0;
        if (prizes != null)
            for (int i = 0; i <= index; i++) {
            sum += prizes[i].coinCountPrize;
        }
        return sum;
    }

    /// <summary>
    /// Same inclusive running sum as GetSumGem, over reward scores.
    /// </summary>
    public safeInt GetSumRewardScore(int index) {
        safeInt sum = 0;
        if (prizes != null)
            for (int i = 0; i <= index; i++) {
                sum += prizes[i].rewardScore;
            }
        return sum;
    }
    
    /// <summary>
    /// Defaults to 1, so GetSumOfPrizes returns unscaled totals unless this is set.
    /// </summary>
    public safeFloat prizeMultiplier = 1;
}
