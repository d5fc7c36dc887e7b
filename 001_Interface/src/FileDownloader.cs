/*
 * Downloader that keeps the last non-zero progress values, shows them on an optional Slider, and
 * opens a file found locally.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

[RequireComponent(typeof(DownloadManager))]
//Component
public class FileDownloader : Downloader
{
    public Slider progressionSlider;
    public string lastFileDownloaded;
    public long lastTotalSize;
    public long lastContentSize;
    private void Update()
    {
        if (progressionSlider != null)
        {
            // The values are set from the download worker and read here each frame; a total of 0
            // shows 0.
            progressionSlider.value = lastTotalSize == 0 ? 0 : Convert.ToSingle(lastContentSize)/ Convert.ToSingle(lastTotalSize);
        }
    }

    //Only if DownloadManager get error or connection error and if the variable "tryToAccessLocalFileOnConnectionFailed" = true
    //This method is called in the class "DownloadManager"
    public override void Action()
    {
        lastFileDownloaded = _downloadManager.GetLocalFilePath();
    }
    public void FileFounded()
    {
        lastFileDownloaded = _downloadManager.GetLocalFilePath();
        // Reporting 1/1 fills the slider before the found file is opened.
        ChangeReceivedInformations(1, 1);
        Application.OpenURL(lastFileDownloaded);
    }
    //Get current and total value in long time
    public override void ChangeReceivedInformations(long current, long total)
    {
        currentSize = current;
        totalSize = total;
        // Zeros are ignored, so a 0/0 report, such as after a progress reset, keeps the slider at
        // its last value.
        if(total!=0)
            lastTotalSize = total;
        if(current!=0)
            lastContentSize = current;
    }
}
