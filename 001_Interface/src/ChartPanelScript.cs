/*
 * Runs a chart panel for the current patient and practitioner. It lists the patient's modules, the
 * chart types a module offers, the module's sessions and the ticked sessions' output parameters as
 * toggle items. Each item's GameObject name is the key used to look up the module, session,
 * parameter or chart type behind it. OnEnable builds the lookup tables and rebuilds the module
 * list, and a module click rebuilds the other three lists. Clicks on chart types, parameters,
 * sessions or the input/output pair end in _RefreshChartContent, which draws only when both
 * CurrentModuleGO and _CurrentChartTypeGO are set. Other members save per-module presets to the
 * practitioner's JSON file, capture the chart through a second camera, and start PDF or CSV
 * export.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ChartAndGraph;
using ChartAndGraph.Legened;
using TMPro;
using System.IO;
using Interface;
using Ookii.Dialogs;
using I2.Loc;
using System.Linq;

public class ChartPanelScript : MonoBehaviour
{
    /// <summary>
    /// Set to false at the start of OnEnable and to true at its end. SwapGraphMode does nothing
    /// while it is false.
    /// </summary>
    private bool _IsPanelInit;
    /// <summary>
    /// The selected module item. Its name is the module Id, so every lookup matches it against
    /// ModuleManager.Modules by Id. _RefreshModuleScrollView and ResetCurrentModule set it to null,
    /// and with it null no chart is drawn and the session list stays empty.
    /// </summary>
    public GameObject CurrentModuleGO;
    /// <summary>
    /// The selected chart-type item. Its name is one of the label keys of _StringToGraphTypes,
    /// which _RefreshChartContent uses to pick the graph type.
    /// </summary>
    private GameObject _CurrentChartTypeGO;

    /// <summary>
    /// Module names that already have an item during the current rebuild of the module list. This
    /// keeps one item per module name even when many sessions use that module.
    /// </summary>
    private List<string> _ModuleTypesList;
    /// <summary>
    /// Maps each graph type to the child name of its chart object under
    /// ChartScroller/Viewport/Content. It also decides which of a module's graph types get a
    /// chart-type item at all.
    /// </summary>
    private Dictionary<AModule.GraphType, string> _GraphTypesToStringScrollObjs;

    /// <summary>
    /// Maps the displayed chart-type labels to graph types. The labels are also the chart-type item
    /// names, and _RefreshChartTypeScrollView searches this map by value to go from a type back to
    /// its label.
    /// </summary>
    private Dictionary<string, AModule.GraphType> _StringToGraphTypes;

    /// <summary>
    /// Created anew by each ScreenShot call and destroyed before that call returns.
    /// </summary>
    private RenderTexture _RenderTexture;

    /// <summary>
    /// Written by _RefreshChartContent. It stays UNKNOWN when no chart-type item is the selected
    /// one, and then no fill method runs.
    /// </summary>
    private AModule.GraphType _GraphType;

    /// <summary>
    /// Overwritten in OnEnable by the component found on the scene object named SceneScript, so a
    /// value set in the Inspector does not last past enabling.
    /// </summary>
    public SceneScript SceneScript;
    /// <summary>
    /// Like ScreenshotCamera below, replaced in OnEnable by a lookup of a scene object by name.
    /// ScreenShot renders this canvas through that camera into a texture.
    /// </summary>
    public Canvas ScreenshotCanvas;
    public Camera ScreenshotCamera;

    public GameObject ExportGraphData;

    private void _OnModuleItemClick(GameObject item)
    {
        //change color when selected
        Color defaultColor = item.GetComponent<Toggle>().colors.normalColor;
        // Both colours come from the clicked item's Toggle. The previously selected item is
        // therefore reset with the clicked item's normal colour, not its own.
        Color selectedColor = item.GetComponent<Toggle>().colors.pressedColor;

        if(CurrentModuleGO != null)
            CurrentModuleGO.GetComponent<Image>().color = defaultColor;
        if (item != null)
            item.GetComponent<Image>().color = selectedColor;

        // A click on the module that is already selected only recolours it. Nothing is rebuilt, so
        // the ticked sessions and parameters stay as they are.
        if (CurrentModuleGO != item)
        {
            // Item names were set to module Ids when the list was built, so this Find returns the
            // module behind the item, or null if the module is no longer in the manager.
            AModule currentModule = SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == item.name);
            Preset modulePreset = SceneScript.GPManager.CurrentPractionner.UserPresets.ContainsKey(currentModule.Id) ? SceneScript.GPManager.CurrentPractionner.UserPresets[currentModule.Id] : null;

            // CurrentModuleGO must be set before the three rebuilds. _RefreshSessionScrollView
            // returns early when it is null and keeps only sessions whose SelectedModuleID equals
            // its name. The chart-type rebuild may also select a type and draw at once, which
            // needs both selections set.
            CurrentModuleGO = item;
            _RefreshChartTypeScrollView(currentModule);
            _RefreshModulePropertiesScrollView(currentModule);
            _RefreshSessionScrollView();
        }
    }

    private void _OnChartTypeClick(GameObject item)
    {
        Color unselectedColor;
        // The previous item is dimmed only when the colour string parses, so a parse failure
        // leaves its old colour. Example: clicking Radar after Histogram dims Histogram to
        // low-alpha white and brightens Radar.
        if (_CurrentChartTypeGO != null && ColorUtility.TryParseHtmlString("#FFFFFF4C", out unselectedColor))
            _CurrentChartTypeGO.GetComponent<Image>().color = unselectedColor;

        Color selectedColor;
        if(ColorUtility.TryParseHtmlString("#FFFFFFBE", out selectedColor))
            item.GetComponent<Image>().color = selectedColor;

        // The item is recorded before the draw check, so the check below depends only on a module
        // being selected.
        _CurrentChartTypeGO = item;

        //Create the chart
        if (CurrentModuleGO != null && _CurrentChartTypeGO != null)
            _RefreshChartContent();
    }

    private void _OnModulePropertyClick(GameObject item)
    {
        Color colorUnselected;
        ColorUtility.TryParseHtmlString("#FFFFFF4C", out colorUnselected);
        Color colorSelected;
        ColorUtility.TryParseHtmlString("#FFFFFFBE", out colorSelected);

        // On met a jours la couleur
        Debug.LogWarning(item.GetComponent<Toggle>().isOn);
        // The colour follows the toggle's isOn at the moment the handler runs: ticked gives the
        // brighter white, unticked the dimmer one.
        item.GetComponent<Image>().color = item.GetComponent<Toggle>().isOn ? colorSelected : colorUnselected;

        //Create the chart
        if (CurrentModuleGO != null && _CurrentChartTypeGO != null)
            _RefreshChartContent();
    }

    public void SwapToggleColors(GameObject current)
    {
        // The Input and Output buttons are siblings, and each finds the other by name under their
        // shared parent. Any name other than InputButton is treated as the Output side.
        GameObject other = current.transform.parent.Find((current.name == "InputButton") ? "OutputButton" : "InputButton").gameObject;
        Color selected, unselected;
        // Both blocks start as default structs. Every field used is copied from the current toggle
        // below, except normalColor, which is set by state: white when off, grey when on.
        ColorBlock cb = new ColorBlock();
        ColorBlock cbO = new ColorBlock();

        /* This assumes there are only two sides to the toggle, and that swapping between sides represents a choice where 
         * you may not choose neither side, but certainly not both. This ensures the color management for both sides. */

        ColorUtility.TryParseHtmlString("#FFFFFFFF", out unselected);

        ColorUtility.TryParseHtmlString("#A5A5A5FF", out selected);

        cbO.colorMultiplier = cb.colorMultiplier = current.GetComponent<Toggle>().colors.colorMultiplier;
        cbO.disabledColor = cb.disabledColor = current.GetComponent<Toggle>().colors.disabledColor;
        cbO.fadeDuration = cb.fadeDuration = current.GetComponent<Toggle>().colors.fadeDuration;
        cbO.highlightedColor = cb.highlightedColor = current.GetComponent<Toggle>().colors.highlightedColor;
        cbO.pressedColor = cb.pressedColor = current.GetComponent<Toggle>().colors.pressedColor;

        // Only the current toggle's normal colour is set here. The other side keeps its colour
        // unless the rule below changes it.
        if (current.GetComponent<Toggle>().isOn == false)
            cb.normalColor = unselected;
        else if (current.GetComponent<Toggle>().isOn == true)
            cb.normalColor = selected;
        current.GetComponent<Toggle>().colors = cb;

        //If equal to false, then the other is true by default
        if (current.GetComponent<Toggle>().isOn == false && other.GetComponent<Toggle>().isOn == false)
        {
            other.GetComponent<Toggle>().isOn = true;
            cbO.normalColor = selected;
            other.GetComponent<Toggle>().colors = cbO;
        }


        //Create the chart
        if (CurrentModuleGO != null && _CurrentChartTypeGO != null)
            _RefreshChartContent();
    }

    /// <summary>
    /// Called from each session item's click delegate and from the session rebuild and OnEnable.
    /// The parameter list is rebuilt from the ticked sessions before the chart reads it.
    /// </summary>
    public void OnSessionClick(GameObject item)
    {
        Color colorUnselected;
        ColorUtility.TryParseHtmlString("#FFFFFF4C", out colorUnselected);
        Color colorSelected;
        ColorUtility.TryParseHtmlString("#FFFFFFBE", out colorSelected);

        // On met a jours la couleur
        item.GetComponent<Image>().color = item.GetComponent<Toggle>().isOn ? colorSelected : colorUnselected;

        //Create the chart
        if (CurrentModuleGO != null && _CurrentChartTypeGO != null)
        {
            // The module lookup matches the module item's name against module Ids. The module
            // itself is passed on but the parameter rebuild reads only the session list.
            AModule currentModule = SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == CurrentModuleGO.name);
            _RefreshModulePropertiesScrollView(currentModule);
            _RefreshChartContent();
        }
    }

    /// <summary>
    /// Keeps the Default and Customizable preset buttons as a pair where exactly the clicked one
    /// looks selected. The save button is shown only in the customizable mode.
    /// </summary>
    public void SwapGraphMode(GameObject current)
    {
        if(_IsPanelInit == true && CurrentModuleGO != null)
        {
            GameObject other = current.transform.parent.Find((current.name == "DefaultGraphPresetButton") ? "CustomizableGraphPresetButton" : "DefaultGraphPresetButton").gameObject;
            Color selected, unselected;
            ColorUtility.TryParseHtmlString("#FFFFFFFF", out unselected);

            ColorUtility.TryParseHtmlString("#A5A5A5FF", out selected);

            current.GetComponent<Image>().color = selected;
            other.GetComponent<Image>().color = unselected;

            // The save button's active state is the opposite of whether the default button was
            // clicked.
            current.transform.parent.Find("SaveDefaultGraphPresetButton").gameObject.SetActive(current.name == "DefaultGraphPresetButton" ? false : true);
        }
    }

    /// <summary>
    /// Stores the current choices as the practitioner's preset for the selected module. The choices
    /// are the chart type, the ticked parameter item names and the input and output states. It then
    /// writes the whole practitioner to disk.
    /// </summary>
    public void SaveDefaultUserPreset()
    {
        Debug.Log("FUNCTION : SaveDefaultUserPreset()");


        if (CurrentModuleGO != null && _CurrentChartTypeGO != null)
        {
            AModule currentModule = SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == CurrentModuleGO.name);

            if (currentModule != null)
            {
                List<string> propertyAxisList = new List<string>();

                // Reads the parameter items under this panel's own path, not through
                // InterfaceManager's parameter content, and keeps the name of each ticked one.
                foreach (Transform parameter in transform.Find("ModulePropertiesScrollView/Viewport/Content"))
                {
                    if (parameter.gameObject.GetComponent<Toggle>().isOn)
                    {
                        propertyAxisList.Add(parameter.gameObject.name);
                    }
                }

                // The graph type comes from the chart-type item's name through
                // _StringToGraphTypes. Those names are taken from the same map, so the lookup
                // finds them.
                Preset modulePreset = new Preset(
                    CurrentModuleGO.name, _StringToGraphTypes[_CurrentChartTypeGO.name],
                    transform.Find("ModulePropertiesButtonContainer/InputButton").gameObject.GetComponent<Toggle>().isOn,
                    transform.Find("ModulePropertiesButtonContainer/OutputButton").gameObject.GetComponent<Toggle>().isOn,
                    propertyAxisList
                );

                // Indexer assignment adds a new preset or replaces the module's existing one, so
                // each module holds at most one preset.
                SceneScript.GPManager.CurrentPractionner.UserPresets[CurrentModuleGO.name] = modulePreset;
                // The file path is built from the practitioner's names and Id. Example: first name
                // A, last name B and Id 7 give <GPDataFolderPath>/Practionners/A.B;7.json.
                CommunicationManager.ExportClass(InterfaceManager.singleton.GPDataFolderPath + "/Practionners/" + SceneScript.GPManager.CurrentPractionner.UserInformations.FirstName + "." + SceneScript.GPManager.CurrentPractionner.UserInformations.LastName + ";" + SceneScript.GPManager.CurrentPractionner.Id + ".json", SceneScript.GPManager.CurrentPractionner, true);

                // Switches the display back to default mode, which also hides the save button
                // again.
                SwapGraphMode(transform.Find("DefaultGraphPresetButton").gameObject);
            }


        }
    }

    /// <summary>
    /// Needs a selected module, since CurrentModuleGO.name is read with no null check. The
    /// chart-type rebuild selects the preset's type, or the first offered type when there is no
    /// preset, and the parameter list is rebuilt from the ticked sessions.
    /// </summary>
    public void ResetToAssignedDefaultPreset()
    {
        Debug.Log("FUNCTION : ResetToAssignedDefaultPreset()");

        AModule currentModule = SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == CurrentModuleGO.name);
        _RefreshChartTypeScrollView(currentModule);
        _RefreshModulePropertiesScrollView(currentModule);

        // The preset is looked up by module Id, the same key SaveDefaultUserPreset writes under.
        Preset modulePreset = SceneScript.GPManager.CurrentPractionner.UserPresets.ContainsKey(currentModule.Id) ? SceneScript.GPManager.CurrentPractionner.UserPresets[currentModule.Id] : null;
        if (modulePreset != null)
        {
            // Only a toggle that differs from the preset is changed, and SwapToggleColors then
            // recolours it and redraws. Example: preset input off and output on, both currently
            // input on, output off. Input is set off, both are off, so SwapToggleColors turns
            // Output on, and the Output check then finds nothing to change.
            if (modulePreset.DisplayInputValues != transform.Find("ModulePropertiesButtonContainer/InputButton").GetComponent<Toggle>().isOn)
            {
                transform.Find("ModulePropertiesButtonContainer/InputButton").gameObject.GetComponent<Toggle>().isOn = modulePreset.DisplayInputValues;
                SwapToggleColors(transform.Find("ModulePropertiesButtonContainer/InputButton").gameObject);
            }
            if (modulePreset.DisplayOutputValues != transform.Find("ModulePropertiesButtonContainer/OutputButton").GetComponent<Toggle>().isOn)
            {
                transform.Find("ModulePropertiesButtonContainer/OutputButton").gameObject.GetComponent<Toggle>().isOn = modulePreset.DisplayOutputValues;
                SwapToggleColors(transform.Find("ModulePropertiesButtonContainer/OutputButton").gameObject);
            }
        }
        else
        {
            // With no preset the pair returns to its default of input on and output off.
            ResetInputOutputButtonStates();
        }



    }

    /// <summary>
    /// Removing a key that is absent does nothing. The practitioner file is written again either
    /// way, and by the time ResetToAssignedDefaultPreset runs the preset is gone, so it selects the
    /// module's first chart type.
    /// </summary>
    public void ResetDefaultPreset()
    {
        Debug.Log("FUNCTION : ResetDefaultPreset()");
        SceneScript.GPManager.CurrentPractionner.UserPresets.Remove(CurrentModuleGO.name);
        CommunicationManager.ExportClass(InterfaceManager.singleton.GPDataFolderPath + "/Practionners/" + SceneScript.GPManager.CurrentPractionner.UserInformations.FirstName + "." + SceneScript.GPManager.CurrentPractionner.UserInformations.LastName + ";" + SceneScript.GPManager.CurrentPractionner.Id + ".json", SceneScript.GPManager.CurrentPractionner, true);

        ResetToAssignedDefaultPreset();

        SwapGraphMode(transform.Find("DefaultGraphPresetButton").gameObject);
        ResetInputOutputButtonStates();
    }
    /// <summary>
    /// Brings the pair to input on, output off. Input is handled first so that switching Output off
    /// never leaves both sides off. In the other order, with Input off, the pair rule would turn
    /// Input back on through SwapToggleColors.
    /// </summary>
    private void ResetInputOutputButtonStates()
    {
        if(!transform.Find("ModulePropertiesButtonContainer/InputButton").GetComponent<Toggle>().isOn)
        {
            transform.Find("ModulePropertiesButtonContainer/InputButton").gameObject.GetComponent<Toggle>().isOn = true;
            SwapToggleColors(transform.Find("ModulePropertiesButtonContainer/InputButton").gameObject);
        }
        if (transform.Find("ModulePropertiesButtonContainer/OutputButton").GetComponent<Toggle>().isOn)
        {
            transform.Find("ModulePropertiesButtonContainer/OutputButton").gameObject.GetComponent<Toggle>().isOn = false;
            SwapToggleColors(transform.Find("ModulePropertiesButtonContainer/OutputButton").gameObject);
        }
    }

    /// <summary>
    /// Clears the flag first, then empties every list and every screenshot container. It rebuilds
    /// the module list from the current patient's sessions and selects the previous module again if
    /// it still has an item.
    /// </summary>
    private void _RefreshModuleScrollView()
    {
        _needRefreshModules = false;
        var modulesContent = InterfaceManager.singleton.graph_modulesContent;
        var modulesSettings = InterfaceManager.singleton.graph_parametersContent;
        var sessionsContent = InterfaceManager.singleton.graph_sessionContent;

        for (int i = modulesContent.transform.childCount - 1; i >= 0; --i)
        {
            Destroy(modulesContent.transform.GetChild(i).gameObject);
        }

        for (int i = modulesSettings.transform.childCount - 1; i >= 0; --i)
        {
            Destroy(modulesSettings.transform.GetChild(i).gameObject);
        }

        for (int i = sessionsContent.transform.childCount - 1; i >= 0; --i)
        {
            Destroy(sessionsContent.transform.GetChild(i).gameObject);
        }

        Transform chartContainer = ScreenshotCanvas.transform.Find("ChartContainer");
        for (int i = chartContainer.childCount - 1; i >= 0; --i)
        {
            Destroy(chartContainer.GetChild(i).gameObject);
        }

        Transform chartFullSizeContainer = ScreenshotCanvas.transform.Find("FullsizeChartContainer");
        for (int i = chartFullSizeContainer.childCount - 1; i >= 0; --i)
        {
            Destroy(chartFullSizeContainer.GetChild(i).gameObject);
        }

        Transform LegendContainer = ScreenshotCanvas.transform.Find("LegendContainer");
        for (int i = LegendContainer.childCount - 1; i >= 0; --i)
        {
            Destroy(LegendContainer.GetChild(i).gameObject);
        }

        // The previous module's Id is captured before the selection is cleared, so the same module
        // can be reselected at the end.
        string currentModuleName = (CurrentModuleGO == null) ? string.Empty : CurrentModuleGO.name;
        CurrentModuleGO = null;
        _CurrentChartTypeGO = null;

        //Clear the list of module
        _ModuleTypesList = new List<string>();

        // With no practitioner or patient the module list is left empty and nothing is selected.
        if (SceneScript != null && SceneScript.GPManager != null && SceneScript.GPManager.CurrentPractionner != null && SceneScript.GPManager.CurrentPatient != null)
        {
            for (int i = 0; i < SceneScript.GPManager.SessionManager.Sessions.Count; i++)
            {
                Session session = SceneScript.GPManager.SessionManager.Sessions[i];
                // The module lookup runs for every session, but only sessions of the current
                // patient use it. A session with no SelectedModuleID, or an Id that matches no
                // module, is skipped below.
                AModule moduleAssigned = (session.SelectedModuleID != null && session.SelectedModuleID != string.Empty) ? SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == session.SelectedModuleID) : null;
                if (session.PatientID == SceneScript.GPManager.CurrentPatient.Id)
                {
                    //Continue if null
                    if (moduleAssigned == null)
                    {
                        continue;
                    }

                    // Find on a string list returns null when no name matches, which is the case
                    // for a module name not yet listed. Two modules with the same Name therefore
                    // share one item, named after the Id of the first one met.
                    if (_ModuleTypesList.Find(x => x == moduleAssigned.Name) == null)
                    {
                        GameObject instanceModInfos = Instantiate(Resources.Load("Prefabs/ModuleInfosItemChart"), modulesContent.transform) as GameObject;
                        if (instanceModInfos != null)
                        {
                            Color UnselColor;
                            ColorUtility.TryParseHtmlString("#FFFFFF4C", out UnselColor);
                            // New module items start dimmed, like the other list items in this
                            // panel.
                            instanceModInfos.GetComponent<Image>().color = UnselColor;

                            instanceModInfos.name = (moduleAssigned != null && moduleAssigned.Id != null) ? moduleAssigned.Id.Clone() as string : instanceModInfos.name;
                            string label = (moduleAssigned != null && moduleAssigned.Name != null) ? moduleAssigned.Name.Clone() as string : string.Empty;


                            instanceModInfos.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().sprite = InterfaceManager.singleton.GetSpriteFromModule(moduleAssigned);
                            instanceModInfos.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color = Color.white;

                            string[] splittedCases = label.Split(';');
                            if (splittedCases.Length > 3)
                                label = splittedCases[3];
                            else
                                label = splittedCases[0];

                            instanceModInfos.transform.Find("ModuleInfos/ModuleName").gameObject.GetComponent<TextMeshProUGUI>().text = InterfaceManager.GetModuleName(moduleAssigned);

                            instanceModInfos.AddComponent<MouseEventsAction>();
                            // The delegate captures instanceModInfos, a local declared inside the
                            // loop body, so each item's handler receives its own item.
                            instanceModInfos.GetComponent<MouseEventsAction>().AssignDelegateOnPointerClick(delegate (object obj) { _OnModuleItemClick(instanceModInfos); return 0; });
                            instanceModInfos.GetComponent<Toggle>().isOn = false;

                            /////////////////////////////////////////////////////////////////////
                            // We do not want to have more than one of the same module:
                            // Allow only one representation per module (complex or not)
                            /////////////////////////////////////////////////////////////////////

                            _ModuleTypesList.Add(moduleAssigned.Name.Clone() as string);

                            // CurrentModuleGO is null at this point, so the reselected item counts
                            // as a new selection. The pointer-click call with no event data is the
                            // route by which this item's assigned handler is reached, which then
                            // rebuilds chart types, parameters and sessions for it.
                            if (instanceModInfos.name == currentModuleName)
                            {
                                instanceModInfos.GetComponent<Toggle>().isOn = true;
                                instanceModInfos.GetComponent<MouseEventsAction>().OnPointerClick(null);
                            }
                        }
                    }
                }
            }
        }
    }

    private void _RefreshChartTypeScrollView(AModule module)
    {
        // One item per chart type the module offers; the type of the practitioner's preset for the
        // module, else the first, is selected.
        Transform content = transform.Find("ChartTypeScrollView/Viewport/Content");
        for (int i = content.childCount - 1; i >= 0; --i)
        {
            GameObject item = content.GetChild(i).gameObject;
            // Destroy only takes effect at the end of the frame. Detaching first makes the old
            // items leave the content at once, so _RefreshChartContent, which may run during the
            // loop below, sees only the new items.
            item.transform.parent = null;
            Destroy(item);
        }
        // Cleared so the loop below selects the first item that fits the preset rule.
        _CurrentChartTypeGO = null;

        // Requires CurrentPractionner. A module with no saved preset gets null here, which lets
        // the first offered type be selected.
        Preset modulePreset = SceneScript.GPManager.CurrentPractionner.UserPresets.ContainsKey(module.Id) ? SceneScript.GPManager.CurrentPractionner.UserPresets[module.Id] : null;
        // Only types that have a chart object name get an item, so _RefreshChartContent's lookups
        // succeed. Items follow the order of module.GraphTypes.
        foreach (AModule.GraphType graphType in module.GraphTypes.Where(x => _GraphTypesToStringScrollObjs.ContainsKey(x)))
        {
            GameObject item = Instantiate(Resources.Load("Prefabs/TextItemChart"), content) as GameObject;
            // Reverse lookup by value. Example: HISTOGRAM gives the label Histogramme, which
            // becomes both the item name and its text.
            item.name = _StringToGraphTypes.First(x => x.Value == graphType).Key;
            item.transform.Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = item.name;
            item.AddComponent<MouseEventsAction>().AssignDelegateOnPointerClick(delegate (object obj) { _OnChartTypeClick(item); return 0; });
            // Example: preset RADAR and module types HISTOGRAM then RADAR. Histogram is skipped
            // because the preset differs, and Radar is selected. If the preset's type is not
            // offered, nothing is selected and no chart is drawn until a type is clicked.
            if (_CurrentChartTypeGO == null && (modulePreset == null || modulePreset.GraphType == graphType))
                _OnChartTypeClick(item);
        }
    }

    private void _RefreshModulePropertiesScrollView(AModule module)
    {
        // The parameter items are rebuilt from the ticked session items. The module passed in is
        // not read here.
        var scrollViewContent = InterfaceManager.singleton.graph_parametersContent;
        var sessionContent = InterfaceManager.singleton.graph_sessionContent;

        //Clear all the current UI information of the module
        for (int i = scrollViewContent.transform.childCount - 1; i >= 0; --i)
        {
            // Destroy is deferred to the end of the frame, so until then the old items stay
            // children of the content next to the new ones added below.
            Destroy(scrollViewContent.transform.GetChild(i).gameObject);
        }

        // Session items are named by session Id, so a ticked item is matched back to its session
        // by that name.
        foreach (Transform sessionItem in sessionContent.transform)
        {
            if (sessionItem.GetComponent<Toggle>().isOn)
            {
                Session session = SceneScript.GPManager.SessionManager.Sessions.Find(x => x.Id == sessionItem.name);

                if (session != null)
                {
                    // Only the session's output parameters are listed, in the dictionary's value
                    // order. Each ticked session adds its own full set, and items are not merged
                    // across sessions.
                    List<AParameter> parameters = session.OutputValues.SessionParametersManager.ParameterManager.Parameters.Values.ToList();

                    for (int i = 0; i < parameters.Count; ++i)
                    {
                        AParameter parameter = parameters[i];
                        GameObject parameterItem = Instantiate(Resources.Load("Prefabs/TextItemChart"), scrollViewContent.transform) as GameObject;

                        if (parameterItem != null)
                        {
                            Color instanceColor;
                            ColorUtility.TryParseHtmlString("#FFFFFF4C", out instanceColor);

                            // The item name is the parameter Id. The chart fill methods use it as
                            // the key into both the input and the output parameter dictionaries.
                            parameterItem.name = parameter.Id != null ? parameter.Id.Clone() as string : parameterItem.name;
                            // The item text is the parameter's French name whatever the current
                            // language, or empty when that entry is null.
                            parameterItem.transform.Find("Text").gameObject.GetComponent<TextMeshProUGUI>().text = parameter.Name["French"] != null ? parameter.Name["French"].Clone() as string : string.Empty;
                            parameterItem.GetComponent<Image>().color = instanceColor;

                            ((Toggle)parameterItem.GetComponent<Toggle>()).enabled = true;

                            parameterItem.AddComponent<MouseEventsAction>();
                            parameterItem.GetComponent<MouseEventsAction>().AssignDelegateOnPointerClick(delegate (object obj) { _OnModulePropertyClick(parameterItem); return 0; });
                        }
                    }
                }
            }
        }
    }

    public void ResetCurrentModule()
    {
        // Each Unity object in the chain is tested by its implicit bool, which is false for a null
        // or destroyed object. The session fields are cleared only when the whole chain exists.
        // _CurrentChartTypeGO is left as it is.
        if (InterfaceManager.singleton && InterfaceManager.singleton.sceneScript && InterfaceManager.singleton.sceneScript.GPManager)
            InterfaceManager.singleton.sceneScript.GPManager.CurrentSession = null;
        if (InterfaceManager.singleton && InterfaceManager.singleton.sceneScript && InterfaceManager.singleton.sceneScript.GPManager)
            InterfaceManager.singleton.sceneScript.GPManager.CurrentSessionGO = null;
        CurrentModuleGO = null;
    }

    /// <summary>
    /// Polling flags read once a second by _ThreadRefreshCoroutine. Each refresh method clears its
    /// own flag as its first step, so a flag set during a refresh is handled on the next tick.
    /// </summary>
    public bool _needRefreshModules = false;
    public bool _needRefreshSessions = false;

    private void _RefreshSessionScrollView()
    {
        // Clears the flag, resets the graph manager's type and the current session, then rebuilds
        // the session list for the selected module. Session ids that were ticked before are ticked
        // again.
        _needRefreshSessions = false;
        // FindObjectOfType returns null when no GraphManager is active in the scene, so one must
        // exist for this refresh to run.
        Object.FindObjectOfType<GraphManager>().SetType();
        Interface.InterfaceManager.singleton.sceneScript.GPManager.CurrentSession = null;

        var sessionContent = InterfaceManager.singleton.graph_sessionContent;
        List<string> selectedSession = new List<string>();

        // The ticked ids are read before the items are destroyed, so a session keeps its tick
        // across the rebuild.
        foreach (Transform sessionItem in sessionContent.transform)
        {
            if (sessionItem.gameObject.GetComponent<Toggle>().isOn)
            {
                selectedSession.Add(sessionItem.gameObject.name);
            }
        }

        for (int i = sessionContent.transform.childCount - 1; i >= 0; --i)
        {
            Destroy(sessionContent.transform.GetChild(i).gameObject);
        }

        System.DateTime maxTime = new System.DateTime(0);


        // Runs after the old items are destroyed, so with no module selected the session list ends
        // up empty.
        if (CurrentModuleGO == null)
            return;

        for (int i = 0; i < SceneScript.GPManager.SessionManager.Sessions.Count; i++)
        {
            Session session = SceneScript.GPManager.SessionManager.Sessions[i];
            // A session is listed when it uses the selected module and its Id is in the current
            // patient's SessionsID list. The list follows the order of SessionManager.Sessions.
            if (session != null && session.SelectedModuleID == CurrentModuleGO.name && SceneScript.GPManager.CurrentPatient.SessionsID.Contains(session.Id))
            {

                GameObject instanceSessionInfo = Instantiate(Resources.Load("Prefabs/SessionPrefab"), sessionContent.transform) as GameObject;

                if (instanceSessionInfo != null)
                {
                    instanceSessionInfo.GetComponent<Toggle>().enabled = true;

                    // A session with no end date uses DateTime(0), whose Ticks are 0, so its date
                    // text below is left empty.
                    System.DateTime endData = session.EndDate ?? new System.DateTime(0);

                    AModule moduleAssigned = (session.SelectedModuleID != null && session.SelectedModuleID != string.Empty) ? SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == session.SelectedModuleID) : null;

                    instanceSessionInfo.name = (session.Id != null) ? session.Id.Clone() as string : instanceSessionInfo.name;
                    string label = (moduleAssigned != null && moduleAssigned.Name != null) ? moduleAssigned.Name.Clone() as string : string.Empty;

                    instanceSessionInfo.transform.Find("ModuleInfos/Date").gameObject.GetComponent<TextMeshProUGUI>().text = (endData.Ticks > 0) ? InterfaceManager.DateToString(endData) : string.Empty;

                    instanceSessionInfo.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().sprite = InterfaceManager.singleton.GetSpriteFromModule(moduleAssigned);
                    instanceSessionInfo.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color = Color.white;

                    string[] splittedCases = label.Split(';');
                    if (splittedCases.Length > 3)
                        label = splittedCases[3];
                    else
                        label = splittedCases[0];

                    label = InterfaceManager.GetModuleName(moduleAssigned);
                    // result ends as the text of the last IsDirector input parameter met, or empty
                    // when the session has none.
                    string result = string.Empty;
                    foreach (var param in session.InputValues.SessionParametersManager.ParameterManager.Parameters.Values)
                    {
                        if (param.IsDirector == true)
                        {
                            result = InterfaceManager.GetStringFromParameter(param);
                        }
                    }

                    foreach (var param in session.InputValues.SessionParametersManager.ParameterManager.Parameters.Values)
                    {
                        if (param.IsDirector == true)
                        {
                            result = InterfaceManager.GetStringFromParameter(param);
                        }
                    }
                    // Example: module name X and a director value 5 give X (5); with no director
                    // value the text is just X. Carriage returns are removed from the whole label.
                    instanceSessionInfo.transform.Find("ModuleInfos/ModuleName").gameObject.GetComponent<TextMeshProUGUI>().text = (label + (((result == string.Empty) ? string.Empty : (" (" + result + ")")))).Replace("\r", string.Empty);
                    // Unlike module and parameter items, no MouseEventsAction is added here, so
                    // the session prefab must already carry one.
                    instanceSessionInfo.GetComponent<MouseEventsAction>().AssignDelegateOnPointerClick(delegate (object obj) { OnSessionClick(instanceSessionInfo); return 0; });
                    // Every new session item starts unticked. Only sessions ticked before the
                    // rebuild are ticked again below.
                    instanceSessionInfo.GetComponent<Toggle>().isOn = false;
                    if (i == -1 || session.EndDate > maxTime)
                    {
                        maxTime = session.EndDate ?? new System.DateTime(0);
                    }
                    if (selectedSession.Contains(instanceSessionInfo.name))
                    {
                        // isOn is set before OnSessionClick, so the item is painted as selected
                        // and its parameters are listed. LoadParams then reloads its scroll view
                        // for the restored selection.
                        instanceSessionInfo.GetComponent<MouseEventsAction>().OnPointerClick(null);
                        instanceSessionInfo.GetComponent<Toggle>().isOn = true;
                        OnSessionClick(instanceSessionInfo);
                        FindObjectOfType<LoadParams>().LoadScrollView(false);
                        Debug.Log("ChartPanelScript Refresh");
                    }
                }
            }
        }
    }

    private void _RefreshChartContent()
    {
        Debug.LogWarning("Refresh chart content");

        // Shows the selected chart object and hides the chart object of every other listed type.
        // It then fills the shown chart through the method for its type.
        GameObject ChartTypeScrollScroller = transform.Find("ChartTypeScrollView/Viewport/Content").gameObject;
        GameObject CurrentChartGO = null;
        _GraphType = AModule.GraphType.UNKNOWN;

        //Work on the selected charttypes
        for (int i = 0; i < ChartTypeScrollScroller.transform.childCount; i++)
        {
            //Parse the selected chart type (send activation change)
            if (ChartTypeScrollScroller.transform.GetChild(i).gameObject == _CurrentChartTypeGO)
            {
                // Example: the selected item Radar maps to RADAR, whose chart object is
                // ChartScroller/Viewport/Content/RadarChart. A chart object whose type has no item
                // is neither shown nor hidden here and keeps its last state.
                _GraphType = _StringToGraphTypes[ChartTypeScrollScroller.transform.GetChild(i).gameObject.name];
                CurrentChartGO = transform.Find("ChartScroller/Viewport/Content/" + _GraphTypesToStringScrollObjs[_GraphType]).gameObject;
                CurrentChartGO.SetActive(true);
            }
            else
            {
                transform.Find("ChartScroller/Viewport/Content/" + _GraphTypesToStringScrollObjs[_StringToGraphTypes[ChartTypeScrollScroller.transform.GetChild(i).gameObject.name]]).gameObject.SetActive(false);
            }
        }

        // UNKNOWN, or any type without a case, fills nothing.
        switch (_GraphType)
        {
            case AModule.GraphType.HISTOGRAM:
                _RefreshHistogramValues();
                break;
            case AModule.GraphType.LINECHART:
                _RefreshLineChartValues();
                break;
            case AModule.GraphType.RADAR:
                _RefreshRadarValues();
                break;
            case AModule.GraphType.PIE:
                _RefreshPieValues();
                break;
            case AModule.GraphType.VVSCHART:
                _RefreshVVSChartValues();
                break;
        }
    }

    /// <summary>
    /// Convert the JObject corresponding to the data in it according to the parameter associated to the JObject which is in the parameter's content
    /// The objProperty is modified as reference type, or return itself
    /// </summary>
    /// <param name="objProperty"></param>
    /// <returns></returns>
    private object _ConvertIntoCorrectType(ref object objProperty)
    {
        if (objProperty is Newtonsoft.Json.Linq.JObject)
        {
            Newtonsoft.Json.Linq.JObject jObjProperty = objProperty as Newtonsoft.Json.Linq.JObject;
            if (jObjProperty != null)
            {
                // The slider form is tried first, and its DefaultValue replaces the object
                // whenever that conversion returns an instance.
                SliderInfo sliderInfoProperty = jObjProperty.ToObject<SliderInfo>();
                DropdownInfo dropdownInfoProperty = jObjProperty.ToObject<DropdownInfo>();
                if (sliderInfoProperty != null)
                {
                    objProperty = sliderInfoProperty.DefaultValue;
                }
                else if (dropdownInfoProperty != null && dropdownInfoProperty.Options != null && dropdownInfoProperty.IndexSelected >= 0 && dropdownInfoProperty.IndexSelected < dropdownInfoProperty.Options.Count)
                {
                    objProperty = dropdownInfoProperty.Options[dropdownInfoProperty.IndexSelected];
                }
            }
        }
        return objProperty;
    }

    private void _RefreshHistogramValues(CanvasBarChart canvasBarChartInstance = null)
    {

        // The histogram is rebuilt from nothing on each call: the legend is bound to it and its
        // categories and groups are cleared.
        CanvasBarChart CurrentChart = transform.Find("ChartScroller/Viewport/Content/" + _GraphTypesToStringScrollObjs[AModule.GraphType.HISTOGRAM]).gameObject.GetComponent<CanvasBarChart>();
        GameObject sessionContent = transform.Find("SessionScrollView/Viewport/Content").gameObject;
        GameObject modulePropertiesContent = transform.Find("ModulePropertiesScrollView/Viewport/Content").gameObject;
        List<string> sessionDatesSelected = new List<string>();
        //Enable 
        transform.Find("ModulePropertiesButtonContainer/InputButton").gameObject.SetActive(true);

        transform.Find("LegendScroller/Viewport/Content").gameObject.GetComponent<CanvasLegend>().Chart = CurrentChart;
        CurrentChart.DataSource.AutomaticMaxValue = true;
        CurrentChart.DataSource.ClearCategories();
        CurrentChart.DataSource.ClearGroups();

        // Toutes les sessions
        for (int i = 0; i < sessionContent.transform.childCount; ++i)
        {
            // Séance choisi
            GameObject sessionItem = sessionContent.transform.GetChild(i).gameObject;
            if (sessionItem.GetComponent<Toggle>().isOn)
            {
                Session session = SceneScript.GPManager.SessionManager.Sessions.Find(x => x.Id == sessionItem.name);
                // The list holds session Ids. It skips a second item for the same session, and its
                // count of 1 marks the first processed session.
                if (session == null || sessionDatesSelected.Contains(session.Id))
                    continue;
                sessionDatesSelected.Add(session.Id);

                // Tous les params possibles
                for (int j = 0; j < modulePropertiesContent.transform.childCount; j++)
                {
                    // Param choisi
                    GameObject paramItem = modulePropertiesContent.transform.GetChild(j).gameObject;
                    if (sessionDatesSelected.Count == 1 && paramItem.GetComponent<Toggle>().isOn)
                    {
                        // One group is added per ticked parameter, on the first ticked session.
                        CurrentChart.DataSource.AddGroup(paramItem.name);
                    }
                    // Si l'item est selectionner et que l'input ou output est selection

                    if (paramItem.GetComponent<Toggle>().isOn)
                    {

                        // On ajoute la donnée
                        double currentValue = 0;
                        bool canAddAtEnd = false;
                        // The input value is read once per parameter, null when the session's
                        // input set lacks the Id, and converted before the Input toggle is
                        // checked.
                        object currentObject = session.InputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(paramItem.name) ? session.InputValues.SessionParametersManager.ParameterManager.Parameters[
                            paramItem.name].Content : null;
                        _ConvertIntoCorrectType(ref currentObject);
                        if (transform.Find("ModulePropertiesButtonContainer/InputButton").GetComponent<Toggle>().isOn)
                        {
                            // Categories are created only while handling the first ticked
                            // session. Later sessions reuse them.
                            if (sessionDatesSelected.Count == 1)
                            {
                                try
                                {
                                    // A category that already exists raises
                                    // ChartDuplicateItemException, which is ignored, so the
                                    // existing category keeps its material.
                                    CurrentChart.DataSource.AddCategory("Input", Instantiate(Resources.Load("Materials/2")) as Material);
                                }
                                catch (ChartAndGraph.Exceptions.ChartDuplicateItemException)
                                {

                                }
                            }

                            if (session.InputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(
                                    paramItem.name))
                            {
                                // Accepts a boxed int, float, double or long, or a string that
                                // double.TryParse accepts under the current culture, which writes
                                // currentValue directly. Example: "12.5" gives 12.5. A bool, null
                                // or unconverted JObject is skipped.
                                if (
                                    currentObject is int ||
                                    currentObject is float ||
                                    currentObject is double ||
                                    currentObject is long ||
                                    (currentObject is string && double.TryParse(currentObject as string, out currentValue))
                                )
                                {
                                    canAddAtEnd = true;
                                }

                                if (canAddAtEnd == true)
                                {
                                    // Unboxing needs the exact boxed type, since casting a boxed
                                    // long to int throws. Each type therefore gets its own branch,
                                    // and a parsed string keeps the value TryParse wrote.
                                    if (currentObject is int)
                                    {
                                        currentValue = (int)currentObject;
                                    }
                                    else if (currentObject is float)
                                    {
                                        currentValue = (float)currentObject;
                                    }
                                    else if (currentObject is double)
                                    {
                                        currentValue = (double)currentObject;
                                    }
                                    else if (currentObject is long)
                                    {
                                        currentValue = (long)currentObject;
                                    }
                                    // This is the histogram's single "Input" category. Each
                                    // parameter's value goes under the parameter's group.
                                    CurrentChart.DataSource.SetValue("Input", paramItem.name, currentValue);
                                }
                            }
                        }
                        if (transform.Find("ModulePropertiesButtonContainer/OutputButton").GetComponent<Toggle>().isOn)
                        {
                            if (sessionDatesSelected.Count == 1)
                            {

                                try
                                {
                                    // Same rule as the Input category: created on the first
                                    // processed session, and a duplicate is ignored.
                                    CurrentChart.DataSource.AddCategory("Output", Instantiate(Resources.Load("Materials/3")) as Material);
                                }
                                catch (ChartAndGraph.Exceptions.ChartDuplicateItemException)
                                {

                                }
                            }
                            if (session.OutputValues.SessionParametersManager.ParameterManager
                                    .Parameters.ContainsKey(paramItem.name))
                            {
                                // The output side reads its own value from OutputValues and
                                // replaces the input object before converting and testing it.
                                currentObject = session.OutputValues.SessionParametersManager.ParameterManager.Parameters[paramItem.name].Content;
                                _ConvertIntoCorrectType(ref currentObject);
                                if (
                                    currentObject is int ||
                                    currentObject is float ||
                                    currentObject is double ||
                                    currentObject is long ||
                                    (currentObject is string && double.TryParse(currentObject as string, out currentValue))
                                )
                                {
                                    canAddAtEnd = true;
                                }
                                if (canAddAtEnd == true)
                                {
                                    if (currentObject is int)
                                    {
                                        currentValue = (int)currentObject;
                                    }
                                    else if (currentObject is float)
                                    {
                                        currentValue = (float)currentObject;
                                    }
                                    else if (currentObject is double)
                                    {
                                        currentValue = (double)currentObject;
                                    }
                                    else if (currentObject is long)
                                    {
                                        currentValue = (long)currentObject;
                                    }
                                    CurrentChart.DataSource.SetValue("Output", paramItem.name, currentValue);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void _RefreshLineChartValues()
    {
        // The line chart is cleared and refilled on every call. Each ticked parameter gets one
        // series per direction, named Input or Output followed by the parameter Id, and each
        // ticked session adds one point to it.
        GraphChart CurrentChart = transform.Find("ChartScroller/Viewport/Content/" + _GraphTypesToStringScrollObjs[AModule.GraphType.LINECHART]).gameObject.GetComponent<GraphChart>();
        GameObject sessionContent = transform.Find("SessionScrollView/Viewport/Content").gameObject;
        GameObject modulePropertiesContent = transform.Find("ModulePropertiesScrollView/Viewport/Content").gameObject;

        //Enable 
        transform.Find("ModulePropertiesButtonContainer/InputButton").gameObject.SetActive(true);


        transform.Find("LegendScroller/Viewport/Content").gameObject.GetComponent<CanvasLegend>().Chart = CurrentChart;
        // Clearing the data source removes all earlier series, so a parameter that is no longer
        // ticked disappears from the chart.
        CurrentChart.DataSource.Clear();


        //Work on the charttypes
        for (int i = 0; i < sessionContent.transform.childCount; ++i)
        {
            GameObject sessionItem = sessionContent.transform.GetChild(i).gameObject;
            if (sessionItem.GetComponent<Toggle>().isOn)
            {
                Session session = SceneScript.GPManager.SessionManager.Sessions.Find(x => x.Id == sessionItem.name);
                if (session == null)
                    continue;
                for (int j = 0; j < modulePropertiesContent.transform.childCount; j++)
                {
                    GameObject modulePropertyItem = modulePropertiesContent.transform.GetChild(j).gameObject;
                    if (modulePropertyItem.GetComponent<Toggle>().isOn)
                    {
                        // On ajoute la donnée
                        double currentValue = 0;
                        bool canAddAtEnd = false;
                        object currentObject = session.InputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(modulePropertyItem.name) ? session.InputValues.SessionParametersManager.ParameterManager.Parameters[
                            modulePropertyItem.name].Content : null;
                        _ConvertIntoCorrectType(ref currentObject);
                        if (transform.Find("ModulePropertiesButtonContainer/InputButton").GetComponent<Toggle>().isOn)
                        {
                            // The HasCategory test makes creation happen once. Example: parameter
                            // Id Speed gets the series InputSpeed the first time a ticked session
                            // reaches it, and later sessions only add points.
                            if (CurrentChart.DataSource.HasCategory("Input" + modulePropertyItem.name) == false)
                            {
                                CurrentChart.DataSource.AddCategory("Input" + modulePropertyItem.name, SceneScript.LineMaterial, 4, default(MaterialTiling), SceneScript.InnerFillMaterial, true, SceneScript.PointMaterial, 10);
                                CurrentChart.DataSource.Set2DCategoryPrefabs("Input" + modulePropertyItem.name, SceneScript.LineHover, SceneScript.PointHover);
                            }

                            if (
                              session.InputValues.SessionParametersManager.ParameterManager
                                .Parameters.ContainsKey(modulePropertyItem.name)
                            )
                            {
                                if (
                                    currentObject is int ||
                                    currentObject is float ||
                                    currentObject is double ||
                                    currentObject is long ||
                                    (currentObject is string && double.TryParse(currentObject as string, out currentValue))
                                )
                                {
                                    canAddAtEnd = true;
                                }

                                if (
                                    canAddAtEnd == true
                                )
                                {
                                    if (currentObject is int)
                                    {
                                        currentValue = (int)currentObject;
                                    }
                                    else if (currentObject is float)
                                    {
                                        currentValue = (float)currentObject;
                                    }
                                    else if (currentObject is double)
                                    {
                                        currentValue = (double)currentObject;
                                    }
                                    else if (currentObject is long)
                                    {
                                        currentValue = (long)currentObject;
                                    }
                                    // A point is added only if its category exists, as it does from
                                    // the first ticked session with this direction on.
                                    if (CurrentChart.DataSource.HasCategory("Input" + modulePropertyItem.name))
                                    {
                                        // The point's x is the session's end date, or DateTime(0)
                                        // when it has none. Example: two ticked sessions with
                                        // values 3 and 5 give two points on InputSpeed, one at
                                        // each session's end date.
                                        CurrentChart.DataSource.AddPointToCategory("Input" + modulePropertyItem.name, session.EndDate ?? new System.DateTime(0), currentValue);
                                    }
                                }
                            }
                        }
                        if (transform.Find("ModulePropertiesButtonContainer/OutputButton").GetComponent<Toggle>().isOn)
                        {
                            // The output series is built like the input one, under the Output
                            // prefix.
                            if (CurrentChart.DataSource.HasCategory("Output" + modulePropertyItem.name) == false)
                            {
                                CurrentChart.DataSource.AddCategory("Output" + modulePropertyItem.name, SceneScript.LineMaterial, 4, default(MaterialTiling), SceneScript.InnerFillMaterial, true, SceneScript.PointMaterial, 10);
                                CurrentChart.DataSource.Set2DCategoryPrefabs("Output" + modulePropertyItem.name, SceneScript.LineHover, SceneScript.PointHover);
                            }

                            if (
                                session.OutputValues.SessionParametersManager.ParameterManager
                                    .Parameters.ContainsKey(modulePropertyItem.name)
                            )
                            {
                                currentObject = session.OutputValues.SessionParametersManager.ParameterManager.Parameters[modulePropertyItem.name].Content;
                                _ConvertIntoCorrectType(ref currentObject);
                                if (
                                    currentObject is int ||
                                    currentObject is float ||
                                    currentObject is double ||
                                    currentObject is long ||
                                    (currentObject is string && double.TryParse(currentObject as string, out currentValue))
                                )
                                {
                                    canAddAtEnd = true;
                                }

                                if (
                                    canAddAtEnd == true
                                )
                                {
                                    if (currentObject is int)
                                    {
                                        currentValue = (int)currentObject;
                                    }
                                    else if (currentObject is float)
                                    {
                                        currentValue = (float)currentObject;
                                    }
                                    else if (currentObject is double)
                                    {
                                        currentValue = (double)currentObject;
                                    }
                                    else if (currentObject is long)
                                    {
                                        currentValue = (long)currentObject;
                                    }
                                    if (CurrentChart.DataSource.HasCategory("Output" + modulePropertyItem.name))
                                    {
                                        CurrentChart.DataSource.AddPointToCategory("Output" + modulePropertyItem.name, session.EndDate ?? new System.DateTime(0), currentValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void _RefreshRadarValues()
    {
        // The radar chart is cleared and refilled. Each ticked parameter is one axis, a group
        // named by its Id, and each direction of a parameter is one category.
        CanvasRadarChart CurrentChart = transform.Find("ChartScroller/Viewport/Content/" + _GraphTypesToStringScrollObjs[AModule.GraphType.RADAR]).gameObject.GetComponent<CanvasRadarChart>();
        GameObject sessionContent = transform.Find("SessionScrollView/Viewport/Content").gameObject;
        GameObject modulePropertiesContent = transform.Find("ModulePropertiesScrollView/Viewport/Content").gameObject;

        //Enable 
        transform.Find("ModulePropertiesButtonContainer/InputButton").gameObject.SetActive(true);

        transform.Find("LegendScroller/Viewport/Content").gameObject.GetComponent<CanvasLegend>().Chart = CurrentChart;
        CurrentChart.DataSource.ClearCategories();
        CurrentChart.DataSource.ClearGroups();


        // Categories are added on the first ticked session.
        int firstTicked = -1;
        //Work on the charttypes
        for (int i = 0; i < sessionContent.transform.childCount; ++i)
        {
            GameObject sessionItem = sessionContent.transform.GetChild(i).gameObject;
            if (sessionItem.GetComponent<Toggle>().isOn)
            {
                Session session = SceneScript.GPManager.SessionManager.Sessions.Find(x => x.Id == sessionItem.name);
                if (session == null)
                    continue;
                // firstTicked is the list index of the first ticked item whose session exists, so
                // categories are created only while that session is handled.
                if (firstTicked < 0)
                    firstTicked = i;
                for (int j = 0; j < modulePropertiesContent.transform.childCount; j++)
                {
                    GameObject modulePropertyItem = modulePropertiesContent.transform.GetChild(j).gameObject;
                    if (modulePropertyItem.GetComponent<Toggle>().isOn)
                    {
                        // On ajoute la donnée
                        double currentValue = 0;
                        bool canAddAtEnd = false;
                        object currentObject = session.InputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(modulePropertyItem.name) ? session.InputValues.SessionParametersManager.ParameterManager.Parameters[
                            modulePropertyItem.name].Content : null;
                        _ConvertIntoCorrectType(ref currentObject);
                        if (transform.Find("ModulePropertiesButtonContainer/InputButton").GetComponent<Toggle>().isOn)
                        {
                            if (i == firstTicked)
                            {
                                // Example: parameters A and B ticked with Input on give the
                                // categories InputA and InputB and the groups A and B. InputA gets
                                // its value on axis A and InputB on axis B.
                                CurrentChart.DataSource.AddCategory("Input" + modulePropertyItem.name, new LineRendererPathGenerator(), SceneScript.LineMaterial, 4, null, SceneScript.PointMaterial, 10, null);
                            }

                            if (session.InputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(
                                    modulePropertyItem.name))
                            {
                                if (
                                    currentObject is int ||
                                    currentObject is float ||
                                    currentObject is double ||
                                    currentObject is long ||
                                    (currentObject is string && double.TryParse(currentObject as string, out currentValue))
                                )
                                {
                                    canAddAtEnd = true;
                                }

                                if (canAddAtEnd == true)
                                {
                                    if (currentObject is int)
                                    {
                                        currentValue = (int)currentObject;
                                    }
                                    else if (currentObject is float)
                                    {
                                        currentValue = (float)currentObject;
                                    }
                                    else if (currentObject is double)
                                    {
                                        currentValue = (double)currentObject;
                                    }
                                    else if (currentObject is long)
                                    {
                                        currentValue = (long)currentObject;
                                    }
                                    if (session.InputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(modulePropertyItem.name))
                                    {
                                        // The group name equals the parameter item name, so the
                                        // value set below lands on that parameter's axis. A later
                                        // session, or the output side, finds the group there.
                                        try
                                        {
                                            CurrentChart.DataSource.AddGroup(modulePropertyItem.name);
                                        }
                                        catch (ChartAndGraph.Exceptions.ChartDuplicateItemException)
                                        {
                                        }
                                        CurrentChart.DataSource.SetValue("Input" + modulePropertyItem.name, modulePropertyItem.name, currentValue);
                                    }
                                }
                            }
                        }
                        if (transform.Find("ModulePropertiesButtonContainer/OutputButton").GetComponent<Toggle>().isOn)
                        {
                            if (i == firstTicked)
                            {
                                CurrentChart.DataSource.AddCategory("Output" + modulePropertyItem.name, new LineRendererPathGenerator(), SceneScript.LineMaterial, 4, null, SceneScript.PointMaterial, 10, null);
                            }

                            if (session.OutputValues.SessionParametersManager.ParameterManager
                                    .Parameters.ContainsKey(modulePropertyItem.name))
                            {
                                // The output value is read from OutputValues and converted before
                                // the same numeric test as the input side.
                                currentObject = session.OutputValues.SessionParametersManager.ParameterManager.Parameters[modulePropertyItem.name].Content;
                                _ConvertIntoCorrectType(ref currentObject);
                                if (
                                    currentObject is int ||
                                    currentObject is float ||
                                    currentObject is double ||
                                    currentObject is long ||
                                    (currentObject is string && double.TryParse(currentObject as string, out currentValue))
                                )
                                {
                                    canAddAtEnd = true;
                                }

                                if (canAddAtEnd == true)
                                {
                                    if (currentObject is int)
                                    {
                                        currentValue = (int)currentObject;
                                    }
                                    else if (currentObject is float)
                                    {
                                        currentValue = (float)currentObject;
                                    }
                                    else if (currentObject is double)
                                    {
                                        currentValue = (double)currentObject;
                                    }
                                    else if (currentObject is long)
                                    {
                                        currentValue = (long)currentObject;
                                    }
                                    if (session.OutputValues.SessionParametersManager.ParameterManager.Parameters.ContainsKey(modulePropertyItem.name))
                                    {
                                        try
                                        {
                                            CurrentChart.DataSource.AddGroup(modulePropertyItem.name);
                                        }
                                        catch (ChartAndGraph.Exceptions.ChartDuplicateItemException)
                                        {
                                        }
                                        CurrentChart.DataSource.SetValue("Output" + modulePropertyItem.name, modulePropertyItem.name, currentValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    private void _RefreshPieValues()
    {
        transform.Find("ModulePropertiesButtonContainer/InputButton").gameObject.SetActive(true);
    }

    private void _RefreshVVSChartValues()
    {
        // The VVS chart uses output values only, so the Input button is hidden and its state is
        // ignored here.
        VVSChartModifier chart = transform.Find("ChartScroller/Viewport/Content/" + _GraphTypesToStringScrollObjs[AModule.GraphType.VVSCHART]).gameObject.GetComponent<VVSChartModifier>();
        GameObject sessionContent = transform.Find("SessionScrollView/Viewport/Content").gameObject;
        GameObject modulePropertiesContent = transform.Find("ModulePropertiesScrollView/Viewport/Content").gameObject;

        //Disable
        transform.Find("ModulePropertiesButtonContainer/InputButton").gameObject.SetActive(false);



        // All earlier values are removed, so the chart shows only the sessions ticked now.
        chart.ClearAllValues();



        //Work on the charttypes
        for (int i = 0; i < sessionContent.transform.childCount; ++i)
        {
            GameObject sessionItem = sessionContent.transform.GetChild(i).gameObject;
            if (sessionItem.GetComponent<Toggle>().isOn)
            {
                Session session = SceneScript.GPManager.SessionManager.Sessions.Find(x => x.Id == sessionItem.name);
                if (session == null)
                    continue;
                for (int j = 0; j < modulePropertiesContent.transform.childCount; j++)
                {
                    GameObject modulePropertyItem = modulePropertiesContent.transform.GetChild(j).gameObject;
                    // A value is added only when the parameter item is ticked and the Output
                    // toggle is on.
                    if (modulePropertyItem.GetComponent<Toggle>().isOn && transform.Find("ModulePropertiesButtonContainer/OutputButton").GetComponent<Toggle>().isOn)
                    {
                        // The item name is the parameter Id, so only the three Ids listed here
                        // feed the chart, and every other ticked parameter is ignored.
                        switch (modulePropertyItem.name)
                        {
                            case "Moyenne":
                                // Convert.ToInt32 rounds a double to the nearest integer, with
                                // halves going to the even one: 2.5 gives 2 and 3.5 gives 4. A
                                // non-numeric string throws FormatException, and an Id missing
                                // from the outputs throws KeyNotFoundException.
                                chart.AddAverageValue(System.Convert.ToInt32(session.OutputValues.SessionParametersManager.ParameterManager.Parameters[modulePropertyItem.name].Content));
                                break;
                            case "Moyenne sans min et max":
                                chart.AddAverageWithoutMinMaxValue(System.Convert.ToInt32(session.OutputValues.SessionParametersManager.ParameterManager.Parameters[modulePropertyItem.name].Content));
                                break;
                            case "Angle de tête":
                                chart.AddHeadAngleValue(System.Convert.ToInt32(session.OutputValues.SessionParametersManager.ParameterManager.Parameters[modulePropertyItem.name].Content));
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
    }

    public Vector2 DumpRenderTexture(RenderTexture rt, string filePath, Vector2 sizeFit = default(Vector2))
    {
        Debug.Log("DumpRenderTexture");
        // The camera renders once into its target, which ScreenShot set to rt. ReadPixels then
        // copies from the active render texture, so rt is made active and the previous one is put
        // back afterwards.
        ScreenshotCamera.Render();
        RenderTexture lastRT = RenderTexture.active;
        Texture2D tex = new Texture2D(rt.width, rt.height);
        tex.filterMode = FilterMode.Point;
        tex.anisoLevel = 8;
        RenderTexture.active = rt;
        tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        tex.Apply();

        // The image is only ever shrunk, keeping its aspect ratio. Example: 2000x1000 with sizeFit
        // 1500x1650 gives scale 0.75 and 1.65, the smaller 0.75 wins, and the image becomes
        // 1500x750. If both scales are at least 1 it stays as it is.
        if (sizeFit.x > 0 && sizeFit.y > 0)
        {
            Vector2 scale = new Vector2(sizeFit.x / tex.width, sizeFit.y / tex.height);
            if (scale.x < 1.0f || scale.y < 1.0f)
                TextureScale.Bilinear(tex, (int)(scale.x < scale.y ? tex.width * scale.x : tex.width * scale.y), (int)(scale.x < scale.y ? tex.height * scale.x : tex.height * scale.y));
        }

        //...you can save it to disk
        File.WriteAllBytes(filePath + ".jpg", tex.EncodeToJPG(100));

        RenderTexture.active = lastRT;
        // Destroy is deferred to the end of the frame, so the size below is still read.
        Destroy(tex);

        Debug.Log(tex.width + " - " + tex.height);
        return new Vector2(tex.width, tex.height);
    }

    

    public Vector2 ExportChartToPNG(string filePath = "", Vector2 sizeFit = default(Vector2))
    {
        Debug.Log("Destoy");
        // Empties the three screenshot containers, then places a copy of the visible chart and of
        // each active legend on the screenshot canvas. Removal is deferred to the end of the
        // frame.
        for (int i = ScreenshotCanvas.transform.Find("ChartContainer").childCount - 1; i >= 0; --i)
        {
            Destroy(ScreenshotCanvas.transform.Find("ChartContainer").GetChild(i).gameObject);
        }

        for (int i = ScreenshotCanvas.transform.Find("FullsizeChartContainer").childCount - 1; i >= 0; --i)
        {
            Destroy(ScreenshotCanvas.transform.Find("FullsizeChartContainer").GetChild(i).gameObject);
        }

        for (int i = ScreenshotCanvas.transform.Find("LegendContainer").childCount - 1; i >= 0; --i)
        {
            Destroy(ScreenshotCanvas.transform.Find("LegendContainer").GetChild(i).gameObject);
        }

        GameObject chartType = null;
        GameObject graphManager = FindObjectOfType<GraphManager>().gameObject;
        // The chart to copy is the first child of the GraphManager object that is active in the
        // hierarchy. When none is, chartType stays null and Instantiate below throws.
        foreach (Transform child in graphManager.transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                chartType = child.gameObject;
                break;
            }
        }

        GameObject lgds = InterfaceManager.singleton.legendContent;
        // Only active legend objects are copied, so the capture holds the legend of the chart now
        // shown.
        foreach (Transform lgdType in lgds.transform)
        {
            if (lgdType.gameObject.activeSelf)
            {
                Instantiate(lgdType.gameObject, ScreenshotCanvas.transform.Find("LegendContainer"));
            }
        }

        GameObject instance = Instantiate(chartType, ScreenshotCanvas.transform.Find("ChartContainer"));
        Vector2 probableSizeDelta = instance.GetComponent<RectTransform>().sizeDelta;
        probableSizeDelta.y = 362;
        probableSizeDelta.x = instance.GetComponent<Graph>().GetRatio() / probableSizeDelta.y;
        // The copy is centred with zero size and set to fit its parent. Its AspectRatioFitter then
        // sizes it inside ChartContainer by its own ratio.
        instance.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
        instance.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
        instance.GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.FitInParent;
        instance.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        instance.GetComponent<RectTransform>().sizeDelta = Vector2.zero;


        return Vector2.zero;
    }

    public Vector2 ScreenShot(string filePath, Vector2 sizeFit)
    {
        Debug.Log("SreenShot");

        Rect chartContainerRect = ScreenshotCanvas.transform.Find("ChartContainer").GetComponent<RectTransform>().rect;
        Rect legendContainerRect = ScreenshotCanvas.transform.Find("LegendContainer").GetComponent<RectTransform>().rect;



        // The texture matches the canvas rect in pixels, with fractions cut by the int cast, so
        // 1920.6 becomes 1920.
        _RenderTexture = new RenderTexture((int)ScreenshotCanvas.GetComponent<RectTransform>().rect.width, (int)ScreenshotCanvas.GetComponent<RectTransform>().rect.height, 32);
        _RenderTexture.antiAliasing = 8;
        _RenderTexture.filterMode = FilterMode.Bilinear;
        ScreenshotCamera.targetTexture = _RenderTexture;

        Vector2 ret = DumpRenderTexture(_RenderTexture, filePath, sizeFit);
        // The camera's target is cleared so it no longer renders into the capture texture, which
        // is then released.
        ScreenshotCamera.targetTexture = null;
        Destroy(_RenderTexture);
        return ret;
    }

    public void ResizeHistogramGameObject()
    {
        GameObject CurrentChart = transform.Find("ChartScroller/Viewport/Content/Histogram").gameObject;
        GameObject contentCharts = transform.Find("ChartScroller/Viewport/Content").gameObject;
        // The histogram's width is set to the chart's TotalWidth with its height kept. The layout
        // group is switched off and on so the content lays its children out again with the new
        // size.
        CurrentChart.GetComponent<RectTransform>().sizeDelta = new Vector2(CurrentChart.GetComponent<CanvasBarChart>().TotalWidth, CurrentChart.GetComponent<RectTransform>().sizeDelta.y);
        contentCharts.GetComponent<HorizontalLayoutGroup>().enabled = false;
        contentCharts.GetComponent<HorizontalLayoutGroup>().enabled = true;
        // RectOffset takes left, right, top, bottom in that order.
        contentCharts.GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(60, 32, 76, 32);
    }

    /// <summary>
    /// Same as the overload above, for a given histogram whose parent must carry the
    /// HorizontalLayoutGroup.
    /// </summary>
    public void ResizeHistogramGameObject(GameObject GO)
    {
        GameObject CurrentChart = GO;
        GameObject contentCharts = GO.transform.parent.gameObject;
        CurrentChart.GetComponent<RectTransform>().sizeDelta = new Vector2(CurrentChart.GetComponent<CanvasBarChart>().TotalWidth, CurrentChart.GetComponent<RectTransform>().sizeDelta.y);
        contentCharts.GetComponent<HorizontalLayoutGroup>().enabled = false;
        contentCharts.GetComponent<HorizontalLayoutGroup>().enabled = true;
        contentCharts.GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(60, 32, 76, 32);
    }

    public void ResizeLineChartGameObject()
    {
        GameObject CurrentChart = transform.Find("ChartScroller/Viewport/Content/Line").gameObject;
        GameObject contentCharts = transform.Find("ChartScroller/Viewport/Content").gameObject;
        // The off/on switch forces the layout group to lay out again. The padding order is left,
        // right, top, bottom.
        contentCharts.GetComponent<HorizontalLayoutGroup>().enabled = false;
        contentCharts.GetComponent<HorizontalLayoutGroup>().enabled = true;
        contentCharts.GetComponent<HorizontalLayoutGroup>().padding = new RectOffset(82, 32, 0, 0);
    }

    /// <summary>
    /// A coroutine that needs a selected module, since CurrentModuleGO.name is read first. It does
    /// nothing further unless the practitioner, patient and module are all found.
    /// </summary>
    private IEnumerator CreatePDFReport(string screenshotFilename)
    {
        List<Session> listSession = new List<Session>();
        List<string> listParameters = new List<string>();
        Practionner practionner = SceneScript.GPManager.CurrentPractionner;
        Patient patient = SceneScript.GPManager.CurrentPatient;
        AModule module = SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == CurrentModuleGO.name);
        if (practionner != null && patient != null && module != null)
        {

            sharpPDF.pdfDocument PDFDocument = new sharpPDF.pdfDocument("Solvira", "Solvira", false);
            sharpPDF.pdfPage page = PDFDocument.addPage(2339, 1654);

            Vector2 sizeFit = new Vector2(page.width - 80, 1650);
            ExportChartToPNG(screenshotFilename, sizeFit);
            // WaitForSeconds uses scaled time. The one-second wait spans many frames, so the copy
            // made by ExportChartToPNG has been laid out and its removed predecessors are gone
            // before the capture.
            yield return new WaitForSeconds(1);
            Vector2 textureSize = ScreenShot(screenshotFilename, sizeFit);

            page.addText(practionner.UserInformations.Address, 16, page.height - 35, sharpPDF.Enumerators.predefinedFont.csHelvetica, 24);
            // A zip code of -1 is left out, leaving only a space before the city. int.Parse throws
            // when the zip code's text is not an integer.
            page.addText(((int.Parse(practionner.UserInformations.ZipCode.ToString()) == -1) ? string.Empty : practionner.UserInformations.ZipCode.ToString()) + " " + practionner.UserInformations.City, 16, page.height - 65, sharpPDF.Enumerators.predefinedFont.csHelvetica, 24);
            page.addText(practionner.UserInformations.PhoneNumber, 16, page.height - 95, sharpPDF.Enumerators.predefinedFont.csHelvetica, 24);
            page.addText(practionner.UserInformations.Mail, 16, page.height - 125, sharpPDF.Enumerators.predefinedFont.csHelvetica, 24);
            sharpPDF.pdfTable tablePractionner = new sharpPDF.pdfTable();
            tablePractionner.borderSize = 0;
            tablePractionner.borderColor = new sharpPDF.pdfColor("FFFFFF");
            tablePractionner.tableHeaderStyle = new sharpPDF.pdfTableRowStyle(sharpPDF.Enumerators.predefinedFont.csHelveticaBold, 48, new sharpPDF.pdfColor("000000"), new sharpPDF.pdfColor("FFFFFF"));
            tablePractionner.rowStyle = new sharpPDF.pdfTableRowStyle(sharpPDF.Enumerators.predefinedFont.csHelvetica, 36, new sharpPDF.pdfColor("000000"), new sharpPDF.pdfColor("FFFFFF"));
            tablePractionner.tableHeader.addColumn(new sharpPDF.pdfTableColumn(SceneScript.GPManager.CurrentPractionner.UserInformations.FirstName + " " + SceneScript.GPManager.CurrentPractionner.UserInformations.LastName, sharpPDF.Enumerators.predefinedAlignment.csCenter, page.width / 2));

            sharpPDF.pdfTableRow tableRowPractionner = tablePractionner.createRow();
            tableRowPractionner[0].columnValue = SceneScript.GPManager.CurrentPractionner.Specialty;
            tablePractionner.addRow(tableRowPractionner);

            page.addTable(tablePractionner, (page.width / 2) - (page.width / 4), page.height - 30);
            sharpPDF.pdfTable tablePatient = new sharpPDF.pdfTable();
            tablePatient.borderSize = 0;
            tablePatient.borderColor = new sharpPDF.pdfColor("FFFFFF");
            tablePatient.tableHeaderStyle = new sharpPDF.pdfTableRowStyle(sharpPDF.Enumerators.predefinedFont.csHelveticaBold, 36, new sharpPDF.pdfColor("000000"), new sharpPDF.pdfColor("FFFFFF"));
            tablePatient.rowStyle = new sharpPDF.pdfTableRowStyle(sharpPDF.Enumerators.predefinedFont.csHelvetica, 30, new sharpPDF.pdfColor("000000"), new sharpPDF.pdfColor("FFFFFF"));
            tablePatient.tableHeader.addColumn(new sharpPDF.pdfTableColumn(patient.UserInformations.FirstName + " " + patient.UserInformations.LastName, sharpPDF.Enumerators.predefinedAlignment.csLeft, (page.width - 32) / 3));

            List<sharpPDF.pdfTableRow> tablePatientRowList = new List<sharpPDF.pdfTableRow>() { tablePatient.createRow(), tablePatient.createRow() };

            // Age in whole years: the elapsed span added to year 1 gives a year one above the
            // count. Example: born 30 years and 2 months ago gives year 31, so 30. A missing birth
            // date gives a zero span and 0.
            int yearElapsed = (new System.DateTime(1, 1, 1) + (System.DateTime.Now - (patient.BirthDate ?? System.DateTime.Now))).Year - 1;
            // An age of 0 or less leaves the age out, so only the gender text is shown.
            tablePatientRowList[0][0].columnValue = ((yearElapsed <= 0) ? string.Empty : (yearElapsed + " - "));

            switch (patient.Gender)
            {
                case Gender.UNKNOWN:
                    tablePatientRowList[0][0].columnValue += "Inconnu";
                    break;
                case Gender.MAN:
                    tablePatientRowList[0][0].columnValue += "Homme";
                    break;
                case Gender.WOMAN:
                    tablePatientRowList[0][0].columnValue += "Femme";
                    break;
                case Gender.UNDEFINED:
                    tablePatientRowList[0][0].columnValue += "Indéterminé";
                    break;
            }

            tablePatientRowList[1][0].columnValue = patient.Pathology;

            for (int i = 0; i < tablePatientRowList.Count; ++i)
            {
                tablePatient.addRow(tablePatientRowList[i]);
            }

            page.addTable(tablePatient, 16, page.height - 350);
            sharpPDF.pdfTable tableComment = new sharpPDF.pdfTable();
            tableComment.borderSize = 0;
            tableComment.borderColor = new sharpPDF.pdfColor("FFFFFF");
            tableComment.tableHeaderStyle = new sharpPDF.pdfTableRowStyle(sharpPDF.Enumerators.predefinedFont.csHelveticaBold, 36, new sharpPDF.pdfColor("000000"), new sharpPDF.pdfColor("FFFFFF"));
            tableComment.rowStyle = new sharpPDF.pdfTableRowStyle(sharpPDF.Enumerators.predefinedFont.csHelvetica, 30, new sharpPDF.pdfColor("000000"), new sharpPDF.pdfColor("FFFFFF"));
            tableComment.tableHeader.addColumn(new sharpPDF.pdfTableColumn((LocalizationManager.CurrentLanguage == "French") ? "Commentaires" : "Notes", sharpPDF.Enumerators.predefinedAlignment.csLeft, (page.width - 32) / 3));
            page.addTable(tableComment, 16 + (page.width - 32) / 3, page.height - 350);
            sharpPDF.pdfTable tableSessionParameter = new sharpPDF.pdfTable();

            tableSessionParameter.borderSize = 0;
            tableSessionParameter.borderColor = new sharpPDF.pdfColor("FFFFFF");
            tableSessionParameter.tableHeaderStyle = new sharpPDF.pdfTableRowStyle(sharpPDF.Enumerators.predefinedFont.csHelveticaBold, 36, new sharpPDF.pdfColor("000000"), new sharpPDF.pdfColor("FFFFFF"));
            tableSessionParameter.rowStyle = new sharpPDF.pdfTableRowStyle(sharpPDF.Enumerators.predefinedFont.csHelvetica, 30, new sharpPDF.pdfColor("000000"), new sharpPDF.pdfColor("FFFFFF"));
            tableSessionParameter.tableHeader.addColumn(new sharpPDF.pdfTableColumn((LocalizationManager.CurrentLanguage == "French") ? "Paramètres du bilan" : "Result parameters", sharpPDF.Enumerators.predefinedAlignment.csLeft, (page.width - 32) / 3));

            // Row 0 holds the module name and row 1 the sessions header. The last row is kept
            // empty as the slot the next line is written into.
            List<sharpPDF.pdfTableRow> tableSessionRowList = new List<sharpPDF.pdfTableRow>() { tableSessionParameter.createRow(), tableSessionParameter.createRow(), tableSessionParameter.createRow() };

            tableSessionRowList[0][0].columnValue = InterfaceManager.GetModuleName(SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == CurrentModuleGO.name));
            GameObject modulePropertiesContent = InterfaceManager.singleton.graph_parametersContent;
            GameObject sessionContent = InterfaceManager.singleton.graph_sessionContent;

            // String pour le nom du module
            var currentModuleName = InterfaceManager.GetModuleName(SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == CurrentModuleGO.name));

            //Affichage séance
            for (int i = 0; i < sessionContent.transform.childCount; ++i)
            {
                Session session = SceneScript.GPManager.SessionManager.Sessions.Find(x => x.Id == sessionContent.transform.GetChild(i).name);
                System.DateTime endDate = session.EndDate ?? new System.DateTime(0);
                if (session != null)
                {
                    // The header is written the first time a listed session is found, whether it
                    // is ticked or not.
                    if (tableSessionRowList[1][0].columnValue == string.Empty)
                    {
                        tableSessionRowList[1][0].columnValue = (LocalizationManager.CurrentLanguage == "French") ? "Séances :" : "Sessions :";
                    }

                    if (sessionContent.transform.GetChild(i).GetComponent<Toggle>().isOn)
                    {
                        // A new empty row is added and the line goes into the row before it.
                        // Example: rows module, header, empty; a ticked session adds a fourth row
                        // and writes " - date" into the third, leaving the fourth empty.
                        tableSessionRowList.Add(tableSessionParameter.createRow());
                        tableSessionRowList[tableSessionRowList.Count - 2][0].columnValue = " - " + InterfaceManager.DateToString(endDate);
                        listSession.Add(session);
                    }

                    // For these two module names, the output parameter whose French name matches
                    // is added as one more line for each listed session, ticked or not. The last
                    // match in the dictionary wins.
                    if (currentModuleName == "AVD" || currentModuleName == "DVA")
                    {
                        AParameter parameter = null;
                        foreach (KeyValuePair<string, AParameter> param in session.OutputValues.SessionParametersManager.ParameterManager.Parameters)
                        {
                            if (param.Value.Name["French"] == "AV Statique Associée")
                            {
                                parameter = param.Value;
                            }
                        }

                        if (parameter != null)
                        {
                            tableSessionRowList.Add(tableSessionParameter.createRow());
                            tableSessionRowList[tableSessionRowList.Count - 2][0].columnValue = parameter.Name[LocalizationManager.CurrentLanguage] + ": " + InterfaceManager.GetStringFromParameter(parameter);
                        }
                    }
                }
            }

            // Affichage Paramètre
            List<string> activeParameters = FindObjectOfType<LoadParams>().getActiveParametersName();
            listParameters = activeParameters;

            for (int i = 0; i < activeParameters.Count; ++i)
            {
                // The parameters header takes the empty slot row once. After it is filled the test
                // fails, and each name gets its own new row.
                if (tableSessionRowList[tableSessionRowList.Count - 1][0].columnValue == string.Empty)
                {
                    tableSessionRowList[tableSessionRowList.Count - 1][0].columnValue = (LocalizationManager.CurrentLanguage == "French") ? "Paramètres :" : "Parameters :";
                }

                tableSessionRowList.Add(tableSessionParameter.createRow());
                tableSessionRowList[tableSessionRowList.Count - 1][0].columnValue = " - " + activeParameters[i];
            }

            for (int i = 0; i < tableSessionRowList.Count; ++i)
            {
                tableSessionParameter.addRow(tableSessionRowList[i]);
            }

            page.addTable(tableSessionParameter, 16 + (page.width - 32) / 3 * 2, page.height - 350);

            // yield return on StartCoroutine waits until the image has been added. The x offset
            // centres the image: a page width of 2339 and an image width of 2000 give about 169.
            yield return StartCoroutine(page.newAddImage("file://" + screenshotFilename + ".jpg", ((page.width / 2) - ((int)textureSize.x / 2)), 25));

            // Path separators and colons in the date text are replaced by dashes so the date can
            // be part of a file name.
            string fileName = "Report_" + patient.UserInformations.LastName + "_" + patient.UserInformations.FirstName + "_" + InterfaceManager.GetModuleName(module) + "_" + InterfaceManager.DateToString(System.DateTime.Now).Replace('/', '-').Replace('\\', '-').Replace(':', '-') + ".pdf";

            string pickedPath = SFB.StandaloneFileBrowser.SaveFilePanel("Sauvegarder le rapport", null, fileName, new[] { new SFB.ExtensionFilter("PDF", "pdf") });
            // Nothing is created when the picked path is null or empty. The PDF is built by
            // PDFCreator from the collected sessions and parameter names and is opened afterwards.
            if (pickedPath != null && pickedPath != string.Empty)
            {
                StartCoroutine(GetComponent<PDFCreator>().CreatePDF(practionner, patient, module, listSession, listParameters, pickedPath, true));
            }

            Debug.Log(fileName);
            if (File.Exists(screenshotFilename + ".jpg"))
            {
                File.Delete(screenshotFilename + ".jpg");
            }

            // Deactivating and detaching take effect at once, unlike Destroy. The final camera
            // render therefore no longer shows the copies.
            for (int i = ScreenshotCanvas.transform.Find("ChartContainer").childCount - 1; i >= 0; --i)
            {
                GameObject go = (ScreenshotCanvas.transform.Find("ChartContainer").GetChild(i).gameObject);
                go.SetActive(false);
                go.transform.parent = null;
                Destroy(go);
            }

            for (int i = ScreenshotCanvas.transform.Find("FullsizeChartContainer").childCount - 1; i >= 0; --i)
            {
                GameObject go = ScreenshotCanvas.transform.Find("FullsizeChartContainer").GetChild(i).gameObject;
                go.SetActive(false);
                go.transform.parent = null;
                Destroy(go);
            }

            for (int i = ScreenshotCanvas.transform.Find("LegendContainer").childCount - 1; i >= 0; --i)
            {
                GameObject go = ScreenshotCanvas.transform.Find("LegendContainer").GetChild(i).gameObject;
                go.SetActive(false);
                go.transform.parent = null;
                Destroy(go);
            }

            ScreenshotCamera.Render();
        }
    }

    /// <summary>
    /// Needs a selected module and current patient. Ticked sessions are collected in list order and
    /// passed with LoadParams' active parameter names to PDFCreator.
    /// </summary>
    public void SaveReporting()
    {
        string filename = "ChartScreenshot_" + System.DateTime.Now.ToString("s").Replace(':', '-');
        List<Session> currentSessions = new List<Session>();
        for (int i = 0; i < InterfaceManager.singleton.graph_sessionContent.transform.childCount; ++i)
        {
            Session session = SceneScript.GPManager.SessionManager.Sessions.Find(x => x.Id == InterfaceManager.singleton.graph_sessionContent.transform.GetChild(i).name);
            if (session != null && InterfaceManager.singleton.graph_sessionContent.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                currentSessions.Add(session);
            }
        }

        List<string> activeParameters = FindObjectOfType<LoadParams>().getActiveParametersName();

        string FName = "Report_" + SceneScript.GPManager.CurrentPatient.UserInformations.LastName + "_" + SceneScript.GPManager.CurrentPatient.UserInformations.FirstName + "_" + InterfaceManager.GetModuleName(SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == CurrentModuleGO.name)) + "_" + InterfaceManager.DateToString(System.DateTime.Now).Replace('/', '-').Replace('\\', '-').Replace(':', '-') + ".pdf";

        string pickedPath = SFB.StandaloneFileBrowser.SaveFilePanel("Sauvegarder le rapport", null, FName, new[] { new SFB.ExtensionFilter("PDF", "pdf") });
        // Only an empty picked path stops the export. Whether the file opens afterwards comes from
        // the global automaticFileOpening setting.
        if (pickedPath != string.Empty)
        {
            StartCoroutine(GetComponent<PDFCreator>().CreatePDF(SceneScript.GPManager.CurrentPractionner, SceneScript.GPManager.CurrentPatient, SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == CurrentModuleGO.name), currentSessions, activeParameters, pickedPath, InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.automaticFileOpening));
        }

    }

    /// <summary>
    /// Builds a CSV with one label per ticked session, its begin date, plus the active parameter
    /// names and the value grid from LoadParams.
    /// </summary>
    public void StartSaveCSV()
    {
        List<Session> selectedSessions = new List<Session>();
        List<string> sessions = new List<string>();
        List<string> activeParameters = FindObjectOfType<LoadParams>().getActiveParametersName();

        for (int i = 0; i < InterfaceManager.singleton.graph_sessionContent.transform.childCount; ++i)
        {
            Session session = SceneScript.GPManager.SessionManager.Sessions.Find(x => x.Id == InterfaceManager.singleton.graph_sessionContent.transform.GetChild(i).name);
            if (session != null && InterfaceManager.singleton.graph_sessionContent.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                selectedSessions.Add(session);
            }
        }
        foreach (Session session in selectedSessions)
        {
            // The cast throws InvalidOperationException for a ticked session with no begin date.
            sessions.Add(InterfaceManager.DateToString((System.DateTime)session.BeginDate));
        }

        float[,] cellR = FindObjectOfType<LoadParams>().GetValues();

        string FName = "Report_" + SceneScript.GPManager.CurrentPatient.UserInformations.LastName + "_" + SceneScript.GPManager.CurrentPatient.UserInformations.FirstName + "_" + InterfaceManager.GetModuleName(SceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == CurrentModuleGO.name)) + "_" + InterfaceManager.DateToString(System.DateTime.Now).Replace('/', '-').Replace('\\', '-').Replace(':', '-') + ".csv";

        string pickedPath = SFB.StandaloneFileBrowser.SaveFilePanel("Sauvegarder le rapport", null, FName, new[] { new SFB.ExtensionFilter("CSV", "csv") });
        if (pickedPath != string.Empty)
        {
            // Whether the file opens afterwards is read from ExportationManager's toggle.
            StartCoroutine(GetComponent<CSVCreator>().CreateCSV(pickedPath, sessions.ToArray(), activeParameters.ToArray(), cellR, FindObjectOfType<ExportationManager>().automacticOpening.isOn));
        }
    }

    public void StartSaveReporting()
    {
        Debug.Log("Destoy");
        // The screenshot containers are emptied at once by deactivating and detaching each child
        // before the deferred Destroy. The PDF export then starts.
        for (int i = ScreenshotCanvas.transform.Find("ChartContainer").childCount - 1; i >= 0; --i)
        {
            GameObject toDestroy = ScreenshotCanvas.transform.Find("ChartContainer").GetChild(i).gameObject;
            toDestroy.SetActive(false);
            toDestroy.transform.parent = null;
            Destroy(toDestroy);
        }

        for (int i = ScreenshotCanvas.transform.Find("FullsizeChartContainer").childCount - 1; i >= 0; --i)
        {
            GameObject toDestroy = ScreenshotCanvas.transform.Find("FullsizeChartContainer").GetChild(i).gameObject;
            toDestroy.SetActive(false);
            toDestroy.transform.parent = null;
            Destroy(toDestroy);
        }

        for (int i = ScreenshotCanvas.transform.Find("LegendContainer").childCount - 1; i >= 0; --i)
        {
            GameObject toDestroy = ScreenshotCanvas.transform.Find("LegendContainer").GetChild(i).gameObject;
            toDestroy.SetActive(false);
            toDestroy.transform.parent = null;
            Destroy(toDestroy);
        }
        SaveReporting();
    }

    public void CancelReporting()
    {
        // Destroys the GameObject this panel sits on at the end of the frame, together with all
        // its lists and charts.
        Destroy(gameObject);
    }

    private void OnEnable()
    {
        _IsPanelInit = false;
        // GameObject.Find sees only active objects, so SceneScript, ScreenshotChartCamera and
        // ScreenshotCanvas must be active when the panel is enabled.
        SceneScript = GameObject.Find("SceneScript").GetComponent<SceneScript>();

        ScreenshotCamera = GameObject.Find("ScreenshotChartCamera").GetComponent<Camera>();
        ScreenshotCanvas = GameObject.Find("ScreenshotCanvas").GetComponent<Canvas>();

        // Both maps are rebuilt on every enable and cover the same six graph types, which the
        // chart-type lookups depend on.
        _GraphTypesToStringScrollObjs = new Dictionary<AModule.GraphType, string>()
        {
            { AModule.GraphType.UNKNOWN, "Unknown" },
            { AModule.GraphType.HISTOGRAM, "Histogram" },
            { AModule.GraphType.LINECHART, "Line" },
            { AModule.GraphType.RADAR, "RadarChart" },
            { AModule.GraphType.PIE, "PieChart" },
            { AModule.GraphType.VVSCHART, "VVSChart" },
        };

        //First is string representation of AModule.GraphType for scroll object selection, second is AModule.GraphType
        _StringToGraphTypes = new Dictionary<string, AModule.GraphType>() {
            { "Inconnu", AModule.GraphType.UNKNOWN },
            { "Histogramme", AModule.GraphType.HISTOGRAM },
            { "Diagramme de ligne", AModule.GraphType.LINECHART },
            { "Radar", AModule.GraphType.RADAR },
            { "Diagramme circulaire", AModule.GraphType.PIE },
            { "Diagramme VVS", AModule.GraphType.VVSCHART },
        };

        _GraphType = AModule.GraphType.UNKNOWN;

        // The session and module selection is cleared before the lists are rebuilt, so no stale
        // module id is reselected; the current session is kept to be selected again below.
        Session currentSession = SceneScript != null && SceneScript.GPManager != null ? SceneScript.GPManager.CurrentSession : null;
        ResetCurrentModule();
        _RefreshModuleScrollView();

        if (currentSession != null)
        {
            //Find modules' session GameObject and click them
            //Modules
            foreach (Transform moduleItem in InterfaceManager.singleton.graph_modulesContent.transform)
            {
                // The module item is matched by Id to the session's module and clicked, which
                // rebuilds the chart types, parameters and session list for it.
                if (moduleItem.name == currentSession.SelectedModuleID)
                {
                    _OnModuleItemClick(moduleItem.gameObject);
                    break;
                }
            }

            //Sessions
            foreach (Transform sessionItem in InterfaceManager.singleton.graph_sessionContent.transform)
            {
                // Each session item is set to its state first and then passed to OnSessionClick.
                // Only the current session ends up ticked, and every item is recoloured and can
                // trigger a redraw.
                if (sessionItem.name == currentSession.Id)
                {
                    sessionItem.gameObject.GetComponent<Toggle>().isOn = true;
                    OnSessionClick(sessionItem.gameObject);
                }
                else
                {
                    sessionItem.gameObject.GetComponent<Toggle>().isOn = false;
                    OnSessionClick(sessionItem.gameObject);
                }
            }
        }

        _IsPanelInit = true;
    }

    void Start()
    {
        // Start runs once in the component's life, unlike OnEnable, so the polling loop is started
        // a single time.
        StartCoroutine(_ThreadRefreshCoroutine());
    }

    private IEnumerator _ThreadRefreshCoroutine()
    {
        while(true)
        {
            // Real-time waits ignore timeScale. If the module rebuild reselects a module, that
            // module's click has already rebuilt the sessions and cleared their flag, so the
            // second check is skipped in the same tick.
            yield return new WaitForSecondsRealtime(1.0f);
            if (_needRefreshModules)
                _RefreshModuleScrollView();
            if (_needRefreshSessions)
                _RefreshSessionScrollView();
        }
    }
}
