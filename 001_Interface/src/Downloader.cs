/*
 * Abstract base component that holds download settings from the Inspector and passes them to the
 * DownloadManager on the same GameObject. The manager does the work and calls back with progress.
 * Start wires the manager and creates the folders. StartDownload resends the settings, so changes
 * made after Start take effect.
 */
using UnityEngine;
using System;
using System.IO;



[RequireComponent(typeof(DownloadManager))]
//Component
public abstract class Downloader : MonoBehaviour
{
    //Private
    protected DownloadManager _downloadManager;

    public string URL= string.Empty;
    public string prefixe= string.Empty;
    public string tmpLocation= string.Empty;
    public string destiationPath = string.Empty;
    public bool copyTmpToDestination = false;

    public bool openDownloadedFile = false;

    //Called on start Unity
    protected void Start()
    {
        _downloadManager = GetComponent<DownloadManager>();

        _downloadManager.SetURL(URL);
        _downloadManager.SetPrefixe(prefixe);
        _downloadManager.SetDownloader(this);

        if (!Directory.Exists(tmpLocation))
        {
            Directory.CreateDirectory(tmpLocation);
        }
        // The destination folder is only needed when finished files are moved out of tmpLocation.
        if(copyTmpToDestination && tmpLocation != destiationPath && !Directory.Exists(destiationPath))
        {
            Directory.CreateDirectory(destiationPath);
        }
    }
    //To use this class in a script
    virtual public void StartDownload()
    {
        _downloadManager.SetURL(URL);
        _downloadManager.SetPrefixe(prefixe);

        _downloadManager.SetDownloader(this);

        _downloadManager.StartDownload();

    }
    //Only if DownloadManager get error or connection error and if the variable "tryToAccessLocalFileOnConnectionFailed" = true
    //This method is called in the class "DownloadManager"
    virtual public void Action()
    {
        Debug.Log("Action : " + _downloadManager.GetLocalFilePath());
    }
    //Get current and total value in long time
    virtual public void ChangeReceivedInformations(long current, long total)
    {
        currentSize = current;
        totalSize = total;

        // The percentage is rounded: 512 of 2048 logs 25%, and a total of 0 logs 0% instead of
        // dividing by zero. This may run on the download worker thread.
        Debug.Log("Download in progress: " + current + " / " + total + " (" + Mathf.RoundToInt(total==0?0: ((100f * current) / (total))) + "%)");
    }
    protected long currentSize = 0;
    protected long totalSize = 0;
}
