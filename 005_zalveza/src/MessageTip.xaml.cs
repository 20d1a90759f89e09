/*
 * Code-behind for a WPF window whose content is defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace zalveza {
    /// <summary>
    /// MessageTip.xaml 的交互逻辑
    /// </summary>
    public partial class MessageTip : Window {
        public MessageTip() {
            // Builds the XAML content; named controls are null before this call.
            InitializeComponent();
        }
    }

}
