// Stand-in for the device's android.content.Context and android.app.Activity: package, system services, intents, the UI thread.
using UnityEngine;

namespace android.content
{
    public class Context
    {
        public const string TELEPHONY_SERVICE = "phone";

        public string getPackageName() { return Application.identifier; }

        public pm.PackageManager getPackageManager() { return new pm.PackageManager(); }

        public object getSystemService(string name)
        {
            return name == TELEPHONY_SERVICE ? new android.telephony.TelephonyManager() : null;
        }
    }
}

namespace android.app
{
    public class Activity : android.content.Context
    {
        readonly android.content.Intent launchIntent = new android.content.Intent("android.intent.action.MAIN", null);

        // This stand-in has one thread: the runnable runs at once.
        public void runOnUiThread(AndroidJavaRunnable runnable) { runnable(); }

        public android.content.Intent getIntent() { return launchIntent; }

        public void startActivity(android.content.Intent intent)
        {
            Debug.Log("startActivity: " + intent);
        }
    }
}
