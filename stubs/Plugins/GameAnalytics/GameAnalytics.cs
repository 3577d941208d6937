// Stand-in for the GameAnalytics SDK: events are sent nowhere.
namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize() { }

        public static void NewDesignEvent(string eventName, float eventValue) { }
    }
}
