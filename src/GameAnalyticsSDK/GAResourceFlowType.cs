/*
 * Resource flow direction, explicitly numbered: Undefined 0, Source 1, Sink 2.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source = 1,
        Sink = 2
    };
}
