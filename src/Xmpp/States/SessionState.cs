/*
 * State used after binding succeeds. Each presence, iq or message element is forwarded, as the
 * live XmlReader, to the client's matching callback type, and other nodes are ignored. Refresh
 * sends a get iq carrying a ping with a fresh id.
 */
using System.Xml;

namespace Xmpp.States
{
	public class SessionState: IState{
		XmppClient client;
		public SessionState ()
		{
		}
		public void Init(XmppClient client)
		{
			this.client = client;
		
		}

		public void ProcessInput(XmlReader reader)
		{
			if (reader.NodeType == XmlNodeType.Element) {
				if (reader.LocalName == "presence") {
					client.CallACallback (XmppClient.CallBackType.Prescence, ErrorCodes.OK, reader);
				}
				else if (reader.LocalName == "iq") {
					client.CallACallback (XmppClient.CallBackType.Iq, ErrorCodes.OK, reader);
				}
				else if (reader.LocalName == "message") {
					client.CallACallback (XmppClient.CallBackType.Message, ErrorCodes.OK, reader);
				}
				
			}

		}
		public void CleanUp()
		{
		}
		public void Refresh()
		{
			client.SendIq ("<ping xmlns='urn:xmpp:ping'/>", client.GetUniqueId (), XmppClient.IqType.get);

		}
		public void ProcessRawInput(string xmlText)
		{
		}
	}
}
