using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    /// <summary>
    /// Horizontal Histogram class.
    /// </summary>
    public class Graph_HorizontalHistogram : Graph
    {
        /// <summary>
        /// Two-sided horizontal bar chart. A centre line marks zero; positive values grow right and
        /// negative ones left, each over half the width. Values are indexed [group, category].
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
            // Rebuilds from the stored arrays; before any CreateGraph they are empty and only the
            // legend and ratio refresh.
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

            // With no categories or no groups nothing is drawn, but the legend and ratio are still
            // updated.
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
            prefab_groups.SetActive(false);
            prefab_text.SetActive(false);

            // clear groups of each categories first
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
                    // Per-category scale is the largest absolute value over all groups of that
                    // category.
                    _maxValues[i] = Mathf.Max(_maxValues[i], Mathf.Abs(m_values[j, i]));
                }

                // select the maximum value
                __maxValue = Mathf.Max(__maxValue, _maxValues[i]);
            }
            // Rounded up, e.g. 7.2 to 8. This is the shared scale used when autoScaleCategories is
            // off.
            _maxValue = Mathf.Ceil(__maxValue);
        }

        /// <summary>
        /// create the bases (vertical line).
        /// </summary>
        void CreateBases()
        {
            // create cell
            GameObject _lineHorizontal = Instantiate(prefab_lineHorizontal, content.transform);
            _lineHorizontal.SetActive(true);
            // resize line
            RectTransform _linerectTransform = _lineHorizontal.GetComponent<RectTransform>();
            // The only grid line is the zero axis down the middle: full height, 3 units wide.
            _linerectTransform.anchorMin = new Vector2(0.5f, 0);
            _linerectTransform.anchorMax = new Vector2(0.5f, 1);
            _linerectTransform.sizeDelta = new Vector2(3, 0);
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
                // Categories stack from the bottom, so index 0 gets the lowest 1/n band, trimmed
                // by 1/8 of the band at top and bottom.
                _rect.anchorMin = new Vector2(0, ((float)i / m_categories.Length) + ((1f / m_categories.Length) / 8));
                _rect.anchorMax = new Vector2(1, ((float)(i + 1) / m_categories.Length) - ((1f / m_categories.Length) / 8));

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
                // With autoScaleCategories each category's largest magnitude reaches the edge;
                // otherwise all share the rounded max. A scale of zero (all values zero) is kept
                // above zero, so the zeros sit on the axis.
                float _val = Mathf.Max(autoScaleCategories ? _maxValues[i] : _maxValue, float.Epsilon);
                for (int j = 0; j < m_groups.Length; j++)
                {
                    // add a new value
                    GameObject _valueRect = Instantiate(prefab_value, ensembles[i].transform);
                    _valueRect.SetActive(true);
                    RectTransform _valuerectTransform = _valueRect.GetComponent<RectTransform>();

                    // resize value rect
                    _valuerectTransform.anchorMin = new Vector2(Mathf.Min(0.5f, 0.5f + (0.5f * m_values[j, i] / _val)), ((float)j / m_groups.Length) + ((1f / m_groups.Length) / 5f));
                    _valuerectTransform.anchorMax = new Vector2(Mathf.Max(0.5f, 0.5f + (0.5f * m_values[j, i] / _val)), ((float)(j + 1) / m_groups.Length) - ((1f / m_groups.Length) / 5f));

                    // change value rect color
                    _valueRect.GetComponent<Image>().color = groupsColor[j % groupsColor.Length];

                    // change value rect text
                    string _text = m_values[j, i].ToString("F") + m_suffixes[i];
                    // "F" gives two decimals; ".00" is stripped, so 5.00 shows as 5. The first
                    // child must hold the Text.
                    _valueRect.transform.GetChild(0).gameObject.GetComponent<Text>().text = _text.Replace(".00", string.Empty);
                    // resize text rect
                    _valueRect.transform.GetChild(0).gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(50, 0);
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
                _textrectTransform.anchorMin = new Vector3(0, 0);
                _textrectTransform.anchorMax = new Vector3(0, 1);
                _textrectTransform.sizeDelta = new Vector2(150, 0);
                _textrectTransform.anchoredPosition = new Vector2(-75, 0);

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
            float _height = 562;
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
                // One legend entry per group, coloured with the same modulo as the bars.
                _items.Add(new LegendItem() { color = groupsColor[i % groupsColor.Length], name = m_groups[i] });
            }
            return _items;
        }
    }
}
