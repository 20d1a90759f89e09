// Stand-in for the Shockwave Flash ActiveX interop (AxInterop.ShockwaveFlashObjects, a host program that
// cannot be had): a plain WinForms control with the members the client calls. It keeps what it is
// given and plays nothing.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class AxShockwaveFlash : Control, ISupportInitialize
    {
        public string Movie { get; set; }
        public string FlashVars { get; set; }
        public int ScaleMode { get; set; }

        public void LoadMovie(int layer, string url) { Movie = url; }

        public void Play() { }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
