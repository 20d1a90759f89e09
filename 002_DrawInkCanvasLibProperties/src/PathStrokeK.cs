using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace DrawInkCanvasLib
{
    /// <summary>
    /// 虚线: a dashed line between the two points press and cursor.
    /// </summary>
    public class PathStrokeK : ShapeStroke
    {
        public PathStrokeK(StylusPointCollection points) : base(points)
        {
        }

        protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
        {
            Pen pen = CreatePen(drawingAttributes);
            pen.DashStyle = DashStyles.Dash;
            DrawPoints(drawingContext, pen, false);
        }
    }
}
