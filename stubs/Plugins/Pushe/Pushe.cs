// Stand-in for the Pushe push-notification SDK: set up at once, with this device's id; no message is ever pushed.
using UnityEngine;

public static class Pushe
{
    public static bool PusheIsInitialized() { return true; }

    public static string GetPusheId() { return "pid_" + SystemInfo.deviceUniqueIdentifier; }
}
