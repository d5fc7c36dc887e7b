/*
 * Builds the grid of module launch cards, filtered by the usage toggles and, depending on the
 * sort-by toggle, either by the family toggles or by the pathology toggles. Refresh(true) clears
 * the old cards and lists the installed modules, then calls itself with false to append the
 * modules that are not installed, so installed cards come first. Update makes the family toggles
 * behave as a single choice and runs Refresh again when that choice or the sort mode changes.
 * Modules, packages and install paths are read through InterfaceManager.singleton, which must
 * exist before Refresh runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using UnityEngine.Events;

namespace Interface {
	public class LauncherPanel : MonoBehaviour
	{
		public GameObject prefab_module;
		public GameObject content;

		public Toggle toggleBilan;
		public Toggle toggleReeducation;

        public bool usePathologies = false;
		public Toggle[] toggleChoice;
		public Toggle[] toggleChoicePathologies;

		private int _usage;
		private int _family;


		public bool disconnectPatient;

		public UnityEvent showPopUp;
		public Toggle[] SortByToggles;

		void Start()
		{
			StartCoroutine(WaitAframe());
		}

		/// <summary>
		/// Index of the family toggle last forced on, or -1 when none is on. Update compares
		/// against it to detect a new choice.
		/// </summary>
		int lastIndexOn = -1;

		void Update()
		{
			// The second sort-by toggle switches between pathology filtering and family filtering,
			// and only the matching toggle group is shown.
			if (usePathologies != SortByToggles[1].isOn)
			{
				usePathologies = SortByToggles[1].isOn;
				Refresh();
			}
			if (toggleChoice != null && toggleChoice.Length > 0)
				toggleChoice[0].transform.parent.gameObject.SetActive(!usePathologies);
			if (toggleChoicePathologies != null && toggleChoicePathologies.Length > 0)
				toggleChoicePathologies[0].transform.parent.gameObject.SetActive(usePathologies);

			List<int> indexOn = new List<int>();
			for (int i = 0; i < toggleChoice.Length; i++)
			{
				if (toggleChoice[i].isOn)
					indexOn.Add(i);
			}
			// This makes the family toggles act as a radio group. If toggle 0 was the choice and
			// the user turns on 2, indexOn is [0, 2]. Index 0 is skipped, and 2 becomes the only
			// one on before the list is refreshed.
			foreach (int i in indexOn)
			{
				if (i != lastIndexOn)
				{
					lastIndexOn = i;
					foreach (Toggle t in toggleChoice)
						t.isOn = false;
					toggleChoice[i].isOn = true;
					Refresh(true);
					break;
				}
			}
			// Turning the chosen toggle off leaves no family filter, so the list is rebuilt
			// without one.
			if (indexOn.Count == 0 && lastIndexOn != -1)
			{
				lastIndexOn = -1;
				Refresh(true);
			}
		}

		/// <summary>
		/// Rebuilds the list whenever the panel is shown, and asks for the disconnect pop-up if
		/// this panel is flagged to do so and a patient is selected.
		/// </summary>
		void OnEnable()
		{
			Refresh();

			if(disconnectPatient && InterfaceManager.singleton.sceneScript.GPManager.CurrentPatient != null)
			{
				ShowPopUp();
			}
		}

		public void Refresh()
		{
			Refresh(true);
		}

		List<GameObject> _modulesGO = new List<GameObject>();

		/// <summary>
		/// Only the installed pass destroys the old cards, so the not-installed pass appends to
		/// them. The usage mask is the sum of the checked usage values, and the family mask adds
		/// 2^i for each checked family toggle. A mask of 0 means no filter.
		/// </summary>
		public void Refresh(bool installed)
		{
			// clear
			if (installed)
			{
				foreach (GameObject go in _modulesGO)
					GameObject.Destroy(go);
				_modulesGO.Clear();
			}

			// Filters
			// - usage
			_usage = (toggleBilan.isOn ? (int)AModule.ModuleUsage.RESULTS : 0) + (toggleReeducation.isOn ? (int)AModule.ModuleUsage.REEDUCATION : 0);

			// - family
			_family = 0;
			for (int i = 0; i < toggleChoice.Length; i++)
			{
				if (toggleChoice[i].isOn)
					_family += (int)Mathf.Pow(2, i);
			}
			List<AModule> modules = InterfaceManager.singleton.sceneScript.GPManager.ModuleManager.Modules;
			if (modules != null)
			{
				// This sorts the module manager's own list in place by display name, so other
				// users of that list see the new order too.
				modules.Sort(delegate (AModule x, AModule y) {
					return InterfaceManager.GetModuleName(x).CompareTo(InterfaceManager.GetModuleName(y));
				});

				foreach (AModule module in modules)
				{
					int usage = (int)module.Usage;
					int family = (int)module.Family;

					bool usageMatches = (_usage == 0 || isBinaryInclude(_usage, usage));
					bool familyMatches = (_family == 0 || isBinaryInclude(_family, family));
					bool pathologiesMatch = true;
					// A module must list every checked pathology toggle's name. When none are
					// checked, every module matches.
					for (int n = 0; n < toggleChoicePathologies.Length; n++)
						if (toggleChoicePathologies[n].isOn)
							pathologiesMatch = pathologiesMatch && module.PathologieList.Contains(toggleChoicePathologies[n].name);

					if ((usePathologies && usageMatches && pathologiesMatch) || (!usePathologies && usageMatches && familyMatches))
					{
						if (module != null)
						{
							GameObject can = Instantiate(prefab_module, content.transform);
							can.GetComponent<LaunchModule>().module_ID = module.Id;
							can.name = module.Name;

							string title = module.Name;
							title = InterfaceManager.GetModuleName(title);


							can.GetComponent<LaunchModule>().logo = InterfaceManager.singleton.GetSpriteFromModule(module);
							can.GetComponent<LaunchModule>().title = title;
							can.GetComponent<LaunchModule>().description = module.Description;
							can.GetComponent<LaunchModule>().isInstalled = false;
							// For each install root and each package containing the module, the
							// module counts as installed if the package's exe and its
							// Resources/info.info exist in either the plain or the
							// bracketed-suffix folder. The flag carries over between roots, so
							// once it is true it stays true.
							for (int i = 0; i < InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.ModulesLocationPaths.Count; i++)
							{
								List<APackage> pacakges = InterfaceManager.singleton.sceneScript.GPManager.PackageManager.Packages.FindAll(x => x.ModuleIds.Contains(module.Id));
								bool isInstalled = false;
								// for each package who contains this module
								foreach (APackage package in pacakges)
								{
									string f_exe = InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + package.Name + "/" + package.Name + ".exe";
									string f_exe_physio = InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + package.Name + " [PhysioVR]/" + package.Name + ".exe";

									string f_info = InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + package.Name + "/" + package.Name + "_Data/Resources/info.info";
									string f_info_physio = InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + package.Name + " [PhysioVR]/" + package.Name + "_Data/Resources/info.info";
									isInstalled = isInstalled || can.GetComponent<LaunchModule>().isInstalled || ((File.Exists(f_exe) && File.Exists(f_info)) || (File.Exists(f_exe_physio) && File.Exists(f_info_physio)));
								}
								can.GetComponent<LaunchModule>().isInstalled = isInstalled;
							}
							// Each pass builds cards for all matching modules but keeps only those
							// whose install state equals the pass's argument.
							if (can.GetComponent<LaunchModule>().isInstalled == installed)
								_modulesGO.Add(can);
							else
								GameObject.Destroy(can);
						}
					}
				}
			}
			// recursive take not installed too
			if (installed)
				Refresh(false);
		}

		/// <summary>
		/// Refreshes again after the first frame has been rendered.
		/// </summary>
		IEnumerator WaitAframe()
		{
			yield return new WaitForEndOfFrame();

			Refresh();

			yield return null;
		}

		/// <summary>
		/// True when every set bit of nb_value is also set in nb_in, comparing binary strings
		/// padded to 8 characters. A value of 5 (00000101) is included in 7 but not in 4.
		/// </summary>
		private bool isBinaryInclude(int nb_value, int nb_in)
		{
			string bin_nb_in = Convert.ToString(nb_in, 2);
			string bin_nb_value = Convert.ToString(nb_value, 2);

			while (bin_nb_in.Length < 8)
				bin_nb_in = "0" + bin_nb_in;
			while (bin_nb_value.Length < 8)
				bin_nb_value = "0" + bin_nb_value;

			bool output = true;
			for (int i = 0; i < bin_nb_value.Length; i++)
			{
				if (bin_nb_value[i] == '1')
					output = output && bin_nb_in[i] == '1';
			}

			return output;
		}

		private void ShowPopUp()
		{
			showPopUp.Invoke();
		}
	}
}
