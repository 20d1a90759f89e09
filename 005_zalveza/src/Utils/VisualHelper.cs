using System;
using System.Windows;

namespace zalveza.Utils
{
    public static class VisualHelper
    {
        /// <summary>The nearest ancestor of type T in the visual tree, or null.</summary>
        public static T FindVisualParent<T>(DependencyObject obj) where T : DependencyObject
        {
            throw new NotImplementedException();
        }
    }
}
