/*
 * Holds the chat server's address, host and port, with the port kept as text that ChatMenu parses.
 */
using Xmpp;
using static Xmpp.MUCMaster;
using Xmpp.Unity;

public partial class ChatMenu
{
	public class XmppServerData
	{
		public string address;

		public string host;

		public string port;
	}
}
