using System.Collections.Generic;
using UnityEngine;

namespace Interface
{
    /// <summary>
    /// Base of the charts GraphManager shows: the chart type it draws, the group colours, and
    /// whether each category is scaled on its own maximum.
    /// </summary>
    public abstract class Graph : MonoBehaviour
    {
        public AModule.GraphType type;
        public Color[] groupsColor;
        public bool autoScaleCategories;

        public abstract void ReDraw();

        public abstract void CreateGraph(string[] categories, string[] groups, float[,] values, string[] categorySuffixes);

        public abstract float GetRatio();

        public abstract List<LegendItem> GetLegendItems();
    }
}
