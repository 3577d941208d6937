using UnityEngine;

public interface IDownloaderListener
{
    void Done();
    /// <summary>
    /// The reason is the download service's error code (see FailReason).
    /// </summary>
    void Failed(FailReason reason);
    void Progress(float value);
}
