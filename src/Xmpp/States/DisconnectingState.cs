/*
 * After a disconnect, waits for the server to close its stream and reports ClosedStream with OK;
 * all other input is ignored.
 */
using System.Xml;
using Xmpp.Unity;

namespace Xmpp.States
{
    public class DisconnectingState : IState
    {
        private XmppClient client;

        public void Init(XmppClient client)
        {
            this.client = client;
        }

        public void ProcessInput(XmlReader reader)
        {
            // Matches the closing </stream:stream> tag by local name.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "stream")
            {
                client.CallACallback(XmppClient.CallBackType.ClosedStream, ErrorCodes.OK, null);
            }
        }

        public void CleanUp()
        {
        }


        public void Refresh()
        {

        }

        public void ProcessRawInput(string xmlText)
        {
        }
    }
}
