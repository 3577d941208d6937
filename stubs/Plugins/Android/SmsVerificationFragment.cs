// Stand-in for the device's SMS reader plug-in (com.ZenvoTor.smsverification.SmsVerificationFragment): permission granted, no SMS arrives.
using UnityEngine;

namespace com.ZenvoTor.smsverification
{
    public static class SmsVerificationFragment
    {
        public static void start() { Debug.Log("SMS listening started"); }
        public static void stop() { Debug.Log("SMS listening stopped"); }
        public static bool checkPermissions() { return true; }
    }
}
