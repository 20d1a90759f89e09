using System.Windows;
using System.Windows.Media;

namespace zalveza.Utils
{
    public static class VisualHelper
    {
        /// <summary>The nearest ancestor of type T in the visual tree, or null.</summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : DependencyObject
        {
            while (obj != null && !(obj is T))
            {
                obj = VisualTreeHelper.GetParent(obj);
            }
            return obj as T;
        }
    }
}
