using UnityEngine;

/// <summary>
/// FileHelper's hidden object: writes the changed save data to disk at the end of each frame, and
/// when the app is paused or quits.
/// </summary>
public class FileHelperAgent : MonoBehaviour
{
    void LateUpdate()
    {
        FileHelper.WriteToDisk();
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
            FileHelper.WriteToDisk();
    }

    void OnApplicationQuit()
    {
        FileHelper.WriteToDisk();
    }
}
