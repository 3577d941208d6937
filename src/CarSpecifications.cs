/*
 * Turns a car's upgrade levels into stat values and maps those values onto shared display scales.
 * Top speed, braking, handling and nitro each have a raw getter that interpolates linearly from
 * the car's base value to its max value by current level over max level. Each also has normalized
 * overloads that take either the user's car data or an already known value. Those overloads pass
 * the value to MathHelper.ToNewRange with a target range whose ends are the stat's base and max
 * divided by a fixed per-stat divisor. Acceleration follows the same pattern but normalizes with
 * Mathf.Lerp, so that a smaller value scores higher.
 */
using UnityEngine;

public static class CarSpecifications
{
    const float xtera = 1.25f;
    //------ NON NORMALIZED -------//

    public static float GetSpeed(CarData data, UserCarData userData)
    {
        // The level is cast to int and then to float so the ratio is not integer division;
        // MaxTopSpeedLevel must be nonzero. Level 0 gives BaseTopSpeed and level MaxTopSpeedLevel
        // gives MaxTopSpeed; for example, level 5 of 10 with base 200 and max 300 gives 0.5 * 100
        // + 200 = 250.
        var speed = ((float)(int)userData.CurrentTopSpeedLevel / (float)data.MaxTopSpeedLevel) * (data.MaxTopSpeed - data.BaseTopSpeed) + data.BaseTopSpeed;
        return speed;
    }




    //------ NORMALIZED -------//
    public static float GetSpeedNormalized(CarData data, UserCarData userData)
    {
        float maxNormalizedValue = GetMaxSpeedNormalized(data);
        // The lower target bound BaseTopSpeed / MaxTopSpeed * (MaxTopSpeed / 250) reduces to
        // BaseTopSpeed / 250, so with base 200 and max 300 the target range is [0.8, 1.2].
        return MathHelper.ToNewRange(
            GetSpeed(data, userData), data.BaseTopSpeed, data.MaxTopSpeed
            , data.BaseTopSpeed / data.MaxTopSpeed * maxNormalizedValue, maxNormalizedValue);

    }

    /// <summary>
    /// Uses the same mapping as the overload above, for a speed that is already known rather than
    /// derived from upgrade levels.
    /// </summary>
    public static float GetSpeedNormalized(float currentSpeed, CarData data)
    {
        float maxNormalizedValue = GetMaxSpeedNormalized(data);
        return MathHelper.ToNewRange(
            currentSpeed, data.BaseTopSpeed, data.MaxTopSpeed
            , data.BaseTopSpeed / data.MaxTopSpeed * maxNormalizedValue, maxNormalizedValue);

    }

    /// <summary>
    /// 250 is the shared speed divisor, so a car whose MaxTopSpeed is 250 tops out at 1.
    /// </summary>
    public static float GetMaxSpeedNormalized(CarData data) { return data.MaxTopSpeed / 250f; }


    //------ NON NORMALIZED -------//

    public static float GetAccleration(CarData data, UserCarData userData)
    {
        return ((float)(int)userData.CurrentAccelerationLevel / (float)data.MaxAccelerationLevel) * (data.MaxAcceleration - data.BaseAcceleration) + data.BaseAcceleration;
    }


    //------ NORMALIZED -------//
    public static float GetAcclerationNormalized(CarData data, UserCarData userData)
    {
        float maxNormalizedValue = GetMaxAcclerationNormalized(data);
        var acc = GetAccleration(data, userData); // ex: 21
        // x measures how far acc has moved from BaseAcceleration toward MaxAcceleration: it is 1
        // at the base and 0 at the max, and the next line flips it. BaseAcceleration must differ
        // from MaxAcceleration.
        var x = (acc - data.MaxAcceleration) / (data.BaseAcceleration - data.MaxAcceleration);
        x = 1 - x;

        float minNormalizedValue = (31.25f - data.BaseAcceleration) / 31.25f;
        // Mathf.Lerp clamps x to [0, 1], so the result stays between the two bounds. Example with
        // base 25, max 20 and acc 21: x = 0.2, flipped to 0.8; the bounds are 0.2 and 0.36; the
        // result is 0.2 + 0.8 * 0.16 = 0.328, which equals (31.25 - 21) / 31.25.
        return Mathf.Lerp(minNormalizedValue, maxNormalizedValue, x);

    }

    /// <summary>
    /// Performs the same computation as the overload above, for a given acceleration value.
    /// </summary>
    public static float GetAcclerationNormalized(float currentAccleration, CarData data)
    {
        float maxNormalizedValue = GetMaxAcclerationNormalized(data);
        var acc = currentAccleration; // ex: 21
        var x = (acc - data.MaxAcceleration) / (data.BaseAcceleration - data.MaxAcceleration);
        x = 1 - x;

        float minNormalizedValue = (31.25f - data.BaseAcceleration) / 31.25f;
        return Mathf.Lerp(minNormalizedValue, maxNormalizedValue, x);

    }

