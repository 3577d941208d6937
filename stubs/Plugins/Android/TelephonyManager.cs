// Stand-in for the device's android.telephony.TelephonyManager: the phone's IMEI.
namespace android.telephony
{
    public class TelephonyManager
    {
        // The emulator's IMEI.
        public static string Imei = "358240051111110";

        public string getDeviceId() { return Imei; }
        public string getImei() { return Imei; }
    }
}
