/*
 * A WPF user control that adds no logic beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace zalveza.ResView
{
    /// <summary>
    /// TopPageInfo.xaml 的交互逻辑
    /// </summary>
    public partial class TopPageInfo : UserControl
    {
        public TopPageInfo()
        {
            InitializeComponent();
        }
    }
}
