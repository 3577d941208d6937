// Stand-in for the device's android.content.Intent and android.net.Uri.
namespace android.content
{
    public class Intent
    {
        readonly string action;
        readonly android.net.Uri data;

        public Intent(string action, android.net.Uri uri) { this.action = action; data = uri; }

        // The game is launched with no extras.
        public string getStringExtra(string name) { return null; }

        public override string ToString() { return action + " " + data; }
    }
}

namespace android.net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }

        public static Uri parse(string uriString) { return new Uri(uriString); }

        public override string ToString() { return text; }
    }
}
