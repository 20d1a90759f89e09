using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;

namespace DrawInkCanvasLib
{
    /// <summary>
    /// Base of the shape strokes. A new stroke keeps the colour and width DrawingProperty has at
    /// that moment, so later pen changes do not reach shapes already drawn.
    /// </summary>
    public abstract class ShapeStroke : Stroke
    {
        protected ShapeStroke(StylusPointCollection points) : base(points)
        {
            DrawingAttributes.Color = DrawingProperty.PanColor;
            DrawingAttributes.Width = DrawingProperty.PenThickness;
            DrawingAttributes.Height = DrawingProperty.PenThickness;
        }

        protected static Pen CreatePen(DrawingAttributes drawingAttributes)
        {
            return new Pen(new SolidColorBrush(drawingAttributes.Color), drawingAttributes.Width);
        }

        /// <summary>
        /// Draws straight segments through the stylus points in their order; closed joins the
        /// last point back to the first.
        /// </summary>
        protected void DrawPoints(DrawingContext drawingContext, Pen pen, bool closed)
        {
            Point[] points = (Point[])StylusPoints;
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                context.BeginFigure(points[0], false, closed);
                context.PolyLineTo(points.Skip(1).ToList(), true, true);
            }
            drawingContext.DrawGeometry(null, pen, geometry);
        }
    }
}
