using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace DrawInkCanvasLib
{
    /// <summary>
    /// 矩形: the four corners come as press, (press X, cursor Y), (cursor X, press Y), cursor;
    /// the rectangle spans the first and the last.
    /// </summary>
    public class RectangleStroke : ShapeStroke
    {
        public RectangleStroke(StylusPointCollection points) : base(points)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            Point first = (Point)StylusPoints[0];
            Point last = (Point)StylusPoints[StylusPoints.Count - 1];
            drawingContext.DrawRectangle(null, CreatePen(drawingAttributes), new Rect(first, last));
        }
    }
}
