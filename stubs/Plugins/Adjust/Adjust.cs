// Stand-in for the Adjust attribution SDK's Adjust and AdjustEvent: events are tracked nowhere.
namespace com.adjust.sdk
{
    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent) { }
    }

    public class AdjustEvent
    {
        private readonly string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }
}
