/*
 * State contract: Init with an XmppClient, then XML or raw text input, Refresh and CleanUp.
 */
using System.Xml;

namespace Xmpp.States
{
    public interface IState
    {
        void Init(XmppClient client);
        void ProcessInput(XmlReader reader);

        void CleanUp();

        void Refresh();
        void ProcessRawInput(string xmlText);
    }
}
