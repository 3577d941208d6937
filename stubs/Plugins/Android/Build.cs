// Stand-in for the device's android.os.Build (Java android.os.Build$VERSION): the Android version.
namespace android.os
{
    public static class Build
    {
        public static class VERSION
        {
            public static int SDK_INT = 28;
        }
    }
}
