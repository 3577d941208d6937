// Stand-in for the operator service's Java enum com.calranix.vas3gapi.util.Vas3gTimeType.
namespace com.calranix.vas3gapi.util
{
    public enum Vas3gTimeType { Day, Week, Month }
}
