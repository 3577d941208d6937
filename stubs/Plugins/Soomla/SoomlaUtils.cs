// Stand-in for the Soomla store SDK's namespace: the scripts import it and call nothing of it.
namespace Soomla
{
    public static class SoomlaUtils
    {
    }
}
