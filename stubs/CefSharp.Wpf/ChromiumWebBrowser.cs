// Stand-in for CefSharp.Wpf (the Chromium browser control, not served): a plain, empty control that
// lets TeachMain's XAML load. It renders nothing.
using System.Windows.Controls;
using System.Windows.Media;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl
    {
        public Stretch Stretch { get; set; }
    }
}
