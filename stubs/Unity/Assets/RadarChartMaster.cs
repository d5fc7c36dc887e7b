// Stand-in for the radarChartMaster asset: a radar keeps its parameters and colours; nothing is
// drawn.
using UnityEngine;

namespace radarChartMaster
{
    public class RadarChart : MonoBehaviour
    {
        public Color InnerColor = Color.white;
        public Color OuterColor = Color.white;
        public float[] Parameters = new float[0];

        public void SetParameters(float[] parameters)
        {
            Parameters = (float[])parameters.Clone();
        }
    }
}
