/*
 * Drives an XMPP connection over a raw TCP socket as a sequence of states. Connect opens the
 * socket on a new thread, starts a background reader and sends the stream header. Login and Bind
 * then each swap currentState through ChangeState, and a successful bind moves to the session
 * state. The reader gathers text until it looks like a complete stanza, wraps it in a root element
 * and feeds each node to the current state. The states report back through
 * CallACallback(CallBackType...), which updates Connected, Authenticated and fullJid and raises
 * the user callbacks. Writes from any thread share writingLock, and subclasses decide how
 * callbacks are dispatched, how logging works and how refresh is scheduled.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using Xmpp.States;


namespace Xmpp
{

	/// <summary>
	/// XText whose WriteTo emits its value without escaping, so SendIq can embed caller-supplied
	/// raw XML inside an XElement.
	/// </summary>
	public class XRaw : XText
	{
		public XRaw(string value):base(value) {
			
		}
		public override void WriteTo(XmlWriter w)
		{
			w.WriteRaw(this.Value);
		}
	}
	public abstract class XmppClient : IDisposable
	{
		private readonly bool debug = false;

		#region Properties

		TcpClient tcpClient;
		string ip;
		int port;
		public string fullJid { get; private set;}
		public string hostname { get; private set;}
		IState currentState;
		public bool Connected { get; private set;}
		public bool Authenticated { get; private set;}

		/// <summary>
		/// Created in the constructor and subscribed to the presence and message events, so room
		/// handling sees every such stanza.
		/// </summary>
		public readonly MUCMaster Muc;
		//events
		public event Action<Exception> OnException = (a => { });
		public XmppCallBack OnDisconnected = (a, b) => { };
		private event XmppCallBack OnIq = ((a, b) => { });
		private event XmppCallBack OnPresence = ((a, b) => { });
		private event XmppCallBack OnMessage = ((a, b) => { });

		#endregion Properties


		public abstract void Log(string log);
		public abstract void LogError(string log);

		protected abstract void StartCallingRefresh();
		protected abstract void StopCallingRefresh();



		protected Thread ReadeingThread;

		#region public methods

		public enum CallBackType{
			Connection,
			Login,
			Binding,
			Prescence,
			Iq,
			Message,
			ClosedStream
		}

		/// <summary>
		/// Each Connect, Login and Bind call replaces the matching callback, so only the latest one
		/// is invoked.
		/// </summary>
		private XmppCallBack OnConnenctResult = ((a, b) => { });

		private XmppCallBack OnLoginResult =  ((a, b) => { });

		private XmppCallBack OnBindResult =  ((a, b) => { });

		private ulong currentId;
		private object writingLock = new object();
		private object IdLock = new object();
		public XmppClient(string hostName, string IpAddress, int port = 5222, bool debug = false)
		{
			Connected = Authenticated =  false;
			hostname = hostName;
			ip = IpAddress;
			this.port = port;
			this.debug = debug;
			Muc = new MUCMaster (this);
			OnPresence += Muc.OnPresence;
			OnMessage += Muc.OnMessage;
		}

		public void Connect(XmppCallBack result)
		{
		
			// The state is set before the thread starts, so currentState is in place before any
			// server data reaches the reader.
			ChangeState(new ConnectingState());
			OnConnenctResult = result;
			Thread readingThread = new Thread(ConnectAsync);
			readingThread.Start();
		}

		public void Disconnect()
		{
			
			StopCallingRefresh ();
			ChangeState(new DisconnectingState());
			string closeStreamText = "</stream:stream>";
			WriteRawAsync(closeStreamText);
		}

		public void Login(string username, string password, XmppCallBack loginCallback)
		{
			OnLoginResult = loginCallback;
			ChangeState(new LoginState());
			string plainText = " <auth xmlns =\"urn:ietf:params:xml:ns:xmpp-sasl\" mechanism =\"PLAIN\" client-uses-full-bind-result=\"true\" >{0}</auth>";
			// SASL PLAIN uses "\0user\0password" in UTF-8, base64-encoded; e.g. user "a" with
			// password "b" gives bytes 00 61 00 62, which encode as "AGEAYg==".
			byte[] credintial = System.Text.Encoding.UTF8.GetBytes ("\0" + username + "\0" + password);
			plainText = string.Format (plainText, Convert.ToBase64String (credintial));
			// The blocking socket write runs on its own thread, so Login returns at once.
			Thread thread = new Thread (() => {
				WriteRaw (plainText);
			}
			);
			thread.Start ();
		}

		public void Bind(XmppCallBack onResult)
		{
			OnBindResult = onResult;
			BindingState state = new BindingState ();
			// BindingState becomes current before its request is sent, so the reply is handled by
			// it.
			ChangeState (state);
			Thread thread = new Thread (() => {
				state.SendBindingRequest();
			});
			thread.Start ();
		}

		internal void ConnectionEstablished()
		{
			Connected = true;

		}

		public virtual string GetUniqueDeviceId()
		{
			throw new NotSupportedException();
		}

		public virtual void CallACallback(XmppCallBack callback, ErrorCodes code, object extra)
		{
			callback (code, extra);
		}

		public void CallACallback(CallBackType type, ErrorCodes code, object extra)
		{
		// Connection marks Connected before notifying. Login sets Authenticated only on OK. A
		// successful Binding stores the bound JID from extra, notifies, then switches to
		// SessionState and starts refresh; a failed one only notifies. Presence, Iq and Message
		// fan out to the private events, and ClosedStream disconnects and then disposes.
		switch (type) {
			case CallBackType.Connection:
				ConnectionEstablished();
				CallACallback (OnConnenctResult, code, extra);
				break;
			case CallBackType.Login:
				if (code == ErrorCodes.OK) {
					Authenticated = true;
				}
				CallACallback (OnLoginResult, code, extra);
				break;
			case CallBackType.Binding:
				if (code == ErrorCodes.OK) {
					fullJid = extra.ToString ();
					CallACallback (OnBindResult, code, extra);
					ChangeState (new SessionState ());
					StartCallingRefresh ();
				}
				else {
					CallACallback (OnBindResult, code, extra);
				}
				break;
			case CallBackType.Prescence:
				OnPresence.Invoke (code, extra);
				break;
			case CallBackType.Iq:
				OnIq.Invoke (code, extra);
				break;
			case CallBackType.Message:
				OnMessage.Invoke (code, extra);
				break;
			case CallBackType.ClosedStream:
				Disconnected ();
				Dispose ();
				break;
			default:
				throw new ArgumentOutOfRangeException ("type");
		}
		}
		public enum IqType{
			set,
			get
		}
		public void SendIq(XElement innerChild, string id, IqType type)
		{
			
			// The enum names "set" and "get" are written directly as the iq type attribute.
			var iq = new XElement ("iq", new XAttribute("id", id), new XAttribute ("type", type.ToString ()));
			iq.Add (innerChild);
			WriteXml (iq);
		}

		public void SendIq(string innerChildRawXml, string id, IqType type)
		{
			
			var iq = new XElement ("iq", new XAttribute("id", id), new XAttribute ("type", type.ToString ()));
			iq.Add (new XRaw(innerChildRawXml));
			WriteXml (iq);
		}
		public string GetUniqueId()
		{
			// The lock keeps concurrent callers from reading the same counter value. The id is the
			// device id followed by the counter, e.g. prefix "d" gives "d0", then "d1". The base
			// GetUniqueDeviceId throws, so a subclass has to override it before pings or messages
			// are sent.
			lock (IdLock) {
				ulong tempId = currentId;
				currentId++;
				return GetUniqueDeviceId () + tempId;
			}

		}

		public string EscapeXml(string text)
		{
			// "&" is replaced first so the entities produced by the later replacements are not
			// escaped again; "<" becomes "&lt;", not "&amp;lt;".
			return text.Replace ("&", "&amp;")
				.Replace ("<", "&lt;")
				.Replace (">", "&gt;")
				.Replace ("\"", "&quot;")
				.Replace ("\'", "&apos;");
		}

		public string UnescapeXml(string text)
		{
			return text.Replace ("&amp;", "&")
				.Replace ("&lt;", "<")
				.Replace ("&gt;", ">")
				.Replace ("&quot;", "\"")
				.Replace ("&apos;", "\'");
		}

		protected virtual void HandleError(Exception e)
		{
			OnException (e);
		}

		#endregion public methods

		public void Refresh()
		{
			// A subclass's refresh schedule calls this; in SessionState the result is a ping iq.
			lock (currentState) {
				if (currentState != null) {
					currentState.Refresh ();
				}
			}
		}
		#region private methods
		/// <summary>
		/// Runs on the thread started by Connect. The reader thread is a background thread, so it
		/// does not keep the process alive. A failed connect reports SocketError through the
		/// connect callback.
		/// </summary>
		private void ConnectAsync()
		{
			try {
				tcpClient = new TcpClient (ip, port);
				ReadeingThread = new Thread (ListeningForData);
				ReadeingThread.IsBackground = true;
				ReadeingThread.Start ();
				var header = "<stream:stream to=\"{0}\" version = \"1.0\" xmlns = \"jabber:client\" xmlns:stream=\"http://etherx.jabber.org/streams\" > ";
				header = string.Format (header, hostname);
				WriteRaw (header);
			}
			catch (SocketException) {
				lock (OnConnenctResult) {
					CallACallback (OnConnenctResult, ErrorCodes.SocketError, null);
				}
			}
	

		}

		/// <summary>
		/// Each call starts its own thread, so two async writes are not guaranteed to reach the
		/// socket in call order.
		/// </summary>
		public void WriteRawAsync(string text)
		{
			Thread thread = new Thread (() => {
				WriteRaw (text);
			});
			thread.Start ();
		}

		public void WriteXmlAsync(XElement element)
		{
			Thread thread = new Thread (() => {
				WriteXml (element);
			});
			thread.Start ();
		}

		/// <summary>
		/// Text is written only while the socket reports connected; otherwise it is dropped. Socket
		/// and IO errors trigger Disconnected only if the socket then reports not connected,
		/// ArgumentException is ignored, and any other error goes to HandleError.
		/// </summary>
		public void WriteRaw(string text)
		{
			try {
				lock (writingLock) {
					if (tcpClient != null && tcpClient.Connected) {
						// The writer is flushed but not disposed, because disposing a StreamWriter
						// also closes the shared network stream.
						var writer = new StreamWriter (tcpClient.GetStream ());
						writer.Write (text);
						writer.Flush ();
						if (debug) {
							Log ("Sent: " + text);
						}
					}
				}
			}
			catch (SocketException) {
				if (!tcpClient.Connected) {
					Disconnected ();
				}
			}
			catch (IOException) {
				if (!tcpClient.Connected) {
					Disconnected ();
				}

			}
			catch (ArgumentException) {
			}
			catch (Exception e) {
				HandleError (e);
			}
		}

		public enum MessageType{
			normal, chat, groupchat, headline
		}

		public void SendMessage(string to, string message, MessageType type)
		{
			// {3} is the id and {2} the escaped body; only the body text is escaped, while the
			// recipient is inserted as given.
			var messageXmlTxt = "<message to='{0}' type='{1}' id='{3}'><body>{2}</body></message>";
			var id = "mes" + GetUniqueId ();
			message = EscapeXml (message);
			messageXmlTxt = string.Format (messageXmlTxt, to, type.ToString (), message, id);
			WriteRawAsync (messageXmlTxt);
		}
		public void WriteXml(XElement element)
		{


			try {
				lock (writingLock) {
					var writer = new StreamWriter (tcpClient.GetStream ());
					writer.Write (element);
					writer.Flush ();
				}
				if (debug) {
					Log ("Sent: " + element);
				}
			}
			catch (SocketException) {
				if (!tcpClient.Connected) {
					Disconnected ();
				}
			}
			catch (IOException) {
				if (!tcpClient.Connected) {
					Disconnected ();
				}

			}
			catch (Exception e) {
				Log ("Connected: " + tcpClient.Connected);
				HandleError (e);
			}
		}

		/// <summary>
		/// Copies in 4096-byte chunks until Read returns 0 and returns the total; e.g. 10000 bytes
		/// go as 4096, 4096 and 1808.
		/// </summary>
		public static long CopyStream(Stream source, Stream target)
		{
			const int bufSize = 0x1000;
			byte[] buf = new byte[bufSize];
			int bytesRead = 0;
			long i = 0;
			while ((bytesRead = source.Read(buf, 0, bufSize)) > 0) {
				target.Write(buf, 0, bytesRead);
				i += bytesRead;
			}
			return i;
		}


		static readonly string[] closingTagWhiteList = new string[] {
			"message", "presence", "iq", "stream", "enable", "enabled", "failed", "failure", "auth", "success"};

		/// <summary>
		/// Judges whether the buffered text ends a stanza. It must end with '&gt;', and the tag
		/// starting at the last '&lt;' must contain '/' or "stream" and one of the whitelisted
		/// names. E.g. "...&lt;/body&gt;&lt;/message&gt;" and "&lt;presence/&gt;" pass, while
		/// "&lt;message&gt;&lt;body&gt;hi" fails.
		/// </summary>
		private bool IsEndOfStream(string xmlText)
		{
			if (!xmlText.EndsWith (">")) {
				return false;
			}

			var lastAngleIdx = xmlText.LastIndexOf ('<');
			if (lastAngleIdx < 0) {
				return false;
			}
			var lastTag = xmlText.Substring (lastAngleIdx);
			if (!lastTag.Contains ("/") && !lastTag.Contains ("stream")) {
				return false;
			}
			for (int i = 0; i < closingTagWhiteList.Length; i++) {
				if (lastTag.Contains (closingTagWhiteList [i])) {
					return true;
				}
			}
			return false;
		}

		private void ListeningForData()
		{
			// ns is used only to poll DataAvailable; sr decodes characters from the same stream.
			NetworkStream ns = tcpClient.GetStream();
			StreamReader sr = new StreamReader (tcpClient.GetStream ());

			var currentText = string.Empty;
			try {
				
				while (true) {
				
				
					// Polls DataAvailable continuously until bytes arrive.
					while (!ns.DataAvailable) {
					}; // loop until data is available
				
				
					var builder = new StringBuilder ();
				
					char[] buffer = new char[1024];
					// Each pass takes whatever has arrived so far, which may be part of a stanza
					// or several stanzas.
					while (ns.DataAvailable) {
					
						int length;
					
					
						length = sr.Read (buffer, 0, buffer.Length);
					
							
						if (length <= 0) {
						break;
					
						}
						// The whole buffer is turned into a string and then cut to length, so
						// characters left over from an earlier, longer read are dropped.
						var newText = new string (buffer);
						newText = newText.Substring (0, length);
						builder.Append (newText);
					}

					var xmlText = currentText + builder.ToString ();
					xmlText = xmlText.Replace ("\0", string.Empty);
				
				
				
					if (IsEndOfStream (xmlText)) {
						currentText = string.Empty;
					} else {
						// Incomplete text is kept and prefixed to the next chunk until
						// IsEndOfStream accepts it.
						currentText = xmlText;
						continue;
					}
				
					// An XML declaration is only allowed at the start of a document, so it has to
					// go before the text is wrapped in a root element.
					xmlText = xmlText.Replace (@"<?xml version='1.0'?>", string.Empty);
				
					if (debug) {
						Log ("Recived: " + xmlText);
					}
					// Wrapping lets several sibling stanzas parse as one document. Text that still
					// fails to parse, such as an unclosed stream opening tag, reaches the current
					// state as a raw string in the catch below.
					xmlText = string.Format ("<root>{0}</root>", xmlText);
					using (StringReader stringReader = new StringReader (xmlText)) {
						try {
							
							XmlReader reader = XmlReader.Create (stringReader);
							// A closing stream tag anywhere in the batch ends the session, and the
							// other stanzas in that batch are not processed.
							if (xmlText.Contains ("</stream:stream>")) {
								CallACallback (CallBackType.ClosedStream, ErrorCodes.OK, null);
							} else {
								
								// Every node is passed on, so each state must check NodeType and
								// LocalName itself.
								while (reader.Read ()) {
									if (currentState != null) {
										currentState.ProcessInput (reader);
									}
								}
								
							}
							
							
						} catch (XmlException xmlException) {
							if (currentState != null) {
								currentState.ProcessRawInput (xmlText);
							}
							LogError (xmlException.Message);
							
						}
						
					}
				
				
				}
			}
			catch (SocketException) {
				if (!tcpClient.Connected) {
					Disconnected ();
				}
			}
			catch (IOException) {
				if (!tcpClient.Connected) {
					Disconnected ();
				}
			}
			catch (Exception e) {
				HandleError (e);
			} 
		}

		/// <summary>
		/// The old state is cleaned up before the new one is initialised with this client.
		/// </summary>
		private void ChangeState(IState newState)
		{
			if (currentState != null) {
				currentState.CleanUp ();
			}
			currentState = newState;
			currentState.Init (this);
		}

		#endregion private methods

		/// <summary>
		/// Clears both flags, stops refresh and reports SocketError through OnDisconnected using
		/// the subclass's dispatch.
		/// </summary>
		private void Disconnected()
		{
			Connected =  false;
			Authenticated = false;
			StopCallingRefresh ();
			CallACallback (OnDisconnected, ErrorCodes.SocketError, null);
			if (debug) {
				Log ("Disconnected");
			}
		}

		public void Dispose()
		{
			// Closes the socket only while it still reports connected.
			if (tcpClient != null && tcpClient.Connected) {
				tcpClient.Close ();
			}
			if (ReadeingThread != null && ReadeingThread.IsAlive) {
				tcpClient.Close (); // Thread.Abort is not supported on .NET: a closed socket ends the reading loop
			}
		}
	}
}
