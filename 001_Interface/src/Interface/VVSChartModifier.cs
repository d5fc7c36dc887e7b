using System.Collections.Generic;
using UnityEngine;

namespace Interface
{
    /// <summary>
    /// The VVS chart of the chart panel: it keeps, per session, the average angle, the average
    /// without the extremes and the head angle it is given.
    /// </summary>
    public class VVSChartModifier : MonoBehaviour
    {
        public List<int> averageValues = new List<int>();
        public List<int> averageWithoutMinMaxValues = new List<int>();
        public List<int> headAngleValues = new List<int>();

        public void ClearAllValues()
        {
            averageValues.Clear();
            averageWithoutMinMaxValues.Clear();
            headAngleValues.Clear();
        }

        public void AddAverageValue(int value)
        {
            averageValues.Add(value);
        }

        public void AddAverageWithoutMinMaxValue(int value)
        {
            averageWithoutMinMaxValues.Add(value);
        }

        public void AddHeadAngleValue(int value)
        {
            headAngleValues.Add(value);
        }
    }
}
