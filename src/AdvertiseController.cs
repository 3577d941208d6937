/*
 * Holds a static counter, interestialCounter, that each IncreamentInterestialCounter call raises
 * by one.
 */
using UnityEngine;

public static class AdvertiseController
{
    public static void IncreamentInterestialCounter()
    {
        interestialCounter++;
    }

    private static int interestialCounter = 0;
    private const int INTERESTIAL_COUNT = 5;
}
