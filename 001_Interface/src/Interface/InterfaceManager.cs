/*
 * Drives the main practitioner screen as a per-scene singleton. Each frame, Update rebuilds the
 * patient search options, shows or hides panels depending on whether a patient and a session are
 * selected, and writes the date-format and language choices into the shared global settings.
 * Selecting a patient goes through SelectPatient, which calls LoadSessions. That starts a worker
 * thread which imports the patient's session JSON files and raises refresh flags for the scene
 * script and chart panel to act on later. The static helpers format dates, parameter values and
 * module names from the global settings and the current localization language, so they need the
 * singleton that Awake sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System;
using TMPro;
using Ookii.Dialogs;

using Stopwatch = System.Diagnostics.Stopwatch;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using UnityEngine.Events;

namespace Interface
{
	public class InterfaceManager : MonoBehaviour
	{
		/// <summary>
		/// Set by the first instance's Awake. The static helpers and LauncherPanel reach the
		/// scene's managers through this reference.
		/// </summary>
		public static InterfaceManager singleton = null;

		#region Variables_Publiques
		[Header("Globals scene elements")]
		public InputFieldDropdown patientSearchBar;
		public Text patientName;
		public Button patientEdition;
		public LoginPanel loginPanel;

		public SceneScript sceneScript;

		public TMP_InputField settingsInputPath;
		public GameObject settingsPanelContent;

		public LeftMiniPanel[] miniPanels;
		public GameObject buttonNewSession;

		public GameObject choiceGraphPanel;

		public GameObject templatePanel;
		public GameObject panel_Practitien;
		public Text practitionerName;
		public TMP_InputField modulesPathContainer;

		public GameObject popUp_disconnectPatient;

		public Dropdown dateFormatDropdown;
		public Dropdown languageDropdown;

		public GameObject panel_blockedGP;
		public GameObject panel_ClickButtonGiant;
		//Modules
		[Header("Patients elements")]

		public GameObject content_sessions;
		public GameObject content_settings_1;
		public GameObject content_settings_2;
		public GameObject content_settings_3;

		public GameObject content_filters;
		public Text text_filters;

		public GameObject content_outputs;

		public GameObject panel_sessions;
		public GameObject panel_settings;
		public GameObject panel_comments;
		public GameObject panel_choice;
		public GameObject panel_outputs;
		public GameObject panel_account;
		public GameObject panel_GPsettings;
		public GameObject panel_softwares;


		public GameObject toggle_input;
		public GameObject toggle_default;
		public GameObject toggle_output;
		public GameObject prefab_outputs;

		// Graph panel elements
		public GameObject graph_modulesContent;
		public GameObject graph_sessionContent;
		public GameObject graph_parametersContent;
		public GameObject legendContent;

		public TMP_InputField content_text;

		/// <summary>
		/// Only a default. Awake replaces it with the scene script's folder, and every session,
		/// patient and practitioner file path below is built from this value.
		/// </summary>
		public string GPDataFolderPath = "C:/Users/" + Environment.UserName + "/AppData/LocalLow/Solvira/GPData";

		// Outputs panel Elements
		public Text text_finalParameters;
		public Text text_resultParameters;

		public Toggle[] toggles_launchChoice;
		public InputField pageIndex;
		public Text pageMax;

		/// <summary>
		/// Starts at -1 and is not changed by any method here, so the page methods pass -1 ± 1 to
		/// LoadSessions.
		/// </summary>
		private int _pageIndex = -1;

		private int _sessionsCount;
		private int _pageCount;
		//Settings

		[Header("Settings")]
		public Patient prev_selectedPatient = null;
		public GameObject inputfield_patients;
		public GameObject inputfield_pathologies;
		public GameObject inputfield_doctors;
		public GameObject inputfield_specialities;

		//Modules : Paramètres de lancement
		public GameObject dropdown_GPversion;

		#endregion

		#region Variables_Privees
		private Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();
		private ChartPanelScript _cps;

		/// <summary>
		/// The worker that imports session files. It is kept so LoadSessions can join a running
		/// load before starting another.
		/// </summary>
		private Thread _thread;
		#endregion

		/// <summary>
		/// Only the first instance becomes the singleton; a later one destroys this component.
		/// sceneScript must already be assigned, because its data folder path is copied here.
		/// </summary>
		private void Awake()
		{
			if (!singleton)
				singleton = this;
			else
				Destroy(this);

			GPDataFolderPath = sceneScript.GPDataFolderPath;
		}

		void Start()
		{
			// Awake has already run, so singleton is set. The chart panel is cached because the
			// loader thread sets its refresh flags.
			_cps = singleton.choiceGraphPanel.GetComponent<ChartPanelScript>();
			// Index 0 is French and any other language shows as index 1. This matches the values
			// that SetLanguage maps back.
			languageDropdown.value = I2.Loc.LocalizationManager.CurrentLanguage == "French" ? 0 : 1;
			dateFormatDropdown.value = sceneScript.GPManager.GlobalSettings.dateFormatIndex;
		}

		// Update is called once per frame
		void Update()
		{
			// A file named close.param in the working directory acts as a quit request. It is
			// deleted before quitting so the next launch does not find it and quit at once.
			if (File.Exists("close.param"))
			{
				File.Delete("close.param");
				Application.Quit();
			}

			// The search options are rebuilt from all patients every frame, as "Last First", and
			// sorted with a culture-aware string compare.
			patientSearchBar.options.Clear();
			foreach (Patient p in singleton.sceneScript.GPManager.PatientManager.Patients)
				patientSearchBar.options.Add(p.UserInformations.LastName + " " + p.UserInformations.FirstName);
			patientSearchBar.options.Sort(delegate (string x, string y) {
				return x.CompareTo(y);
			});

			// A change of patient since the last frame, or no patient at all, resets the choice
			// toggles so the first one is on and rebuilds the session list.
			bool changed = prev_selectedPatient != sceneScript.GPManager.CurrentPatient;
			prev_selectedPatient = sceneScript.GPManager.CurrentPatient;

			panel_choice.SetActive(sceneScript.GPManager.CurrentPatient != null);

			if (sceneScript.GPManager.CurrentPatient == null || changed)
			{
				panel_choice.transform.GetChild(0).GetComponent<Toggle>().isOn = true;
				panel_choice.transform.GetChild(1).GetComponent<Toggle>().isOn = false;
				sceneScript.RefreshSessionsLists(content_sessions);
				changed = false;
				prev_selectedPatient = sceneScript.GPManager.CurrentPatient;
			}

			FromGP();
			ToGP();

			patientEdition.gameObject.SetActive(sceneScript.GPManager.CurrentPatient != null);
			if (sceneScript.GPManager.CurrentPatient != null)
				patientName.text = sceneScript.GPManager.CurrentPatient.UserInformations.LastName + " " + sceneScript.GPManager.CurrentPatient.UserInformations.FirstName;
			else
				patientName.text = string.Empty;

			// Set when the current session's module name starts with one of the listed prefixes.
			// In that case the third launch toggle is hidden and the settings panel background is
			// greyed.
			bool hasErrorErrorTreatmentSystem = false;

			AModule module = null;
			if (sceneScript.GPManager.CurrentSession != null)
				module = sceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == sceneScript.GPManager.CurrentSession.SelectedModuleID);
			if (module != null)
				hasErrorErrorTreatmentSystem = module.Name.StartsWith("VVS") || module.Name.StartsWith("VVS Dynamique") || module.Name.StartsWith("RFT") || module.Name.StartsWith("HemiNeg") || module.Name.StartsWith("Supermarket") || module.Name.StartsWith("AVD");

			panel_sessions.SetActive(sceneScript.GPManager.CurrentPatient != null);
			panel_settings.SetActive(sceneScript.GPManager.CurrentSession != null);
			panel_comments.SetActive(sceneScript.GPManager.CurrentSession != null);
			panel_outputs.SetActive(sceneScript.GPManager.CurrentSession != null);
			buttonNewSession.SetActive(sceneScript.GPManager.CurrentPatient != null);

			text_resultParameters.gameObject.SetActive(false);
			singleton.content_settings_3.transform.parent.parent.gameObject.GetComponent<Image>().color = hasErrorErrorTreatmentSystem ? (Color)(Color.white * 0.75f) : new Color(0.95703125f, 0.95703125f, 0.95703125f, 1f);
			toggles_launchChoice[2].gameObject.SetActive(!hasErrorErrorTreatmentSystem);

			// A hidden third toggle must not stay selected, so the choice moves to the second
			// toggle.
			if (hasErrorErrorTreatmentSystem && toggles_launchChoice[2].isOn)
			{
				toggles_launchChoice[1].isOn = true;
				toggles_launchChoice[2].isOn = false;
			}

			// The session list items are named by session id; the row is ticked once it is built.
			if (sceneScript.GPManager.CurrentSession != null && content_sessions.transform.Find(sceneScript.GPManager.CurrentSession.Id) != null)
				content_sessions.transform.Find(sceneScript.GPManager.CurrentSession.Id).GetComponent<Toggle>().isOn = true;

			if (practitionerName != null && sceneScript.GPManager.CurrentPractionner != null)
				practitionerName.GetComponent<Text>().text = sceneScript.GPManager.CurrentPractionner.UserInformations.LastName + " " + sceneScript.GPManager.CurrentPractionner.UserInformations.FirstName;

			// The dropdown is the source of truth for the date format, and the value is pushed
			// each frame so the static date helpers see it at once.
			sceneScript.GPManager.GlobalSettings.dateFormatIndex = dateFormatDropdown.value;

			panel_Practitien.SetActive(!panel_account.activeSelf && !panel_GPsettings.activeSelf);
			// The language runs the other way, from settings to the localizer, so a SetLanguage
			// call takes effect on the next frame.
			I2.Loc.LocalizationManager.CurrentLanguage = sceneScript.GPManager.GlobalSettings.language;

			text_filters.text = string.Empty;
			// The filter label shows the localized name of the first hovered filter and is empty
			// when none is hovered.
			foreach (Transform child in singleton.content_filters.transform)
			{
				ModuleFilter mf = child.gameObject.GetComponent<ModuleFilter>();
				if (mf.hovered)
				{
					string filterName = GetModuleName(mf.module);
					text_filters.text = filterName;
					GetModuleName(mf.module);
					break;
				}
			}
		}

		/// <summary>
		/// Disconnects the practitioner and unselects the patient through the scene script first,
		/// then clears the three current selections.
		/// </summary>
		public void LogOut()
		{
			sceneScript.DisconnectPractionner(false);
			sceneScript.UnselectCurrentPatient();
			sceneScript.GPManager.CurrentPractionner = null;
			sceneScript.GPManager.CurrentPatient = null;
			sceneScript.GPManager.CurrentSession = null;
		}

		/// <summary>
		/// Registers the practitioner, saves it as Practionners/First.Last;Id.json under the data
		/// folder, and makes it current.
		/// </summary>
		public void NewPractitioner(Practionner practionner)
		{
			sceneScript.GPManager.AddPractionner(practionner);
			CommunicationManager.ExportClass(singleton.GPDataFolderPath + "/Practionners/" + practionner.UserInformations.FirstName + "." + practionner.UserInformations.LastName + ";" + practionner.Id + ".json", practionner, true);
			sceneScript.GPManager.CurrentPractionner = practionner;

		}

		public void RefreshSessions()
		{
			sceneScript.RefreshSessionsLists(content_sessions);
		}


		void ToGP()
		{

		}

		void FromGP()
		{
		}

		/// <summary>
		/// The input-values toggle wins over the output-values toggle. If neither is on, the module
		/// starts with default values.
		/// </summary>
		public void LaunchParameteredSession()
		{
			if (toggle_input.GetComponent<Toggle>().isOn)
				sceneScript.StartModuleWithInputValues();
			else if (toggle_output.GetComponent<Toggle>().isOn)
				sceneScript.StartModuleWithOutputValues();
			else
				sceneScript.StartModuleWithDefaultValues();
		}

		//----------------------------------------
		//          Modules Files
		//----------------------------------------

		
		public Sprite GetSpriteFromModule(AModule module)
		{

			// Sprites are cached by module name and loaded from Resources by the logo file name
			// without its extension, so a LogoPath of icons/foo.png loads "foo". A failed load is
			// not cached and is tried again on the next call.
			if (module == null)
				return null;

			if (_sprites.ContainsKey(module.Name))
				return _sprites[module.Name];

			Sprite rsrc = Resources.Load<Sprite>(Path.GetFileNameWithoutExtension(module.LogoPath));
			if (rsrc)
			{
				_sprites.Add(module.Name, rsrc);
				return rsrc;
			}
			Debug.Log("Can't Load sprite " + Path.GetFileNameWithoutExtension(module.LogoPath) + " at " + module.LogoPath);
			return null;
		}
		
		/// <summary>
		/// Picks the first patient whose "Last First" starts with the item's name, ignoring case.
		/// With no match the current patient becomes null. Sessions are reloaded only when the
		/// selection actually changes, and then the Patients tab is switched on.
		/// </summary>
		public void SelectPatient(GameObject item)
		{
			Patient prev = singleton.sceneScript.GPManager.CurrentPatient;
			singleton.sceneScript.GPManager.CurrentPatient = singleton.sceneScript.GPManager.PatientManager.Patients.Find(x => (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith(item.name, true, null));
			
			if(prev != singleton.sceneScript.GPManager.CurrentPatient)
				LoadSessions();

			try
			{
				GameObject.Find("Button_Patients").GetComponent<Toggle>().isOn = true;
				GameObject.Find("Button_Logiciels").GetComponent<Toggle>().isOn = false;
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// Same as the overload above, but matches on the search field text. Empty text matches no
		/// patient, so it clears the selection.
		/// </summary>
		public void SelectPatient(InputFieldDropdown ifd)
		{
			Debug.Log("Set Current Patient ifd");
			Patient prev = singleton.sceneScript.GPManager.CurrentPatient;
			singleton.sceneScript.GPManager.CurrentPatient = singleton.sceneScript.GPManager.PatientManager.Patients.Find(x => ifd.inputField.text != string.Empty && (x.UserInformations.LastName + " " + x.UserInformations.FirstName).StartsWith(ifd.inputField.text, true, null));
			if (prev != singleton.sceneScript.GPManager.CurrentPatient)
				LoadSessions();

			try
			{
				GameObject.Find("Button_Patients").GetComponent<Toggle>().isOn = true;
				GameObject.Find("Button_Logiciels").GetComponent<Toggle>().isOn = false;
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// The page argument is ignored. A load still running is waited for before a new one starts,
		/// so only one loader thread runs at a time.
		/// </summary>
		public void LoadSessions(int page = -1)
		{
			// Creates the Sessions folder so the loader's file checks have a place to look.
			if (!Directory.Exists(GPDataFolderPath + "/Sessions"))
			{
				Directory.CreateDirectory(GPDataFolderPath + "/Sessions");
			}
            // Join blocks the caller until the previous load finishes.
            if(_thread != null)
			{
				_thread.Join();
				_thread = null;
			}
			_thread = new Thread(LoadThreadSessions);
			_thread.Start();
		}

		/// <summary>
		/// Runs on the worker thread. It collects the files Sessions/&lt;id&gt;.json that exist for
		/// the current patient's session IDs and orders them newest first by creation time. It
		/// imports only those whose ID, the file name minus ".json" (abc.json gives abc), is not
		/// yet in the session manager, then sets flags so the list and chart are rebuilt on the
		/// main thread. Any exception, such as one from having no current patient, ends the pass
		/// without a report.
		/// </summary>
		void LoadThreadSessions()
		{
			try { 
			List<string> sessionIDS = singleton.sceneScript.GPManager.CurrentPatient.SessionsID;


			List<FileInfo> packageFiles = new List<FileInfo>();
			foreach (string id in sessionIDS)
			{
				if (File.Exists(GPDataFolderPath + "/Sessions/" + id + ".json"))
				{
					packageFiles.Add(new FileInfo(GPDataFolderPath + "/Sessions/" + id  + ".json"));
				}
			}
			packageFiles.Sort(delegate (FileInfo x, FileInfo y) {

				return y.CreationTimeUtc.CompareTo(x.CreationTimeUtc);
			});

			for (int i = 0; i < packageFiles.Count; i++)
			{
				if (sceneScript.GPManager.SessionManager.Sessions.Find(x => x.Id == packageFiles[i].Name.Substring(0, packageFiles[i].Name.Length - 5)) == null)
				{
					sceneScript.GPManager.SessionManager.AddSession(CommunicationManager.ImportClass(packageFiles[i].FullName, typeof(Session), true) as Session);
					sceneScript._threadForceRefreshSessionList = true;
					_cps._needRefreshModules = true;
					_cps._needRefreshSessions = true;
				}
			}
			} catch(Exception ex)
			{
			}
		}

		public void PageNext()
		{
			LoadSessions(_pageIndex+1);
		}

		public void PagePrevious()
		{
			LoadSessions(_pageIndex - 1);
		}

		/// <summary>
		/// The text is parsed as a 1-based page number, and non-numeric text makes int.Parse throw.
		/// </summary>
		public void SetPageIndex(string index)
		{
			LoadSessions (int.Parse(index) - 1);
		}

		/// <summary>
		/// Opens the disconnect confirmation only when a patient is selected; otherwise nothing
		/// happens.
		/// </summary>
		public void OpenLogicielPanel()
		{
			if (sceneScript.GPManager.CurrentPatient != null)
			{
				popUp_disconnectPatient.SetActive(true);
			}
		}


		/// <summary>
		/// prev_selectedPatient is cleared together with the current patient so that Update's
		/// change check starts from no selection.
		/// </summary>
		public void DisconnectPatient()
		{
			Debug.Log("Disconnect");
			sceneScript.GPManager.CurrentPatient = null;
			prev_selectedPatient = null;

			try
			{
				GameObject.Find("InputField_PatientSearching").GetComponent<InputField>().text = string.Empty;
			}
			catch (Exception e)
			{
			}
		}

		/// <summary>
		/// Index 0 gives day-first and any other value month-first, so 1 March 2024 at 14:05
		/// becomes 01/03/2024 14:05 or 03/01/2024 14:05. The quoted slashes are literal, so the
		/// culture's date separator is not used.
		/// </summary>
		public static string DateToString(DateTime t)
		{
			switch (singleton.sceneScript.GPManager.GlobalSettings.dateFormatIndex)
			{
				case 0:
					return t.ToString("dd'/'MM'/'yyyy HH:mm");
				default:
					return t.ToString("MM'/'dd'/'yyyy HH:mm");
			}
		}

		public static string GetDateFormat()
		{
			switch (singleton.sceneScript.GPManager.GlobalSettings.dateFormatIndex)
			{
				case 0:
					return "dd'/'MM'/'yyyy";
				default:
					return "MM'/'dd'/'yyyy";
			}
		}

		public static string GetDateAndHourFormat()
		{
			switch (singleton.sceneScript.GPManager.GlobalSettings.dateFormatIndex)
			{
				case 0:
					return "dd'/'MM'/'yyyy HH:mm";
				default:
					return "MM'/'dd'/'yyyy HH:mm";
			}
		}

		public static string DateToBirthDate(DateTime t)
		{
			switch (singleton.sceneScript.GPManager.GlobalSettings.dateFormatIndex)
			{
				case 0:
				return t.ToString("dd'/'MM'/'yyyy");
				default:
					return t.ToString("MM'/'dd'/'yyyy");
			}
		}

		/// <summary>
		/// The next selection is the session after the current one in this patient's list,
		/// otherwise the one before, otherwise none. With sessions A, B, C and B current, C is
		/// chosen; with C current, B is chosen. If the current session is not found, the index is
		/// -1 and the first session is chosen.
		/// </summary>
		public void RemoveCurrentSession()
		{
			if (sceneScript.GPManager.CurrentSession != null)
			{
				List<Session> sessions  = sceneScript.GPManager.SessionManager.Sessions.FindAll(x => x.PatientID == sceneScript.GPManager.CurrentPatient.Id);
				int index = sessions.IndexOf(sceneScript.GPManager.CurrentSession);
				Session next = null;

				if (index + 1 < sessions.Count)
					next = sessions[index + 1];
				else if(index - 1 >= 0)
					next = sessions[index - 1];
				else
					next = null;

				if (next != null)
					UnityEngine.Debug.Log("Next " + next.Id);

				// The patient record is re-saved without the session ID, and the session file is
				// deleted, while CurrentSession still holds the ID. It is cleared only afterwards.
				sceneScript.GPManager.SessionManager.Sessions.Remove(sceneScript.GPManager.CurrentSession);
				if (sceneScript.GPManager.CurrentPatient != null)
				{
					sceneScript.GPManager.CurrentPatient.SessionsID.Remove(sceneScript.GPManager.CurrentSession.Id);
					CommunicationManager.ExportClass(singleton.GPDataFolderPath + "/Patients/" + sceneScript.GPManager.CurrentPatient.UserInformations.FirstName + "." + sceneScript.GPManager.CurrentPatient.UserInformations.LastName + ";" + sceneScript.GPManager.CurrentPatient.Id + ".json", sceneScript.GPManager.CurrentPatient, true);
				}
				if (File.Exists(singleton.GPDataFolderPath + "/Sessions/" + sceneScript.GPManager.CurrentSession.Id + ".json"))
					File.Delete(singleton.GPDataFolderPath + "/Sessions/" + sceneScript.GPManager.CurrentSession.Id + ".json");
				sceneScript.GPManager.CurrentSession = null;
				sceneScript.GPManager.CurrentSessionGO = null;
				// The list is rebuilt before the next row is looked up by session ID, so that row
				// exists to be clicked and ticked.
				sceneScript.RefreshSessionsLists(content_sessions);

				if (next != null)
				{
					GameObject ngo = content_sessions.transform.Find(next.Id).gameObject;
					ngo.GetComponent<SessionDebug>().OnPointerClick(null);
					sceneScript.GPManager.CurrentSession = next;
					UnityEngine.Debug.Log("Select");
					ngo.GetComponent<Toggle>().isOn = true;
					UnityEngine.Debug.Log(ngo.GetComponent<Toggle>().isOn);
				}
			}
		}
		#region File

		/// <summary> 
		/// @brief Return the value of the parameter as a displayable string
		/// @param p the parameter
		/// @return string value
		/// </summary>
		public static string GetStringFromParameter(AParameter p)
		{
			// A JObject is read as both slider and dropdown info. The selected option is shown
			// when the index is within range, otherwise the slider default. "Time:3725" gives 1
			// hour, 125 left, then 2 minutes and 5, so "1:02:05". Numbers get one decimal with a
			// trailing ".0" dropped: "3" becomes "3" and "2.46" becomes "2.5". Anything else is
			// returned as text.
			if (p == null || p.Content == null)
				return "-";

			if (p.Content is JObject)
			{
				JObject jo = p.Content as JObject;
				if (jo != null)
				{
					SliderInfo si = jo.ToObject<SliderInfo>();
					DropdownInfo di = jo.ToObject<DropdownInfo>();
					if (di != null && di != new DropdownInfo() && di.IndexSelected >= 0 && di.Options != null && di.IndexSelected < di.Options.Count)
						return di.Options[di.IndexSelected];
					return si.DefaultValue.ToString();
				}
			}

			if (p.Content.ToString().StartsWith("Time:", true, null))
			{
				int timerInMS = int.Parse(p.Content.ToString().Substring("Time:".Length));
				if (timerInMS < 0)
					timerInMS = 0;
				int hour = Mathf.FloorToInt(timerInMS / 3600);
				timerInMS -= hour * 3600;
				int min = Mathf.FloorToInt(timerInMS / 60);
				timerInMS -= min * 60;

				return hour + ":" + ((min < 10) ? ("0" + min) : min.ToString()) + ":" + ((timerInMS < 10) ? ("0" + timerInMS) : timerInMS.ToString());
			}

			try
			{
				float f = float.Parse(p.Content.ToString());
				string s = f.ToString("0.0");
				if (s.EndsWith(".0"))
					return (s.Substring(0, s.Length - 2));
				return s;
			}
			catch (Exception e)
			{ }

			return p.Content.ToString();
		}

		/// <summary> 
		/// @brief Return a string formated
		/// @param text string to format
		/// @return string formated
		/// @warning empty will return "-"
		/// @warning "false" will return "Non" / "No"
		/// @warning "true" will return "Oui" / "Yes"
		/// @warning "none" will return "Aucun" in French
		/// </summary>
		public static string FormatedString(string text)
		{
			// Booleans are translated for the current language, while "none" is translated only in
			// French. Whole numbers come back without decimals, others with one decimal, and a
			// value that rounds to "0.0", such as 0.04, becomes "0". Text that does not parse is
			// returned unchanged.
			if (text == string.Empty)
			{
				return "-";
			}
			if (I2.Loc.LocalizationManager.CurrentLanguage == "French")
			{
				if (text == "true" || text == "True")
				{
					return "Oui";
				}
				if (text == "false" || text == "False")
				{
					return "Non";
				}
				if (text == "none" || text == "None")
				{
					return "Aucun";
				}
			}
			else
			{
				if (text == "true" || text == "True")
				{
					return "Yes";
				}
				if (text == "false" || text == "False")
				{
					return "No";
				}
			}

			try
			{
				float value = float.Parse(text);
				if (value - Mathf.Floor(value) == 0)
					return value.ToString();
				string sv = value.ToString("0.0");
				if (sv == "0.0")
					return "0";
				return sv;
			}
			catch (Exception e)
			{ }
			return text;
		}
		#endregion
		public static string GetModuleName(AModule module)
		{
			return GetModuleName(module.Name);
		}

		/// <summary>
		/// A name with five ';'-separated parts gives part 3, or part 4 in English, so
		/// "x;y;z;Nom;Name" gives Nom or Name. A name with two parts gives part 0, or part 1 in
		/// English. Any other count gives the first part. Every language other than English uses
		/// the French slot.
		/// </summary>
		public static string GetModuleName(string moduleName)
		{
			string[] names = moduleName.Split(';');
			int i = 0;
			if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
			{
				i = 1;
			}
			if (names.Length == 5)
			{
				return names[3 + i];
			}
			else if (names.Length == 2)
			{
				return names[0 + i];
			}

			return names[0];
		}

		/// <summary>
		/// Only dropdown values 0 and 1 change the setting. Update then applies it to the
		/// localizer.
		/// </summary>
		public void SetLanguage(Dropdown dropdown)
		{
			if (dropdown.value == 0)
				sceneScript.GPManager.GlobalSettings.language = "French";
			if (dropdown.value == 1)
				sceneScript.GPManager.GlobalSettings.language = "English";
		}
	}

}
