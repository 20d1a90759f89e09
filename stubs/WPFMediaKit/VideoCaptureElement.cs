// Stand-in for WPFMediaKit (the DirectShow video controls, not served): the camera picture of the
// document camera (CameraViewer). It finds no camera and renders nothing.
using System.Windows;
using System.Windows.Media;

namespace WPFMediaKit.DirectShow.Controls
{
    public class VideoCaptureElement : FrameworkElement
    {
        /// <summary>Name of the camera shown (one of MultimediaUtil.VideoInputNames).</summary>
        public string VideoCaptureSource { get; set; }

        public Stretch Stretch { get; set; }
    }

    public static class MultimediaUtil
    {
        /// <summary>Names of the video input devices.</summary>
        public static string[] VideoInputNames
        {
            get { return new string[0]; }
        }
    }
}
