using System;
using System.Windows;
using System.Windows.Documents;

namespace zalveza.DragDrop
{
    /// <summary>
    /// Image of the dragged item that follows the pointer while a recommended resource is dragged
    /// onto BeikeMain's resource area.
    /// </summary>
    public class DragDropAdorner : Adorner
    {
        public DragDropAdorner(UIElement parent) : base(parent)
        {
            throw new NotImplementedException();
        }
    }
}
