/*
 * Adapts XmppClient to Unity by handing every callback to one MainThreadHelper component on a
 * GameObject kept across scene loads, so handlers are queued rather than called directly from
 * socket threads. The helper and the device id are static: the first instance creates them, and
 * later instances reuse the helper after clearing its queued callbacks. Starting and stopping
 * refresh also pass through that queue.
 */
using System;
using UnityEngine;

namespace Xmpp.Unity
{
	public class UnityXmppClient:XmppClient{
		public UnityXmppClient(string hostName, string IpAddress, int port =5222, bool debug = false):base(hostName, IpAddress, port, debug)
		{
			if (helper == null) {
				GameObject obj = new GameObject ("XmppMainThreadHelper");
				UnityEngine.Object.DontDestroyOnLoad (obj);
				helper = obj.AddComponent<MainThreadHelper> ();
				// Set only when the helper is first created; GetUniqueId uses it as the prefix of
				// every stanza id.
				uniqueId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
			} else {
				helper.ClearQueue ();
			}
		}

		static MainThreadHelper helper = null;


		public override void CallACallback(XmppCallBack callback, ErrorCodes code, object extra)
		{
			helper.Enque (callback, code, extra);
		}
		static string uniqueId;
		public override string GetUniqueDeviceId()
		{
			return uniqueId;
		}
		protected override void HandleError(Exception e)
		{
			base.HandleError (e);
		}
		public override void Log(string log)
		{
			UnityEngine.Debug.Log (log);
		}

		public override void LogError(string log)
		{
			UnityEngine.Debug.LogError (log);
		}

		protected override void StartCallingRefresh()
		{
			
			// Starting refresh is deferred through the helper's queue like any callback, rather
			// than being called on the caller's thread.
			CallACallback ((x, y) => { helper.StartCallingRefresh (this); }, ErrorCodes.OK, null);
		}

		protected override void StopCallingRefresh()
		{
			
			CallACallback ((x, y) => {
				helper.StopCallingRefresh();
			}, ErrorCodes.OK, null);
		}

		public void OnDestroy()
		{
			Dispose ();
		}
	}
}
