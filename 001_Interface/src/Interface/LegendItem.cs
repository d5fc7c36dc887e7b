/*
 * A legend label paired with the color drawn beside it.
 */
using UnityEngine;

namespace Interface
{
    public class LegendItem
    {
        public string name;
        public Color color;
    }
}
