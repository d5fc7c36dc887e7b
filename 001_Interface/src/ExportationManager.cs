using Interface;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The export settings: the CSV delimiter (0 is ';', 1 is ',') and whether an exported file is
/// opened. Both start from the global settings and write back to them when changed.
/// </summary>
public class ExportationManager : MonoBehaviour
{
    public Dropdown CSVType;
    public Toggle automacticOpening;

    private void Start()
    {
        GPManagerSettings settings = InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings;
        CSVType.value = settings.csvFormat;
        automacticOpening.isOn = settings.automaticFileOpening;
        CSVType.onValueChanged.AddListener(value => InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.csvFormat = value);
        automacticOpening.onValueChanged.AddListener(value => InterfaceManager.singleton.sceneScript.GPManager.GlobalSettings.automaticFileOpening = value);
    }
}
