using System.Windows;

namespace zalveza
{
    /// <summary>"Please wait" window with a text, shown while work runs.</summary>
    public partial class WinLoading : Window
    {
        private string text;

        public WinLoading()
        {
            InitializeComponent();
        }

        public WinLoading(string text)
        {
            InitializeComponent();
            this.text = text;
        }
    }
}
