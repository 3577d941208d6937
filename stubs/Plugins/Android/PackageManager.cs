// Stand-in for the device's android.content.pm.PackageManager and PackageInfo: the installed game's version code.
namespace android.content.pm
{
    public class PackageManager
    {
        public PackageInfo getPackageInfo(string packageName, int flags) { return new PackageInfo(); }
    }

    public class PackageInfo
    {
        // The version code the game was built with (VersionCheck.BundleVersion).
        public static int InstalledVersionCode = 52;

        public int versionCode = InstalledVersionCode;
    }
}
