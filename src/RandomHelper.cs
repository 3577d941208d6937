/*
 * Coin flip and chance helpers over UnityEngine.Random; Range(0, 2) yields 0 or 1.
 */
using UnityEngine;

public static class RandomHelper
{
    public static bool RandomBool()  => 
        Random.Range(0, 2)== 0;
    public static bool Probability(float probability) => 
        Random.Range(0f, 1f)< probability;
}
