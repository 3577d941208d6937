using UnityEngine;

public interface IDownloaderListener
{
    void Done();
    /// <summary>
    /// The reason is a plain int; this interface gives no fixed meanings.
    /// </summary>
    void Failed(int reason);
    void Progress(float value);
}
