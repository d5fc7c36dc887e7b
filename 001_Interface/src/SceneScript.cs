using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System.IO;
using System.Diagnostics;
using SFB;
using I2.Loc;
using Interface;

using Newtonsoft.Json;

using ChartAndGraph;

using Debug = UnityEngine.Debug;


public class SceneScript : MonoBehaviour
{
    private ImageManager _PackageImages;
    private ImageManager _ModuleImages;
    private ImageManager _FilterModuleImages;
    private ImageManager _CategoryListingImages;
    private bool _ListingNeedUpdate;

    private string _LaunchedSoftwarePath = string.Empty;
    private KeyValuePair<string, KeyValuePair<string, Process>> _ActiveProcess;
    private Process _LaunchedSoftware;

    private bool _NeedConfirmation;

    private bool _EditMode;
    private bool _EditModeDoctor;

    private Stopwatch _Timer;
    private Vector2 _OldScreenSize;
    private Vector3 _OldMousePosition;

    private bool _BlockModulesList;

    private Dictionary<AModule.ModuleFamily, string> _GetStringFromModuleFamily;
    private Dictionary<AModule.ModuleUsage, string> _GetStringFromModuleUsage;

    private Practionner _ForgotPasswordPractionner;
    private Dictionary<string, Doctor> _ImportedDoctors = new Dictionary<string, Doctor>();

    [HideInInspector]
    public GPManager GPManager;

    public GameObject PackageScrollViewContent;
    public GameObject PackageScrollView;

    public GameObject ModuleScrollView;
    public GameObject ModuleScrollViewContent;

    public Dropdown PractionnerDropdown;

    public GameObject ReportPanel;

    public GameObject PasswordPopup;
    public GameObject ResetPasswordPanel;

    public GameObject CreatePractionnerPanel;
    public GameObject PatientPanel;
    public GameObject CreatePatientPanel;
    public GameObject CreateDoctorPanel;

    public GameObject SessionPanel;
    public GameObject SessionLauncherPanel;

    public GameObject SessionInformationsPanel;

    public GameObject InfoTooltip;

    public GameObject Level0Container;
    public GameObject Level1Container;
    public GameObject Level2Container;
    public GameObject Level3Container;

    public GameObject TopInfoContainer;

    public GameObject EditPatientPopup;
    public GameObject EditDoctorPopup;
    public GameObject EditPractionnerPopup;
    public GameObject CategoryListingPopup;
    public GameObject CategoryListingActivator;
    public GameObject ImportPatientPopup;
    public GameObject SettingsPopup;

    public Material LineMaterial;
    public Material InnerFillMaterial;
    public Material PointMaterial;
    public ChartItemEffect LineHover;
    public ChartItemEffect PointHover;
    public Material RoundPointPrefab;

    public string GPDataFolderPath = "C:/Users/" + Environment.UserName + "/AppData/LocalLow/Solvira/GPData";

    public UnityEvent showDisconnectPopUp;
    public GameObject prefab_parameters_title;
    public GameObject prefab_parameters_content;

    public UnityEvent OnSoftwareQuit;

    private Coroutine _coroutine_createSession;
    public bool _forceRefreshSessionList;
    public bool _threadForceRefreshSessionList;
    #region Path
    public void RefreshPackagesDetectedSettingsPanel(TMP_InputField inputField)
    {

        List<string> modulePath = inputField.text.Split(new char[] { ';' }).ToList();
        Transform gridTransform = Interface.InterfaceManager.singleton.settingsPanelContent.transform;

        GPManager.GlobalSettings.ModulesLocationPaths = inputField.text.Split(new char[] { ';' }).ToList();
        foreach (string mP in GPManager.GlobalSettings.ModulesLocationPaths) {
            Debug.Log(mP);
        }
        for (int index = gridTransform.childCount - 1; index >= 0; index--) {
            GameObject.Destroy(gridTransform.GetChild(index).gameObject);
        }

        foreach (string modulePack in modulePath) {
            if (Directory.Exists(modulePack)) {
                DirectoryInfo di = new DirectoryInfo(modulePack);
                DirectoryInfo[] childDir = di.GetDirectories();

                Debug.Log("Search packages in " + modulePack);

                foreach (DirectoryInfo childD in childDir) {
                    Debug.Log(" - Found directory : " + childD.FullName);
                    string softwareAppPath = childD.Name;
                    string dataFolderName = childD.Name + "_Data";
                    string softwareName = childD.Name;

                    if (softwareAppPath.EndsWith(" [PhysioVR]")) {
                        softwareName = childD.Name.Substring(0, childD.Name.IndexOf(" [PhysioVR]"));
                        dataFolderName = softwareName + "_Data";
                    }

                    if (File.Exists(modulePack + "/" + softwareAppPath + "/" + dataFolderName + "/Resources/info.info")) {
                        Debug.Log("    - Found software : " + softwareAppPath + " (" + dataFolderName + ")");

                        // Find Software with this name
                        APackage package = GPManager.PackageManager.Packages.Find(x => x.Name == softwareName);

                        // If a package was found
                        if (package != null) {
                            Debug.Log("       - Found GP software : " + softwareAppPath);

                            GameObject obj = Instantiate(Resources.Load("Prefabs/PackageSettingsItem") as GameObject, gridTransform);
                            obj.name = package.Id;
                            obj.transform.Find("ModuleInfos/PackageNameLabel").GetComponent<TextMeshProUGUI>().text = softwareAppPath + (package.SerialNumber != string.Empty ? " v" + package.SerialNumber : string.Empty);

                            string locationString = LocalizationManager.CurrentLanguage == "French" ? "Trouvé à l'emplacement '" : "Found at location '";
                            obj.transform.Find("ModuleInfos/PackagePathLabel").GetComponent<TextMeshProUGUI>().text = locationString + modulePack + "'";

                            GameObject img = ImageManager.LoadImage(package.LogoPath);
                            img.name = "LogoModule";
                            img.transform.Find("UpdateStatusLogo").gameObject.SetActive(false);
                            img.AddComponent<AspectRatioFitter>();
                            img.GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.FitInParent;
                            img.GetComponent<AspectRatioFitter>().aspectRatio = 1;
                            img.transform.SetParent(obj.transform.Find("ModuleInfos/LogoModuleFitter"));
                        }
                        else {
                            Debug.Log("    - Can't Find package named : " + softwareName);
                        }
                    }
                    else {
                        Debug.Log("    - Can't Find file : " + modulePack + "/" + softwareAppPath + "/" + dataFolderName + "/Resources/info.info");
                    }
                }
            }
        }
    }



    public void LoadLocalSettings()
    {
        TMP_InputField inputField = Interface.InterfaceManager.singleton.settingsInputPath;
        inputField.text = string.Join(";", GPManager.GlobalSettings.ModulesLocationPaths.ToArray());

        RefreshPackagesDetectedSettingsPanel(inputField);
    }

    public void SaveGPGlobalSettings(bool quickSave)
    {
        if (quickSave) {
            // Save json
            CommunicationManager.ExportClass(GPDataFolderPath + "/Settings.json", GPManager.GlobalSettings, true);
        }
        else {
            SaveGPGlobalSettings();
        }
    }

    public void SaveGPGlobalSettings()
    {
        _LoadFilterModuleImages();
        _LoadSidebarImages();
        _LoadCategoryListingImages();

        // Save json
        CommunicationManager.ExportClass(GPDataFolderPath + "/Settings.json", GPManager.GlobalSettings, true);
    }

    public void BrowseGPModulePath()
    {
        TMP_InputField inputField = Interface.InterfaceManager.singleton.settingsInputPath;

        string[] paths = StandaloneFileBrowser.OpenFolderPanel("", "", true);
        if (paths.Length > 0) {
            foreach (string path in paths) {
                if (inputField.text != string.Empty) inputField.text += ";";
                inputField.text += path;
            }

            RefreshPackagesDetectedSettingsPanel(inputField);
        }
    }

    public void StartProcessFromModuleSelected(APackage package, AModule module, SettingsManager settings = null)
    {
        List<string> exePaths = new List<string>();
        List<string> jsonPaths = new List<string>();

        List<APackage> packagesTmp = this.GPManager.PackageManager.Packages.FindAll(x => x.ModuleIds.Contains(module.Id));

        for (int i = 0; i < this.GPManager.GlobalSettings.ModulesLocationPaths.Count && _ActiveProcess.IsDefault(); i++) {
            foreach (APackage pTmp in packagesTmp) {
                bool isComposite = File.Exists(this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + " [PhysioVR]/" + pTmp.Name + "_Data/Resources/info.info");
                if (File.Exists(this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + (isComposite ? " [PhysioVR]" : string.Empty) + "/" + pTmp.Name + ".exe")) {
                    if (File.Exists(this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + (isComposite ? " [PhysioVR]" : string.Empty) + "/" + pTmp.Name + "_Data/Resources/info.info")) {
                        exePaths.Add(this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + (isComposite ? " [PhysioVR]" : string.Empty) + "/" + pTmp.Name + ".exe");
                        jsonPaths.Add(this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + (isComposite ? " [PhysioVR]" : string.Empty) + "/" + pTmp.Name + "_Data/Resources/info.info");

                        Debug.Log("Found path : " + this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + (isComposite ? " [PhysioVR]" : string.Empty) + "/" + pTmp.Name + ".exe");
                    }
                }
            }

        }
        string bestPath = string.Empty;
        string[] mostRecent = new string[] { "0", "0", "0" };

        for (int i = 0; i < exePaths.Count; i++) {
            StreamReader stream = new StreamReader(jsonPaths[i]);
            string[] vals = stream.ReadLine().Split(new char[] { '.' });
            stream.Close();

            int res = this.CompareVersions(vals, mostRecent);
            if (res > 0) {
                mostRecent = vals;
                bestPath = exePaths[i];
            }
        }
        Debug.Log("Best Path found : " + bestPath);
        if (bestPath != string.Empty) {
            string directory = new FileInfo(bestPath).Directory.FullName;
            RemoveFile(directory + "/Output.json");

            CommunicationManager.ExportClass(directory + "/Input.json", new CommunicationSettings(module.Name, this.GPManager.CurrentPatient != null ? this.GPManager.CurrentPatient.Id.Clone() as string : string.Empty, settings));

            StreamWriter st = new StreamWriter(directory + "/gp.lock", false);
            st.Close();

            _LaunchedSoftware = Process.Start(bestPath);

            _LaunchedSoftwarePath = bestPath;
            _ActiveProcess = new KeyValuePair<string, KeyValuePair<string, Process>>(module.Id != null ? module.Id.Clone() as string : string.Empty, new KeyValuePair<string, Process>(bestPath, _LaunchedSoftware));
        }
    }

    private int CompareVersions(string[] version, string[] otherVersion)
    {
        if (otherVersion.Length < 3) {
            string[] copy = new string[3] { "0", "0", "0" };
            for (int i = 0; i < otherVersion.Length; i++) {
                copy[i] = otherVersion[i];
            }
            otherVersion = copy;
        }
        if (version.Length < 3) {
            string[] copy = new string[3] { "0", "0", "0" };
            for (int i = 0; i < version.Length; i++) {
                copy[i] = version[i];
            }
            version = copy;
        }

        Debug.Log("Look most recent between : " + string.Join(".", version) + " and " + string.Join(".", otherVersion));
        otherVersion = otherVersion.Select(part => part.PadLeft(10, '0')).ToArray();
        version = version.Select(part => part.PadLeft(10, '0')).ToArray();

        if (version[0].CompareTo(otherVersion[0]) != 0) {
            return version[0].CompareTo(otherVersion[0]);
        }
        else if (version[1].CompareTo(otherVersion[1]) != 0) {
            return version[1].CompareTo(otherVersion[1]);
        }
        else if (version[2].CompareTo(otherVersion[2]) != 0) {
            return version[2].CompareTo(otherVersion[2]);
        }
        return 0;
    }

    public void StartTemplateFromModuleSelected(APackage package, AModule module, string templatePath = "")
    {
        List<string> exePaths = new List<string>();
        List<string> jsonPaths = new List<string>();

        List<APackage> packagesTmp = this.GPManager.PackageManager.Packages.FindAll(x => x.ModuleIds.Contains(module.Id));

        for (int i = 0; i < this.GPManager.GlobalSettings.ModulesLocationPaths.Count && _ActiveProcess.IsDefault(); i++) {
            foreach (APackage pTmp in packagesTmp) {
                bool isComposite = File.Exists(this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + " [PhysioVR]/" + pTmp.Name + "_Data/Resources/info.info");
                if (File.Exists(this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + (isComposite ? " [PhysioVR]" : string.Empty) + "/" + pTmp.Name + ".exe")) {
                    if (File.Exists(this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + (isComposite ? " [PhysioVR]" : string.Empty) + "/" + pTmp.Name + "_Data/Resources/info.info")) {
                        exePaths.Add(this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + (isComposite ? " [PhysioVR]" : string.Empty) + "/" + pTmp.Name + ".exe");
                        jsonPaths.Add(this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + (isComposite ? " [PhysioVR]" : string.Empty) + "/" + pTmp.Name + "_Data/Resources/info.info");

                        Debug.Log("Found path : " + this.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + pTmp.Name + (isComposite ? " [PhysioVR]" : string.Empty) + "/" + pTmp.Name + ".exe");
                    }
                }
            }

        }
        string bestPath = string.Empty;
        string[] mostRecent = new string[] { "0", "0", "0" };

        for (int i = 0; i < exePaths.Count; i++) {
            StreamReader stream = new StreamReader(jsonPaths[i]);
            string[] vals = stream.ReadLine().Split(new char[] { '.' });
            stream.Close();

            int res = this.CompareVersions(vals, mostRecent);
            Debug.Log("Result : " + res);
            if (res > 0) {
                mostRecent = vals;
                bestPath = exePaths[i];
            }
        }
        Debug.Log("Best Path found : " + bestPath);
        if (bestPath != string.Empty) {
            string directory = new FileInfo(bestPath).Directory.FullName;

            CommunicationSettings settings = CommunicationManager.ImportClass(templatePath, typeof(CommunicationSettings), false) as CommunicationSettings;
            if (this.GPManager.CurrentPatient != null)
                settings.SelectedPatient = this.GPManager.CurrentPatient.Id;

            if (this.GPManager.CurrentPatient == null)
                settings.SelectedPatient = string.Empty;

            RemoveFile(directory + "/Output.json");
            CommunicationManager.ExportClass(directory + "/Input.json", settings);

            StreamWriter st = new StreamWriter(directory + "/gp.lock", false);
            st.Close();

            _LaunchedSoftware = Process.Start(bestPath);

            _LaunchedSoftwarePath = bestPath;
            _ActiveProcess = new KeyValuePair<string, KeyValuePair<string, Process>>(module.Id != null ? module.Id.Clone() as string : string.Empty, new KeyValuePair<string, Process>(bestPath, _LaunchedSoftware));
        }
    }

    public void StartModuleWithInputValues()
    {
        if (GPManager == null || GPManager.ModuleManager == null || GPManager.ModuleManager.Modules == null || GPManager.CurrentSession == null) {
            return;
        }

        AModule module = this.GPManager.ModuleManager.Modules.Find(x => x.Id == this.GPManager.CurrentSession.SelectedModuleID);
        if (module == null) {
            return;
        }

        APackage package = this.GPManager.PackageManager.Packages.Find(x => x.ModuleIds.Contains(module.Id));
        if (package == null) {// Can't launch, it's not a software so we can't start it with this !
            return;
        }
        else {
            StartProcessFromModuleSelected(package, module, GPManager.CurrentSession.InputValues);
        }
    }

    public void StartModuleWithOutputValues()
    {
        if (GPManager == null || GPManager.ModuleManager == null || GPManager.ModuleManager.Modules == null || GPManager.CurrentSession == null) {
            return;
        }

        AModule module = this.GPManager.ModuleManager.Modules.Find(x => x.Id == this.GPManager.CurrentSession.SelectedModuleID);
        if (module == null) {
            return;
        }

        APackage package = this.GPManager.PackageManager.Packages.Find(x => x.ModuleIds.Contains(module.Id));
        if (package == null) {// Can't launch, it's not a software so we can't start it with this !
            return;
        }

        SettingsManager settings = new SettingsManager();

        foreach (KeyValuePair<string, AParameter> pair in GPManager.CurrentSession.InputValues.SessionParametersManager.ParameterManager.Parameters) {
            if (GPManager.CurrentSession.OutputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(pair.Key) && GPManager.CurrentSession.OutputValues.SessionParametersManager.ParameterManager.Parameters[pair.Key].ParamType == AParameter.Type.OUTPARAMETER) {
                settings.SessionParametersManager.AddParameter(pair.Key, GPManager.CurrentSession.OutputValues.SessionParametersManager.ParameterManager.Parameters[pair.Key]);
            }
            else {
                settings.SessionParametersManager.AddParameter(pair.Key, pair.Value);
            }
        }

        StartProcessFromModuleSelected(package, module, settings);
    }


    public void StartModuleWithDefaultValues()
    {
        if (GPManager == null || GPManager.ModuleManager == null || GPManager.ModuleManager.Modules == null) {
            return;
        }

        AModule module = this.GPManager.ModuleManager.Modules.Find(x => x.Id == this.GPManager.CurrentSession.SelectedModuleID);
        if (module == null) {
            return;
        }

        APackage package = this.GPManager.PackageManager.Packages.Find(x => x.ModuleIds.Contains(module.Id));
        if (package == null) {// Can't launch, it's not a software so we can't start it with this !
            return;
        }

        StartProcessFromModuleSelected(package, module, null);
    }

    #endregion

