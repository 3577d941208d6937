/// <summary>
/// Asks the game server where the chat (XMPP) server is: its domain (host), address and port.
/// </summary>
public class GetXmppServer : BaseRequest<ChatMenu.XmppServerData>
{
    public GetXmppServer(OnResponseDelegate callback) : base("Highwayracerusers/getXmppServer", callback) { }
}
