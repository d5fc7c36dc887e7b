using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    /// <summary>
    /// Histogram class (3 groups)
    /// </summary>
    public class Graph_Histogram : Graph
    {
        /// <summary>
        /// Grouped vertical bar chart. Values are indexed [group, category]: each category gets one
        /// column and each group one bar inside it. The values array must therefore span at least
        /// groups × categories.
        /// </summary>
        [Header("Histogram")]

        /// <summary>
        /// content transform reference
        /// </summary>
        public GameObject content;
        /// <summary>
        /// value prefab reference
        /// </summary>
        public GameObject prefab_value;
        /// <summary>
        /// line prefab reference
        /// </summary>
        public GameObject prefab_lineHorizontal;
        /// <summary>
        /// groups prefab reference
        /// </summary>
        public GameObject prefab_groups;
        /// <summary>
        /// text prefab reference
        /// </summary>
        public GameObject prefab_text;

        // maxValue private pointer
        private float _maxValue;
        // points private pointers
        private Vector2 _toMax;
        private Vector2 _toMin;
        private Vector2 _toText;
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
        /// legend manager
        /// </summary>
        public LegendManager legendManager;

        // ensembles of columns private pointer
        private List<GameObject> ensembles = new List<GameObject>();

        /// <summary>
        /// the horizontal histogram for bi-directional graph (male & female age counting ...)
        /// </summary>
        public Graph_Histogram horizontalHistogram;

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
                // The flag is cleared before redrawing, so one set triggers exactly one rebuild,
                // even if ReDraw throws.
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
            // Rebuilds from the last stored arrays. Before any CreateGraph they are empty, so only
            // the legend and ratio are refreshed.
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
            // Arrays are kept by reference, so changes the caller makes to them later show up on
            // the next ReDraw.
            m_categories = categories;
            m_groups = groups;
            m_values = values;
            m_suffixes = categorySuffixes;

            // initialize
            Initialize();

            // With no categories or no groups only the clearing runs. The legend and aspect ratio
            // are still refreshed below.
            if(m_categories.Length > 0 && m_groups.Length > 0)
            {
                // create bases
                CreateBases();

                // create groups ensembles
                CreateEnsembles();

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
            prefab_value.SetActive(false);
            // Templates stay hidden so they never draw; every clone is activated explicitly after
            // Instantiate.
            prefab_lineHorizontal.SetActive(false);
            prefab_groups.SetActive(false);
            prefab_text.SetActive(false);

            // clear groups of each categories first
            for (int i = content.transform.childCount - 1; i >= 0; i--)
            {
                // Destroy is deferred to the end of the frame, so the old children still count as
                // children until then.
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
                    // A category's scale is its largest absolute value across groups, so negative
                    // values count by magnitude.
                    _maxValues[i] = Mathf.Max(_maxValues[i], Mathf.Abs(m_values[j, i]));
                }

                // select the maximum value
                __maxValue = Mathf.Max(__maxValue, _maxValues[i]);
            }
            // The shared scale is rounded up to a whole number, e.g. 7.2 becomes 8, while
            // per-category scales stay unrounded. With every value zero it is 0 and no grid line
            // is drawn.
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
            // above 100 → 50. The checks rise in order, so the last match wins.
            if(_maxValue > 2) { _repetition = 1f; }
            if (_maxValue > 10) { _repetition = 5f; }
            if (_maxValue > 50) { _repetition = 25f; }
            if (_maxValue > 100) { _repetition = 50f; }

            float _height = _maxValue;

            // Lines start at the top (anchor 1) and step down, stopping before zero, so they land
            // on round values only when the max is a multiple of the step. Max 37, step 5: lines
            // at 37, 32, …, 2.
            while (_height > 0)
            {
                // create line
                GameObject _lineHorizontal = Instantiate(prefab_lineHorizontal, content.transform);
                _lineHorizontal.SetActive(true);
                // resize line
                RectTransform _linerectTransform = _lineHorizontal.GetComponent<RectTransform>();
                _linerectTransform.anchorMin = new Vector2(0, _height / _maxValue);
                _linerectTransform.anchorMax = new Vector2(1, _height / _maxValue);
                // Zero width stretches the line between its anchors; it is 3 units tall.
                _linerectTransform.sizeDelta = new Vector2(0, 3);

                _height -= _repetition;
            }
        }

        /// <summary>
        /// create the groups ensembles.
        /// </summary>
        void CreateEnsembles()
        {
            // clear references
            ensembles.Clear();

            for (int i = 0; i < m_categories.Length; i++)
            {
                // create ensemble
                GameObject _groupEnsemble = Instantiate(prefab_groups, content.transform);
                _groupEnsemble.SetActive(true);

                // resize ensemble
                RectTransform _rect = _groupEnsemble.GetComponent<RectTransform>();
                // Each category takes 1/n of the width, less 1/8 of its slot on each side. With 4
                // categories: slot 0.25, margin 0.03125, first column 0.03125 to 0.21875.
                _rect.anchorMin = new Vector2(((float)i / m_categories.Length) + ((1f / m_categories.Length) / 8), 0);
                _rect.anchorMax = new Vector2(((float)(i + 1) / m_categories.Length) - ((1f / m_categories.Length) / 8), 1);

                // save reference
                ensembles.Add(_groupEnsemble);
            }
        }

        /// <summary>
        /// create the values.
        /// </summary>
        void CreateValues()
        {
            for (int i = 0; i < m_categories.Length; i++)
            {
                // With autoScaleCategories each category's tallest bar fills its column; otherwise
                // all bars share the rounded max. A scale of zero (all values zero) is kept above
                // zero, so the bars have no height.
                float _val = Mathf.Max(autoScaleCategories ? _maxValues[i] : _maxValue, float.Epsilon);
                for (int j = 0; j < m_groups.Length; j++)
                {
                    // add a new value
                    GameObject _valueRect = Instantiate(prefab_value, ensembles[i].transform);
                    _valueRect.SetActive(true);
                    RectTransform _valuerectTransform = _valueRect.GetComponent<RectTransform>();

                    // resize value rect
                    _valuerectTransform.anchorMin = new Vector2(((float)j / m_groups.Length) + ((1f / m_groups.Length) / 5f), 0);
                    // Height uses the absolute value, so negative values are drawn upward like
                    // positive ones.
                    _valuerectTransform.anchorMax = new Vector2(((float)(j + 1) / m_groups.Length) - ((1f / m_groups.Length) / 5f), Mathf.Abs(m_values[j, i]) / _val);

                    // change value rect color
                    _valueRect.GetComponent<Image>().color = groupsColor[j % groupsColor.Length];

                    // change value rect text
                    string _text = m_values[j, i].ToString("F") + m_suffixes[i];
                    // "F" gives two decimals, and removing ".00" turns 12.00 into 12 but leaves
                    // 12.50. The value prefab's first child must carry the Text.
                    _valueRect.transform.GetChild(0).gameObject.GetComponent<Text>().text = _text.Replace(".00", string.Empty);
                }
            }
        }

        /// <summary>
        /// create the texts.
        /// </summary>
        void CreateTexts()
        {
            for (int i = 0; i < m_categories.Length; i++)
            {
                // add a new value
                GameObject _textRect = Instantiate(prefab_text, ensembles[i].transform);
                _textRect.SetActive(true);
                RectTransform _textrectTransform = _textRect.GetComponent<RectTransform>();

                // resize text rect
                _textrectTransform.anchorMin = new Vector3(-3, -0.1f + ((i % 2 == 0) ? -0.1f : 0));
                _textrectTransform.anchorMax = new Vector3(4, (i % 2 == 0) ? -0.1f : 0);

                // change value rect text
                _textRect.GetComponent<Text>().text = m_categories[i] + ((m_suffixes[i] != string.Empty) ? " (" + m_suffixes[i] + ")" : string.Empty);
                // Removes a leftover "()" when the suffix adds no text.
                _textRect.GetComponent<Text>().text = _textRect.GetComponent<Text>().text.Replace("()", string.Empty);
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
            float _height = 36 + (60 * m_categories.Length) + (30 * m_categories.Length * m_groups.Length);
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
            for (int i = 0; i < m_groups.Length; i++)
            {
                // Legend colours use the same modulo as the bars, so with more groups than colours
                // the colours repeat.
                _items.Add(new LegendItem() { color = groupsColor[i % groupsColor.Length], name = m_groups[i] });
            }
            return _items;
        }
    }
}
