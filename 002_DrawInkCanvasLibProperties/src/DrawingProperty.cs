using System.Windows.Controls;
using System.Windows.Media;

namespace DrawInkCanvasLib
{
    /// <summary>
    /// The current drawing settings, mirrored here by the board. The shape strokes take their
    /// colour and width from PanColor and PenThickness when they are created.
    /// </summary>
    public static class DrawingProperty
    {
        public static ToolType ToolType { get; set; }
        public static Color PanColor { get; set; }
        public static int PenThickness { get; set; }
        public static InkCanvas DrawInkCanvas { get; set; }
    }
}
