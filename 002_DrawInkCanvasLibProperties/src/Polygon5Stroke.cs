using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace DrawInkCanvasLib
{
    /// <summary>
    /// 五边形: five vertices and a sixth point back on the first, drawn as a closed figure.
    /// </summary>
    public class Polygon5Stroke : ShapeStroke
    {
        public Polygon5Stroke(StylusPointCollection points) : base(points)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            DrawPoints(drawingContext, CreatePen(drawingAttributes), true);
        }
    }
}
