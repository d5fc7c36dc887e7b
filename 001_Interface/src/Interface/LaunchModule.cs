/*
 * Backs one module tile in the launcher. Start copies the tile's logo, title and description into
 * its UI and looks up the module whose Id matches module_ID. It then collects the full path of
 * every JSON file in the GP data Templates folder whose name starts with a prefix built from the
 * module name. Those paths decide whether the preset sub-panel is shown, and they are served by
 * index to the template panel and to UseTemplate. Launch_Module instead searches each configured
 * module location for an installed package executable and asks the scene script to start it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Interface;
using Ookii.Dialogs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Interface
{
    public class LaunchModule : MonoBehaviour
    {
        public Sprite      logo;
        public string      title;
        public string      description;
        public Image       image_logo;
        public Text        text_title;
        public Text        text_description;
        public bool        activePanelPreset;
        public string      module_ID;
        public bool        isInstalled      = true;
        /// <summary>
        /// Full paths of the matching template files, filled in Start. GetTemplatesList hands out
        /// this same list rather than a copy, so changes a caller makes show up here.
        /// </summary>
        public List<string> _template        = new List<string>();
        private string     _template_prefix = string.Empty;

        public void Start()
        {
            // Load COntent
            if (image_logo != null) image_logo.sprite = logo;
            if (text_title != null) text_title.text = title;
            if (text_description != null) text_description.text = description;

            AModule module = InterfaceManager.singleton.sceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == module_ID);

            _template_prefix = module.Name;
            var splittedPrefix = _template_prefix.Split(';');
            // More than three ';'-separated parts keep the first two in the prefix, otherwise only
            // the first: a name "A;B;C;D" gives "Input;A;B;", while a name "A;B" gives "Input;A;".
            if (splittedPrefix.Length > 3) {
                _template_prefix = "Input;" + splittedPrefix[0] + ";" + splittedPrefix[1] + ";";
            } else {
                _template_prefix = "Input;" + splittedPrefix[0] + ";";
            }
            string GPDataPath = InterfaceManager.singleton.GPDataFolderPath;
            string path       = GPDataPath + "/Templates";
            DirectoryInfo di        = new DirectoryInfo(path);
            // The pattern is the prefix followed by anything ending in .json, so names built the
            // way GetInputFilePath builds them, such as "Input;A;0.json", all match.
            FileInfo[]    files     = di.GetFiles(_template_prefix + "*.json");
            foreach (FileInfo file in files )
            {
                _template.Add(file.FullName);
            }

            activePanelPreset = _template.Count > 0;

            // The second child of child 4 is shown only when at least one template was found;
            // child 4 itself is hidden below when the module is not installed.
            transform.GetChild(4).GetChild(1).gameObject.SetActive(activePanelPreset);
            
            // Uninstalled tiles are tinted to 70% grey instead of white.
            GetComponent<Image>().color = isInstalled ? Color.white : new Color(0.7f,0.7f,0.7f,1f);

            transform.GetChild(4).gameObject.SetActive(isInstalled);
        }
        
        /// <summary>
        /// A non-empty moduleID replaces module_ID for good, so later Launch_Module and UseTemplate
        /// calls on this tile use it too; the default empty string keeps the current Id.
        /// </summary>
        public void Launch_Module(string moduleID = "")
        {
            if(!isInstalled)return;
            if (moduleID != string.Empty)
                module_ID = moduleID;

            AModule module = InterfaceManager.singleton.sceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == module_ID);
            if(module == null)
                return;
            List<APackage> package = InterfaceManager.singleton.sceneScript.GPManager.PackageManager.Packages.FindAll(x => x.ModuleIds.Contains(module.Id));

            // Every configured location is tried against every package that lists the module, and
            // each pair whose files exist triggers its own start call.
            for(int i = 0; i<InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.ModulesLocationPaths.Count; i++){
                foreach (APackage p in package){
                    // Two folder layouts count as installed: "<location>/<name>/<name>.exe", or
                    // the same executable inside a folder whose name carries an extra bracketed
                    // suffix. Each layout needs its "<name>_Data/Resources/info.info" beside the
                    // executable.
                    string packagePath = InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + p.Name + "/" + p.Name + ".exe" ;
                    string packagePath_PIC = InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + p.Name + " [PhysioVR]/" + p.Name + ".exe" ;
                    
                    string infoPath = InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + p.Name + "/" + p.Name + "_Data/Resources/info.info" ;
                    string infoPath_PIC = InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.ModulesLocationPaths[i] + "/" + p.Name + " [PhysioVR]/" + p.Name + "_Data/Resources/info.info" ;
                    
                    // The executable and the info file must both exist within the same layout; one
                    // file from each layout does not count.
                    bool fileExist = (File.Exists(packagePath) && File.Exists(infoPath)) || (File.Exists(packagePath_PIC) && File.Exists(infoPath_PIC)) ? true : false;

                    if (fileExist)
                    {
                        InterfaceManager.singleton.sceneScript.StartProcessFromModuleSelected(p, module, null);
                    }

                }
            }
        }

        /// <summary>
        /// Constructs path and gets us input file for given difficulty.
        /// </summary>
        /// <param name="path">Path to given folder that conatins Input.json</param>
        /// <param name="difficultyLevel">Difficulty level. (0 - easy)</param>
        /// <returns></returns>
        public string GetInputFilePath(string path, int difficultyLevel)
        {
            // construct path
            string GPDataPath = InterfaceManager.singleton.GPDataFolderPath;
            // The level is appended directly to the name: path "Input;A;" and level 0 give
            // ".../Templates/Input;A;0.json". A missing file yields an empty string instead of the
            // path.
            string filePath   = GPDataPath + "/Templates/" + path + difficultyLevel + ".json";
            // check if file exists
            if (!File.Exists(filePath)) return String.Empty;

            return filePath;
        }



        /// <summary>
        /// Returns path to input file from templates.
        /// </summary>
        /// <param name="index">Index of item in templates.</param>
        /// <returns></returns>
        public string GetTemplatePath(int index)
        {
            // The index follows the order in which Start collected the files; an index outside the
            // list throws ArgumentOutOfRangeException.
            return _template[index];
        }

        public void OpenTemplatePanel()
        {
            InterfaceManager.singleton.templatePanel.SetActive(true);
            // The panel is activated first, then this tile is passed to its TemplateLauncher.
            InterfaceManager.singleton.templatePanel.GetComponent<TemplateLauncher>().Open(this);
        }

        /// <summary>
        /// Unlike Launch_Module, this checks neither isInstalled nor the installed files, and it
        /// takes only the first package that lists the module; the chosen template's full path is
        /// passed on with it.
        /// </summary>
        public void UseTemplate(int index)
        {
            // Search for module by its ID
            AModule module = InterfaceManager.singleton.sceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == module_ID);

            if (module == null)
                return;
            //Then package that contains it
            APackage package = InterfaceManager.singleton.sceneScript.GPManager.PackageManager.Packages.Find(x => x.ModuleIds.Contains(module.Id));
            if (package == null)
                return;

            InterfaceManager.singleton.sceneScript.StartTemplateFromModuleSelected(package, module, _template[index]);

        }

        public List<string> GetTemplatesList()
        {
            return _template;
        }

    }

}
