/*
 * Finds the newest file whose name starts with a prefix on a server listing page and downloads it,
 * resuming a partial copy where possible. StartDownload makes the listing and size requests on the
 * calling thread, then either reuses a local file or starts a worker thread that resumes a .tmp
 * file or downloads from zero. The worker writes into tmpLocation, reports progress to the
 * Downloader, and finally sets downloadProgression and thread_end. Update, on the main thread,
 * sees thread_end and raises the matching UnityEvent. SetURL, SetPrefixe and SetDownloader must be
 * called before StartDownload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Net;

using System.IO;

using System;

using System.Text.RegularExpressions;

using System.Linq;
using System.Threading;

//Component
public class DownloadManager : MonoBehaviour
{
    //Private
    private Downloader _downloader;

    /// <summary>
    /// File addresses are built as URL + file name, so URL must end with the path separator to
    /// point inside the listed folder.
    /// </summary>
    private string URL = string.Empty;
    private string prefixe = string.Empty;

    private List<string> _resultsList = new List<string>(); //Results from server or from local folder
    private long _totalSize = -1; //Size total file online
    private long _currentSize = -1; //Size of current file (local)
    private string _output = string.Empty; //Output file

    //Thread
    Thread downloadingThread; //Thread Download
    /// <summary>
    /// These are set and read on the worker thread; thread_fileName is also used by
    /// OnEndDownloadingThread for the rename.
    /// </summary>
    long thread_offset; //Server offset for thread work
    string thread_fileName;

    bool thread_verbose;
    /// <summary>
    /// Set once a final state is in downloadProgression, by the worker or by AccessToLocalFile;
    /// Update consumes and resets it, so each end raises one event.
    /// </summary>
    bool thread_end = false;

    //Public
    public DownloadProgression downloadProgression;

    public UnityEvent OnDownloadComplete;
    public UnityEvent OnDownloadStopped;
    public UnityEvent OnFindLocalFile;
    public UnityEvent OnError;
    public UnityEvent OnConnectionError;
    public bool tryToAccessLocalFileOnConnectionFailed = false; //If a problem happened on connection, try to find a local file
    public bool resetProgessionAfterDownload;

    public bool debug_verbose = false;

    string _lastResult;
    string _downloadPath;
    //Called on start Unity
    void Start()
    {
    }
    //Called on update Unity
    void Update()
    {
        // These checks infer the state from the thread alone. The worker normally sets the final
        // state itself and clears downloadingThread, which turns both checks off.
        if(downloadProgression == DownloadProgression.NONE && downloadingThread != null && downloadingThread.IsAlive)
        {
            downloadProgression = DownloadProgression.STARTED;
        }
        
        if (downloadProgression == DownloadProgression.STARTED && downloadingThread != null && !downloadingThread.IsAlive)
        {
            downloadProgression = DownloadProgression.STOPPED;
        }

        // Events are raised here rather than on the worker, so listeners run on the main thread.
        if (thread_end)
        {
            switch (downloadProgression)
            {
                case DownloadProgression.STOPPED:
                    if(debug_verbose) Debug.Log("OnDownloadStopped");
                    OnDownloadStopped.Invoke();
                    break;
                case DownloadProgression.COMPETE:
                    // The finished file already has its final name in tmpLocation. It is moved to
                    // destiationPath after deleting any older copy there, since File.Move fails
                    // when the target exists.
                    if(_downloader.copyTmpToDestination)
                    {
                        if (File.Exists(_downloader.destiationPath + "/" + _lastResult))
                            File.Delete(_downloader.destiationPath + "/" + _lastResult);
                        File.Move(_downloader.tmpLocation + "/" + _lastResult, _downloader.destiationPath + "/" + _lastResult);        

                        _output = _downloader.destiationPath + "/" + _lastResult;
                    }

                    if(_downloader.openDownloadedFile)
                    {
                        Application.OpenURL(_output);
                    }

                    if (debug_verbose) Debug.Log("OnDownloadComplete");
                    OnDownloadComplete.Invoke();
                    break;
                case DownloadProgression.FIND_LOCAL_FILE:
                    if (debug_verbose) Debug.Log("OnFindLocalFile");
                    OnFindLocalFile.Invoke();
                    break;
                case DownloadProgression.ERROR:
                    if (debug_verbose) Debug.Log("OnError");
                    OnError.Invoke();
                    break;
                case DownloadProgression.CONNECTION_ERROR:
                    if (debug_verbose) Debug.Log("OnConnectionError");
                    OnConnectionError.Invoke();
                    break;
                default:
                    break;
            }
            
            thread_end = false;
        }    
    }
    //To use this class in a script
    public void StartDownload()
    {
        //Get all files from root and prefixe "_prefixe_"
        //Return the big file to compare with the local file
        //Return null if the connection error happened (if the variable "tryToAccessLocalFileOnConnectionFailed" = true)

        if (URL == string.Empty)
            return;
        // This and the size requests below run synchronously and block the frame until the server
        // answers or fails.
        _lastResult = GetFileFromURL(URL, prefixe, debug_verbose);

        // Empty means the listing failed or held no matching name; both cases count as a
        // connection problem.
        if (_lastResult == string.Empty)
        {
            if (debug_verbose) Debug.Log("-> Connection problème!");
            if(tryToAccessLocalFileOnConnectionFailed)
            {
                //If there is an connection error, try to get a local file from destination folder
                AccessToLocalFile(_downloader.tmpLocation + "/", prefixe + "*");
            }
            else
            {
                downloadProgression = DownloadProgression.CONNECTION_ERROR;
                thread_end = true;
            }
            return;
        }

        // A destination copy whose length equals the server's Content-Length counts as already
        // downloaded. AccessToLocalFile then picks the newest prefix match in that folder, and no
        // bytes are fetched.
        if (File.Exists(_downloader.destiationPath + "/" + _lastResult) && new FileInfo(_downloader.destiationPath + "/" + _lastResult).Length == GetFilesLenghtFromURI(URL + _lastResult, false))
        {
            if (debug_verbose) Debug.Log("-> Search for local downloaded file");
            AccessToLocalFile(_downloader.destiationPath + "/", prefixe + "*");
        }
        else if (File.Exists(_downloader.tmpLocation + "/" + _lastResult+".tmp"))
        {
            // A .tmp file holds the bytes of an interrupted download; its length becomes the
            // offset to resume from.
            if (debug_verbose) Debug.Log("-> Partial file found");
            _totalSize = GetFilesLenghtFromURI(URL + _lastResult, false);
            _currentSize = new FileInfo(_downloader.tmpLocation + "/" + _lastResult + ".tmp").Length;
            StartThread(DownloadPartialFile);
        }
        else
        {
            if (debug_verbose) Debug.Log("-> No local file found");
            _totalSize = GetFilesLenghtFromURI(URL + _lastResult, false);
            _currentSize = 0;
            StartThread(DownloadFullFile);
        }
    }
    void DownloadPartialFile()
    {
        downloadProgression = DownloadProgression.STARTED;

        thread_end = false;

        // A .tmp as long as the server file is not renamed here. Instead, the newest prefix match
        // in tmpLocation is returned.
        if (_currentSize == _totalSize)
        {
            AccessToLocalFile(_downloader.tmpLocation + "/", prefixe + "*");
        }
        else
        {
            DownloadFileFormServerAtOffset(URL, _lastResult, _currentSize, debug_verbose);
        }
    }
    void DownloadFullFile()
    {
        downloadProgression = DownloadProgression.STARTED;

        thread_end = false;
        DownloadFileFormServerAtOffset(URL, _lastResult, 0, debug_verbose);
    }


    /// <summary>
    /// A still-running worker is aborted before the new one starts, so a new download replaces the
    /// old one instead of running beside it.
    /// </summary>
    public void StartThread(ThreadStart start)
    {

        if (downloadingThread != null)
        {
            if (downloadingThread.IsAlive)
            {
                downloadingThread.Abort();
            }
            downloadingThread = null;
        }
        downloadingThread = new Thread(start);
        downloadingThread.Start();
    }

    public void SetURL(string url)
    {
        URL = url;
    }

    public void SetPrefixe(string pre)
    {
        prefixe = pre;
    }

    public void SetDownloader(Downloader downloader)
    {
        _downloader = downloader;
    }

    public string GetLocalFilePath()
    {
        return _output;
    }
    //Access a file from local
    //Used for example on ConnectionError
    void AccessToLocalFile(string downloadPath,string expression)
    {
        //Get file name with maximum prefixe find in folder
        List<string> list = Directory.GetFiles(downloadPath, expression).ToList();

        // expression is a file-system wildcard (prefix + '*'). The same descending natural sort
        // used for server names picks the newest match, which is stored as a full path in _output.
        if (list.Count > 0)
        {
            list = InverseAlphabeticalSorting(list);
            var _maxResult = list[0];
            _output = _maxResult;
            if (debug_verbose) Debug.Log("Successfully find the File!");
            
            downloadProgression = DownloadProgression.FIND_LOCAL_FILE;
        }
        else
        {
            if (debug_verbose) Debug.Log("Can't Find the File!");
            downloadProgression = DownloadProgression.ERROR;
         }

        // Set in both branches, so Update raises either OnFindLocalFile or OnError.
        thread_end = true;
    }
    //Get files from url, and return file with the highest alphabetical value
    //Return string empty if no file is founded
    string GetFileFromURL(string URL, string prefixe = "", bool verbose = false)
    {
        //Return Connection error if there is a problem
        _resultsList = GetFilesListFromURL(URL, prefixe,debug_verbose);

        // A failed request (null) and a listing with no match (empty) both give string.Empty to
        // the caller.
        if (_resultsList == null || _resultsList.Count == 0)
        {
            Debug.Log("Can't get files from " + URL);
            return string.Empty;
        }

        _resultsList = InverseAlphabeticalSorting(_resultsList, debug_verbose);
        
        // After the descending sort the first entry is the highest version, e.g. 'data_1.10.zip'
        // comes before 'data_1.9.zip'.
        return _resultsList[0];
    }
    //Get files size from URI (normal)
    long GetFilesLenghtFromURI(string URI, bool verbose = false)
    {
        try
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(URI);

            if (verbose)
                Debug.Log("Web Request status : " + webRequest.ToString());

            using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return response.ContentLength;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e,this);
        }

        // 0 is returned for any non-OK status or failure. With a total of 0, the copy loop in
        // DownloadForStream runs no iteration and the end is reported as STOPPED.
        return 0;
    }
    //Get files from url (with request)
    List<string> GetFilesListFromURL(string URL, string prefixe = "", bool verbose = false)
    {
        if (verbose)
            Debug.Log("Start Request to " + URL);

        var listResults = new List<string>();

        try
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(URL);

            if (verbose)
                Debug.Log("Web Request status : " + webRequest.ToString());


            HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();

            if (response.StatusCode == HttpStatusCode.OK)
            {
                if (verbose)
                    Debug.Log("Response : " + response.ToString());

                using (var streamReader = new StreamReader(response.GetResponseStream()))
                {
                    var serverResponseText = streamReader.ReadToEnd();

                    // The pattern is "(prefix[^"]*)": a double-quoted string starting with the
                    // escaped prefix. For example, prefix data_ and the text href="data_1.2.zip"
                    // give the match "data_1.2.zip" with its quotes.
                    Regex regex = new Regex("\\\"(" + Regex.Escape(prefixe) + @"[^""]*)\""");
                    MatchCollection results = regex.Matches(serverResponseText);

                    if (verbose)
                        Debug.Log("Matches (any files with prefixe \"" + prefixe + "\") : " + results.Count);

                    if (results.Count > 0)
                    {
                        foreach (Match match in results)
                        {
                            if (match.Success)
                            {
                                if (verbose)
                                    Debug.Log(" - Found On Server : " + match.ToString());
                                var result = match.ToString();
                                // The match includes both quote characters, so dropping the first
                                // and last character leaves the bare name.
                                var fileName = result.Substring(1, result.Length - 2);
                                // Only bare names are kept, because the name is later joined to
                                // tmpLocation and destiationPath. Names such as '..', 'sub/x', or
                                // names with invalid file-name characters are skipped.
                                if (IsPlainFileName(fileName))
                                {
                                    listResults.Add(fileName);
                                }
                                else if (verbose)
                                {
                                    Debug.Log(" - Ignored (not a file name) : " + fileName);
                                }
                            }
                        }
                    }

                    if (verbose)
                        Debug.Log("Request : Success");
                }
            }

            response.Close();
        }
        catch (Exception)
        {
            if (debug_verbose) Debug.Log("Can't connect to server!");
            // Any exception gives null, which GetFileFromURL treats like an empty listing.
            return null;
        }
        return listResults;
    }
    private static bool IsPlainFileName(string name)
    {
        return name.Length > 0
            && name != "."
            && name != ".."
            && name.IndexOfAny(new[] { '/', '\\' }) < 0
            && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
    }
    List<string> InverseAlphabeticalSorting(List<string> list, bool verbose = false)
    {
        //Sort Inverse Alphabetical, numbers by their value (1.10 after 1.9)
        list.Sort(
        delegate (string i1, string i2)
        {
            // Each digit run is left-padded to 10 digits before the string compare, and the result
            // is negated for descending order. 'v1.9' becomes 'v0000000001.0000000009' and 'v1.10'
            // becomes 'v0000000001.0000000010', so 1.10 sorts ahead of 1.9. Runs longer than 10
            // digits are left as they are.
            return -(Regex.Replace(i1, "\\d+", m => m.Value.PadLeft(10, '0')).CompareTo(Regex.Replace(i2, "\\d+", m => m.Value.PadLeft(10, '0'))));
        });

        if (verbose)
        {
            foreach (var item in list)
            {
                Debug.Log(" - After sort : " + item);
            }
        }

        return list;
    }
    void DownloadFileFormServerAtOffset(string URL, string fileName, long offset, bool verbose = false)
    {
        if (verbose)
            Debug.Log("Start Request to " + URL + fileName + " start at " + offset);

        // Called on the worker thread; the parameters go into fields because DownloadForStream
        // takes none.
        thread_offset = offset;
        thread_fileName = fileName;

        thread_verbose = verbose;

        DownloadForStream();
    }

    /// <summary>
    /// Runs on the worker at the end of DownloadForStream, whether it succeeded or not. With total
    /// 2048 and current 2048, name.tmp is renamed to name and the state becomes COMPETE. A failed
    /// size request (total 0) or a short read gives STOPPED and keeps the .tmp file for a later
    /// resume.
    /// </summary>
    public void OnEndDownloadingThread()
    {
        _output = string.Empty;
        if (_totalSize > 0 && _currentSize >= _totalSize) //Success
        {
            if (File.Exists(_downloader.tmpLocation + "/" + thread_fileName))
                File.Delete(_downloader.tmpLocation + "/" + thread_fileName);
            File.Move(_downloader.tmpLocation + "/" + thread_fileName+".tmp", _downloader.tmpLocation + "/" + thread_fileName);
            _output = _downloader.tmpLocation + "/" + thread_fileName;
            downloadProgression = DownloadProgression.COMPETE;
        }
        else
        {
            downloadProgression = DownloadProgression.STOPPED;
        }
        // The reset happens before the report, so the Downloader receives 0/0 instead of the final
        // counts.
        if (resetProgessionAfterDownload)
        {
            _currentSize = 0;
            _totalSize = 0;
        }
        _downloader.ChangeReceivedInformations(_currentSize, _totalSize);

        // thread_end is set after downloadProgression and _output, so Update reads the final
        // state. Clearing downloadingThread also keeps Update's thread checks from overriding that
        // state.
        thread_end = true;
        downloadingThread = null;
    }

    public void DownloadForStream()
    {
        try
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(URL + thread_fileName);
            webRequest.Method = "GET";
            // AddRange(offset) asks for the bytes from offset to the end; offset 0 asks for the
            // whole file.
            webRequest.AddRange(thread_offset);

            if (thread_verbose)
                Debug.Log("Web Request status : " + webRequest.ToString());

            {
                using (HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse())
                {

                    bool resume;
                    // 206 means the server honoured the range, so the new bytes are appended after
                    // those already in the .tmp file.
                    if (response.StatusCode == HttpStatusCode.PartialContent)
                        resume = true;
                    else
                    {
                        // The whole file comes again: it is written from its start.
                        resume = false;
                        _currentSize = 0;
                    }


                    if (thread_verbose)
                        Debug.Log("Response : " + response.ToString());

                    using (BinaryWriter w = new BinaryWriter(File.Open(new FileInfo(_downloader.tmpLocation + "/" + thread_fileName + ".tmp").FullName, resume == true ? FileMode.Append : FileMode.Create, FileAccess.Write)))
                    using (Stream stream = response.GetResponseStream())
                    {
                        BinaryReader r = new BinaryReader(stream);

                        // Stops at the known total even if the stream has more bytes, or earlier
                        // when ReadBytes returns nothing at end of stream. The last chunk may be
                        // shorter than 2048 bytes.
                        while (_currentSize < _totalSize)
                        {
                            byte[] buffer = r.ReadBytes(2048);
                            if (buffer.Length == 0)
                                break;
                            w.Write(buffer);
                            _currentSize += buffer.Length;
                            // Progress is reported from the worker thread after every chunk, so
                            // Downloader overrides receive these calls off the main thread.
                            _downloader.ChangeReceivedInformations(_currentSize,_totalSize);
                        }
                        stream.Close();
                        r.Close();
                        w.Close();
                    }
                }
            }
        }
        catch (Exception)
        {
            // The error is swallowed. OnEndDownloadingThread still runs and judges from the byte
            // count, so an interrupted transfer leaves a .tmp file that can be resumed.
            if (debug_verbose) Debug.Log("Connection probleme : Can't received bytes !");
        }
        OnEndDownloadingThread();
    }

    void OnApplicationQuit()
    {
        if (downloadingThread != null)
        {
            if (downloadingThread.IsAlive)
            {
                downloadingThread.Abort();
            }
            downloadingThread = null;
        }
    }
}
