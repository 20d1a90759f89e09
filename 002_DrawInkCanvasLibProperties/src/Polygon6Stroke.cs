using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace DrawInkCanvasLib
{
    /// <summary>
    /// 六边形: the six vertices, drawn as a closed figure.
    /// </summary>
    public class Polygon6Stroke : ShapeStroke
    {
        public Polygon6Stroke(StylusPointCollection points) : base(points)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            DrawPoints(drawingContext, CreatePen(drawingAttributes), true);
        }
    }
}
