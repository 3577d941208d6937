/*
 * Watches the opening of an XMPP stream. It first waits for the server's stream:stream header,
 * then treats the next node as the verdict: an error reports HostUnknown, anything else reports OK
 * and tells the client the connection is up. ProcessRawInput applies the same check to raw text,
 * requiring "<stream:features>" for success, and connectionEstablished keeps both paths from
 * reporting success twice.
 */
using UnityEngine;
using System.Xml;

namespace Xmpp.States
{
    public class ConnectingState : IState
    {
        XmppClient client;
        bool ReadStreamHeader = false;
        bool connectionEstablished = false;

        public void Init(XmppClient client)
        {
            this.client = client;
        }

        public void ProcessInput(XmlReader reader)
        {
            // Nodes of a wrapper element named root are skipped entirely.
            if (reader.LocalName == "root")
                return;
            if (!ReadStreamHeader)
            {
                // Before the header arrives, every other node is ignored.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "stream:stream")
                    {
                        ReadStreamHeader = true;
                        client.Log("ReadStreamHeader");
                    }
                }
            }
            else
            {
                if (connectionEstablished) return;

                // Any non-error node after the header counts as success, not only elements.
                if (reader.LocalName == "error")
                {
                    client.Log("connection error");
                    client.CallACallback(XmppClient.CallBackType.Connection, ErrorCodes.HostUnknown, null);
                }
                else
                {
                    client.Log("connection established");
                    connectionEstablished = true;
                    client.CallACallback(XmppClient.CallBackType.Connection, ErrorCodes.OK, null);
                    client.ConnectionEstablished();
                }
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
            // Raw text is judged only after ProcessInput has seen the stream header.
            if (ReadStreamHeader)
            {
                if (connectionEstablished) return;

                // Plain substring match, so any text containing "error" reports HostUnknown; text
                // with neither marker is ignored.
                if (xmlText.Contains("error"))
                {
                    client.Log("connection error");
                    client.CallACallback(XmppClient.CallBackType.Connection, ErrorCodes.HostUnknown, null);
                }
                else if (xmlText.Contains("<stream:features>"))
                {
                    client.Log("connection established");
                    connectionEstablished = true;
                    client.CallACallback(XmppClient.CallBackType.Connection, ErrorCodes.OK, null);
                    client.ConnectionEstablished();
                }
            }
        }
    }
}
