using System.Windows;

namespace zalveza
{
    /// <summary>"Please wait" window with a text, shown while work runs; hidden (not closed) when it is done.</summary>
    public partial class WinLoading : Window
    {
        public WinLoading()
            : this("正在加载，请稍候")
        {
        }

        public WinLoading(string text)
        {
            InitializeComponent();
            txtText.Text = text;
        }
    }
}
