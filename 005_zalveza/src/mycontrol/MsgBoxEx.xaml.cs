using System.Windows;

namespace zalveza.mycontrol
{
    /// <summary>Message window with an icon (kind 1, 2 or 5, or a MasBoxIcon).</summary>
    public partial class MsgBoxEx : Window
    {
        public enum MasBoxIcon
        {
            Success,
            Error
        }

        private int kind;
        private MasBoxIcon icon;
        private string message;

        public MsgBoxEx(int kind, string message)
        {
            InitializeComponent();
            this.kind = kind;
            this.message = message;
        }

        public MsgBoxEx(MasBoxIcon icon, string message)
        {
            InitializeComponent();
            this.icon = icon;
            this.message = message;
        }
    }
}
