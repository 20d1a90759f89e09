using System.Windows;

namespace zalveza
{
    /// <summary>
    /// The tool box of the window named by from ("备课").
    /// </summary>
    public partial class ToolBox : Window
    {
        private string from;

        public ToolBox(string from)
        {
            InitializeComponent();
            this.from = from;
        }
    }
}
