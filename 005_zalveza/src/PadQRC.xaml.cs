using System;
using System.Windows.Controls;

namespace zalveza
{
    /// <summary>
    /// The QR code a pad scans to connect to the teaching window (pad remote control).
    /// </summary>
    public partial class PadQRC : UserControl
    {
        /// <summary>True while the code is offered; a connected pad hides the panel and clears it.</summary>
        public bool IsShowQRC { get; set; }

        public PadQRC()
        {
            InitializeComponent();
            throw new NotImplementedException();
        }
    }
}
