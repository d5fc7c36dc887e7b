using UnityEngine;
using ChartAndGraph;

//Genesis World package chart legend.
public class LegendScript : MonoBehaviour {
    /// <summary>
    /// Chart this legend belongs to, assigned in the Inspector.
    /// </summary>
    public AnyChart Chart;
    public float FontSize = 10;

    public void Refresh()
    {
    }

    // Use this for initialization
    void Start ()
    {

    }
}
