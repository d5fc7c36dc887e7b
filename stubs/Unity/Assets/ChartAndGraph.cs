// Stand-in for the Chart And Graph asset (ChartAndGraph): nothing is drawn; the charts keep the
// categories, groups, values and points they are given.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartAndGraph
{
    public class AnyChart : MonoBehaviour
    {
    }

    public class ChartItemEffect : MonoBehaviour
    {
    }

    public struct MaterialTiling
    {
    }

    public class LineRendererPathGenerator
    {
    }

    /// <summary>Categories and groups by name, a value for each pair.</summary>
    public class CategoryGroupData
    {
        public readonly List<string> Categories = new List<string>();
        public readonly List<string> Groups = new List<string>();
        public readonly Dictionary<(string, string), double> Values = new Dictionary<(string, string), double>();

        public void ClearCategories()
        {
            Categories.Clear();
            Values.Clear();
        }

        public void ClearGroups()
        {
            Groups.Clear();
            Values.Clear();
        }

        protected void AddCategoryName(string category)
        {
            if (Categories.Contains(category))
                throw new Exceptions.ChartDuplicateItemException("A category named " + category + " already exists");
            Categories.Add(category);
        }

        public void AddGroup(string group)
        {
            if (Groups.Contains(group))
                throw new Exceptions.ChartDuplicateItemException("A group named " + group + " already exists");
            Groups.Add(group);
        }

        public void SetValue(string category, string group, double amount)
        {
            Values[(category, group)] = amount;
        }

        public double GetValue(string category, string group)
        {
            double value;
            return Values.TryGetValue((category, group), out value) ? value : 0;
        }
    }

    public class BarData : CategoryGroupData
    {
        public bool AutomaticMaxValue;

        public void AddCategory(string category, Material material)
        {
            AddCategoryName(category);
        }
    }

    public class RadarData : CategoryGroupData
    {
        public void AddCategory(string category, LineRendererPathGenerator linePrefab, Material lineMaterial, double lineThickness, GameObject pointPrefab, Material pointMaterial, double pointSize, Material fillMaterial)
        {
            AddCategoryName(category);
        }
    }

    public class GraphData
    {
        public readonly Dictionary<string, List<KeyValuePair<DateTime, double>>> Points = new Dictionary<string, List<KeyValuePair<DateTime, double>>>();

        public void Clear()
        {
            Points.Clear();
        }

        public bool HasCategory(string category)
        {
            return Points.ContainsKey(category);
        }

        public void AddCategory(string category, Material lineMaterial, double lineThickness, MaterialTiling lineTiling, Material innerFill, bool strechFill, Material pointMaterial, double pointSize)
        {
            if (HasCategory(category))
                throw new Exceptions.ChartDuplicateItemException("A category named " + category + " already exists");
            Points[category] = new List<KeyValuePair<DateTime, double>>();
        }

        public void Set2DCategoryPrefabs(string category, ChartItemEffect lineHover, ChartItemEffect pointHover)
        {
        }

        public void AddPointToCategory(string category, DateTime x, double y)
        {
            Points[category].Add(new KeyValuePair<DateTime, double>(x, y));
        }
    }

    public class CanvasBarChart : AnyChart
    {
        public BarData DataSource = new BarData();

        /// <summary>The width the bars take: one slot per bar.</summary>
        public float TotalWidth
        {
            get { return 40f * Math.Max(1, DataSource.Categories.Count * DataSource.Groups.Count); }
        }
    }

    public class GraphChart : AnyChart
    {
        public GraphData DataSource = new GraphData();
    }

    public class CanvasRadarChart : AnyChart
    {
        public RadarData DataSource = new RadarData();
    }

    namespace Exceptions
    {
        public class ChartDuplicateItemException : Exception
        {
            public ChartDuplicateItemException(string message) : base(message)
            {
            }
        }
    }

    namespace Legened
    {
        public class CanvasLegend : MonoBehaviour
        {
            public AnyChart Chart;
        }
    }
}
