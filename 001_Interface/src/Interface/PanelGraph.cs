using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    /// <summary>
    /// The chart type dropdown: it lists the GraphTypes of the module chosen in the chart panel,
    /// and the type picked is shown by GraphManager.
    /// </summary>
    public class PanelGraph : MonoBehaviour
    {
        public Dropdown dropdown_types;
        public GraphManager graphManager;

        private AModule _module;

        private void Start()
        {
            dropdown_types.onValueChanged.AddListener(OnTypeChanged);
        }

        private void Update()
        {
            ChartPanelScript chartPanel = FindObjectOfType<ChartPanelScript>();
            AModule module = chartPanel != null && chartPanel.CurrentModuleGO != null ? InterfaceManager.singleton.sceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == chartPanel.CurrentModuleGO.name) : null;
            if (module == _module)
                return;
            _module = module;
            dropdown_types.ClearOptions();
            if (module == null)
                return;
            List<string> types = module.GraphTypes.ConvertAll(t => t.ToString());
            dropdown_types.AddOptions(types);
            if (types.Count > 0)
                graphManager.SetType(module.GraphTypes[0], true);
        }

        private void OnTypeChanged(int index)
        {
            if (_module != null && index >= 0 && index < _module.GraphTypes.Count)
                graphManager.SetType(_module.GraphTypes[index]);
        }
    }
}
