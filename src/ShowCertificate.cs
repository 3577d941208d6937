/*
 * Reads a certificate code from AndroidHelper once at Start and draws it full-screen via OnGUI,
 * showing "NULL" when empty.
 */
using UnityEngine;

public class ShowCertificate : MonoBehaviour {

	private string certificate;
	// Use this for initialization
	void Start () {
		certificate = AndroidHelper.Instance.GetCertificateCode();
	}
	
	void OnGUI() {
		string output = string.IsNullOrEmpty(certificate) ? "NULL" : certificate;
		GUI.Label(new Rect(0, 0, Screen.width, Screen.height), output);
	}
}
