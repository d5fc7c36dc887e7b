// Stand-in for the Unity UI Extensions asset (UnityEngine.UI.Extensions): the line and circle
// graphics keep their points and fill; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MaskableGraphic
    {
        public Vector2[] Points = new Vector2[0];
    }

    public class UICircle : MaskableGraphic
    {
        public int FillPercent = 100;
    }
}
