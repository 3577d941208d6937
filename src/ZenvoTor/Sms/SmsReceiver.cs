/*
 * Lazily created singleton that persists across scenes and bridges to a Java SMS verification
 * class. Static Java calls start and stop listening and check permissions. OnGotSms parses a JSON
 * string with sender and message fields and raises OnSmsReceived with them.
 */
using UnityEngine;
using System;

namespace ZenvoTor.Sms
{
	public class SmsReceiver : MonoBehaviour
	{
		public static SmsReceiver Instance
		{
			get
			{
				if (instance == null)
				{
					GameObject SMSMessageListenerObj = new GameObject("DormevoSmsReader");
					// Survives scene loads and stays out of the hierarchy view.
					DontDestroyOnLoad(SMSMessageListenerObj);
					SMSMessageListenerObj.hideFlags = HideFlags.HideInHierarchy;
					instance = SMSMessageListenerObj.AddComponent<SmsReceiver>();
					// myClass is assigned only here, so the listening and permission methods need
					// the instance from this property.
					instance.myClass = new AndroidJavaClass("com.ZenvoTor.smsverification.SmsVerificationFragment");
				}

				return instance;
			}
		}

		AndroidJavaClass myClass;
		public event Action<string, string> OnSmsReceived;
		static SmsReceiver instance;

		void Awake()
		{
			// Removes extra components added outside Instance; only the component is destroyed,
			// not its GameObject.
			if (instance != null && instance != this)
			{
				Destroy(this);
				return;
			}
		}

		public void StartListening()
		{
			myClass.CallStatic("start");
		}

		public void StopListening()
		{
			myClass.CallStatic("stop");
		}

		public bool CheckPermissions()
		{
			return myClass.CallStatic<bool>("checkPermissions");
		}

		void OnGotSms(string data)
		{
			// A field absent from the JSON stays null.
			SmsData smsData = JsonUtility.FromJson<SmsData>(data);

			if(OnSmsReceived != null)
			{
				OnSmsReceived(smsData.sender, smsData.message);
			}
		}

		/// <summary>
		/// Editor context-menu entry that sends a sample message through the same parsing path.
		/// </summary>
		[ContextMenu("GotTestSMS")]
		void GotTestSMS()
		{
			OnGotSms("{\"sender\":\"+10000000000\",\"message\":\"Test2\"}");
		}

		/// <summary>
		/// Field names must match the JSON keys for JsonUtility to fill them.
		/// </summary>
		[Serializable]
		class SmsData
		{
			public string sender;
			public string message;
		}
	}
}
