/*
 * Draws a radar chart in Unity UI from a group-by-category value table. CreateGraph stores the
 * arrays, and Initialize clears old children and computes a shared scale and per-category scales.
 * CreateBases then adds the grid rings, CreateGroups a filled and an outlined polygon per group,
 * CreateTexts the axis labels and CreatePoints the value markers. CreatePoints depends on
 * CreateGroups having filled _bases with one outline per group, in group order. Setting reDraw
 * makes the next Update rebuild from the stored arrays.
 */
using Newtonsoft.Json;
using radarChartMaster;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    /// <summary>
    /// Radar chart: one axis per category, one filled polygon plus outline and points per group,
    /// all scaled against a shared maximum, or per category with autoScaleCategories.
    /// </summary>
    public class Graph_Radar : Graph
    {
        public GameObject content;
        public GameObject prefab_base;
        public GameObject prefab_group;
        public GameObject prefab_text;
        public GameObject prefab_point;

        /// <summary>
        /// Shared scale that all axes divide by unless autoScaleCategories is set; it is 0 before
        /// the first draw.
        /// </summary>
        private float _maxValue = 0;
        public bool reDraw = false;

        /// <summary>
        /// Offsets from the text prefab's anchor centre to its max and min anchors. They give each
        /// axis label the prefab's anchor box size at any centre.
        /// </summary>
        private Vector2 _toMax;
        private Vector2 _toMin;
        /// <summary>
        /// Only its length is used, as the base radius of the axis labels.
        /// </summary>
        private Vector2 _toText;

        public AspectRatioFitter aspect;

        private string[] m_categories = new string[] { };
        private string[] m_groups = new string[] { };
        private float[,] m_values = new float[,] { };
        private string[] m_suffixes = new string[] { };

        private List<float> _maxValues = new List<float>() { };

        /// <summary>
        /// Alpha values for group fills, outlines and markers; the RGB comes from the group's
        /// palette colour.
        /// </summary>
        public float ContentOpacity = 0.5f;
        public float LineOpacity = 1f;
        public float PointOpacity = 1f;

        /// <summary>
        /// Height of a marker's value text, in multiples of the marker's own anchor box.
        /// </summary>
        public float textSize = 2;

        /// <summary>
        /// Width and height of each marker as a fraction of its outline's rect.
        /// </summary>
        public float pointSize = 0.05f;

        public LegendManager legendManager;

        /// <summary>
        /// Outline transform of each group, at the same index as m_groups.
        /// </summary>
        private List<Transform> _bases = new List<Transform>();

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (reDraw)
            {
                // The flag is cleared first, so one request gives one rebuild.
                reDraw = false;
                ReDraw();
            }
        }

        public override void ReDraw()
        {
            CreateGraph(m_categories, m_groups, m_values, m_suffixes);
        }

        public override void CreateGraph(string[] categories, string[] groups, float[,] values, string[] categorySuffixes)
        {
            m_categories = categories;
            m_groups = groups;
            m_values = values;
            m_suffixes = categorySuffixes;

            // There is no early return: with no categories or groups, the old objects are still
            // cleared and the legend rebuilt.
            Initialize();

            if (m_categories.Length > 0 && m_groups.Length > 0)
            {
                CreateBases();
                CreateGroups();
                CreateTexts();
                CreatePoints();
            }

            legendManager.CreateLegend(this);
            if (aspect)
            {
                aspect.aspectRatio = GetRatio();
            }
        }

        private void Initialize()
        {

            prefab_base.SetActive(false);
            prefab_group.SetActive(false);
            prefab_text.SetActive(false);
            prefab_point.SetActive(false);

            Vector2 pos = (prefab_text.GetComponent<RectTransform>().anchorMax + prefab_text.GetComponent<RectTransform>().anchorMin) / 2;
            _toMax = prefab_text.GetComponent<RectTransform>().anchorMax - pos;
            _toMin = prefab_text.GetComponent<RectTransform>().anchorMin - pos;
            _toText = pos - Vector2.one * 0.5f;

            // Destroy until just parent
            for (int i = content.transform.childCount - 1; i >= 0; i--)
            {
                // Reverse order keeps indices valid; Destroy takes effect at the end of the frame.
                Destroy(content.transform.GetChild(i).gameObject);
            }

            {
                _maxValues.Clear();
                float MaxValue = 0;
                foreach (float value in m_values)
                {
                    MaxValue = Mathf.Max(MaxValue, Mathf.Abs(value));
                }
                // The shared scale is one above the rounded-up largest magnitude. For example, a
                // largest value of 7.3 gives 9, so it plots at 0.81 of the radius.
                _maxValue = Mathf.Ceil(MaxValue) + 1;
                // The per-category scale is the largest magnitude of each category over all groups.
                for (int i = 0; i < m_categories.Length; i++)
                {
                    _maxValues.Add(0f);
                    for (int j = 0; j < m_groups.Length; j++)
                        _maxValues[i] = Mathf.Max(_maxValues[i], Mathf.Abs(m_values[j, i]));
                }
            }

        }

        private void CreateBases()
        {
            // Ring step grows with the scale: 0.5 up to 2, then 1, 5, 25 and 50 above 2, 10, 50
            // and 100.
            float perc = 0.5f;
            if (_maxValue > 2) perc = 1;
            if (_maxValue > 10) perc = 5f;
            if (_maxValue > 50) perc = 25f;
            if (_maxValue > 100) perc = 50f;
            // Rings go inward from full radius by the step while positive. A scale of 9 gives 9/9,
            // 8/9 … 1/9; a scale of 23 with step 5 gives 23, 18, 13, 8 and 3.
            float currentValue = _maxValue;
            while (currentValue > 0)
            {
                GameObject baseRadar = Instantiate(prefab_base, content.transform);
                baseRadar.SetActive(true);
                RadarChart graph = baseRadar.GetComponent<RadarChart>();

                // Equal values on every axis make each ring a regular polygon. Rings follow the
                // shared scale even with autoScaleCategories on.
                float[] param = new float[m_categories.Length];

                for (int i = 0; i < param.Length; i++)
                {
                    param[i] = currentValue / _maxValue;
                }
                graph.SetParameters(param);
                currentValue -= perc;
            }
        }

        private void CreateGroups()
        {
            _bases.Clear();
            for (int j = 0; j < m_groups.Length; j++)
            {
                GameObject groupRadar = Instantiate(prefab_group, content.transform);
                groupRadar.SetActive(true);
                RadarChart graph = groupRadar.GetComponent<RadarChart>();
                // autoScaleCategories scales each axis by its category's largest magnitude, kept
                // above zero for a category of zeros.
                float[] param = new float[m_categories.Length];
                for (int i = 0; i < param.Length; i++)
                {
                    float divider = Mathf.Max(autoScaleCategories ? _maxValues[i] : _maxValue, float.Epsilon);
                    // Example: value 4 on a shared scale of 9 plots at 0.44. With
                    // autoScaleCategories and a category largest of 4, it plots at 1.
                    param[i] = Mathf.Abs(m_values[j, i]) / divider;
                }
                graph.SetParameters(param);

                if (groupsColor.Length > 0)
                {
                    // Palette RGB with ContentOpacity alpha, for both the inner and the outer
                    // colour.
                    graph.InnerColor = new Color(groupsColor[j % groupsColor.Length].r, groupsColor[j % groupsColor.Length].g, groupsColor[j % groupsColor.Length].b, ContentOpacity);
                    graph.OuterColor = new Color(groupsColor[j % groupsColor.Length].r, groupsColor[j % groupsColor.Length].g, groupsColor[j % groupsColor.Length].b, ContentOpacity);
                }


                // A second polygon from the ring prefab with the same values traces the group's
                // outline at LineOpacity. It is created after the fill, so it renders above it.
                GameObject lineRadar = Instantiate(prefab_base, content.transform);
                lineRadar.SetActive(true);
                RadarChart _graph = lineRadar.GetComponent<RadarChart>();
                _graph.SetParameters(param);
                _graph.InnerColor = new Color(groupsColor[j % groupsColor.Length].r, groupsColor[j % groupsColor.Length].g, groupsColor[j % groupsColor.Length].b, LineOpacity);
                _graph.OuterColor = new Color(groupsColor[j % groupsColor.Length].r, groupsColor[j % groupsColor.Length].g, groupsColor[j % groupsColor.Length].b, LineOpacity);

                // Index j here is the index CreatePoints uses to parent group j's markers.
                _bases.Add(lineRadar.transform);
            }
        }

        private void CreateTexts()
        {
            for (int i = 0; i < m_categories.Length; i++)
            {
                GameObject text = Instantiate(prefab_text, content.transform);
                text.SetActive(true);

                RectTransform rect = text.GetComponent<RectTransform>();
                // Axis i sits at -i*360/n degrees, turned by 90 below, so axis 0 points up and the
                // rest follow clockwise. With n = 4, axis 1 points right.
                float angle = -Mathf.Deg2Rad * i * 360 / m_categories.Length;
                bool diamond = true;
                // Only the top label (i = 0) and the bottom label (i = n/2, which matches only for
                // even n) stay at the prefab radius. The others go 1.2 times further out.
                if (i == 0 || i == m_categories.Length / 2f)
                {
                    diamond = false;
                }
                Vector2 position = Vector2.one * 0.5f + new Vector2(Mathf.Cos(angle + Mathf.PI / 2), Mathf.Sin(angle + Mathf.PI / 2)) * _toText.magnitude * (diamond ? 1.2f : 1f);
                Vector2 max = position + _toMax;
                Vector2 min = position + _toMin;
                rect.anchorMax = max;
                rect.anchorMin = min;
                // Appends the suffix in brackets when it is not empty. A null suffix yields " ()",
                // which the next line turns into a trailing space.
                text.GetComponent<Text>().text = m_categories[i] + (m_suffixes[i] != string.Empty ? " (" + m_suffixes[i] + ")" : string.Empty);
                // Removes every "()" in the label, including any in the category name.
                text.GetComponent<Text>().text = text.GetComponent<Text>().text.Replace("()", string.Empty);
            }
        }

        private void CreatePoints()
        {
            for (int j = 0; j < m_groups.Length; j++)
            {
                for (int i = 0; i < m_categories.Length; i++)
                {
                    // Markers are parented to the group's outline rather than to content, so the
                    // anchors below are in the outline's rect.
                    GameObject point = Instantiate(prefab_point, _bases[j]);
                    point.SetActive(true);
                    RectTransform rect = point.GetComponent<RectTransform>();
                    // Same divisor as CreateGroups, so each marker lands on its polygon vertex.
                    float div = Mathf.Max(autoScaleCategories ? _maxValues[i] : _maxValue, float.Epsilon);
                    // Uses the same axis angles as CreateTexts; the radius is the value over the
                    // scale of CreateGroups, which is halved below because the anchors span 0 to 1
                    // from the centre.
                    float x = Mathf.Abs(m_values[j, i]) / (div) * Mathf.Cos(Mathf.Deg2Rad * (-i) * 360 / m_categories.Length + Mathf.Deg2Rad * 90);
                    float y = Mathf.Abs(m_values[j, i]) / (div) * Mathf.Sin(Mathf.Deg2Rad * (-i) * 360 / m_categories.Length + Mathf.Deg2Rad * 90);

                    Vector2 position = new Vector2(x, y);
                    // Example: a value equal to the scale on axis 0 gives position (0, 1). With
                    // pointSize 0.05 the marker spans x 0.475 to 0.525 and y 0.975 to 1.025.
                    rect.anchorMin = (Vector2.one * 0.5f) + (position * 0.5f) - (Vector2.one * pointSize / 2);
                    rect.anchorMax = (Vector2.one * 0.5f) + (position * 0.5f) + (Vector2.one * pointSize / 2);
                    point.GetComponent<Image>().color = new Color(groupsColor[j % groupsColor.Length].r, groupsColor[j % groupsColor.Length].g, groupsColor[j % groupsColor.Length].b, PointOpacity);
                    string val = m_values[j, i].ToString("F");
                    // The ".00" is removed, so 3 shows as "3" while 3.5 stays "3.50" where F gives
                    // two decimals.
                    point.transform.GetChild(0).gameObject.GetComponent<UnityEngine.UI.Text>().text = val.Replace(".00", string.Empty);
                    RectTransform country = point.transform.GetChild(0).gameObject.GetComponent<RectTransform>();

                    // Even groups put the value text above the marker and odd groups below it. It
                    // reaches two marker widths past each side.
                    if (j % 2 == 0)
                    {
                        country.anchorMin = new Vector2(-2, 1f);
                        country.anchorMax = new Vector2(3, 1f +textSize);
                    }
                    else
                    {
                        country.anchorMin = new Vector2(-2, 0 - textSize);
                        country.anchorMax = new Vector2(3, 0f);
                    }



                }
            }
        }

        public override float GetRatio()
        {
            // The radar is drawn square, so the aspect fitter gets 1.
            return 1;
        }

        public override List<LegendItem> GetLegendItems()
        {
            List<LegendItem> itens = new List<LegendItem>();
            for (int j = 0; j < m_groups.Length; j++)
            {
                // One entry per group, coloured by the same palette index as its polygons.
                itens.Add(new LegendItem() { color = groupsColor[j % groupsColor.Length], name = m_groups[j] });
            }
            return itens;
        }
    }
}
