using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using bbtPublic;
using ThoughtWorks.QRCode.Codec;

namespace zalveza
{
    /// <summary>
    /// The QR code a pad scans to connect to the teaching window (pad remote control). It holds
    /// "&lt;BBTPublic.CurrentIp&gt;:64448", the address of the pad command listener.
    /// </summary>
    public partial class PadQRC : UserControl
    {
        /// <summary>True while the code is offered; a connected pad hides the panel and clears it.</summary>
        public bool IsShowQRC { get; set; }

        public PadQRC()
        {
            InitializeComponent();
            // Drawn each time the panel shows, as the address is only known once the client started.
            IsVisibleChanged += (s, e) =>
            {
                if (IsVisible)
                {
                    QRCodeEncoder encoder = new QRCodeEncoder();
                    encoder.QRCodeVersion = 0;
                    using (System.Drawing.Bitmap bitmap = encoder.Encode(BBTPublic.CurrentIp + ":64448"))
                    {
                        imgQRC.Source = Imaging.CreateBitmapSourceFromHBitmap(bitmap.GetHbitmap(), IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                }
            };
        }
    }
}
