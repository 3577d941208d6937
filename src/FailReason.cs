/// <summary>
/// Why a download failed, as the download service reports it: Android DownloadManager's error
/// codes (see DownloaderService.FailedData).
/// </summary>
public enum FailReason
{
    no_downloadmanager = 0,
    unknown = 1000,
    insufficient_space = 1006,
}
