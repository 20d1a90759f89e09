using System;
using System.Windows;

namespace zalveza
{
    /// <summary>
    /// The document camera (实物展台) of the toolbox: shows the camera picture.
    /// </summary>
    public partial class CameraViewer : Window
    {
        public CameraViewer()
        {
            InitializeComponent();
            throw new NotImplementedException();
        }
    }
}
