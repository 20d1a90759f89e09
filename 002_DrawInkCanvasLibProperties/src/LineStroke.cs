using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace DrawInkCanvasLib
{
    /// <summary>
    /// 直线: a solid line between the two points press and cursor.
    /// </summary>
    public class LineStroke : ShapeStroke
    {
        public LineStroke(StylusPointCollection points) : base(points)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            DrawPoints(drawingContext, CreatePen(drawingAttributes), false);
        }
    }
}
