using System;
using System.Windows;

namespace zalveza.mycontrol
{
    /// <summary>Short notice that shows a message and goes away by itself.</summary>
    public static class Alert
    {
        public static void Show(string message)
        {
            throw new NotImplementedException();
        }

        /// <summary>The notice centred on the owner window.</summary>
        public static void Show(string message, Window owner)
        {
            throw new NotImplementedException();
        }
    }
}
