/*
 * Runs a startup update check. It reads module install folders from a settings file and forms
 * "Setup_<folder>_<version>.exe" for each installed module. It fetches setup names from a server
 * page and, per module, picks the newest by number-aware sorting. Modules whose newest server
 * setup differs from the installed one go to UpdateDownloader as UpdateInformations. When none
 * differ, or the downloader lists no rows after ten frames, an updater lock is written and the
 * application quits.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Carries one pending update from the checker to the downloader; the checker fills only URL,
/// lastSetupName and newSetupName.
/// </summary>
[System.Serializable]
public class UpdateInformations
{
	public string URL;
	public string lastSetupName;
	public string newSetupName;
	public string localPath;
}

public class UpdateChecker : MonoBehaviour {

	public string URL;
	public string prefixe;
	public bool verbose;

	public UpdateDownloader updateDownloader;
	public GameObject popUpWait;

	/// <summary>
	/// Counts Update calls, capped at 100; it only has to pass 10 to arm the quit check.
	/// </summary>
	public int frame;

	private void Awake()
	{
		Screen.SetResolution (800, 600, false);
	}

	void Start()
	{
		CheckForUpdates ();
		frame = 0;
	}

	void Update()
	{
		// Once ten frames have passed and the downloader holds no update rows, there is nothing to
		// install, so the app quits.
		if(frame > 10 && updateDownloader.content_element.childCount == 0)
		{
			SaveQuit ();
		}
		if(frame < 100)
			frame++;
	}

	public void CheckForUpdates()
	{
		StartCoroutine (_CheckForUpdates ());
	}

	private IEnumerator PopUp()
	{
		popUpWait.SetActive (true);
		yield return new WaitForSecondsRealtime (5);
		popUpWait.SetActive (false);
		yield return null;
	}

	private IEnumerator _CheckForUpdates()
	{
		Debug.Log ("Start Updater.");
		// Waits for one frame end before the blocking work below, which includes a synchronous web
		// request.
		yield return new WaitForEndOfFrame ();

		List<string> modulesLocationPaths = RemoveDoubles(GetModulesLocationPaths ());
		List<string> modulesSetupNames = GetCurrentSetupsNames (modulesLocationPaths);
		List<string> serverSetupNames = GetServerSetupsNames ();

		List<UpdateInformations> updateInformations = new List<UpdateInformations> ();

		foreach(string moduleSetupName in modulesSetupNames)
		{
			// Keeps the name up to and including its last underscore, e.g. "Setup_Tool_1.2.exe"
			// gives "Setup_Tool_", so every server setup of the same module shares that prefix.
			string moduleSetupPrefixe = moduleSetupName.Substring (0, moduleSetupName.LastIndexOf ('_') + 1);
			List<string> serverSpecificSetupNames = serverSetupNames.FindAll (x => x.StartsWith (moduleSetupPrefixe));
			if (serverSpecificSetupNames.Count > 0)
			{
				// The installed name joins the candidates, so when it already sorts highest the
				// comparison below finds no difference.
				serverSpecificSetupNames.Add (moduleSetupName);
				//ETAPE 1 : SUPPRIMER .exe
				serverSpecificSetupNames = serverSpecificSetupNames.Select(x => x.Replace(".exe", string.Empty)).ToList();
				//ETAPE 2 : SELECTIONNER LE PLUS RECENT
				string moduleServerSetup = InverseAlphabeticalSorting(serverSpecificSetupNames, verbose)[0] + ".exe";
				//ETAPE 3 : VERIFIER SI COURANT = SERVEUR; SINON AJOUTER LE NOM
				if (moduleSetupName != moduleServerSetup) 
				{
					// newSetupName comes from the list with ".exe" already stripped, so it carries
					// no extension.
					updateInformations.Add (new UpdateInformations () { URL = URL, lastSetupName = moduleSetupName, newSetupName = InverseAlphabeticalSorting(serverSpecificSetupNames, false)[0] });
				}
			}
		}

		if(updateInformations.Count > 0)
		{
			updateDownloader.RefreshPanel (updateInformations);
		}

		if(verbose)
		foreach (string s in modulesSetupNames)
			Debug.Log ("Local Setup Name : " + s);
		if(verbose)
		foreach (string s in serverSetupNames)
			Debug.Log ("Server Setup Name : " + s);
		
		if(verbose)
		foreach (UpdateInformations i in updateInformations)
			Debug.Log ("Need an update : " + i.newSetupName);

		if(updateInformations.Count == 0)
		{
			Debug.Log ("Quit called at " + Time.fixedTime);
			yield return new WaitForEndOfFrame ();
			SaveQuit ();
		}

		yield return null;
	}

	public void Quit()
	{
		Interface.LoginPanel.CreateUpdaterLock(1);
		Application.Quit ();
	}

	private List<string> GetServerSetupsNames()
	{
		return GetFilesListFromURL (URL, prefixe, verbose);
	}

	private List<string> GetCurrentSetupsNames(List<string> modulesLocationPaths)
	{
		List<string> result = new List<string> ();
		foreach (string modulesLocationPath in modulesLocationPaths)
		{
			if (Directory.Exists (modulesLocationPath))
			{
				Debug.Log (("Check softwares in directory : " + modulesLocationPath));

				string[] folders = Directory.GetDirectories (modulesLocationPath);
				foreach (string folder in folders)
				{
					DirectoryInfo path = new DirectoryInfo (folder);

					string version = GetVersion (path);
					string name = GetName (path);

					if (version != string.Empty && name != string.Empty)
					{
						Debug.Log (("Current install found " + name + " (" + version + ")."));

						// Uses the same "Setup_<name>_<version>.exe" shape as the server names, so
						// the two can be compared as plain strings.
						result.Add (("Setup_" + name + "_" + version + ".exe"));
					}
				}
			}

		}

		return result;
	}

	private List<string> RemoveDoubles(List<string> list)
	{
		List<string> result = new List<string>();
		foreach(string s in list)
		{
			if (!result.Contains (s))
				result.Add (s);
		}
		return result;
	}

	private string GetVersion(DirectoryInfo directory)
	{
		// The version is the first line of info.info under "<folder name>_DATA/Resources"; a
		// folder without that file is skipped.
		string path = directory.FullName + "/" + GetName (directory) + "_DATA/Resources/info.info";
		if(!File.Exists(path))
			return string.Empty;

		StreamReader reader = new StreamReader (path);
		string value = reader.ReadLine ();
		reader.Close ();
		return value;
	}

	private string GetName(DirectoryInfo directory)
	{
		return directory.Name;
	}

	private List<string> GetFilesListFromURL(string URL, string prefixe = "", bool verbose = false)
	{
		List<string> result = new List<string>();
		if(verbose)
			Debug.Log("Start Request to " + URL);
		try
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(URL);
			if(verbose)
				Debug.Log("Web Request status : " + request.ToString ());

			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			{
				if (response.StatusCode == HttpStatusCode.OK)
				{
					if(verbose)
						Debug.Log("Response : " + response.ToString ());
					
					using (StreamReader streamReader = new StreamReader(response.GetResponseStream()))
					{

						string content = streamReader.ReadToEnd();
						
						// Captures every double-quoted string that begins with prefixe, such as
						// link targets in a listing page.
						Regex regex = new Regex("\\\"(" + prefixe + "[^\"]*)\\\"");
						MatchCollection matches = regex.Matches(content);

						if (verbose)
							Debug.Log("Matches (any files with prefixe \"" + prefixe + "\") : " + matches.Count);
						
						if (matches.Count > 0)
						{
							foreach (Match match in matches)
							{
								if (match.Success)
								{
									if (verbose)
										Debug.Log(" - Found On Server : " + match.ToString ());
									
									string s = match.ToString ();
									// The match text includes both quote marks, so the first and
									// last characters are cut off.
									result.Add (s.Substring(1, s.Length - 2));
								}
							}
						}
						if(verbose)
							Debug.Log("Request : Success");
						
						streamReader.Close ();
						Debug.Log ("Close reader");
					}
				}
				response.Close ();
				Debug.Log ("Close response");
			}

			request.Abort ();
			Debug.Log ("Abort request");
		}
		catch(Exception ex)
		{
			// Any request or read failure is only logged, and whatever was collected so far,
			// possibly nothing, is returned, so fewer updates are found.
			Debug.LogException (ex, this);
		}

		return result;
	}

	/// <summary>
	/// Each digit run is left-padded with zeros to ten digits, the padded strings are compared, and
	/// the result is negated so the newest name comes first. The list is sorted in place and
	/// returned.
	/// </summary>
	private List<string> InverseAlphabeticalSorting(List<string> list, bool verbose = false)
	{
		// Numbers compare by their value, so version 1.10 sorts after 1.9.
		list.Sort ((i1, i2) => -Regex.Replace(i1, "\\d+", m => m.Value.PadLeft(10, '0')).CompareTo(Regex.Replace(i2, "\\d+", m => m.Value.PadLeft(10, '0'))));
		if (verbose)
		foreach (string s in list)
			Debug.Log (" - After sort : " + s);
		return list;
	}

	private List<string> GetModulesLocationPaths()
	{
		GPManagerSettings gPManagerSettings = CommunicationManager.ImportClass ("C:/Users/" + Environment.UserName + "/AppData/LocalLow/Solvira/GPData/Settings.json", typeof(GPManagerSettings), true) as GPManagerSettings;
		// The list may hold duplicate paths; the caller removes them.
		return gPManagerSettings.ModulesLocationPaths;
	}

	private void SaveQuit()
	{
		Interface.LoginPanel.CreateUpdaterLock (7);
		StopAllCoroutines ();
		Application.Quit ();
	}
}
