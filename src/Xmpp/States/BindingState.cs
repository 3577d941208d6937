/*
 * Performs XMPP resource binding. SendBindingRequest sends a bind IQ whose id comes from the
 * device id, and ProcessInput waits for the result IQ with that id, reads the server-assigned JID
 * and reports it through the Binding callback. Later matching results repeat the stored JID, and
 * any error IQ reports Failure.
 */
using System.Xml;

namespace Xmpp.States
{
    public class BindingState : IState
    {
        private XmppClient client;
        /// <summary>
        /// Id of the last request sent; result IQs carrying any other id are ignored.
        /// </summary>
        private string SentId;
        private bool doneTest;
        private bool binded;
        string fullJid;

        public void Init(XmppClient client)
        {
            this.client = client;
        }

        public void ProcessInput(XmlReader reader)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "iq")
            {
                string type = reader["type"];
                if (type == "result" && reader["id"] == SentId)
                {
                    if (!binded)
                    {
                        // Moves to the jid element and reads its text child, whose value is the
                        // full JID.
                        reader.ReadToFollowing("jid");
                        reader.Read();
                        binded = true;
                        fullJid = reader.Value;
                        client.CallACallback(XmppClient.CallBackType.Binding, ErrorCodes.OK, reader.Value);
                    }
                    else
                    {
                        client.CallACallback(XmppClient.CallBackType.Binding, ErrorCodes.OK, fullJid);
                    }
                }
                else if (type == "error")
                {
                    // Error IQs are reported whatever their id.
                    client.CallACallback(XmppClient.CallBackType.Binding, ErrorCodes.Failure, null);
                }
            }
        }

        public void CleanUp()
        {
        }

        public void SendBindingRequest()
        {
            string BindingData = "<iq type='set' id='{0}'><bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'/></iq>";
            // The "bind" suffix keeps this id distinct from the "session" one built from the same
            // device id.
            SentId = client.GetUniqueDeviceId() + "bind";
            BindingData = string.Format(BindingData, SentId);
            client.WriteRaw(BindingData);
        }

        private void StartSession()
        {
            string SessionData = "<iq type='set' id='{0}'><session xmlns='urn:ietf:params:xml:ns:xmpp-session'/></iq>";
            SentId = client.GetUniqueDeviceId() + "session";
            SessionData = string.Format(SessionData, SentId);
            client.WriteRaw(SessionData);
        }

        public void Refresh()
        {

        }

        public void ProcessRawInput(string xmlText)
        {
        }
    }
}
