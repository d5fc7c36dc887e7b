/*
 * Compares installed modules with setup installers published on a web server, lists the ones that
 * have a newer version, and downloads and launches their setups one at a time. Start builds two
 * Software lists: one from setup file names found on the server's page, and one from version files
 * in module folders that a decrypted settings file lists. It merges them into DownloadableSoftware
 * entries, which RefreshPanel ties to UI rows. The update button starts UpdateCoroutine, which
 * runs each download on a background thread and waits for the shared _thread field to clear before
 * it opens the setup. Every exit goes through OpenIn, which writes a lock file with the next check
 * date and quits.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public class UpdateManager : MonoBehaviour
{
    /// <summary>
    /// Base address. Its page is scanned for setup names, and each setup is fetched from URL + "/"
    /// + the file name.
    /// </summary>
    public string URL;
    public Transform content;
    /// <summary>
    /// One copy is made per row under content. It must carry an UpdateItem component, because
    /// RefreshPanel reads that component without checking for null.
    /// </summary>
    public GameObject prefabElement;
    public Button button_update;

    private List<Software> _serverSoftwareList;
    private List<Software> _localSoftwareList;
    private List<DownloadableSoftware> _downloadableSoftwareList;

    /// <summary>
    /// Only one update run exists at a time: OnPressUpdate stops the previous coroutine before it
    /// starts a new one.
    /// </summary>
    private Coroutine _coroutine;
    /// <summary>
    /// The coroutine sets this field when a download starts, and the download thread clears it when
    /// it ends. The coroutine polls it every frame, so at most one download runs at once.
    /// </summary>
    private Thread _thread;

    /// <summary>
    /// A download is written here as &lt;setup&gt;.tmp and renamed to the setup name once it is
    /// complete. A setup file already in this folder is reused without downloading.
    /// </summary>
    public string downloadingPath = "C:/Solvira/Software/";
    /// <summary>
    /// Set in Start. GPData.path and updater.lock are looked up in this folder.
    /// </summary>
    private string GPDirectoryPath = string.Empty;
    /// <summary>
    /// The rows currently shown, kept so RefreshPanel can destroy them before it rebuilds the list.
    /// </summary>
    private List<UpdateItem> _listElements = new List<UpdateItem>();
    /// <summary>
    /// Passphrase that Decrypt uses for the settings file. Together with _DecryptSalt it fixes the
    /// AES key and IV.
    /// </summary>
    private string _KeySalt = "<ENCRYPTION_KEY_PLACEHOLDER>";
    private static readonly byte[] _DecryptSalt = Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>");

    private void Awake()
    {
        // Forces an 800x600 window; Start repeats the call.
        Screen.SetResolution(800, 600, false);
    }

    private void Start()
    {
        Screen.SetResolution(800, 600, false);
        // Two levels above the data folder. In a Windows player, dataPath is the executable's
        // _Data folder, so this is the folder that contains the updater's own folder.
        GPDirectoryPath = new DirectoryInfo(Application.dataPath).Parent.Parent.FullName;
        Debug.Log("GestionPatientV2 location : " + GPDirectoryPath);

        // The server list is null only after the early returns in GetSetupListOnURL; an exception
        // there yields a list instead. The disk list is null when Settings.json is missing.
        _serverSoftwareList = GetSetupListOnURL();
        _localSoftwareList = GetSetupListOnDisk();

        if (_serverSoftwareList != null && _localSoftwareList != null)
        {
            _downloadableSoftwareList = GetDownloadableSoftwareList();
            if (_serverSoftwareList == null || _serverSoftwareList.Count == 0)
            {
                // OpenIn quits. Finding no server setups postpones the next check by one day;
                // finding nothing newer postpones it by seven days.
                OpenIn(1);
            }
            else if (_downloadableSoftwareList.Count == 0)
            {
                OpenIn(7);
            }
            RefreshPanel();
        }
        else
        {
            // The local settings or the server list could not be read, so the next check is set
            // for tomorrow.
            OpenIn(1);
        }
        Debug.Log("Start end : Wait for event");
    }

    private List<Software> GetSetupListOnURL()
    {
        Debug.Log("Searching for setups on server");
        Debug.Log("-> Trying to acces to " + URL);

        // Server files are expected to be named Setup_<name>_<x.y.z>..., the same shape
        // DownloadableSoftware.ToSetupFile builds.
        string prefix = "Setup";
        List<Software> softwares = new List<Software>();
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
            if (request == null)
            {
                Debug.Log("  -> Error: HttpWebRequest(null)");
                return null;
            }
            Debug.Log("  -> Web Request status : " + request.ToString());

            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            if (response == null)
            {
                Debug.Log("  -> Error: HttpWebResponse(null)");
                return null;
            }
            if (response.StatusCode != HttpStatusCode.OK)
            {
                Debug.Log("  -> Error: HttpWebResponse(" + response.StatusCode.ToString() + ")");
                return null;
            }

            Stream responseStream = response.GetResponseStream();
            if (responseStream == null)
            {
                Debug.Log("  -> Error: GetResponseStream()(null)");
                return null;
            }

            StreamReader reader = new StreamReader(responseStream);
            if (reader == null)
            {
                Debug.Log("  -> Error: StreamReader(null)");
                return null;
            }

            string page = reader.ReadToEnd();
            if (page == null || page == string.Empty)
            {
                Debug.Log("  -> Error: stream.ReadToEnd()(empty)");
                return null;
            }

            // Matches any double-quoted string that starts with Setup, such as a link target in a
            // directory listing page; the match includes both quotes.
            Regex regex = new Regex("\\\"(" + prefix + "[^\"]*)\\\"");
            if (regex == null)
            {
                Debug.Log("  -> Error: Regex(null)");
                return null;
            }

            MatchCollection matches = regex.Matches(page);
            if (matches == null)
            {
                Debug.Log("  -> Error: regex.Matches(null)");
                return null;
            }

            if (matches.Count > 0)
            {
                foreach (Match match in matches)
                {
                    if (match != null && match.Success)
                    {
                        string setupName = match.ToString();
                        // Strips the surrounding quotes: "\"Setup_Foo_1.2.3.exe\"" becomes
                        // Setup_Foo_1.2.3.exe, which Parse turns into Foo at 1.2.3. A file named
                        // twice on the page is added twice, and GetLastVersion later chooses among
                        // the copies.
                        setupName = setupName.Substring(1, setupName.Length - 2).Replace("\"", string.Empty);
                        Debug.Log(" - Found On Server : " + setupName);
                        softwares.Add(Software.Parse(setupName));
                    }
                }
            }

            Debug.Log("  -> Request : Success");
            reader.Close();
            response.Close();
            request.Abort();
        }
        catch (Exception e)
        {
            Debug.Log("-> Can't acces to " + URL);
            Debug.LogException(e, this);
        }
        // Whatever was collected before an exception is returned. A failure partway through the
        // page therefore gives a partial or empty list, not null.
        return softwares;
    }

    private List<string> GetModulesLocationPaths()
    {
        // The default data folder is under the current user's LocalLow. A GPData.path file beside
        // the updater overrides it with its first line.
        string dataPath = "C:/Users/" + Environment.UserName + "/AppData/LocalLow/Solvira/GPData";
        if (File.Exists(GPDirectoryPath + "/GPData.path"))
        {
            StreamReader pathReader = new StreamReader(GPDirectoryPath + "/GPData.path");
            dataPath = pathReader.ReadLine();
            // Normalises separators to forward slashes: doubled backslashes first, then single
            // ones.
            dataPath = dataPath.Replace("\\\\", "/").Replace("\\", "/").Replace("\n", string.Empty);
            pathReader.Close();
        }

        string settingsPath = dataPath + "/Settings.json";
        Debug.Log("Setting.json location : " + settingsPath);

        if (File.Exists(settingsPath))
        {
            Debug.Log("Open Reader");
            // The file is read as Windows-1252 text. Its whole content must be one Base64 string,
            // otherwise Convert.FromBase64String in Decrypt throws.
            StreamReader settingsReader = new StreamReader(settingsPath, Encoding.GetEncoding(1252));
            string settings = settingsReader.ReadToEnd();
            settingsReader.Close();

            Debug.Log("Decrypt");
            settings = Decrypt(settings, _KeySalt);

            List<string> lines = settings.Split('\n').ToList();
            if (lines != null)
            {
                // The module paths are the lines between the first line containing '[' and the
                // first line containing ']'. This suits a JSON array written with one entry per
                // line.
                int startIndex = lines.FindIndex(x => x.Contains("["));
                int endIndex = lines.FindIndex(x => x.Contains("]"));
                List<string> paths = new List<string>();
                if (startIndex != -1)
                {
                    for (int i = startIndex + 1; i < endIndex; i++)
                    {
                        // Example: the line     "D:\\Mods", becomes D:/Mods/ after the four-space
                        // indent, quotes, comma and line ends are removed and the doubled
                        // backslash turns into a slash.
                        paths.Add(lines[i].Replace("    ", string.Empty).Replace("\"", string.Empty).Replace("\n", string.Empty).Replace("\r", string.Empty).Replace(",", string.Empty).Replace("\\\\", "/") + "/");
                    }
                }
                // With no '[' the result is an empty list, not null. If ']' comes before '[', the
                // loop runs zero times.
                return paths;
            }
        }
        else
        {
            Debug.Log("Can't find file : " + settingsPath);
        }
        return null;
    }

    private List<DownloadableSoftware> GetDownloadableSoftwareList()
    {
        List<DownloadableSoftware> downloadables = new List<DownloadableSoftware>();
        foreach (Software localSoftware in _localSoftwareList)
        {
            // Only server setups with the same name are compared, so a local module that is absent
            // from the server is never offered.
            List<Software> serverVersions = _serverSoftwareList.FindAll(x => x.name == localSoftware.name);
            if (serverVersions != null && serverVersions.Count > 0)
            {
                Software lastVersion = GetLastVersion(serverVersions);
                // Only a strictly newer server version counts; an equal one is skipped. The entry
                // keeps the local version for display and the server version, from which
                // ToSetupFile builds the file name.
                if (lastVersion.CompareTo(localSoftware) > 0)
                {
                    downloadables.Add(new DownloadableSoftware()
                    {
                        name = localSoftware.name,
                        currentVersion = localSoftware.version,
                        newVersion = lastVersion.version
                    });
                    Debug.Log("--> Software to update : " + downloadables[downloadables.Count - 1].name);
                }
            }
        }
        return downloadables;
    }

    private List<Software> GetSetupListOnDisk()
    {
        List<string> modulePaths = GetModulesLocationPaths();
        if (modulePaths == null)
        {
            return null;
        }

        List<Software> foundSoftwares = new List<Software>();
        foreach (string modulePath in modulePaths)
        {
            if (Directory.Exists(modulePath))
            {
                Debug.Log("Check softwares in directory : " + modulePath);
                // Every subfolder counts as one module, named after the folder.
                string[] directories = Directory.GetDirectories(modulePath);
                foreach (string directory in directories)
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(directory);
                    string softwareName = directoryInfo.Name;
                    // Expects a Unity player layout: <folder>/<name>_Data/Resources/info.info,
                    // whose first line holds the version.
                    string infoPath = directoryInfo.FullName + "/" + softwareName + "_Data/Resources/info.info";
                    if (File.Exists(infoPath))
                    {
                        StreamReader infoReader = new StreamReader(infoPath);
                        string versionLine = infoReader.ReadLine();
                        infoReader.Close();

                        // Example: "2.10" gives (2, 10, 0); missing parts become 0.
                        string[] versionParts = versionLine.Split('.');
                        Vector3 version = new Vector3(
                            versionParts.Length > 0 ? GlobalFunctions.Parse<int>(versionParts[0], 0) : 0,
                            versionParts.Length > 1 ? GlobalFunctions.Parse<int>(versionParts[1], 0) : 0,
                            versionParts.Length > 2 ? GlobalFunctions.Parse<int>(versionParts[2], 0) : 0);
                        foundSoftwares.Add(new Software() { name = softwareName, version = version });
                    }
                }
            }
            else
            {
                Debug.Log("Can't find directory : \"" + modulePath + "\"");
            }
        }

        // A module found in several paths is kept once, at its highest version.
        List<Software> softwares = new List<Software>();
        foreach (Software software in foundSoftwares)
        {
            if (softwares.Find(x => x.name == software.name) == null)
            {
                List<Software> sameSoftwares = foundSoftwares.FindAll(x => x.name == software.name);
                softwares.Add(GetLastVersion(sameSoftwares));
                Debug.Log(" - Found On Disk : " + softwares[softwares.Count - 1].name);
            }
        }
        return softwares;
    }

    /// <summary>
    /// On a tie the first of the equal maxima is returned. An empty list gives null, but both
    /// callers pass lists with at least one entry.
    /// </summary>
    private Software GetLastVersion(List<Software> softwares)
    {
        int lastIndex = 0;
        if (softwares.Count == 0)
        {
            return null;
        }
        for (int i = 1; i < softwares.Count; i++)
        {
            if (softwares[i].CompareTo(softwares[lastIndex]) > 0)
            {
                lastIndex = i;
            }
        }
        return softwares[lastIndex];
    }

    /// <summary>
    /// Rfc2898DeriveBytes derives a PBKDF2 stream from the passphrase and salt: the first 32 bytes
    /// become the AES-256 key and the next 16 the IV. Aes defaults to CBC with PKCS7 padding. The
    /// decrypted bytes are decoded as Windows-1252, the same encoding used to read the file.
    /// </summary>
    public string Decrypt(string cipherText, string encryptionKey)
    {
        byte[] cipherBytes = Convert.FromBase64String(cipherText);
        using (Aes aes = Aes.Create())
        {
            Rfc2898DeriveBytes keyDerivation = new Rfc2898DeriveBytes(encryptionKey, _DecryptSalt);
            aes.Key = keyDerivation.GetBytes(32);
            aes.IV = keyDerivation.GetBytes(16);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    cryptoStream.Write(cipherBytes, 0, cipherBytes.Length);
                    // Closing flushes the final block and removes the padding, so it must happen
                    // before memoryStream.ToArray is read.
                    cryptoStream.Close();
                }
                cipherText = Encoding.GetEncoding(1252).GetString(memoryStream.ToArray());
            }
        }
        return cipherText;
    }

    private void RefreshPanel()
    {
        Debug.Log("Refresh content panel");
        foreach (UpdateItem element in _listElements)
        {
            // Old rows are destroyed before rebuilding, so a repeated call does not duplicate
            // rows.
            Destroy(element.gameObject);
        }
        _listElements.Clear();

        foreach (DownloadableSoftware downloadableSoftware in _downloadableSoftwareList)
        {
            GameObject element = Instantiate<GameObject>(prefabElement, content);
            UpdateItem updateItem = element.GetComponent<UpdateItem>();
            element.name = downloadableSoftware.name;
            // Rows start active. The coroutine reads isActive when the update runs, and any row
            // inactive by then is marked SKIP and not downloaded.
            updateItem.isActive = true;
            updateItem.softwareName = downloadableSoftware.name;
            updateItem.softwareVersion = downloadableSoftware.currentVersion;
            updateItem.newerVersion = downloadableSoftware.newVersion;
            updateItem.downloadSpeed = 0f;
            updateItem.progression = 0f;
            updateItem.status = UpdateItem.Status.NONE;
            _listElements.Add(updateItem);
            // Back-reference through which UpdateCoroutine and Thread_Download report status,
            // progress and speed to the row.
            downloadableSoftware.updateItem = updateItem;
            Debug.Log("Gameobject created : " + element.name + " in " + content.name);
        }
    }

    public void OnPressUpdate()
    {
        // The button is never re-enabled, because the run ends by quitting through OpenIn.
        button_update.interactable = false;
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        _coroutine = StartCoroutine(UpdateCoroutine());
    }

    public void OnPressCancel(Dropdown dropdown)
    {
        // Dropdown option index 1 postpones the next check by a week; any other option postpones
        // it by one day.
        if (dropdown.value == 1)
        {
            OpenIn(7);
        }
        else
        {
            OpenIn(1);
        }
    }

    private void OpenIn(int days)
    {
        Debug.Log("Close application and open in " + days + " days.");
        StreamWriter writer = null;
        try
        {
            // Overwrites the lock file beside the updater with the next check date, written as
            // day/month/year without zero padding.
            writer = new StreamWriter(GPDirectoryPath + "/updater.lock", false);
            DateTime nextDate = DateTime.Now;
            nextDate = nextDate.AddDays(days);
            writer.Write(nextDate.Day + "/" + nextDate.Month + "/" + nextDate.Year);
            writer.Close();
        }
        catch (Exception e)
        {
            // On failure the partly written file is removed so no half-written date remains. Quit
            // runs in either case.
            if (writer != null)
            {
                writer.Close();
            }
            if (File.Exists(GPDirectoryPath + "/updater.lock"))
            {
                File.Delete(GPDirectoryPath + "/updater.lock");
            }
            Debug.LogException(e);
        }
        Application.Quit();
    }

    private IEnumerator UpdateCoroutine()
    {
        if (!Directory.Exists(downloadingPath))
        {
            Directory.CreateDirectory(downloadingPath);
        }

        yield return new WaitForSecondsRealtime(1f);

        foreach (DownloadableSoftware downloadableSoftware in _downloadableSoftwareList)
        {
            // This first pass sets every row's status before any download starts, so queued rows
            // show WAITING.
            downloadableSoftware.updateItem.status = downloadableSoftware.updateItem.isActive ? UpdateItem.Status.WAITING : UpdateItem.Status.SKIP;
        }

        foreach (DownloadableSoftware downloadableSoftware in _downloadableSoftwareList)
        {
            // A setup already in the download folder from an earlier run counts as downloaded.
            bool localFileExist = File.Exists(downloadingPath + "/" + downloadableSoftware.ToSetupFile());
            if (downloadableSoftware.updateItem.isActive && localFileExist)
            {
                downloadableSoftware.updateItem.status = UpdateItem.Status.DOWNLOADED;
                downloadableSoftware.updateItem.progression = 1f;
                Debug.Log("Found local file : " + downloadableSoftware.ToSetupFile());
            }
            else if (downloadableSoftware.updateItem.isActive)
            {
                // A separate local gives the thread's lambda a fixed reference to this item.
                DownloadableSoftware software = downloadableSoftware;
                _thread = new Thread(() => Thread_Download(software)) { IsBackground = true };
                _thread.Start();

                // WaitWhile is checked every frame on the main thread until Thread_Download clears
                // _thread at its end. This keeps downloads sequential, and a download that never
                // ends keeps the coroutine waiting here.
                yield return new WaitWhile(() => _thread != null);
                yield return new WaitForSecondsRealtime(1f);
                Debug.Log("Thread ended");
            }

            if (downloadableSoftware.updateItem.isActive)
            {
                // Runs for every active item whether or not its download succeeded; OpenSetupFile
                // returns quietly when the setup file is absent.
                OpenSetupFile(downloadableSoftware);
            }
        }

        // Once all setups have been opened, the next check is set a week ahead and the application
        // quits.
        OpenIn(7);
        yield return null;
    }

    private void OpenSetupFile(DownloadableSoftware downloadableSoftware)
    {
        string setupPath = downloadingPath + "/" + downloadableSoftware.ToSetupFile();
        if (!File.Exists(setupPath))
        {
            return;
        }

        Debug.Log("Launch setup for " + downloadableSoftware + " : " + setupPath);
        // OpenURL hands the path to the shell, which starts the installer as a separate process;
        // this call does not wait for it to finish.
        Application.OpenURL(setupPath);

        // For this one module name, the running process windows are asked to close and the lock
        // file is deleted before the updater quits, so the setup can replace the running program.
        if (downloadableSoftware.name == "GestionPatientV2")
        {
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName("GestionPatientV2");
            foreach (System.Diagnostics.Process process in processes)
            {
                process.CloseMainWindow();
            }
            if (File.Exists(GPDirectoryPath + "/updater.lock"))
            {
                File.Delete(GPDirectoryPath + "/updater.lock");
            }
            Debug.Log("Close application and reopen Updater");
            Application.Quit();
        }
    }

    private void Thread_Download(DownloadableSoftware downloadableSoftware)
    {
        Debug.Log("Start download : " + downloadableSoftware.name + "(" + downloadableSoftware.ToSetupFile() + ")");

        bool fileDownloaded = false;
        bool retry = true;
        // Partial data stays in the .tmp file between attempts and between runs, so a later
        // attempt can resume with a range request.
        string tmpPath = downloadingPath + "/" + downloadableSoftware.ToSetupFile() + ".tmp";
        int bufferSize = 4096;
        long bytesSinceLastTick = 0L;

        downloadableSoftware.updateItem.status = UpdateItem.Status.DOWNLOADING;

        HttpWebRequest request = null;
        HttpWebResponse response = null;
        BinaryWriter writer = null;
        Stream responseStream = null;
        BinaryReader reader = null;

        // Each attempt re-reads the current and total sizes. The loop ends only when retry is
        // cleared by success or by a thread abort, and it sleeps 1 s after each failed attempt.
        while (retry)
        {
            bytesSinceLastTick = 0L;
            downloadableSoftware.updateItem.downloadSpeed = 0f;
            try
            {
                Debug.Log("-> Enter on downloadLoop");
                request = (HttpWebRequest)WebRequest.Create(URL + "/" + downloadableSoftware.ToSetupFile());
                if (request != null)
                {
                    Debug.Log("  -> HttpWebRequest - OK");
                    Debug.Log("    -> Search for current File");

                    long currentSize = 0L;
                    if (File.Exists(tmpPath))
                    {
                        currentSize = new FileInfo(tmpPath).Length;
                    }
                    // The size comes from a separate request and is 0 when that request fails. A 0
                    // skips the download and leaves retry set, so the loop tries again.
                    long totalSize = GetFilesLenghtFromURI(URL + "/" + downloadableSoftware.ToSetupFile());

                    if (currentSize > 0L)
                    {
                        Debug.Log("      -> Found current File : " + tmpPath + " (" + currentSize + "/" + totalSize + ")");
                    }
                    else
                    {
                        Debug.Log("      -> No current file found");
                    }

                    if (currentSize < totalSize)
                    {
                        request.Method = "GET";
                        // Requests the bytes from currentSize to the end; for example, 3,000,000
                        // bytes on disk sends Range: bytes=3000000-.
                        request.AddRange(currentSize);
                        Debug.Log("    -> Web Request status : " + request.ToString());
                        request.Timeout = 2000;

                        response = (HttpWebResponse)request.GetResponse();
                        if (response != null)
                        {
                            Debug.Log("      -> HttpWebResponse - OK");
                            // A 206 status means the range was honoured, so the bytes are appended
                            // to the .tmp file. A 200 status carries the whole file, so the count
                            // restarts at 0 and the file is recreated.
                            bool isPartial = response.StatusCode == HttpStatusCode.PartialContent;

                            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.PartialContent)
                            {
                                Debug.Log("      -> HttpStatusCode - OK");
                                if (!isPartial)
                                {
                                    currentSize = 0L;
                                }
                                writer = new BinaryWriter(File.Open(new FileInfo(tmpPath).FullName, isPartial ? FileMode.Append : FileMode.Create, FileAccess.Write));
                                if (writer != null)
                                {
                                    Debug.Log("      -> BinaryWriter - OK");
                                    responseStream = response.GetResponseStream();
                                    if (responseStream != null)
                                    {
                                        Debug.Log("      -> Stream - OK");
                                        reader = new BinaryReader(responseStream);
                                        if (reader != null)
                                        {
                                            Debug.Log("      -> BinaryReader - OK");
                                            Debug.Log("      -> Reading ...");

                                            System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
                                            while (currentSize < totalSize)
                                            {
                                                byte[] buffer = reader.ReadBytes(bufferSize);
                                                if (buffer.Length == 0)
                                                    throw new EndOfStreamException("The response ended at " + currentSize + " of " + totalSize + " bytes");
                                                writer.Write(buffer);
                                                currentSize += buffer.Length;
                                                bytesSinceLastTick += buffer.Length;
                                                // Example: 5,000,000 of 20,000,000 bytes gives 0.25.
                                                downloadableSoftware.updateItem.progression = totalSize == 0L ? 1f : (float)currentSize / (float)totalSize;

                                                if (stopwatch.ElapsedMilliseconds > 1000L)
                                                {
                                                    // Bytes per second over the last window; for
                                                    // example, 600,000 bytes in 1,200 ms gives 500,000.
                                                    // The window restarts once it passes one second.
                                                    downloadableSoftware.updateItem.downloadSpeed = bytesSinceLastTick / (stopwatch.ElapsedMilliseconds / 1000f);
                                                    bytesSinceLastTick = 0L;
                                                    stopwatch.Reset();
                                                    stopwatch.Start();
                                                }
                                            }
                                            stopwatch.Stop();

                                            reader.Close();
                                            reader = null;
                                            retry = false;
                                        }
                                        else
                                        {
                                            Debug.Log("      -> ERROR : BinaryReader(null)");
                                        }
                                        responseStream.Close();
                                        responseStream = null;
                                    }
                                    else
                                    {
                                        Debug.Log("      -> ERROR : response.GetResponseStream()(null)");
                                    }
                                    writer.Close();
                                    writer = null;
                                }
                                else
                                {
                                    Debug.Log("      -> ERROR : BinaryWriter(null)");
                                }
                            }
                            else
                            {
                                Debug.Log("      -> ERROR : HttpStatusCode(" + response.StatusCode.ToString() + ")");
                            }
                            response.Close();
                        }
                        else
                        {
                            Debug.Log("      -> ERROR : HttpWebResponse(null)");
                        }
                    }
                    else
                    {
                        Debug.Log("      -> ERROR : CurrentSize >= TotalSize");
                    }

                    // Any positive total size that reaches this point marks the file complete.
                    // This includes the case where the .tmp file already held totalSize bytes and
                    // nothing was requested.
                    if (totalSize > 0L)
                    {
                        Debug.Log("    -> File already downloaded");
                        retry = false;
                        fileDownloaded = true;
                    }
                    else
                    {
                        Debug.Log("    -> ERROR : TotalSize(0)");
                    }
                    request.Abort();
                }
                else
                {
                    Debug.Log("  -> ERROR : HttpWebRequest(null)");
                }

                if (fileDownloaded)
                {
                    downloadableSoftware.updateItem.status = UpdateItem.Status.DOWNLOADED;
                    downloadableSoftware.updateItem.progression = 1f;
                    // Renames the .tmp file to the final setup name, which UpdateCoroutine and
                    // OpenSetupFile look for.
                    File.Move(tmpPath, downloadingPath + "/" + downloadableSoftware.ToSetupFile());
                }
            }
            catch (ThreadAbortException)
            {
                // An abort ends the loop. Open handles are closed here because no finally block
                // closes them.
                retry = false;
                if (reader != null)
                {
                    reader.Close();
                }
                if (writer != null)
                {
                    writer.Close();
                }
                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (request != null)
                {
                    request.Abort();
                }
            }
            catch (Exception e)
            {
                // Any other failure closes whatever is open and logs the error. It leaves retry
                // set, so the loop sleeps and tries again.
                if (reader != null)
                {
                    reader.Close();
                }
                if (writer != null)
                {
                    writer.Close();
                }
                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (request != null)
                {
                    request.Abort();
                }
                Debug.LogException(e);
            }

            if (retry)
            {
                Thread.Sleep(1000);
            }
        }

        Debug.Log("End download : " + downloadableSoftware.name);
        // Clearing the shared field releases the coroutine's WaitWhile.
        _thread = null;
    }

    /// <summary>
    /// Sends a full GET with a 2 s timeout and takes Content-Length from a 200 response without
    /// reading the body. Any failure or other status returns 0.
    /// </summary>
    private long GetFilesLenghtFromURI(string URI)
    {
        Debug.Log("Trying to get file size : " + URI);
        long fileLength = 0L;
        HttpWebRequest request = null;
        HttpWebResponse response = null;
        try
        {
            request = (HttpWebRequest)WebRequest.Create(URI);
            if (request == null)
            {
                Debug.Log("Error : HttpWebRequest(null)");
                return 0L;
            }
            request.Timeout = 2000;

            response = (HttpWebResponse)request.GetResponse();
            if (response == null)
            {
                Debug.Log("Error : HttpWebResponse(null)");
                return 0L;
            }
            if (response.StatusCode == HttpStatusCode.OK)
            {
                fileLength = response.ContentLength;
            }
            response.Close();
            request.Abort();
        }
        catch (Exception e)
        {
            if (response != null)
            {
                response.Close();
            }
            if (request != null)
            {
                request.Abort();
            }
            Debug.LogException(e, this);
        }
        Debug.Log("ERROR : Can't acces to file size : " + URI);
        return fileLength;
    }

    /// <summary>
    /// Stops the update coroutine, forces a garbage collection and waits for finalizers, then asks
    /// the main window to close. A running download thread is a background thread, so it does not
    /// keep the process alive.
    /// </summary>
    private void OnApplicationQuit()
    {
        Debug.Log("Application quit");
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
        GC.Collect();
        GC.WaitForPendingFinalizers();
        Debug.Log("Application cleared");

        System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
        currentProcess.CloseMainWindow();
    }

    /// <summary>
    /// A module name plus a version held in a Vector3 whose components store whole numbers.
    /// </summary>
    [Serializable]
    public class Software
    {
        public string name;
        public Vector3 version;

        /// <summary>
        /// Compares the components in order. Example: 1.10.0 against 1.9.5 is positive, because 10
        /// &gt; 9 at the second component, whereas a string comparison would order them the other
        /// way.
        /// </summary>
        public int CompareTo(Software s)
        {
            if (version.x.CompareTo(s.version.x) != 0)
            {
                return version.x.CompareTo(s.version.x);
            }
            if (version.y.CompareTo(s.version.y) != 0)
            {
                return version.y.CompareTo(s.version.y);
            }
            return version.z.CompareTo(s.version.z);
        }

        public override string ToString()
        {
            return name + "_" + version.x + "." + version.y + "." + version.z;
        }

        /// <summary>
        /// Expects Setup_&lt;name&gt;_&lt;version&gt;: parts[1] is the text between the first and
        /// second underscores, and parts[2] is the version. Example: Setup_Foo_1.2.3.exe gives Foo
        /// and (1, 2, 3); ".exe" splits off as a fourth part and is ignored. Fewer than three
        /// underscore parts throws, which GetSetupListOnURL catches.
        /// </summary>
        public static Software Parse(string str)
        {
            string[] parts = str.Split('_');
            string softwareName = parts[1];
            string[] versionParts = parts[2].Split('.');
            Vector3 version = new Vector3(
                versionParts.Length > 0 ? GlobalFunctions.Parse<int>(versionParts[0], 0) : 0,
                versionParts.Length > 1 ? GlobalFunctions.Parse<int>(versionParts[1], 0) : 0,
                versionParts.Length > 2 ? GlobalFunctions.Parse<int>(versionParts[2], 0) : 0);
            return new Software() { name = softwareName, version = version };
        }
    }

    [Serializable]
    public class DownloadableSoftware
    {
        public string name;
        public Vector3 currentVersion;
        public Vector3 newVersion;
        public UpdateItem updateItem;

        public override string ToString()
        {
            return name + "_" + newVersion.x + "." + newVersion.y + "." + newVersion.z;
        }

        public string ToSetupFile()
        {
            // Example: Foo with newVersion (2, 0, 1) gives Setup_Foo_2.0.1.exe; whole-number
            // floats print without decimals. This is the shape Parse reads, so a server file name
            // maps back to itself.
            return "Setup_" + name + "_" + newVersion.x + "." + newVersion.y + "." + newVersion.z + ".exe";
        }
    }
}
