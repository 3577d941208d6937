/*
 * Connects a chat client, logs in, binds, then joins a group room and sends a greeting, logging
 * each step. Each step starts inside the previous step's callback, which enforces that order, and
 * a failed login or bind stops the chain.
 */
using UnityEngine;
using Xmpp;
using Xmpp.Unity;

public class XmppTest : MonoBehaviour
{
    private UnityXmppClient client;
    void Start()
    {
        client = new UnityXmppClient("shadowracer", "chat-server.example", 5222, true);
        client.Connect((code, extra) =>
        {
            Debug.Log(code);
            // Login is tried whatever code the connect step returned; that code is only logged.
            client.Login("a", "a", (code1, extra1) =>
            {
                if (code1 == ErrorCodes.OK)
                {
                    Debug.Log("Logged In");
                    client.Bind((code2, extra2) =>
                    {
                        if (code2 == ErrorCodes.OK)
                        {
                            Debug.Log("Bind successfull " + client.fullJid);
                            MUCMaster mc = client.Muc;
                            mc.OnUserJoinedRoom += (code3, name) =>
                            {
                                Debug.Log(name + " joined");
                            };
                            mc.OnGotMessage += (code3, msg) =>
                            {
                                // as yields null when the payload is not a room message.
                                var ms = msg as MUCMaster.Message;
                                Debug.Log(ms.User + " : " + ms.message);
                            };
                            mc.JoinRoom("TestCode","room1@conference.shadowracer");
                            // Sent right after the join call, without waiting for a join event.
                            mc.SendMessage("Hello guys");
                            
                        }
                        else
                        {
                            Debug.LogError("Bind Failed");
                        }
                           
                    });
                }
                else
                {
                    Debug.LogError("Login failed");
                }
            });
        });
    }
}
