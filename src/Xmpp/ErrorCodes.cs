/*
 * Result codes from OK at 0 to Failure at 3, and a callback that takes a code plus extra data.
 */
namespace Xmpp
{
    public enum ErrorCodes
    {
        OK = 0,
        SocketError = 1,
        HostUnknown = 2,
        Failure = 3
    }
    public delegate void XmppCallBack(ErrorCodes code, object extra);
}
