/*
 * Code-behind for a user control that only loads its XAML layout when constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace zalveza.beike
{
    /// <summary>
    /// res_list.xaml 的交互逻辑
    /// </summary>
    public partial class res_list : UserControl
    {
        public res_list()
        {
            InitializeComponent();
        }
    }
}
