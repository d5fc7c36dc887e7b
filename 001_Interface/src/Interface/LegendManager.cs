/*
 * Rebuilds the legend for a Graph by removing the old entries and adding one LegendElement per
 * item from GetLegendItems, stacked top-down.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Interface
{
    public class LegendManager : MonoBehaviour
    {
        public GameObject prefab_legendElement;
        public GameObject content;

        // Start is called before the first frame update
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void CreateLegend(Graph graph)
        {

            for (int i = content.transform.childCount - 1; i >= 0; i--)
            {
                // Deactivating first hides entries at once, since Destroy only takes effect at the
                // end of the frame.
                content.transform.GetChild(i).gameObject.SetActive(false);
                Destroy(content.transform.GetChild(i).gameObject);
            }

            List<LegendItem> legendItems = graph.GetLegendItems();
            float ini = 1f;
            foreach (LegendItem item in legendItems)
            {
                GameObject clone = Instantiate(prefab_legendElement, content.transform);
                clone.SetActive(true);
                RectTransform crt = clone.GetComponent<RectTransform>();
                // Each entry takes a band a tenth of the height: the first spans anchors 0.9 to 1,
                // the second 0.8 to 0.9, and an eleventh would fall below 0.
                crt.anchorMax = new Vector2(1, ini);
                ini -= 0.1f;
                crt.anchorMin = new Vector2(0, ini);
                LegendElement le = clone.GetComponent<LegendElement>();
                le.color = item.color;
                le.text = item.name;
            }
        }
    }
}
