// Stand-in for the Java side of the engine's player (com.unity3d.player): the current activity and messages from Java plug-ins to GameObjects.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        // A Java plug-in's call back to the scripts: the named method of the named GameObject, with one string.
        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            var target = GameObject.Find(gameObjectName);
            if (target == null)
            {
                Debug.LogWarning("UnitySendMessage: object " + gameObjectName + " not found");
                return;
            }
            target.SendMessage(methodName, message);
        }
    }

    // The game's activity.
    public class UnityPlayerActivity : android.app.Activity
    {
        public void shareText(string subject, string text, string chooserTitle)
        {
            Debug.Log("Share: " + subject + " | " + text);
        }
    }
}