    #region Configurations
    private void OverwriteJSONModuleConfiguration()
    {
        string root = GPDataFolderPath;
        DirectoryInfo d = new DirectoryInfo(root);
        FileInfo[] Files = d.GetFiles("*Module.json");

        foreach (FileInfo file in Files)
            File.Delete(file.FullName);

        if (!Directory.Exists(GPDataFolderPath))
            Directory.CreateDirectory(GPDataFolderPath);

        DirectoryInfo dinfo = new DirectoryInfo(Application.streamingAssetsPath + "/JSONs/" + LocalizationManager.CurrentLanguage);
        FileInfo[] files = dinfo.GetFiles("*Module.json");
        foreach (FileInfo file in files) {
            if (File.Exists(GPDataFolderPath + "/" + file.Name))
                File.Delete(GPDataFolderPath + "/" + file.Name);

            File.Copy(file.FullName, GPDataFolderPath + "/" + file.Name);
        }
    }

    private void OverwriteJSONPackageConfiguration()
    {
        string root = GPDataFolderPath;
        DirectoryInfo d = new DirectoryInfo(root);
        FileInfo[] Files = d.GetFiles("*Package.json");

        foreach (FileInfo file in Files)
            File.Delete(file.FullName);

        if (!Directory.Exists(GPDataFolderPath))
            Directory.CreateDirectory(GPDataFolderPath);

        DirectoryInfo dinfo = new DirectoryInfo(Application.streamingAssetsPath + "/JSONs/" + LocalizationManager.CurrentLanguage);
        FileInfo[] files = dinfo.GetFiles("*Package.json");
        foreach (FileInfo file in files) {
            if (File.Exists(GPDataFolderPath + "/" + file.Name))
                File.Delete(GPDataFolderPath + "/" + file.Name);

            File.Copy(file.FullName, GPDataFolderPath + "/" + file.Name);
        }
    }

    private void OverwriteJSONTemplateConfiguration()
    {

        if (!Directory.Exists(GPDataFolderPath + "/Templates"))
            Directory.CreateDirectory(GPDataFolderPath + "/Templates");

        DirectoryInfo dinfo = new DirectoryInfo(Application.streamingAssetsPath + "/JSONs/Templates");
        FileInfo[] files = dinfo.GetFiles("*.json");
        foreach (FileInfo file in files) {
            if (File.Exists(GPDataFolderPath + "/Templates/" + file.Name))
                File.Delete(GPDataFolderPath + "/Templates/" + file.Name);

            File.Copy(file.FullName, GPDataFolderPath + "/Templates/" + file.Name);
        }
    }

    public void SaveCurrentInputSessionAsTemplate(InputField input)
    {

        if (input.text != string.Empty) {
            this.SaveAsTemplate(this.GPManager.CurrentSession, input.text, true);
            GameObject.Find("Panel_SaveAs").SetActive(false);
        }
    }

    public void SaveCurrentOutputSessionAsTemplate(InputField input)
    {

        if (input.text != string.Empty) {
            this.SaveAsTemplate(this.GPManager.CurrentSession, input.text, false);
            GameObject.Find("Panel_SaveAs").SetActive(false);
        }
    }

    public void SaveAsTemplate(Session session, string templateName, bool saveInputs = true)
    {
        AModule module = GPManager.ModuleManager.Modules.Find(x => x.Id == session.SelectedModuleID);
        string moduleName = module.Name;
        string[] moduleNames = moduleName.Split(new char[] { ';' });
        string prefixName;
        if (moduleNames.Length > 3) {
            prefixName = "Input" + ";" + moduleNames[0] + ";" + moduleNames[1] + ";";
        }
        else {
            prefixName = "Input" + ";" + moduleNames[0] + ";";
        }
        string pathFolder = Interface.InterfaceManager.singleton.GPDataFolderPath + "/Templates";
        DirectoryInfo d = new DirectoryInfo(pathFolder);
        FileInfo[] Files = d.GetFiles(prefixName + "*.json");

        string finalName = prefixName + Files.Length + ";" + templateName + ";" + templateName + ".json";

        CommunicationManager.ExportClass(pathFolder + "/" + finalName, new CommunicationSettings(module.Name, this.GPManager.CurrentPatient != null ? this.GPManager.CurrentPatient.Id.Clone() as string : string.Empty, saveInputs ? session.InputValues : session.OutputValues));
    }

    private void OverwriteJSONSettings()
    {
        string pathSettings = Application.streamingAssetsPath + "/JSONs/Settings.json";
        if (!File.Exists(GPDataFolderPath + "/Settings.json")) {
            GPManagerSettings gPManagerSettings = CommunicationManager.ImportClass(pathSettings, typeof(GPManagerSettings), false) as GPManagerSettings;

            if (Application.systemLanguage == SystemLanguage.French) {
                gPManagerSettings.language = "French";
                gPManagerSettings.dateFormatIndex = 0;
            }
            else {
                gPManagerSettings.language = "English";
                gPManagerSettings.dateFormatIndex = 1;
            }

            gPManagerSettings.logoPath = Application.streamingAssetsPath + "/Prilato.png";
            CommunicationManager.ExportClass(GPDataFolderPath + "/Settings.json", gPManagerSettings, true);
        }
    }
    #endregion
    #region LoadData
    private void _LoadCategoryListingImages()
    {
        _ListingNeedUpdate = false;
        Transform content = CategoryListingPopup.transform.Find("CategoryListingPanel/Viewport/Content");

        bool needUpdate = true;
        for (int index = content.childCount - 1; index >= 0; index--) {
            Destroy(content.GetChild(index).gameObject);
            needUpdate = false;
        }

        if (!needUpdate) {
            _ListingNeedUpdate = true;
            return;
        }

        // For each module ..
        for (int i = 0; i < GPManager.ModuleManager.Modules.Count; i++) {
            AModule module = GPManager.ModuleManager.Modules[i];

            string moduleFamilyString = _GetStringFromModuleFamily[module.Family];
            string moduleUsageString = _GetStringFromModuleUsage[module.Usage];

            GameObject moduleFamilyGO = null;
            foreach (Transform g in content) {
                if (g.gameObject.name == moduleFamilyString) {
                    moduleFamilyGO = g.gameObject;
                    break;
                }
            }
            if (moduleFamilyGO == null) {
                moduleFamilyGO = Instantiate(Resources.Load("Prefabs/CategoryListingItem"), content) as GameObject;
                moduleFamilyGO.name = moduleFamilyString;
                moduleFamilyGO.transform.Find("CategoryName").GetComponent<TextMeshProUGUI>().text = moduleFamilyString;
            }
            Transform panelContent = moduleFamilyGO.transform.Find("ModuleUsageDisplay");

            GameObject moduleUsageGO = null;
            foreach (Transform g in panelContent) {
                if (g.gameObject.name == moduleUsageString) {
                    moduleUsageGO = g.gameObject;
                    break;
                }
            }
            if (moduleUsageGO == null) {
                moduleUsageGO = Instantiate(Resources.Load("Prefabs/ModuleUsageItem"), panelContent) as GameObject;
                moduleUsageGO.name = moduleUsageString;
                moduleUsageGO.transform.Find("UsageName").GetComponent<TextMeshProUGUI>().text = moduleUsageString;
            }

            GameObject img = ImageManager.LoadImage(GPManager.ModuleManager.Modules[i].LogoPath);
            img.transform.Find("UpdateStatusLogo").gameObject.SetActive(false);

            img.GetComponent<MouseEventsAction>().AssignDelegateOnPointerClick(obj => {
                AModule mod = obj as AModule;
                Debug.Log("Should run the module '" + mod.Name + "'");
                return 0;
            }, module);

            img.transform.SetParent(moduleUsageGO.transform.Find("ModuleScrollView/Viewport/Content"));
        }
    }
    private void _LoadFilterModuleImages()
    {
        GameObject contentPanel = Interface.InterfaceManager.singleton.content_filters;

        GPManager.ModuleIDsFilter.Clear();
        for (int index = contentPanel.transform.childCount - 1; index >= 0; index--) {
            Destroy(contentPanel.transform.GetChild(index).gameObject);
        }

        for (int i = 0; i < GPManager.ModuleManager.Modules.Count; i++) {
            GameObject imgFilter = ImageManager.LoadImage(GPManager.ModuleManager.Modules[i].LogoPath);
            imgFilter.transform.Find("UpdateStatusLogo").gameObject.SetActive(false);
            imgFilter.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

            _FilterModuleImages.AddImage(imgFilter);
            GPManager.ModuleIDsFilter.Add(GPManager.ModuleManager.Modules[i].Id != null ? GPManager.ModuleManager.Modules[i].Id.Clone() as string : string.Empty);

            ModuleFilter f = imgFilter.GetComponent<ModuleFilter>();
            if (f == null) f = gameObject.AddComponent<ModuleFilter>();
            f.module = GPManager.ModuleManager.Modules[i];
            f.moduleImage = imgFilter;

            imgFilter.transform.SetParent(contentPanel.transform, false);
        }
    }

    private void _LoadSidebarImages()
    {
        ModuleScrollView.GetComponent<MouseEventsAction>().AssignDelegateOnPointerEnter(obj => {
            _Timer.Reset();
            return 0;
        }, null);
        ModuleScrollView.GetComponent<MouseEventsAction>().AssignDelegateOnPointerExit(obj => {
            if (!_BlockModulesList) {
                _Timer.Reset();
                _Timer.Start();
            }
            return 0;
        }, null);

        for (int index = PackageScrollViewContent.transform.childCount - 1; index >= 0; index--) {
            Destroy(PackageScrollViewContent.transform.GetChild(index).gameObject);
        }

        for (int i = 0; i < GPManager.PackageManager.Packages.Count; i++) {
            APackage package = GPManager.PackageManager.Packages[i];
            GameObject packageImage = ImageManager.LoadImage(GPManager.PackageManager.Packages[i].LogoPath);
            packageImage.transform.Find("UpdateStatusLogo").gameObject.SetActive(false);

            for (int j = 0; j < GPManager.GlobalSettings.ModulesLocationPaths.Count; j++) {
                if (File.Exists(GPManager.GlobalSettings.ModulesLocationPaths[j] + "/" + package.Name + "/" + package.Name + "_Data/Resources/info.info")) {
                    packageImage.transform.Find("UpdateStatusLogo").GetComponent<Image>().color = new Color(0f, 1f, 0f, 0.47f);
                }
            }

            _PackageImages.AddImage(packageImage);

            packageImage.GetComponent<MouseEventsAction>().AssignDelegateOnPointerClick(obj => {
                if (_BlockModulesList = !_BlockModulesList) {
                    ModuleScrollView.SetActive(true);
                    _Timer.Reset();
                }
                return 0;
            }, null);
            packageImage.GetComponent<MouseEventsAction>().AssignDelegateOnPointerEnter(obj => {
                APackage pack = obj as APackage;

                if (!InfoTooltip.activeInHierarchy) InfoTooltip.SetActive(true);

                InfoTooltip.transform.Find("InfoName").GetComponent<TextMeshProUGUI>().text = pack != null && pack.Name != null ? pack.Name.Clone() as string : string.Empty;
                InfoTooltip.transform.Find("InfoIndication").GetComponent<TextMeshProUGUI>().text = pack != null && pack.Indication != null ? pack.Indication.Clone() as string : string.Empty;
                InfoTooltip.transform.Find("InfoMedicalDevice").GetComponent<TextMeshProUGUI>().text = pack != null && pack.MedicalDevice != null ? pack.MedicalDevice.Clone() as string : string.Empty;
                InfoTooltip.transform.Find("InfoSerialNumber").GetComponent<TextMeshProUGUI>().text = pack != null && pack.SerialNumber != null ? pack.SerialNumber.Clone() as string : string.Empty;
                InfoTooltip.transform.Find("InfoAdditionalInfos").GetComponent<TextMeshProUGUI>().text = pack != null && pack.Documentation != null ? pack.Documentation.Clone() as string : string.Empty;

                _ModuleImages.Clear();
                for (int j = 0; j < pack.ModuleIds.Count; j++) {
                    AModule module = GPManager.ModuleManager.Modules.Find(x => x.Id == pack.ModuleIds[j]);
                    if (module != null) {
                        GameObject imgModule = ImageManager.LoadImage(module.LogoPath);
                        imgModule.transform.Find("UpdateStatusLogo").gameObject.SetActive(false);

                        _ModuleImages.AddImage(imgModule);
                        imgModule.transform.SetParent(ModuleScrollViewContent.transform, false);

                        imgModule.GetComponent<MouseEventsAction>().AssignDelegateOnPointerClick(obj2 => {
                            AModule mod = obj2 as AModule;
                            Debug.Log("Should run the module '" + mod.Name + "'");

                            this.StartProcessFromModuleSelected(pack, mod);
                            return 0;
                        }, module);
                        imgModule.GetComponent<MouseEventsAction>().AssignDelegateOnPointerEnter(obj2 => {
                            AModule mod = obj2 as AModule;

                            if (!InfoTooltip.activeInHierarchy) InfoTooltip.SetActive(true);

                            InfoTooltip.transform.Find("InfoName").GetComponent<TextMeshProUGUI>().text = mod != null && mod.Name != null ? mod.Name.Clone() as string : string.Empty;
                            InfoTooltip.transform.Find("InfoIndication").GetComponent<TextMeshProUGUI>().text = mod != null && mod.Indication != null ? mod.Indication.Clone() as string : string.Empty;
                            InfoTooltip.transform.Find("InfoMedicalDevice").GetComponent<TextMeshProUGUI>().text = mod != null && mod.MedicalDevice != null ? mod.MedicalDevice.Clone() as string : string.Empty;
                            InfoTooltip.transform.Find("InfoSerialNumber").GetComponent<TextMeshProUGUI>().text = mod != null && mod.SerialNumber != null ? mod.SerialNumber.Clone() as string : string.Empty;
                            InfoTooltip.transform.Find("InfoAdditionalInfos").GetComponent<TextMeshProUGUI>().text = mod != null ? this._GetStringFromModuleUsage[mod.Usage] + " pour '" + _GetStringFromModuleFamily[mod.Family] + "'" : string.Empty;
                            return 0;
                        }, module);
                        imgModule.GetComponent<MouseEventsAction>().AssignDelegateOnPointerExit(obj2 => {
                            if (InfoTooltip.activeInHierarchy) InfoTooltip.SetActive(false);
                            return 0;
                        }, null);
                    }
                }

                float position = packageImage.transform.position.y;
                RectTransform packageRect = PackageScrollView.GetComponent<RectTransform>();
                if (position > (packageRect.transform.position.y + (packageRect.rect.height / 2) - ((ModuleScrollView.GetComponent<RectTransform>().rect.height) / 2))) {
                    position = packageRect.transform.position.y + (packageRect.rect.height / 2) - ((ModuleScrollView.GetComponent<RectTransform>().rect.height) / 2);
                }
                else if (position < (packageRect.transform.position.y - (packageRect.rect.height / 2) + ((ModuleScrollView.GetComponent<RectTransform>().rect.height) / 2))) {
                    position = packageRect.transform.position.y - (packageRect.rect.height / 2) + ((ModuleScrollView.GetComponent<RectTransform>().rect.height) / 2);
                }
                ModuleScrollView.transform.position = new Vector3((packageRect.rect.width) + ModuleScrollView.GetComponent<RectTransform>().rect.width / 2, position, 0);

                ModuleScrollView.SetActive(true);
                _Timer.Reset();
                return 0;
            }, package);

            packageImage.GetComponent<MouseEventsAction>().AssignDelegateOnPointerExit(obj => {
                if (InfoTooltip.activeInHierarchy) InfoTooltip.SetActive(false);

                if (!_BlockModulesList) {
                    _Timer.Reset();
                    _Timer.Start();
                }

                return 0;
            }, null);

            packageImage.transform.SetParent(PackageScrollViewContent.transform, false);
        }
    }

    private void _RefreshModuleManager()
    {
        GPManager.ModuleManager.Modules.Clear();

        if (!Directory.Exists(GPDataFolderPath))
            Directory.CreateDirectory(GPDataFolderPath);

        DirectoryInfo dinfo = new DirectoryInfo(GPDataFolderPath);
        FileInfo[] files = dinfo.GetFiles("*Module.json");

        foreach (FileInfo file in files)
            GPManager.AddModule(CommunicationManager.ImportClass(file.FullName, typeof(AModule), true) as AModule);
    }

    private void _RefreshPackageManager()
    {
        GPManager.PackageManager.Packages.Clear();

        if (!Directory.Exists(GPDataFolderPath))
            Directory.CreateDirectory(GPDataFolderPath);

        DirectoryInfo dinfo = new DirectoryInfo(GPDataFolderPath);
        FileInfo[] files = dinfo.GetFiles("*Package.json");

        foreach (FileInfo file in files)
            GPManager.AddPackage(CommunicationManager.ImportClass(file.FullName, typeof(APackage), true) as APackage);
    }

