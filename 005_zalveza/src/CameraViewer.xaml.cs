using System.Windows;
using WPFMediaKit.DirectShow.Controls;

namespace zalveza
{
    /// <summary>
    /// The document camera (实物展台) of the toolbox: shows the picture of the first camera.
    /// </summary>
    public partial class CameraViewer : Window
    {
        public CameraViewer()
        {
            InitializeComponent();
            if (MultimediaUtil.VideoInputNames.Length > 0)
            {
                videoElement.VideoCaptureSource = MultimediaUtil.VideoInputNames[0];
            }
            else
            {
                txtNoCamera.Visibility = Visibility.Visible;
            }
        }
    }
}
