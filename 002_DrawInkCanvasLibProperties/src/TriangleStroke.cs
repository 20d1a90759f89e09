using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace DrawInkCanvasLib
{
    /// <summary>
    /// 三角: the three vertices, drawn as a closed figure.
    /// </summary>
    public class TriangleStroke : ShapeStroke
    {
        public TriangleStroke(StylusPointCollection points) : base(points)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            DrawPoints(drawingContext, CreatePen(drawingAttributes), true);
        }
    }
}
