/*
 * Shows one row per pending update and downloads the ticked rows in sequence through a
 * FileDownloader. RefreshPanel builds the rows from the checker's list, and Update enables the
 * update button only while at least one row is ticked. StartDownload gathers the ticked rows and
 * runs DownloadFiles. For each row, that coroutine deletes older setups sharing the row's prefix,
 * starts the download and polls once a second until the downloader reports that file.
 * DownloadStopped signals the loop to restart the download. After the last row, an updater lock is
 * written and the application quits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class UpdateDownloader : MonoBehaviour {

	public GameObject prefab_element;
	public Transform content_element;
	public FileDownloader fileDownloader;
	public Button button_maj;

	Coroutine downloadCoroutine;

	/// <summary>
	/// Set by DownloadStopped and cleared by the polling loop once it has restarted the download.
	/// </summary>
	bool downloadStopped = false;

	public bool debug_verbose;

	List<UpdateElement> downloadElements = new List<UpdateElement> ();

	void Start () 
	{
	}

	void Update () 
	{
		bool active = false;
		for(int i=content_element.childCount-1;i>=0;i--)
		{
			if(content_element.GetChild(i).GetComponent<UpdateElement>().toggle_isActive.isOn)
			{
				active = true;
				break;
			}
		}

		button_maj.interactable = active;
	}

	void OnApplicationQuit()
	{
		this.StopAllCoroutines ();
	}

	//Generate prefab of panel
	public void RefreshPanel(List<UpdateInformations> updateInformations)
	{
		gameObject.SetActive (true);

		//Delete old prefabs
		for(int i=content_element.childCount-1;i>=0;i--)
		{
			// Destroy takes effect at the end of the frame, so the old rows still count in
			// childCount during this frame.
			Destroy (content_element.GetChild (i).gameObject);
		}
		//Create new prefabs
		foreach(UpdateInformations updateInformation in updateInformations)
		{
			GameObject go = Instantiate(prefab_element, content_element);
			go.SetActive (true);

			UpdateElement ue = go.GetComponent<UpdateElement> ();

			//Current version and server setup
			ue.currentVersion = updateInformation.lastSetupName.Split ('_')[2].Replace(".exe", string.Empty);
			ue.serverSetupName = updateInformation.newSetupName;
		}
	}

	public void StartDownload()
	{
		//Get ready elements
		for(int i=0;i<content_element.childCount;i++)
		{
			UpdateElement ue = content_element.GetChild (i).GetComponent<UpdateElement> ();
			if (ue.toggle_isActive.isOn)
				downloadElements.Add (ue);
		}

		//Start downloader
		downloadCoroutine = StartCoroutine(DownloadFiles(downloadElements));
	}

	public void DownloadStopped()
	{
		downloadStopped = true;
	}

	private IEnumerator DownloadFiles(List<UpdateElement> elements)
	{
		Debug.Log ("Start downloading files");

		int fileIndex = 0;
		int tryCount = 0;

		bool re_launchGP = false;
		string GPversion = string.Empty;
		string GPpath = string.Empty;

		while (fileIndex < elements.Count) 
		{
			//Link file downloader and prefab remote location
			fileDownloader.prefixe = elements [fileIndex].serverSetupName;
			fileDownloader.progressionSlider = elements [fileIndex].slider_progression;

			//Delete all old setups on destinationPath
			DirectoryInfo destinationPath = new DirectoryInfo (fileDownloader.destiationPath);
			DirectoryInfo temporaryPath = new DirectoryInfo (fileDownloader.tmpLocation);

			// Prefix up to, but not including, the last underscore, e.g. "Setup_Tool" from
			// "Setup_Tool_1.3"; it is the file mask for old setups below.
			string prefixe = elements [fileIndex].serverSetupName.Substring (0, elements [fileIndex].serverSetupName.LastIndexOf ('_'));

			//SPECIAL CASE GP, NEED TO CLOSE GP, AND RESTART IF NEW VERSION
			if (elements [fileIndex].label_softwareName.text == "GestionPatientV2")
			{
				// Three process-name spellings are tried in turn. A running instance marks the
				// software for relaunch and records its current version and install path.
				Process[] processes = Process.GetProcessesByName ("GestionPatientV2.exe");
				if (processes.Length == 0)
					processes = Process.GetProcessesByName ("Gestion Patient V2");
				if (processes.Length == 0)
					processes = Process.GetProcessesByName ("GestionPatientV2");
				if(processes.Length > 0)
				{
					re_launchGP = true;
					GPversion = elements [fileIndex].currentVersion;
					GPpath = elements[fileIndex].path = GetGPPath ();
					
					Process p = processes [0];
					p.Close ();
				}
				
				// An existing updater.lock is kept only when this row is the last one.
				if (File.Exists(GetGPPath() + "\\updater.lock") && !(fileIndex == elements.Count - 1))
					File.Delete(GetGPPath() + "\\updater.lock");
				
				// close.param is created empty when it does not yet exist.
				if (!File.Exists (GetGPPath () + "\\close.param"))
					File.Create (GetGPPath () + "\\close.param").Close ();
			}

			//DELETE OLD VERSIONS
			{
				FileInfo[] oldSetups;
				//Delete on destination path;
				try
				{
					oldSetups = destinationPath.GetFiles ((prefixe + "*"));
					foreach (FileInfo fi in oldSetups)
					{
						// Files matching the prefix but not containing the new setup name are
						// deleted. Errors in either folder are ignored, so cleanup is best effort.
						if (!fi.FullName.Contains (elements [fileIndex].serverSetupName))
							File.Delete (fi.FullName);
					}
				}catch(Exception ex){}

				//Delete on temporary path;
				try
				{
					oldSetups = temporaryPath.GetFiles ((prefixe + "*"));
					foreach (FileInfo fi in oldSetups)
					{
						if (!fi.FullName.Contains (elements [fileIndex].serverSetupName))
							File.Delete (fi.FullName);
					}
				}catch(Exception e){}

				if(debug_verbose)
					Debug.Log ("Start download : " + elements[fileIndex].serverSetupName);

				//Start download
				fileDownloader.StartDownload ();

				// Polls once a second until the downloader's last finished file contains this
				// setup name. After a stop signal the download is restarted, and more than 30
				// restarts in a row ends the whole coroutine without writing the lock or quitting.
				while (fileDownloader.lastFileDownloaded == string.Empty || !fileDownloader.lastFileDownloaded.Contains (elements [fileIndex].serverSetupName)) 
				{
					yield return new WaitForSeconds (1);

					if (downloadStopped) 
					{
						if(debug_verbose)
							Debug.Log ("Wait for connection : " + fileDownloader.lastFileDownloaded + " = " + elements [fileIndex].serverSetupName);

						fileDownloader.StartDownload ();
						downloadStopped = false;
						tryCount++;
						if (tryCount > 30)
						{
							yield break;
						}
					} 
					else 
					{
						if(debug_verbose)
							Debug.Log ("Wait for download: " + fileDownloader.lastFileDownloaded + " = " + elements [fileIndex].serverSetupName);

						// Any tick without a stop signal resets the count, so only consecutive
						// restarts add up toward the limit.
						tryCount = 0;
					}
				}
			}

			if(debug_verbose)
				Debug.Log ("End of download : " + elements[fileIndex].serverSetupName);

			if(elements [fileIndex].label_softwareName.text == "GestionPatientV2")
				Application.Quit ();

			if (re_launchGP)
			{
				string path = GetGPPath () + "\\GestionPatientV2_Data\\Resources\\info.info";

				if (File.Exists (path))
				{
					StreamReader reader = new StreamReader (path);
					string value = reader.ReadLine ();
					reader.Close ();

					// The software is relaunched only when its info.info version differs from the
					// one recorded before the download, i.e. a new version is installed.
					if (value != GPversion)
					{
						re_launchGP = false;
						Process.Start (GetGPPath () + "\\GestionPatientV2.exe");
					}
				}
			}

			fileIndex++;
		}

		if(debug_verbose)
			Debug.Log ("End of downloads");
		
		Interface.LoginPanel.CreateUpdaterLock (7);
		Application.Quit ();

		yield return null;
	}

	public string GetGPPath()
	{
		return "C:\\Solvira\\Software\\GestionPatientV2";
	}
}
