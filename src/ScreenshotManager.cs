using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Saves a capture of the screen as a PNG in an album folder and reports the file's path.
/// </summary>
public static class ScreenshotManager
{
    public static event Action<string> ScreenshotFinishedSaving;

    public static IEnumerator Save(string fileName, string albumName, bool includeDate)
    {
        // The frame must be drawn before it is captured.
        yield return new WaitForEndOfFrame();

        if (includeDate)
            fileName += "_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
        string folder = Path.Combine(Application.persistentDataPath, albumName);
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, fileName + ".png");
        File.WriteAllBytes(path, ScreenCapture.CaptureScreenshotAsTexture().EncodeToPNG());

        if (ScreenshotFinishedSaving != null)
            ScreenshotFinishedSaving(path);
    }
}
