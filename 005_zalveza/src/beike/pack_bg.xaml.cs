/*
 * Code-behind for a user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;


namespace zalveza.beike
{
    /// <summary>
    /// pack_bg.xaml 的交互逻辑
    /// </summary>
    public partial class pack_bg : UserControl
    {
        public pack_bg()
        {
            InitializeComponent();
        }
    }
}