    private void _LoadConfiguration(string folderName)
    {
        Debug.Log("Load : " + folderName);

        if (!Directory.Exists(GPDataFolderPath + "/" + folderName))
            Directory.CreateDirectory(GPDataFolderPath + "/" + folderName);

        DirectoryInfo dinfo = new DirectoryInfo(GPDataFolderPath + "/" + folderName);
        FileInfo[] files = dinfo.GetFiles("*.json");

        switch (folderName) {
            case "Practionners":
                GPManager.PractionnerManager.Practionners.Clear();
                break;

            case "Doctors":
                GPManager.DoctorManager.Doctors.Clear();
                break;

            case "Patients":
                GPManager.PatientManager.Patients.Clear();
                break;

            case "Sessions":
                GPManager.SessionManager.Sessions.Clear();
                break;

            case "Pathologies":
                GPManager.pathologies.Clear();
                break;
            case "Specialities":
                GPManager.specialities.Clear();
                break;
        }

        foreach (FileInfo file in files) {
            switch (folderName) {
                case "Practionners":
                    GPManager.PractionnerManager.AddPractionner(CommunicationManager.ImportClass(file.FullName, typeof(Practionner), true) as Practionner);
                    break;

                case "Doctors":
                    GPManager.DoctorManager.AddDoctor(CommunicationManager.ImportClass(file.FullName, typeof(Doctor), true) as Doctor);
                    break;

                case "Patients":
                    GPManager.PatientManager.AddPatient(CommunicationManager.ImportClass(file.FullName, typeof(Patient), true) as Patient);
                    Debug.Log("New patient : " + GPManager.PatientManager.Patients[GPManager.PatientManager.Patients.Count - 1].SessionsID.Count + " sessions");
                    break;

                case "Sessions":
                    GPManager.SessionManager.AddSession(CommunicationManager.ImportClass(file.FullName, typeof(Session), true) as Session);
                    break;

                case "Pathologies":
                    GPManager.pathologies.Add(CommunicationManager.ImportClass(file.FullName, typeof(APathologie), true) as APathologie);
                    break;

                case "Specialities":
                    GPManager.specialities.Add(CommunicationManager.ImportClass(file.FullName, typeof(ASpeciality), true) as ASpeciality);
                    break;

            }
        }
        Debug.Log(files.Length + " items loaded");

        switch (folderName) {
            case "Practionners":
                break;

            case "Doctors":
                break;

            case "Patients":
                break;

            case "Sessions":
                GPManager.SessionManager.Sessions.Sort((a, b) => DateTime.Compare(b.EndDate ?? new DateTime(0L), a.EndDate ?? new DateTime(0L)));
                break;

            case "Pathologies":
                break;

            case "Specialities":
                break;
        }
    }

    private void _LoadSettings()
    {
        if (File.Exists(GPDataFolderPath + "/Settings.json")) {
            GPManager.GlobalSettings = CommunicationManager.ImportClass(GPDataFolderPath + "/Settings.json", typeof(GPManagerSettings), true) as GPManagerSettings;
            if (GPManager.GlobalSettings.logoPath == string.Empty || !File.Exists(GPManager.GlobalSettings.logoPath)) {
                GPManager.GlobalSettings.logoPath = Application.streamingAssetsPath + "/Prilato.png";
            }

            foreach (string i in this.GPManager.GlobalSettings.ModulesLocationPaths) {
                Debug.Log(i);
            }

            Practionner prac = this.GPManager.PractionnerManager.Practionners.Find(x => x.Id == this.GPManager.GlobalSettings.PractionnerIDRemembered);
            if (prac != null) {
                Level0Container.transform.Find("LoginPanel/PractionnerListDropdown/InputField").GetComponent<InputField>().text = prac.UserInformations.FirstName + " " + prac.UserInformations.LastName;
                Level0Container.transform.Find("LoginPanel/RememberMeToggle").GetComponent<Toggle>().isOn = true;
            }

            Interface.InterfaceManager.singleton.modulesPathContainer.text = string.Join(";", GPManager.GlobalSettings.ModulesLocationPaths.ToArray());

            Interface.InterfaceManager.singleton.settingsInputPath.text = string.Join(";", GPManager.GlobalSettings.ModulesLocationPaths.ToArray());

        }
    }

    private void _LoadSpecificConfiguration()
    {
        string[] foldersName = new string[4] { "Doctors", "Patients", "Pathologies", "Specialities" };
        foreach (string folderName in foldersName) {
            _LoadConfiguration(folderName);
        }
    }

    private void _LoadConfiguration()
    {
        string[] foldersName = new string[5] { "Practionners", "Doctors", "Patients", "Pathologies", "Specialities" };
        foreach (string folderName in foldersName) {
            _LoadConfiguration(folderName);
        }
    }
    #endregion
    #region Edit Connection
    public void CategoryListingSwitcher()
    {
        if (CategoryListingPopup.activeInHierarchy) {
            CategoryListingPopup.SetActive(false);
        }
        else {
            CategoryListingPopup.SetActive(true);
        }
    }
    public void ResetPasswordPopupValues()
    {
        PasswordPopup.transform.Find("LoginPasswordInput").gameObject.GetComponent<TMP_InputField>().text = string.Empty;
    }

    public static string EncodePasswordToBase64(string password)
    {
        byte[] encData_byte = System.Text.Encoding.Unicode.GetBytes(password);
        byte[] hashBytes = System.Security.Cryptography.HashAlgorithm.Create("MD5").ComputeHash(encData_byte);
        return Convert.ToBase64String(hashBytes);
    }

    public void RefreshSelectedPractionner()
    {
        if (PractionnerDropdown.GetComponent<Dropdown>().value > 0) {
            PractionnerDropdown.transform.Find("InputField").GetComponent<InputField>().text = PractionnerDropdown.GetComponent<Dropdown>().options[PractionnerDropdown.GetComponent<Dropdown>().value].text;
        }
    }

    private void _RefreshPractionnersDropdowns(bool practionnerListUpdate = true, bool createPractionnerListUpdate = true, bool createPatientPractionnerListUpdate = true, bool editPatientPractionnerListUpdate = true, bool editPractionnerListUpdate = true)
    {
        if (!practionnerListUpdate && !createPractionnerListUpdate && !createPatientPractionnerListUpdate && !editPatientPractionnerListUpdate) {
            return; // Nothing to update
        }

        MultipleChoiceDropdown practCreatePracticanDropdown = CreatePractionnerPanel.transform.Find("Body/PractionnerAllowedToSee/MultipleChoiceDropdown").gameObject.GetComponent<MultipleChoiceDropdown>();
        MultipleChoiceDropdown practCreatePatientDropdown = CreatePatientPanel.transform.Find("Body/PatientSharedWith/MultipleChoiceDropdown").gameObject.GetComponent<MultipleChoiceDropdown>();
        MultipleChoiceDropdown practEditPatientDropdown = EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientSharedWith/MultipleChoiceDropdown").gameObject.GetComponent<MultipleChoiceDropdown>();
        MultipleChoiceDropdown practEditPracticanDropdown = EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerAllowedToSee/MultipleChoiceDropdown").gameObject.GetComponent<MultipleChoiceDropdown>();

        if (practionnerListUpdate) {
            PractionnerDropdown.options.Clear();
            PractionnerDropdown.options.Add(new Dropdown.OptionData("--"));
        }
        if (createPractionnerListUpdate) {
            practCreatePracticanDropdown.ClearOptions();
        }
        if (createPatientPractionnerListUpdate) {
            practCreatePatientDropdown.ClearOptions();
        }
        if (editPatientPractionnerListUpdate) {
            practEditPatientDropdown.ClearOptions();
        }
        if (editPractionnerListUpdate) {
            practEditPracticanDropdown.ClearOptions();
        }

        for (int i = 0; i < GPManager.PractionnerManager.Practionners.Count; i++) {
            UserInformations info = GPManager.PractionnerManager.Practionners[i].UserInformations;
            if (practionnerListUpdate) {
                PractionnerDropdown.options.Add(new Dropdown.OptionData(info.FirstName + " " + info.LastName));
            }
            if (createPractionnerListUpdate) {
                practCreatePracticanDropdown.AddOption(new Dropdown.OptionData(info.FirstName + " " + info.LastName), GPManager.PractionnerManager.Practionners[i], false);
            }
            if (createPatientPractionnerListUpdate) {
                if (GPManager.CurrentPractionner == null || (GPManager.CurrentPractionner.InformationsSharedWith.Find(x => x == GPManager.PractionnerManager.Practionners[i].Id) != null && GPManager.PractionnerManager.Practionners[i].Id != GPManager.CurrentPractionner.Id)) {
                    practCreatePatientDropdown.AddOption(new Dropdown.OptionData(info.FirstName + " " + info.LastName), GPManager.PractionnerManager.Practionners[i], false);
                }
            }
            if (editPatientPractionnerListUpdate) {
                if (GPManager.CurrentPractionner == null || (GPManager.CurrentPractionner.InformationsSharedWith.Find(x => x == GPManager.PractionnerManager.Practionners[i].Id) != null && GPManager.PractionnerManager.Practionners[i].Id != GPManager.CurrentPractionner.Id)) {
                    practEditPatientDropdown.AddOption(new Dropdown.OptionData(info.FirstName + " " + info.LastName), GPManager.PractionnerManager.Practionners[i], false);
                }
            }
            if (editPractionnerListUpdate) {
                if (GPManager.CurrentPractionner != null && GPManager.CurrentPractionner.Id != GPManager.PractionnerManager.Practionners[i].Id) {
                    practEditPracticanDropdown.AddOption(new Dropdown.OptionData(info.FirstName + " " + info.LastName), GPManager.PractionnerManager.Practionners[i], false);
                }
            }
        }
    }
    public void CreatePractionnerFromValuesEntered(GameObject panel)
    {
        List<string> newInformationsSharedWith = new List<string>();

        MultipleChoiceDropdown practDropdown = panel.transform.Find("Body/PractionnerAllowedToSee/MultipleChoiceDropdown").gameObject.GetComponent<MultipleChoiceDropdown>();

        Dictionary<string, InputField> inputFields = new Dictionary<string, InputField> {
                { "LastName", panel.transform.Find("Body/PractionnerLastName/Field").gameObject.GetComponent<InputField>() },
                { "FirstName", panel.transform.Find("Body/PractionnerFirstName/Field").gameObject.GetComponent<InputField>() },
                { "Address", panel.transform.Find("Body/PractionnerAddress/Field").gameObject.GetComponent<InputField>() },
                { "ZipCode", panel.transform.Find("Body/PractionnerZipCode/Field").gameObject.GetComponent<InputField>() },
                { "City", panel.transform.Find("Body/PractionnerCity/Field").gameObject.GetComponent<InputField>() },
                { "Mail", panel.transform.Find("Body/PractionnerMail/Field").gameObject.GetComponent<InputField>() },
                { "PhoneNumber", panel.transform.Find("Body/PractionnerPhoneNumber/Field").gameObject.GetComponent<InputField>() },
                { "Password", panel.transform.Find("Body/PractionnerPassword/Field").gameObject.GetComponent<InputField>() },
                { "AdeliNumber", panel.transform.Find("Body/PractionnerAdeliNumber/Field").gameObject.GetComponent<InputField>() },
                { "AdditionalNotes", panel.transform.Find("Body/PractionnerAdditionalNotes/Field").gameObject.GetComponent<InputField>() },
                { "Specialty", panel.transform.Find("Body/PractionnerSpecialty/Field").gameObject.GetComponent<InputField>() },
                { "Question", panel.transform.Find("Body/PractionnerQuestion/Field").gameObject.GetComponent<InputField>() },
                { "Answer", panel.transform.Find("Body/PractionnerAnswer/Field").gameObject.GetComponent<InputField>() },
        };

        int zipCode = inputFields["ZipCode"].text != string.Empty && Int32.TryParse(inputFields["ZipCode"].text, out zipCode) ? zipCode : -1;

        Practionner newPractionner = new Practionner(new UserInformations(inputFields["LastName"].text, inputFields["FirstName"].text, inputFields["Address"].text, inputFields["City"].text, zipCode, inputFields["Mail"].text, inputFields["PhoneNumber"].text),
                                                     inputFields["Password"].text != string.Empty ? EncodePasswordToBase64(inputFields["Password"].text) : string.Empty,
                                                     DateTime.Now,
                                                     null,
                                                     inputFields["AdeliNumber"].text,
                                                     inputFields["AdditionalNotes"].text,
                                                     inputFields["Specialty"].text,
                                                     null,
                                                     null,
                                                     inputFields["Question"].text,
                                                     inputFields["Answer"].text != string.Empty ? EncodePasswordToBase64(inputFields["Answer"].text) : string.Empty,
                                                     null,
                                                     null);

        if (_EditMode) {
            if (GPManager.CurrentPractionner != null) {
                int index = GPManager.PractionnerManager.Practionners.FindIndex((x => x.Id == GPManager.CurrentPractionner.Id));

                newPractionner.Id = GPManager.PractionnerManager.Practionners[index].Id != null ? GPManager.PractionnerManager.Practionners[index].Id.Clone() as string : string.Empty;
                newPractionner.RegistrationDate = GPManager.CurrentPractionner.RegistrationDate;
                newPractionner.InformationsSharedWith = GPManager.CurrentPractionner.InformationsSharedWith;
                newPractionner.SharedPatients = GPManager.CurrentPractionner.SharedPatients;
                newPractionner.AllPatients = GPManager.CurrentPractionner.AllPatients;
                newPractionner.UserPresets = GPManager.CurrentPractionner.UserPresets;

                GPManager.PractionnerManager.Practionners.RemoveAt(index);
                GPManager.PractionnerManager.Practionners.Add(newPractionner);
            }
            _RefreshPractionnersDropdowns(true, true, true, true, true);

            _EditMode = false;

            TopInfoContainer.transform.Find("SelectedPractionnerPanel/SelectedPractionnerName").GetComponent<TextMeshProUGUI>().text = newPractionner.UserInformations.FirstName + " " + newPractionner.UserInformations.LastName;
            File.Delete(GPDataFolderPath + "/Practionners/" + GPManager.CurrentPractionner.UserInformations.FirstName + "." + GPManager.CurrentPractionner.UserInformations.LastName + ";" + GPManager.CurrentPractionner.Id + ".json");
            GPManager.CurrentPractionner = newPractionner;
            EditPractionnerPopup.SetActive(false);
        }
        else {
            GPManager.AddPractionner(newPractionner);

            GPManager.CurrentPractionner = newPractionner;
            ConnectPractionner();

            _RefreshPractionnersDropdowns(true, true, false, false, true);

            foreach (string key in inputFields.Keys.ToList<string>()) {
                inputFields[key].text = string.Empty;
            }
            panel.SetActive(false);
        }

        // Update all practionners
        for (int i = 0; i < GPManager.PractionnerManager.Practionners.Count; i++) {
            if (GPManager.PractionnerManager.Practionners[i].InformationsSharedWith.RemoveAll(x => x == newPractionner.Id) > 0) {
                CommunicationManager.ExportClass(GPDataFolderPath + "/Practionners/" + GPManager.PractionnerManager.Practionners[i].UserInformations.FirstName + "." + GPManager.PractionnerManager.Practionners[i].UserInformations.LastName + ";" + GPManager.PractionnerManager.Practionners[i].Id + ".json", GPManager.PractionnerManager.Practionners[i]);
            }
        }

        foreach (var item in practDropdown.Results) {
            Practionner pract = ((item.Value.Data.ObjInstance) as Practionner);

            pract.InformationsSharedWith.Add(newPractionner.Id);
            CommunicationManager.ExportClass(GPDataFolderPath + "/Practionners/" + pract.UserInformations.FirstName + "." + pract.UserInformations.LastName + ";" + pract.Id + ".json", pract);

            newInformationsSharedWith.Add(pract.Id);
        }
        newPractionner.InformationsSharedWith = newInformationsSharedWith.Clone();
        practDropdown.Results.Clear();

        CommunicationManager.ExportClass(GPDataFolderPath + "/Practionners/" + newPractionner.UserInformations.FirstName + "." + newPractionner.UserInformations.LastName + ";" + newPractionner.Id + ".json", newPractionner);
    }

    public void CheckCurrentPractionnerPassword()
    {
        if (GPManager.CurrentPractionner != null && _NeedConfirmation) {
            if (GPManager.CurrentPractionner.Password == EncodePasswordToBase64(PasswordPopup.transform.Find("LoginPasswordInput").GetComponent<TMP_InputField>().text)) {
                ConnectPractionner();
            }
            else {
                DisconnectPractionner();
            }
        }
    }

    public void ConnectPractionner()
    {
        if (GPManager.CurrentPractionner == null) {
            return;
        }

        if (GPManager.CurrentPractionner.Password != string.Empty && !_NeedConfirmation) {
            PasswordPopup.SetActive(true);
            _NeedConfirmation = true;
        }
        else if ((GPManager.CurrentPractionner.Password == string.Empty && !_NeedConfirmation) || _NeedConfirmation) {
            if (Level0Container.transform.Find("LoginPanel/RememberMeToggle").GetComponent<Toggle>().isOn) {
                this.GPManager.GlobalSettings.PractionnerIDRemembered = this.GPManager.CurrentPractionner.Id;
                CommunicationManager.ExportClass(GPDataFolderPath + "/Settings.json", this.GPManager.GlobalSettings, true);
            }

            _NeedConfirmation = false;

            CreatePractionnerPanel.SetActive(false);
            PackageScrollView.SetActive(true);

            GameObject.Find("PractionnerListDropdown/InputField").GetComponent<InputField>().text = GPManager.CurrentPractionner.UserInformations.FirstName + " " + GPManager.CurrentPractionner.UserInformations.LastName;
            GameObject.Find("PractionnerListDropdown/InputField").GetComponent<InputField>().readOnly = true;
            GameObject.Find("ConnectButton").transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>().text = "Se déconnecter";

            _RefreshPractionnersDropdowns(false, false, true, true, true);
            _RefreshPatientsDropdowns();

            Level0Container.SetActive(false);
            Level1Container.SetActive(true);
            TopInfoContainer.transform.Find("SelectedPractionnerPanel").gameObject.SetActive(true);
            TopInfoContainer.transform.Find("SelectedPractionnerPanel/SelectedPractionnerName").gameObject.GetComponent<TextMeshProUGUI>().text = GPManager.CurrentPractionner.UserInformations.FirstName + " " + GPManager.CurrentPractionner.UserInformations.LastName;
        }
    }

