/*
 * Tracks background downloads started through AndroidHelper and reports their progress, completion
 * and failure to per-download listeners keyed by id. DownloadFile registers a listener and starts
 * a once-per-second polling coroutine. DownloadDone and DownloadFailed take a JSON payload
 * carrying the id, notify the matching listener and drop it. The component lives on its own
 * GameObject that survives scene loads.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;
public class DownloaderService : MonoBehaviour
{
    private static DownloaderService instance;
    /// <summary>
    /// First access creates the DownloadAgent object and marks it DontDestroyOnLoad, so the
    /// listener table outlives scene changes.
    /// </summary>
    public static DownloaderService Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject DownloadAgent = new GameObject("DownloadAgent");
                instance = DownloadAgent.AddComponent<DownloaderService>();
                DontDestroyOnLoad(DownloadAgent);
            }
            return instance;
        }
    }

    /// <summary>
    /// Set by RefreshProgress so that a second polling coroutine is not started.
    /// </summary>
    bool refreshing = false;
    Dictionary<string, IDownloaderListener> listeners = new Dictionary<string, IDownloaderListener>();


    /// <summary>
    /// The payload is JSON with an id field; only JSON parse errors are caught and logged, and the
    /// listener is removed after Done returns.
    /// </summary>
    public void DownloadDone(string json)
    {
        try
        {
            DoneData received = JsonConvert.DeserializeObject<DoneData>(json);
            listeners[received.id].Done();
            listeners.Remove(received.id);
        }
        catch (JsonReaderException)
        {
            Debug.LogError("Error Parsing From Java Plugin :" + json);
        }
    }

    public void DownloadFailed(string json)
    {
        try
        {
            FailedData received = JsonConvert.DeserializeObject<FailedData>(json);
            // The integer reason is cast directly to FailReason.
            listeners[received.id].Failed((FailReason)received.reason);
            listeners.Remove(received.id);
        }
        catch (JsonReaderException)
        {
            Debug.LogError("Error Parsing From Java Plugin :" + json);
        }
    }

    /// <summary>
    /// Ids must be unique while pending, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void DownloadFile(string url, string filePath, string id, IDownloaderListener listener)
    {
        AndroidHelper.Instance.DownloadInBackground(url, filePath, id);
        listeners.Add(id, listener);
        StartOrCancelProgress();
    }

    public void CancelExpansionDownload()
    {
        // The expansion download id is expansion followed by the version code, for example version
        // 42 gives expansion42.
        AndroidHelper.Instance.CancelDownload("expansion" + AndroidHelper.Instance.GetVersionCode());
        listeners.Remove("expansion" + AndroidHelper.Instance.GetVersionCode());
    }


    /// <summary>
    /// Starts polling when listeners exist and none is running, and stops all coroutines when the
    /// table is empty.
    /// </summary>
    void StartOrCancelProgress()
    {
        if (listeners.Count > 0)
        {
            if (!refreshing)
                StartCoroutine(RefreshProgress());
        }
        else
        {
            if (refreshing)
                StopAllCoroutines();
        }
    }

    IEnumerator<WaitForSeconds> RefreshProgress()
    {
        refreshing = true;
        while (true)
        {
            yield return new WaitForSeconds(1f);
            lock (listeners)
            {
                // Iterates over a copy so that a listener removed during a yield does not break
                // the enumeration; the yield null spreads the progress calls one per frame.
                foreach (KeyValuePair<string, IDownloaderListener> item in new List<KeyValuePair<string, IDownloaderListener>>(listeners))
                {
                    item.Value.Progress(AndroidHelper.Instance.GetDownloadProgress(item.Key));
                    yield return null;
                }
            }
        }
    }

    class DoneData
    {
        public string id;
    }


   public class FailedData
    {
        public const int ERROR_NO_DOWNLOADMANAGER = 0;
        public const int ERROR_CANNOT_RESUME = 1008;
        public const int ERROR_DEVICE_NOT_FOUND = 1007;
        public const int ERROR_FILE_ALREADY_EXISTS = 1009;
        public const int ERROR_FILE_ERROR = 1001;
        public const int ERROR_HTTP_DATA_ERROR = 1004;
        public const int ERROR_INSUFFICIENT_SPACE = 1006;
        public const int ERROR_TOO_MANY_REDIRECTS = 1005;
        public const int ERROR_UNHANDLED_HTTP_CODE = 1002;
        public const int ERROR_UNKNOWN = 1000;

        public string id;
        public int reason;
    }
}
