/*
 * Keeps active only the graph objects whose Graph type equals the current type, and feeds them the
 * latest data. CreateGraph caches categories, groups, values and suffixes so that SetType can push
 * them again to whichever graphs a type change activates. Each frame the AspectRatioFitter follows
 * the widest ratio among the active graphs. For VOLUME, slots 1 and 5 of the array are switched by
 * the current module's name instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    public class GraphManager : MonoBehaviour
    {
        [Header("Size")]
        public AspectRatioFitter aspect;

        [Header("Type")]
        public GameObject[] graphs;
        public AModule.GraphType type;

        [Header("Group Colors")]
        public Color[] graphColors;

        /// <summary>
        /// Cached inputs of the last CreateGraph call, empty until then; SetType re-sends them.
        /// </summary>
        private string[] m_categories = new string[] { };
        private string[] m_groups = new string[] { };
        float[,] m_values = new float[0, 0];
        private string[] m_suffixes = new string[] { };

        private void Awake()
        {
            foreach (var graph in graphs)
            {
                graph.GetComponent<Graph>().groupsColor = graphColors;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // When type is already UNKNOWN this returns early without touching the graphs, since
            // force is false.
            SetType(AModule.GraphType.UNKNOWN);
        }

        // Update is called once per frame
        void Update()
        {
            float ratio = 0;
            foreach (var gra in graphs)
            {
                if (gra.activeSelf)
                {
                    // 362f * 1.4f / 362f reduces to 1.4, so the result is the largest active ratio
                    // times 1.4: a ratio of 1.5 gives 2.1, and with no active graph it stays 0.
                    ratio = Mathf.Max(ratio, gra.GetComponent<Graph>().GetRatio() * 362f * 1.4f / 362f);
                }
            }

            aspect.aspectRatio = ratio;
        }

        /// <summary>
        /// Only graphs active at call time receive the data; inactive ones get it later through
        /// SetType.
        /// </summary>
        public void CreateGraph(string[] categories, string[] groups, float[,] values, string[] suffixes)
        {
            m_categories = categories;
            m_groups = groups;
            m_values = values;
            m_suffixes = suffixes;

            foreach (var gra in graphs)
            {
                if (gra.activeSelf)
                {
                    gra.GetComponent<Graph>().CreateGraph(m_categories, m_groups, m_values, m_suffixes);
                    gra.GetComponent<Graph>().groupsColor = graphColors;
                }
            }
        }

        public void ReDraw()
        {
            SetType(type, true);
            foreach (var gra in graphs)
            {
                // This runs after SetType, so here slots 1 and 5 end up active purely by type
                // match.
                gra.SetActive(gra.GetComponent<Graph>().type == type);
                if (gra.activeSelf)
                {
                    gra.GetComponent<Graph>().ReDraw();
                }
            }
        }

        public void SetType()
        {
            SetType(type, true);
        }

        public void ForceType(AModule.GraphType t, AModule m) {
            PanelGraph panelGraph = FindObjectOfType<PanelGraph>();
            // FindIndex compares by string and yields -1 when t is not among the module's graph
            // types.
            panelGraph.dropdown_types.value = m.GraphTypes.FindIndex(x => x.ToString() == t.ToString());
            SetType(t, true);
        }

        public void SetType(AModule.GraphType t, bool force = false)
        {
            if (type == t && !force)
                return;

            type = t;

            foreach (var gra in graphs)
            {
                gra.SetActive(gra.GetComponent<Graph>().type == type);
            }

            // The module is looked up by an Id equal to the name of the chart panel's current
            // module object.
            if (type == AModule.GraphType.VOLUME && FindObjectOfType<ChartPanelScript>() != null && FindObjectOfType<ChartPanelScript>().CurrentModuleGO != null)
            {
                var module_fresh = InterfaceManager.singleton.sceneScript.GPManager.ModuleManager.Modules.Find(x => x.Id == FindObjectOfType<ChartPanelScript>().CurrentModuleGO.name);
                bool is_dynamic = module_fresh.Name.StartsWith("VVS") || module_fresh.Name.StartsWith("VVS Dynamique") || module_fresh.Name.StartsWith("RFT") ||
                    module_fresh.Name.StartsWith("CibleVR;Repositionnement céphalique") ||
                    module_fresh.Name.StartsWith("HemiNeg") ||
                    module_fresh.Name.StartsWith("AVD");
                // The length check keeps indices 1 and 5 in range; with five or fewer graphs the
                // name rule is skipped.
                if (graphs.Length > 5)
                {
                    graphs[1].SetActive(!is_dynamic);
                    graphs[5].SetActive(is_dynamic);
                }
            }
            else
            {
                if (graphs.Length > 5)
                {
                    // For any other type both slots are forced off, even if their Graph type
                    // matched.
                    graphs[1].SetActive(false);
                    graphs[5].SetActive(false);
                }
            }
            
            LoadParams parameter = FindObjectOfType<LoadParams>();
            if (parameter)
            {
                parameter.ResetScrollView();
                parameter.LoadScrollView(false);
            }

            CreateGraph(m_categories, m_groups, m_values, m_suffixes);
        }
    }
}
