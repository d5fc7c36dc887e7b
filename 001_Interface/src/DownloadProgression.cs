/// <summary>
/// State of a DownloadManager download.
/// </summary>
public enum DownloadProgression
{
    NONE,
    STARTED,
    STOPPED,
    COMPETE,
    FIND_LOCAL_FILE,
    ERROR,
    CONNECTION_ERROR
}