    public void DisconnectPractionner(bool promptDisconnect = false)
    {
        if (promptDisconnect) {
        }
        else {
            GPManager.CurrentPractionner = null;
            GPManager.CurrentPatient = null;
            GPManager.CurrentDoctor = null;
            GPManager.CurrentSession = null;
            GPManager.CurrentSessionGO = null;

            _NeedConfirmation = false;

            PackageScrollView.SetActive(false);
            ModuleScrollView.SetActive(false);
            CreatePractionnerPanel.SetActive(false);
            CreatePatientPanel.SetActive(false);
            CreateDoctorPanel.SetActive(false);

            TopInfoContainer.transform.Find("SelectedPractionnerPanel").gameObject.SetActive(false);
            TopInfoContainer.transform.Find("SelectedPatientPanel").gameObject.SetActive(false);

            Level0Container.SetActive(true);
            Level1Container.SetActive(false);
            Level2Container.SetActive(false);
            Level3Container.SetActive(false);
        }
    }

    public Practionner FindPractionnerFromLocalData(string practionnerFullName)
    {
        return GPManager.PractionnerManager.Practionners.Find(x => ((x.UserInformations.FirstName + " " + x.UserInformations.LastName) == practionnerFullName));
    }

    public void CheckPasswordChangeForgotPassword()
    {
        string newPassword = ResetPasswordPanel.transform.Find("ForgotPasswordPopup/NewPasswordInput").GetComponent<TMP_InputField>().text;
        if (_ForgotPasswordPractionner.SecretAnswer == string.Empty || EncodePasswordToBase64(ResetPasswordPanel.transform.Find("ForgotPasswordPopup/AnswerInput").GetComponent<TMP_InputField>().text) == _ForgotPasswordPractionner.SecretAnswer) {
            _ForgotPasswordPractionner.Password = newPassword != string.Empty ? EncodePasswordToBase64(newPassword) : string.Empty;

            CommunicationManager.ExportClass(GPDataFolderPath + "/Practionners/" + _ForgotPasswordPractionner.UserInformations.FirstName + "." + _ForgotPasswordPractionner.UserInformations.LastName + ";" + _ForgotPasswordPractionner.Id + ".json", _ForgotPasswordPractionner);
            ResetPasswordPanel.SetActive(false);
        }
    }

    public void CheckResetPasswordForPractionner()
    {
        _ForgotPasswordPractionner = FindPractionnerFromLocalData(GameObject.Find("PractionnerListDropdown/InputField").GetComponent<InputField>().text);
        if (_ForgotPasswordPractionner != null) {
            ResetPasswordPanel.SetActive(true);
            ResetPasswordPanel.transform.Find("ForgotPasswordPopup/QuestionLabel").gameObject.GetComponent<TextMeshProUGUI>().text = _ForgotPasswordPractionner.SecretQuestion != string.Empty ? _ForgotPasswordPractionner.SecretQuestion : "Aucune question assignée";
        }
    }

    public void ConnectDisconnectPractionnerButtonActions()
    {
        if (GPManager.CurrentPractionner == null) {
            Practionner prac = FindPractionnerFromLocalData(GameObject.Find("PractionnerListDropdown/InputField").GetComponent<InputField>().text);
            GPManager.CurrentPractionner = prac;
            if (prac != null) {
                ConnectPractionner();
            }
            else {
                Debug.LogWarning("Practionner not found!");
            }
        }
        else {
            DisconnectPractionner();
        }
    }