    /// <summary>
    /// Uses 31.25 minus the value, so a lower MaxAcceleration gives a higher normalized maximum.
    /// </summary>
    public static float GetMaxAcclerationNormalized(CarData data) { return ((31.25f - data.MaxAcceleration) / 31.25f); }


    /// <summary>
    /// 225 is the braking divisor, which makes the normalized braking range [BaseBraking / 225,
    /// MaxBraking / 225].
    /// </summary>
    public static float GetMaxBrakeNormalized(CarData data) { return data.MaxBraking / 225f; }


    //------ NON NORMALIZED -------//

    public static float GetBrake(CarData data, UserCarData userData)
    {
        return ((float)(int)userData.CurrentBrakingLevel / (float)data.MaxBrakingLevel) * (data.MaxBraking - data.BaseBraking) + data.BaseBraking;
    }


    //------ NORMALIZED -------//

    public static float GetBrakeNormalized(CarData data, UserCarData userData)
    {
        float maxNormalizedValue = GetMaxBrakeNormalized(data);
        return MathHelper.ToNewRange(
            GetBrake(data, userData), data.BaseBraking, data.MaxBraking
            , data.BaseBraking / data.MaxBraking * maxNormalizedValue, maxNormalizedValue);

    }

    public static float GetBrakeNormalized(float currentBrake, CarData data)
    {
        float maxNormalizedValue = GetMaxBrakeNormalized(data);

        return MathHelper.ToNewRange(
            currentBrake, data.BaseBraking, data.MaxBraking
            , data.BaseBraking / data.MaxBraking * maxNormalizedValue, maxNormalizedValue);

    }








    //------ NON NORMALIZED -------//
    //------ IS BASED ON UPGRADEABLE SPEC-------//

    public static float GetMaxHandlingNormalized(CarData data) { return data.MaxHandling / 87.5f; }


    /// <summary>
    /// Uses the same level interpolation as GetSpeed, with maxHandlingLevel as the level limit;
    /// 87.5 is the handling divisor.
    /// </summary>
    public static float GetHandle(CarData data, UserCarData userData)
    {
        return ((float)(int)userData.CurrentHandlingLevel / (float)data.maxHandlingLevel) * (data.MaxHandling - data.BaseHandling) + data.BaseHandling;
    }

    public static float GetHandleNormalized(CarData data, UserCarData userData)
    {
        float maxNormalizedValue = GetMaxHandlingNormalized(data);
        return MathHelper.ToNewRange(
            GetHandle(data, userData), data.BaseHandling, data.MaxHandling
            , data.BaseHandling / data.MaxHandling * maxNormalizedValue, maxNormalizedValue);

    }

    public static float GetHandleNormalized(float currentHandle, CarData data)
    {
        float maxNormalizedValue = GetMaxHandlingNormalized( data);
        return MathHelper.ToNewRange(
                currentHandle, data.BaseHandling, data.MaxHandling
                , data.BaseHandling / data.MaxHandling * maxNormalizedValue, maxNormalizedValue);
    }


    //------ NON NORMALIZED -------//
    public static float GetMaxNitroNormalized(CarData data) { return (data.MaxNitroPower) / 1.625f; }

    public static float GetNitro(CarData data, UserCarData userData)
    {
        // Uses the same level interpolation as GetSpeed, with CurrntNitroLevel and MaxNitroLevel;
        // normalized nitro values are divided by 1.625.
        return ((float)(int)userData.CurrntNitroLevel / (float)data.MaxNitroLevel) * (data.MaxNitroPower - data.BaseNitroPower) + data.BaseNitroPower;
    }

    //------ NORMALIZED -------//
    public static float GetNitroNormalized(CarData data, UserCarData userData)
    {
        float maxNormalizedValue = GetMaxNitroNormalized( data);
        return MathHelper.ToNewRange(
            GetNitro(data, userData), data.BaseNitroPower, data.MaxNitroPower
            , data.BaseNitroPower / data.MaxNitroPower * maxNormalizedValue, maxNormalizedValue);
    }

    public static float GetNitroNormalized(float currentNitro, CarData data)
    {
        float maxNormalizedValue = GetMaxNitroNormalized( data);
        return MathHelper.ToNewRange(
            currentNitro, data.BaseNitroPower, data.MaxNitroPower
            , data.BaseNitroPower / data.MaxNitroPower * maxNormalizedValue, maxNormalizedValue);
    }
}
