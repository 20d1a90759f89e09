using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace zalveza.DragDrop
{
    /// <summary>
    /// Image of the dragged item that follows the pointer while a recommended resource is dragged
    /// onto BeikeMain's resource area.
    /// </summary>
    public class DragDropAdorner : Adorner
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT point);

        private readonly FrameworkElement draggedItem;

        public DragDropAdorner(UIElement parent) : base(parent)
        {
            draggedItem = parent as FrameworkElement;
            IsHitTestVisible = false;
        }

        // The mouse position is not updated during DoDragDrop, so the screen cursor is read.
        protected override void OnRender(DrawingContext drawingContext)
        {
            POINT cursor;
            GetCursorPos(out cursor);
            Point p = AdornedElement.PointFromScreen(new Point(cursor.X, cursor.Y));
            drawingContext.PushOpacity(0.7);
            drawingContext.DrawRectangle(new VisualBrush(draggedItem), null, new Rect(p.X, p.Y, draggedItem.ActualWidth, draggedItem.ActualHeight));
            drawingContext.Pop();
        }
    }
}
