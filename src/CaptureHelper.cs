using System.IO;
using UnityEngine;

public class CaptureHelper : MonoBehaviour {
	public string folder = "ScreenshotFolder";
	public int frameRate = 25;
	
	void  Start () {
		// Set the playback framerate (real time will not relate to game time after this).
		Time.captureFramerate = frameRate;
		// Create the folder
		Directory.CreateDirectory (folder);
	}
	
	void  Update () {
		// Append filename to folder name (format is '0005 shot.png"')
		string name = string.Format("{0}/{1:D04} shot.png", folder, Time.frameCount );
		
		// Capture the screenshot to the specified file.
		ScreenCapture.CaptureScreenshot(name);
	}
}
