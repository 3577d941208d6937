/*
 * Gender values for analytics: Undefined at 0, then male and female.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined,
        male,
        female
    }
}
