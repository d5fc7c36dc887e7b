using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace Interface
{
    /// <summary>
    /// Line graph class.
    /// </summary>
    public class Graph_Line : Graph
    {
        /// <summary>
        /// Line chart: one line per category, with the groups as evenly spaced x positions. Unlike
        /// the bar charts, colours and legend entries follow categories, not groups.
        /// </summary>
        [Header("Linear Graph")]

        /// <summary>
        /// content transform reference
        /// </summary>
        public GameObject content;
        /// <summary>
        /// line prefab reference
        /// </summary>
        public GameObject prefab_lineHorizontal;
        /// <summary>
        /// line prefab reference
        /// </summary>
        public GameObject prefab_UILineRenderer;
        /// <summary>
        /// text prefab reference
        /// </summary>
        public GameObject prefab_text_label;
        /// <summary>
        /// points prefab reference
        /// </summary>
        public GameObject prefab_points;

        // maxValue private pointer
        private float _maxValue;
        // maxValues private pointer
        private List<float> _maxValues = new List<float>();

        // categories private pointer
        private string[] m_categories = new string[0];
        // groups private pointer
        private string[] m_groups = new string[0];
        // values private pointer
        private float[,] m_values = new float[0, 0];
        // suffixes private pointer
        private string[] m_suffixes = new string[0];

        /// <summary>
        /// redraw the graph bool
        /// </summary>
        public bool reDraw = false;

        /// <summary>
        /// aspect ratio fitter for scaling the graph
        /// </summary>
        public AspectRatioFitter aspect;

        /// <summary>
        /// point size of each element
        /// </summary>
        public float pointSize;

        /// <summary>
        /// text size of each element
        /// </summary>
        public float textSize;

        /// <summary>
        /// legend manager
        /// </summary>
        public LegendManager legendManager;

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Debug.
            if(reDraw)
            {
                // The flag is cleared first, so one set triggers a single rebuild.
                reDraw = false;

                // redraw the graph
                ReDraw();
            }
        }

        /// <summary>
        /// redraw the graph.
        /// </summary>
        public override void ReDraw()
        {
            // Rebuilds from the stored arrays; before any CreateGraph only the legend and ratio
            // refresh.
            CreateGraph(m_categories, m_groups, m_values, m_suffixes);
        }

        /// <summary>
        /// create the graph.
        /// </summary>
        /// <param name="categories">categories.</param>
        /// <param name="groups">groups.</param>
        /// <param name="values">values.</param>
        /// <param name="categorySuffixes">categories suffixes.</param>
        public override void CreateGraph(string[] categories, string[] groups, float[,] values, string[] categorySuffixes)
        {
            // Arrays are kept by reference; the caller's later edits appear on the next ReDraw.
            m_categories = categories;
            m_groups = groups;
            m_values = values;
            m_suffixes = categorySuffixes;

            // initialize
            Initialize();

            // With no categories or no groups only the clearing runs; the legend and ratio still
            // update.
            if(m_categories.Length > 0 && m_groups.Length > 0)
            {
                // create bases
                CreateBases();

                // create values
                CreateValues();

                // create texts
                CreateTexts();
            }

            // fork the legend
            legendManager.CreateLegend(this);

            // modify the ration to fit the best to the graph
            if(aspect)
            {
                aspect.aspectRatio = GetRatio();
            }
        }

        /// <summary>
        /// initialize & clear the graph.
        /// </summary>
        void Initialize()
        {
            // hide templates
            prefab_lineHorizontal.SetActive(false);
            prefab_text_label.SetActive(false);
            prefab_points.SetActive(false);
            prefab_UILineRenderer.SetActive(false);

            // clear lines first
            for (int i = content.transform.childCount - 1; i >= 0; i--)
            {
                // Destroy is deferred to the end of the frame; old children remain counted until
                // then.
                Destroy(content.transform.GetChild(i).gameObject);
            }

            // get the max value
            float __maxValue = 0;
            _maxValues.Clear();
            // check every categories
            for (int i = 0; i < m_categories.Length; i++)
            {
                _maxValues.Add(0f);

                // check every groups from this category
                for (int j = 0; j < m_groups.Length; j++)
                {
                    // Per-category scale is the largest absolute value of that category across all
                    // groups.
                    _maxValues[i] = Mathf.Max(_maxValues[i], Mathf.Abs(m_values[j, i]));
                }

                // select the maximum value
                __maxValue = Mathf.Max(__maxValue, _maxValues[i]);
            }
            // Rounded up, e.g. 7.2 to 8. It sets the grid spacing and the shared scale.
            _maxValue = Mathf.Ceil(__maxValue);
        }

        /// <summary>
        /// create the bases (vertical line).
        /// </summary>
        void CreateBases()
        {
            // obtain the amount of repeatition for each vertical line
            float _repetition = 0.5f;
            // Grid step by rounded max: up to 2 → 0.5, 3 to 10 → 1, 11 to 50 → 5, 51 to 100 → 25,
            // above 100 → 50. The last match wins.
            if (_maxValue > 2) { _repetition = 1f; }
            if (_maxValue > 10) { _repetition = 5f; }
            if (_maxValue > 50) { _repetition = 25f; }
            if (_maxValue > 100) { _repetition = 50f; }

            float _height = _maxValue;

            // Lines step down from the top and stop before zero. Max 37, step 5: lines at 37, 32,
            // …, 2.
            while (_height > 0)
            {
                // create line
                GameObject _lineHorizontal = Instantiate(prefab_lineHorizontal, content.transform);
                _lineHorizontal.SetActive(true);
                // resize line
                RectTransform _linerectTransform = _lineHorizontal.GetComponent<RectTransform>();
                _linerectTransform.anchorMin = new Vector2(0, _height / _maxValue);
                _linerectTransform.anchorMax = new Vector2(1, _height / _maxValue);
                _linerectTransform.sizeDelta = new Vector2(0, 3);

                _height -= _repetition;
            }
        }

        /// <summary>
        /// create the values.
        /// </summary>
        void CreateValues()
        {
            for (int i = 0; i < m_categories.Length; i++)
            {
                // create a new value
                GameObject _valueRect = Instantiate(prefab_UILineRenderer, content.transform);
                _valueRect.SetActive(true);
                // resize rect
                RectTransform _valuerectTransform = _valueRect.GetComponent<RectTransform>();
                // The renderer stretches over the whole content, and its points are fractions 0 to
                // 1 of that area.
                _valuerectTransform.anchorMin = new Vector3(0, 0);
                _valuerectTransform.anchorMax = new Vector3(1, 1);

                UILineRenderer _line = _valueRect.GetComponent<UILineRenderer>();
                List<Vector2> _points = new List<Vector2>();

                // obtain all the points; a scale of zero (all values zero) is kept above zero, so
                // the zeros sit on the axis
                float _val = Mathf.Max(autoScaleCategories ? _maxValues[i] : _maxValue, float.Epsilon);
                for (int j = 0; j < m_groups.Length; j++)
                {
                    // x spreads groups from 0 to 1 over groups − 1 intervals; one group sits
                    // at 0. With 5 groups: 0, 0.25, 0.5, 0.75, 1. y uses the absolute
                    // value, so negatives plot above zero.
                    _points.Add(
                        new Vector2(((float)j / Mathf.Max(1, m_groups.Length - 1)), Mathf.Abs(m_values[j, i]) / _val)
                    );
                }

                _line.Points = _points.ToArray();

                // change color
                _line.color = groupsColor[i % groupsColor.Length];
            }
        }

        /// <summary>
        /// create the texts.
        /// </summary>
        void CreateTexts()
        {
            for (int i = 0; i < m_categories.Length; i++)
            {
                float _val = Mathf.Max(autoScaleCategories ? _maxValues[i] : _maxValue, float.Epsilon);
                for (int j = 0; j < m_groups.Length; j++)
                {
                    // Same position formula as in CreateValues, so the markers sit on the line's
                    // vertices; keep the two in step.
                    Vector2 _pos = new Vector2(((float)j / Mathf.Max(1, m_groups.Length - 1)), Mathf.Abs(m_values[j, i]) / _val);

                    // add a new point
                    GameObject _pointRect = Instantiate(prefab_points, content.transform);
                    _pointRect.SetActive(true);
                    RectTransform _pointrectTransform = _pointRect.GetComponent<RectTransform>();

                    // resize text rect
                    _pointrectTransform.anchorMin = _pos - (Vector2.one * pointSize / 2);
                    _pointrectTransform.anchorMax = _pos + (Vector2.one * pointSize / 2);

                    // change value rect color
                    _pointRect.GetComponent<Image>().color = groupsColor[i % groupsColor.Length];

                    // change value rect text
                    string _text = m_values[j, i].ToString("F") + m_suffixes[i];
                    _pointRect.transform.GetChild(0).gameObject.GetComponent<Text>().text = _text.Replace(".00", string.Empty);

                    RectTransform _CrectTransform = _pointRect.transform.GetChild(0).gameObject.GetComponent<RectTransform>();
                    // The value label spans five marker widths, centred, and sits above the
                    // marker, reaching textSize marker heights up.
                    _CrectTransform.anchorMin = new Vector2(-2, 1);
                    _CrectTransform.anchorMax = new Vector2(3, 1 + textSize);
                }
            }

            // generate labels below each point
            for (int j = 0; j < m_groups.Length; j++)
            {
                // add a new value
                GameObject _pointRect = Instantiate(prefab_text_label, content.transform);
                _pointRect.SetActive(true);
                RectTransform _labelrectTransform = _pointRect.GetComponent<RectTransform>();

                // resize text rect
                _labelrectTransform.anchorMin = new Vector2((float)j / Mathf.Max(1, m_groups.Length - 1), -0.1f);
                _labelrectTransform.anchorMax = new Vector2((float)j / Mathf.Max(1, m_groups.Length - 1), 0);

                _pointRect.GetComponent<Text>().text = m_groups[j];
            }
        }

        /// <summary>
        /// obtain the adapted ratio to re-scale the graph.
        /// </summary>
        /// <returns>the ratio</returns>
        public override float GetRatio()
        {
            // calcul the width of the graph
            float _width = 362;
            // calcul the height of the graph
            float _height = 36 + (150 * m_groups.Length - 1);
            // return the ratio
            return _height / _width;
        }

        /// <summary>
        /// obtain the legends linked to this graph.
        /// </summary>
        /// <returns>the legends</returns>
        public override List<LegendItem> GetLegendItems()
        {
            List<LegendItem> _items = new List<LegendItem>();
            for (int i = 0; i < m_categories.Length; i++)
            {
                // The legend text follows the bar charts' category caption: the suffix goes in
                // brackets and any empty "()" is removed.
                _items.Add(new LegendItem() { color = groupsColor[i % groupsColor.Length], name = (m_categories[i] + ((m_suffixes[i] != string.Empty) ? " (" + m_suffixes[i] + ")" : string.Empty)).Replace("()", string.Empty) });
            }
            return _items;
        }
    }
}
