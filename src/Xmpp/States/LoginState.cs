/*
 * Handles the server's answer to authentication. A success element opens a fresh stream to
 * client.hostname once; failure or error elements report Login Failure, and the server's new
 * stream element then reports Login OK.
 */
using UnityEngine;
using System.Xml;

namespace Xmpp.States
{
    public class LoginState : IState
    {
        private XmppClient client;
        private bool SentNewStream;

        public void Init(XmppClient client)
        {
            this.client = client;
        }

        public void ProcessInput(XmlReader reader)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == "success")
                {
                    // The flag ensures the new stream header is written only once even if success
                    // is seen again.
                    if (!SentNewStream)
                    {
                        StartNewStream();
                        SentNewStream = true;
                    }
                    return;
                }
                else if (reader.LocalName == "failure" || reader.LocalName == "error")
                {
                    client.CallACallback(XmppClient.CallBackType.Login, ErrorCodes.Failure, null);
                }
                if (reader.LocalName == "stream")
                {
                    client.CallACallback(XmppClient.CallBackType.Login, ErrorCodes.OK, null);
                }
            }
        }

        public void CleanUp()
        {
        }

        private void StartNewStream()
        {
            // The client's hostname fills the to attribute.
            string args = "<stream:stream xmlns='jabber:client' xmlns:stream='http://etherx.jabber.org/streams' to='{0}' version='1.0'>";
            args = string.Format(args, client.hostname);
            client.WriteRaw(args);
        }

        public void Refresh()
        {
        }

        public void ProcessRawInput(string xmlText)
        {
        }
    }
}
