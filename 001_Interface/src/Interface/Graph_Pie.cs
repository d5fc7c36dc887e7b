/*
 * Draws a pie chart in Unity UI from the first column of a group-by-category value table, where
 * each group becomes one slice sized by the magnitude of its value. CreateGraph stores the arrays.
 * Initialize then clears the previous children and measures the text prefabs' anchors.
 * CreateValuesGroups builds the coloured slices and separators, and CreateTextsGroups places the
 * value and group-name labels at each slice's middle angle. Both derive their angles from the same
 * running sum. Setting reDraw makes the next Update rebuild from the stored arrays.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Interface;


namespace Interface
{
    public class Graph_Pie : Graph
    {
        public GameObject content;
        public GameObject prefab_lineHorizontal;
        public GameObject prefab_circle;
        public GameObject prefab_text;
        public GameObject prefab_text_label;

        /// <summary>
        /// Offsets from the text prefab's anchor centre to its max and min anchors. Adding them to
        /// a new centre gives a clone the same anchor box size wherever it is placed.
        /// </summary>
        private Vector2 _toMax;
        private Vector2 _toMin;
        /// <summary>
        /// Vector from the content centre (0.5, 0.5) to the text prefab's anchor centre. Only its
        /// length is used, as the radius of the value labels; _toText_Lbl does the same for the
        /// group-name prefab.
        /// </summary>
        private Vector2 _toText;
        private Vector2 _toText_Lbl;
        private float _maxValue = 0;
        public bool reDraw = false;

        public UnityEngine.UI.AspectRatioFitter aspect;
        public float pointSize;
        public float textSize;

        public LegendManager legendManager;

        private string[] m_categories = new string[] { };
        private string[] m_groups = new string[] { };
        private float[,] m_values = new float[,] { };
        private string[] m_suffixes = new string[] { };

        private List<float> _maxValues = new List<float>() { };

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // The flag is cleared before redrawing, so one request gives one rebuild.
            if (reDraw)
            {
                reDraw = false;
                ReDraw();
            }
        }

        public override void ReDraw()
        {
            // Rebuilds from the arrays kept by the last CreateGraph call. Before any call they are
            // empty, and CreateGraph returns at once.
            CreateGraph(m_categories, m_groups, m_values, m_suffixes);
        }

        public override void CreateGraph(string[] categories, string[] groups, float[,] values, string[] categorySuffixes)
        {
            // These are stored before the check below, so a later ReDraw retries with these same
            // arrays even when this call draws nothing.
            m_categories = categories;
            m_groups = groups;
            m_values = values;
            m_suffixes = categorySuffixes;

            // With nothing to draw it returns before Initialize, so the previous slices, labels
            // and legend stay on screen.
            if (m_values == null || m_categories.Length == 0 || m_groups.Length == 0)
            {
                return;
            }

            Initialize();

            if (m_categories.Length > 0 && m_groups.Length > 0)
            {
                // Slices come first, then labels, so the labels are later siblings and render
                // above the slices.
                CreateValuesGroups();
                CreateTextsGroups();
            }
            legendManager.CreateLegend(this);
            if (aspect)
            {
                aspect.aspectRatio = GetRatio();
            }
        }

        private void Initialize()
        {

            // The templates are hidden; each clone is switched on right after Instantiate.
            prefab_lineHorizontal.SetActive(false);
            prefab_text_label.SetActive(false);
            prefab_text.SetActive(false);
            prefab_circle.SetActive(false);

            // Anchor centres of both text prefabs, in the parent's 0-1 anchor space.
            Vector2 pos = (prefab_text.GetComponent<RectTransform>().anchorMax + prefab_text.GetComponent<RectTransform>().anchorMin) / 2;
            Vector2 pos_lbl = (prefab_text_label.GetComponent<RectTransform>().anchorMax + prefab_text_label.GetComponent<RectTransform>().anchorMin) / 2;
            _toMax = prefab_text.GetComponent<RectTransform>().anchorMax - pos;
            _toMin = prefab_text.GetComponent<RectTransform>().anchorMin - pos;
            _toText = pos - Vector2.one * 0.5f;
            _toText_Lbl = pos_lbl - Vector2.one * 0.5f;

            // Destroy until just parent
            for (int i = content.transform.childCount - 1; i >= 0; i--)
            {
                // Reverse order keeps child indices valid. Destroy takes effect at the end of the
                // frame, so the old objects still exist while the new ones are added.
                Destroy(content.transform.GetChild(i).gameObject);
            }

            float MaxValue = 0;
            _maxValues.Clear();
            for (int j = 0; j < m_categories.Length; j++)
            {
                _maxValues.Add(0);
                int k = 0;
                {
                    _maxValues[j] = Mathf.Max(_maxValues[j], Mathf.Abs(m_values[k, j]));
                    MaxValue = Mathf.Max(MaxValue, _maxValues[j]);
                }

            }
            _maxValue = Mathf.Ceil(MaxValue);
        }

        private void CreateBases()
        {
            float perc = 0.5f;
            if (_maxValue > 2) perc = 1;
            if (_maxValue > 10) perc = 5f;
            if (_maxValue > 50) perc = 25f;
            if (_maxValue > 100) perc = 50f;
            float currentValue = _maxValue;
            while (currentValue > 0)
            {
                GameObject line = Instantiate(prefab_lineHorizontal, content.transform);
                line.SetActive(true);
                RectTransform rect = line.GetComponent<RectTransform>();
                rect.anchorMin = new Vector2(0, currentValue / _maxValue);
                rect.anchorMax = new Vector2(1, currentValue / _maxValue);
                rect.sizeDelta = new Vector2(0, 3);
                currentValue -= perc;
            }
        }

        private void CreateValuesCategories()
        {
            float sum = 0;
            for (int i = 0; i < m_categories.Length; i++) sum += Mathf.Abs(m_values[0, i]);
            // All values zero: every slice is empty rather than NaN.
            if (sum == 0) sum = 1;

            float totalAngle = 0;
            for (int i = 0; i < m_categories.Length; i++)
            {
                GameObject circle = Instantiate(prefab_circle, content.transform);
                circle.SetActive(true);
                UICircle graph = circle.GetComponent<UICircle>();
                // FillPercent is a whole number, so slices may add to slightly more or less than
                // 100; values 3, 3, 3 give 33 each, leaving a gap.
                graph.FillPercent = Mathf.RoundToInt(((Mathf.Abs(m_values[0, i]) / (sum)) * 100));
                graph.color = groupsColor[i % groupsColor.Length];
                circle.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, 1), totalAngle);
                totalAngle += 360 * (Mathf.Abs(m_values[0, i]) / (sum));

            }

            totalAngle = 0;
            for (int i = 0; i < m_categories.Length; i++)
            {
                GameObject line = Instantiate(prefab_lineHorizontal, content.transform);
                line.SetActive(true);
                line.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, 1), totalAngle);
                totalAngle += 360 * (Mathf.Abs(m_values[0, i]) / (sum));

            }
        }

        private void CreateValuesGroups()
        {
            // Slice sizes are shares of the sum of magnitudes of column 0, one per group; no other
            // column is read here. A negative value makes the same slice as its positive.
            float sum = 0;
            for (int j = 0; j < m_groups.Length; j++)
            {
                sum += Mathf.Abs(m_values[j, 0]);
            }
            // All values zero: every slice is empty rather than NaN.
            if (sum == 0) sum = 1;

            float totalAngle = 0;

            for (int j = 0; j < m_groups.Length; j++)
            {
                GameObject circle = Instantiate(prefab_circle, content.transform);
                circle.SetActive(true);
                UICircle graph = circle.GetComponent<UICircle>();
                // Example: values 1, 1, 2 give a sum of 4 and fills of 25, 25 and 50.
                graph.FillPercent = Mathf.RoundToInt(((Mathf.Abs(m_values[j, 0]) / (sum)) * 100));
                graph.color = groupsColor[j % groupsColor.Length];
                // Each slice is turned to where the previous one ended, about z. With 1, 1, 2 the
                // rotations are 0, 90 and 180 degrees.
                circle.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, 1), totalAngle);
                // The running angle uses the unrounded share, so slice starts do not drift with
                // the rounded fills.
                totalAngle += 360 * (Mathf.Abs(m_values[j, 0]) / (sum));

            }

            // A second pass draws separator lines at the same start angles. They are created after
            // all circles, so every line renders over the slices.
            totalAngle = 0;
            for (int j = 0; j < m_groups.Length; j++)
            {
                GameObject line = Instantiate(prefab_lineHorizontal, content.transform);
                line.SetActive(true);
                line.GetComponent<RectTransform>().Rotate(new Vector3(0, 0, 1), totalAngle);
                totalAngle += 360 * (Mathf.Abs(m_values[j, 0]) / (sum));

            }
        }

        private void CreateTextsCategories()
        {
            float sum = 0;
            for (int i = 0; i < m_categories.Length; i++) sum += Mathf.Abs(m_values[0, i]);
            // All values zero: every slice is empty rather than NaN.
            if (sum == 0) sum = 1;

            float totalAngle = 90 * 2;
            for (int i = 0; i < m_categories.Length; i++)
            {
                GameObject text = Instantiate(prefab_text, content.transform);
                text.SetActive(true);

                RectTransform rect = text.GetComponent<RectTransform>();
                float angle = totalAngle + 360 * ((Mathf.Abs(m_values[0, i])) / (sum)) / 2;

                Vector2 position = Vector2.one * 0.5f + new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * _toText.magnitude;
                Vector2 max = position + _toMax;
                Vector2 min = position + _toMin;
                rect.anchorMax = max;
                rect.anchorMin = min;
                text.GetComponent<Text>().text = m_values[0, i].ToString("F");

                totalAngle += 360 * ((Mathf.Abs(m_values[0, i])) / (sum));
            }
        }

        private void CreateTextsGroups()
        {
            float sum = 0;
            for (int j = 0; j < m_groups.Length; j++)
            {
                sum += Mathf.Abs(m_values[j, 0]);
            }
            // All values zero: every slice is empty rather than NaN.
            if (sum == 0) sum = 1;

            // Labels start from 180 degrees and sit at each slice's middle. With 1, 1, 2 the
            // angles are 225, 315 and 450, the same as 90.
            float totalAngle = 90 * 2;

            for (int j = 0; j < m_groups.Length; j++)
            {
                GameObject text = Instantiate(prefab_text, content.transform);
                text.SetActive(true);
                GameObject text_lbl = Instantiate(prefab_text_label, content.transform);
                text_lbl.SetActive(true);

                RectTransform rect = text.GetComponent<RectTransform>();
                RectTransform rect_lbl = text_lbl.GetComponent<RectTransform>();
                float angle = totalAngle + 360 * ((Mathf.Abs(m_values[j, 0])) / (sum)) / 2;

                // Converts polar to anchor space: the centre (0.5, 0.5) plus the unit direction
                // times the prefab's own distance from the centre.
                Vector2 position = Vector2.one * 0.5f + new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * _toText.magnitude;
                Vector2 position_lbl = Vector2.one * 0.5f + new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * _toText_Lbl.magnitude;
                Vector2 max = position + _toMax;
                Vector2 min = position + _toMin;
                // The name label reuses the value prefab's _toMax and _toMin, so its anchor box
                // has the value prefab's size; only its radius comes from the label prefab.
                Vector2 max_lbl = position_lbl + _toMax;
                Vector2 min_lbl = position_lbl + _toMin;
                rect.anchorMax = max;
                rect.anchorMin = min;
                rect_lbl.anchorMax = max_lbl;
                rect_lbl.anchorMin = min_lbl;
                // Shows the signed value in fixed-point format, while the slice used its
                // magnitude.
                text.GetComponent<Text>().text = m_values[j, 0].ToString("F");
                text_lbl.GetComponent<Text>().text = m_groups[j];

                totalAngle += 360 * ((Mathf.Abs(m_values[j, 0])) / (sum));
            }
        }

        public override float GetRatio()
        {
            // The pie is drawn square, so the aspect fitter gets 1.
            return 1;
        }

        public override List<LegendItem> GetLegendItems()
        {
            List<LegendItem> itens = new List<LegendItem>();
            for (int j = 0; j < m_groups.Length; j++)
            {
                // Colour index is j modulo the palette length, the same rule the slices use, so
                // legend entries match the slices in order.
                itens.Add(new LegendItem() { color = groupsColor[j % groupsColor.Length], name = m_groups[j] });
            }
            return itens;
        }
    }
}
