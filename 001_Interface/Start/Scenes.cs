// The engine's part for the two scenes: the scene file is not shipped, so the scene's objects,
// the project's components on them and their inspector values are built here. A field left
// unset gets a placeholder (see stubs/Unity, Placeholder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class Scenes
    {
        private static readonly List<Component> _components = new List<Component>();

        /// <summary>
        /// Clears the previous scene and sets the player's folders: the working folder, dataPath
        /// (dataFolder under it) and streamingAssetsPath (beside the start's program).
        /// </summary>
        public static void Prepare(string workingFolder, string dataFolder)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Engine.Reset();
            Placeholder.SceneInstances.Clear();
            _components.Clear();
            Directory.CreateDirectory(workingFolder);
            Environment.CurrentDirectory = workingFolder;
            Application.dataPath = Path.Combine(workingFolder, dataFolder);
            Application.streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            Application.persistentDataPath = workingFolder;
            I2.Loc.LocalizationManager.Reload();
        }

        /// <summary>The launcher's main screen, run from workingFolder (where GPData.path is read).</summary>
        public static void BuildLauncher(string workingFolder)
        {
            Prepare(workingFolder, "Launcher_Data");

            GameObject canvas = new GameObject("Canvas");
            SceneScript sceneScript = Add<SceneScript>(new GameObject("SceneScript"));
            InterfaceManager manager = Add<InterfaceManager>(Child(canvas, "InterfaceManager"));
            Add<Camera>(new GameObject("ScreenshotChartCamera"));
            Add<Canvas>(new GameObject("ScreenshotCanvas"));
            new GameObject("Panel_SaveAs");
            new GameObject("Button_Patients").AddComponent<Toggle>();
            new GameObject("Button_Logiciels").AddComponent<Toggle>();
            new GameObject("InputField_PatientSearching").AddComponent<InputField>();

            GameObject chartPanel = Child(canvas, "choiceGraphPanel");
            BuildChartPanel(chartPanel, true);
            AccountSettings account = Add<AccountSettings>(Child(canvas, "AccountSettings"));
            AddPatient addPatient = Add<AddPatient>(Child(canvas, "AddPatient"));
            Add<AddDoctor>(Child(canvas, "AddDoctor"));
            Add<EditDoctor>(Child(canvas, "EditDoctor"));
            EditPatient editPatient = Add<EditPatient>(Child(canvas, "EditPatient"));
            Add<EditPathologiesList>(Child(canvas, "EditPathologiesList"));
            LauncherPanel launcher = Add<LauncherPanel>(Child(canvas, "LauncherPanel"));
            TemplateLauncher templates = Add<TemplateLauncher>(Child(canvas, "TemplateLauncher"));
            Add<LoginPanel>(Child(canvas, "LoginPanel"));
            inputDropDown practitionerSearch = Add<inputDropDown>(Child(canvas, "PractitionerSearch"), false);
            inputDropDown patientSearch = Add<inputDropDown>(Child(canvas, "PatientSearch"), false);

            // Objects the scripts reach both by a field and by a path are one object, and the
            // fields and fields' children the scene holds with a given component have it.
            sceneScript.Level0Container = Child(sceneScript.gameObject, "Level0Container");
            sceneScript.Level1Container = Child(sceneScript.gameObject, "Level1Container");
            sceneScript.PatientPanel = At(sceneScript.Level1Container, "PatientPanel");
            sceneScript.SessionInformationsPanel = Child(sceneScript.gameObject, "SessionInformationsPanel");
            manager.content_text = At(sceneScript.SessionInformationsPanel, "CommentaryTextArea").GetComponent<TMP_InputField>();
            manager.choiceGraphPanel = chartPanel;
            manager.panel_account = account.gameObject;
            manager.panel_softwares = launcher.gameObject;
            manager.templatePanel = templates.gameObject;
            manager.graph_modulesContent = At(chartPanel, "ModuleScrollView/Viewport/Content");
            manager.graph_sessionContent = At(chartPanel, "SessionScrollView/Viewport/Content");
            manager.graph_parametersContent = At(chartPanel, "ModulePropertiesScrollView/Viewport/Content");
            manager.panel_settings = Child(manager.gameObject, "panel_settings");
            manager.content_settings_3 = At(manager.panel_settings, "Results/Viewport/content_settings_3");
            At(sceneScript.Level0Container, "LoginPanel/PractionnerListDropdown/InputField").AddComponent<InputField>();
            At(sceneScript.Level0Container, "LoginPanel/ConnectButton").AddComponent<Button>();
            At(sceneScript.Level0Container, "LoginPanel/RememberMeToggle").AddComponent<Toggle>();
            practitionerSearch.searchInPractitioners = true;
            patientSearch.searchInPatients = true;

            FillAll();
            BuildChartPanel((GameObject)Resources.Load("Prefabs/ChartPanelSalon"), false);
            FillAll();

            foreach (GameObject field in new[] { At(sceneScript.PasswordPopup, "LoginPasswordInput"), At(sceneScript.ResetPasswordPanel, "ForgotPasswordPopup/NewPasswordInput"),
                At(sceneScript.ResetPasswordPanel, "ForgotPasswordPopup/AnswerInput"), manager.inputfield_patients })
                field.AddComponent<TMP_InputField>();
            foreach (ExportationManager exportation in _components.OfType<ExportationManager>())
                Options(exportation.CSVType, ";", ",");
            Options(manager.dateFormatDropdown, "dd/MM/yyyy", "MM/dd/yyyy");
            Options(manager.languageDropdown, "Français", "English");
            Options(manager.dropdown_GPversion.GetComponent<TMP_Dropdown>(), "GP V1");
            string[] genders = { "Inconnu", "Homme", "Femme", "Indéterminé" };
            Options(addPatient.dropdown_gender, genders);
            Options(At(sceneScript.CreatePatientPanel, "Body/PatientGender/Dropdown").GetComponent<TMP_Dropdown>(), genders);
            Options(At(sceneScript.EditPatientPopup, "EditPatientPanel/Body/PatientGender/Dropdown").GetComponent<TMP_Dropdown>(), genders);
            addPatient.inputField_BirthDate.inputs = Elements<InputField>(addPatient.inputField_BirthDate.gameObject, "inputs", 3);
            manager.toggles_launchChoice = Elements<Toggle>(manager.gameObject, "toggles_launchChoice", 3);
            manager.toggle_input = manager.toggles_launchChoice[0].gameObject;
            manager.toggle_default = manager.toggles_launchChoice[1].gameObject;
            manager.toggle_output = manager.toggles_launchChoice[2].gameObject;
            ToggleGroup launchChoice = manager.gameObject.AddComponent<ToggleGroup>();
            foreach (Toggle toggle in manager.toggles_launchChoice)
                toggle.group = launchChoice;
            manager.toggles_launchChoice[1].isOn = true;
            launcher.SortByToggles = Elements<Toggle>(launcher.gameObject, "SortByToggles", 2);
            launcher.toggleChoice = Elements<Toggle>(launcher.gameObject, "toggleChoice", 4);
            launcher.toggleChoicePathologies = CataloguePathologies().Select(p => At(launcher.gameObject, "Pathologies/" + p).GetComponent<Toggle>()).ToArray();
            foreach (Toggle toggle in launcher.toggleChoicePathologies.Concat(new[] { launcher.toggleBilan, launcher.toggleReeducation }))
                toggle.onValueChanged.AddListener(on => launcher.Refresh());

            // The scene's persistent listeners.
            Toggle graphChoice = manager.panel_choice.transform.GetChild(1).GetComponent<Toggle>();
            graphChoice.onValueChanged.AddListener(on => manager.choiceGraphPanel.SetActive(on));
            practitionerSearch.OnSelectionClick.AddListener(sceneScript.ConnectPractionner);
            patientSearch.OnSelectionClick.AddListener(() => manager.LoadSessions());
            foreach (inputDropDown search in new[] { practitionerSearch, patientSearch })
            {
                inputDropDown current = search;
                search.inputField.onValueChanged.AddListener(text => current.Refresh());
            }
            foreach (InputField field in new[] { addPatient.inputField_secu, At(sceneScript.CreatePatientPanel, "Body/PatientSocSecurityNumber/Field").GetComponent<InputField>(), At(sceneScript.EditPatientPopup, "EditPatientPanel/Body/PatientSocSecurityNumber/Field").GetComponent<InputField>() })
            {
                SecuSocialeValidator validator = field.gameObject.AddComponent<SecuSocialeValidator>();
                field.onValueChanged.AddListener(text => validator.OnValueChange());
            }

            // Panels the scene holds closed until a button opens them.
            foreach (GameObject closed in new[] { sceneScript.PasswordPopup, sceneScript.ResetPasswordPanel, sceneScript.CreatePractionnerPanel, sceneScript.CreatePatientPanel,
                sceneScript.CreateDoctorPanel, sceneScript.EditPatientPopup, sceneScript.EditDoctorPopup, sceneScript.EditPractionnerPopup, sceneScript.CategoryListingPopup,
                sceneScript.ImportPatientPopup, sceneScript.SettingsPopup, sceneScript.Level1Container, sceneScript.Level2Container, sceneScript.Level3Container,
                sceneScript.InfoTooltip, sceneScript.ModuleScrollView, sceneScript.PackageScrollView, At(sceneScript.TopInfoContainer, "SelectedPractionnerPanel"),
                At(sceneScript.TopInfoContainer, "SelectedPatientPanel"), manager.popUp_disconnectPatient, manager.panel_account, manager.panel_GPsettings,
                manager.panel_softwares, manager.templatePanel, manager.choiceGraphPanel, manager.panel_blockedGP, editPatient.gameObject })
                closed.SetActive(false);

            AwakenAll();
        }

        /// <summary>
        /// The chart panel's components, on the scene's panel and on the prefab that
        /// SceneScript.OpenReportManager instantiates.
        /// </summary>
        private static ChartPanelScript BuildChartPanel(GameObject panel, bool register)
        {
            ChartPanelScript chartPanel = Add<ChartPanelScript>(panel, register);
            GraphManager graphManager = Add<GraphManager>(panel, register);
            LegendManager legend = Add<LegendManager>(Child(panel, "Legend"), register);
            Add<LoadParams>(panel, register).graphManager = graphManager;
            Add<PanelGraph>(panel, register).graphManager = graphManager;
            Add<CSVCreator>(panel, register);
            Add<PDFCreator>(panel, register);
            Add<ExportationManager>(panel, register);
            // Input values are shown, output values not, until the user swaps them.
            At(panel, "ModulePropertiesButtonContainer/InputButton").AddComponent<Toggle>().isOn = true;
            At(panel, "ModulePropertiesButtonContainer/OutputButton").AddComponent<Toggle>();

            // GraphManager shows the graph whose type is chosen; slots 1 and 5 are the two VOLUME graphs.
            Type[] graphTypes = { typeof(Graph_Histogram), typeof(Graph_HorizontalHistogram), typeof(Graph_Line), typeof(Graph_Pie), typeof(Graph_Radar), typeof(Graph_VVS) };
            AModule.GraphType[] types = { AModule.GraphType.HISTOGRAM, AModule.GraphType.VOLUME, AModule.GraphType.LINECHART, AModule.GraphType.PIE, AModule.GraphType.RADAR, AModule.GraphType.VOLUME };
            graphManager.graphs = new GameObject[graphTypes.Length];
            for (int i = 0; i < graphTypes.Length; i++)
            {
                graphManager.graphs[i] = At(panel, "Graphs/" + graphTypes[i].Name);
                Graph graph = (Graph)Placeholder.Attach(graphManager.graphs[i], graphTypes[i]);
                graph.type = types[i];
                graphTypes[i].GetField("legendManager").SetValue(graph, legend);
                _components.Add(graph);
            }
            graphManager.graphColors = new[] { new Color(0.2f, 0.4f, 0.8f, 1f), new Color(0.9f, 0.5f, 0.1f, 1f), new Color(0.3f, 0.7f, 0.3f, 1f), new Color(0.8f, 0.2f, 0.3f, 1f) };
            return chartPanel;
        }

        /// <summary>The updater window, run from the launcher's folder.</summary>
        public static void BuildUpdater(string workingFolder, string url, string downloadingPath)
        {
            Prepare(workingFolder, "Updater/Updater_Data");
            GameObject root = new GameObject("Updater");
            UpdateManager manager = Add<UpdateManager>(root);
            manager.URL = url;
            manager.downloadingPath = downloadingPath;
            manager.prefabElement = (GameObject)Resources.Load("Prefabs/UpdateItem");
            Add<UpdateItem>(manager.prefabElement, false);
            Options(Child(root, "CancelDropdown").AddComponent<Dropdown>(), "1 jour", "7 jours");
            FillAll();
            manager.prefabElement.GetComponent<UpdateItem>().toggle_isActive.isOn = true;
            AwakenAll();
        }

        private static T Add<T>(GameObject go, bool register = true) where T : Component
        {
            T component = (T)Placeholder.Attach(go, typeof(T));
            if (register)
                Placeholder.SceneInstances[typeof(T)] = component;
            _components.Add(component);
            return component;
        }

        private static void FillAll()
        {
            foreach (Component component in _components.ToList())
                Placeholder.Fill(component);
        }

        private static void AwakenAll()
        {
            foreach (Component component in _components)
                Placeholder.Awaken(component);
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        private static GameObject At(GameObject root, string path)
        {
            return root.transform.Find(path).gameObject;
        }

        private static T[] Elements<T>(GameObject parent, string name, int count) where T : Component
        {
            return Enumerable.Range(0, count).Select(i => At(parent, name + "/" + i).GetComponent<T>()).ToArray();
        }

        private static void Options(Dropdown dropdown, params string[] texts)
        {
            dropdown.ClearOptions();
            dropdown.AddOptions(texts.ToList());
        }

        private static void Options(TMP_Dropdown dropdown, params string[] texts)
        {
            dropdown.ClearOptions();
            dropdown.AddOptions(texts.ToList());
        }

        /// <summary>The pathologies the shipped catalogue's modules name, one toggle each.</summary>
        private static IEnumerable<string> CataloguePathologies()
        {
            return Directory.GetFiles(Application.streamingAssetsPath + "/JSONs/" + I2.Loc.LocalizationManager.CurrentLanguage, "*Module.json")
                .Select(file => CommunicationManager.ImportClass(file, typeof(AModule), false) as AModule)
                .Where(module => module != null).SelectMany(module => module.PathologieList).Distinct();
        }
    }
}
