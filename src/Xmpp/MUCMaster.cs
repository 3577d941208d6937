/*
 * Tracks one multi-user chat room for an XmppClient. JoinRoom records the room and sends a
 * presence to room/nickname. Presence and message stanzas that the client routes to OnPresence and
 * OnMessage are kept only when their sender starts with that room. Each kept stanza is reduced to
 * the nickname after the first '/' and passed to OnUserJoinedRoom, OnUserLeftRoom or OnGotMessage
 * through the client's CallACallback, so the client decides which thread runs the handlers.
 * SendMessage posts groupchat text to the same room, so JoinRoom has to be called first.
 */
using System;
using System.Linq;
using System.Xml;

namespace Xmpp
{
	public class MUCMaster{
		 public XmppCallBack OnUserJoinedRoom =( (ErrorCodes a,object b)=>{});
		 public XmppCallBack OnUserLeftRoom = ((ErrorCodes a,object b)=>{});
		public XmppCallBack OnGotMessage = ((ErrorCodes a,object b)=>{});
		XmppClient client;
		/// <summary>
		/// Holds only the most recent room passed to JoinRoom; a later join replaces it for
		/// filtering and sending.
		/// </summary>
		string joinedRoom;
		public MUCMaster(XmppClient client)
		{
			this.client = client;
		}
		public void JoinRoom(string nickname, string room)
		{
			joinedRoom = room;
			string join = "<presence from='{0}' to='{1}/{2}'/>";
			// Room r and nickname n give to='r/n', which asks to join r under nickname n; from is
			// the JID bound during Bind.
			join = string.Format (join, client.fullJid, room, nickname);
			client.WriteRawAsync (join);
		}

		void OnIq(ErrorCodes code, object reader)
		{
			var xmlParser = reader as XmlReader;
			if (xmlParser != null) {
			}
		}

		public void OnPresence(ErrorCodes code, object reader)
		{
			var xmlParser = reader as XmlReader;
			if (xmlParser != null) {
				var presenceFrom = xmlParser ["from"];
				// Prefix match on the room address; presence from any other sender is ignored.
				if (presenceFrom.StartsWith (joinedRoom)) {
				
					if (xmlParser ["type"] == "unavailable") {
						// Everything after the first '/' is the occupant nickname, e.g. "r/bob"
						// becomes "bob".
						int idx = presenceFrom.IndexOf ('/');
						presenceFrom = presenceFrom.Substring (idx + 1);
						var info = new LeavingInfo (presenceFrom);
						// A status element with code 307 marks the departure as a kick.
						// ReadToFollowing moves the reader, so the code attribute is read from
						// that status element.
						if (xmlParser.ReadToFollowing ("status") && xmlParser ["code"] == "307") {
						info.type = LeavingInfo.Type.Kicked;
						}
						client.CallACallback (OnUserLeftRoom, ErrorCodes.OK, info);
					} else {
						// Any presence type other than unavailable is reported as a join, carrying
						// only the nickname.
						int idx = presenceFrom.IndexOf ('/');
						presenceFrom = presenceFrom.Substring (idx + 1);
						client.CallACallback (OnUserJoinedRoom, ErrorCodes.OK, presenceFrom);
					}
				
				}
			}
		}
		

		/// <summary>
		/// Payload for OnUserLeftRoom: the nickname, and a type that starts as Normal and becomes
		/// Kicked only on status 307.
		/// </summary>
		public class LeavingInfo{
			
			public string nick{get;private set;}
			public Type type{get;set;}
			public enum Type{
				Normal,
				Kicked
			}
			public LeavingInfo(string nickname)
			{
				nick = nickname;
				type = Type.Normal;
			}
		}


		/// <summary>
		/// Payload for OnGotMessage; dateTime stays null when no stamp is given, otherwise it is
		/// DateTime.Parse of the stamp.
		/// </summary>
		public class Message{
			public string User{get;private set;}
			public string message{get;private set;}
			public System.DateTime? dateTime{get;private set;}
			public Message(string user, string msg, string stamp)
			{
				User = user;
				message = msg;
				if (stamp != null) {
					dateTime = System.DateTime.Parse (stamp);
				}
			}
		}

		public void OnMessage(ErrorCodes code, object reader)
		{
			var xmlParser = reader as XmlReader;
			if (xmlParser != null) {
				var userFrom = xmlParser ["from"];
				if (userFrom.StartsWith (joinedRoom)) {
					int idx = userFrom.IndexOf ('/');
					userFrom = userFrom.Substring (idx + 1);
					// The first Read lands on the body's text node, whose Value is the message.
					// The next two Reads step past that text and the closing body tag, so a delay
					// element directly after body can be checked.
					xmlParser.ReadToFollowing ("body");
					xmlParser.Read ();
					var text = xmlParser.Value;
					string stamp = null;
					xmlParser.Read();
					xmlParser.Read ();
					// Only a delay element immediately after body supplies the timestamp;
					// otherwise stamp stays null.
					if (xmlParser.NodeType == XmlNodeType.Element && xmlParser.LocalName == "delay") {
						stamp = xmlParser ["stamp"];
					}
					var message = new MUCMaster.Message (userFrom, text, stamp);
					 client.CallACallback (OnGotMessage, ErrorCodes.OK, message);
				}
			}
		}

		public void SendMessage(string text)
		{
			client.SendMessage (joinedRoom, text, XmppClient.MessageType.groupchat);
		}
	}
}
