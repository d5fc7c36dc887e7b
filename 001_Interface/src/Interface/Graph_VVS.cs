/*
 * Draws a circular dial in Unity UI on which each value of a group-by-category table is read as an
 * angle in degrees. Each value is shown as a rotated line with a label. Initialize clears old
 * children and measures the text prefab's anchors. CreateBases then draws a fixed grid of circles
 * and spokes, CreateValues one line per value and CreateTexts one label per value. The lines, the
 * label outlines and the legend all pick their colour by the value's row-major index, i + j *
 * category count.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Interface;


namespace Interface
{
    public class Graph_VVS : Graph
    {
        public GameObject content;
        public GameObject prefab_lineHorizontal;
        public GameObject prefab_circle;
        public GameObject prefab_text;
        public GameObject prefab_text_label;

        
        /// <summary>
        /// The offsets keep each label's anchor box the prefab's size, and _toText's length is the
        /// outer limit of the label radius.
        /// </summary>
        private Vector2 _toMax;
        private Vector2 _toMin;
        private Vector2 _toText;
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

        public override void CreateGraph(string[] categories, string[] groups, float[,]values, string[] categorySuffixes)
        {
            m_categories = categories;
            m_groups = groups;
            m_values = values;
            m_suffixes = categorySuffixes;

            // There is no early return: empty arrays still clear the dial and rebuild the legend,
            // but draw no grid.
            Initialize();

            if (m_categories.Length > 0 && m_groups.Length > 0)
            {
                CreateBases();
                CreateValues();
                CreateTexts();
            }
            
            legendManager.CreateLegend(this);
            if (aspect)
            {
                aspect.aspectRatio = GetRatio();
            }
        }

        private void Initialize()
        {

            prefab_lineHorizontal.SetActive(false);
            prefab_text_label.SetActive(false);
            prefab_text.SetActive(false);
            prefab_circle.SetActive(false);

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
        }

        private void CreateBases()
        {
            // Outermost circle at full size; the circles and lines added after it are later
            // siblings and render over it.
            GameObject circle = Instantiate(prefab_circle, content.transform);
            circle.SetActive(true);

            // Spokes every 15 degrees up to 165, skipping multiples of 45: that gives 15, 30, 60,
            // 75, 105, 120, 150 and 165.
            for (int i = 0; i < 180; i += 15)
            {
                if (i % 45 != 0)
                {
                    GameObject line = Instantiate(prefab_lineHorizontal, content.transform);
                    line.SetActive(true);
                    RectTransform rect2 = line.GetComponent<RectTransform>();
                    rect2.Rotate(new Vector3(0, 0, 1), i);
                }
            }

            GameObject circle2 = Instantiate(prefab_circle, content.transform);
            circle2.SetActive(true);
            // The fitter ratio differs per circle: 0.95 here, then 0.9 and 0.8.
            circle2.GetComponent<UnityEngine.UI.AspectRatioFitter>().aspectRatio = 0.95f;
            for (int i = 0; i < 180; i += 45)
            {

                // Of 0, 45, 90 and 135, only 45 and 135 pass.
                if (i % 90 != 0)
                {
                    GameObject line2 = Instantiate(prefab_lineHorizontal, content.transform);
                    line2.SetActive(true);
                    RectTransform rect2 = line2.GetComponent<RectTransform>();
                    rect2.Rotate(new Vector3(0, 0, 1), i);
                }
            }


            GameObject circle3 = Instantiate(prefab_circle, content.transform);
            circle3.SetActive(true);
            circle3.GetComponent<UnityEngine.UI.AspectRatioFitter>().aspectRatio = 0.9f;

            // This loop gives 0 and 90 degrees.
            for (int i = 0; i < 180; i += 90)
            {

                GameObject line3 = Instantiate(prefab_lineHorizontal, content.transform);
                line3.SetActive(true);
                RectTransform rect3 = line3.GetComponent<RectTransform>();
                rect3.Rotate(new Vector3(0, 0, 1), i);
            }
            GameObject circle4 = Instantiate(prefab_circle, content.transform);
            circle4.SetActive(true);
            circle4.GetComponent<UnityEngine.UI.AspectRatioFitter>().aspectRatio = 0.8f;
        }

        private void CreateValues()
        {
            for (int j = 0; j < m_groups.Length; j++)
            {

                for (int i = 0; i < m_categories.Length; i++)
                {
                    GameObject line = Instantiate(prefab_lineHorizontal, content.transform);
                    line.SetActive(true);
                    RectTransform rect2 = line.GetComponent<RectTransform>();
                    // The line lies horizontal, so it is turned to the bearing's maths angle, as
                    // its label is: 0 points up and the negative value turns clockwise.
                    rect2.Rotate(new Vector3(0, 0, 1), -m_values[j, i] + 90);
                    // Example: with 3 categories, group 1 category 2 uses index 5, wrapping by the
                    // palette length.
                    line.GetComponent<UnityEngine.UI.Image>().color = groupsColor[(i + j * m_categories.Length) % groupsColor.Length];
                }

            }
        }

        private void CreateTexts()
        {
            for (int j = 0; j < m_groups.Length; j++)
            {

                for (int i = 0; i < m_categories.Length; i++)
                {
                    GameObject text = Instantiate(prefab_text, content.transform);
                    text.SetActive(true);

                    RectTransform rect = text.GetComponent<RectTransform>();
                    // Same angle as the value's line, so each label lies along its own line.
                    float angle = -m_values[j, i] + 90;

                    // Position of the value in row-major order over all values, in [0, 1).
                    float factor = ((i) + ((float)j) * m_categories.Length) / (m_groups.Length * m_categories.Length);

                    // Radius runs from 0.2 up to below 1 times _toText's length. With 2 groups of
                    // 2 categories the scales are 0.2, 0.4, 0.6 and 0.8, so labels at close angles
                    // sit at different distances.
                    Vector2 position = Vector2.one * 0.5f + new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * _toText.magnitude * (0.2f + (0.8f * factor));
                    Vector2 max = position + _toMax;
                    Vector2 min = position + _toMin;
                    rect.anchorMax = max;
                    rect.anchorMin = min;
                    // The text is the group name and the value; the category shows through the
                    // outline, which takes the line's colour at half alpha.
                    text.GetComponent<Text>().text = m_groups[j] + " : " + m_values[j, i].ToString("F");
                    ((Outline)text.GetComponent<Outline>()).effectColor = new Color(groupsColor[(i + j * m_categories.Length) % groupsColor.Length].r, groupsColor[(i + j * m_categories.Length) % groupsColor.Length].g, groupsColor[(i + j * m_categories.Length) % groupsColor.Length].b, 0.5f);

                }
            }
        }

        public override float GetRatio()
        {
            // The dial is drawn square, so the aspect fitter gets 1.
            return 1f;
        }

        public override List<LegendItem> GetLegendItems()
        {
            List<LegendItem> itens = new List<LegendItem>();
            for (int j = 0; j < m_groups.Length; j++)
            {
                for (int i = 0; i < m_categories.Length; i++)
                {
                    // One entry per value, in the same row-major order as the colour index, so
                    // entry k matches colour k.
                    itens.Add(new LegendItem() { color = groupsColor[(i + j * m_categories.Length) % groupsColor.Length], name = m_categories[i] + " - " + m_groups[j] });
                }
            }
            return itens;
        }
    }
}