    public void EditCurrentPractionner()
    {
        if (GPManager.CurrentPractionner != null) {
            EditPractionnerPopup.SetActive(true);
            Dictionary<string, InputField> inputFields = new Dictionary<string, InputField> {
                { "LastName", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerLastName/Field").gameObject.GetComponent<InputField>() },
                { "FirstName", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerFirstName/Field").gameObject.GetComponent<InputField>() },
                { "Address", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerAddress/Field").gameObject.GetComponent<InputField>() },
                { "ZipCode", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerZipCode/Field").gameObject.GetComponent<InputField>() },
                { "City", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerCity/Field").gameObject.GetComponent<InputField>() },
                { "Mail", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerMail/Field").gameObject.GetComponent<InputField>() },
                { "PhoneNumber", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerPhoneNumber/Field").gameObject.GetComponent<InputField>() },
                { "Password", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerPassword/Field").gameObject.GetComponent<InputField>() },
                { "AdeliNumber", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerAdeliNumber/Field").gameObject.GetComponent<InputField>() },
                { "AdditionalNotes", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerAdditionalNotes/Field").gameObject.GetComponent<InputField>() },
                { "Specialty", EditPractionnerPopup.transform.Find("EditPractionnerPanel/Body/PractionnerSpecialty/Field").gameObject.GetComponent<InputField>() },
            };

            int zipCode = inputFields["ZipCode"].text != string.Empty && Int32.TryParse(inputFields["ZipCode"].text, out zipCode) ? zipCode : -1;

            inputFields["LastName"].text = GPManager.CurrentPractionner.UserInformations.LastName;
            inputFields["FirstName"].text = GPManager.CurrentPractionner.UserInformations.FirstName;
            inputFields["Address"].text = GPManager.CurrentPractionner.UserInformations.Address;
            inputFields["ZipCode"].text = GPManager.CurrentPractionner.UserInformations.ZipCode.ToString();
            inputFields["Mail"].text = GPManager.CurrentPractionner.UserInformations.Mail;
            inputFields["City"].text = GPManager.CurrentPractionner.UserInformations.City;
            inputFields["PhoneNumber"].text = GPManager.CurrentPractionner.UserInformations.PhoneNumber;
            inputFields["AdeliNumber"].text = GPManager.CurrentPractionner.Adeli;
            inputFields["AdditionalNotes"].text = GPManager.CurrentPractionner.AdditionalNotes;
            inputFields["Specialty"].text = GPManager.CurrentPractionner.Specialty;

            _EditMode = true;
        }
    }

    public void DeleteCurrentPractionner()
    {
        if (GPManager.CurrentPractionner != null) {

            // Deleting this practionner from circle
            for (int i = 0; i < GPManager.CurrentPractionner.InformationsSharedWith.Count; i++) {
                for (int j = 0; j < GPManager.PractionnerManager.Practionners.Count; j++) {
                    if (GPManager.PractionnerManager.Practionners[j].InformationsSharedWith.RemoveAll(x => x == GPManager.CurrentPractionner.Id) > 0) {
                        CommunicationManager.ExportClass(GPDataFolderPath + "/Practionners/" + GPManager.PractionnerManager.Practionners[j].UserInformations.FirstName + "." + GPManager.PractionnerManager.Practionners[j].UserInformations.LastName + ";" + GPManager.PractionnerManager.Practionners[j].Id + ".json", GPManager.PractionnerManager.Practionners[j]);
                    }
                }
            }

            for (int i = 0; i < GPManager.CurrentPractionner.AllPatients.Count; i++) {
                for (int j = 0; j < GPManager.PatientManager.Patients.Count; j++) {
                    if (GPManager.CurrentPractionner.AllPatients[i] == GPManager.PatientManager.Patients[j].Id) {
                        GPManager.PatientManager.Patients[j].PractionnerIDAttached = string.Empty;
                        CommunicationManager.ExportClass(GPDataFolderPath + "/Patients/" + GPManager.PatientManager.Patients[j].UserInformations.FirstName + "." + GPManager.PatientManager.Patients[j].UserInformations.LastName + ";" + GPManager.PatientManager.Patients[j].Id + ".json", GPManager.PatientManager.Patients[j]);
                    }
                }
            }

            File.Delete(GPDataFolderPath + "/Practionners/" + GPManager.CurrentPractionner.UserInformations.FirstName + "." + GPManager.CurrentPractionner.UserInformations.LastName + ";" + GPManager.CurrentPractionner.Id + ".json");

            GPManager.PractionnerManager.Practionners.Remove(GPManager.CurrentPractionner);
            DisconnectPractionner();
            _RefreshPractionnersDropdowns(true, true, true, true, true);
        }
    }
    #endregion
    #region Edit Patient
    private void _RefreshPatientsDropdowns()
    {
        if (GPManager.CurrentPractionner != null) {
            List<string> patientIds = GPManager.CurrentPractionner.AllPatients.Clone();

            ListStringIdsDropdownScript patDropdownScript = PatientPanel.transform.Find("ListPatientDropdown").gameObject.GetComponent<ListStringIdsDropdownScript>();

            PatientPanel.transform.Find("ListPatientDropdown").gameObject.GetComponent<TMP_Dropdown>().options.Clear();
            PatientPanel.transform.Find("ListPatientDropdown").gameObject.GetComponent<TMP_Dropdown>().options.Add(new TMP_Dropdown.OptionData("--"));
            PatientPanel.transform.Find("ListPatientDropdown").gameObject.GetComponent<TMP_Dropdown>().value = 0;
            patDropdownScript.StringIds.Clear();

            for (int h = 0; h < GPManager.CurrentPractionner.InformationsSharedWith.Count; h++) {
                Practionner practioner = GPManager.PractionnerManager.Practionners.Find(x => x.Id == GPManager.CurrentPractionner.InformationsSharedWith[h]);
                if (practioner.SharedPatients.ContainsKey(GPManager.CurrentPractionner.Id)) {
                    for (int i = 0; i < practioner.SharedPatients[GPManager.CurrentPractionner.Id].Count; i++) {
                        patientIds.Add(practioner.SharedPatients[GPManager.CurrentPractionner.Id][i] != null ? practioner.SharedPatients[GPManager.CurrentPractionner.Id][i].Clone() as string : string.Empty);
                    }
                }
            }

            for (int j = 0; j < patientIds.Count; j++) {
                Patient patient = GPManager.PatientManager.Patients.Find(x => x.Id == patientIds[j]);
                TMP_Dropdown.OptionData option = null;
                if (patient != null) {
                    option = new TMP_Dropdown.OptionData(patient.UserInformations.FirstName + " " + patient.UserInformations.LastName);
                    if (option != null) {
                        PatientPanel.transform.Find("ListPatientDropdown").gameObject.GetComponent<TMP_Dropdown>().options.Add(option);
                    }

                    patDropdownScript.StringIds.Add(patient.Id);
                }
            }
        }
    }

    public void CreatePatientFromValuesEntered(GameObject panel)
    {
        Dictionary<string, InputField> inputFields = new Dictionary<string, InputField> {
                { "LastName", panel.transform.Find("Body/PatientLastName/Field").gameObject.GetComponent<InputField>() },
                { "FirstName", panel.transform.Find("Body/PatientFirstName/Field").gameObject.GetComponent<InputField>() },
                { "Address", panel.transform.Find("Body/PatientAddress/Field").gameObject.GetComponent<InputField>() },
                { "ZipCode", panel.transform.Find("Body/PatientZipCode/Field").gameObject.GetComponent<InputField>() },
                { "Mail", panel.transform.Find("Body/PatientMail/Field").gameObject.GetComponent<InputField>() },
                { "City", panel.transform.Find("Body/PatientCity/Field").gameObject.GetComponent<InputField>() },
                { "PhoneNumber", panel.transform.Find("Body/PatientPhoneNumber/Field").gameObject.GetComponent<InputField>() },
                { "Pathology", panel.transform.Find("Body/PatientPathology/Field").gameObject.GetComponent<InputField>() },
                { "Birthdate", panel.transform.Find("Body/PatientBirthdate/Field").gameObject.GetComponent<InputField>() },
                { "SocSecurityNumber", panel.transform.Find("Body/PatientSocSecurityNumber/Field").gameObject.GetComponent<InputField>() }
        };
        TMP_Dropdown genderDropdown = panel.transform.Find("Body/PatientGender/Dropdown").gameObject.GetComponent<TMP_Dropdown>();
        MultipleChoiceDropdown practDropdown = panel.transform.Find("Body/PatientSharedWith/MultipleChoiceDropdown").gameObject.GetComponent<MultipleChoiceDropdown>();

        int zipCode = inputFields["ZipCode"].text != string.Empty && Int32.TryParse(inputFields["ZipCode"].text, out zipCode) ? zipCode : -1;

        DateTime? birthDate = null;

        int doctorIndex = panel.transform.Find("Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<TMP_Dropdown>().value - 1;
        List<string> doctors = panel.transform.Find("Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<ListStringIdsDropdownScript>().StringIds;
        string doctorId = doctorIndex >= 0 && doctorIndex < doctors.Count && doctors[doctorIndex] != null ? doctors[doctorIndex].Clone() as string : null;

        try {
            birthDate = DateTime.Parse(inputFields["Birthdate"].text);
        }
        catch (Exception) {
            birthDate = null;
        }

        Patient newPatient = new Patient(new UserInformations(inputFields["LastName"].text, inputFields["FirstName"].text, inputFields["Address"].text, inputFields["City"].text, zipCode, inputFields["Mail"].text, inputFields["PhoneNumber"].text),
                                         birthDate,
                                         doctorId,
                                         null,
                                         inputFields["Pathology"].text,
                                         (Gender)genderDropdown.value,
                                         DateTime.Now,
                                         GPManager.CurrentPractionner.Id,
                                         inputFields["SocSecurityNumber"].text);

        Doctor newDoctor = GPManager.DoctorManager.Doctors.Find(x => x.Id == newPatient.DoctorIDAttached);

        if (_EditMode) {
            if (GPManager.CurrentPractionner != null && GPManager.CurrentPractionner.AllPatients.Find(x => x == GPManager.CurrentPatient.Id) != null) {

                int index = GPManager.PatientManager.Patients.FindIndex((x => x.Id == GPManager.CurrentPatient.Id));
                newPatient.Id = GPManager.PatientManager.Patients[index].Id != null ? GPManager.PatientManager.Patients[index].Id.Clone() as string : string.Empty;
                newPatient.SessionsID = GPManager.CurrentPatient.SessionsID;

                GPManager.PatientManager.Patients.RemoveAt(index);
                GPManager.PatientManager.Patients.Add(newPatient);

                foreach (KeyValuePair<string, List<string>> item in GPManager.CurrentPractionner.SharedPatients) {
                    item.Value.RemoveAll(x => x == newPatient.Id);
                }
                foreach (var item in practDropdown.Results) {
                    Practionner pract = ((item.Value.Data.ObjInstance) as Practionner);
                    if (!GPManager.CurrentPractionner.SharedPatients.ContainsKey(pract.Id)) {
                        GPManager.CurrentPractionner.SharedPatients[pract.Id] = new List<string>() { newPatient.Id };
                    }
                    else {
                        GPManager.CurrentPractionner.SharedPatients[pract.Id].Add(newPatient.Id);
                    }
                }
            }

            _RefreshPatientsDropdowns();
            _EditMode = false;

            TopInfoContainer.transform.Find("SelectedPatientPanel/SelectedPatientName").GetComponent<TextMeshProUGUI>().text = newPatient.UserInformations.FirstName + " " + newPatient.UserInformations.LastName;
            File.Delete(GPDataFolderPath + "/Patients/" + GPManager.CurrentPatient.UserInformations.FirstName + "." + GPManager.CurrentPatient.UserInformations.LastName + ";" + GPManager.CurrentPatient.Id + ".json");

            EditPatientPopup.SetActive(false);
        }
        else {
            foreach (var item in practDropdown.Results) {
                Practionner pract = ((item.Value.Data.ObjInstance) as Practionner);
                if (!GPManager.CurrentPractionner.SharedPatients.ContainsKey(pract.Id)) {
                    GPManager.CurrentPractionner.SharedPatients[pract.Id] = new List<string>() { newPatient.Id };
                }
                else {
                    GPManager.CurrentPractionner.SharedPatients[pract.Id].Add(newPatient.Id);
                }
            }

            GPManager.CurrentPractionner.AllPatients.Add(newPatient.Id);

            GPManager.AddPatient(newPatient);
            if (newDoctor != null) {
                newDoctor.PatientsIDAssigned.Add(newPatient.Id != null ? newPatient.Id.Clone() as string : string.Empty);
            }

            _RefreshPatientsDropdowns();
            PatientPanel.transform.Find("ListPatientDropdown").gameObject.GetComponent<TMP_Dropdown>().value = PatientPanel.transform.Find("ListPatientDropdown").gameObject.GetComponent<ListStringIdsDropdownScript>().StringIds.IndexOf(newPatient.Id) + 1;
            CommunicationManager.ExportClass(GPDataFolderPath + "/Practionners/" + GPManager.CurrentPractionner.UserInformations.FirstName + "." + GPManager.CurrentPractionner.UserInformations.LastName + ";" + GPManager.CurrentPractionner.Id + ".json", GPManager.CurrentPractionner);

            panel.SetActive(false);
        }

        GPManager.CurrentPatient = newPatient;

        if (newDoctor != null) {
            CommunicationManager.ExportClass(GPDataFolderPath + "/Doctors/" + newDoctor.UserInformations.FirstName + "." + newDoctor.UserInformations.LastName + ";" + newDoctor.Id + ".json", newDoctor);
        }

        CommunicationManager.ExportClass(GPDataFolderPath + "/Patients/" + newPatient.UserInformations.FirstName + "." + newPatient.UserInformations.LastName + ";" + newPatient.Id + ".json", newPatient);

        // Reset values
        foreach (string key in inputFields.Keys.ToList<string>()) {
            inputFields[key].text = string.Empty;
        }
        genderDropdown.value = 0;
        _RefreshPractionnersDropdowns(false, false, true, true, true);

        practDropdown.CaptionText.text = string.Empty;
        practDropdown.Results.Clear();
    }

    public void RefreshCurrentPatient()
    {
        TMP_Dropdown patientsList = Level1Container.transform.Find("PatientPanel/ListPatientDropdown").gameObject.GetComponent<TMP_Dropdown>();
        ListStringIdsDropdownScript patientsListDropdown = Level1Container.transform.Find("PatientPanel/ListPatientDropdown").gameObject.GetComponent<ListStringIdsDropdownScript>();

        if (patientsList.value > 0) {
            GPManager.CurrentPatient = GPManager.PatientManager.Patients.Find(x => x.Id == patientsListDropdown.StringIds[patientsList.value - 1]);
            if (GPManager.CurrentPatient != null) {
                CreatePatientPanel.SetActive(false);
                CreateDoctorPanel.SetActive(false);

                TopInfoContainer.transform.Find("SelectedPatientPanel").gameObject.SetActive(true);
                TopInfoContainer.transform.Find("SelectedPatientPanel/SelectedPatientName").gameObject.GetComponent<TextMeshProUGUI>().text = GPManager.CurrentPatient.UserInformations.FirstName + " " + GPManager.CurrentPatient.UserInformations.LastName;

                Level2Container.SetActive(true);

                GPManager.CurrentSession = null;
                RefreshSessionsLists(Interface.InterfaceManager.singleton.content_sessions);

                if (Level1Container.transform.Find("PatientPanel/ListPatientDropdown/Dropdown List") != null) {
                    Destroy(Level1Container.transform.Find("PatientPanel/ListPatientDropdown/Dropdown List").gameObject);
                }

                Level1Container.SetActive(false);
            }
        }
    }

    public void CreatePatient()
    {
        CreatePatientPanel.SetActive(true);
        _EditMode = false;
    }

    public void EditCurrentPatient()
    {
        if (GPManager.CurrentPatient != null && GPManager.CurrentPractionner != null) {
            Patient curPatient = GPManager.PatientManager.Patients.Find(x => x.Id == GPManager.CurrentPatient.Id);
            EditPatientPopup.SetActive(true);

            Dictionary<string, InputField> inputFields = new Dictionary<string, InputField> {
                { "LastName", EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientLastName/Field").gameObject.GetComponent<InputField>() },
                { "FirstName", EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientFirstName/Field").gameObject.GetComponent<InputField>() },
                { "Address", EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientAddress/Field").gameObject.GetComponent<InputField>() },
                { "ZipCode", EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientZipCode/Field").gameObject.GetComponent<InputField>() },
                { "Mail", EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientMail/Field").gameObject.GetComponent<InputField>() },
                { "City", EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientCity/Field").gameObject.GetComponent<InputField>() },
                { "PhoneNumber", EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientPhoneNumber/Field").gameObject.GetComponent<InputField>() },
                { "Pathology", EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientPathology/Field").gameObject.GetComponent<InputField>() },
                { "Birthdate", EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientBirthdate/Field").gameObject.GetComponent<InputField>() },
                { "SocSecurityNumber", EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientSocSecurityNumber/Field").gameObject.GetComponent<InputField>() }
            };
            TMP_Dropdown genderDropdown = EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientGender/Dropdown").gameObject.GetComponent<TMP_Dropdown>();

            DateTime birthDate = curPatient.BirthDate ?? new DateTime(0L);

            inputFields["LastName"].text = curPatient.UserInformations.LastName;
            inputFields["FirstName"].text = curPatient.UserInformations.FirstName;
            inputFields["Address"].text = curPatient.UserInformations.Address;
            inputFields["ZipCode"].text = curPatient.UserInformations.ZipCode.ToString();
            inputFields["Mail"].text = curPatient.UserInformations.Mail;
            inputFields["City"].text = curPatient.UserInformations.City;
            inputFields["PhoneNumber"].text = curPatient.UserInformations.PhoneNumber;
            inputFields["Pathology"].text = curPatient.Pathology;
            inputFields["Birthdate"].text = birthDate.Ticks > 0 ? birthDate.ToString("d") : string.Empty;
            inputFields["SocSecurityNumber"].text = curPatient.SocSecurityNumber;

            genderDropdown.value = (int)curPatient.Gender;

            _EditMode = true;
        }
    }

    public void CancelCreatePatient()
    {
        CreatePatientPanel.SetActive(false);
        CreateDoctorPanel.SetActive(false);
        EditPatientPopup.SetActive(false);

        if (GPManager.CurrentPatient != null)
            SessionPanel.SetActive(true);

        _EditMode = false;
    }

    public void DeleteCurrentPatient()
    {
        if (GPManager.CurrentPatient != null && GPManager.CurrentPractionner != null && GPManager.CurrentPractionner.AllPatients.Find(x => x == GPManager.CurrentPatient.Id) != null) {
            CreatePatientPanel.SetActive(false);
            CreateDoctorPanel.SetActive(false);

            GPManager.CurrentPractionner.AllPatients.RemoveAll(x => x == GPManager.CurrentPatient.Id);
            foreach (string practionnerId in GPManager.CurrentPractionner.SharedPatients.Keys.ToList<string>()) {
                GPManager.CurrentPractionner.SharedPatients[practionnerId].RemoveAll(x => x == GPManager.CurrentPatient.Id);
            }

            GPManager.PatientManager.Patients.RemoveAll(x => x.Id == GPManager.CurrentPatient.Id);
            File.Delete(GPDataFolderPath + "/Patients/" + GPManager.CurrentPatient.UserInformations.FirstName + "." + GPManager.CurrentPatient.UserInformations.LastName + ";" + GPManager.CurrentPatient.Id + ".json");

            Doctor doctor = GPManager.DoctorManager.Doctors.Find(x => x.Id == GPManager.CurrentPatient.DoctorIDAttached);
            if (doctor != null) {
                doctor.PatientsIDAssigned.RemoveAll(x => x == GPManager.CurrentPatient.Id);
                CommunicationManager.ExportClass(GPDataFolderPath + "/Doctors/" + doctor.UserInformations.FirstName + "." + doctor.UserInformations.LastName + ";" + doctor.Id + ".json", doctor);

                foreach (Doctor doc in GPManager.DoctorManager.Doctors) {
                    Debug.Log("doctor patients assigned: " + JsonConvert.SerializeObject(doc.PatientsIDAssigned));
                }
            }

            CommunicationManager.ExportClass(GPDataFolderPath + "/Practionners/" + GPManager.CurrentPractionner.UserInformations.FirstName + "." + GPManager.CurrentPractionner.UserInformations.LastName + ";" + GPManager.CurrentPractionner.Id + ".json", GPManager.CurrentPractionner);

            GPManager.CurrentPatient = null;
            GPManager.CurrentSession = null;
            GPManager.CurrentSessionGO = null;
            GPManager.CurrentDoctor = null;

            Level1Container.SetActive(true);
            Level2Container.SetActive(false);
            Level3Container.SetActive(false);
            TopInfoContainer.transform.Find("SelectedPatientPanel").gameObject.SetActive(false);

            _RefreshPatientsDropdowns();
        }
    }

    public void UnselectCurrentPatient()
    {
        GPManager.CurrentPatient = null;
        GPManager.CurrentDoctor = null;
        GPManager.CurrentSession = null;
        GPManager.CurrentSessionGO = null;

        Level1Container.SetActive(true);
        Level2Container.SetActive(false);
        Level3Container.SetActive(false);
        TopInfoContainer.transform.Find("SelectedPatientPanel").gameObject.SetActive(false);

        PatientPanel.transform.Find("ListPatientDropdown").gameObject.GetComponent<TMP_Dropdown>().value = 0;
    }
    #endregion

    #region Edit Doctors
    private void _RefreshDoctorsDropdowns()
    {
        TMP_Dropdown docDropdown = CreatePatientPanel.transform.Find("Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<TMP_Dropdown>();
        TMP_Dropdown docEditDropdown = EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<TMP_Dropdown>();
        ListStringIdsDropdownScript docDropdownScript = CreatePatientPanel.transform.Find("Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<ListStringIdsDropdownScript>();
        ListStringIdsDropdownScript docEditDropdownScript = EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<ListStringIdsDropdownScript>();

        docDropdown.options.Clear();
        docDropdown.options.Add(new TMP_Dropdown.OptionData("--"));
        docDropdown.value = 0;
        docDropdownScript.StringIds.Clear();

        docEditDropdown.options.Clear();
        docEditDropdown.options.Add(new TMP_Dropdown.OptionData("--"));
        docEditDropdown.value = 0;
        docEditDropdownScript.StringIds.Clear();

        for (int i = 0; i < GPManager.DoctorManager.Doctors.Count; i++) {
            Doctor doctor = GPManager.DoctorManager.Doctors[i];
            if (doctor != null) {
                TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData(doctor.UserInformations.FirstName + " " + doctor.UserInformations.LastName);
                docDropdown.options.Add(option);
                docDropdownScript.StringIds.Add(doctor.Id != null ? doctor.Id.Clone() as string : string.Empty);

                docEditDropdown.options.Add(option);
                docEditDropdownScript.StringIds.Add(doctor.Id != null ? doctor.Id.Clone() as string : string.Empty);
            }
            else {
                GPManager.DoctorManager.Doctors.RemoveAt(i);
                i--;
            }
        }
    }
    #endregion

    #region Edit Doctor
    public void CreateDoctorFromValuesEntered(GameObject panel)
    {
        Dictionary<string, InputField> inputFields = new Dictionary<string, InputField> {
                { "LastName", panel.transform.Find("Body/DoctorLastName/Field").gameObject.GetComponent<InputField>() },
                { "FirstName", panel.transform.Find("Body/DoctorFirstName/Field").gameObject.GetComponent<InputField>() },
                { "Address", panel.transform.Find("Body/DoctorAddress/Field").gameObject.GetComponent<InputField>() },
                { "ZipCode", panel.transform.Find("Body/DoctorZipCode/Field").gameObject.GetComponent<InputField>() },
                { "Mail", panel.transform.Find("Body/DoctorMail/Field").gameObject.GetComponent<InputField>() },
                { "City", panel.transform.Find("Body/DoctorCity/Field").gameObject.GetComponent<InputField>() },
                { "PhoneNumber", panel.transform.Find("Body/DoctorPhoneNumber/Field").gameObject.GetComponent<InputField>() },
                { "Specialty", panel.transform.Find("Body/DoctorSpecialty/Field").gameObject.GetComponent<InputField>() },
                { "AdeliNumber", panel.transform.Find("Body/DoctorAdeliNumber/Field").gameObject.GetComponent<InputField>() },
        };

        int zipCode = inputFields["ZipCode"].text != string.Empty && Int32.TryParse(inputFields["ZipCode"].text, out zipCode) ? zipCode : -1;

        Doctor newDoctor = new Doctor(new UserInformations(inputFields["LastName"].text, inputFields["FirstName"].text, inputFields["Address"].text, inputFields["City"].text, zipCode, inputFields["Mail"].text, inputFields["PhoneNumber"].text),
                                      inputFields["Specialty"].text,
                                      inputFields["AdeliNumber"].text,
                                      null);

        if (_EditModeDoctor) {
            if (GPManager.CurrentPractionner != null && GPManager.CurrentPatient != null && GPManager.CurrentDoctor != null) {

                int index = GPManager.DoctorManager.Doctors.FindIndex((x => x.Id == GPManager.CurrentDoctor.Id));
                newDoctor.Id = GPManager.DoctorManager.Doctors[index].Id != null ? GPManager.DoctorManager.Doctors[index].Id.Clone() as string : string.Empty;
                newDoctor.PatientsIDAssigned = GPManager.CurrentDoctor.PatientsIDAssigned;

                GPManager.DoctorManager.Doctors.RemoveAt(index);
                GPManager.DoctorManager.Doctors.Add(newDoctor);
                File.Delete(GPDataFolderPath + "/Doctors/" + GPManager.CurrentDoctor.UserInformations.FirstName + "." + GPManager.CurrentDoctor.UserInformations.LastName + ";" + GPManager.CurrentDoctor.Id + ".json");
            }

            panel.transform.parent.gameObject.SetActive(false);
        }
        else {
            // Before any patient is selected, the doctor is only added; the new-patient panel
            // picks it in its list.
            if (GPManager.CurrentPatient != null)
                GPManager.CurrentPatient.DoctorIDAttached = newDoctor.Id != null ? newDoctor.Id.Clone() as string : string.Empty;

            GPManager.AddDoctor(newDoctor);

            if (GPManager.CurrentPatient != null)
                CommunicationManager.ExportClass(GPDataFolderPath + "/Patients/" + GPManager.CurrentPatient.UserInformations.FirstName + "." + GPManager.CurrentPatient.UserInformations.LastName + ";" + GPManager.CurrentPatient.Id + ".json", GPManager.CurrentPatient);
            panel.SetActive(false);
        }

        GPManager.CurrentDoctor = newDoctor;

        _EditModeDoctor = false;

        CommunicationManager.ExportClass(GPDataFolderPath + "/Doctors/" + newDoctor.UserInformations.FirstName + "." + newDoctor.UserInformations.LastName + ";" + newDoctor.Id + ".json", newDoctor);
        _RefreshDoctorsDropdowns();

        CreatePatientPanel.transform.Find("Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<TMP_Dropdown>().value = CreatePatientPanel.transform.Find("Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<TMP_Dropdown>().options.Count - 1;
        EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<TMP_Dropdown>().value = EditPatientPopup.transform.Find("EditPatientPanel/Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<TMP_Dropdown>().options.Count - 1;

        // Reset Values
        foreach (string key in inputFields.Keys.ToList<string>()) {
            inputFields[key].text = string.Empty;
        }
    }

    public void RefreshCurrentDoctor(GameObject panel)
    {
        TMP_Dropdown doctorsList = panel.transform.Find("Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<TMP_Dropdown>();
        ListStringIdsDropdownScript doctorsListDropdown = panel.transform.Find("Body/PatientDoctorAssigned/Dropdown").gameObject.GetComponent<ListStringIdsDropdownScript>();
        if (doctorsList.value > 0) {
            GPManager.CurrentDoctor = GPManager.DoctorManager.Doctors.Find(x => x.Id == doctorsListDropdown.StringIds[doctorsList.value - 1]);
            Debug.LogWarning(GPManager.CurrentDoctor != null ? GPManager.CurrentDoctor.Id : "null");
        }
        else {
            GPManager.CurrentDoctor = null;
        }
    }

    public void CreateDoctor()
    {
        CreateDoctorPanel.SetActive(true);
        _EditModeDoctor = false;
    }

    public void CreateDoctorFromPopup()
    {
        EditDoctorPopup.SetActive(true);
        _EditModeDoctor = false;
    }



    public void EditCurrentDoctor()
    {
        if (GPManager.CurrentPractionner != null && GPManager.CurrentPatient != null && GPManager.CurrentDoctor != null) {
            Doctor curDoctor = GPManager.DoctorManager.Doctors.Find(x => x.Id == GPManager.CurrentDoctor.Id);

            Dictionary<string, InputField> inputFields = new Dictionary<string, InputField> {
                { "LastName", EditDoctorPopup.transform.Find("EditDoctorPanel/Body/DoctorLastName/Field").gameObject.GetComponent<InputField>() },
                { "FirstName", EditDoctorPopup.transform.Find("EditDoctorPanel/Body/DoctorFirstName/Field").gameObject.GetComponent<InputField>() },
                { "Address", EditDoctorPopup.transform.Find("EditDoctorPanel/Body/DoctorAddress/Field").gameObject.GetComponent<InputField>() },
                { "ZipCode", EditDoctorPopup.transform.Find("EditDoctorPanel/Body/DoctorZipCode/Field").gameObject.GetComponent<InputField>() },
                { "Mail", EditDoctorPopup.transform.Find("EditDoctorPanel/Body/DoctorMail/Field").gameObject.GetComponent<InputField>() },
                { "City", EditDoctorPopup.transform.Find("EditDoctorPanel/Body/DoctorCity/Field").gameObject.GetComponent<InputField>() },
                { "PhoneNumber", EditDoctorPopup.transform.Find("EditDoctorPanel/Body/DoctorPhoneNumber/Field").gameObject.GetComponent<InputField>() },
                { "Specialty", EditDoctorPopup.transform.Find("EditDoctorPanel/Body/DoctorSpecialty/Field").gameObject.GetComponent<InputField>() },
                { "AdeliNumber", EditDoctorPopup.transform.Find("EditDoctorPanel/Body/DoctorAdeliNumber/Field").gameObject.GetComponent<InputField>() },
            };

            inputFields["LastName"].text = curDoctor.UserInformations.LastName;
            inputFields["FirstName"].text = curDoctor.UserInformations.FirstName;
            inputFields["Address"].text = curDoctor.UserInformations.Address;
            inputFields["ZipCode"].text = curDoctor.UserInformations.ZipCode.ToString();
            inputFields["Mail"].text = curDoctor.UserInformations.Mail;
            inputFields["City"].text = curDoctor.UserInformations.City;
            inputFields["PhoneNumber"].text = curDoctor.UserInformations.PhoneNumber;
            inputFields["Specialty"].text = curDoctor.Specialty;
            inputFields["AdeliNumber"].text = curDoctor.Adeli;

            EditDoctorPopup.SetActive(true);
            _EditModeDoctor = true;
        }
    }

    public void DeleteCurrentDoctor()
    {
        if (GPManager.CurrentDoctor != null && GPManager.CurrentPractionner != null && GPManager.CurrentPatient != null && GPManager.CurrentPatient.DoctorIDAttached == GPManager.CurrentDoctor.Id) {
            EditDoctorPopup.SetActive(false);
            GPManager.CurrentPatient.DoctorIDAttached = null;
            GPManager.DoctorManager.Doctors.RemoveAll(x => x.Id == GPManager.CurrentDoctor.Id);

            File.Delete(GPDataFolderPath + "/Doctors/" + GPManager.CurrentDoctor.UserInformations.FirstName + "." + GPManager.CurrentDoctor.UserInformations.LastName + ";" + GPManager.CurrentDoctor.Id + ".json");
            CommunicationManager.ExportClass(GPDataFolderPath + "/Patients/" + GPManager.CurrentPatient.UserInformations.FirstName + "." + GPManager.CurrentPatient.UserInformations.LastName + ";" + GPManager.CurrentPatient.Id + ".json", GPManager.CurrentPatient);

            GPManager.CurrentDoctor = null;

            _RefreshDoctorsDropdowns();
        }
    }

    #endregion

    #region Edit Sessions

    public void CreateParameter(AModule module, AParameter parameter_initial, AParameter parameter_final, Transform nameTransform, Transform inputTransform, Transform outputTransform, Transform resultTransform, Color color)
    {
        if (module.Name.StartsWith("VVS") || module.Name.StartsWith("VVS Dynamique") || module.Name.StartsWith("RFT") || module.Name.StartsWith("Supermarket") || module.Name.StartsWith("HemiNeg") || module.Name.StartsWith("AVD")) {
            GameObject name = Instantiate(prefab_parameters_title, nameTransform);
            GameObject input = Instantiate(prefab_parameters_content, inputTransform);
            GameObject output = Instantiate(prefab_parameters_content, outputTransform);

            if (parameter_final != null) {
                name.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = InterfaceManager.GetModuleName(parameter_final.Name[LocalizationManager.CurrentLanguage]);
            }
            if (parameter_initial != null) {
                name.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = InterfaceManager.GetModuleName(parameter_initial.Name[LocalizationManager.CurrentLanguage]);
            }
            input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = string.Empty;
            output.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = "    ";
            output.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;

            if (parameter_initial != null) {
                input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = InterfaceManager.GetStringFromParameter(parameter_initial);
            }

            input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = ChangeString(input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text);


            if (parameter_initial != null && input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text != "-")
                input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = parameter_initial.Prefix + input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text + parameter_initial.Suffix;

            name.transform.GetChild(0).gameObject.GetComponent<Image>().color = color;
            input.transform.GetChild(0).gameObject.GetComponent<Image>().color = color;

            if (input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text == "-" || !parameter_initial.Visibility) {
                Destroy(name);
                Destroy(input);
                Destroy(output);
            }

            if (parameter_final != null && parameter_final.ParamType == AParameter.Type.RESULTPARAMETER) {
                GameObject outputResult = Instantiate(InterfaceManager.singleton.prefab_outputs, resultTransform);
                outputResult.transform.GetChild(0).GetComponent<Text>().text = InterfaceManager.GetModuleName(parameter_final.Name[LocalizationManager.CurrentLanguage]);
                outputResult.transform.GetChild(1).GetComponent<Text>().text = InterfaceManager.GetStringFromParameter(parameter_final);
                outputResult.transform.GetChild(1).GetComponent<Text>().text = parameter_final.Prefix + outputResult.transform.GetChild(1).GetComponent<Text>().text + parameter_final.Suffix;
                outputResult.GetComponent<Image>().color = color;

                if ((parameter_final != null && !parameter_final.Visibility) || (parameter_initial != null && !parameter_initial.Visibility)) {
                    Destroy(outputResult);
                }
            }
        }
        else {
            if (parameter_final != null && parameter_final.ParamType == AParameter.Type.RESULTPARAMETER) {
                GameObject outputResult = Instantiate(InterfaceManager.singleton.prefab_outputs, resultTransform);
                outputResult.transform.GetChild(0).GetComponent<Text>().text = InterfaceManager.GetModuleName(parameter_final.Name[LocalizationManager.CurrentLanguage]);
                outputResult.transform.GetChild(1).GetComponent<Text>().text = InterfaceManager.GetStringFromParameter(parameter_final);
                outputResult.transform.GetChild(1).GetComponent<Text>().text = parameter_final.Prefix + outputResult.transform.GetChild(1).GetComponent<Text>().text + parameter_final.Suffix;
                outputResult.GetComponent<Image>().color = color;

                if ((parameter_final != null && !parameter_final.Visibility) || (parameter_initial != null && !parameter_initial.Visibility)) {
                    Destroy(outputResult);
                }
            }
            else {
                GameObject name = Instantiate(prefab_parameters_title, nameTransform);
                GameObject input = Instantiate(prefab_parameters_content, inputTransform);
                GameObject output = Instantiate(prefab_parameters_content, outputTransform);

                input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = string.Empty;
                output.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = string.Empty;
                if (parameter_final != null) {
                    name.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = parameter_final.Name[LocalizationManager.CurrentLanguage];
                }
                if (parameter_initial != null) {
                    name.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = parameter_initial.Name[LocalizationManager.CurrentLanguage];
                }
                if (parameter_initial != null) {
                    input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = InterfaceManager.GetStringFromParameter(parameter_initial);
                }
                if (parameter_final != null) {
                    output.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = InterfaceManager.GetStringFromParameter(parameter_final);
                }

                input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = ChangeString(input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text);
                output.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = ChangeString(output.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text);

                if (parameter_initial != null && input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text != "-")
                    input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = parameter_initial.Prefix + input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text + parameter_initial.Suffix;

                if (parameter_final != null && output.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text != "-")
                    output.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = parameter_final.Prefix + output.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text + parameter_final.Suffix;

                name.transform.GetChild(0).gameObject.GetComponent<Image>().color = color;
                input.transform.GetChild(0).gameObject.GetComponent<Image>().color = color;
                output.transform.GetChild(0).gameObject.GetComponent<Image>().color = color;

                if (output.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text == "-") {
                    output.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text = input.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>().text;
                }

                // Check if is visible
                if ((parameter_final != null && !parameter_final.Visibility) || (parameter_initial != null && !parameter_initial.Visibility)) {
                    Destroy(name);
                    Destroy(input);
                    Destroy(output);
                }
            }
        }
    }

    public void OnSessionChange(GameObject item, Session session, AModule moduleAssigned)
    {
        Debug.Log("Others panel");
        ColorBlock block = item.GetComponent<Toggle>().colors;
        Color initialColor = block.normalColor;
        Color pressedColor = block.pressedColor;

        if (GPManager.CurrentSessionGO == item) {
            GPManager.CurrentSessionGO = null;
            GPManager.CurrentSession = null;
            return;
        }

        if (GPManager.CurrentSessionGO != null) {
            GPManager.CurrentSessionGO.GetComponent<Image>().color = initialColor;
        }
        GPManager.CurrentSessionGO = item;
        GPManager.CurrentSessionGO.GetComponent<Image>().color = pressedColor;

        InterfaceManager.singleton.content_text.text = session.Comment != null ? session.Comment.Clone() as string : string.Empty;

        GameObject panel1 = InterfaceManager.singleton.content_settings_1;
        GameObject panel2 = InterfaceManager.singleton.content_settings_2;
        GameObject panel3 = InterfaceManager.singleton.content_settings_3;

        Dictionary<string, KeyValuePair<object, object>> parametersSortable = new Dictionary<string, KeyValuePair<object, object>>();
        foreach (KeyValuePair<string, AParameter> parameter in session.InputValues.SessionParametersManager.ParameterManager.Parameters) {
            parametersSortable[parameter.Key] = new KeyValuePair<object, object>(parameter.Value.Content, null);
        }
        foreach (KeyValuePair<string, AParameter> parameter in session.OutputValues.SessionParametersManager.ParameterManager.Parameters) {
            if (parametersSortable.ContainsKey(parameter.Key)) {
                parametersSortable[parameter.Key] = new KeyValuePair<object, object>(parametersSortable[parameter.Key].Key, parameter.Value.Content);
            }
            else {
                parametersSortable[parameter.Key] = new KeyValuePair<object, object>(null, parameter.Value.Content);
            }
        }

        List<string> toDeleteKeys = parametersSortable.Keys.ToList<string>();
        foreach (string pair in toDeleteKeys) {
            if (parametersSortable[pair].Key == null) {
                if (parametersSortable[pair].Value == null) {
                    parametersSortable.Remove(pair);
                }
            }
        }

        List<string> parameterKeys = parametersSortable.Keys.ToList<string>();

        for (int index = panel1.transform.childCount - 1; index >= 0; index--) {
            Destroy(panel1.transform.GetChild(index).gameObject);
        }
        for (int index = panel2.transform.childCount - 1; index >= 0; index--) {
            Destroy(panel2.transform.GetChild(index).gameObject);
        }
        for (int index = panel3.transform.childCount - 1; index >= 0; index--) {
            Destroy(panel3.transform.GetChild(index).gameObject);
        }
        for (int index = InterfaceManager.singleton.content_outputs.transform.childCount - 1; index >= 0; index--) {
            Destroy(InterfaceManager.singleton.content_outputs.transform.GetChild(index).gameObject);
        }

        List<ParameterElement> parameterElements = new List<ParameterElement>();

        for (int i = 0; i < parameterKeys.Count; i++) {
            AParameter parameterInitial = null;
            AParameter parameterFinal = null;

            if (session.OutputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(parameterKeys[i].Clone() as string)) {
                parameterFinal = session.OutputValues.SessionParametersManager.ParameterManager.Parameters[parameterKeys[i].Clone() as string];
            }
            if (session.InputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(parameterKeys[i].Clone() as string)) {
                parameterInitial = session.InputValues.SessionParametersManager.ParameterManager.Parameters[parameterKeys[i].Clone() as string];
            }
            Color col = Color.white * (i % 2 == 0 ? 0.95f : 0.9f);
            col.a = 1;
            ParameterElement e = new ParameterElement();
            e.initial = parameterInitial;
            e.final = parameterFinal;
            if (parameterFinal != null) {
                if (!parameterFinal.Name.ContainsKey(LocalizationManager.CurrentLanguage)) {
                    Debug.LogError("Can't find Key : " + LocalizationManager.CurrentLanguage + " for " + parameterFinal.Id);
                }
                e.name = parameterFinal.Name[LocalizationManager.CurrentLanguage];
            }
            if (parameterInitial != null) {
                if (!parameterInitial.Name.ContainsKey(LocalizationManager.CurrentLanguage)) {
                    Debug.LogError("Can't find Key : " + LocalizationManager.CurrentLanguage + " for " + parameterInitial.Id);
                }
                e.name = parameterInitial.Name[LocalizationManager.CurrentLanguage];
            }
            parameterElements.Add(e);
        }
        if (!moduleAssigned.Name.StartsWith("AVD")) // We don't sort AVD
            parameterElements.Sort((x, y) => x.name.CompareTo(y.name));

        int j = 0;
        int k = 0;
        foreach (ParameterElement e in parameterElements) {
            Color col;
            if (e.final != null && e.final.ParamType == AParameter.Type.RESULTPARAMETER) {
                k++;
                col = Color.white * (k % 2 == 0 ? 0.95f : 0.9f);
            }
            else {
                j++;
                col = Color.white * (j % 2 == 0 ? 0.95f : 0.9f);
            }
            col.a = 1;
            CreateParameter(moduleAssigned, e.initial, e.final, panel1.transform, panel2.transform, panel3.transform, InterfaceManager.singleton.content_outputs.transform, col);
        }

        GPManager.CurrentSession = session;

        Level3Container.SetActive(true);

        if (moduleAssigned.Name.StartsWith("Rotation")) {
            Debug.Log("Show additional parameters for RotationVR");
            RotationVRAdditionalParameters(session, moduleAssigned, k);
        }
    }

    private void RotationVRAdditionalParameters(Session session, AModule moduleAssigned, int index_result)
    {
        List<float> speedVector = new List<float>();
        List<float> towerCountVector = new List<float>();
        List<string> towerRotationDirVector = new List<string>();
        List<float> towerMaxAccelVector = new List<float>();
        List<float> towerFixDurationVector = new List<float>();
        List<float> towerVectDurationVector = new List<float>();
        List<float> towerLowSpeedVector = new List<float>();
        List<float> towerNysFrequencyVector = new List<float>();
        List<float> rightPostNysDurVector = new List<float>();
        List<float> leftPostNysDurVector = new List<float>();
        List<float> leftPostNysDurBooleen = new List<float>();
        List<float> rightPostNysDurBooleen = new List<float>();
        List<float> tourFinished = new List<float>();


        bool isERI = moduleAssigned.Name.Contains("ERI");

        if (isERI) {
            AParameter parameter = session.OutputValues.SessionParametersManager.ParameterManager.Parameters.Values.ToList<AParameter>().Find(x => x.Name["French"] == "content");

            if (parameter != null) {
                string content = Interface.InterfaceManager.GetStringFromParameter(parameter);
                Debug.Log("ERI Content : " + content);
                content = content.Replace(" ", string.Empty).Replace("\\n", "\n");
                string[] linesEntry = content.Split(new char[] { '|' });

                rightPostNysDurVector.Add(float.Parse(linesEntry[0]));
                leftPostNysDurVector.Add(float.Parse(linesEntry[1]));
                rightPostNysDurBooleen.Add(float.Parse(linesEntry[2]));
                leftPostNysDurBooleen.Add(float.Parse(linesEntry[3]));

                List<AParameter> newParams = new List<AParameter>();
                newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Nystagmus per rotation horaire" }, { "English", "Nystagmus per rotation clockwise" } }, rightPostNysDurVector[0], true, AParameter.Type.RESULTPARAMETER));
                newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Nystagmus post rotation horaire" }, { "English", "Nystagmus post rotation clockwise" } }, leftPostNysDurVector[0], true, AParameter.Type.RESULTPARAMETER));
                newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Nystagmus per rotation anti-horaire" }, { "English", "Nystagmus per rotation counterclockwise" } }, rightPostNysDurBooleen[0], true, AParameter.Type.RESULTPARAMETER));
                newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Nystagmus post rotation anti-horaire" }, { "English", "Nystagmus post rotation counterclockwise" } }, leftPostNysDurBooleen[0], true, AParameter.Type.RESULTPARAMETER));

                foreach (AParameter pm in newParams) {
                    index_result++;
                    Color col = Color.white * (index_result % 2 == 0 ? 0.95f : 0.9f);
                    CreateParameter(moduleAssigned, null, pm, null, null, null, InterfaceManager.singleton.content_outputs.transform, col);
                }
            }
        }
        else {
            AParameter parameter = session.OutputValues.SessionParametersManager.ParameterManager.Parameters.Values.ToList<AParameter>().Find(x => x.Name["French"] == "content");

            if (parameter != null) {
                string content = Interface.InterfaceManager.GetStringFromParameter(parameter);
                content = content.Replace(" ", string.Empty).Replace("\\n", "\n");
                Debug.Log("Content : " + content);

                string firstLine = content.Substring(0, content.IndexOf('\n'));
                string[] linesEntry = firstLine.Split(new char[] { '|' });
                content = content.Substring(content.IndexOf('\n'));
                if (content.StartsWith("\n")) {
                    content.Substring(1);
                }
                List<List<string>> lignesDeParametre = new List<List<string>>();

                string[] lignes = content.Split(new char[] { '\n' });
                foreach (string ligne in lignes) {
                    List<string> elements = new List<string>();
                    string[] splittedLine = ligne.Split(new char[] { '|' });
                    foreach (string element in splittedLine) {
                        elements.Add(element);
                    }
                    lignesDeParametre.Add(elements);
                }

                bool isTIV = linesEntry[0] == "F";
                bool showFix = linesEntry[1] == "0";

                int x = 0;
                foreach (List<string> values in lignesDeParametre) {
                    if (string.Join("|", values.ToArray()) != string.Empty) {
                        towerCountVector.Add(float.Parse(values[0]));
                        towerRotationDirVector.Add(values[1]);
                        if (isTIV) {
                            towerFixDurationVector.Add(float.Parse(values[2]));
                        }
                        else {
                            towerVectDurationVector.Add(float.Parse(values[2]));
                        }
                        speedVector.Add(float.Parse(values[3]));
                        towerLowSpeedVector.Add(float.Parse(values[4]));
                        towerNysFrequencyVector.Add(float.Parse(values[5]));
                        towerMaxAccelVector.Add(float.Parse(values[6]));
                        x++;
                    }
                }
                tourFinished.Add(x);

                List<AParameter> newParams = new List<AParameter>();
                for (int i = 0; i < tourFinished[0]; i++) {
                    int j = i;
                    newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Vitesse moyenne " + (j + 1) }, { "English", "Average speed " + (j + 1) } }, speedVector[j], true, AParameter.Type.RESULTPARAMETER, " m/s"));
                    newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Nombre de tours " + (j + 1) }, { "English", "Rotation number " + (j + 1) } }, towerCountVector[j], true, AParameter.Type.RESULTPARAMETER));
                    newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Sens de rotation " + (j + 1) }, { "English", "Rotation direction " + (j + 1) } }, towerRotationDirVector[j], true, AParameter.Type.RESULTPARAMETER));
                    newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Accélération maximum " + (j + 1) }, { "English", "Maximum acceleration " + (j + 1) } }, towerMaxAccelVector[j], true, AParameter.Type.RESULTPARAMETER, " m/s²"));
                    if (towerFixDurationVector.Count > j) {
                        newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Temps de fixation " + (j + 1) }, { "English", "Fixation duration " + (j + 1) } }, towerFixDurationVector[j], true, AParameter.Type.RESULTPARAMETER, " s"));
                    }
                    if (towerVectDurationVector.Count > j) {
                        newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Temps de vection " + (j + 1) }, { "English", "Vection duration " + (j + 1) } }, towerVectDurationVector[j], true, AParameter.Type.RESULTPARAMETER, " s"));
                    }
                    newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Vitesse de phase lente " + (j + 1) }, { "English", "Low-phase speed " + (j + 1) } }, towerLowSpeedVector[j], true, AParameter.Type.RESULTPARAMETER, " m/s"));
                    newParams.Add(new AParameter(new Dictionary<string, string>() { { "French", "Fréquence nystagmus " + (j + 1) }, { "English", "Nystagmus frequency " + (j + 1) } }, towerNysFrequencyVector[j], true, AParameter.Type.RESULTPARAMETER, " Hz"));
                }

                foreach (AParameter pm in newParams) {
                    index_result++;
                    Color col = Color.white * (index_result % 2 == 0 ? 0.95f : 0.9f);
                    CreateParameter(moduleAssigned, null, pm, null, null, null, InterfaceManager.singleton.content_outputs.transform, col);
                }


            }
        }
    }

    private string ChangeString(string text)
    {
        if (text == string.Empty)
            return "-";

        if (LocalizationManager.CurrentLanguage == "French") {
            if (text == "true" || text == "True")
                return "Oui";
            else if (text == "false" || text == "False")
                return "Non";
            else if (text == "none" || text == "None")
                return "Aucun";
        }
        else {
            if (text == "true" || text == "True")
                return "Yes";
            else if (text == "false" || text == "False")
                return "No";
        }

        try {
            float valueTest = float.Parse(text);

            if ((valueTest - Mathf.Floor(valueTest)) == 0) {
                return valueTest.ToString();
            }
            else {
                string number = valueTest.ToString("0.0");
                if (number == "0.0")
                    return "0";

                return number;
            }
        }
        catch (Exception) {

        }

        return text;
    }

    public void RefreshSessionsLists(GameObject sessionContent = null)
    {
        _forceRefreshSessionList = false;
        _threadForceRefreshSessionList = false;

        GameObject content = sessionContent;

        for (int index = content.transform.childCount - 1; index >= 0; index--) {
            Destroy(content.transform.GetChild(index).gameObject);
        }

        Session selectedSession = GPManager.CurrentSession;

        GPManager.CurrentSession = null;
        GPManager.CurrentSessionGO = null;

        GPManager.SessionManager.Sessions.Sort((x, y) => DateTime.Compare(y.BeginDate.Value, x.BeginDate.Value));


        for (int i = 0; i < GPManager.SessionManager.Sessions.Count; i++) {
            if (GPManager.ModuleIDsFilter.Contains(GPManager.SessionManager.Sessions[i].SelectedModuleID) || GPManager.ModuleIDsFilter.Count == 0) {
                if (GPManager.CurrentPatient != null && GPManager.SessionManager.Sessions[i].PatientID == GPManager.CurrentPatient.Id) {
                    GameObject item = Instantiate(Resources.Load("Prefabs/SessionPrefab"), content.transform) as GameObject;

                    if (item != null) {
                        Session session = GPManager.SessionManager.Sessions[i];

                        DateTime sessionDate = session.BeginDate ?? new DateTime(0L);

                        AModule moduleAssigned = (!(session.SelectedModuleID == null) && !(session.SelectedModuleID == string.Empty)) ? GPManager.ModuleManager.Modules.Find(x => x.Id == session.SelectedModuleID) : null;

                        item.name = session.Id != null ? session.Id.Clone() as string : item.name;
                        item.transform.Find("ModuleInfos/ModuleName").gameObject.GetComponent<TextMeshProUGUI>().text = moduleAssigned != null && moduleAssigned.Name != null ? moduleAssigned.Name.Clone() as string : string.Empty;
                        item.transform.Find("ModuleInfos/Date").gameObject.GetComponent<TextMeshProUGUI>().text = sessionDate.Ticks > 0 ? InterfaceManager.DateToString(sessionDate) : string.Empty;
                        item.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().sprite = InterfaceManager.singleton.GetSpriteFromModule(moduleAssigned);
                        item.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color = Color.white;

                        if (selectedSession == session) {
                            item.GetComponent<Toggle>().isOn = true;
                            GPManager.CurrentSession = session;
                            GPManager.CurrentSessionGO = item;
                        }
                        item.GetComponent<Toggle>().group = item.transform.parent.gameObject.GetComponent<ToggleGroup>();

                        string moduleName = item.transform.Find("ModuleInfos/ModuleName").gameObject.GetComponent<TextMeshProUGUI>().text;
                        string[] names = moduleName.Split(new char[] { ';' });
                        int languageIndex = 0;
                        if (LocalizationManager.CurrentLanguage == "English")
                            languageIndex = 1;
                        if (names.Length == 5) {
                            moduleName = names[3 + languageIndex];
                        }
                        else if (names.Length == 2) {
                            moduleName = names[languageIndex];
                        }
                        else {
                            moduleName = names[0];
                        }

                        string isDirector = string.Empty;

                        foreach (AParameter param in session.InputValues.SessionParametersManager.ParameterManager.Parameters.Values) {
                            if (param.IsDirector) {
                                isDirector = Interface.InterfaceManager.GetStringFromParameter(param);
                            }
                        }
                        foreach (AParameter param in session.InputValues.SessionParametersManager.ParameterManager.Parameters.Values) {
                            if (param.IsDirector) {
                                isDirector = Interface.InterfaceManager.GetStringFromParameter(param);
                            }
                        }

                        item.transform.Find("ModuleInfos/ModuleName").gameObject.GetComponent<TextMeshProUGUI>().text = (moduleName + (isDirector == string.Empty ? string.Empty : " (" + isDirector + ")")).Replace("\r", string.Empty);

                        SessionDebug sDebug = item.GetComponent<SessionDebug>();
                        if (sDebug != null) {
                            sDebug.item = item;
                            sDebug.session = session;
                            sDebug.module = moduleAssigned;
                        }

                        Destroy(item.GetComponent<MouseEventsAction>());
                    }
                }
            }

        }
    }

    public void CompleteSessionsLists(GameObject sessionContent = null)
    {
        _forceRefreshSessionList = false;
        _threadForceRefreshSessionList = false;

        GameObject content = sessionContent;

        List<string> currentItemSessions = new List<string>();
        for (int index = content.transform.childCount - 1; index >= 0; index--) {
            currentItemSessions.Add(content.transform.GetChild(index).gameObject.name);
        }

        Session selectedSession = GPManager.CurrentSession;

        GPManager.SessionManager.Sessions.Sort((x, y) => DateTime.Compare(y.BeginDate.Value, x.BeginDate.Value));


        for (int i = 0; i < GPManager.SessionManager.Sessions.Count; i++) {
            if (GPManager.ModuleIDsFilter.Contains(GPManager.SessionManager.Sessions[i].SelectedModuleID) || GPManager.ModuleIDsFilter.Count == 0) {
                if (GPManager.CurrentPatient != null && GPManager.SessionManager.Sessions[i].PatientID == GPManager.CurrentPatient.Id && currentItemSessions.Contains(GPManager.SessionManager.Sessions[i].Id) == false) {
                    GameObject item = Instantiate(Resources.Load("Prefabs/SessionPrefab"), content.transform) as GameObject;

                    if (item != null) {
                        Session session = GPManager.SessionManager.Sessions[i];

                        DateTime sessionDate = session.BeginDate ?? new DateTime(0L);

                        AModule moduleAssigned = (!(session.SelectedModuleID == null) && !(session.SelectedModuleID == string.Empty)) ? GPManager.ModuleManager.Modules.Find(x => x.Id == session.SelectedModuleID) : null;

                        item.name = session.Id != null ? session.Id.Clone() as string : item.name;
                        item.transform.Find("ModuleInfos/ModuleName").gameObject.GetComponent<TextMeshProUGUI>().text = moduleAssigned != null && moduleAssigned.Name != null ? moduleAssigned.Name.Clone() as string : string.Empty;
                        item.transform.Find("ModuleInfos/Date").gameObject.GetComponent<TextMeshProUGUI>().text = sessionDate.Ticks > 0 ? InterfaceManager.DateToString(sessionDate) : string.Empty;
                        item.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().sprite = InterfaceManager.singleton.GetSpriteFromModule(moduleAssigned);
                        item.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color = Color.white;

                        item.GetComponent<Toggle>().group = item.transform.parent.gameObject.GetComponent<ToggleGroup>();

                        string moduleName = item.transform.Find("ModuleInfos/ModuleName").gameObject.GetComponent<TextMeshProUGUI>().text;
                        string[] names = moduleName.Split(new char[] { ';' });
                        int languageIndex = 0;
                        if (LocalizationManager.CurrentLanguage == "English")
                            languageIndex = 1;
                        if (names.Length == 5) {
                            moduleName = names[3 + languageIndex];
                        }
                        else if (names.Length == 2) {
                            moduleName = names[languageIndex];
                        }
                        else {
                            moduleName = names[0];
                        }

                        string isDirector = string.Empty;

                        foreach (AParameter param in session.InputValues.SessionParametersManager.ParameterManager.Parameters.Values) {
                            if (param.IsDirector) {
                                isDirector = Interface.InterfaceManager.GetStringFromParameter(param);
                            }
                        }
                        foreach (AParameter param in session.InputValues.SessionParametersManager.ParameterManager.Parameters.Values) {
                            if (param.IsDirector) {
                                isDirector = Interface.InterfaceManager.GetStringFromParameter(param);
                            }
                        }

                        item.transform.Find("ModuleInfos/ModuleName").gameObject.GetComponent<TextMeshProUGUI>().text = (moduleName + (isDirector == string.Empty ? string.Empty : " (" + isDirector + ")")).Replace("\r", string.Empty);

                        SessionDebug sDebug = item.GetComponent<SessionDebug>();
                        if (sDebug != null) {
                            sDebug.item = item;
                            sDebug.session = session;
                            sDebug.module = moduleAssigned;
                        }

                        Destroy(item.GetComponent<MouseEventsAction>());


                        if (selectedSession == session) {
                            item.GetComponent<Toggle>().isOn = true;
                            GPManager.CurrentSession = session;
                            GPManager.CurrentSessionGO = item;
                        }
                    }
                }
            }

        }

        for (int i = 0; i < GPManager.SessionManager.Sessions.Count; i++) {
            Transform t = content.transform.Find(GPManager.SessionManager.Sessions[i].Id);
            if (t) t.SetSiblingIndex(i);
        }
    }

    public void SaveNewCommentary()
    {
        Debug.Log(GPManager.CurrentSession);
        if (GPManager.CurrentSession != null) {
            GameObject textComment = InterfaceManager.singleton.content_text.gameObject;
            GPManager.CurrentSession.Comment = (textComment.GetComponent<TMP_InputField>().text != null ? textComment.GetComponent<TMP_InputField>().text.Clone() as string : string.Empty);

            CommunicationManager.ExportClass(GPDataFolderPath + "/Sessions/" + GPManager.CurrentSession.Id + ".json", GPManager.CurrentSession);
        }
    }

    public void ResetCommentary()
    {
        Debug.Log(GPManager.CurrentSession);
        if (GPManager.CurrentSession != null) {
            GameObject textComment = SessionInformationsPanel.transform.Find("CommentaryTextArea").gameObject;
            textComment.GetComponent<TMP_InputField>().text = GPManager.CurrentSession.Comment != null ? GPManager.CurrentSession.Comment.Clone() as string : string.Empty;
        }
    }
    #endregion

    public void OpenReportManager()
    {
        GameObject chartPanel = (GameObject)Instantiate(Resources.Load("Prefabs/ChartPanelSalon"), GameObject.Find("Canvas").transform);
        chartPanel.name = "ChartPanel";
    }

    private void _ImportGPV1DataBrowsing(TMP_InputField inputField)
    {
        ExtensionFilter[] extensions = new[] {
            new ExtensionFilter("Data base", "mdb"),
            new ExtensionFilter("Text Files", "txt", "csv"),
            new ExtensionFilter("All Files", "*" ),
        };

        var paths = StandaloneFileBrowser.OpenFilePanel("Importer un fichier..", "", extensions, false);
        if (paths.Length > 0) {
            inputField.text = paths[0];
        }
    }
    public void ImportGPDataBrowsing(TMP_InputField inputField)
    {
        int chosenGP = Interface.InterfaceManager.singleton.dropdown_GPversion.GetComponent<TMP_Dropdown>().value;
        switch (chosenGP) {
            case 0:
                _ImportGPV1DataBrowsing(inputField);
                break;
            default:
                break;
        }
    }

    private List<Dictionary<string, string>> _ParseCSVFile(string filePath, bool verbose = false)
    {
        List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();

        if (File.Exists(filePath)) {

            StreamReader reader = new StreamReader(filePath, Encoding.GetEncoding(1252));
            System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
            string line = string.Empty;

            while ((line = reader.ReadLine()) != null) {
                lines.Add(line);
            }

            reader.Close();

            List<List<string>> linesSplitted = new List<List<string>>();

            foreach (string l in lines) {
                if (l == string.Empty) continue;
                List<string> splittedLine = l.EndsWith(";") ? (l + " ").Split(new char[] { ';' }).ToList() : l.Split(new char[] { ';' }).ToList();
                linesSplitted.Add(splittedLine);

                if (verbose) Debug.Log("Add Line : " + l + " " + splittedLine.Count + " elements");
            }

            for (int i = 1; i < linesSplitted.Count; i++) {
                Dictionary<string, string> dico = new Dictionary<string, string>();
                for (int j = 0; j < linesSplitted[i].Count; j++) {
                    dico[linesSplitted[0][j]] = linesSplitted[i][j];
                    if (verbose) Debug.Log("New entry : " + linesSplitted[0][j] + " -> " + linesSplitted[i][j]);
                }
                result.Add(dico);
            }
        }



        return result;
    }

    private IEnumerator _ImportGPV1DataProcessing()
    {
        bool verbose = false;

        string mdbFilePath = Interface.InterfaceManager.singleton.inputfield_patients.GetComponent<TMP_InputField>().text;
        string mdbExtractorPath = "Extractor/MdbToTxt.exe";

        List<Dictionary<string, string>> patientCSVData = null;
        List<Dictionary<string, string>> pathologyCSVData = null;
        List<Dictionary<string, string>> doctorCSVData = null;
        List<Dictionary<string, string>> specialtyCSVData = null;

        if (verbose) Debug.Log("Import " + mdbFilePath);

        if (File.Exists(mdbFilePath) && File.Exists(mdbExtractorPath)) {
            if (verbose) Debug.Log("Start importing...");
            StreamWriter writer = new StreamWriter("Extractor/input.txt", false, Encoding.GetEncoding(1252));
            writer.WriteLine(mdbFilePath);
            writer.Close();

            System.Diagnostics.Process.Start(mdbExtractorPath);

            System.DateTime start = DateTime.Now;
            while (!File.Exists("Extractor/output.txt") && (DateTime.Now - start).TotalSeconds < 120)
                yield return new WaitForSecondsRealtime(.2f);

            if (File.Exists("Extractor/output.txt")) {
                if (verbose) Debug.Log("output.txt...");
                StreamReader reader = new StreamReader("Extractor/output.txt", Encoding.GetEncoding(1252));
                patientCSVData = _ParseCSVFile(reader.ReadLine(), false);
                pathologyCSVData = _ParseCSVFile(reader.ReadLine(), false);
                doctorCSVData = _ParseCSVFile(reader.ReadLine(), false);
                specialtyCSVData = _ParseCSVFile(reader.ReadLine(), false);
                reader.Close();

                reader = new StreamReader("Extractor/output.txt", Encoding.GetEncoding(1252));
                string line = string.Empty;
                while ((line = reader.ReadLine()) != null) {
                    if (verbose) Debug.Log("Remove " + line);
                    if (File.Exists(line))
                        File.Delete(line);
                }

                reader.Close();
            }
            File.Delete("Extractor/output.txt");
            // No output from the extractor (it timed out, or found no database): nothing to import.
            if (patientCSVData == null)
                yield break;

            if (verbose) Debug.Log("Pathologies : ");
            foreach (Dictionary<string, string> dic in pathologyCSVData) {
                foreach (KeyValuePair<string, string> pair in dic) {
                    if (verbose) Debug.Log(pair.Key + " " + pair.Value);
                }
            }
            if (verbose) Debug.Log("Debuged");

            foreach (Dictionary<string, string> pathologyData in pathologyCSVData) {
                if (verbose) Debug.Log("Pathology " + pathologyData["PathologieID"] + " : " + pathologyData["Pathologie"]);
                APathologie pathology = this.GPManager.pathologies.Find(x => x.value == pathologyData["Pathologie"]);
                if (pathology == null && pathologyData["Pathologie"] != string.Empty && pathologyData["Pathologie"] != " ") {
                    if (verbose) Debug.Log("Add new Pathology : " + pathologyData["Pathologie"]);
                    pathology = new APathologie(pathologyData["Pathologie"]);
                    this.GPManager.pathologies.Add(pathology);
                }
            }

            if (verbose) Debug.Log("Specialities : ");
            foreach (Dictionary<string, string> specialtyData in specialtyCSVData) {
                if (verbose) Debug.Log("Speciality " + specialtyData["N°"] + " : " + specialtyData["MedicSpec"]);
                ASpeciality speciality = this.GPManager.specialities.Find(x => x.value == specialtyData["MedicSpec"]);
                if (speciality == null && specialtyData["MedicSpec"] != string.Empty && specialtyData["MedicSpec"] != " ") {
                    if (verbose) Debug.Log("Add new Speciality : " + specialtyData["MedicSpec"]);
                    speciality = new ASpeciality(specialtyData["MedicSpec"]);
                    this.GPManager.specialities.Add(speciality);
                }
            }

            if (verbose) Debug.Log("Doctors : ");
            foreach (Dictionary<string, string> doctorData in doctorCSVData) {
                Doctor newDoctor = createDoctorFromDictionnary(doctorData);
                if (verbose) Debug.Log("Read Patient : " + newDoctor.UserInformations.LastName + " " + newDoctor.UserInformations.FirstName);
                Doctor knownDoctor = this.GPManager.DoctorManager.Doctors.Find(x => x.UserInformations.FirstName == newDoctor.UserInformations.FirstName && x.UserInformations.LastName == newDoctor.UserInformations.LastName);
                _ImportedDoctors[doctorData["MedecinID"]] = knownDoctor ?? newDoctor;
                if (knownDoctor == null) {
                    if (verbose) Debug.Log("Add new Doctor : " + newDoctor.UserInformations.LastName + " " + newDoctor.UserInformations.FirstName);
                    this.GPManager.DoctorManager.Doctors.Add(newDoctor);
                    CommunicationManager.ExportClass(GPDataFolderPath + "/Doctors/" + newDoctor.UserInformations.FirstName + "." + newDoctor.UserInformations.LastName + ";" + newDoctor.Id + ".json", newDoctor);
                }
            }

            _RefreshDoctorsDropdowns();

            if (verbose) Debug.Log("Patients : ");
            foreach (Dictionary<string, string> patientData in patientCSVData) {
                Patient newPatient = createPatientFromDictionnary(patientData);
                if (verbose) Debug.Log("Read Patient : " + newPatient.UserInformations.LastName + " " + newPatient.UserInformations.FirstName);
                if (this.GPManager.PatientManager.Patients.Find(x => x.UserInformations.FirstName == newPatient.UserInformations.FirstName && x.UserInformations.LastName == newPatient.UserInformations.LastName && x.BirthDate == newPatient.BirthDate) == null) {
                    if (verbose) Debug.Log("Add new Patient : " + newPatient.UserInformations.LastName + " " + newPatient.UserInformations.FirstName);
                    this.GPManager.CurrentPractionner.AllPatients.Add(newPatient.Id.Clone() as string);
                    this.GPManager.PatientManager.Patients.Add(newPatient);
                    CommunicationManager.ExportClass(GPDataFolderPath + "/Patients/" + newPatient.UserInformations.FirstName + "." + newPatient.UserInformations.LastName + ";" + newPatient.Id + ".json", newPatient);
                    CommunicationManager.ExportClass(GPDataFolderPath + "/Practionners/" + this.GPManager.CurrentPractionner.UserInformations.FirstName + "." + this.GPManager.CurrentPractionner.UserInformations.LastName + ";" + this.GPManager.CurrentPractionner.Id + ".json", this.GPManager.CurrentPractionner);
                }

            }

            _RefreshPatientsDropdowns();
        }


        yield return null;
    }

    private Doctor createDoctorFromDictionnary(Dictionary<string, string> doctorData)
    {
        int zipCode = -1;

        ASpeciality specialty = this.GPManager.specialities.Find(x => x.value == doctorData["Specialite"]);
        if (specialty == null) {
            specialty = new ASpeciality(doctorData["Specialite"]);
            this.GPManager.specialities.Add(specialty);
        }

        try {
            zipCode = int.Parse(doctorData["CodePostal"]);
        }
        catch (Exception) {
            zipCode = -1;
        }

        Doctor newDoctor = new Doctor(new UserInformations(doctorData["Nom"], doctorData["Prenom"], doctorData["Adresse"], doctorData["Ville"], zipCode, doctorData["Mail"], doctorData["Telephone"]),
                                    specialty.Id,
                                    doctorData["Adeli"],
                                    null);
        return newDoctor;
    }

    private Patient createPatientFromDictionnary(Dictionary<string, string> patientData)
    {
        int zipCode = -1;
        try {
            zipCode = int.Parse(patientData["CodePostal"]);
        }
        catch (Exception) {
            zipCode = -1;
        }
        DateTime? birthDate = null;
        try {
            birthDate = DateTime.Parse(patientData["DateNaissance"]);
        }
        catch (Exception) {
            birthDate = null;
        }
        DateTime? prescriptionDate = null;
        try {
            prescriptionDate = DateTime.Parse(patientData["DatePrescription"]);
        }
        catch (Exception) {
            prescriptionDate = null;
        }
        APathologie patho = this.GPManager.pathologies.Find(x => x.value == patientData["Pathologie"]);
        if (patho == null) {
            patho = new APathologie(patientData["Pathologie"]);
            this.GPManager.pathologies.Add(patho);
        }
        Doctor doctor;
        _ImportedDoctors.TryGetValue(patientData["MedecinPrescripteur"], out doctor);

        Gender gender = (patientData["Sexe"] == "Homme") ? Gender.MAN : ((patientData["Sexe"] == "Femme") ? Gender.WOMAN : Gender.UNKNOWN);

        Patient newPatient = new Patient(new UserInformations(patientData["Nom"], patientData["Prenom"], patientData["Adresse"], patientData["Ville"], zipCode, patientData["Email"], patientData["Telephone"]),
                                    birthDate,
                                    doctor == null ? string.Empty : doctor.Id,
                                    null,
                                    patho.value,
                                    gender,
                                    prescriptionDate,
                                    this.GPManager.CurrentPractionner.Id,
                                    patientData["NumSecuSociale"]);
        return newPatient;
    }

    public void ImportGPDataProcessing()
    {
        int chosenGP = Interface.InterfaceManager.singleton.dropdown_GPversion.GetComponent<TMP_Dropdown>().value;
        switch (chosenGP) {
            case 0:
                StartCoroutine(_ImportGPV1DataProcessing());
                break;
            default:
                break;
        }
    }

    private void Awake()
    {
        if (File.Exists("GPData.path")) {
            StreamReader s = new StreamReader("GPData.path");
            GPDataFolderPath = s.ReadLine();
            s.Close();
        }
        if (!Directory.Exists(GPDataFolderPath)) {
            GPDataFolderPath = string.Empty;
        }
        if (GPDataFolderPath == string.Empty) {
            GPDataFolderPath = "C:/Users/" + Environment.UserName + "/AppData/LocalLow/Solvira/GPData";
        }
        if (!Directory.Exists(GPDataFolderPath))
            Directory.CreateDirectory(GPDataFolderPath);

        OverwriteJSONModuleConfiguration();
        OverwriteJSONPackageConfiguration();
        OverwriteJSONTemplateConfiguration();

        OverwriteJSONSettings();

        if (!Directory.Exists(GPDataFolderPath + "/Sessions"))
            Directory.CreateDirectory(GPDataFolderPath + "/Sessions");
    }

    // Start is called before the first frame update
    private void Start()
    {
        GPManager = GPManager.CreateInstance();
        GPManager.GlobalSettings = new GPManagerSettings();

        _ListingNeedUpdate = false;
        _PackageImages = new ImageManager();
        _ModuleImages = new ImageManager();
        _FilterModuleImages = new ImageManager();

        _NeedConfirmation = false;
        _EditMode = false;
        _EditModeDoctor = false;

        _Timer = new Stopwatch();
        _OldScreenSize = new Vector2(Screen.width, Screen.height);
        _BlockModulesList = false;

        _OldMousePosition = Input.mousePosition;

        this._GetStringFromModuleFamily = new Dictionary<AModule.ModuleFamily, string>() {
            { AModule.ModuleFamily.NONE, "Aucun" },
            { AModule.ModuleFamily.NEURO, "Neuro" },
            { AModule.ModuleFamily.BALANCE, "Balance" },
            { AModule.ModuleFamily.NEURO_BALANCE, "Neuro_Balance" },
            { AModule.ModuleFamily.FUNCTIONAL, "Functional" },
            { AModule.ModuleFamily.NEURO_FUNCTIONAL, "Neuro_Functional" },
            { AModule.ModuleFamily.BALANCE_FUNCTIONAL, "Balance_Functional" },
            { AModule.ModuleFamily.NEURO_BALANCE_FUNCTIONAL, "Neuro_Balance_Functional" },
            { AModule.ModuleFamily.MOTIONSICKNESS, "Neuro_MotionSickness" },
        };
        this._GetStringFromModuleUsage = new Dictionary<AModule.ModuleUsage, string>() {
            { AModule.ModuleUsage.NONE, "Aucun" },
            { AModule.ModuleUsage.REEDUCATION, "Ré-éducation" },
            { AModule.ModuleUsage.RESULTS, "Bilan" },
            { AModule.ModuleUsage.BOTH, "Bilan et ré-éducation" },
        };

        if (!Directory.Exists("C:/Users/" + Environment.UserName + "/AppData/LocalLow/Solvira/GPData"))
            Directory.CreateDirectory("C:/Users/" + Environment.UserName + "/AppData/LocalLow/Solvira/GPData");

        this._LoadConfiguration("Practionners");
        this._LoadSettings();

        Thread otherConfigurationThread = null;
        otherConfigurationThread = new Thread(new ThreadStart(_LoadSpecificConfiguration));
        otherConfigurationThread.Start();

        Thread packageAndModuleManager = null;
        packageAndModuleManager = new Thread(new ThreadStart(_Initialisation));
        packageAndModuleManager.Start();
        packageAndModuleManager.Join();
        otherConfigurationThread.Join();
        _LoadFilterModuleImages();

        _LoadSidebarImages();
        _LoadCategoryListingImages();

        StartCoroutine(CoroutineRefreshSessions());
    }

    public void LoadFilterModuleImages()
    {
        if (InterfaceManager.singleton.content_filters.transform.childCount == 0) {
            _LoadFilterModuleImages();
        }
    }
    private void _Initialisation()
    {
        _RefreshPackageManager();
        _RefreshModuleManager();
    }

    // Update is called once per frame
    private void Update()
    {
        if (_ListingNeedUpdate)
            _LoadCategoryListingImages();

        if (_OldScreenSize.x != Screen.width || _OldScreenSize.y != Screen.height) {
            ModuleScrollView.SetActive(false);
            _OldScreenSize = new Vector2(Screen.width, Screen.height);
        }

        if (_Timer.ElapsedMilliseconds >= 1500) {
            ModuleScrollView.SetActive(false);
            _Timer.Reset();
        }

        if (InfoTooltip.activeInHierarchy && _OldMousePosition != Input.mousePosition) {
            InfoTooltip.transform.position = new Vector3(Input.mousePosition.x + 15, Input.mousePosition.y);
            _OldMousePosition = Input.mousePosition;
        }

        if (Interface.InterfaceManager.singleton.panel_softwares.activeSelf && GPManager.CurrentPatient != null) {
            showDisconnectPopUp.Invoke();
        }

        // A software is opened
        if (_LaunchedSoftware != null) {
            string directory = Path.GetDirectoryName(_LaunchedSoftwarePath);
            string inputFilePath = directory + "/Input.json";
            string outputFilePath = directory + "/Output.json";
            string lockFilePath = directory + "/gp.lock";
            bool hasStartProcess = _LaunchedSoftware != null ? true : false;
            bool hasCloseProcess = hasStartProcess == true && (_LaunchedSoftware.HasExited || _LaunchedSoftware == null);

            if (Interface.InterfaceManager.singleton.panel_blockedGP != null) Interface.InterfaceManager.singleton.panel_blockedGP.SetActive(true);

            if (File.Exists(inputFilePath) && File.Exists(outputFilePath) && File.Exists(lockFilePath)) {
                // All files exists, GP started creating it, we can wait for this file to delete them!
                Debug.Log("Create new session");
                if (_coroutine_createSession == null)
                    _coroutine_createSession = StartCoroutine(CreateNewSession(inputFilePath, outputFilePath));
            }

            if (hasCloseProcess) {
                // Delete lock by default, just in case there is a problem with software who can still be run for any reason / Or just it the command 'Close' is used
                Debug.Log("Software end");
                RemoveFile(lockFilePath);
                _LaunchedSoftware = null;
                _LaunchedSoftwarePath = string.Empty;
                _ActiveProcess = default(KeyValuePair<string, KeyValuePair<string, Process>>);
                OnSoftwareQuit.Invoke();
                _threadForceRefreshSessionList = true;
            }
        }
        else { // No software is opened
            if (Interface.InterfaceManager.singleton.panel_blockedGP != null) Interface.InterfaceManager.singleton.panel_blockedGP.SetActive(false);
        }
    }

    private void RemoveFile(string path)
    {
        if (File.Exists(path)) {
            try {
                File.Delete(path);
            }
            catch (Exception e) {
                Debug.Log("Can't remove file (" + path + ")");
                Debug.LogException(e);
            }
        }
    }

    IEnumerator CreateNewSession(string inputFilePath, string outputFilePath)
    {
        yield return new WaitForEndOfFrame();

        if (GPManager.CurrentPatient == null) {
            Debug.Log("Can't create a new session : Empty patient!");
            _coroutine_createSession = null;
            yield break;
        }

        // Wait for 1 sec
        yield return new WaitForSecondsRealtime(1.0f);

        if (File.Exists(inputFilePath) && File.Exists(outputFilePath)) {
            StreamReader inputReader = null;
            StreamReader outputReader = null;

            // Wait for files to be free 
            while (inputReader == null) {
                try {
                    inputReader = new StreamReader(inputFilePath);
                }
                catch (Exception) {
                    // ignored
                }
                yield return new WaitForEndOfFrame();
            }
            Debug.Log("Input reader - ok");

            while (outputReader == null) {
                try {
                    outputReader = new StreamReader(outputFilePath);
                }
                catch (Exception) {
                    // ignored
                }
                yield return new WaitForEndOfFrame();
            }
            Debug.Log("Ouput reader - ok");

            if (inputReader != null) inputReader.Close();
            if (outputReader != null) outputReader.Close();

            CommunicationSettings inputSettings = CommunicationManager.ImportClass(inputFilePath, typeof(CommunicationSettings), false) as CommunicationSettings;
            CommunicationSettings outputSettings = CommunicationManager.ImportClass(outputFilePath, typeof(CommunicationSettings), false) as CommunicationSettings;

            if (inputSettings == null || outputSettings == null) {
                Debug.Log("Can't create a new session : Can't parse input or output file (NULL)");
                _coroutine_createSession = null;
                yield break;
            }

            string[] inputSplits = inputSettings.SelectedModule.Split(new char[] { ';' });
            AModule module = null;
            if (inputSplits.Length >= 2) {
                module = GPManager.ModuleManager.Modules.Find(x => x.Name.Split(new char[] { ';' })[0] == inputSplits[0] && x.Name.Split(new char[] { ';' })[1] == inputSplits[1]);
            }
            else {
                module = GPManager.ModuleManager.Modules.Find(x => x.Name.Split(new char[] { ';' })[0] == inputSplits[0]);
            }
            if (module == null) {
                Debug.Log("Can't create a new session : Module not fount (" + inputSettings.SelectedModule + ")");
                _coroutine_createSession = null;
                yield break;
            }

            Session newSession = new Session(module.Id,
                                            File.GetLastWriteTime(inputFilePath),
                                            File.GetCreationTime(outputFilePath),
                                            string.Empty,
                                            GPManager.CurrentPatient.Id != null ? GPManager.CurrentPatient.Id.Clone() as string : string.Empty,
                                            inputSettings.Settings,
                                            outputSettings.Settings);

            Dictionary<string, string> name = new Dictionary<string, string> {
                {"French", "Durée de la séance" },
                {"English", "Effective duration" }
            };

            string content = "Time:";
            TimeSpan? difference = newSession.EndDate != null && newSession.BeginDate != null ? (newSession.EndDate - newSession.BeginDate) : (TimeSpan?)null;

            AParameter durationParameter = new AParameter(name, content + Mathf.FloorToInt((float)difference.Value.TotalSeconds).ToString(), true, AParameter.Type.RESULTPARAMETER);
            newSession.OutputValues.SessionParametersManager.AddParameter("Durée de la séance", durationParameter);

            if (!Directory.Exists(GPDataFolderPath + "/Sessions"))
                Directory.CreateDirectory(GPDataFolderPath + "/Sessions");

            GPManager.SessionManager.Sessions.Insert(0, newSession);
            GPManager.CurrentPatient.SessionsID.Add(newSession.Id.Clone() as string);


            CommunicationManager.ExportClass(GPDataFolderPath + "/Patients/" + GPManager.CurrentPatient.UserInformations.FirstName + "." + GPManager.CurrentPatient.UserInformations.LastName + ";" + GPManager.CurrentPatient.Id + ".json", GPManager.CurrentPatient);
            CommunicationManager.ExportClass(GPDataFolderPath + "/Sessions/" + newSession.Id + ".json", newSession);

            yield return new WaitForEndOfFrame();

            // Remove files
            RemoveFile(inputFilePath);
            RemoveFile(outputFilePath);
            _threadForceRefreshSessionList = true;
        }
        else {
            Debug.Log("Can't create a new session : Input or Output file are missing");
        }

        _coroutine_createSession = null;
    }

    private void FixedUpdate()
    {
        if (_forceRefreshSessionList) {
            RefreshSessionsLists(Interface.InterfaceManager.singleton.content_sessions);
        }
    }

    IEnumerator CoroutineRefreshSessions()
    {
        while (true) {
            if (_threadForceRefreshSessionList) {
                CompleteSessionsLists(Interface.InterfaceManager.singleton.content_sessions);
            }

            yield return new WaitForSecondsRealtime(1.0f);
        }
    }
}
